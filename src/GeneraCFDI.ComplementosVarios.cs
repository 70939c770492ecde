/*
 * Builds the complement sections of a CFDI XML document through the shared XmlWriter _xmlWrite,
 * with one method per node, called by the caller in document order. Every method first checks
 * _mensajeError and writes nothing once an error is stored, so validation failures never throw:
 * they leave a numeric code in _codigoError and a message in _mensajeError. The string
 * _nodoAnterior records the last node written. Each method reads it to decide whether it may run,
 * reporting sequence error 512 otherwise, and which open elements to close or which wrapper to
 * open. The flags _agregadoComplemento and _agregadoComplementoConcepto cause the cfdi:Complemento
 * and cfdi:ComplementoConcepto wrappers to be written only while they are false. Many parent nodes
 * are left open on return so later child calls nest inside them.
 */
using System;
using System.Xml;
using System.Xml.XPath;                                   //Necesario para leer el XML. 
using System.Xml.Xsl;                                     //Necesario para la transformación del XML a una cadena de texto.
using System.Security.Cryptography.X509Certificates;      //Necesario para leer el certificado.
using System.Security.Cryptography;                       //Necesario para leer el certificado y la llave privada.
using System.Data;                                        //Para los datos devueltos en el timbrado.
using System.Text;

using Gma.QrCodeNet.Encoding;                             // para generar el codigo QR
using Gma.QrCodeNet.Encoding.Windows.Render;
using System.Drawing.Imaging;

namespace CYVEVIK
{
    public partial class GeneraCFDI
    {
        #region "Complemento ConsumoCombustibles 1.1"
		/// <summary>
		/// Opens a ConsumoDeCombustibles 1.1 node inside cfdi:Complemento and leaves it open so
		/// agregarConceptoConsumoCombustibles can nest its Conceptos under it. Validation stops at
		/// the first failing field, always with code 224. A null string argument makes Equals
		/// throw, so callers pass "" for values they lack.
		/// </summary>
		public void agregarConsumoCombustibles(string tipoOperacion,
		                                       string numeroCuenta,
		                                       double subTotal,
		                                       double total)
		{
			// Once any earlier call has stored an error, this and every other method here returns
			// without writing, so the first error stays the one reported.
			if(_mensajeError.Equals(""))
			{
				// The comparison is ordinal and case-sensitive, so "Monedero electrónico", or the
				// same text without the accent, is rejected.
				if(!tipoOperacion.Equals("monedero electrónico"))
				{
					this._codigoError = 224;
					this._mensajeError = "Parámetros incorrectos Nodo ConsumoDeCombustibles: El campo Tipo Operación de ser 'monedero electrónico'.";
				}
				else if(numeroCuenta.Equals(""))
				{
					this._codigoError = 224;
					this._mensajeError = "Parámetros incorrectos Nodo ConsumoDeCombustibles: El campo Número de Cuenta no puede quedar vacío";
				}
				else if(total==0)
				{
					this._codigoError = 224;
					this._mensajeError = "Parámetros incorrectos Nodo ConsumoDeCombustibles: El campo Total no puede ser 0.";
                }
                else
                {
                    // One of two closing helpers runs before the new node starts:
                    // CerrarNodosComplemento while no cfdi:Complemento has been opened yet, and
                    // CerrarNodosComprobante once one has.
                    if (!_agregadoComplemento) CerrarNodosComplemento();
                    else CerrarNodosComprobante();
                    // The flag is set here so that later complements reuse the same
                    // cfdi:Complemento element instead of opening another.
                    if (!_agregadoComplemento)
					{
                        _xmlWrite.WriteStartElement("cfdi:Complemento");
                        _agregadoComplemento = true;
					}
					// The element is opened but not closed here. It stays the current parent until
					// a concept call or a later complement moves past it.
					this._xmlWrite.WriteStartElement("consumodecombustibles11:ConsumoDeCombustibles");
                    this._xmlWrite.WriteAttributeString("xmlns:consumodecombustibles11", "http://www.sat.gob.mx/ConsumoDeCombustibles11");
                    this._xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/ConsumoDeCombustibles11 http://www.sat.gob.mx/sitio_internet/cfd/consumodecombustibles/consumodeCombustibles11.xsd ");
                    this._xmlWrite.WriteAttributeString("version","1.1");
					this._xmlWrite.WriteAttributeString("tipoOperacion", tipoOperacion);
					this._xmlWrite.WriteAttributeString("numeroDeCuenta", numeroCuenta);
                    // subTotal is optional: a value of 0 omits the attribute entirely. total is
                    // always written, with 2 decimals requested from FormatoNumero.
                    if(subTotal!=0)this._xmlWrite.WriteAttributeString("subTotal", this.FormatoNumero(subTotal,2));
                    this._xmlWrite.WriteAttributeString("total", this.FormatoNumero(total,2));
					// The marker "ConsumoCombustibles" is what allows the first concept call and
					// makes that call open the Conceptos wrapper.
					this._nodoAnterior = "ConsumoCombustibles";
                   
				}
			}
		}

