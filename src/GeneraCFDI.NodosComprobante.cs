using System;



using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using QrCodeNet = Gma.QrCodeNet;

namespace CYVEVIK
{
    public partial class GeneraCFDI
    {

        /// <summary>
        /// Añade el nodo de InforamcionGlobal con sus respectivos atributos (Periodicidad, Meses, Año) al documento XML,
        /// el cual debe de estar sólo en Comprobante.
        /// 
        /// Version 4.0:				NO OPCIONAL
        /// Valores aceptados:			InformacionGlobal:
        /// 
        /// Periodicidad:				Opcional          - 01|02|03|04|05
        /// Meses						Opcional          - 01|02|03|04|05|06|07|08|09|10|11|12
        /// Año							Obligatorio       - 2023
        /// 
        /// InformacionGlobal:
        /// 01 - Diario
        /// 02 - Semanal
        /// 03 - Quincenal
        /// 04 - Mensual
        /// 05 - Bimestral
        /// 
        /// Meses:					
        /// 01 - Enero
        /// 02 - Febrero
        /// 03 - Marzo
        /// 04 - Abril
        /// 05 - Mayo
        /// 06 - Junio
        /// 07 - Julio
        /// 08 - Agosto
        /// 09 - Septiembre
        /// 10 - Octubre
        /// 11 - Noviembre
        /// 12 - Diciembre
        /// 13 - 13avo mes
        /// 14 - 14avo mes
        /// 15 - 15avo mes
        /// 16 - 16avo mes
        /// 17 - 17avo mes
        /// 18 - 18avo mes
        /// 99 - Otros periodos
        /// </summary>
        public void agregarInformacionGlobal(string Periodicidad, string Meses, string Año)
        {
            // Once an error is recorded, this method returns at once, so the first error and its
            // code are kept and nothing more is written.
            if (_mensajeError != "")
                return;

            // This node is accepted only directly after Comprobante, so it must be added before
            // CfdiRelacionados and Emisor.
            if (_nodoAnterior != "Comprobante")
            {
                _codigoError = 512; //Error de secuencia
                _mensajeError = "Error de secuencia: El nodo InformacionGlobal" +
                                " sólo va debajo del nodo Comprobante";
                return;
            }

            // The three attributes are written as given, empty ones included, and the element is
            // closed immediately.
            _xmlWrite.WriteStartElement("cfdi:InformacionGlobal");
            _xmlWrite.WriteAttributeString("Periodicidad", Periodicidad);
            _xmlWrite.WriteAttributeString("Meses", Meses);
            _xmlWrite.WriteAttributeString("Año", Año);
            _xmlWrite.WriteEndElement();
            _nodoAnterior = "InformacionGlobal";
        }

        /// <summary>
        /// Añade el nodo de CfdiRelacionados con sus respectivos atributos (TipoRelacion) al documento XML,
        /// el cual debe de estar sólo en Comprobante.
        /// 
        /// Version 4.0:				NO OPCIONAL en caso de que se incluyan los nodos CfdiRelacionado addicionales.
        /// Valores aceptados:			TipoRelacion: 
        ///
        /// TipoRelacion:
        /// 01 - Nota de crédito de los documentos relacionados
        /// 02 - Nota de débito de los documentos relacionados
        /// 03 - Devolución de mercancía sobre facturas o traslados previos
        /// 04 - Sustitución de los CFDI previos
        /// 05 - Traslados de mercancias facturados previamente
        /// 06 - Factura generada por los traslados previos
        /// 07 - CFDI por aplicación de anticipo
        /// </summary>
        public void agregarCfdiRelacionados(string TipoRelacion)
        {
            if (_mensajeError != "")
                return;

            if (_version40)
            {
                // In 4.0, InformacionGlobal or a previous group may come before this node. In 3.3
                // only Comprobante may, so only one group is possible there.
                if (_nodoAnterior != "Comprobante" && _nodoAnterior != "InformacionGlobal" && _nodoAnterior != "CfdiRelacionado")
                {
                    _codigoError = 512; //Error de secuencia
                    _mensajeError = "Error de secuencia: El nodo CfdiRelacionados sólo va debajo del nodo Comprobante, InformacionGlobal o CfdiRelacionado";
                    return;
                }
            }
            else
            {
                if (_nodoAnterior != "Comprobante")
                {
                    _codigoError = 512; //Error de secuencia
                    _mensajeError = "Error de secuencia: El nodo CfdiRelacionados sólo va debajo del nodo Comprobante";
                    return;
                }
            }


            // In 4.0 a new CfdiRelacionados may follow a CfdiRelacionado, so the previous group is
            // closed first. This allows several groups, each with its own TipoRelacion.
            if (_nodoAnterior == "CfdiRelacionado"){
                _xmlWrite.WriteEndElement();
            }

            // The group is left open for its CfdiRelacionado children. It is closed by the next
            // CfdiRelacionados or by agregarEmisor.
            _xmlWrite.WriteStartElement("cfdi:CfdiRelacionados");
            _xmlWrite.WriteAttributeString("TipoRelacion", TipoRelacion);
            _nodoAnterior = "CfdiRelacionados";
        }

        /// <summary>
        /// Añade el nodo de CfdiRelacionado con sus respectivos atributos (UUID) al documento XML,
        /// el cual debe de estar sólo en Comprobante o CfdiRelacionados o CfdiRelacionado.
        /// 
        /// Version 4.0:				OPCIONAL
        /// Valores aceptados:			UUID: El Campo UUID es obligatorio, catalogo@c_FormaPago.
        /// </summary>
        public void agregarCfdiRelacionado(string UUID)
        {
            if (_mensajeError != "")
                return;

            // A CfdiRelacionados without any CfdiRelacionado child cannot be followed by Emisor,
            // because agregarEmisor does not accept "CfdiRelacionados" as the previous node.
            if(_nodoAnterior != "CfdiRelacionados" && _nodoAnterior != "CfdiRelacionado")
            {
                _codigoError = 512; //Error de secuencia
                _mensajeError = "Error de secuencia: El nodo CfdiRelacionado sólo va debajo del nodo CfdiRelacionados o de otro CfdiRelacionado";
            }else if(UUID == ""){
                _codigoError = 101;//Faltan parámetros
                _mensajeError = "Faltan Parámetros nodo CfdiRelacionado: El UUID está vacío";
            }else if(!uuidValido(UUID)){
                _codigoError = 201;//Parametros incorrectos
                _mensajeError = "Parámetros incorrectos nodo CfdiRelacionado: El UUID no es válido";
            }else{
                _xmlWrite.WriteStartElement("cfdi:CfdiRelacionado");
                _xmlWrite.WriteAttributeString("UUID", UUID);
                _xmlWrite.WriteEndElement();
                _nodoAnterior = "CfdiRelacionado";
            }            
        }

