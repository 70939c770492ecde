/*
 * Builds the XML for three CFDI complements (Comercio Exterior 2.0, Aerolineas and Notarios
 * Publicos) by checking each node's input and writing it through the shared _xmlWrite writer.
 * Every method returns at once if _mensajeError already holds text, so the first failure in any
 * node wins and later calls do nothing; a failure sets _codigoError and _mensajeError instead of
 * throwing. Nesting order is enforced through the string in _nodoAnterior, which each successful
 * call sets to its own node name and the next call checks. The complement roots open
 * cfdi:Complemento once, tracked by _agregadoComplemento, and parent elements are left open so
 * their children are written inside them.
 */
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web.Services.Protocols;

namespace CYVEVIK
{
    public partial class GeneraCFDI
    {
        /// <summary>
        /// Entry point for the Comercio Exterior 2.0 complement, and it must come before the cce20
        /// child methods, which only accept being written when _nodoAnterior is "ComercioExt20" or
        /// another cce20 node. Checks run in a fixed order and stop at the first failure: first the
        /// currency and exchange rate from the comprobante, then each complement field. The
        /// cce20:ComercioExterior element is opened but not closed here, so the Emisor, Receptor,
        /// Mercancias and other children end up nested inside it.
        /// </summary>
        public void agregarComercioExterior20(string MotivoTraslado, string clavePedimento, string certificadoOrigen, string numCertificadoOrigen,
            string numExportadorConfiable, string incoterm, string observaciones, double tipoCambioUsd, double totalUsd)
        {
            // The SAT currency catalog resource is split on _separadores with empty pieces
            // dropped. The membership test below compares whole entries, so _moneda must match one
            // entry exactly, including case.
            string[] valoresCatalogo = CYVEVIK.Properties.Resources.c_Moneda.Split(_separadores, StringSplitOptions.RemoveEmptyEntries);

            if (_mensajeError != "") // Si ha habido algún error en otro nodo, no continuar averiguando más posibles más errores
                return;

            // The currency and exchange rate come from fields filled earlier for the Comprobante
            // node, so that node must already be set up. If either is missing, code 201 is set and
            // nothing is written.
            if (valoresCatalogo.Contains(_moneda) == false)
            {
                _codigoError = 201;
                _mensajeError = "Parámetros incorrectos Nodo Comprobante: El campo Moneda es obligatorio cuando existe el complemento ComercioExterior y debe existir en el catálogo del SAT.";
            }
            else if (_tipoCambio == "" || _tipoCambio == null)
            {
                _codigoError = 201;
                _mensajeError = "Parámetros incorrectos Nodo Comprobante: El campo Tipo de Cambio es obligatorio cuando existe el complemento ComercioExterior.";
            }
            else
            {
                // MotivoTraslado is optional: an empty string skips both the check and the
                // attribute.
                if(MotivoTraslado != "")
                {
                    // The codes are wrapped in pipes and the value is wrapped the same way before
                    // the search, so only a whole code matches. For example, "01" becomes "|01|"
                    // and is found, while "1" becomes "|1|" and is rejected even though "01"
                    // contains it.
                    string motivosTrasladoValidos = "|01|02|03|04|05|99|";
                    if(!motivosTrasladoValidos.Contains("|" + MotivoTraslado + "|"))
                    {
                        // Format errors in this block return at once with code 272, while the
                        // missing-field cases fall through the else chain with code 201.
                        _codigoError = 272;
                        _mensajeError = "Parámetros incorrectos Nodo ComercioExterior: El Motivo Traslado debe ser 01, 02, 03, 04, 05  ó 99.";
                        return;
                    }
                }

                // Clave de pedimento is required, and once present the only value accepted is
                // exactly "A1".
                if (clavePedimento == "" || clavePedimento == null)
                {
                    _codigoError = 201;
                    _mensajeError = "Parámetros incorrectos Nodo Comprobante: El campo Clave Pedimento es obligatorio cuando existe el complemento ComercioExterior.";

                }
                else
                {
                    if(clavePedimento != "")
                    {
                        if(clavePedimento != "A1")
                        {
                            _codigoError = 272;
                            _mensajeError = "Parámetros incorrectos Nodo ComercioExterior: El campo Clave De Pedimento debe ser 'A1'.";
                            return;
                        }
                    }

                    // CertificadoOrigen is required and must be the single character "0" or "1".
                    if (certificadoOrigen == "" || certificadoOrigen == null)
                    {
                        _codigoError = 201;
                        _mensajeError = "Parámetros incorrectos Nodo Comprobante: El campo Certificado Origen es obligatorio cuando existe el complemento ComercioExterior.";
                    }
                    else
                    {
                        if (certificadoOrigen != "")
                        {
                            if (certificadoOrigen != "0" && certificadoOrigen != "1")
                            {
                                _codigoError = 272;
                                _mensajeError = "Parámetros incorrectos Nodo ComercioExterior: El campo Certificado Origen debe ser '0' ó '1'.";
                                return;
                            }
                        }

                        // The optional identifiers are only length-checked when non-empty.
                        // NumCertificadoOrigen must have 6 to 40 characters, so "12345" (5
                        // characters) fails and "123456" passes.
                        if (numCertificadoOrigen != "")
                        {
                            if(numCertificadoOrigen.Length < 6 || numCertificadoOrigen.Length > 40)
                            {
                                _codigoError = 272;
                                _mensajeError = "Parámetros incorrectos Nodo ComercioExterior: El campo NumCertificadoOrigen debe tener una longitud de entre 6 y 40 caracteres.";
                                return;
                            }
                        }

                        if (numExportadorConfiable != "")
                        {
                            // NumeroExportadorConfiable has no minimum beyond being non-empty;
                            // only lengths above 50 are rejected.
                            if (numExportadorConfiable.Length > 50)
                            {
                                _codigoError = 272;
                                _mensajeError = "Parámetros incorrectos Nodo ComercioExterior: El campo Número Exportador Confiable debe tener una longitud de entre 1 y 50 caracteres.";
                                return;
                            }
                        }

                        if (incoterm != "")
                        {
                            // Uses the same pipe-delimited whole-code lookup as MotivoTraslado. A
                            // partial code such as "FO" becomes "|FO|" and is rejected even though
                            // "FOB" is listed.
                            string catalogoIncoterm = "|CFR|CIF|CPT|CIP|DAF|DAP|DAT|DES|DEQ|DDU|DDP|EXW|FCA|FAS|FOB|DPU|";

                            if(!catalogoIncoterm.Contains("|" + incoterm + "|"))
                            {
                                _codigoError = 272;
                                _mensajeError = "Los valores permitidos para el campo Incoterm son: CFR,CIF,CPT,CIP,DAF,DAP,DAT,DES,DEQ,DDU,DDP,EXW,FCA,FAS,FOB,DPU";
                                return;
                            }
                        }

                        // Observaciones is optional but capped at 300 characters.
                        if(observaciones != "")
                        {
                            if(observaciones.Length > 300)
                            {
                                _codigoError = 272;
                                _mensajeError = "El campo Observaciones debe tener una longitud de entr 1 y 300 caracteres.";
                                return;
                            }
                        }

                        // Both USD amounts must be strictly positive; zero or a negative value
                        // sets code 201 and nothing is written.
                        if (tipoCambioUsd <= 0)
                        {
                            _codigoError = 201;
                            _mensajeError = "Parámetros incorrectos Nodo Comprobante: El campo Tipo Cambio USD es obligatorio cuando existe el complemento ComercioExterior y debe ser mayor a cero.";
                        }
                        else if (totalUsd <= 0)
                        {
                            _codigoError = 201;
                            _mensajeError = "Parámetros incorrectos Nodo Comprobante: El campo Total USD es obligatorio cuando existe el complemento ComercioExterior y debe ser mayor a cero.";
                        }
                        else
                        {

                            // With no complement written yet, CerrarNodosComplemento is called to
                            // close the pending nodes before cfdi:Complemento is opened below.
                            if (!_agregadoComplemento)
                                CerrarNodosComplemento();
                            if (_agregadoComplemento) // En el caso de que ya haya habido otro complemento anteriormente, cierro sólo los nodos del Nodo Comprobante
                                CerrarNodosComprobante();
                            // cfdi:Complemento is opened only once per document. The flag makes
                            // later complement roots, such as Aerolineas or NotariosPublicos, add
                            // their elements to the same container instead of opening a second
                            // one.
                            if (!_agregadoComplemento)
                            {
                                _xmlWrite.WriteStartElement("cfdi:Complemento");
                                _agregadoComplemento = true;
                            }

                            // The namespace and schema location are written as literal attributes
                            // on the complement root, and Version is fixed at "2.0".
                            _xmlWrite.WriteStartElement("cce20:ComercioExterior");
                            _xmlWrite.WriteAttributeString("xmlns:cce20", "http://www.sat.gob.mx/ComercioExterior20");
                            _xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/ComercioExterior20 http://www.sat.gob.mx/sitio_internet/cfd/ComercioExterior20/ComercioExterior20.xsd");
                            _xmlWrite.WriteAttributeString("Version", "2.0");

                            // Optional attributes are written only when the trimmed value is
                            // non-empty, but the untrimmed value is what goes into the XML.
                            if (MotivoTraslado != "")
                                _xmlWrite.WriteAttributeString("MotivoTraslado", MotivoTraslado);
                            // ClaveDePedimento and CertificadoOrigen are always written, since the
                            // checks above already required them.
                            _xmlWrite.WriteAttributeString("ClaveDePedimento", clavePedimento);
                            _xmlWrite.WriteAttributeString("CertificadoOrigen", certificadoOrigen);
                            if (numCertificadoOrigen.Trim() != "")
                                _xmlWrite.WriteAttributeString("NumCertificadoOrigen", numCertificadoOrigen);
                            if (numExportadorConfiable.Trim() != "")
                                _xmlWrite.WriteAttributeString("NumeroExportadorConfiable", numExportadorConfiable);
                            if (incoterm.Trim() != "")
                                _xmlWrite.WriteAttributeString("Incoterm", incoterm);
                            if (observaciones.Trim() != "")
                                _xmlWrite.WriteAttributeString("Observaciones", observaciones);
                            // Amounts are turned into text by FormatoNumero, with 6 passed for the
                            // exchange rate and 2 for the total.
                            _xmlWrite.WriteAttributeString("TipoCambioUSD", FormatoNumero(tipoCambioUsd, 6));
                            _xmlWrite.WriteAttributeString("TotalUSD", FormatoNumero(totalUsd, 2));

                            // Marks the ComercioExterior root as the last node written; every
                            // cce20 child method accepts this state as a starting point.
                            _nodoAnterior = "ComercioExt20";
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Writes cce20:Emisor with its required Domicilio child. The Emisor element opened here is
        /// closed only in the Domicilio branch, where on success two WriteEndElement calls close
        /// Domicilio and then Emisor. The method is accepted after the root, Receptor, Destinatario
        /// or Propietario, but not after another Emisor.
        /// </summary>
        public void agregarComercioExterior20Emisor(string curp, string calle, string noExterior, string noInterior,
            string colonia, string localidad, string referencia, string municipio, string estado, string pais, string codigoPostal)
        {
            if (_mensajeError != "") // Si ha habido algún error en otro nodo, no continuar averiguando más posibles más errores
                return;

            // The CURP is optional, but a non-empty one must pass curpValida. This check runs
            // before the sequence check, so an invalid CURP is reported even when the call is out
            // of order.
            if(curp != "")
            {
                if(!curpValida(curp))
                {
                    _codigoError = 272;
                    _mensajeError = "Parámetros incorrectos Nodo cce:Emisor: La CURP no es válida.";
                    return;
                }
            }

            if (_nodoAnterior != "ComercioExt20" && _nodoAnterior != "ComercioExt20_Receptor" && _nodoAnterior != "ComercioExt20_Destinatario" && _nodoAnterior != "ComercioExt20_Propietario")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo ComercioExt20_Emisor sólo va debajo del nodo ComercioExt20, ComercioExt20_Receptor, ComercioExt20_Destinatario o ComercioExt20_Propietario.";
            }
            else
            {
                // The Emisor element stays open while the address is validated and written below.
                _xmlWrite.WriteStartElement("cce20:Emisor");

                if (curp.Trim() != "")
                    _xmlWrite.WriteAttributeString("Curp", curp);

                _nodoAnterior = "ComercioExt20_Emisor";

                if (_mensajeError != "") // Si ha habido algún error en otro nodo, no continuar averiguando más posibles más errores
                    return;

               
                // Address checks run in order and stop at the first failure, each with code 273.
                // Calle must have 1 to 100 characters; then Estado, Pais and CodigoPostal must be
                // non-empty. These checks compare Length on the raw string, with no trimming.
                if (calle.Length < 1 || calle.Length > 100) // obligatorio
                {
                    _codigoError = 273;
                    _mensajeError = "Parámetros incorrectos Nodo ComercioExterior:Emisor:Domicilio: El campo Calle debe tener una longitud de entre 1 y 100 caracteres.";
                }
                else if (estado.Length == 0) // obligatorio
                {
                    _codigoError = 273;
                    _mensajeError = "Parámetros incorrectos Nodo ComercioExterior:Emisor:Domicilio: El campo Estado no puede ser vacío.";
                }
                else if (pais.Length == 0) // obligatorio
                {
                    _codigoError = 273;
                    _mensajeError = "Parámetros incorrectos Nodo ComercioExterior:Emisor:Domicilio: El campo Pais no puede ser vacío.";
                }
                else if (codigoPostal.Length == 0) // obligatorio
                {
                    _codigoError = 273;
                    _mensajeError = "Parámetros incorrectos Nodo ComercioExterior:Emisor:Domicilio: El campo Código Postal no puede ser vacío.";
                }
                else
                {
                    // Domicilio is written inside the still-open Emisor element. Calle, Estado,
                    // Pais and CodigoPostal are always written, and the other parts only when they
                    // are non-blank after trimming.
                    _xmlWrite.WriteStartElement("cce20:Domicilio");

                    _xmlWrite.WriteAttributeString("Calle", calle);
                    if (noExterior.Trim() != "")
                    {
                        _xmlWrite.WriteAttributeString("NumeroExterior", noExterior);
                    }
                    if (noInterior.Trim() != "")
                    {
                        _xmlWrite.WriteAttributeString("NumeroInterior", noInterior);
                    }
                    if (colonia.Trim() != "")
                    {
                        _xmlWrite.WriteAttributeString("Colonia", colonia);
                    }
                    if (localidad.Trim() != "")
                    {
                        _xmlWrite.WriteAttributeString("Localidad", localidad);
                    }
                    if (referencia.Trim() != "")
                    {
                        _xmlWrite.WriteAttributeString("Referencia", referencia);
                    }
                    if (municipio.Trim() != "")
                        _xmlWrite.WriteAttributeString("Municipio", municipio);
                    _xmlWrite.WriteAttributeString("Estado", estado);
                    _xmlWrite.WriteAttributeString("Pais", pais);
                    _xmlWrite.WriteAttributeString("CodigoPostal", codigoPostal);
                    // The first end call closes Domicilio and the second closes Emisor, so the
                    // writer is back inside ComercioExterior for the next sibling.
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();

                    _nodoAnterior = "ComercioExt20_Emisor";
                }
            }
     
        }
        /// <summary>
        /// Writes a self-contained cce20:Propietario element. NumRegIdTrib must be non-blank after
        /// trimming and at most 40 characters counted on the raw string, and ResidenciaFiscal must
        /// be non-blank; each failure returns with code 272. Unlike the address nodes, the element
        /// is opened and closed in the same call.
        /// </summary>
        public void agregarComercioExterior20Propietario(string NumRegIdTrib, string ResidenciaFiscal)
        {
            if (_mensajeError != "") // Si ha habido algún error en otro nodo, no continuar averiguando más posibles más errores
                return;

            if (NumRegIdTrib.Trim() == "")
            {
                _codigoError = 272;
                _mensajeError = "Parámetros incorrectos Nodo cce:Propietario: El NumRegIdTrib no puede ser vacío.";
                return;
            }
            if(NumRegIdTrib.Length>40)
            {
                _codigoError = 272;
                _mensajeError = "Parámetros incorrectos Nodo cce:Propietario: El NumRegIdTrib es mayor a 40 caracteres.";
                return;
            }
            if (ResidenciaFiscal.Trim() == "")
            {
                _codigoError = 272;
                _mensajeError = "Parámetros incorrectos Nodo cce:Propietario: El ResidenciaFiscal no puede ser vacío.";
                return;
            }

            // Propietario is accepted after the root or after any party node, including another
            // Propietario, so several may follow one another.
            if (_nodoAnterior != "ComercioExt20" && _nodoAnterior != "ComercioExt20_Emisor" && _nodoAnterior != "ComercioExt20_Receptor" && _nodoAnterior != "ComercioExt20_Destinatario" && _nodoAnterior != "ComercioExt20_Propietario")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo ComercioExt20_Propietario sólo va debajo del nodo ComercioExt20, ComercioExt20_Emisor, ComercioExt20_Receptor, ComercioExt20_Destinatario o ComercioExt20_Propietario.";

            }
            else
            {
                // Both attributes are written exactly as given, without trimming.
                _xmlWrite.WriteStartElement("cce20:Propietario");
                _xmlWrite.WriteAttributeString("NumRegIdTrib", NumRegIdTrib);
                _xmlWrite.WriteAttributeString("ResidenciaFiscal", ResidenciaFiscal);
                _xmlWrite.WriteEndElement();
                _nodoAnterior = "ComercioExt20_Propietario";
            }
        }
        /// <summary>
        /// Writes cce20:Receptor and its Domicilio child, following the same pattern as the Emisor
        /// method: Receptor is opened here and closed together with Domicilio only when the address
        /// passes. NumRegIdTrib is optional, but when present it must have 6 to 40 characters; an
        /// 8-character value passes, while a 5-character one returns code 272.
        /// </summary>
        public void agregarComercioExterior20Receptor(string numRegIdTrib, string calle, string noExterior, string noInterior,
            string colonia, string localidad, string referencia, string municipio, string estado, string pais, string codigoPostal)
        {
            if (_mensajeError != "") // Si ha habido algún error en otro nodo, no continuar averiguando más posibles más errores
                return;

            if(numRegIdTrib != "")
            {
                if(numRegIdTrib.Length < 6 || numRegIdTrib.Length > 40)
                {
                    _codigoError = 272;
                    _mensajeError = "Parámetros incorrectos Nodo cce:Receptor: El campo NumRegIdTrib debe tener una longitud de entre 6 y 40 caracteres.";
                    return;
                }
            }

            // Receptor may follow the root, Emisor, Destinatario or Propietario, but not another
            // Receptor, so two Receptor nodes cannot be written in a row.
            if (_nodoAnterior != "ComercioExt20" && _nodoAnterior != "ComercioExt20_Emisor" && _nodoAnterior != "ComercioExt20_Destinatario" && _nodoAnterior != "ComercioExt20_Propietario")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo ComercioExt20_Receptor sólo va debajo del nodo ComercioExt20, ComercioExt20_Emisor, ComercioExt20_Destinatario o ComercioExt20_Propietario.";
            }
            else
            {
                _xmlWrite.WriteStartElement("cce20:Receptor");

                // This check uses the untrimmed value, so NumRegIdTrib is written whenever it is
                // not exactly empty.
                if (numRegIdTrib != "")
                    _xmlWrite.WriteAttributeString("NumRegIdTrib", numRegIdTrib);

                _nodoAnterior = "ComercioExt20_Receptor";

                if (_mensajeError != "") // Si ha habido algún error en otro nodo, no continuar averiguando más posibles más errores
                    return;


                // Applies the same address rules as Emisor: Calle of 1 to 100 characters, then
                // non-empty Estado, Pais and CodigoPostal, with code 273 on each failure.
                if (calle.Length < 1 || calle.Length > 100) // obligatorio
                {
                    _codigoError = 273;
                    _mensajeError = "Parámetros incorrectos Nodo ComercioExterior:Receptor:Domicilio: El campo Calle debe tener una longitud de entre 1 y 100 caracteres.";
                }
                else if (estado.Length == 0) // obligatorio
                {
                    _codigoError = 273;
                    _mensajeError = "Parámetros incorrectos Nodo ComercioExterior:Receptor:Domicilio: El campo Estado no puede ser vacío.";
                }
                else if (pais.Length == 0) // obligatorio
                {
                    _codigoError = 273;
                    _mensajeError = "Parámetros incorrectos Nodo ComercioExterior:Receptor:Domicilio: El campo Pais no puede ser vacío.";
                }
                else if (codigoPostal.Length == 0) // obligatorio
                {
                    _codigoError = 273;
                    _mensajeError = "Parámetros incorrectos Nodo ComercioExterior:Receptor:Domicilio: El campo Código Postal no puede ser vacío.";
                }
                else
                {
                    _xmlWrite.WriteStartElement("cce20:Domicilio");

                    _xmlWrite.WriteAttributeString("Calle", calle);
                    if (noExterior.Trim() != "")
                    {
                        _xmlWrite.WriteAttributeString("NumeroExterior", noExterior);
                    }
                    if (noInterior.Trim() != "")
                    {
                        _xmlWrite.WriteAttributeString("NumeroInterior", noInterior);
                    }
                    if (colonia.Trim() != "")
                    {
                        _xmlWrite.WriteAttributeString("Colonia", colonia);
                    }
                    if (localidad.Trim() != "")
                    {
                        _xmlWrite.WriteAttributeString("Localidad", localidad);
                    }
                    if (referencia.Trim() != "")
                    {
                        _xmlWrite.WriteAttributeString("Referencia", referencia);
                    }
                    if (municipio.Trim() != "")
                        _xmlWrite.WriteAttributeString("Municipio", municipio);
                    _xmlWrite.WriteAttributeString("Estado", estado);
                    _xmlWrite.WriteAttributeString("Pais", pais);
                    _xmlWrite.WriteAttributeString("CodigoPostal", codigoPostal);
                    _xmlWrite.WriteEndElement();
                    // Closes Domicilio and then Receptor.
                    _xmlWrite.WriteEndElement();

                    _nodoAnterior = "ComercioExt20_Receptor";
                }
            }
        }
        /// <summary>
        /// Writes cce20:Destinatario with identification attributes and a Domicilio. When
        /// non-empty, NumRegIdTrib must have 6 to 40 characters and Nombre at most 300; both are
        /// checked before the sequence test and fail with code 272. Destinatario can follow the
        /// root, any party node or another Destinatario, so several may be written in a row, each
        /// closed along with its Domicilio.
        /// </summary>
        public void agregarComercioExterior20Destinatario(string numRegIdTrib, string nombre, string calle, string noExterior, string noInterior,
            string colonia, string localidad, string referencia, string municipio, string estado, string pais, string codigoPostal)
        {
            if (_mensajeError != "") // Si ha habido algún error en otro nodo, no continuar averiguando más posibles más errores
                return;

            if(numRegIdTrib != "") {
                if(numRegIdTrib.Length < 6 || numRegIdTrib.Length>40)
                {
                    _codigoError = 272;
                    _mensajeError = "Parámetros incorrectos Nodo cce:Destinatario: El campo NumRegIdTrib debe tener una longitud de entre 6 y 40 caracteres.";
                    return;
                }
            }

            if(nombre != "")
            {
                if(nombre.Length > 300)
                {
                    _codigoError = 272;
                    _mensajeError = "Parámetros incorrectos Nodo cce:Destinatario: El campo Nombre debe tener una longitud de entre 1 y 300 caracteres.";
                    return;
                }
            }

            if (_nodoAnterior != "ComercioExt20" && _nodoAnterior != "ComercioExt20_Emisor" && _nodoAnterior != "ComercioExt20_Receptor" && _nodoAnterior != "ComercioExt20_Propietario" && _nodoAnterior != "ComercioExt20_Destinatario")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo ComercioExt20_Destinatario sólo va debajo del nodo ComercioExt20, ComercioExt20_Emisor, ComercioExt20_Receptor, ComercioExt20_Propietario u otro ComercioExt20_Destinatario.";
            }
            else
            {
                // The optional attributes are written only when non-blank after trimming. A
                // NumRegIdTrib of six spaces passes the length check above but is left out here.
                _xmlWrite.WriteStartElement("cce20:Destinatario");

                if (numRegIdTrib.Trim() != "")
                    _xmlWrite.WriteAttributeString("NumRegIdTrib", numRegIdTrib);
                if (nombre.Trim() != "")
                    _xmlWrite.WriteAttributeString("Nombre", nombre);


                // The address is validated only after the Destinatario element has been opened. On
                // success, Domicilio and Destinatario are both closed below.
                if (calle.Length < 1 || calle.Length > 100) // obligatorio
                {
                    _codigoError = 273;
                    _mensajeError = "Parámetros incorrectos Nodo ComercioExterior:Destinatario:Domicilio: El campo Calle debe tener una longitud de entre 1 y 100 caracteres.";
                }
                else if (estado.Length == 0) // obligatorio
                {
                    _codigoError = 273;
                    _mensajeError = "Parámetros incorrectos Nodo ComercioExterior:Destinatario:Domicilio: El campo Estado no puede ser vacío.";
                }
                else if (pais.Length == 0) // obligatorio
                {
                    _codigoError = 273;
                    _mensajeError = "Parámetros incorrectos Nodo ComercioExterior:Destinatario:Domicilio: El campo Pais no puede ser vacío.";
                }
                else if (codigoPostal.Length == 0) // obligatorio
                {
                    _codigoError = 273;
                    _mensajeError = "Parámetros incorrectos Nodo ComercioExterior:Destinatario:Domicilio: El campo Código Postal no puede ser vacío.";
                }
                else
                {
                    _xmlWrite.WriteStartElement("cce20:Domicilio");

                    _xmlWrite.WriteAttributeString("Calle", calle);
                    if (noExterior.Trim() != "")
                    {
                        _xmlWrite.WriteAttributeString("NumeroExterior", noExterior);
                    }
                    if (noInterior.Trim() != "")
                    {
                        _xmlWrite.WriteAttributeString("NumeroInterior", noInterior);
                    }
                    if (colonia.Trim() != "")
                    {
                        _xmlWrite.WriteAttributeString("Colonia", colonia);
                    }
                    if (localidad.Trim() != "")
                    {
                        _xmlWrite.WriteAttributeString("Localidad", localidad);
                    }
                    if (referencia.Trim() != "")
                    {
                        _xmlWrite.WriteAttributeString("Referencia", referencia);
                    }
                    if (municipio.Trim() != "")
                        _xmlWrite.WriteAttributeString("Municipio", municipio);
                    _xmlWrite.WriteAttributeString("Estado", estado);
                    _xmlWrite.WriteAttributeString("Pais", pais);
                    _xmlWrite.WriteAttributeString("CodigoPostal", codigoPostal);
                    _xmlWrite.WriteEndElement();
                    // The two end calls close Domicilio and then Destinatario, returning the
                    // writer to the ComercioExterior level so another Destinatario or a Mercancia
                    // can follow.
                    _xmlWrite.WriteEndElement();

                    _nodoAnterior = "ComercioExt20_Destinatario";
                }
            }
        }
        /// <summary>
        /// Writes one cce20:Mercancia and wraps the first of a series in a cce20:Mercancias
        /// collection. The Mercancia element is left open so DescripcionesEspecificas can be nested
        /// in it, and the next Mercancia call closes it before opening its own. Field checks run
        /// before the sequence check and all fail with code 274.
        /// </summary>
        public void agregarComercioExterior20Mercancia(string noIdentificacion, string fraccionArancelaria, double cantidadAduana, string unidadAduana, double valorUnitarioAduana, double valorDolares)
        {
            if (_mensajeError != "") // Si ha habido algún error en otro nodo, no continuar averiguando más posibles más errores
                return;

            // The tariff-fraction catalog is loaded and split the same way as the currency
            // catalog. It is consulted only when a non-blank fraccionArancelaria is given, and the
            // raw value must equal an entry.
            string[] valoresCatalogo = CYVEVIK.Properties.Resources.c_FraccionArancelaria.Split(_separadores, StringSplitOptions.RemoveEmptyEntries);

            // noIdentificacion must have 1 to 100 characters, and its value is included in the
            // message so the failing item can be found. ValorDolares is rejected only when it is
            // exactly 0.
            if (noIdentificacion.Length < 1 || noIdentificacion.Length > 100) // obligatorio
            {
                _codigoError = 274;
                _mensajeError = "Parámetros incorrectos Nodo ComercioExterior:Mercancia: El campo Número de identificación " + noIdentificacion + " debe tener una longitud de entre 1 y 100 caracteres.";
            }
            else if (valorDolares == 0) // obligatorio
            {
                _codigoError = 274;
                _mensajeError = "Parámetros incorrectos Nodo ComercioExterior:Mercancia: El campo Valor Dolares no puede ser 0.";
            }
            else if (fraccionArancelaria.Trim() != "" && !valoresCatalogo.Contains(fraccionArancelaria))
            {
                _codigoError = 274;
                _mensajeError = "Parámetros incorrectos Nodo ComercioExterior:Mercancia: El campo Fracción Arancelaria debe existir en el catálogo del SAT.";
            }
            else if (_nodoAnterior != "ComercioExt20" && _nodoAnterior != "ComercioExt20_Emisor" && _nodoAnterior != "ComercioExt20_Receptor" && _nodoAnterior != "ComercioExt20_Destinatario" && _nodoAnterior != "ComercioExt20_Propietario" && _nodoAnterior != "ComercioExt20_Mercancia" && _nodoAnterior != "ComercioExt20_DescripcionesEspecificas")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo ComercioExt20_Mercancia sólo va debajo del nodo ComercioExt20, ComercioExt20_Receptor, ComercioExt20_Destinatario, ComercioExt20_Propietario, ComercioExt20_Mercancia o ComercioExt20_DescripcionesEspecificas.";
            }
            else
            {
                //NodoAnterior es distinto de nodo Mercancia ni de nodo DescripcionesEspecificas
                //     o  si es Emisor, Receptor o Destinatario: escribo las cabeceras de Mercancias
                if ((_nodoAnterior == "ComercioExt20") || (_nodoAnterior == "ComercioExt20_Emisor") || (_nodoAnterior == "ComercioExt20_Receptor")
                    || (_nodoAnterior == "ComercioExt20_Destinatario") || (_nodoAnterior == "ComercioExt20_Propietario"))
                    _xmlWrite.WriteStartElement("cce20:Mercancias"); // nodo de colección
                // After a previous Mercancia or one of its DescripcionesEspecificas, the writer is
                // still inside that open Mercancia, because descriptions are closed when written.
                // One end call closes it, so the new item becomes its sibling inside Mercancias.
                // For example, the sequence root, Mercancia A, description, Mercancia B gives
                // Mercancias containing A (with its description) and then B.
                if ((_nodoAnterior == "ComercioExt20_Mercancia") || (_nodoAnterior == "ComercioExt20_DescripcionesEspecificas"))
                    _xmlWrite.WriteEndElement();

                _xmlWrite.WriteStartElement("cce20:Mercancia"); // objectivo
                _xmlWrite.WriteAttributeString("NoIdentificacion", noIdentificacion);
                if (fraccionArancelaria.Trim() != "")
                    _xmlWrite.WriteAttributeString("FraccionArancelaria", fraccionArancelaria);
                // CantidadAduana and ValorUnitarioAduana are optional and left out when 0.
                // FormatoNumero receives 3 for the quantity and 2 for the money values, including
                // ValorDolares below.
                if (cantidadAduana != 0)
                    _xmlWrite.WriteAttributeString("CantidadAduana", FormatoNumero(cantidadAduana, 3));
                if (unidadAduana.Trim() != "")
                    _xmlWrite.WriteAttributeString("UnidadAduana", unidadAduana);
                if (valorUnitarioAduana != 0)
                    _xmlWrite.WriteAttributeString("ValorUnitarioAduana", FormatoNumero(valorUnitarioAduana, 2));
                _xmlWrite.WriteAttributeString("ValorDolares", FormatoNumero(valorDolares, 2));

                // Leaving Mercancia as the last node lets either another Mercancia or a
                // DescripcionesEspecificas follow.
                _nodoAnterior = "ComercioExt20_Mercancia";
            }

        }
        /// <summary>
        /// Adds a cce20:DescripcionesEspecificas child to the Mercancia left open by the previous
        /// call, and is accepted only right after a Mercancia or another description. Marca is
        /// required with 1 to 35 characters and is checked before the sequence, failing with code
        /// 274; Modelo, SubModelo and NumeroSerie are written only when non-blank. The element is
        /// closed at once, so the enclosing Mercancia stays open for more descriptions or for the
        /// next Mercancia to close.
        /// </summary>
        public void agregarComercioExterior20MercanciaDescripcionesEspeciales(string marca, string modelo, string subModelo, string numeroSerie)
        {
            if (_mensajeError != "") // Si ha habido algún error en otro nodo, no continuar averiguando más posibles más errores
                return;

            if (marca.Length < 1 || marca.Length > 35) // obligatorio
            {
                _codigoError = 274;
                _mensajeError = "Parámetros incorrectos Nodo ComercioExterior:Mercancia:DescripcionesEspecificas: El campo Marca debe tener una longitud de entre 1 y 35 caracteres.";
            }

            else if (_nodoAnterior != "ComercioExt20_Mercancia" && _nodoAnterior != "ComercioExt20_DescripcionesEspecificas")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo ComercioExt20_DescripcionesEspecificas sólo va debajo del nodo ComercioExt20_Mercancia o ComercioExt20_DescripcionesEspecificas";
            }
            else
            {
                _xmlWrite.WriteStartElement("cce20:DescripcionesEspecificas");
                _xmlWrite.WriteAttributeString("Marca", marca);
                if (modelo.Trim() != "")
                    _xmlWrite.WriteAttributeString("Modelo", modelo);
                if (subModelo.Trim() != "")
                    _xmlWrite.WriteAttributeString("SubModelo", subModelo);
                if (numeroSerie.Trim() != "")
                    _xmlWrite.WriteAttributeString("NumeroSerie", numeroSerie);

                _xmlWrite.WriteEndElement();

                _nodoAnterior = "ComercioExt20_DescripcionesEspecificas";
            }
        }

