/*
 * Sends a CFDI XML to a SOAP stamping web service and, on success, copies the stamp attributes
 * from the returned XML into the class's fields. The XML comes from the shared _xml field or from
 * a file. It is Base64-encoded from UTF-8, sent to an operation chosen by the Produccion flag and
 * _candado, and the response is decoded. Failures are not thrown: each step records a numeric code
 * in _codigoError and text in _mensajeError, and the file entry point returns at once if
 * _mensajeError is already non-empty. Helpers here read or replace attribute values by string
 * search, check RFC, CURP, UUID and postal-code formats, validate certificate and key files,
 * format numbers and close nested nodes on _xmlWrite according to the _agregado flags.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using CYVEVIK;

namespace CYVEVIK
{
    public partial class GeneraCFDI
    {
        /// <summary>
        /// Stamps the XML already held in _xml. Unlike the file variant, it neither checks
        /// _mensajeError first nor clears _xmlTimbrado, so after a failed call _xmlTimbrado still
        /// holds whatever an earlier call left there.
        /// </summary>
        public void TimbrarCfdi(string Usuario, string Clave, string UrlServicio, bool Produccion)
        {
           TimbrarCfdiCadena(Usuario, Clave, UrlServicio, _xml, Produccion);
        }

        public void TimbrarCfdiArchivo(string ArchivoXML, string Usuario, string Clave, string UrlServicio, string rutaGuardarXml, string nombreXml , bool Produccion)
        {
            // An earlier recorded error blocks the whole operation; _mensajeError must be "" for
            // stamping to proceed.
            if (_mensajeError != "") return;

            if (System.IO.File.Exists(ArchivoXML) != true)
            {
                _codigoError = 509;
                _mensajeError = "La ruta del archivo no existe";
                return;
            }

            try
            {
                // The file text replaces whatever _xml held, so later calls to TimbrarCfdi stamp
                // this file's content.
                _xml = System.IO.File.ReadAllText(ArchivoXML, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                _codigoError = 510;
                _mensajeError = "Error al leer el archivo: " + ex.Message;
                return;
            }

            // Cleared first because a failed stamping leaves _xmlTimbrado untouched; the check
            // below can then tell whether this call produced a result.
            _xmlTimbrado = "";
            TimbrarCfdiCadena(Usuario, Clave, UrlServicio, _xml, Produccion);

            if (_xmlTimbrado != "")
                EscribirXML(_xmlTimbrado, rutaGuardarXml, nombreXml);
        }

        /// <summary>
        /// Builds the SOAP client and auth header for each call, sends the CFDI and, when the
        /// returned state counts as success, stores the decoded stamped XML and extracts the seal,
        /// UUID, stamp date and certificate number from it.
        /// </summary>
        public void TimbrarCfdiCadena(string Usuario, string Clave, string UrlServicio, string Cfdi, bool Produccion)
        {
            WSGeneraCFDI.Service servicio = new WSGeneraCFDI.Service();
            WSGeneraCFDI.AuthSoapHd encabezadoAuth = new WSGeneraCFDI.AuthSoapHd();
            WSGeneraCFDI.StructCfd respuesta = new WSGeneraCFDI.StructCfd();

            servicio.Url = UrlServicio;
            encabezadoAuth.strPassword = Clave;
            encabezadoAuth.strUserName = Usuario;
            servicio.AuthSoapHdValue = encabezadoAuth;
            // The service receives the whole CFDI as Base64 of its UTF-8 bytes; for example "<a/>"
            // is sent as "PGEvPg==".
            String base64XML = EncodeBase64(Cfdi);

            try
            {
                // Production uses GetTicketCSF when _candado is set and GetTicket otherwise; test
                // mode always calls TestCfd33, whatever _candado is.
                if (Produccion)
                {
                    if(_candado)
                        respuesta = servicio.GetTicketCSF(base64XML);
                    else
                        respuesta = servicio.GetTicket(base64XML);
                }
                else
                {
                    respuesta = servicio.TestCfd33(base64XML);
                }
            }
            catch (Exception ex)
            {
                // Transport and SOAP faults become code 500. Returning here skips the Dispose call
                // at the end of the method.
                _codigoError = 500;
                _mensajeError = "Error al consumir el servicio web:" + ex.Message;
                return;
            }

            // States 0 and -82 are both handled as success. Any other state becomes error 601 with
            // the state and description joined, e.g. state 301 gives "...: 301-" followed by the
            // description.
            if (respuesta.state == 0 || respuesta.state == -82)
            {
                _xmlTimbrado = DecodeBase64(respuesta.Cfdi);

                // The version is detected by a literal search in the submitted text, not in the
                // response. 3.3 and 4.0 use the capitalised SelloSAT and NoCertificadoSAT
                // attributes and generaCadenaTimbre33; any other text uses the lowercase names and
                // generaCadenaTimbre.
                if ((Cfdi.Contains("Version=\"4.0\"")) || (Cfdi.Contains("Version=\"3.3\"")))
                {
                    generaCadenaTimbre33(_xmlTimbrado);
                    // Each read scans from the first occurrence of "tfd:TimbreFiscalDigital". A
                    // missing attribute yields "" and sets error 502, which can overwrite the
                    // outcome of earlier steps.
                    _selloSat = LeerValorXML(_xmlTimbrado, "SelloSAT", "tfd:TimbreFiscalDigital");
                    _uuid = LeerValorXML(_xmlTimbrado, "UUID", "tfd:TimbreFiscalDigital");
                    _fechaTimbrado = LeerValorXML(_xmlTimbrado, "FechaTimbrado", "tfd:TimbreFiscalDigital");
                    _noCertificadoPac = LeerValorXML(_xmlTimbrado, "NoCertificadoSAT", "tfd:TimbreFiscalDigital");
                }
                else
                {
                    generaCadenaTimbre(_xmlTimbrado);
                    _selloSat = LeerValorXML(_xmlTimbrado, "selloSAT", "tfd:TimbreFiscalDigital");
                    _uuid = LeerValorXML(_xmlTimbrado, "UUID", "tfd:TimbreFiscalDigital");
                    _fechaTimbrado = LeerValorXML(_xmlTimbrado, "FechaTimbrado", "tfd:TimbreFiscalDigital");
                    _noCertificadoPac = LeerValorXML(_xmlTimbrado, "noCertificadoSAT", "tfd:TimbreFiscalDigital");
                }                
            }
            else
            {
                _codigoError = 601;
                _mensajeError = "No se pudo timbrar o se timbró incorrectamente: " +
                respuesta.state.ToString() + "-" + respuesta.Descripcion;
            }

            // Reached after both the success path and the state-error path.
            servicio.Dispose();
            respuesta = null;
            encabezadoAuth = null;
            System.GC.Collect();
        }

        private string EncodeBase64(string texto)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(texto));
        }

        /// <summary>
        /// Throws FormatException on malformed Base64; in TimbrarCfdiCadena this call sits outside
        /// the try block.
        /// </summary>
        private string DecodeBase64(string base64)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }

        /// <summary>
        /// Replaces the value of the first matching attribute at or after the node by plain string
        /// search. The node is searched as ":" + nodo, so nodo is the element name without its
        /// prefix; "Comprobante" matches ":Comprobante". An empty nodo scans from position 0, and a
        /// node that is not found returns xml unchanged with no error set.
        /// </summary>
        private string remplazaValorXML(string xml, string atributo, string nodo, string nuevoValor)
        {
            int inicio = 0;
            int fin = 0;
            int inicioNodo = 0;

            // The leading space and the =" suffix stop partial matches, so " Total=\"" does not
            // match inside ' SubTotal="'.
            atributo = " " + atributo + "=\"";
            if (!string.IsNullOrEmpty(nodo))
            {
                inicioNodo = xml.IndexOf(":" + nodo);
            }

            if (inicioNodo < 0)
                return xml;

            inicio = xml.IndexOf(atributo, inicioNodo) + atributo.Length;
            // IndexOf returns -1 when the attribute is absent, which makes inicio atributo.Length
            // - 1, so any value below atributo.Length means not found.
            if (inicio < atributo.Length)
            {
                _codigoError = 502;
                _mensajeError = "No se encontro el atributo: " + atributo + "\n";
                return xml;
            }

            // The value runs up to the next double quote. For ' Total="116.00"', inicio points
            // just past the opening quote, fin at the closing quote, "116.00" is removed and
            // nuevoValor is inserted in its place.
            fin = xml.IndexOf("\"", inicio);
            xml = xml.Remove(inicio, fin - inicio);
            xml = xml.Insert(inicio, nuevoValor);
            return xml;
        }

        /// <summary>
        /// Uses the same scan, but the node is searched without a ':' prefix, so callers pass the
        /// full name such as "tfd:TimbreFiscalDigital". A missing node returns "" without setting
        /// an error; a missing attribute returns "" and sets error 502.
        /// </summary>
        public string LeerValorXML(string xml, string atributo, string nodo)
        {
            int inicio = 0;
            int fin = 0;
            int inicioNodo = 0;

            atributo = " " + atributo + "=\"";

            if (!string.IsNullOrEmpty(nodo))
            {
                inicioNodo = xml.IndexOf(nodo);
            }

            if (inicioNodo < 0)
                return "";

            inicio = xml.IndexOf(atributo, inicioNodo) + atributo.Length;
            if (inicio < atributo.Length)
            {
                _codigoError = 502;
                _mensajeError = "No se encontro el atributo: " + atributo + "\n";
                return "";
            }

            fin = xml.IndexOf("\"", inicio);
            return xml.Substring(inicio, fin - inicio);
        }

        /// <summary>
        /// Same scan as LeerValorXML, but it returns valorPredeterminado in both not-found cases
        /// and leaves the error fields untouched.
        /// </summary>
        private string leerValorXML(string xml, string atributo, string nodo, string valorPredeterminado)
        {
            int inicio = 0;
            int fin = 0;
            int inicioNodo = 0;

            atributo = " " + atributo + "=\"";

            if (!string.IsNullOrEmpty(nodo))
            {
                inicioNodo = xml.IndexOf(nodo);
            }

            if (inicioNodo < 0)
                return valorPredeterminado;

            inicio = xml.IndexOf(atributo, inicioNodo) + atributo.Length;
            if (inicio < atributo.Length)
            {
                return valorPredeterminado;
            }

            fin = xml.IndexOf("\"", inicio);
            return xml.Substring(inicio, fin - inicio);
        }

        /// <summary>
        /// Expects 3 or 4 uppercase letters (including &amp; and Ñ), a two-digit year, month 01–12,
        /// day 01–31, two alphanumerics and a final digit or A. The pattern is anchored only at the
        /// start, so the match covers the first 12 or 13 characters.
        /// </summary>
        private bool rfcValido(string RFC)
        {
            string regexStr = "^[A-Z&Ñ]{3,4}[0-9]{2}(0[1-9]|1[012])(0[1-9]|[12][0-9]|3[01])[A-Z0-9]{2}[0-9A]";
            if (new System.Text.RegularExpressions.Regex(regexStr).IsMatch(RFC))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the length is checked, so any five characters pass; a null argument throws.
        /// </summary>
        private bool CPValido(string CP)
        {
            if (CP.Length == 5)
            {
                return true;
            }
            return false;
        }

        private bool curpValida(string CURP)
        {
            // Matches 18 characters: a letter, a vowel or X, two letters, YYMMDD, sex M or H, a
            // two-letter code from the fixed list, three consonants, an alphanumeric and a digit.
            // Like the RFC pattern, it is anchored only at the start.
            string regexStr = "^[A-Z][AEIOUX][A-Z]{2}[0-9]{2}(0[1-9]|1[012])(0[1-9]|[12][0-9]|3[01])[MH]([ABCMTZ]S|[BCJMOT]C|[CNPST]L|[GNQ]T|[GQS]R|C[MH]|[MY]N|[DH]G|NE|VZ|DF|SP)[BCDFGHJ-NP-TV-Z]{3}[0-9A-Z][0-9]";
            if (new System.Text.RegularExpressions.Regex(regexStr).IsMatch(CURP))
            {
                return true;
            }
            return false;
        }

        private bool uuidValido(string uuid)
        {
            // The pattern is unanchored, so it returns true whenever the string contains an
            // 8-4-4-4-12 hex group anywhere.
            string regexStr = "[a-f0-9A-F]{8}-[a-f0-9A-F]{4}-[a-f0-9A-F]{4}-[a-f0-9A-F]{4}-[a-f0-9A-F]{12}";
            if (new System.Text.RegularExpressions.Regex(regexStr).IsMatch(uuid))
                return true;
            return false;
        }

        /// <summary>
        /// Checks that both files exist and the password is non-empty before reading the files.
        /// Both files are passed on as Base64 of their raw bytes, and every failure is reported
        /// with code 508.
        /// </summary>
        private bool validaCertKeyArchivo(string rutaCertificado, string rutaLlave, string claveLlave)
        {
            if (System.IO.File.Exists(rutaCertificado) == false)
            {
                _codigoError = 508;
                _mensajeError = "Error al validar la correspondencia entre Cert y Key: No existe el archivo certificado";
                return false;
            }
            if (System.IO.File.Exists(rutaLlave) == false)
            {
                _codigoError = 508;
                _mensajeError = "Error al validar la correspondencia entre Cert y Key: No existe el archivo llave";
                return false;
            }
            if (claveLlave == "")
            {
                _codigoError = 508;
                _mensajeError = "Error al validar la correspondencia entre Cert y Key: La clave no puede ser vacía";
                return false;
            }

            string certb64, keyb64;
            try
            {
                byte[] bytesArchivoCertificado = System.IO.File.ReadAllBytes(rutaCertificado);
                certb64 = System.Convert.ToBase64String(bytesArchivoCertificado);
                byte[] bytesArchivoLlave = System.IO.File.ReadAllBytes(rutaLlave);
                keyb64 = System.Convert.ToBase64String(bytesArchivoLlave);
            }
            catch (Exception ex)
            {
                _codigoError = 508;
                _mensajeError = "Error al validar la correspondencia entre Cert y Key: " + ex.Message;
                return false;
            }

            return validaCertKey(certb64, keyb64, claveLlave);
        }

        /// <summary>
        /// Failures are detected through the MensajeDeError of the loader objects. A key that fails
        /// to load is reported as an invalid password. The certificate's message is checked only
        /// after cargarLlavePrivada, so any text it holds at that point is reported as a cert/key
        /// mismatch.
        /// </summary>
        private bool validaCertKey(string CertB64, string KeyB64, string ClaveLlave)
        {
            CYVEVIK.DalviNia.Certificado certificado = new CYVEVIK.DalviNia.Certificado();
            CYVEVIK.DalviNia.LlavePrivada llavePrivada = new DalviNia.LlavePrivada();

            certificado.cargarCertificadoDeB64(CertB64);
            llavePrivada.cargarLlaveDeB64(KeyB64, ClaveLlave);
            if (llavePrivada.MensajeDeError != "")
            {
                _codigoError = 508;
                _mensajeError = "Error al validar la correspondencia entre Cert y Key: La clave de la llave privada es inválida";
                return false;
            }

            certificado.cargarLlavePrivada(llavePrivada);
            if (certificado.MensajeDeError != "")
            {
                _codigoError = 508;
                _mensajeError = "Error al validar la correspondencia entre Cert y Key: No hay correspondencia entre la llave privada y el certificado";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Error 503 is set when the Base64 does not parse as an X.509 certificate, or when its
        /// validity window excludes the local DateTime.Now. Only a certificate in date fills
        /// _noCert and _base64Cert.
        /// </summary>
        private void validaCertificado(string certibase64)
        {
            X509Certificate2 certificadox509;
            byte[] bytesCert;
            String numserie = String.Empty;
            DateTime fechaInicioVigencia, fechafinvigencia;
            try
            {
                bytesCert = Convert.FromBase64String(certibase64);
                certificadox509 = new X509Certificate2(bytesCert);
            }
            catch (Exception ex)
            {
                _codigoError = 503;
                _mensajeError = "Error al leer el certificado: " + ex.Message;
                return;
            }

            // The date strings come back formatted in local time and the current culture and are
            // parsed again with that same culture.
            fechaInicioVigencia = DateTime.Parse(certificadox509.GetEffectiveDateString());
            fechafinvigencia = DateTime.Parse(certificadox509.GetExpirationDateString());
            if (fechafinvigencia < DateTime.Now)
            {
                _codigoError = 503;
                _mensajeError = "Error al leer el certificado: El certificado ha caducado";
            }
            else if (fechaInicioVigencia > DateTime.Now)
            {
                _codigoError = 503;
                _mensajeError = "Error al leer el certificado: El certificado todavía no está vigente";
            }
            else
            {
                numserie = "";
                // Keeps every second character of the hex serial string, starting at index 1; for
                // example "3330" yields "30".
                for (int i = 1; i < certificadox509.GetSerialNumberString().Length; i = i + 2)
                {
                    numserie += certificadox509.GetSerialNumberString().Substring(i, 1);
                }
                _noCert = numserie;
                _base64Cert = System.Convert.ToBase64String(certificadox509.GetRawCertData());

                certificadox509 = null;
                numserie = null;
                System.GC.Collect();
            }
        }

        /// <summary>
        /// Decimales 1 to 6 select that many fixed digits; any other value, including 0 or a
        /// negative, falls back to two. The output rounds and uses the current culture's separator,
        /// so 1.23456 with 2 gives "1.23".
        /// </summary>
        private string FormatoNumero(double numero, int Decimales)
        {
            switch (Decimales)
            {
                case 1:
                    return String.Format("{0:0.0}", numero);
                case 2:
                    return String.Format("{0:0.00}", numero);
                case 3:
                    return String.Format("{0:0.000}", numero);
                case 4:
                    return String.Format("{0:0.0000}", numero);
                case 5:
                    return String.Format("{0:0.00000}", numero);
                case 6:
                    return String.Format("{0:0.000000}", numero);
                default:
                    return String.Format("{0:0.00}", numero);
            }
        }

        /// <summary>
        /// Closes open elements on _xmlWrite innermost first. Each case recurses into its child
        /// groups, writes its own end element and clears its flag; the "complemento" case does not
        /// reset _agregadoComplemento.
        /// </summary>
        private void cerrarNodo(string nodo)
        {
            switch (nodo)
            {
                case "terceros":
                    if (_agregadoTerceros)
                    {
                        cerrarNodo("impuestosTerceros");
                        _xmlWrite.WriteEndElement();
                        _agregadoTerceros = false;
                    }
                    break;
                case "impuestosTerceros":
                    if (_agregadoImpuestosTerceros)
                    {
                        cerrarNodo("nodosImpuestosTerceros");
                        _xmlWrite.WriteEndElement();
                        _agregadoImpuestosTerceros = false;
                    }
                    break;
                // Each WriteEndElement closes whatever element is innermost on the writer, so
                // retenciones are closed before traslados.
                case "nodosImpuestosTerceros":
                    if (_agregadoRetencionesTerceros)
                    {
                        _xmlWrite.WriteEndElement();
                        _agregadoRetencionesTerceros = false;
                    }
                    if (_agregadoTrasladosTerceros)
                    {
                        _xmlWrite.WriteEndElement();
                        _agregadoTrasladosTerceros = false;
                    }
                    break;
                case "complemento":
                    if (_agregadoComplemento)
                    {
                        cerrarNodo("nodosComplemento");
                        _xmlWrite.WriteEndElement();
                    }
                    break;
                case "nodosComplemento":
                    cerrarNodo("nomina");
                    cerrarNodo("nomina12");
                    // The turista and leyendas nodes close only after their required child has
                    // been added. Otherwise the method sets error 318 or 329 and returns, leaving
                    // the remaining complement children open.
                    if (_agregadoTurista)
                    {
                        if (_agregadoDatosTransito)
                        {
                            _xmlWrite.WriteEndElement();
                            _agregadoTurista = false;
                        }
                        else
                        {
                            _codigoError = 318;
                            _mensajeError = "Debe agregar el nodo datosTransito antes de continuar.";
                            return;
                        }
                    }
                    if (_agregadoLeyendasFiscales)
                    {
                        if (_agregadoLeyenda)
                        {
                            _xmlWrite.WriteEndElement();
                            _agregadoLeyendasFiscales = false;
                        }
                        else
                        {
                            _codigoError = 329;
                            _mensajeError = "Debe agregar el nodo Leyenda antes de continuar.";
                            return;
                        }
                    }
                    // The detallista line item is closed before the detallista element itself.
                    if (_agregadoDetallista)
                    {
                        cerrarNodo("nodosDetallista");
                        _xmlWrite.WriteEndElement();
                        _agregadoDetallista = false;
                    }
                    break;
                case "nodosDetallista":
                    if (_agregadoLineItem)
                    {
                        _xmlWrite.WriteEndElement();
                        _agregadoLineItem = false;
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