        /// <summary>
        /// Writes one ConceptoConsumoDeCombustibles under the open ConsumoDeCombustibles node,
        /// using code 245 for field errors and 512 when called out of order. The concept element is
        /// left open so agregarDeterminado can add a Determinados list; the next concept call
        /// closes it.
        /// </summary>
        public void agregarConceptoConsumoCombustibles(string identificador,
                                                       string fecha,
                                                       string rfc,
                                                       string claveEstacion,
                                                       string tipoCombustible,
                                                       double cantidad,
                                                       string nombreCombustible,
                                                       string folioOperacion,
                                                       double valorUnitario,
                                                       double importe)
		{
			if(_mensajeError.Equals(""))
			{
				if(identificador.Equals(""))
				{
					this._codigoError = 245;
					this._mensajeError = "Parámetros incorrectos Nodo ConceptoConsumoDeCombustibles: El campo Identificador no puede quedar vacío.";
                }
                else
                {
                    // DateTime.Parse uses the current culture, so which texts are accepted depends
                    // on it. Any exception, including one for a null fecha, becomes the date error
                    // and returns at once.
                    DateTime f ;
                    try
                    {
                        f = DateTime.Parse(fecha) ;
                    }
                    catch 
                    {
                        this._codigoError = 245;
                        this._mensajeError = "Parámetros incorrectos Nodo ConceptoConsumoDeCombustibles: El formato de la fecha es incorrecto.";
                        return ;
                    }
					// The remaining checks run only after the date parsed. The else-if chain
					// reports only the first failing field, and tipoCombustible is the one text
					// value not checked.
					if(!rfcValido(rfc))
					{
						this._codigoError = 245;
						this._mensajeError = "Parámetros incorrectos Nodo ConceptoConsumoDeCombustibles: El RFC no tiene un formato válido.";
					}
					else if(claveEstacion.Equals(""))
					{
						this._codigoError = 245;
						this._mensajeError = "Parámetros incorrectos Nodo ConceptoConsumoDeCombustibles: El campo Clave Estación no puede quedar vacío.";
					}
					else if(claveEstacion.Length < 1 || claveEstacion.Length > 10)
					{
						this._codigoError = 245;
						this._mensajeError = "Parámetros incorrectos Nodo ConceptoConsumoDeCombustibles: El campo Clave Estación debe tener de 1 a 10 caracteres.";
					}
					else if(cantidad==0)
					{
						this._codigoError = 245;
						this._mensajeError = "Parámetros incorrectos Nodo ConceptoConsumoDeCombustibles: El campo Cantidad no puede ser 0";
					}
					else if(nombreCombustible.Equals(""))
					{
						this._codigoError = 245;
						this._mensajeError = "Parámetros incorrectos Nodo ConceptoConsumoDeCombustibles: El campo Nombre Combustible no puede quedar vacío.";
					}
					else if(folioOperacion.Equals(""))
					{
						this._codigoError = 245;
						this._mensajeError = "Parámetros incorrectos Nodo ConceptoConsumoDeCombustibles: El campo Folio Operación no puede quedar vacío.";
					}
					else if(valorUnitario==0)
					{
						this._codigoError = 245;
						this._mensajeError = "Parámetros incorrectos Nodo ConceptoConsumoDeCombustibles: El campo Valor Unitario no puede ser 0.";
					}
                    else if (importe == 0)
					{
						this._codigoError = 245;
						this._mensajeError = "Parámetros incorrectos Nodo ConceptoConsumoDeCombustibles: El campo Importe no puede ser 0.";
					}
					else if(!_nodoAnterior.Equals("ConsumoCombustibles")
					        && !_nodoAnterior.Equals("ConceptoCombustible")
					        && !_nodoAnterior.Equals("Determinado"))
					{
						this._codigoError = 512;
						this._mensajeError = "Error de secuencia: El nodo Concepto Combustible sólo va debajo del nodo Combustibles, Determinado u otro Concepto Combustible";
					}
					else
					{
						// The number of open elements depends on the predecessor. After a concept,
						// only that concept is open. After a Determinado, both the Determinados
						// wrapper and its concept are open. One or two WriteEndElement calls bring
						// the writer back to the Conceptos level.
						if(_nodoAnterior.Equals("ConceptoCombustible"))
						{
							this._xmlWrite.WriteEndElement();
						}
						if(_nodoAnterior.Equals("Determinado"))
						{
							this._xmlWrite.WriteEndElement();
							this._xmlWrite.WriteEndElement();
						}
						// The Conceptos wrapper is opened only for the first concept after the
						// header, and it stays open for the concepts that follow.
						if(_nodoAnterior.Equals("ConsumoCombustibles"))this._xmlWrite.WriteStartElement("consumodecombustibles11:Conceptos");
						this._xmlWrite.WriteStartElement("consumodecombustibles11:ConceptoConsumoDeCombustibles");
						this._xmlWrite.WriteAttributeString("identificador",identificador);
                        // The "s" format gives the sortable ISO form without a time zone; for
                        // example, a parsed 5 March 2017 at 14:30 becomes 2017-03-05T14:30:00.
                        this._xmlWrite.WriteAttributeString("fecha", f.ToString("s"));
						this._xmlWrite.WriteAttributeString("rfc",rfc);
						this._xmlWrite.WriteAttributeString("claveEstacion",claveEstacion);
						this._xmlWrite.WriteAttributeString("tipoCombustible",tipoCombustible);
                        // cantidad asks FormatoNumero for 3 decimals, while valorUnitario and
                        // importe ask for 2.
                        this._xmlWrite.WriteAttributeString("cantidad",this.FormatoNumero(cantidad,3));
						this._xmlWrite.WriteAttributeString("nombreCombustible",nombreCombustible);
						this._xmlWrite.WriteAttributeString("folioOperacion",folioOperacion);
                        this._xmlWrite.WriteAttributeString("valorUnitario",this.FormatoNumero(valorUnitario,2));
                        this._xmlWrite.WriteAttributeString("importe",this.FormatoNumero(importe,2));                        
						// Marks that a concept is open, which both agregarDeterminado and the next
						// concept call test.
						this._nodoAnterior="ConceptoCombustible";

					}
                }
			}
		}
		