        /// <summary>
        /// Añade el nodo de Emisor con sus respectivos atributos (Rfc, Nombre, RegimenFiscal) al documento XML,
        /// el cual debe de estar sólo en Comprobante.
        /// 
        /// Version 4.0:				FacAtrAdquiriente: Opcional.    
        /// Valores aceptados:			FacAtrAdquiriente: Texto de máximo 2000 Caracteres.
        /// </summary>
        public void agregarEmisor(string Rfc, string Nombre, string RegimenFiscal, string FacAtrAdquiriente = "")
        {
            if (_mensajeError != "")
                return;

            if (_version40)
            {
                // Emisor closes no CfdiRelacionados group that has no children, because
                // "CfdiRelacionados" is not an accepted previous node.
                if (_nodoAnterior != "Comprobante" && _nodoAnterior != "InformacionGlobal" && _nodoAnterior != "CfdiRelacionado"){
                    _codigoError = 512; //Error de secuencia
                    _mensajeError = "Error de secuencia: El nodo Emisor sólo va debajo del nodo Comprobante, InformacionGlobal o CfdiRelacionado";
                    return;
                }
            }
            else{
                if (_nodoAnterior != "Comprobante" && _nodoAnterior != "CfdiRelacionado")
                {
                    _codigoError = 512; //Error de secuencia
                    _mensajeError = "Error de secuencia: El nodo Emisor sólo va debajo del nodo Comprobante o CfdiRelacionado";
                    return;
                }
            }


            // This closes the cfdi:CfdiRelacionados group that was left open.
            if (_nodoAnterior == "CfdiRelacionado")
                _xmlWrite.WriteEndElement();

            if (_version40){
                _xmlWrite.WriteStartElement("cfdi:Emisor");
                _xmlWrite.WriteAttributeString("Rfc", Rfc);
                _xmlWrite.WriteAttributeString("Nombre", Nombre);
                _xmlWrite.WriteAttributeString("RegimenFiscal", RegimenFiscal);
                // The attribute is written as "FacAtrAdquirente", not with the parameter's
                // spelling, and is omitted when blank. In 4.0, Nombre is always written, even when
                // empty.
                if (FacAtrAdquiriente.Trim() != "")
                    _xmlWrite.WriteAttributeString("FacAtrAdquirente", FacAtrAdquiriente);
                _xmlWrite.WriteEndElement();
                _nodoAnterior = "Emisor";
            }else{
                _xmlWrite.WriteStartElement("cfdi:Emisor");
                _xmlWrite.WriteAttributeString("Rfc", Rfc); 
                // In 3.3 a blank Nombre is omitted, and a null Nombre throws on Trim.
                if (Nombre.Trim() != "")
                    _xmlWrite.WriteAttributeString("Nombre", Nombre);
                _xmlWrite.WriteAttributeString("RegimenFiscal", RegimenFiscal);
                _xmlWrite.WriteEndElement();
                _nodoAnterior = "Emisor";
            }
        }

        /// <summary>
        /// Añade el nodo de Receptor con sus respectivos atributos (Rfc, Nombre, ResidenciaFiscal, NumRegIdTrib, UsoCFDI, DomicilioFiscalReceptor, RegimenFiscalReceptor) al documento XML,
        /// el cual debe de estar sólo en Emisor.
        /// 
        /// Version 4.0:				DomicilioFiscalReceptor, RegimenFiscalReceptor: NO OPCIONALES
        /// Valores aceptados:			ResidenciaFiscal: Tiene que estar dentro del catalogo c_Pais. UsoCFDI: Tiene que estar dentro del catalogo c_UsoCFDI. DomicilioFiscalReceptor: Debe ser el código postal del domicilio de la sucursal. 
        ///                             RegimenFiscalReceptor: Catalogo@c_RegimenFiscal 
        /// </summary>
        public void agregarReceptor(string Rfc, string Nombre, string ResidenciaFiscal, string NumRegIdTrib, string UsoCFDI, string DomicilioFiscalReceptor = "", string RegimenFiscalReceptor = "")
        {
            if (_mensajeError != "")
                return;

            // Receptor must follow Emisor directly. No error code is set for missing fields, only
            // for sequence.
            if (_nodoAnterior != "Emisor"){
                _codigoError = 512; //Error de secuencia
                _mensajeError = "Error de secuencia: El nodo Receptor sólo va debajo del nodo Emisor";
            }else{
                _nombreEmpleado = Nombre;
                if (_version40){
                    _xmlWrite.WriteStartElement("cfdi:Receptor");
                    _xmlWrite.WriteAttributeString("Rfc", Rfc);
                    _xmlWrite.WriteAttributeString("Nombre", Nombre);

                    // In 4.0, DomicilioFiscalReceptor and RegimenFiscalReceptor are always
                    // written. With their "" defaults, the element carries empty attributes.
                    _xmlWrite.WriteAttributeString("DomicilioFiscalReceptor", DomicilioFiscalReceptor);
                    if (!String.IsNullOrEmpty(ResidenciaFiscal))
                        _xmlWrite.WriteAttributeString("ResidenciaFiscal", ResidenciaFiscal);
                    if (!String.IsNullOrEmpty(NumRegIdTrib))
                        _xmlWrite.WriteAttributeString("NumRegIdTrib", NumRegIdTrib);
                    _xmlWrite.WriteAttributeString("RegimenFiscalReceptor", RegimenFiscalReceptor);

                    _xmlWrite.WriteAttributeString("UsoCFDI", UsoCFDI);                    
                    _xmlWrite.WriteEndElement();
                    _nodoAnterior = "Receptor";
                }else{
                    _xmlWrite.WriteStartElement("cfdi:Receptor");
                    _xmlWrite.WriteAttributeString("Rfc", Rfc);
                    // In 3.3 a blank Nombre is omitted, and null throws on Trim. ResidenciaFiscal
                    // and NumRegIdTrib are omitted when null or empty in both versions.
                    if (Nombre.Trim() != "")
                        _xmlWrite.WriteAttributeString("Nombre", Nombre);
                    if(!String.IsNullOrEmpty(ResidenciaFiscal))
                        _xmlWrite.WriteAttributeString("ResidenciaFiscal", ResidenciaFiscal);
                    if(!String.IsNullOrEmpty(NumRegIdTrib))
                        _xmlWrite.WriteAttributeString("NumRegIdTrib", NumRegIdTrib);
                    _xmlWrite.WriteAttributeString("UsoCFDI", UsoCFDI);
                    _xmlWrite.WriteEndElement();
                    _nodoAnterior = "Receptor";
                }               
            }                
        }