        /// <summary>
        /// Opens the aerolineas:Aerolineas complement root with its TUA amount, using the same
        /// complement-opening steps as the Comercio Exterior root. A TUA of exactly 0 is rejected
        /// with code 218. The root is left open so OtrosCargos can be nested in it.
        /// </summary>
        public void agregarAerolineas(double tua)
        {
            if (_mensajeError != "") // Si ha habido algún error en otro nodo, no continuar averiguando más posibles más errores
                return;

            if (tua == 0)
            {
                _codigoError = 218;
                _mensajeError = "Parámetros incorrectos Nodo Aerolineas: El campo TUA no puede ser 0";
            }
            else
            {
                if (!_agregadoComplemento)                  // No se ha agregado aún ningún complemento
                    CerrarNodosComplemento();               // Cierro todos los nodos anteriores de Complemento

                else                                        // Ya se ha agregado al menos 1 complemento            
                    CerrarNodosComprobante();               // Cierro sólo los nodos del Nodo Comprobante

                if (!_agregadoComplemento)                  // No se ha agregado aún ningún complemento
                { 
                    _xmlWrite.WriteStartElement("cfdi:Complemento");
                    _agregadoComplemento = true;
                }

                // The namespace, schema location and Version 1.0 are written as literal
                // attributes. TUA is formatted with the shared _decimales setting, as are the
                // cargo amounts below.
                _xmlWrite.WriteStartElement("aerolineas:Aerolineas");
                _xmlWrite.WriteAttributeString("xmlns:aerolineas", "http://www.sat.gob.mx/aerolineas");
                _xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/aerolineas http://www.sat.gob.mx/sitio_internet/cfd/aerolineas/aerolineas.xsd");
                _xmlWrite.WriteAttributeString("Version", "1.0");
                _xmlWrite.WriteAttributeString("TUA", FormatoNumero(tua, _decimales));

                // OtrosCargos is accepted only directly after this state.
                _nodoAnterior = "Aerolineas";
            }
        }