		/// <summary>
		/// Adds one Determinado tax line to the current fuel concept, with code 246 for field
		/// errors and 512 for order. Each Determinado is closed immediately. The Determinados
		/// wrapper stays open until the next concept call closes it together with the concept.
		/// </summary>
		public void agregarDeterminado(string impuesto, 
		                               double tasa, 
		                               double importe )
		{
			if(_mensajeError.Equals(""))
			{
				// Only the exact strings "IVA" and "IEPS" pass; "iva" fails.
				if(!impuesto.Equals("IVA") && !impuesto.Equals("IEPS"))
				{
					this._codigoError = 246;
					this._mensajeError = "Parámetros incorrectos Nodo Determinado: El campo Impuesto debe ser 'IVA' o 'IEPS'.";
				}
				else if(tasa==0)
				{
					this._codigoError = 246;
					this._mensajeError = "Parámetros incorrectos Nodo Determinado: El campo Tasa no puede ser 0.";
				}
				else if(importe==0)
				{
					this._codigoError = 246;
					this._mensajeError = "Parámetros incorrectos Nodo Determinado: El campo Importe no puede ser 0.";
				}
				else if(!_nodoAnterior.Equals("ConceptoCombustible")
				                           && !_nodoAnterior.Equals("Determinado"))
				{
					this._codigoError = 512;
					this._mensajeError = "Error de secuencia: El nodo Determinado sólo va debajo del nodo Concepto Combustible u otro Determinado";
				}
				else
				{
					// The first tax of a concept opens the Determinados wrapper. Later taxes, seen
					// through the "Determinado" marker, reuse it.
					if(_nodoAnterior.Equals("ConceptoCombustible"))
					{
                                _xmlWrite.WriteStartElement("consumodecombustibles11:Determinados");
					}
                    this._xmlWrite.WriteStartElement("consumodecombustibles11:Determinado");
                    this._xmlWrite.WriteAttributeString("impuesto", impuesto);
                    // The rate is requested with 6 decimals. The amount uses the instance-wide
                    // _decimales count rather than a fixed 2.
                    this._xmlWrite.WriteAttributeString("tasaOCuota", this.FormatoNumero(tasa, 6));
                    this._xmlWrite.WriteAttributeString("importe", this.FormatoNumero(importe, this._decimales));
					this._xmlWrite.WriteEndElement();
					this._nodoAnterior="Determinado";

				}
			}
		}
        #endregion  
        #region "Complemento concepto VentaVehiculos 1.1"

        /// <summary>
        /// Adds a VentaVehiculos 1.1 complement inside the current concept's
        /// cfdi:ComplementoConcepto. No field value is checked; only the position is, with code
        /// 512.
        /// </summary>
        public void agregarConceptoVehiculoNuevo(string ClaveVehicular,
                                                   string Niv,
                                                   string numero,
                                                   string fecha,
                                                   string aduana)
        { 
            if (this._mensajeError.Equals(""))
            {
                // Allowed right after the concept itself or after its taxes, customs data or
                // property-account node. agregarIEDU uses the same list.
                if (!_nodoAnterior.Equals("Concepto")
                    && !_nodoAnterior.Equals("ImpuestoConceptoTraslado")
                    && !_nodoAnterior.Equals("ImpuestoConceptoRetencion")
                    && !_nodoAnterior.Equals("InformacionAduanera")
                    && !_nodoAnterior.Equals("CuentaPredial"))
                {
                    this._codigoError = 512;
                    this._mensajeError = "Error de secuencia: El nodo Vehiculo Nuevo sólo va debajo del nodo Concepto" +
                        ", ImpuestoConceptoTraslado, ImpuestoConceptoRetencion o cuenta predial";
                }
                else
                {
                    // After a concept tax node, two elements are still open. They are closed here
                    // so the ComplementoConcepto lands directly under the concept.
                    if (_nodoAnterior.Equals("ImpuestoConceptoTraslado") || _nodoAnterior.Equals("ImpuestoConceptoRetencion"))
                    {
                        this._xmlWrite.WriteEndElement();
                        this._xmlWrite.WriteEndElement();
                    }
                    // The wrapper is written only while the flag is false; once set, the flag
                    // keeps later calls from opening a second wrapper.
                    if (!_agregadoComplementoConcepto)
                    {
                        _xmlWrite.WriteStartElement("cfdi:ComplementoConcepto");
                        _agregadoComplementoConcepto = true;
                    }
                    this._xmlWrite.WriteStartElement("ventavehiculos:VentaVehiculos");
                    this._xmlWrite.WriteAttributeString("xmlns:ventavehiculos", "http://www.sat.gob.mx/ventavehiculos");
                    this._xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/ventavehiculos http://www.sat.gob.mx/sitio_internet/cfd/ventavehiculos/ventavehiculos11.xsd");
                    this._xmlWrite.WriteAttributeString("version", "1.1");
                    this._xmlWrite.WriteAttributeString("ClaveVehicular", ClaveVehicular);
                    this._xmlWrite.WriteAttributeString("Niv", Niv);
                    // InformacionAduanera is written when either numero or fecha is non-empty.
                    // Both attributes are then written, and aduana is added only when non-empty.
                    if (!string.IsNullOrEmpty(numero) || !string.IsNullOrEmpty(fecha))
                    {
                        this._xmlWrite.WriteStartElement("ventavehiculos:InformacionAduanera");
                        this._xmlWrite.WriteAttributeString("numero", numero);
                        this._xmlWrite.WriteAttributeString("fecha", fecha);
                        if (!string.IsNullOrEmpty(aduana))
                            this._xmlWrite.WriteAttributeString("aduana", aduana);
                        this._xmlWrite.WriteEndElement();
                    }
                    // VentaVehiculos is closed right away, while cfdi:ComplementoConcepto stays
                    // open. "ComplementoConcepto" is not in the allowed list, so a second
                    // VentaVehiculos or IEDU call for the same concept yields error 512.
                    this._nodoAnterior = "ComplementoConcepto";
                    this._xmlWrite.WriteEndElement();
                }
            }
        }
        #endregion
        #region "Complemento concepto iedu 1.0"