        /// <summary>
        /// Añade el nodo de Concepto con sus respectivos atributos (ClaveProdServ, NoIdentificacion, Cantidad, ClaveUnidad, Unidad, Descripcion, ValorUnitario, Importe, Descuento, ObjetoImp) al documento XML,
        /// el cual debe de estar sólo en Receptor o en Concepto
        /// 
        /// Version 4.0:				OPCIONAL - string ObjetoImp = ""
        /// Valores aceptados:			ClaveProdServ: Tiene que estar dentro del catalogo c_ClaveProdServicio. Cantidad: Formato (14.2)
        ///                             ClaveUnidad: Tiene que estar dentro del catalogo c_ClaveUnidad. ValorUnitario: Formato (14.2)
        ///                             Importe: Formato (14.2). Descuento: Formato(14.2). ObjetoImp: Tiene que estar dentro del catalogo c_ObjetoImp.
        /// </summary>
        public void agregarConcepto(string ClaveProdServ, string NoIdentificacion, double Cantidad, string ClaveUnidad, string Unidad, string Descripcion, double ValorUnitario, double Importe, double Descuento, string ObjetoImp = "")
        {
            if (_mensajeError != "")
                return;

            if (_nodoAnterior != "Receptor" && _nodoAnterior != "Concepto" && _nodoAnterior != "ImpuestoConceptoTraslado" && _nodoAnterior != "ImpuestoConceptoRetencion" && _nodoAnterior != "ComplementoConcepto" && _nodoAnterior != "ACuentaTerceros" && _nodoAnterior != "InformacionAduanera" && _nodoAnterior != "CuentaPredial" && _nodoAnterior != "PorCuentadeTerceros" && _nodoAnterior != "PorCuentaDeTerceros_InformacionFiscalTercero" && _nodoAnterior != "PorCuentaDeTerceros_Parte_InformacionAduanera" && _nodoAnterior != "PorCuentaDeTerceros_InformacionAduanera" && _nodoAnterior != "PorCuentaDeTerceros_Parte" && _nodoAnterior != "PorCuentaDeTerceros_CuentaPredial" && _nodoAnterior != "PorCuentaDeTerceros_Traslado" && _nodoAnterior != "PorCuentaDeTerceros_Retencion" && _nodoAnterior != "PCT_PorCuentadeTerceros" && _nodoAnterior != "PCT_InformacionFiscalTercero" && _nodoAnterior != "PCT_ImpuestosRetenciones" && _nodoAnterior != "PCT_ImpuestosTraslados")
            {
                _codigoError = 512; //Error de secuencia
                _mensajeError = "Error de secuencia: El nodo Concepto sólo va debajo del nodo Receptor, otro Concepto, ImpuestoConceptoTraslado, ImpuestoConceptoRetencion, InformacionAduanera, CuentaPredial o de los nodos correspondientes a un Complemento Concepto";
            }else{
                // The first concept after Receptor opens the cfdi:Conceptos wrapper, which stays
                // open until agregarImpuestos closes it.
                if (_nodoAnterior == "Receptor") //Es el primero y antes es el receptor
                    _xmlWrite.WriteStartElement("cfdi:Conceptos");

                // Concept-level taxes leave three elements open: cfdi:Traslados or
                // cfdi:Retenciones, cfdi:Impuestos and the cfdi:Concepto itself. Each Traslado or
                // Retencion is closed where it is written, so these three closes bring the writer
                // back into cfdi:Conceptos before the next sibling Concepto.
                if (_nodoAnterior == "ImpuestoConceptoTraslado" || _nodoAnterior == "ImpuestoConceptoRetencion") { //Cierra el nodo abierto impuestos
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                }

                // Self-closed children (ACuentaTerceros, InformacionAduanera, CuentaPredial) leave
                // only the previous cfdi:Concepto open, so one close is enough.
                if(_nodoAnterior == "Concepto" || _nodoAnterior == "ACuentaTerceros" || _nodoAnterior == "InformacionAduanera" || _nodoAnterior == "CuentaPredial")
                    _xmlWrite.WriteEndElement();

                //Se añadió porque los nodos del complemento concepto son obligatorios en los nodos por orden de choice especificado en el CFDI 3.3. 
                // Se tiene que respetar el orden de los nodos del complemento concepto con respecto al nodo Impuestos del Nivel Concepto

                if (_agregadoComplementoConcepto == true)
                {
                    if (_agregadoPorCuentadeTerceros == true)
                    {
                        // How deep the writer sits depends on the last terceros node written, so
                        // each state has its own count of closes. The empty terceros:Impuestos
                        // element is written before leaving the states that have none yet. The
                        // Traslado and Retencion states close three levels instead. Any other
                        // state, including the PCT_ ones accepted by the sequence check above,
                        // writes nothing here.
                        switch (_nodoAnterior)
                        {
                            case "PorCuentadeTerceros":
                                _xmlWrite.WriteStartElement("terceros:Impuestos");
                                _xmlWrite.WriteEndElement();
                                _xmlWrite.WriteEndElement();
                                break;

                            case "PorCuentaDeTerceros_InformacionFiscalTercero":
                                _xmlWrite.WriteStartElement("terceros:Impuestos");
                                _xmlWrite.WriteEndElement();
                                _xmlWrite.WriteEndElement();
                                break;

                            case "PorCuentaDeTerceros_InformacionAduanera":
                            case "PorCuentaDeTerceros_CuentaPredial":
                                _xmlWrite.WriteStartElement("terceros:Impuestos");
                                _xmlWrite.WriteEndElement();
                                _xmlWrite.WriteEndElement();
                                break;

                            case "PorCuentaDeTerceros_Parte":
                                _xmlWrite.WriteEndElement();
                                _xmlWrite.WriteStartElement("terceros:Impuestos");
                                _xmlWrite.WriteEndElement();
                                _xmlWrite.WriteEndElement();
                                break;

                            case "PorCuentaDeTerceros_Parte_InformacionAduanera":
                                _xmlWrite.WriteEndElement();
                                _xmlWrite.WriteStartElement("terceros:Impuestos");
                                _xmlWrite.WriteEndElement();
                                _xmlWrite.WriteEndElement();
                                break;

                            case "PorCuentaDeTerceros_Traslado":
                                _xmlWrite.WriteEndElement();
                                _xmlWrite.WriteEndElement();
                                _xmlWrite.WriteEndElement();
                                break;

                            case "PorCuentaDeTerceros_Retencion":
                                _xmlWrite.WriteEndElement();
                                _xmlWrite.WriteEndElement();
                                _xmlWrite.WriteEndElement();
                                break;
                        }

                        // Every terceros flag is reset so the next concept's complement starts
                        // with no open or closed bookkeeping carried over from this one.
                        _agregadoPorCuentaDeTerceros_Parte = false;
                        _cerradoPorCuentaDeTerceros_Parte = false;
                        _agregadoPorCuentaDeTerceros_Impuestos = false;
                        _agregadoPorCuentaDeTerceros_Traslados = false;
                        _agregadoPorCuentaDeTerceros_Retenciones = false;
                        _cerradoPorCuentaDeTerceros_Traslados = false;
                        _cerradoPorCuentaDeTerceros_Retenciones = false;
                        _agregadoPorCuentadeTerceros = false;
                    }

                    // Once terceros is handled, the two closes end the complement element and the
                    // previous cfdi:Concepto. The new Concepto then starts as a sibling inside
                    // cfdi:Conceptos.
                    cerrarNodo("terceros");
                    _xmlWrite.WriteEndElement();                // Cierra Complemento Concepto
                    _xmlWrite.WriteEndElement();
                    _agregadoComplementoConcepto = false;
                }

                _xmlWrite.WriteStartElement("cfdi:Concepto");                
                _xmlWrite.WriteAttributeString("ClaveProdServ", ClaveProdServ);
                if(!String.IsNullOrEmpty(NoIdentificacion))
                    _xmlWrite.WriteAttributeString("NoIdentificacion", NoIdentificacion);
                // These exact descriptions, with case and accents matching, force Cantidad to "1"
                // whatever value was passed.
                if (Descripcion == "Pago de nómina" || Descripcion == "Pago" || Descripcion == "Venta")
                    _xmlWrite.WriteAttributeString("Cantidad", "1");
                else
                    _xmlWrite.WriteAttributeString("Cantidad", FormatoNumero(Cantidad, _decimales));
                _xmlWrite.WriteAttributeString("ClaveUnidad", ClaveUnidad);
                if(!String.IsNullOrEmpty(Unidad))
                    _xmlWrite.WriteAttributeString("Unidad", Unidad);
                _xmlWrite.WriteAttributeString("Descripcion", Descripcion);
                // Only "Pago" writes ValorUnitario and Importe as 0. "Pago de nómina" and "Venta"
                // keep the amounts passed in.
                if (Descripcion == "Pago")
                    _xmlWrite.WriteAttributeString("ValorUnitario", "0");
                else
                    _xmlWrite.WriteAttributeString("ValorUnitario", FormatoNumero(ValorUnitario, _decimales));
                if (Descripcion == "Pago")
                    _xmlWrite.WriteAttributeString("Importe", "0");
                else
                    _xmlWrite.WriteAttributeString("Importe", FormatoNumero(Importe, _decimales));
                // Descuento is omitted when it is 0 or negative. For MXN, USD and EUR it is
                // written with 2 decimals; other currencies use _decimales.
                if(Descuento > 0)
                    if (_moneda == "MXN" || _moneda == "USD" || _moneda == "EUR")
                        _xmlWrite.WriteAttributeString("Descuento", FormatoNumero(Descuento, 2));
                    else
                        _xmlWrite.WriteAttributeString("Descuento", FormatoNumero(Descuento, _decimales));

                // ObjetoImp is written only in 4.0 and only when it is non-blank. A null argument
                // throws on Trim.
                if (_version40)
                    if (ObjetoImp.Trim() != "")
                        _xmlWrite.WriteAttributeString("ObjetoImp", ObjetoImp);

                _nodoAnterior = "Concepto";
            }            
        }

