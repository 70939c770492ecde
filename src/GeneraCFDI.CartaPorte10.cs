/*
 * Writes the XML elements of two CFDI complements through the shared writer `_xmlWrite`, one
 * public method per element: the third-party nodes under the `terceros:` prefix and the CartaPorte
 * 1.0 nodes under the `cartaporte:` prefix. Each method first returns immediately if
 * `_mensajeError` is already set, so the first failure stops all later writing. A parameter
 * failure stores code 266 and a sequence failure stores code 512, in both cases before anything is
 * written. The string `_nodoAnterior` records which node was written last, and the
 * `_agregado…`/`_cerrado…` flags record which container elements are still open. Together they let
 * each call check that it follows a legal predecessor and close any open parents with
 * WriteEndElement, so callers must invoke the methods in document order. Container elements such
 * as Parte, Impuestos, Traslados, Retenciones, CartaPorte, Ubicacion, Mercancias and Mercancia are
 * left open for their children and are closed only by a later call.
 */
using System;
using System.Web;

namespace CYVEVIK
{
    public partial class GeneraCFDI
    {
        //-----------Methodos Por Cuenta de Terceros--------------

        public void agregarPorCuentaDeTerceros_InformacionAduanera(string numero, string fecha, string aduana)
        {
            // Checking for an earlier error first makes every call after a failure a no-op, so the
            // first recorded code and message are kept.
            if (_mensajeError != "") { return; }
            if (numero == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo PorCuentadeTerceros:InformacionAduanera: El campo numero no puede ser vacío.";
                return;
            }
            // Only `numero` and `fecha` are required; an empty `aduana` just omits that attribute.
            if (fecha == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo PorCuentadeTerceros:InformacionAduanera: El campo fecha no puede ser vacío.";
                return;
            }
            // The open-Parte flag decides where this element belongs: nested inside the current
            // Parte, or directly under the third-party node. The comparisons are ordinal and
            // case-sensitive, so the opening-node value "PorCuentadeTerceros" (lowercase d) must
            // match exactly what was stored.
            if (_agregadoPorCuentaDeTerceros_Parte)
            {
                if (_nodoAnterior != "PorCuentaDeTerceros_Parte" && _nodoAnterior != "PorCuentaDeTerceros_Parte_InformacionAduanera")
                {
                    _codigoError = 512;
                    _mensajeError = "Error de secuencia: El nodo PorCuentadeTerceros:Parte:InformacionAduanera sólo va debajo del nodo PorCuentadeTerceros:Parte o de otro PorCuentadeTerceros:Parte:InformacionAduanera";
                    return;
                }
            }
            else
            {
                // Outside a Parte, the previous node must be the third-party node itself or
                // InformacionFiscalTercero. A second top-level InformacionAduanera therefore fails
                // with 512, because its own state name is not in this list.
                if (_nodoAnterior != "PorCuentadeTerceros" && _nodoAnterior != "PorCuentaDeTerceros_InformacionFiscalTercero")
                {
                    _codigoError = 512;
                    _mensajeError = "Error de secuencia: El nodo PorCuentadeTerceros:InformacionAduanera sólo va debajo del nodo PorCuentadeTerceros o PorCuentadeTerceros:InformacionFiscalTercero";
                    return;
                }
            }
            // This element is closed right away, so the Parte, if one is open, stays the open
            // parent for further InformacionAduanera siblings.
            _xmlWrite.WriteStartElement("terceros:InformacionAduanera");
            _xmlWrite.WriteAttributeString("numero", numero);
            _xmlWrite.WriteAttributeString("fecha", fecha);
            if (aduana != "")
            {
                _xmlWrite.WriteAttributeString("aduana", aduana);
            }
            _xmlWrite.WriteEndElement();
            // A distinct state name is recorded for each context, so later calls can tell a nested
            // InformacionAduanera from a top-level one.
            if (_agregadoPorCuentaDeTerceros_Parte)
            {
                _nodoAnterior = "PorCuentaDeTerceros_Parte_InformacionAduanera";
            }
            else
            {
                _nodoAnterior = "PorCuentaDeTerceros_InformacionAduanera";
            }
        }
        /// <summary>
        /// Starts a Parte element and leaves it open so InformacionAduanera children can be nested
        /// inside it. The element is closed by the next Parte, CuentaPredial, Traslado or Retencion
        /// call.
        /// </summary>
        public void agregarPorCuentaDeTerceros_Parte(double cantidad, string unidad, string noIdentificacion, string descripcion, double valorUnitario, double importe)
        {
            if (_mensajeError != "") { return; }
            // Only `descripcion` is checked for emptiness; the three amounts are written whatever
            // their value.
            if (descripcion == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo PorCuentadeTerceros:Parte: El campo descripcion no puede ser vacío.";
                return;
            }
            // A Parte may follow the opening node, the top-level info nodes, or a previous Parte
            // or its customs child. After a CuentaPredial or any tax node, a Parte is rejected
            // with 512.
            if (_nodoAnterior != "PorCuentadeTerceros" && _nodoAnterior != "PorCuentaDeTerceros_InformacionFiscalTercero" && _nodoAnterior != "PorCuentaDeTerceros_InformacionAduanera" && _nodoAnterior != "PorCuentaDeTerceros_Parte" && _nodoAnterior != "PorCuentaDeTerceros_Parte_InformacionAduanera")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo PorCuentadeTerceros:Parte sólo va debajo del nodo PorCuentadeTerceros, PorCuentadeTerceros:InformacionFiscalTercero, PorCuentadeTerceros:InformacionAduanera, PorCuentaDeTerceros:Parte:InformacionAduanera o de otro PorCuentadeTerceros:Parte";
                return;
            }
            // If a previous Parte is still open it must be ended first, otherwise the new Parte
            // would be nested inside it. Both flags are reset so the same close is not repeated.
            if (_agregadoPorCuentaDeTerceros_Parte)
            {
                if (_cerradoPorCuentaDeTerceros_Parte == false)
                {
                    _xmlWrite.WriteEndElement();
                    _cerradoPorCuentaDeTerceros_Parte = true;
                    _agregadoPorCuentaDeTerceros_Parte = false;
                }
            }
            _xmlWrite.WriteStartElement("terceros:Parte");
            // Numeric amounts here go through FormatoNumero with `_decimales`, so every amount in
            // this group is formatted the same way.
            _xmlWrite.WriteAttributeString("cantidad", FormatoNumero(cantidad, _decimales));
            if (unidad != "")
            {
                _xmlWrite.WriteAttributeString("unidad", unidad);
            }
            if (noIdentificacion != "")
            {
                _xmlWrite.WriteAttributeString("noIdentificacion", noIdentificacion);
            }
            _xmlWrite.WriteAttributeString("descripcion", descripcion);
            _xmlWrite.WriteAttributeString("valorUnitario", FormatoNumero(valorUnitario, _decimales));
            _xmlWrite.WriteAttributeString("importe", FormatoNumero(importe, _decimales));
            // The flags are set only after the start tag and attributes are written; the element
            // itself stays open.
            _nodoAnterior = "PorCuentaDeTerceros_Parte";
            _agregadoPorCuentaDeTerceros_Parte = true;
            _cerradoPorCuentaDeTerceros_Parte = false;
        }
        /// <summary>
        /// Writes one self-closing CuentaPredial element after closing any open Parte. Because its
        /// own state is not in its accepted predecessor list, only one CuentaPredial can be
        /// written, and no Parte can follow it.
        /// </summary>
        public void agregarPorCuentaDeTeceros_CuentaPredial(string numero)
        {
            if (_mensajeError != "") { return; }
            if (numero == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo PorCuentadeTerceros:CuentaPredial: El campo numero no puede ser vacío.";
                return;
            }
            if (_nodoAnterior != "PorCuentadeTerceros" && _nodoAnterior != "PorCuentaDeTerceros_InformacionFiscalTercero" && _nodoAnterior != "PorCuentaDeTerceros_InformacionAduanera" && _nodoAnterior != "PorCuentaDeTerceros_Parte" && _nodoAnterior != "PorCuentaDeTerceros_Parte_InformacionAduanera")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo PorCuentadeTerceros:CuentaPredial sólo va debajo del nodo PorCuentadeTerceros, PorCuentadeTerceros:InformacionFiscalTercero, PorCuentadeTerceros:InformacionAduanera, PorCuentadeTerceros:Parte o PorCuentadeTerceros:Parte:InformacionAduanera";
                return;
            }
            // The Parte must be closed before CuentaPredial is written, so that CuentaPredial
            // becomes a sibling of the Parte rather than its child.
            if (_agregadoPorCuentaDeTerceros_Parte)
            {
                if (_cerradoPorCuentaDeTerceros_Parte == false)
                {
                    _xmlWrite.WriteEndElement();
                    _cerradoPorCuentaDeTerceros_Parte = true;
                    _agregadoPorCuentaDeTerceros_Parte = false;
                }
            }
            _xmlWrite.WriteStartElement("terceros:CuentaPredial");
            _xmlWrite.WriteAttributeString("numero", numero);
            _xmlWrite.WriteEndElement();
            _nodoAnterior = "PorCuentaDeTerceros_CuentaPredial";
        }
        /// <summary>
        /// Adds one Traslado and opens the Impuestos and Traslados wrappers on first use. For
        /// example, Traslado, Traslado, Retencion: the first call opens Impuestos and Traslados,
        /// the second only writes its Traslado, and the Retencion closes Traslados. Any further
        /// Traslado then fails with 266.
        /// </summary>
        public void agregarPorCuentaDeTerceros_Traslado(string impuesto, double tasa, double importe)
        {
            if (_mensajeError != "") { return; }
            // Once the Traslados wrapper has been closed by a Retencion call, it cannot be
            // reopened, so all transfers must come before retentions or after them, never
            // interleaved.
            if (_cerradoPorCuentaDeTerceros_Traslados)
            {
                _codigoError = 266;
                _mensajeError = "No se puede agregar el Nodo PorCuentadeTerceros:Traslados:Traslado porque el Nodo PorCuentadeTerceros:Traslados ya fue cerrado.";
                return;
            }
            if (impuesto == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo PorCuentadeTerceros:Traslados:Traslado: El campo impuesto no puede ser vacío.";
                return;
            }
            // The impuesto value is compared exactly; only "IVA" and "IEPS" are accepted, so "iva"
            // or " IVA" is rejected.
            if ((impuesto != "IVA") && (impuesto != "IEPS"))
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo PorCuentadeTerceros:Traslados:Traslado: El campo impuesto debe ser IVA o IEPS.";
                return;
            }
            // Traslado and Retencion share the same predecessor list, which lets tax nodes follow
            // any earlier third-party node and each other in any order, subject to the
            // closed-wrapper checks above.
            if (_nodoAnterior != "PorCuentadeTerceros" && _nodoAnterior != "PorCuentaDeTerceros_InformacionFiscalTercero" && _nodoAnterior != "PorCuentaDeTerceros_InformacionAduanera" && _nodoAnterior != "PorCuentaDeTerceros_Parte" && _nodoAnterior != "PorCuentaDeTerceros_Parte_InformacionAduanera" && _nodoAnterior != "PorCuentaDeTerceros_CuentaPredial" && _nodoAnterior != "PorCuentaDeTerceros_Traslado" && _nodoAnterior != "PorCuentaDeTerceros_Retencion")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo PorCuentadeTerceros:Traslados:Traslado sólo va debajo del nodo PorCuentadeTerceros, PorCuentadeTerceros:InformacionFiscalTercero, PorCuentadeTerceros:InformacionAduanera, PorCuentadeTerceros:Parte, PorCuentadeTerceros:Parte:InformacionAduanera, PorCuentadeTerceros:CuentaPredial, PorCuentaDeTerceros:Retenciones:Retencion o de otro PorCuentaDeTerceros:Traslados:Traslado";
                return;
            }
            // An open Parte is closed first so that Impuestos is written as its sibling and not
            // inside the Parte.
            if (_agregadoPorCuentaDeTerceros_Parte)
            {
                if (_cerradoPorCuentaDeTerceros_Parte == false)
                {
                    _xmlWrite.WriteEndElement();
                    _cerradoPorCuentaDeTerceros_Parte = true;
                    _agregadoPorCuentaDeTerceros_Parte = false;
                }
            }
            // If retentions were being written, their wrapper is ended and marked closed. After
            // this, any further Retencion call fails with 266.
            if (_agregadoPorCuentaDeTerceros_Retenciones && !_cerradoPorCuentaDeTerceros_Retenciones)
            {
                _xmlWrite.WriteEndElement();
                _cerradoPorCuentaDeTerceros_Retenciones = true;
            }
            // Impuestos is opened only once and is shared by both the Traslados and the
            // Retenciones groups.
            if (_agregadoPorCuentaDeTerceros_Impuestos == false)
            {
                _xmlWrite.WriteStartElement("terceros:Impuestos");
                _agregadoPorCuentaDeTerceros_Impuestos = true;
            }
            if (_agregadoPorCuentaDeTerceros_Traslados == false)
            {
                _xmlWrite.WriteStartElement("terceros:Traslados");
                _agregadoPorCuentaDeTerceros_Traslados = true;
            }
            _xmlWrite.WriteStartElement("terceros:Traslado");
            _xmlWrite.WriteAttributeString("impuesto", impuesto);
            _xmlWrite.WriteAttributeString("tasa", FormatoNumero(tasa, _decimales));
            _xmlWrite.WriteAttributeString("importe", FormatoNumero(importe, _decimales));
            // Each Traslado is self-closing, while Traslados and Impuestos remain open for more
            // entries.
            _xmlWrite.WriteEndElement();
            _nodoAnterior = "PorCuentaDeTerceros_Traslado";
        }
        /// <summary>
        /// Adds one Retencion; it mirrors the Traslado method, but with the roles of the Traslados
        /// and Retenciones wrappers swapped.
        /// </summary>
        public void agregarPorCuentaDeTerceros_Retencion(string impuesto, double importe)
        {
            if (_mensajeError != "") { return; }
            // A Retenciones wrapper that was closed by a later Traslado call cannot accept more
            // entries.
            if (_cerradoPorCuentaDeTerceros_Retenciones)
            {
                _codigoError = 266;
                _mensajeError = "No se puede agregar el Nodo PorCuentadeTerceros:Retenciones:Retencion porque el Nodo PorCuentadeTerceros:Retenciones ya fue cerrado.";
                return;
            }
            if (impuesto == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo PorCuentadeTerceros:Retenciones:Retencion: El campo impuesto no puede ser vacío.";
                return;
            }
            // Only "IVA" and "ISR" are accepted, compared exactly.
            if ((impuesto != "IVA") && (impuesto != "ISR"))
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo PorCuentadeTerceros:Traslados:Traslado: El campo impuesto debe ser IVA o ISR.";
                return;
            }
            if (_nodoAnterior != "PorCuentadeTerceros" && _nodoAnterior != "PorCuentaDeTerceros_InformacionFiscalTercero" && _nodoAnterior != "PorCuentaDeTerceros_InformacionAduanera" && _nodoAnterior != "PorCuentaDeTerceros_Parte" && _nodoAnterior != "PorCuentaDeTerceros_Parte_InformacionAduanera" && _nodoAnterior != "PorCuentaDeTerceros_CuentaPredial" && _nodoAnterior != "PorCuentaDeTerceros_Traslado" && _nodoAnterior != "PorCuentaDeTerceros_Retencion")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo PorCuentadeTerceros:Traslado sólo va debajo del nodo PorCuentadeTerceros, PorCuentadeTerceros:InformacionFiscalTercero, PorCuentadeTerceros:InformacionAduanera, PorCuentadeTerceros:Parte, PorCuentadeTerceros:Parte:InformacionAduanera, PorCuentadeTerceros:CuentaPredial, PorCuentaDeTerceros:Traslados:Traslado o de otro PorCuentaDeTerceros:Retenciones:Retencion";
                return;
            }
            if (_agregadoPorCuentaDeTerceros_Parte)
            {
                if (_cerradoPorCuentaDeTerceros_Parte == false)
                {
                    _xmlWrite.WriteEndElement();
                    _cerradoPorCuentaDeTerceros_Parte = true;
                    _agregadoPorCuentaDeTerceros_Parte = false;
                }
            }
            // An open Traslados wrapper is ended before Retenciones is started, so that the two
            // become sibling children of Impuestos.
            if (_agregadoPorCuentaDeTerceros_Traslados && !_cerradoPorCuentaDeTerceros_Traslados)
            {
                _xmlWrite.WriteEndElement();
                _cerradoPorCuentaDeTerceros_Traslados = true;
            }
            if (_agregadoPorCuentaDeTerceros_Impuestos == false)
            {
                _xmlWrite.WriteStartElement("terceros:Impuestos");
                _agregadoPorCuentaDeTerceros_Impuestos = true;
            }
            if (_agregadoPorCuentaDeTerceros_Retenciones == false)
            {
                _xmlWrite.WriteStartElement("terceros:Retenciones");
                _agregadoPorCuentaDeTerceros_Retenciones = true;
            }
            _xmlWrite.WriteStartElement("terceros:Retencion");
            _xmlWrite.WriteAttributeString("impuesto", impuesto);
            _xmlWrite.WriteAttributeString("importe", FormatoNumero(importe, _decimales));
            // Only the Retencion element is closed here; Retenciones and Impuestos stay open.
            _xmlWrite.WriteEndElement();
            _nodoAnterior = "PorCuentaDeTerceros_Retencion";
        }
        /// <summary>
        /// Opens the CartaPorte element and leaves it open for the Ubicaciones and Mercancias
        /// children. TranspInternac is required, while the other attributes are written only when
        /// they are non-blank or positive.
        /// </summary>
        public void agregarCartaPorte(string TranspInternac, string EntradaSalidaMerc, string ViaEntradaSalida, double TotalDistRec)
        {
            if (_mensajeError != "") { return; }
            if (TranspInternac == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte: El campo TranspInternac no puede ser vacío.";
                return;
            }
            // The flag is tested again before each call, so the second call depends on the flag
            // value after the first call has run.
            if (_agregadoComplemento == false) CerrarNodosComplemento();
            if (_agregadoComplemento == true) CerrarNodosComprobante();
            // The cfdi:Complemento wrapper is opened only when the flag is still false, and the
            // flag is then set so that later complements reuse the same wrapper.
            if (_agregadoComplemento == false)
            {
                _xmlWrite.WriteStartElement("cfdi:Complemento");
                _agregadoComplemento = true;
            }
            _xmlWrite.WriteStartElement("cartaporte:CartaPorte");
            // The namespace declaration and schema location are written as ordinary attributes on
            // this element.
            _xmlWrite.WriteAttributeString("xmlns:cartaporte", "http://www.sat.gob.mx/CartaPorte");
            _xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/CartaPorte http://www.sat.gob.mx/sitio_internet/cfd/CartaPorte/CartaPorte.xsd");
            _xmlWrite.WriteAttributeString("Version", "1.0");
            _xmlWrite.WriteAttributeString("TranspInternac", TranspInternac);
            // Trim is used only for the test; a non-blank value is written untrimmed. A null
            // argument would throw here, because Trim is called on it.
            if (EntradaSalidaMerc.Trim() != "") _xmlWrite.WriteAttributeString("EntradaSalidaMerc", EntradaSalidaMerc);
            if (ViaEntradaSalida.Trim() != "") _xmlWrite.WriteAttributeString("ViaEntradaSalida", ViaEntradaSalida);
            // Zero or negative distances omit the attribute. Unlike the third-party amounts, the
            // value is formatted with double.ToString() under the current culture rather than with
            // FormatoNumero.
            if (TotalDistRec > 0) _xmlWrite.WriteAttributeString("TotalDistRec", TotalDistRec.ToString());
            _nodoAnterior = "CartaPorte";
        }

        /// <summary>
        /// Starts a Ubicacion and leaves it open so Origen, Destino and Domicilio can be nested
        /// inside it.
        /// </summary>
        public void agregarCartaPorte_Ubicacion(string TipoEstacion, double DistanciaRecorrida)
        {
            if (_mensajeError != "") { return; }
            if (_nodoAnterior != "CartaPorte" && _nodoAnterior != "CartaPorte_Ubicacion" && _nodoAnterior != "CartaPorte_Ubicacion_Origen" && _nodoAnterior != "CartaPorte_Ubicacion_Destino" && _nodoAnterior != "CartaPorte_Ubicacion_Domicilio")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte_Ubicacion sólo va debajo del nodo CartaPorte, CartaPorte_Ubicacion, CartaPorte_Ubicacion_Origen, CartaPorte_Ubicacion_Destino o CartaPorte_Ubicacion_Domicilio.";
                return;
            }
            // The first Ubicacion after CartaPorte also opens the Ubicaciones wrapper. No flag is
            // kept for this wrapper; `_nodoAnterior` alone tells whether it is open.
            if (_nodoAnterior == "CartaPorte") _xmlWrite.WriteStartElement("cartaporte:Ubicaciones");
            // Origen, Destino and Domicilio close themselves, so when the previous node is any of
            // them, the only open element to end is the previous Ubicacion.
            if (_nodoAnterior == "CartaPorte_Ubicacion" || _nodoAnterior == "CartaPorte_Ubicacion_Origen" || _nodoAnterior == "CartaPorte_Ubicacion_Destino" || _nodoAnterior == "CartaPorte_Ubicacion_Domicilio") _xmlWrite.WriteEndElement();


            _xmlWrite.WriteStartElement("cartaporte:Ubicacion");
            if (TipoEstacion.Trim() != "") _xmlWrite.WriteAttributeString("TipoEstacion", TipoEstacion);
            // DistanciaRecorrida is written only when it is greater than zero, using
            // culture-dependent ToString().
            if (DistanciaRecorrida > 0) _xmlWrite.WriteAttributeString("DistanciaRecorrida", DistanciaRecorrida.ToString());
            _nodoAnterior = "CartaPorte_Ubicacion";
        }
        /// <summary>
        /// Writes a self-closing Origen element that must be the first child of a Ubicacion.
        /// </summary>
        public void agregarCartaPorte_Ubicacion_Origen(string IDOrigen, string RFCRemitente, string NombreRemitente, string NumRegIdTrib, string ResidenciaFiscal, string NumEstacion, string NombreEstacion, string NavegacionTrafico, string FechaHoraSalida)
        {
            if (_mensajeError != "") { return; }
            if (FechaHoraSalida == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Ubicacion_Origen: El campo FechaHoraSalida no puede ser vacío.";
                return;
            }
            // Origen is accepted only directly after a Ubicacion start, which limits each
            // Ubicacion to one Origen, placed before Destino and Domicilio.
            if (_nodoAnterior != "CartaPorte_Ubicacion")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte_Ubicacion_Origen sólo va debajo del nodo CartaPorte_Ubicacion.";
                return;
            }
            _xmlWrite.WriteStartElement("cartaporte:Origen");
            if (IDOrigen.Trim() != "") _xmlWrite.WriteAttributeString("IDOrigen", IDOrigen);
            if (RFCRemitente.Trim() != "") _xmlWrite.WriteAttributeString("RFCRemitente", RFCRemitente);
            if (NombreRemitente.Trim() != "") _xmlWrite.WriteAttributeString("NombreRemitente", NombreRemitente);
            if (NumRegIdTrib.Trim() != "") _xmlWrite.WriteAttributeString("NumRegIdTrib", NumRegIdTrib);
            if (ResidenciaFiscal.Trim() != "") _xmlWrite.WriteAttributeString("ResidenciaFiscal", ResidenciaFiscal);
            if (NumEstacion.Trim() != "") _xmlWrite.WriteAttributeString("NumEstacion", NumEstacion);
            if (NombreEstacion.Trim() != "") _xmlWrite.WriteAttributeString("NombreEstacion", NombreEstacion);
            if (NavegacionTrafico.Trim() != "") _xmlWrite.WriteAttributeString("NavegacionTrafico", NavegacionTrafico);
            // FechaHoraSalida is the only required attribute and is written exactly as passed.
            _xmlWrite.WriteAttributeString("FechaHoraSalida", FechaHoraSalida);
            _xmlWrite.WriteEndElement();
            _nodoAnterior = "CartaPorte_Ubicacion_Origen";
        }
        /// <summary>
        /// Writes a self-closing Destino element. It is accepted after the Ubicacion start or after
        /// its Origen, so each Ubicacion has at most one Destino and it cannot follow a Domicilio.
        /// </summary>
        public void agregarCartaPorte_Ubicacion_Destino(string IDDestino, string RFCDestinatario, string NombreDestinatario, string NumRegIdTrib, string ResidenciaFiscal, string NumEstacion, string NombreEstacion, string NavegacionTrafico, string FechaHoraProgLlegada)
        {
            if (_mensajeError != "") { return; }
            if (FechaHoraProgLlegada == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Ubicacion_Destino: El campo FechaHoraProgLlegada no puede ser vacío.";
                return;
            }
            if (_nodoAnterior != "CartaPorte_Ubicacion" && _nodoAnterior != "CartaPorte_Ubicacion_Origen")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte_Ubicacion_Destino sólo va debajo del nodo CartaPorte_Ubicacion o CartaPorte_Ubicacion_Origen.";
                return;
            }
            _xmlWrite.WriteStartElement("cartaporte:Destino");
            if (IDDestino.Trim() != "") _xmlWrite.WriteAttributeString("IDDestino", IDDestino);
            if (RFCDestinatario.Trim() != "") _xmlWrite.WriteAttributeString("RFCDestinatario", RFCDestinatario);
            if (NombreDestinatario.Trim() != "") _xmlWrite.WriteAttributeString("NombreDestinatario", NombreDestinatario);
            if (NumRegIdTrib.Trim() != "") _xmlWrite.WriteAttributeString("NumRegIdTrib", NumRegIdTrib);
            if (ResidenciaFiscal.Trim() != "") _xmlWrite.WriteAttributeString("ResidenciaFiscal", ResidenciaFiscal);
            if (NumEstacion.Trim() != "") _xmlWrite.WriteAttributeString("NumEstacion", NumEstacion);
            if (NombreEstacion.Trim() != "") _xmlWrite.WriteAttributeString("NombreEstacion", NombreEstacion);
            if (NavegacionTrafico.Trim() != "") _xmlWrite.WriteAttributeString("NavegacionTrafico", NavegacionTrafico);
            // FechaHoraProgLlegada is required and is written exactly as passed.
            _xmlWrite.WriteAttributeString("FechaHoraProgLlegada", FechaHoraProgLlegada);
            _xmlWrite.WriteEndElement();
            _nodoAnterior = "CartaPorte_Ubicacion_Destino";
        }
        /// <summary>
        /// Writes a self-closing Domicilio element for the current Ubicacion. Calle, Estado, Pais
        /// and CodigoPostal are required; the rest are optional.
        /// </summary>
        public void agregarCartaPorte_Ubicacion_Domicilio(string Calle, string NumeroExterior, string NumeroInterior, string Colonia, string Localidad, string Referencia, string Municipio, string Estado, string Pais, string CodigoPostal)
        {
            if (_mensajeError != "") { return; }
            if (Calle == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Ubicacion_Domicilio: El campo Calle no puede ser vacío.";
                return;
            }
            if (Estado == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Ubicacion_Domicilio: El campo Estado no puede ser vacío.";
                return;
            }
            if (Pais == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Ubicacion_Domicilio: El campo Pais no puede ser vacío.";
                return;
            }
            if (CodigoPostal == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Ubicacion_Domicilio: El campo CodigoPostal no puede ser vacío.";
                return;
            }
            // Domicilio may follow the Ubicacion start, its Origen or its Destino. Because its own
            // state is not in this list, a Ubicacion can have only one Domicilio, and it must come
            // last.
            if (_nodoAnterior != "CartaPorte_Ubicacion" && _nodoAnterior != "CartaPorte_Ubicacion_Origen" && _nodoAnterior != "CartaPorte_Ubicacion_Destino")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte_Ubicacion_Domicilio sólo va debajo del nodo CartaPorte_Ubicacion, CartaPorte_Ubicacion_Origen o CartaPorte_Ubicacion_Destino.";
                return;
            }
            _xmlWrite.WriteStartElement("cartaporte:Domicilio");
            // The required fields are written as passed without trimming; the optional ones are
            // omitted when they are blank.
            _xmlWrite.WriteAttributeString("Calle", Calle);
            if (NumeroExterior.Trim() != "") _xmlWrite.WriteAttributeString("NumeroExterior", NumeroExterior);
            if (NumeroInterior.Trim() != "") _xmlWrite.WriteAttributeString("NumeroInterior", NumeroInterior);
            if (Colonia.Trim() != "") _xmlWrite.WriteAttributeString("Colonia", Colonia);
            if (Localidad.Trim() != "") _xmlWrite.WriteAttributeString("Localidad", Localidad);
            if (Referencia.Trim() != "") _xmlWrite.WriteAttributeString("Referencia", Referencia);
            if (Municipio.Trim() != "") _xmlWrite.WriteAttributeString("Municipio", Municipio);
            _xmlWrite.WriteAttributeString("Estado", Estado);
            _xmlWrite.WriteAttributeString("Pais", Pais);
            _xmlWrite.WriteAttributeString("CodigoPostal", CodigoPostal);
            _xmlWrite.WriteEndElement();
            _nodoAnterior = "CartaPorte_Ubicacion_Domicilio";
        }



        /// <summary>
        /// Starts the Mercancias element, which requires at least one Ubicacion to have been
        /// written before it. The element stays open for Mercancia children.
        /// </summary>
        public void agregarCartaPorte_Mercancias(double PesoBrutoTotal, string UnidadPeso, double PesoNetoTotal, int NumTotalMercancias, double CargoPorTasacion)
        {
            if (_mensajeError != "") { return; }
            // NumTotalMercancias must be at least 1, so the later positive check on it always
            // writes the attribute.
            if (NumTotalMercancias <= 0)
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias: El campo NumTotalMercancias debe ser mayor a cero.";
                return;
            }
            if (_nodoAnterior != "CartaPorte_Ubicacion" && _nodoAnterior != "CartaPorte_Ubicacion_Origen" && _nodoAnterior != "CartaPorte_Ubicacion_Destino" && _nodoAnterior != "CartaPorte_Ubicacion_Domicilio")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte_Mercancias sólo va debajo del nodo CartaPorte_Ubicacion, CartaPorte_Ubicacion_Origen, CartaPorte_Ubicacion_Destino o CartaPorte_Ubicacion_Domicilio.";
                return;
            }
            // With the sequence check above, this branch always runs. It ends the last Ubicacion
            // and then the Ubicaciones wrapper, in that order, so Mercancias becomes a sibling of
            // Ubicaciones inside CartaPorte.
            if (_nodoAnterior == "CartaPorte_Ubicacion" || _nodoAnterior == "CartaPorte_Ubicacion_Origen" || _nodoAnterior == "CartaPorte_Ubicacion_Destino" || _nodoAnterior == "CartaPorte_Ubicacion_Domicilio")
            {
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
            }
            _xmlWrite.WriteStartElement("cartaporte:Mercancias");
            // The weights and CargoPorTasacion are omitted when they are zero or negative, and are
            // formatted with culture-dependent ToString().
            if (PesoBrutoTotal > 0) _xmlWrite.WriteAttributeString("PesoBrutoTotal", PesoBrutoTotal.ToString());
            if (UnidadPeso.Trim() != "") _xmlWrite.WriteAttributeString("UnidadPeso", UnidadPeso);
            if (PesoNetoTotal > 0) _xmlWrite.WriteAttributeString("PesoNetoTotal", PesoNetoTotal.ToString());
            if (NumTotalMercancias > 0) _xmlWrite.WriteAttributeString("NumTotalMercancias", NumTotalMercancias.ToString());
            if (CargoPorTasacion > 0) _xmlWrite.WriteAttributeString("CargoPorTasacion", CargoPorTasacion.ToString());
            _nodoAnterior = "CartaPorte_Mercancias";

        }
        /// <summary>
        /// Starts a Mercancia element inside Mercancias and leaves it open for CantidadTransporta
        /// children. Only PesoEnKg is required, and it must be positive.
        /// </summary>
        public void agregarCartaPorte_Mercancias_Mercancia(string BienesTransp, string ClaveSTCC, string Descripcion, double Cantidad, string ClaveUnidad, string Unidad, string Dimensiones, string MaterialPeligroso, string CveMaterialPeligroso, string Embalaje, string DescripEmbalaje, double PesoEnKg, double ValorMercancia, string Moneda, string FraccionArancelaria, string UUIDComercioExt)
        {
            if (_mensajeError != "") { return; }
            if (PesoEnKg <= 0)
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_Mercancia: El campo PesoEnKg debe ser mayor a cero.";
                return;
            }
            // A Mercancia may follow the Mercancias start, a previous Mercancia, or a previous
            // Mercancia's child nodes.
            if (_nodoAnterior != "CartaPorte_Mercancias" && _nodoAnterior != "CartaPorte_Mercancias_Mercancia" && _nodoAnterior != "CartaPorte_Mercancias_Mercancia_CantidadTransporta" && _nodoAnterior != "CartaPorte_Mercancias_Mercancia_DetalleMercancia")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte_Mercancias_Mercancia sólo va debajo del nodo CartaPorte_Mercancias, CartaPorte_Mercancias_Mercancia, CartaPorte_Mercancias_Mercancia_CantidadTransporta o CartaPorte_Mercancias_Mercancia_DetalleMercancia.";
                return;
            }
            // When the previous node belongs to an earlier Mercancia, that Mercancia is still open
            // and is ended here, so the new one becomes its sibling. CantidadTransporta closes
            // itself, so the only open element is the Mercancia.
            if (_nodoAnterior == "CartaPorte_Mercancias_Mercancia" || _nodoAnterior == "CartaPorte_Mercancias_Mercancia_DetalleMercancia" || _nodoAnterior == "CartaPorte_Mercancias_Mercancia_CantidadTransporta") _xmlWrite.WriteEndElement();

            _xmlWrite.WriteStartElement("cartaporte:Mercancia");
            if (BienesTransp.Trim() != "") _xmlWrite.WriteAttributeString("BienesTransp", BienesTransp);
            if (ClaveSTCC.Trim() != "") _xmlWrite.WriteAttributeString("ClaveSTCC", ClaveSTCC);
            if (Descripcion.Trim() != "") _xmlWrite.WriteAttributeString("Descripcion", Descripcion);
            // Cantidad is written only when positive. A zero quantity omits the attribute, while a
            // zero PesoEnKg was rejected above.
            if (Cantidad > 0) _xmlWrite.WriteAttributeString("Cantidad", Cantidad.ToString());
            if (ClaveUnidad.Trim() != "") _xmlWrite.WriteAttributeString("ClaveUnidad", ClaveUnidad);
            if (Unidad.Trim() != "") _xmlWrite.WriteAttributeString("Unidad", Unidad);
            if (Dimensiones.Trim() != "") _xmlWrite.WriteAttributeString("Dimensiones", Dimensiones);
            if (MaterialPeligroso.Trim() != "") _xmlWrite.WriteAttributeString("MaterialPeligroso", MaterialPeligroso);
            if (CveMaterialPeligroso.Trim() != "") _xmlWrite.WriteAttributeString("CveMaterialPeligroso", CveMaterialPeligroso);
            if (Embalaje.Trim() != "") _xmlWrite.WriteAttributeString("Embalaje", Embalaje);
            if (DescripEmbalaje.Trim() != "") _xmlWrite.WriteAttributeString("DescripEmbalaje", DescripEmbalaje);
            _xmlWrite.WriteAttributeString("PesoEnKg", PesoEnKg.ToString());
            // ValorMercancia uses >= 0, so a value of 0 is written as "0". Only a negative value
            // omits the attribute.
            if (ValorMercancia >= 0) _xmlWrite.WriteAttributeString("ValorMercancia", ValorMercancia.ToString());
            if (Moneda.Trim() != "") _xmlWrite.WriteAttributeString("Moneda", Moneda);
            if (FraccionArancelaria.Trim() != "") _xmlWrite.WriteAttributeString("FraccionArancelaria", FraccionArancelaria);
            if (UUIDComercioExt.Trim() != "") _xmlWrite.WriteAttributeString("UUIDComercioExt", UUIDComercioExt);
            _nodoAnterior = "CartaPorte_Mercancias_Mercancia";
        }
        /// <summary>
        /// Writes a self-closing CantidadTransporta element inside the open Mercancia. Several can
        /// follow one another, because its own state is an accepted predecessor.
        /// </summary>
        public void agregarCartaPorte_Mercancias_Mercancia_CantidadTransporta(double Cantidad, string IDOrigen, string IDDestino, string CvesTransporte)
        {
            if (_mensajeError != "") { return; }
            // Cantidad must be positive and IDOrigen non-empty. IDDestino is not checked and is
            // written as passed, so an empty string produces IDDestino="".
            if (Cantidad <= 0)
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_Mercancia_CantidadTransporta: El campo Cantidad debe ser mayor a cero.";
                return;
            }
            if (IDOrigen == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_Mercancia_CantidadTransporta: El campo IDOrigen no puede ser vacío.";
                return;
            }
            if (_nodoAnterior != "CartaPorte_Mercancias_Mercancia" && _nodoAnterior != "CartaPorte_Mercancias_Mercancia_CantidadTransporta")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte_Mercancias_Mercancia_CantidadTransporta sólo va debajo del nodo CartaPorte_Mercancias_Mercancia o CartaPorte_Mercancias_Mercancia_CantidadTransporta.";
                return;
            }
            _xmlWrite.WriteStartElement("cartaporte:CantidadTransporta");
            // Cantidad is known to be positive here and is formatted with culture-dependent
            // ToString().
            _xmlWrite.WriteAttributeString("Cantidad", Cantidad.ToString());
            _xmlWrite.WriteAttributeString("IDOrigen", IDOrigen);
            _xmlWrite.WriteAttributeString("IDDestino", IDDestino);
            if (CvesTransporte.Trim() != "") _xmlWrite.WriteAttributeString("CvesTransporte", CvesTransporte);
            _xmlWrite.WriteEndElement();
            // The Mercancia stays open; it is closed by the next Mercancia call or by a later call
            // outside this group.
            _nodoAnterior = "CartaPorte_Mercancias_Mercancia_CantidadTransporta";
        }
    }
}