        /// <summary>
        /// Adds an iedu 1.0 instEducativas complement inside the current concept's
        /// cfdi:ComplementoConcepto. Field errors use code 236 and position errors use 512, and the
        /// position is checked only after all fields pass.
        /// </summary>
        public void agregarIEDU(string nombreAlumno,
                                                   string CURP,
                                                   string nivelEducativo,
                                                   string autRVOE,
                                                   string rfcPago)
        { 
            if (this._mensajeError.Equals(""))
            {
                if (nombreAlumno.Equals(""))
                {
                    this._codigoError = 236;
                    this._mensajeError = "Parámetros incorrectos Nodo instEducativas: El campo Nombre Del Alumno no puede quedar vacío.";
                }
                else if (!curpValida(CURP))
                {
                    this._codigoError = 236;
                    this._mensajeError = "Parámetros incorrectos Nodo instEducativas: La CURP no es válida.";
                }    
                else if ( !(nivelEducativo.Equals("Preescolar") ||
                    nivelEducativo.Equals("Primaria") ||
                    nivelEducativo.Equals("Secundaria") ||
                    nivelEducativo.Equals("Profesional técnico") ||
                    nivelEducativo.Equals("Bachillerato o su equivalente")))
                                {
                                 this._codigoError = 236;
                    this._mensajeError = "Parámetros incorrectos Nodo instEducativas: El campo Nivel Educativo debe " +
                        "ser: 'Preescolar', 'Primaria', 'Secundaria', 'Profesional técnico' o 'Bachillerato o su equivalente'.";
                }
                else if (autRVOE.Equals(""))
                {
                    this._codigoError = 236;
                    this._mensajeError = "Parámetros incorrectos Nodo instEducativas: El campo RVOE no puede quedar vacío.";
                }
                else if (!_nodoAnterior.Equals("Concepto")
                    && !_nodoAnterior.Equals("ImpuestoConceptoTraslado")
                    && !_nodoAnterior.Equals("ImpuestoConceptoRetencion")
                    && !_nodoAnterior.Equals("InformacionAduanera")
                    && !_nodoAnterior.Equals("CuentaPredial"))   
                {
                    this._codigoError = 512;
                    this._mensajeError = "Error de secuencia: El nodo IEDU sólo va debajo del nodo Concepto" +
                        ", ImpuestoConceptoTraslado, ImpuestoConceptoRetencion o cuenta predial";
                }
                else
                {
                    // As in the vehicle complement, two open elements left by a concept tax node
                    // are closed before the wrapper is written.
                    if (_nodoAnterior.Equals("ImpuestoConceptoTraslado") || _nodoAnterior.Equals("ImpuestoConceptoRetencion"))
                    {
                        this._xmlWrite.WriteEndElement();
                        this._xmlWrite.WriteEndElement();
                    }
                    if (!_agregadoComplementoConcepto)
                    {
                        _xmlWrite.WriteStartElement("cfdi:ComplementoConcepto");
                        _agregadoComplementoConcepto = true;
                    }
                    this._xmlWrite.WriteStartElement("iedu:instEducativas");
                    this._xmlWrite.WriteAttributeString("xmlns:iedu", "http://www.sat.gob.mx/iedu");
                    this._xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/iedu http://www.sat.gob.mx/sitio_internet/cfd/iedu/iedu.xsd");
                    this._xmlWrite.WriteAttributeString("version", "1.0");
                    this._xmlWrite.WriteAttributeString("nombreAlumno", nombreAlumno);
                    this._xmlWrite.WriteAttributeString("CURP", CURP);
                    this._xmlWrite.WriteAttributeString("nivelEducativo", nivelEducativo);
                    this._xmlWrite.WriteAttributeString("autRVOE", autRVOE);
                    // rfcPago is optional: a blank or whitespace-only value omits the attribute.
                    // Trim requires a non-null value.
                    if (rfcPago.Trim() != "")
                        this._xmlWrite.WriteAttributeString("rfcPago", rfcPago);
                    // Same marker and closing as the vehicle complement: instEducativas ends here,
                    // and only the ComplementoConcepto wrapper stays open.
                    _nodoAnterior = "ComplementoConcepto";
                    this._xmlWrite.WriteEndElement();
                }
            }
        }
		#endregion
		
        #region "Complemento SPEI 1.0"
        //Opcional: Aplica donde se integre el timbre de SPEI

        public void agregarSPEITercero(string FechaOperacion,
                                                    string Hora,
                                                    string ClaveSPEI,
                                                    string sello,
                                                    string numeroCertificado,
                                                    string cadenaCDA)
        {
            // Starts one SPEI_Tercero under a spei:Complemento_SPEI; no argument is validated. The
            // expected sequence is this call, then agregarSPEIOrdenante, then
            // agregarSPEIBeneficiario, and another Tercero may follow the Beneficiario.
            if (this._mensajeError.Equals(""))
            {
                // Three cases apply. With no Complemento yet, CerrarNodosComplemento runs. Right
                // after a Beneficiario, only the previous SPEI_Tercero is closed so the new one
                // stays inside the same Complemento_SPEI. Otherwise, CerrarNodosComprobante runs.
                if (!_agregadoComplemento)
                    this.CerrarNodosComplemento();
                else if (_nodoAnterior.Equals("SEPIBeneficiario"))
                    this._xmlWrite.WriteEndElement(); //cierra el SPEI_Tercero anterior: el siguiente va en el mismo Complemento_SPEI
                else
                    this.CerrarNodosComprobante();
                if (!_agregadoComplemento)
                {
                    _xmlWrite.WriteStartElement("cfdi:Complemento");
                    _agregadoComplemento = true;
                }
                // The wrapper is opened for the first Tercero of a run; a Tercero that follows a
                // Beneficiario reuses the open one. For example, Tercero, Ordenante, Beneficiario,
                // Tercero writes one Complemento_SPEI holding two SPEI_Tercero elements.
                if (!_nodoAnterior.Equals("SEPIBeneficiario")) //abre el Complemento_SPEI si el nodo anterior no es un SPEI_Tercero
                {
                    this._xmlWrite.WriteStartElement("spei:Complemento_SPEI");
                    this._xmlWrite.WriteAttributeString("xmlns:spei", "http://www.sat.gob.mx/spei");
                    this._xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/spei http://www.sat.gob.mx/sitio_internet/cfd/spei/spei.xsd");
                }
                    // SPEI_Tercero is left open so that Ordenante and Beneficiario become its
                    // children.
                    this._xmlWrite.WriteStartElement("spei:SPEI_Tercero");
                    this._xmlWrite.WriteAttributeString("FechaOperacion", FechaOperacion);
                    this._xmlWrite.WriteAttributeString("Hora", Hora);
                    this._xmlWrite.WriteAttributeString("ClaveSPEI", ClaveSPEI);
                    this._xmlWrite.WriteAttributeString("sello", sello);
                    this._xmlWrite.WriteAttributeString("numeroCertificado", numeroCertificado);
                    this._xmlWrite.WriteAttributeString("cadenaCDA", cadenaCDA);
                    // "SPEI" is the only marker agregarSPEIOrdenante accepts.
                    _nodoAnterior = "SPEI";
                }
            }