        /// <summary>
        /// Añade el nodo de ImpuestoConceptoTraslado con sus respectivos atributos (Base, Impuesto, TipoFactor, TasaOCuota, Importe) al documento XML,
        /// el cual debe de estar sólo en Concepto.
        /// 
        /// Version 4.0:				SIN DIFERENCIAS.
        /// Valores aceptados:			Base: Formato(14.2). Impuesto: Tiene que estar dentro del catalogo c_Impuesto. TasaOCuota: Tiene que estar dentro de catalogo c_TasaOCuota
        ///                             Importe: Formato(14.2). 
        ///                             
        /// La suma de los nodos traslado con el mismo TipoFactor deben cumplir las siguientes reglas: 
        /// Exento,  debe cumplir la regla de sumatoria{impuestos->Traslados->Importe}(tipofactor=Exento) = Opcional.
        /// Tasa y impuesto = 002, =sumatoria{Impuestos->Traslados->Importe) (impuesto=002när tipofactor=tasa) menos sumatoria(Impuestos->Retencion->Importe) (imppuesto =002)
        /// Tasa y impuesto = 003, = sumatoria{Impuestos->Traslados->Importe) (impuesto=003 and tipofactor=tasa)
        /// Cuota e impuesto= 002,003, = sum{concepto->impuestostraslados->cuota*concepto->cantidad) (tipofactor=cuota,impuesto=002,003)
        /// 
        /// </summary>
        public void agregarImpuestoConceptoTraslado(double Base, string Impuesto, string TipoFactor, double TasaOCuota, double Importe)
        {
            if (_mensajeError != "")
                return;

            if (_nodoAnterior != "Concepto" && _nodoAnterior != "ImpuestoConceptoTraslado")
            {
                _codigoError = 512; //Error de secuencia
                _mensajeError = "Error de secuencia: El nodo ImpuestoConceptoTraslado sólo va debajo del nodo Concepto o de otro nodo ImpuestoConceptoTraslado";
            }else{
                // The first tax of a concept opens cfdi:Impuestos and cfdi:Traslados and leaves
                // both open. agregarConcepto, agregarImpuestos and the other concept-level methods
                // count on that depth when they close elements.
                if(_nodoAnterior == "Concepto"){
                    _xmlWrite.WriteStartElement("cfdi:Impuestos");
                    _xmlWrite.WriteStartElement("cfdi:Traslados");
                }
                
                _xmlWrite.WriteStartElement("cfdi:Traslado");                               
                _xmlWrite.WriteAttributeString("Base", FormatoNumero(Base, _decimales));
                _xmlWrite.WriteAttributeString("Impuesto", Impuesto);
                _xmlWrite.WriteAttributeString("TipoFactor", TipoFactor);
                // Exento traslados carry no TasaOCuota or Importe. TasaOCuota is requested with 6
                // decimals and Importe with _decimales, whatever the currency.
                if(TipoFactor != "Exento") {
                    _xmlWrite.WriteAttributeString("TasaOCuota", FormatoNumero(TasaOCuota, 6));                
                    _xmlWrite.WriteAttributeString("Importe", FormatoNumero(Importe, _decimales));
                }
                // A non-exempt tax with a zero amount is recorded here, so that agregarImpuestos
                // still writes a total of 0 instead of omitting it.
                if (Importe == 0 && TipoFactor != "Exento")
                    _hayImpuestoConceptoTrasladadoImporte0 = true;
                _xmlWrite.WriteEndElement();

                _nodoAnterior = "ImpuestoConceptoTraslado";    
            }    
        }

