/*
 * Builds and signs CFDI XML documents; all methods share the class's error state, where an empty
 * _mensajeError means no error and most public methods return at once when it is already set. The
 * cadena original comes from running an XSLT over the comprobante XML: a file at _rutaXslt if one
 * is set, otherwise an embedded stylesheet chosen by _version40. GenerarSello then signs
 * _cadenaOriginal with the private key, so _version40 must be set and GenerarCO must succeed
 * before signing. ResellarXMLBase64 chains these steps to swap the certificate, rebuild the
 * string, re-sign and write the new Sello into _xml.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.Xsl;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;
using CYVEVIK.DalviNia;

namespace CYVEVIK
{
    public partial class GeneraCFDI
    {
        /// <summary>
        /// Reads the key file into base64 and hands it to GenerarXMLBase64; a read failure sets
        /// code 500 and stops before any generation.
        /// </summary>
        public void GeneraXML(string rutaLlave, string clave_llave)
        {
            if (_mensajeError != "") return;
            byte[] bytesLlave;
            string llaveBase64;
            try
            {
                //Cargar Llave
                bytesLlave = File.ReadAllBytes(rutaLlave);                
                llaveBase64 = Convert.ToBase64String(bytesLlave);
            }
            catch(Exception er)
            {
                _mensajeError = er.Message;
                _codigoError = 500;
                return;
            }
            GenerarXMLBase64(llaveBase64, clave_llave);
        }
        /// <summary>
        /// The order matters: the certificate attributes are replaced before GenerarCO runs, so the
        /// cadena original is computed from the updated XML, and Sello is replaced only after
        /// signing. If signing fails, _xml is cleared so no half-built document is left.
        /// </summary>
        public void ResellarXMLBase64(string xml, string certificadoBase64, string llaveBase64, string clave_llave)
        {
            if (_mensajeError != "") return;
          
            validaCertificado(certificadoBase64);
            if (_mensajeError != "") return;
            xml = remplazaValorXML(xml,"Certificado","Comprobante", certificadoBase64);
            xml = remplazaValorXML(xml, "NoCertificado", "Comprobante", _noCert);
            _serie = leerValorXML(xml, "Serie", "Comprobante", "");
            _folio = leerValorXML(xml, "Folio", "Comprobante", "");                        
            _fechaEmision = leerValorXML(xml, "Fecha", "Comprobante", ""); ;
            // Only the exact value "4.0" selects the 4.0 stylesheet; any other value, including a
            // missing attribute, falls back to 3.3.
            _version40 = leerValorXML(xml, "Version", "Comprobante", "") == "4.0";
            GenerarCO(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
            if (_cadenaOriginal == "") return;
            xml = Regex.Replace(xml, "", "");
            _xml = xml;
            // The addenda text is inserted after the cadena original is built, so it never takes
            // part in the signed string.
            _xml = _xml.Replace("</cfdi:Comprobante>", _Addenda + "</cfdi:Comprobante>");
            GenerarSello(llaveBase64, clave_llave);            
            if (_mensajeError == "")
            {
                _xml = remplazaValorXML(_xml, "Sello", "Comprobante", _sello);             

            }
            else
            {
                _xml = "";
            }
        }
        /// <summary>
        /// Sets both _xml and _xmlTimbrado to the same file text.
        /// </summary>
        public void LeerXML(string Archivo)
        {
            _xml = File.ReadAllText(Archivo);
            _xmlTimbrado = _xml;
        }

        /// <summary>
        /// The Stream and XmlNode overloads both wrap their input in an XmlReader and defer to the
        /// private XmlReader version.
        /// </summary>
        public void GenerarCO(Stream xml)
        {
            GenerarCO(XmlReader.Create(xml));
        }
        private void GenerarCO(XmlNode xml)
        {
            GenerarCO(new XmlNodeReader(xml));
        }         
        /// <summary>
        /// Sets _version40 from the Version attribute before the transform, because GenerarCO uses
        /// that flag to pick the embedded stylesheet.
        /// </summary>
        public void GenerarCadenaOriginal(string XmlCadena)
        {
            var version = LeerValorXML(XmlCadena, "Version", "Comprobante");
            if (version == "4.0")
                _version40 = true;
            else
                _version40 = false;
            GenerarCO(new MemoryStream(Encoding.UTF8.GetBytes(XmlCadena)));
        }
        public void CargaXslt()
        {
            StringReader StrReader;            
            if(_version40)
                StrReader = new StringReader(CYVEVIK.Properties.Resources.cadenaoriginal_4_0);
            else
                StrReader = new StringReader(CYVEVIK.Properties.Resources.cadenaoriginal_3_3);
            XmlReader reader = XmlReader.Create(StrReader);            
            XslCompiledTransform oTransform = new XslCompiledTransform();       
            try
            {                
                oTransform.Load(reader);
            }
            catch
            {
               
            }
            oTransform = null;
            reader.Close();
            StrReader.Dispose();
            GC.Collect();
        }
        /// <summary>
        /// The transform writes into a memory stream; any failure while loading the stylesheet or
        /// transforming is caught and reported as code 501, with _rutaXslt appended to the message.
        /// </summary>
        private void GenerarCO(XmlReader read)
        {
            if (_mensajeError != "") return;            
            MemoryStream stream = new MemoryStream();
            stream.Seek(0, SeekOrigin.Begin);
            XslCompiledTransform oTransform = new XslCompiledTransform();
            XsltArgumentList oArgs = new XsltArgumentList();          
            try
            {
                // An empty or null path means the embedded stylesheet for the current version is
                // used instead of a file.
                if (_rutaXslt == "" || _rutaXslt == null )
                {
                    StringReader StrReader;
                    if (_version40)
                        StrReader = new StringReader(Properties.Resources.cadenaoriginal_4_0);
                    else                    
                        StrReader = new StringReader(Properties.Resources.cadenaoriginal_3_3);
                    XmlReader reader = XmlReader.Create(StrReader);
                    oTransform.Load(reader);
                }
                else
                {
                    oTransform.Load(_rutaXslt);
                }               
                oTransform.Transform(read, oArgs, stream);
                byte[] resultArray = stream.ToArray();
                // The first three bytes of the output are dropped before decoding, on the
                // expectation that they hold the UTF-8 byte order mark; output shorter than three
                // bytes makes the size negative, which throws and lands in the catch.
                byte[] resultado = new byte[resultArray.Length - 3];
                for (int i = 3, j = 0; i < resultArray.Length; i++, j++)
                {
                    resultado[j] = resultArray[i];
                }
                _cadenaOriginal = Encoding.UTF8.GetString(resultado);
            }
            catch (Exception ex)
            {
                _codigoError = 501;
                _mensajeError = "Error al generar la cadena original: " + ex.Message + " " + _rutaXslt;
            }
            stream.Dispose();
            read = null;
            oTransform = null;
            oArgs = null;
            GC.Collect();
        }
        /// <summary>
        /// Joins the timbre attributes with pipes, starting and ending with "||"; for example
        /// Version 1.1, UUID A, FechaTimbrado B, RfcProvCertif C, SelloCFD D and NoCertificadoSAT E
        /// give "||1.1|A|B|C|D|E||".
        /// </summary>
        public void generaCadenaTimbre33(string xmlTmbrado)
        {
            _cadenaTimbre = "||" + LeerValorXML(xmlTmbrado, "Version", "TimbreFiscalDigital");
            _cadenaTimbre = _cadenaTimbre + "|" + LeerValorXML(xmlTmbrado, "UUID", "TimbreFiscalDigital");
            _cadenaTimbre = _cadenaTimbre + "|" + LeerValorXML(xmlTmbrado, "FechaTimbrado", "");
            _cadenaTimbre = _cadenaTimbre + "|" + LeerValorXML(xmlTmbrado, "RfcProvCertif", "");
            _cadenaTimbre = _cadenaTimbre + "|" + LeerValorXML(xmlTmbrado, "SelloCFD", "");
            _cadenaTimbre = _cadenaTimbre + "|" + LeerValorXML(xmlTmbrado, "NoCertificadoSAT", "") + "||";
        }
        /// <summary>
        /// Builds the same kind of pipe-joined string with lowercase attribute names and without
        /// RfcProvCertif.
        /// </summary>
        private void generaCadenaTimbre(string xmlTimbrado)
        {
            _cadenaTimbre = "||" + LeerValorXML(xmlTimbrado, "version", "TimbreFiscalDigital");
            _cadenaTimbre = _cadenaTimbre + "|" + LeerValorXML(xmlTimbrado, "UUID", "");
            _cadenaTimbre = _cadenaTimbre + "|" + LeerValorXML(xmlTimbrado, "FechaTimbrado", "");
            _cadenaTimbre = _cadenaTimbre + "|" + LeerValorXML(xmlTimbrado, "selloCFD", "");
            _cadenaTimbre = _cadenaTimbre + "|" + LeerValorXML(xmlTimbrado, "noCertificadoSAT", "") + "||";
        }

        /// <summary>
        /// Requires a loaded certificate and a key; the key is decoded from base64, loaded with the
        /// password, and then used to sign _cadenaOriginal. Both the key load and the signing
        /// report errors through MensajeDeError, mapped here to code 502.
        /// </summary>
        public void GenerarSello(string llave64, string password)
        {            
            if (string.IsNullOrEmpty(_base64Cert))
            {
                _mensajeError = "Certificado en base 64 esta vacio.";
            }
            else
            {
                if (llave64 == "")
                {
                    _mensajeError = "La llave en base 64 esta vacio.";
                }
                else
                {
                    LlavePrivada llv = new LlavePrivada();
                    byte[] bytesLlavePrivada = Convert.FromBase64String(llave64);
                    llv.cargarLlave(bytesLlavePrivada, password);
                    if (llv.MensajeDeError != "")
                    {
                        _codigoError = 502;
                        _mensajeError = llv.MensajeDeError;
                    }
                    else
                    {
                        _sello = llv.sellarCadenaSha256(_cadenaOriginal);
                        if (llv.MensajeDeError != "")
                        {
                            _codigoError = 502;
                            _mensajeError = llv.MensajeDeError;
                        }
                    }
                }
            }
        }
        public void EscribirXML(string xml, string rutaArchivo,string nombreArchivo)
        {
            XmlDocument xmlD = new XmlDocument();
            // With no resolver, LoadXml does not fetch external resources referenced by the
            // document.
            xmlD.XmlResolver = null;
            // Parsing happens outside the try, so malformed XML throws to the caller instead of
            // setting an error code.
            xmlD.LoadXml(xml);
            try
            {
                // The ".xml" suffix is removed and then added back, so "factura" and "factura.xml"
                // both save as "factura.xml".
                xmlD.Save(Path.Combine(rutaArchivo, nombreArchivo.Replace(".xml", "") + ".xml"));
            }
            catch (Exception ex)
            {
                _codigoError = 1;
                _mensajeError = ex.Message + ". No se especificó el nombre del archivo .xml o la ruta de salida es incorrecta.";
            }
        }
        /// <summary>
        /// Checks that the layout file exists (code 509), then reads the certificate into base64
        /// (code 503 on failure), and only then passes both to LeerLayout.
        /// </summary>
        public void LeerLayoutArchivo(string rutaArchivo, string rutaCertificado)
        {
            if (_mensajeError != "") return;
            _rutaLayout = rutaArchivo;
            if (!File.Exists(_rutaLayout))
            {
                _codigoError = 509;
                _mensajeError = "La ruta del archivo no existe";
            }
            else
            {
                //leerCertificado
                string certificadoBase64, Layout;
                try
                {
                    byte[] binaryData = System.IO.File.ReadAllBytes(rutaCertificado);
                    certificadoBase64 = Convert.ToBase64String(binaryData);
                }
                catch (Exception er)
                {
                    _codigoError = 503;
                    _mensajeError = "Error al leer el certificado:" + er.Message;
                    return;
                }

                //Leer Layout;
                Layout = File.ReadAllText(_rutaLayout);
                LeerLayout(Layout, certificadoBase64);
            }
        }
    }
}