        public void agregarSPEIOrdenante(string BancoEmisor,
                                            string Nombre,
                                            string TipoCuenta,
                                            string Cuenta,
                                            string RFC)
        {
            // Writes the Ordenante child of the open SPEI_Tercero. Values are written as given,
            // and only the order is checked, with code 512.
            if (this._mensajeError.Equals(""))
            {
                if (!_nodoAnterior.Equals("SPEI"))
                {
                    this._codigoError = 512;
                    this._mensajeError = "Error de secuencia: El nodo SPEI Ordenante sólo va debajo del nodo SPEI";
                }
                else
                {
                    // The element is closed at once, and its marker allows exactly one
                    // Beneficiario next. A second Ordenante call sees "SPEIOrdenante" and fails
                    // with 512.
                    this._xmlWrite.WriteStartElement("spei:Ordenante");
                    this._xmlWrite.WriteAttributeString("BancoEmisor", BancoEmisor);
                    this._xmlWrite.WriteAttributeString("Nombre", Nombre);
                    this._xmlWrite.WriteAttributeString("TipoCuenta", TipoCuenta);
                    this._xmlWrite.WriteAttributeString("Cuenta", Cuenta);
                    this._xmlWrite.WriteAttributeString("RFC", RFC);
                    this._xmlWrite.WriteEndElement();
                    this._nodoAnterior = "SPEIOrdenante";
                }
            }
        }


        public void agregarSPEIBeneficiario(string BancoReceptor,
                                            string Nombre,
                                            string TipoCuenta,
                                            string Cuenta,
                                            string RFC,                                           
                                            string Concepto,
                                            double IVA,
                                            double MontoPago)
        {
            // Writes the Beneficiario child, which must directly follow an Ordenante; only the
            // order is checked.
            if (this._mensajeError.Equals(""))
            {
                if (!_nodoAnterior.Equals("SPEIOrdenante"))
                {
                    this._codigoError = 512;
                    this._mensajeError = "Error de secuencia: El nodo SPEI Beneficiario sólo va debajo del nodo SPEI Ordenante";
                }
                else
                {
                    this._xmlWrite.WriteStartElement("spei:Beneficiario");
                    this._xmlWrite.WriteAttributeString("BancoReceptor", BancoReceptor);
                    this._xmlWrite.WriteAttributeString("Nombre", Nombre);
                    this._xmlWrite.WriteAttributeString("TipoCuenta", TipoCuenta);
                    this._xmlWrite.WriteAttributeString("Cuenta", Cuenta);
                    this._xmlWrite.WriteAttributeString("RFC", RFC);                    
                    this._xmlWrite.WriteAttributeString("Concepto", Concepto);
                    // IVA is optional and omitted when it is 0 or negative. MontoPago is always
                    // written; both use _decimales decimals.
                    if (IVA > 0)
                        this._xmlWrite.WriteAttributeString("IVA", FormatoNumero(IVA, this._decimales));
                    this._xmlWrite.WriteAttributeString("MontoPago", FormatoNumero(MontoPago, this._decimales));
                    this._xmlWrite.WriteEndElement();
                    // agregarSPEITercero tests for the marker "SEPIBeneficiario", spelled exactly
                    // as here, to close this SPEI_Tercero and add another in the same
                    // Complemento_SPEI.
                    this._nodoAnterior = "SEPIBeneficiario";
                }
            }
        }

        #endregion
        #region "Complemento ValesDeDespensa 1.0"