        /// <summary>
        /// Añade el nodo de ImpuestoConceptoRetenido con sus respectivos atributos (Base, Impuesto, TipoFactor, TasaOCuota, Importe) al documento XML,
        /// el cual debe de estar sólo en Concepto.
        /// 
        /// Version 4.0:				SIN DIFERENCIAS.
        /// Valores aceptados:			Base: Formato(14.2). Impuesto: Tiene que estar dentro del catalogo c_Impuesto. TasaOCuota: Tiene que estar dentro de catalogo c_TasaOCuota
        ///                             Importe: Formato(14.2). TipoFactor: Tiene que estar dentro del catalogo c_TipoFactor. 
        /// 
        /// </summary>
        public void agregarImpuestoConceptoRetenido(double Base, string Impuesto, string TipoFactor, double TasaOCuota, double Importe)
        {
            if (_mensajeError != "")
                return;

            // A retention may follow traslados of the same concept, but not the other way round.
            // After a Retencion, agregarImpuestoConceptoTraslado rejects the call.
            if (_nodoAnterior != "Concepto" && _nodoAnterior != "ImpuestoConceptoTraslado" && _nodoAnterior != "ImpuestoConceptoRetencion")
            {
                _codigoError = 512; //Error de secuencia
                _mensajeError = "Error de secuencia: El nodo ImpuestoConceptoRetenido sólo va debajo del nodo Concepto o de otro nodo ImpuestoConceptoTraslado";
            }else{
                if (_nodoAnterior == "Concepto"){
                    _xmlWrite.WriteStartElement("cfdi:Impuestos");
                    _xmlWrite.WriteStartElement("cfdi:Retenciones");
                }
                // This closes cfdi:Traslados and opens cfdi:Retenciones inside the same
                // cfdi:Impuestos, so three elements stay open as before.
                if (_nodoAnterior == "ImpuestoConceptoTraslado")
                {
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteStartElement("cfdi:Retenciones");
                }
                _xmlWrite.WriteStartElement("cfdi:Retencion");
                // Base is rounded to 2 decimals only in 3.3, with MXN, USD or EUR and TipoFactor
                // "Tasa". Version 4.0 always uses _decimales.
                if (!_version40)
                {
                    if ((_moneda == "MXN" || _moneda == "USD" || _moneda == "EUR") && TipoFactor == "Tasa")
                        _xmlWrite.WriteAttributeString("Base", FormatoNumero(Base, 2));
                    else
                        _xmlWrite.WriteAttributeString("Base", FormatoNumero(Base, _decimales));
                }
                else
                {
                        _xmlWrite.WriteAttributeString("Base", FormatoNumero(Base, _decimales));
                }
                _xmlWrite.WriteAttributeString("Impuesto", Impuesto);
                _xmlWrite.WriteAttributeString("TipoFactor", TipoFactor);
                if (TipoFactor != "Exento")
                {
                    _xmlWrite.WriteAttributeString("TasaOCuota", FormatoNumero(TasaOCuota, 6));                    
                    _xmlWrite.WriteAttributeString("Importe", FormatoNumero(Importe, _decimales));
                }
                // As with traslados, a zero non-exempt retention keeps TotalImpuestosRetenidos = 0
                // in the comprobante-level Impuestos.
                if (Importe == 0 && TipoFactor != "Exento")
                    _hayImpuestoConceptoRetenidoImporte0 = true;
                _xmlWrite.WriteEndElement();

                _nodoAnterior = "ImpuestoConceptoRetencion";
            }
        }

        /// <summary>
        /// Añade el nodo de ACuentaTerceros con sus respectivos atributos (RfcACuentaTerceros, NombreACuentaTerceros,
        /// RegimenFiscalACuentaTerceros, DomicilioFiscalACuentaTerceros) al documento XML,
        /// el cual debe de estar sólo en Concepto, ImpuestoConceptoTraslado o ImpuestoConceptoRetencion.
        /// 
        /// Version 4.0:				SIN DIFERENCIAS.
        /// Valores aceptados:			RegimenFiscalACuentaTerceros: Debe ser catalogo@c_RegimenFiscal.   DomicilioFiscalACuentaTerceros: Tiene que estar dentro del catalogo c_Pais.
        /// 
        /// </summary>
        public void agregarACuentaTerceros(string RfcACuentaTerceros, string NombreACuentaTerceros, string RegimenFiscalACuentaTerceros, string DomicilioFiscalACuentaTerceros)
        {
            if (_nodoAnterior != "Concepto" && _nodoAnterior != "ImpuestoConceptoTraslado" && _nodoAnterior != "ImpuestoConceptoRetencion")
            {
                _codigoError = 512; //Error de secuencia
                _mensajeError = "Error de secuencia: El nodo ACuentaTerceros sólo va debajo del nodo Concepto, ImpuestoConceptoTraslado o ImpuestoConceptoRetencion";
            }else{
                // Closing the tax container and cfdi:Impuestos makes ACuentaTerceros a direct
                // child of cfdi:Concepto, which stays open.
                if (_nodoAnterior == "ImpuestoConceptoTraslado" || _nodoAnterior == "ImpuestoConceptoRetencion")
                {
                    _xmlWrite.WriteEndElement(); //Cierra el último nodo Impuesto abierto
                    _xmlWrite.WriteEndElement(); //Cierra el nodo Impuestos 
                }
                _xmlWrite.WriteStartElement("cfdi:ACuentaTerceros");
                _xmlWrite.WriteAttributeString("RfcACuentaTerceros", RfcACuentaTerceros);
                _xmlWrite.WriteAttributeString("NombreACuentaTerceros", NombreACuentaTerceros);
                _xmlWrite.WriteAttributeString("RegimenFiscalACuentaTerceros", RegimenFiscalACuentaTerceros);
                _xmlWrite.WriteAttributeString("DomicilioFiscalACuentaTerceros", DomicilioFiscalACuentaTerceros);
                _xmlWrite.WriteEndElement();

                _nodoAnterior = "ACuentaTerceros";
            }            
        }