        /// <summary>
        /// Opens aerolineas:OtrosCargos inside the open Aerolineas root and leaves it open for the
        /// Cargo entries. Because it is accepted only directly after Aerolineas, at most one
        /// OtrosCargos follows each Aerolineas root. A TotalCargos of 0 sets code 219.
        /// </summary>
        public void agregarOtrosCargos(double totalCargos)
        {
            if (_mensajeError != "") // Si ha habido algún error en otro nodo, no continuar averiguando más posibles más errores
                return;

            if (totalCargos == 0) 
            {
                _codigoError = 219;
                _mensajeError = "Parámetros incorrectos Nodo OtrosCargos: El campo TotalCargos no puede ser 0";
            }

            else if (_nodoAnterior != "Aerolineas")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo Otros cargos sólo va debajo del nodo Aerolineas";
            }
            else
            {
                _xmlWrite.WriteStartElement("aerolineas:OtrosCargos");
                _xmlWrite.WriteAttributeString("TotalCargos", FormatoNumero(totalCargos, _decimales));

                _nodoAnterior = "AerolineasOtrosCargos";
            }
        }

        /// <summary>
        /// Writes a self-closed aerolineas:Cargo inside the open OtrosCargos. Both a non-empty code
        /// and a non-zero Importe are required (code 120). It may follow OtrosCargos or another
        /// Cargo, so any number of charges can be listed.
        /// </summary>
        public void agregarCargo(string codigoCargo, double importe)
        {
            if (_mensajeError != "") // Si ha habido algún error en otro nodo, no continuar averiguando más posibles más errores
                return;

            if (codigoCargo == "")
            {
                _codigoError = 120;
                _mensajeError = "Faltan parámetros en el Nodo Cargo: El campo Codigo Cargo no puede quedar vacío";
            }
            else if (importe == 0)
            {
                _codigoError = 120;
                _mensajeError = "Faltan parámetros en el Nodo Cargo: El campo Importe no puede ser 0";
            }
            else if (_nodoAnterior != "AerolineasOtrosCargos" && _nodoAnterior != "AerolineasCargo")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo Cargo sólo va debajo del nodo Aerolineas:OtrosCargos o de otro nodo Cargo";
            }
            else
            {
                _xmlWrite.WriteStartElement("aerolineas:Cargo");
                _xmlWrite.WriteAttributeString("CodigoCargo", codigoCargo);
                _xmlWrite.WriteAttributeString("Importe", FormatoNumero(importe, _decimales));

                _xmlWrite.WriteEndElement();

                _nodoAnterior = "AerolineasCargo";
            }
        }
        /// <summary>
        /// Opens the notariospublicos:NotariosPublicos complement root, using the same Complemento
        /// handling as the other roots. The version must be the exact string "1.0", otherwise code
        /// 242 is set. The root is left open for the DescInmueble entries.
        /// </summary>
        public void agregarNotariosPublicos(string version)
        {
            if (_mensajeError != "") // Si ha habido algún error en otro nodo, no continuar averiguando más posibles más errores
                return;

            if (version != "1.0")
            {
                _codigoError = 242;
                _mensajeError = "242 Parámetros incorrectos Nodo NotariosPublicos: La versión debe ser 1.0";
            }
            else
            {
                if (!_agregadoComplemento)                  // No se ha agregado aún ningún complemento
                    CerrarNodosComplemento();               // Cierro todos los nodos anteriores de Complemento

                else                                        // Ya se ha agregado al menos 1 complemento            
                    CerrarNodosComprobante();               // Cierro sólo los nodos del Nodo Comprobante

                if (!_agregadoComplemento)                  // No se ha agregado aún ningún complemento
                {
                    _xmlWrite.WriteStartElement("cfdi:Complemento");
                    _agregadoComplemento = true;
                }

                _xmlWrite.WriteStartElement("notariospublicos:NotariosPublicos");
                _xmlWrite.WriteAttributeString("xmlns:notariospublicos", "http://www.sat.gob.mx/notariospublicos");
                _xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/notariospublicos http://www.sat.gob.mx/sitio_internet/cfd/notariospublicos/notariospublicos.xsd");
                _xmlWrite.WriteAttributeString("Version", version);
                
                _nodoAnterior = "NotariosPublicos";
            }
        }

        /// <summary>
        /// Writes one notariospublicos:DescInmueble and opens the DescInmuebles collection for the
        /// first of a series. Checks stop at the first failure, each with code 243: TipoInmueble
        /// must be a whole code from 01 to 05 (so "1" is rejected), Calle, Municipio and Pais must
        /// not be empty, Estado must be an integer from 1 to 32, and CodigoPostal must pass
        /// CPValido. The sequence is checked last.
        /// </summary>
        public void agregarDescInmueble(string tipoInmueble, string calle, string noExterior, string noInterior, string colonia, string localidad, string referencia, string municipio, int estado, string pais, string codigoPostal)
        {
            if (_mensajeError != "") // Si ha habido algún error en otro nodo, no continuar averiguando más posibles más errores
                return;

            string catalogo = "|01|02|03|04|05|";

            if (!catalogo.Contains("|" + tipoInmueble + "|"))
            {
                _codigoError = 243;
                _mensajeError = "Parámetros incorrectos Nodo DescInmueble: El campo Tipo de Inmueble no es válido.";
            }
            else if (calle == "")
            {
                _codigoError = 243;
                _mensajeError = "Parámetros incorrectos Nodo DescInmueble: El campo Calle no puede quedar vacío.";
            }
            else if (municipio == "")
            {
                _codigoError = 243;
                _mensajeError = "Parámetros incorrectos Nodo DescInmueble: El campo Municipio no puede quedar vacío.";
            }
            else if (estado < 1 || estado > 32)
            {
                _codigoError = 243;
                _mensajeError = "Parámetros incorrectos Nodo DescInmueble: El número de Estado no es válido.";
            }
            else if (pais == "")
            {
                _codigoError = 243;
                _mensajeError = "Parámetros incorrectos Nodo DescInmueble: El campo Pais no puede quedar vacío.";
            }
            else if (!CPValido(codigoPostal))
            {
                _codigoError = 243;
                _mensajeError = "Parámetros incorrectos Nodo DescInmueble: El campo Código Postal es incorrecto.";
            }

            else if (_nodoAnterior != "NotariosPublicos" && _nodoAnterior != "DescInmueble")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo DesInmueble sólo va debajo del nodo Notarios Públicos u otro DescInmueble";
            }
            else
            {
                // Only the first inmueble after the root opens DescInmuebles. Later ones arrive
                // with _nodoAnterior set to DescInmueble and go into the collection that is still
                // open, because each DescInmueble is closed right after its attributes.
                if (_nodoAnterior == "NotariosPublicos")
                    _xmlWrite.WriteStartElement("notariospublicos:DescInmuebles");

                // TipoInmueble has passed the catalog check above, so only the codes 01 to 05
                // reach this attribute.
                _xmlWrite.WriteStartElement("notariospublicos:DescInmueble");
                _xmlWrite.WriteAttributeString("TipoInmueble", tipoInmueble.ToString());
                _xmlWrite.WriteAttributeString("Calle", calle);
                if (noExterior.Trim() != "")
                    _xmlWrite.WriteAttributeString("NoExterior", noExterior);
                if (noInterior.Trim() != "")
                    _xmlWrite.WriteAttributeString("NoInterior", noInterior);
                if (colonia.Trim() != "")
                    _xmlWrite.WriteAttributeString("Colonia", colonia);
                if (localidad.Trim() != "")
                    _xmlWrite.WriteAttributeString("Localidad", localidad);
                if (referencia.Trim() != "")
                    _xmlWrite.WriteAttributeString("Referencia", referencia);
                _xmlWrite.WriteAttributeString("Municipio", municipio);
                // The state number is padded to two digits, so 5 is written as "05" and 32 as
                // "32".
                _xmlWrite.WriteAttributeString("Estado", estado.ToString("D2"));
                _xmlWrite.WriteAttributeString("Pais", pais);
                _xmlWrite.WriteAttributeString("CodigoPostal", codigoPostal);

                _xmlWrite.WriteEndElement();

                _nodoAnterior = "DescInmueble";
            }
        }

    }
}