        /// <summary>
        /// Opens a ValesDeDespensa 1.0 complement and leaves it open for its concepts; every field
        /// error uses code 230.
        /// </summary>
        public void agregarValesDespensa(string tipoOperacion,
                                        string registroPatronal,
                                        string numeroCuenta,
                                        double total)
        {
            if (this._mensajeError.Equals(""))
            {
                // Same exact-match rule as in ConsumoCombustibles: only "monedero electrónico"
                // passes.
                if (!tipoOperacion.Equals("monedero electrónico"))
                {
                    this._codigoError = 230;
                    this._mensajeError = "Parámetros incorrectos Nodo ValesDeDespensa: " +  
                                            "El campo Tipo Operación debe ser 'monedero electrónico'.";
                }
                else
	            {
                    // registroPatronal is optional: "" skips this check, and any other value is
                    // limited to 20 characters. This check returns directly because the checks
                    // that follow form a separate chain.
                    if(registroPatronal != "")
		            {
			            if (registroPatronal.Length < 1 || registroPatronal.Length > 20)
			            {
				            this._codigoError = 230;
				            this._mensajeError = "Parámetros incorrectos Nodo ValesDeDespensa: " +  
                                            "El campo Registro Patronal  debe tener de 1 a 20 caracteres.";
                            return ;
			            }
		            }
					// numeroCuenta is required and limited to 1 to 20 characters; a 21-character
					// account fails.
					if(numeroCuenta.Equals(""))
					{
						this._codigoError = 230;
						this._mensajeError = "Parámetros incorrectos Nodo ValesDeDespensa: El campo Número de Cuenta no puede quedar vacío.";
					}
                    else if (numeroCuenta.Length < 1 || numeroCuenta.Length > 20)
		            {
			            this._codigoError = 230;
			            this._mensajeError = "Parámetros incorrectos Nodo ValesDeDespensa: " +  
                                            "El campo Número de Cuenta debe tener de 1 a 20 caracteres.";
		            }
					else if(total==0)
					{
						this._codigoError = 230;
						this._mensajeError = "Parámetros incorrectos Nodo ValesDeDespensa: El campo Total no puede ser 0";
					}
					else
					{
						// Same closing and wrapper pattern as ConsumoCombustibles. The
						// ValesDeDespensa element below is left open for its concepts.
						if (!_agregadoComplemento)
                            CerrarNodosComplemento();
                        else
                            this.CerrarNodosComprobante();
                        if (!_agregadoComplemento)
						{
                            _xmlWrite.WriteStartElement("cfdi:Complemento");
                            _agregadoComplemento = true;
						}
                        this._xmlWrite.WriteStartElement("valesdedespensa:ValesDeDespensa");
                        this._xmlWrite.WriteAttributeString("xmlns:valesdedespensa", "http://www.sat.gob.mx/valesdedespensa");
                        this._xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/valesdedespensa http://www.sat.gob.mx/sitio_internet/cfd/valesdedespensa/valesdedespensa.xsd ");
                        this._xmlWrite.WriteAttributeString("version","1.0");
						this._xmlWrite.WriteAttributeString("tipoOperacion",tipoOperacion);
						// A registroPatronal made only of spaces passes the length check but is
						// omitted here because of Trim.
						if(registroPatronal.Trim() != "")this._xmlWrite.WriteAttributeString("registroPatronal",registroPatronal);
						this._xmlWrite.WriteAttributeString("numeroDeCuenta",numeroCuenta);
                        this._xmlWrite.WriteAttributeString("total",FormatoNumero(total,2));
						// Marker for agregarConceptoValesDespensa, which opens the Conceptos
						// wrapper only when it sees this value.
						this._nodoAnterior = "ValesDeDespensa";
					}
				}
            }
        }

        /// <summary>
        /// Adds one Concepto to the open ValesDeDespensa node, with code 231 for field errors and
        /// 512 for order. Checks run in the order identificador, fecha, rfc, curp, nombre,
        /// numSeguridadSocial, importe, then position, and the first failure is reported.
        /// </summary>
        public void agregarConceptoValesDespensa(string identificador,
                                                 string fecha,
                                                 string rfc,
                                                 string curp,
                                                 string nombre,
                                                 string numSeguridadSocial,
                                                 double importe)
        {
            if (this._mensajeError.Equals(""))
            {
				if(identificador.Equals(""))
				{
					this._codigoError = 231;
					this._mensajeError = "Parámetros incorrectos Nodo valesdedespensa:Concepto: El campo Identificador no puede quedar vacío.";
				}
                else if (identificador.Length < 1 || identificador.Length > 20)
		        {
			        this._codigoError = 231;
			        this._mensajeError = "Parámetros incorrectos Nodo valesdedespensa:Concepto: El campo Identificador debe tener de 1 a 20 caracteres.";
		        }
                else
                {
                    // Parsing and formatting match the fuel concept: culture-dependent
                    // DateTime.Parse, an early return with the date error on any exception, and
                    // output in "s" format.
                    DateTime f;
                    try
                    {
                        f = DateTime.Parse(fecha);
                    }
                    catch
                    {
                        this._codigoError = 231;
                        this._mensajeError = "Parámetros incorrectos Nodo valesdedespensa:Concepto: La fecha tiene un formato incorrecto.";
                        return ;
                    }
					if(!rfcValido(rfc))
					{
						this._codigoError = 231;
						this._mensajeError = "Parámetros incorrectos Nodo valesdedespensa:Concepto: El RFC tiene un formato no válido.";
					}
					else if(!curpValida(curp))
					{
						this._codigoError = 231;
						this._mensajeError = "Parámetros incorrectos Nodo valesdedespensa:Concepto: La CURP no es válida.";
					}
					else if(nombre.Equals(""))
					{
						this._codigoError = 231;
						this._mensajeError = "Parámetros incorrectos Nodo valesdedespensa:Concepto: El campo Nombre no puede quedar vacío.";
					}
                    else if (nombre.Length < 1 || nombre.Length > 100)
		                {
			                this._codigoError = 231;
			                this._mensajeError = "Parámetros incorrectos Nodo valesdedespensa:Concepto: El campo Nombre debe tener de 1 a 100 caracteres.";
		                }
                    else if (numSeguridadSocial.Length > 15)
		            {
			            this._codigoError = 231;
			            this._mensajeError = "Parámetros incorrectos Nodo valesdedespensa:Concepto: El campo Número de Seguridad Social " + 
                                                "debe tener de 1 a 15 caracteres.";
		            }
                    else 
                        if (importe == 0)
					{
						this._codigoError = 231;
						this._mensajeError = "Parámetros incorrectos Nodo valesdedespensa:Concepto: El campo Importe no puede ser 0.";
                    }
					else if(!_nodoAnterior.Equals("ValesDeDespensa")
					        && !_nodoAnterior.Equals("ConceptoValesDespensa"))
					{
						this._codigoError = 512;
						this._mensajeError = "Error de secuencia: El nodo Concepto Vales de Despensa sólo va debajo del nodo Vales de Despensa";
					}
					else
					{
						// The first concept opens the Conceptos wrapper. It stays open while later
						// concepts are appended, and each of those is closed immediately after its
						// attributes.
						if(_nodoAnterior.Equals("ValesDeDespensa"))
						{
							this._xmlWrite.WriteStartElement("valesdedespensa:Conceptos");
						}
                        this._xmlWrite.WriteStartElement("valesdedespensa:Concepto");
						this._xmlWrite.WriteAttributeString("identificador",identificador);
                        this._xmlWrite.WriteAttributeString("fecha",f.ToString("s"));
			            this._xmlWrite.WriteAttributeString("rfc",rfc);
                        this._xmlWrite.WriteAttributeString("curp",curp);
                        this._xmlWrite.WriteAttributeString("nombre",nombre);
                        // Whitespace-only social security numbers are omitted, as well as empty
                        // ones.
                        if (numSeguridadSocial.Trim() != "") this._xmlWrite.WriteAttributeString("numSeguridadSocial",numSeguridadSocial);
                        this._xmlWrite.WriteAttributeString("importe",FormatoNumero(importe,2));                        
                        this._xmlWrite.WriteEndElement();                        
						this._nodoAnterior="ConceptoValesDespensa";
					}
				}
			}
		}
		