        /// <summary>
        /// Añade el nodo de InformacionAduanera con sus respectivos atributos (NumeroPedimento) al documento XML,
        /// el cual debe de estar sólo en Concepto, ImpuestoConceptoTraslado, ImpuestoConceptoRetencion, ACuentaTerceros o InformacionAduanera.
        /// 
        /// Version 4.0:				SIN DIFERENCIAS.
        /// Valores aceptados:			NumeroPedimento: Debe llevar el siguiente formato: 
        ///                             Dos dígitos para indicar la aduana del pedimento                                    Ej: 27
        ///                             Cuatro dígitos para el año del pedimento                                            Ej: 97 = 1997, 98 = 1998
        ///                             Dos dígitos para la patente aduanal del agente aduanal que promueve el despacho     Ej: 21, 22, 23
        ///                             Tres dígitos para el número de orden progresivo dentro de la patente                Ej: 368
        /// 
        /// </summary>
        public void agregarInformacionAduanera(string NumeroPedimento)
        {
            if (_mensajeError != "")
                return;

            if (_nodoAnterior != "Concepto" && _nodoAnterior != "ImpuestoConceptoTraslado" && _nodoAnterior != "ImpuestoConceptoRetencion" && _nodoAnterior != "InformacionAduanera" && _nodoAnterior != "ACuentaTerceros")
            {
                _codigoError = 512; //Error de secuencia
                _mensajeError = "Error de secuencia: El nodo InformacionAduanera sólo va debajo del nodo Concepto, ImpuestoConceptoTraslado, ImpuestoConceptoRetencion, ACuentaTerceros o de otro InformacionAduanera";
            }else {
                // These are the same two closes as in agregarACuentaTerceros. Coming from
                // ACuentaTerceros or another InformacionAduanera, only cfdi:Concepto is open, so
                // nothing is closed.
                if (_nodoAnterior == "ImpuestoConceptoTraslado" || _nodoAnterior == "ImpuestoConceptoRetencion")
                { //Cierra el nodo abierto impuestos
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                }
                _xmlWrite.WriteStartElement("cfdi:InformacionAduanera");
                _xmlWrite.WriteAttributeString("NumeroPedimento", NumeroPedimento);
                _xmlWrite.WriteEndElement();

                _nodoAnterior = "InformacionAduanera";
            }
        }

        /// <summary>
        /// Añade el nodo de CuentaPredial con sus respectivos atributos (CuentaPredial) al documento XML,
        /// el cual debe de estar sólo en Concepto, ImpuestoConceptoTraslado, ImpuestoConceptoRetencion, ACuentaTerceros, InformacionAduanera o CuentaPredial.
        /// 
        /// Version 4.0:				SIN DIFERENCIAS.
        /// Ejemplos de Cuenta Predial: 0159320320300509
        ///                             0259320320300509
        ///                             1559320320300501
        ///                             1659320320300501
        /// 
        /// </summary>
        public void agregarCuentaPredial(string CuentaPredial)
        {
            if (_nodoAnterior != "Concepto" && _nodoAnterior != "ImpuestoConceptoTraslado" && _nodoAnterior != "ImpuestoConceptoRetencion" && _nodoAnterior != "InformacionAduanera" && _nodoAnterior != "ACuentaTerceros" && _nodoAnterior != "CuentaPredial"){
                _codigoError = 512; //Error de secuencia
                _mensajeError = "Error de secuencia: El nodo CuentaPredial sólo va debajo del nodo Concepto, ImpuestoConceptoTraslado, ImpuestoConceptoRetencion, ACuentaTerceros, InformacionAduanera o de otro CuentaPredial";
            }else{
                // Only a concept-level tax leaves extra elements open. The other accepted
                // predecessors are self-closed.
                if (_nodoAnterior == "ImpuestoConceptoTraslado" || _nodoAnterior == "ImpuestoConceptoRetencion"){ //Cierra el nodo abierto impuestos
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                }
                _xmlWrite.WriteStartElement("cfdi:CuentaPredial");
                // The value is written in the attribute "Numero".
                _xmlWrite.WriteAttributeString("Numero", CuentaPredial);
                _xmlWrite.WriteEndElement();

                _nodoAnterior = "CuentaPredial";
            }
        }

