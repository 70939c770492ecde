/*
 * Extends the CFDI generator with two XML complement nodes, extra invoice data and PDF output. The
 * XML-writing methods share _xmlWrite, the _agregado* flags that track which wrapper elements are
 * already open, and the _codigoError/_mensajeError pair, where an empty message means no error so
 * far. The validating XML-writing methods do nothing once an error is recorded, so the first
 * failure sticks. PDF generation goes from the path-based GenerarPdf overload into the byte-array
 * overload, which renders through GenerarPdfCadena and writes the file only while no error is
 * recorded.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web;

using System.Reflection.Emit;
using System.Drawing.Imaging;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports;
using CrystalDecisions.CrystalReports.Engine;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows;
using Gma.QrCodeNet.Encoding.Windows.Render;

namespace CYVEVIK
{
    public partial class GeneraCFDI
    {
        /// <summary>
        /// Writes one terceros:Traslado element. It opens the terceros:Impuestos and
        /// terceros:Traslados wrappers lazily, so repeated calls add siblings under a single
        /// Traslados element.
        /// </summary>
        public void agregarTrasladoTerceros(string impuesto, double tasa, double importe)
        {
            // A prior error from any builder step stops further writing, so the first error
            // message is the one kept.
            if (_mensajeError != "")
                return;
            // Without an open third-party node, the call is silently ignored and sets no error
            // code.
            if (!_agregadoTerceros)
                return;

            // Validation stops at the first failing field, and all three checks share code 235.
            // For example, impuesto "ISR" fails here even when tasa and importe are valid.
            if (impuesto != "IVA" && impuesto != "IEPS")
            {
                _codigoError = 235;
                _mensajeError = "Parámetros incorrectos Nodo terceros:Traslados: El campo Impuesto debe ser 'IVA' o 'IEPS'.";
            }
            else if (tasa == 0)
            {
                _codigoError = 235;
                _mensajeError = "Parámetros incorrectos Nodo terceros:Traslados: El campo Tasa no puede ser 0.";
            }
            else if (importe == 0)
            {
                _codigoError = 235;
                _mensajeError = "Parámetros incorrectos Nodo terceros:Traslados: El campo Importe no puede ser 0.";
            }
            else
            {
                // This runs only before the first Traslados of a run, so whatever was still open
                // is closed before the Impuestos/Traslados wrappers begin.
                if (!_agregadoTrasladosTerceros) cerrarNodo("nodosImpuestosTerceros");

                if (!_agregadoImpuestosTerceros)
                {
                    _xmlWrite.WriteStartElement("terceros:Impuestos");
                    _agregadoImpuestosTerceros = true;
                }
                if (!_agregadoTrasladosTerceros)
                {
                    _xmlWrite.WriteStartElement("terceros:Traslados");
                    _agregadoTrasladosTerceros = true;
                }
                _xmlWrite.WriteStartElement("terceros:Traslado");
                _xmlWrite.WriteAttributeString("impuesto", impuesto);
                // Tasa and importe are both formatted with the same _decimales precision.
                _xmlWrite.WriteAttributeString("tasa", FormatoNumero(tasa, _decimales));
                _xmlWrite.WriteAttributeString("importe", FormatoNumero(importe, _decimales));
                _xmlWrite.WriteEndElement();

                // Records this node as the last one written, for later close-node logic that reads
                // _nodoAnterior.
                _nodoAnterior = "PCT_ImpuestosTraslados";
            }
        }

        /// <summary>
        /// Emits the servicioparcial:parcialesconstruccion complement with its Inmueble child,
        /// after required-field checks that all report code 227.
        /// </summary>
        public void  agregarParcialesConstruccion(
                string NumPerLicoAut, string Calle, string NoExterior, string NoInterior,
                string Colonia, string Localidad, string Referencia,
                string Municipio, string Estado, string CodigoPostal)
        {
            if (_mensajeError != "")
                return;

            // Only the five fields checked here are required. NoExterior, NoInterior, Colonia,
            // Localidad and Referencia may be empty and are then left out of the XML.
            if (NumPerLicoAut == "")
            {
                _codigoError = 227;
                _mensajeError = "Parámetros incorrectos Nodo ParcialesConstruccion: El campo NumPerLicoAut no puede quedar vacío.";
            }
            else if (Calle == "")
            {
                _codigoError = 227;
                _mensajeError = "Parámetros incorrectos Nodo ParcialesConstruccion: El campo Calle no puede quedar vacío.";
            }
            else if (Municipio == "")
            {
                _codigoError = 227;
                _mensajeError = "Parámetros incorrectos Nodo ParcialesConstruccion: El campo Municipio no puede quedar vacío.";
            }
            else if (Estado == "")
            {
                _codigoError = 227;
                _mensajeError = "Parámetros incorrectos Nodo ParcialesConstruccion: El campo Estado no puede quedar vacío.";
            }
            else if (CodigoPostal == "")
            {
                _codigoError = 227;
                _mensajeError = "Parámetros incorrectos Nodo ParcialesConstruccion: El campo CodigoPostal no puede quedar vacío.";
            }
            else
            {
                // Which close routine runs depends on whether cfdi:Complemento was already opened
                // by an earlier complement.
                if (!_agregadoComplemento) CerrarNodosComplemento();
                else CerrarNodosComprobante();
                // cfdi:Complemento is opened once and reused, so several complements end up as
                // siblings inside it.
                if (!_agregadoComplemento)
                {
                    _xmlWrite.WriteStartElement("cfdi:Complemento");
                    _agregadoComplemento = true;
                }
                _xmlWrite.WriteStartElement("servicioparcial:parcialesconstruccion");
                _xmlWrite.WriteAttributeString("xmlns:servicioparcial", "http://www.sat.gob.mx/servicioparcialconstruccion");
                _xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/servicioparcialconstruccion " + "http://www.sat.gob.mx/sitio_internet/cfd/servicioparcialconstruccion" + "/servicioparcialconstruccion.xsd");
                _xmlWrite.WriteAttributeString("Version", "1.0");
                _xmlWrite.WriteAttributeString("NumPerLicoAut", NumPerLicoAut);

                _xmlWrite.WriteStartElement("servicioparcial:Inmueble");
                _xmlWrite.WriteAttributeString("Calle", Calle);
                if (NoExterior != "")
                    _xmlWrite.WriteAttributeString("NoExterior", NoExterior);
                if (NoInterior != "")
                    _xmlWrite.WriteAttributeString("NoInterior", NoInterior);
                if (Colonia != "")
                    _xmlWrite.WriteAttributeString("Colonia", Colonia);
                if (Localidad != "")
                    _xmlWrite.WriteAttributeString("Localidad", Localidad);
                if (Referencia != "")
                    _xmlWrite.WriteAttributeString("Referencia", Referencia);
                _xmlWrite.WriteAttributeString("Municipio", Municipio);
                _xmlWrite.WriteAttributeString("Estado", Estado);
                _xmlWrite.WriteAttributeString("CodigoPostal", CodigoPostal);
                _xmlWrite.WriteEndElement();

                // Both Inmueble and parcialesconstruccion are closed here, but cfdi:Complemento
                // stays open for further complements.
                _xmlWrite.WriteEndElement();

                _nodoAnterior = "parcialesconstruccion";
            }
        }

        /// <summary>
        /// Lazily creates a one-column DataTable on first use. Every call appends a row, with no
        /// check for duplicates or empty names.
        /// </summary>
        public void AgregaInfoNomina(string NombreNomina)
        {
            if(dtbNombreNomina == null)
            {
                dtbNombreNomina = new System.Data.DataTable();
                dtbNombreNomina.Columns.Add("NombreNomina");
            }

            dtbNombreNomina.Rows.Add(new object[] { NombreNomina });
        }

        /// <summary>
        /// If all five values are empty, the call changes nothing, and any earlier objInfo is kept.
        /// </summary>
        public void AgregarInfoAdicional(string NoProveedor, string OrdenCompra, string Telefono, string SitioWeb, string Pagare)
        {
            if (NoProveedor == "" && OrdenCompra == "" && Telefono == "" && SitioWeb == "" && Pagare == "")
                return;
            // Any other call replaces objInfo with a new object, so only the last non-empty call
            // survives.
            objInfo = new InformacionAdicional();
            objInfo.NoProveedor = NoProveedor;
            objInfo.OrdenCompra = OrdenCompra;
            objInfo.Telefono = Telefono;
            objInfo.SitioWeb = SitioWeb;
            objInfo.Pagare = Pagare;
        }

        /// <summary>
        /// Resolves file paths to content and delegates to the byte-array overload, passing the XML
        /// path through unchanged.
        /// </summary>
        public void GenerarPdf(
                    string ArchivoXml, string RutaLogotipo, bool Vigencia, 
                    string Observacion, string Telefono, string Correo,
                    string NombreArchivoPDF, string RutaReporte
               )
        {
            if (!File.Exists(ArchivoXml))
            {
                _codigoError = 505;
                _mensajeError = "Ocurrió un error al generar el PDF: El archivo XML no existe";
            }
            else
            {
                // An empty array stands in for a missing logo, so a logo path that does not exist
                // is not treated as an error.
                byte[] bytLogotipo = new byte[0];
                string cadenaXML = "";

                try
                {

                    if (File.Exists(RutaLogotipo))
                        bytLogotipo = System.IO.File.ReadAllBytes(RutaLogotipo);
                    cadenaXML = System.IO.File.ReadAllText(ArchivoXml);
                }
                catch (Exception ex)
                {
                    // A read failure records code 505, but execution still falls through to the
                    // overload call below.
                    _codigoError = 505;
                    _mensajeError = "Ocurrió un error al generar el PDF: No se pudo cargar el logotipo: " + ex.Message;
                }
                // If an error was recorded above, _mensajeError is no longer empty, so the
                // overload's final check skips writing the PDF.
                GenerarPdf(ArchivoXml, bytLogotipo, Vigencia, Observacion, Telefono, Correo, NombreArchivoPDF, RutaReporte);
            }
        }

        /// <summary>
        /// ArchivoXML is a file path whose text is read here, not an XML string.
        /// </summary>
        public void GenerarPdf(
                    string ArchivoXML, byte[] LogoTipo, bool Vigencia, 
                    string Observacion, string Telefono, string Correo,
                    string NombreArchivoPDF, string RutaReporte
               )
        {
            // The report template is checked first. A missing template leaves the XML unread and
            // writes no file.
            if (!File.Exists(RutaReporte))
            {
                _codigoError = 505;
                _mensajeError = "Ocurrió un error al generar el PDF: el archivo reporte no existe";
            }
            else
            {
                if (string.IsNullOrEmpty(ArchivoXML))
                {
                    _codigoError = 505;
                    _mensajeError = "Ocurrió un error al generar el PDF: La cadena de XMl está vacía";
                    return;
                }
                #region
                // Reading the file can throw if it does not exist, because this overload has no
                // existence check of its own.
                string sXML = System.IO.File.ReadAllText(ArchivoXML);
                byte[] bytPDF = GenerarPdfCadena(sXML,
                                                   LogoTipo, Vigencia,
                                                   Observacion, Telefono, Correo, RutaReporte);

                // Any error set by GenerarPdfCadena or earlier leaves the output file unwritten.
                // When there is no error, WriteAllBytes overwrites an existing NombreArchivoPDF.
                if (_mensajeError == "")
                {
                    File.WriteAllBytes(NombreArchivoPDF, bytPDF);
                }
                #endregion
            }

        }

    }

}