		#endregion

        #region "Complemento ImpuestosLocales 1.0"

        /// <summary>
        /// Opens an implocal ImpuestosLocales 1.0 complement for local taxes, left open so
        /// retention and transfer lines nest in it. The only check is on the version string, with
        /// code 237.
        /// </summary>
        public void agregarImpuestosLocales(string version, double totalRetenciones,
                                            double totalTraslados)
        {
            if (this._mensajeError.Equals(""))
            {
	            // Only the exact text "1.0" is accepted; "1" or "1.00" fail.
	            if(version != "1.0")
		        {
			        this._codigoError = 237;
			        this._mensajeError = "Parámetros incorrectos Nodo ImpuestosLocales: La versión debe ser 1.0";
		        }
                else
                {
                    // Same closing and wrapper pattern as the other complements of
                    // cfdi:Complemento.
                    if (!_agregadoComplemento)
                        CerrarNodosComplemento();
                    else
                        this.CerrarNodosComprobante();
                    if (!_agregadoComplemento)
			        {
                        _xmlWrite.WriteStartElement("cfdi:Complemento");
                        _agregadoComplemento = true;
			        }
                    this._xmlWrite.WriteStartElement("implocal:ImpuestosLocales");
                    this._xmlWrite.WriteAttributeString("xmlns:implocal", "http://www.sat.gob.mx/implocal");
                    this._xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/implocal http://www.sat.gob.mx/sitio_internet/cfd/implocal/implocal.xsd");
                    this._xmlWrite.WriteAttributeString("version",version);
                    // Both totals are written even when 0, with 2 decimals requested.
                    this._xmlWrite.WriteAttributeString("TotaldeRetenciones",FormatoNumero(totalRetenciones,2));
                    this._xmlWrite.WriteAttributeString("TotaldeTraslados",FormatoNumero(totalTraslados,2));
                    // The header marker allows either a retention or a transfer next. The flag set
                    // again here is already true after the block above.
                    this._nodoAnterior = "ImpuestosLocales";
                    this._agregadoComplemento = true;
                }
            }
        }

        /// <summary>
        /// Writes one RetencionesLocales line under the open ImpuestosLocales and closes it
        /// immediately, using code 238 for fields and 512 for order.
        /// </summary>
        public void agregarRetencionesLocales(string impLocalRetenido, double tasaRetencion,
                                            double importe)
        {
            if (this._mensajeError.Equals(""))
            {
	            if(impLocalRetenido.Equals(""))
	            {
		            this._codigoError = 238;
		            this._mensajeError = "Parámetros incorrectos Nodo RetencionesLocales: El campo Impuesto Local Retenido no puede quedar vacío.";
	            }
                else if(tasaRetencion==0)
	            {
		            this._codigoError = 238;
		            this._mensajeError = "Parámetros incorrectos Nodo RetencionesLocales: El campo Tasa De Retención no puede ser 0.";
	            }
	            else if(importe==0)
	            {
		            this._codigoError = 238;
		            this._mensajeError = "Parámetros incorrectos Nodo RetencionesLocales: El campo Importe no puede ser 0.";
	            }
	            else if(!_nodoAnterior.Equals("ImpuestosLocales")
	                        && !_nodoAnterior.Equals("RentencionLocal"))
	            {
		            this._codigoError = 512;
		            this._mensajeError = "Error de secuencia: El nodo Retención Local sólo va debajo del nodo Impuestos Locales";
	            }
	            else
	            {
                    this._xmlWrite.WriteStartElement("implocal:RetencionesLocales");
					this._xmlWrite.WriteAttributeString("ImpLocRetenido",impLocalRetenido);
                    // Unlike the Determinado rate, the local rate is requested with 2 decimals.
                    this._xmlWrite.WriteAttributeString("TasadeRetencion",FormatoNumero(tasaRetencion,2));
			        this._xmlWrite.WriteAttributeString("Importe",FormatoNumero(importe,2));
			        this._xmlWrite.WriteEndElement();
			        this._nodoAnterior="RentencionLocal";

	            }
            }
        }
        
        /// <summary>
        /// Writes one TrasladosLocales line under the open ImpuestosLocales and closes it at once.
        /// It is accepted after the header, any retention or another transfer, using code 239 for
        /// fields and 512 for order.
        /// </summary>
        public void agregarTrasladosLocales(string impLocalTrasladado, double tasaTraslado,
                                            double importe)
        {
            if (this._mensajeError.Equals(""))
            {
	            if(impLocalTrasladado.Equals(""))
	            {
		            this._codigoError = 239;
		            this._mensajeError = "Parámetros incorrectos Nodo TrasladosLocales: El campo Impuesto Local Trasladado no puede quedar vacío.";
	            }
                else if(tasaTraslado==0)
	            {
		            this._codigoError = 239;
		            this._mensajeError = "Parámetros incorrectos Nodo TrasladosLocales: El campo Tasa de Traslado no puede ser 0.";
	            }
	            else if(importe==0)
	            {
		            this._codigoError = 239;
		            this._mensajeError = "Parámetros incorrectos Nodo TrasladosLocales: El campo Importe no puede ser 0.";
	            }
	            else if(!_nodoAnterior.Equals("ImpuestosLocales")
	                        && !_nodoAnterior.Equals("RentencionLocal")
	                        && !_nodoAnterior.Equals("TrasladoLocal"))
	            {
		            this._codigoError = 512;
		            this._mensajeError = "Error de secuencia: El nodo Traslado Local sólo va debajo del nodo Docto Impuestos";
	            }
	            else
	            {
     
                    this._xmlWrite.WriteStartElement("implocal:TrasladosLocales");
					this._xmlWrite.WriteAttributeString("ImpLocTrasladado",impLocalTrasladado);
                    this._xmlWrite.WriteAttributeString("TasadeTraslado",FormatoNumero(tasaTraslado,2));
			        this._xmlWrite.WriteAttributeString("Importe",FormatoNumero(importe,2));
			        this._xmlWrite.WriteEndElement();
			        this._nodoAnterior="TrasladoLocal";

	            }
            }
        }
        #endregion
		#region "Complemento de Recepción de Pagos.Pagos 1.0"
        //Opcional: Aplica xa generar complemento de pagos 1.0