        /// <summary>
        /// Añade el nodo de Impuestos con sus respectivos atributos (TotalImpuestosTrasladados, TotalImpuestosRetenidos) al documento XML,
        /// el cual debe de estar en el nodo Comprobante.
        /// 
        /// Version 4.0:				SIN DIFERENCIAS.
        /// Valores aceptados:			TotalImpuestosTrados: Formato(14.2)
        ///                             TotalImpuestosRetenidos: Formato(14.2)
        /// 
        /// </summary>
        public void agregarImpuestos(double TotalImpuestosRetenidos, double TotalImpuestosTrasladados, Boolean mostrarTotalImpuestosRetenidosEnCeros = false, Boolean mostrarTotalImpuestosTrasladadosEnCeros = false)
		{
            if (_mensajeError != "")
                return;

            // With a complement concept open, the sequence check below is skipped. The terceros
            // levels, the complement, the last cfdi:Concepto and cfdi:Conceptos are all closed
            // here instead.
            if (_agregadoComplementoConcepto == true)
            {
                if (_agregadoPorCuentadeTerceros == true)
                {
                    switch (_nodoAnterior)
                    {
                        case "PorCuentadeTerceros":
                            _xmlWrite.WriteStartElement("terceros:Impuestos");
                            _xmlWrite.WriteEndElement();
                            _xmlWrite.WriteEndElement();
                            break;

                        case "PorCuentaDeTerceros_InformacionFiscalTercero":
                            _xmlWrite.WriteStartElement("terceros:Impuestos");
                            _xmlWrite.WriteEndElement();
                            _xmlWrite.WriteEndElement();
                            break;

                        case "PorCuentaDeTerceros_InformacionAduanera":
                        case "PorCuentaDeTerceros_CuentaPredial":
                            _xmlWrite.WriteStartElement("terceros:Impuestos");
                            _xmlWrite.WriteEndElement();
                            _xmlWrite.WriteEndElement();
                            break;

                        case "PorCuentaDeTerceros_Parte":
                            _xmlWrite.WriteEndElement();
                            _xmlWrite.WriteStartElement("terceros:Impuestos");
                            _xmlWrite.WriteEndElement();
                            _xmlWrite.WriteEndElement();
                            break;

                        case "PorCuentaDeTerceros_Parte_InformacionAduanera":
                            _xmlWrite.WriteEndElement();
                            _xmlWrite.WriteStartElement("terceros:Impuestos");
                            _xmlWrite.WriteEndElement();
                            _xmlWrite.WriteEndElement();
                            break;

                        case "PorCuentaDeTerceros_Traslado":
                            _xmlWrite.WriteEndElement();
                            _xmlWrite.WriteEndElement();
                            _xmlWrite.WriteEndElement();
                            break;

                        case "PorCuentaDeTerceros_Retencion":
                            _xmlWrite.WriteEndElement();
                            _xmlWrite.WriteEndElement();
                            _xmlWrite.WriteEndElement();
                            break;
                    }

                    _agregadoPorCuentaDeTerceros_Parte = false;
                    _cerradoPorCuentaDeTerceros_Parte = false;
                    _agregadoPorCuentaDeTerceros_Impuestos = false;
                    _agregadoPorCuentaDeTerceros_Traslados = false;
                    _agregadoPorCuentaDeTerceros_Retenciones = false;
                    _cerradoPorCuentaDeTerceros_Traslados = false;
                    _cerradoPorCuentaDeTerceros_Retenciones = false;
                    _agregadoPorCuentadeTerceros = false;
                }

                cerrarNodo("terceros");
                _xmlWrite.WriteEndElement();                // Cierra Complemento Concepto
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();                // Cierra Conceptos
                _agregadoComplementoConcepto = false;
            }
            else
            {
                if (_nodoAnterior != "Concepto" && _nodoAnterior != "ImpuestoConceptoTraslado" && _nodoAnterior != "ImpuestoConceptoRetencion" && _nodoAnterior != "ACuentaTerceros" && _nodoAnterior != "InformacionAduanera" && _nodoAnterior != "CuentaPredial" && _nodoAnterior != "PorCuentadeTerceros" && _nodoAnterior != "PorCuentaDeTerceros_InformacionFiscalTercero" && _nodoAnterior != "PorCuentaDeTerceros_Parte_InformacionAduanera" && _nodoAnterior != "PorCuentaDeTerceros_InformacionAduanera" && _nodoAnterior != "PorCuentaDeTerceros_Parte" && _nodoAnterior != "PorCuentaDeTerceros_CuentaPredial" && _nodoAnterior != "PorCuentaDeTerceros_Traslado" && _nodoAnterior != "PorCuentaDeTerceros_Retencion")
                {
                    _codigoError = 512; //Error de secuencia
                    _mensajeError = "Error de secuencia: El nodo Impuestos sólo va debajo del nodo Concepto, ImpuestoConceptoTraslado, ImpuestoConceptoRetencion, ACuentaTerceros, InformacionAduanera, CuentaPredial o de los nodos correspondientes a un Complemento Concepto";
                    return;
                }
            }

            // The children of Concepto are self-closed, so only the last cfdi:Concepto and
            // cfdi:Conceptos remain open.
            if (_nodoAnterior == "Concepto" || _nodoAnterior == "ACuentaTerceros" || _nodoAnterior == "CuentaPredial" || _nodoAnterior == "InformacionAduanera")
            {
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
            }
            
            // Four closes are needed here: the tax container, the concept's cfdi:Impuestos,
            // cfdi:Concepto and cfdi:Conceptos. This leaves the writer at cfdi:Comprobante level.
            if (_nodoAnterior == "ImpuestoConceptoTraslado" || _nodoAnterior == "ImpuestoConceptoRetencion")
            {
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
            }
            
            // This cfdi:Impuestos is left open for agregarRetencion and agregarTraslado.
            _xmlWrite.WriteStartElement("cfdi:Impuestos");
			// A total is written when it is positive. It is also written when it is 0 and some
			// concept-level tax of that kind was non-exempt with Importe 0. Negative totals and
			// other zeros are omitted. For example, if every traslado is Exento and the total is
			// 0, no TotalImpuestosTrasladados is written.
			if (TotalImpuestosRetenidos > 0 || (TotalImpuestosRetenidos == 0 && _hayImpuestoConceptoRetenidoImporte0))
			{
				// MXN, USD and EUR use 2 decimals and other currencies use _decimales. The same
				// rule applies in agregarRetencion and agregarTraslado.
				if (_moneda == "MXN" || _moneda == "USD" || _moneda == "EUR")
					_xmlWrite.WriteAttributeString("TotalImpuestosRetenidos", FormatoNumero(TotalImpuestosRetenidos, 2));
				else
					_xmlWrite.WriteAttributeString("TotalImpuestosRetenidos", FormatoNumero(TotalImpuestosRetenidos, _decimales));
			}
			if (TotalImpuestosTrasladados > 0 || (TotalImpuestosTrasladados == 0 && _hayImpuestoConceptoTrasladadoImporte0))
			{
				if (_moneda == "MXN" || _moneda == "USD" || _moneda == "EUR")
					_xmlWrite.WriteAttributeString("TotalImpuestosTrasladados", FormatoNumero(TotalImpuestosTrasladados, 2));
				else
					_xmlWrite.WriteAttributeString("TotalImpuestosTrasladados", FormatoNumero(TotalImpuestosTrasladados, _decimales));
			}

			_nodoAnterior = "Impuestos";
		}        