        public void agregarPago10(string FechaPago, string FormaDePagoP, string MonedaP, double TipoCambioP,
            double Monto, string NumOperacion, string RfcEmisorCtaOrd, string NomBancoOrdExt, string CtaOrdenante,
            string RfcEmisorCtaBen, string CtaBeneficiario, string TipoCadPago, string CertPago, string CadPago, string SelloPago)
        {
            // Adds one pago10:Pago node to a Pagos 1.0 complement. No value is validated, but an
            // earlier stored error still suppresses the call.
            if (this._mensajeError.Equals(""))
            {
                // The counter is raised before anything is written, so it reaches 1 on the first
                // payment; that value decides whether the Pagos wrapper is opened.
                this._nodosPagos10Agregados = this._nodosPagos10Agregados + 1;
                // Sets _accesoCierreNodosPagos10, which this method itself does not read.
                this._accesoCierreNodosPagos10 = true;
                // Unlike the other complements, these are two separate ifs. The second reads
                // _agregadoComplemento after the first helper has run, so that value decides
                // whether CerrarNodosComprobante also runs.
                if (!this._agregadoComplemento)
                    this.CerrarNodosComplemento();
                if (this._agregadoComplemento)
                    this.CerrarNodosComprobante();
                if (!this._agregadoComplemento)
                {
                    this._xmlWrite.WriteStartElement("cfdi:Complemento");
                    this._agregadoComplemento = true;
                }

                // Only the first payment writes the pago10:Pagos wrapper with its Version and
                // namespace attributes; later payments do not write it again.
                if (_nodosPagos10Agregados == 1)
                {
                    this._xmlWrite.WriteStartElement("pago10:Pagos");
                    this._xmlWrite.WriteAttributeString("Version", "1.0");
                    this._xmlWrite.WriteAttributeString("xmlns:pago10", "http://www.sat.gob.mx/Pagos");
                    this._xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/Pagos http://www.sat.gob.mx/sitio_internet/cfd/Pagos/Pagos10.xsd");
                }

                this._xmlWrite.WriteStartElement("pago10:Pago");
                this._xmlWrite.WriteAttributeString("FechaPago", FechaPago);
                this._xmlWrite.WriteAttributeString("FormaDePagoP", FormaDePagoP);
                this._xmlWrite.WriteAttributeString("MonedaP", MonedaP);
                // TipoCambioP is written with 6 decimals only for a positive rate and a currency
                // other than "MXN". For example, "USD" with 18.5 writes TipoCambioP and Monto,
                // while "MXN" with 1 writes only Monto. Monto gets 2 decimals in both branches.
                if (TipoCambioP > 0 && MonedaP != "MXN")
                {
                    this._xmlWrite.WriteAttributeString("TipoCambioP", this.FormatoNumero(TipoCambioP, 6));
                    this._xmlWrite.WriteAttributeString("Monto", this.FormatoNumero(Monto, 2));
                }
                else
                {
                    this._xmlWrite.WriteAttributeString("Monto", this.FormatoNumero(Monto, 2));
                }
                // Each remaining attribute is optional and omitted when null or empty.
                if (!string.IsNullOrEmpty(NumOperacion)) this._xmlWrite.WriteAttributeString("NumOperacion", NumOperacion);
                if (!string.IsNullOrEmpty(RfcEmisorCtaOrd)) this._xmlWrite.WriteAttributeString("RfcEmisorCtaOrd", RfcEmisorCtaOrd);
                if (!string.IsNullOrEmpty(NomBancoOrdExt)) this._xmlWrite.WriteAttributeString("NomBancoOrdExt", NomBancoOrdExt);
                if (!string.IsNullOrEmpty(CtaOrdenante)) this._xmlWrite.WriteAttributeString("CtaOrdenante", CtaOrdenante);
                if (!string.IsNullOrEmpty(RfcEmisorCtaBen)) this._xmlWrite.WriteAttributeString("RfcEmisorCtaBen", RfcEmisorCtaBen);
                if (!string.IsNullOrEmpty(CtaBeneficiario)) this._xmlWrite.WriteAttributeString("CtaBeneficiario", CtaBeneficiario);
                if (!string.IsNullOrEmpty(TipoCadPago)) this._xmlWrite.WriteAttributeString("TipoCadPago", TipoCadPago);
                if (!string.IsNullOrEmpty(CertPago)) this._xmlWrite.WriteAttributeString("CertPago", CertPago);
                if (!string.IsNullOrEmpty(CadPago)) this._xmlWrite.WriteAttributeString("CadPago", CadPago);
                if (!string.IsNullOrEmpty(SelloPago)) this._xmlWrite.WriteAttributeString("SelloPago", SelloPago);

                 // The Pago element is left open on return. The marker "Pagos10" and the payment
                 // counter are the state that later calls see.
                 this._nodoAnterior = "Pagos10";
                 this._agregadoComplemento = true;
            }
        }
        #endregion
    }
}