        /// <summary>
        /// Añade el nodo de Retenciones con sus respectivos atributos (Impuesto, Importe) al documento XML,
        /// el cual debe de estar sólo en Impuestos. 
        /// 
        /// Version 4.0:				SIN DIFERENCIAS.
        /// Valores aceptados:			Impuesto: IVA = '002' e IEPS = '003'.     Importe: Formato(14.2)
        /// 
        /// </summary>
        public void agregarRetencion(string Impuesto, double Importe)
		{
            if (_mensajeError != "")
                return;

            if (_nodoAnterior != "Impuestos" && _nodoAnterior != "Retencion"){
                _codigoError = 512; //Error de secuencia
                _mensajeError = "Error de secuencia: El nodo Retención sólo va debajo del nodo Impuestos o nodo Retencion, nodo anterior: " + _nodoAnterior ;

            }else{
                // The first retention opens cfdi:Retenciones inside cfdi:Impuestos, and it stays
                // open until agregarTraslado or a later close ends it.
                if (_nodoAnterior == "Impuestos") //Es el primero y antes es el Impuestos
                    _xmlWrite.WriteStartElement("cfdi:Retenciones");
                _xmlWrite.WriteStartElement("cfdi:Retencion");
                _xmlWrite.WriteAttributeString("Impuesto", Impuesto);
				if (_moneda == "MXN" || _moneda == "USD" || _moneda == "EUR")
					_xmlWrite.WriteAttributeString("Importe", FormatoNumero(Importe, 2));
				else
					_xmlWrite.WriteAttributeString("Importe", FormatoNumero(Importe, _decimales));
				_xmlWrite.WriteEndElement();

				_nodoAnterior = "Retencion";
			}   
		}

        /// <summary>
        /// Añade el nodo de Traslado con sus respectivos atributos (Impuesto, TipoFactor, TasaOCuota, Importe, Base) al documento XML,
        /// el cual debe de estar sólo en Impuestos o Traslado. 
        /// 
        /// Version 4.0:				Base: OPCIONAL    TasaOCuota: OPCIONAL  Importe: OPCIONAL
        ///                             Impuesto: IVA = '002' e IEPS = '003'.    TipoFactor: Catalogo@c_TipoFactor    Base: Formato(14.2)    TasaOCuota: Tiene que estar dentro del catalogo c_TasaOCuota    Importe: Formato(14.2)
        /// Valores aceptados:			
        ///
        /// Suma de nodos traslado con el mismo tipofactor cumplen las siguientes reglas:			
        /// Exento,                                                 debe cumplir la regla de sumatoria{impuestos->Traslados->Importe}(tipofactor=Exento) = Opcional
        /// Tasa y impuesto = 002,                                  = sumatoria{Impuestos->Traslados->Importe) (impuesto=002năn tipofactor=tasa) menos sumatoria(Impuestos->Retención->Importe) (imppuesto =002)
        /// Tasa y impuesto = 003,                                  = sumatoria{Impuestos->Traslados->Importe) (impuesto=003 and tipofactor=tasa)				
        /// Cuota e impuesto= 002,003,                              = sum{concepto->impuestostraslados->cuota«concepto->cantidad) (tipofactor=cuota,impuesto=002,003)
        /// 
        /// </summary>
        public void agregarTraslado(string Impuesto, string TipoFactor, double TasaOCuota, double Importe, double Base = 0)
		{
            if (_mensajeError != "")
                return;

            // At comprobante level, retentions must come before traslados, because
            // agregarRetencion rejects a call made after a Traslado. This is the opposite of the
            // concept-level order.
            if (_nodoAnterior != "Impuestos" && _nodoAnterior != "Traslado" && _nodoAnterior != "Retencion")
            {
                _codigoError = 512; //Error de secuencia
                _mensajeError = "Error de secuencia: El nodo Traslado sólo va debajo del nodo Impuestos o nodo Retencion";
            }
            else
            {                
                if (_nodoAnterior == "Impuestos") _xmlWrite.WriteStartElement("cfdi:Traslados");
                // This closes cfdi:Retenciones and opens cfdi:Traslados in its place inside
                // cfdi:Impuestos.
                if (_nodoAnterior == "Retencion")
                {
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteStartElement("cfdi:Traslados");
                }

                // Impuesto is checked only after cfdi:Traslados may already have been written
                // above. The error leaves that container in the output.
                if (Impuesto == "")
                {
                    _codigoError = 101;//Faltan parámetros
                    _mensajeError = "Faltan parámetros en el Nodo Traslado: El campo Impuesto no puede quedar vacío.";
                }
                else
                {
                    if(Impuesto != ""){
                        // Only IVA '002' and IEPS '003' are accepted; anything else sets error
                        // 201.
                        if (Impuesto != "002" && Impuesto != "003")
                        {
                            _codigoError = 201; //Parametros incorrectos
                            _mensajeError = "Parámetros incorrectos Nodo Traslado: El campo Impuesto debe ser: IVA = '002' e IEPS = '003'.";
                            return;
                        }
                    }
                
                
                    _xmlWrite.WriteStartElement("cfdi:Traslado");
                    _xmlWrite.WriteAttributeString("Impuesto", Impuesto);
                    _xmlWrite.WriteAttributeString("TipoFactor", TipoFactor);
                    // In 4.0, an exempt traslado omits TasaOCuota and Importe, and "exento" is
                    // matched in any letter case here. Version 3.3 always writes both. The
                    // concept-level methods compare "Exento" exactly instead.
                    if (!_version40 || (_version40 && TipoFactor.ToLower() != "exento"))
                    {
                        _xmlWrite.WriteAttributeString("TasaOCuota", FormatoNumero(TasaOCuota, 6));
                        if (_moneda == "MXN" || _moneda == "USD" || _moneda == "EUR")
                            _xmlWrite.WriteAttributeString("Importe", FormatoNumero(Importe, 2));
                        else
                            _xmlWrite.WriteAttributeString("Importe", FormatoNumero(Importe, _decimales));
                    }
                    // Base exists only in 4.0 and is always written there. With the default
                    // argument it is written as 0.
                    if (_version40)
                    {
                        if (_moneda == "MXN" || _moneda == "USD" || _moneda == "EUR")
                            _xmlWrite.WriteAttributeString("Base", FormatoNumero(Base, 2));
                        else
                            _xmlWrite.WriteAttributeString("Base", FormatoNumero(Base, _decimales));
                    }
                    _xmlWrite.WriteEndElement();

                    _nodoAnterior = "Traslado";
                }
            }             
		}
	}
}
