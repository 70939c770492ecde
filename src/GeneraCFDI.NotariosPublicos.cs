/*
 * Builds the notary, tourist, currency, donee, fiscal-legend and used-vehicle complement nodes of
 * a CFDI XML document, writing them through the shared `_xmlWrite` writer as each method is
 * called. Every method returns at once if `_mensajeError` is already set. Otherwise it validates
 * its arguments, and on failure records a number in `_codigoError` and a text in `_mensajeError`
 * instead of writing anything. The notary methods form a chain checked through `_nodoAnterior`:
 * DatosOperacion, DatosNotario, DatosEnajenante, then one DatosUnEnajenante or several
 * DatosEnajenanteCopSC, then DatosAdquiriente with its own single-or-many children. The
 * `_coproSocConyugalE` flag picks which child kind is allowed. The complement-level methods share
 * `_agregadoComplemento`, so `cfdi:Complemento` is opened only by the first of them. Some elements
 * are left open on the writer so that later calls can nest children inside them.
 */
using System;
using System.Xml.Schema;
using System.Text;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Drawing.Imaging;

using QRCodeLib = Gma.QrCodeNet.Encoding;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;


namespace CYVEVIK
{
    public partial class GeneraCFDI
    {
        public void agregarDatosOperacion(int numInstrumentoNotarial, string fechaInstNotarial,
            double montoOperacion, double subTotal, double iva)
        {
            // Keeping the first error means a later call can neither overwrite `_codigoError` and
            // `_mensajeError` nor add XML after a failed step. Every public method here starts
            // with this same guard.
            if (_mensajeError != "") return;

            // The instrument number must be from 1 to 999999 inclusive; 0 or 1000000 yields code
            // 244, the code this method uses for all its parameter errors.
            if (numInstrumentoNotarial < 1 || numInstrumentoNotarial > 999999)
            {
                _codigoError = 244;
                _mensajeError = "Parámetros incorrectos Nodo DatosOperacion: El campo Número Instrumento Notarial no es válido.";
            }
            else
            {
                DateTime fechaIN;
                // `DateTime.Parse` follows the current culture's date rules. A string it cannot
                // read throws, which is turned into code 244 here.
                try
                {
                   fechaIN  = DateTime.Parse(fechaInstNotarial);
                }
                catch
                {
                    _codigoError = 244;
                    _mensajeError = "Parámetros incorrectos Nodo DatosOperacion: El formato de la Fecha del Instrumento Notarial es incorrecto.";
                    // The return is required because `fechaIN` is unassigned after a failed parse
                    // and is used when writing the attribute below.
                    return;
                }
               


                // Only an exact 0 is rejected, since these are plain double comparisons: negative
                // amounts pass, and `iva` is not checked at all, so a zero IVA is accepted.
                if (montoOperacion == 0)
                {
                    _codigoError = 244;
                    _mensajeError = "Parámetros incorrectos Nodo DatosOperacion: El campo Monto Operación no puede ser 0";
                }
                else if (subTotal == 0)
                {
                    _codigoError = 244;
                    _mensajeError = "Parámetros incorrectos Nodo DatosOperacion: El campo Subtotal no puede ser 0";
                }
                else if (_nodoAnterior != "NotariosPublicos" && _nodoAnterior != "DescInmueble")
                {
                    // Code 512 is used by all the notary methods for calls made in the wrong
                    // order, as opposed to their per-node codes for bad values.
                    _codigoError = 512;
                    _mensajeError = "Error de secuencia: El nodo Datos Notario sólo va debajo del nodo Notarios Públicos ó DescInmueble";
                }
                else
                {
                    // When the previous node was DescInmueble, one open element is ended first so
                    // that DatosOperacion is written after it rather than inside it. After
                    // NotariosPublicos nothing is ended, so DatosOperacion becomes its child.
                    if (_nodoAnterior == "DescInmueble") _xmlWrite.WriteEndElement();

                    _xmlWrite.WriteStartElement("notariospublicos:DatosOperacion");
                    _xmlWrite.WriteAttributeString("NumInstrumentoNotarial", numInstrumentoNotarial.ToString());
                    // The "K" specifier adds offset text only for dates that carry a kind. A plain
                    // "2015-03-07" parses as Unspecified and is written as "2015-03-07", while
                    // input with an offset parses as Local and gains one, for example
                    // "2015-03-07-06:00".
                    _xmlWrite.WriteAttributeString("FechaInstNotarial", fechaIN.ToString("yyyy-MM-ddK"));
                    _xmlWrite.WriteAttributeString("MontoOperacion", FormatoNumero(montoOperacion, _decimales));
                    _xmlWrite.WriteAttributeString("Subtotal", FormatoNumero(subTotal, _decimales));
                    _xmlWrite.WriteAttributeString("IVA", FormatoNumero(iva, _decimales));
                    // DatosOperacion has no children, so it is closed at once; DatosNotario is
                    // written as its sibling.
                    _xmlWrite.WriteEndElement();

                    // `agregarDatosNotario` only proceeds when this value is "DatosOperacion".
                    _nodoAnterior = "DatosOperacion";
                }
            }

        }

        /// <summary>
        /// Checks run in a fixed order (CURP, notary number, state number, sequence) and stop at
        /// the first failure, so only one message is ever reported per call.
        /// </summary>
        public void agregarDatosNotario(string curp, int numNotaria, int entidadFederativa, string adscripcion)
        {
            if (_mensajeError != "") return;

            // The CURP is mandatory here: `curpValida` decides its validity and code 245 is set on
            // rejection.
            if (!curpValida(curp))
            {
                _codigoError = 245;
                _mensajeError = "Parámetros incorrectos Nodo DatosNotario: La CURP no es válida.";
            }
            else if (numNotaria < 1 || numNotaria > 999)
            {
                _codigoError = 245;
                _mensajeError = "Parámetros incorrectos Nodo DatosNotario: El Número de Notaría no es válido.";
            }
            else if (entidadFederativa < 1 || entidadFederativa > 32)
            {
                _codigoError = 245;
                _mensajeError = "Parámetros incorrectos Nodo DatosNotario: El Número de Entidad Federativa no es válido.";
            }
            else if (_nodoAnterior != "DatosOperacion")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo Datos Notario sólo va debajo del nodo Datos Operación";
            }
            else
            {
                _xmlWrite.WriteStartElement("notariospublicos:DatosNotario");
                _xmlWrite.WriteAttributeString("CURP", curp);
                _xmlWrite.WriteAttributeString("NumNotaria", numNotaria.ToString());
                // "D2" pads the entity number to two digits, so 9 is written as "09" and 15 as
                // "15".
                _xmlWrite.WriteAttributeString("EntidadFederativa", entidadFederativa.ToString("D2"));
                // Adscripcion is optional. It is written only when it is non-blank after trimming,
                // but the untrimmed value is what goes into the attribute.
                if (adscripcion.Trim() != "" ) _xmlWrite.WriteAttributeString("Adscripcion", adscripcion);
                _xmlWrite.WriteEndElement();

                _nodoAnterior = "DatosNotario";
            }

        }

        /// <summary>
        /// Accepts only the exact strings "Si" or "No", which are case-sensitive and unaccented, so
        /// "SI" or "Sí" gives code 246. The chosen value is kept in `_coproSocConyugalE` and
        /// decides which seller child method may follow.
        /// </summary>
        public void agregarDatosEnajenante(string coproSocConyugalE)
        {
            if (_mensajeError != "") return;

            if (coproSocConyugalE != "Si" && coproSocConyugalE != "No")
            {
                _codigoError = 246;
                _mensajeError = "Parámetros incorrectos Nodo DatosEnajenante: El campo Sociedad Conyugal debe" +
                    " ser 'Si' o 'No'.";
            }
            else
            {
                // The flag is stored before the sequence check. A sequence failure still sets
                // `_mensajeError`, so the later methods that read this flag stop at their early
                // return.
                if (coproSocConyugalE == "Si") _coproSocConyugalE = true;
                else if (coproSocConyugalE == "No") _coproSocConyugalE = false;

                if (_nodoAnterior != "DatosNotario")
                {
                    _codigoError = 512;
                    _mensajeError = "Error de secuencia: El nodo Datos Enajenante sólo va debajo del nodo Datos Notario";
                }
                else
                {
                    // DatosEnajenante is left open so that the seller entries nest inside it.
                    // `agregarDatosAdquiriente` ends it later.
                    _xmlWrite.WriteStartElement("notariospublicos:DatosEnajenante");
                    _xmlWrite.WriteAttributeString("CoproSocConyugalE", coproSocConyugalE);

                    _nodoAnterior = "DatosEnajenante";
                }
            }

        }

        /// <summary>
        /// Single-seller entry: nombre, apellidoPaterno, a valid RFC and a valid CURP are all
        /// required. Only one can be added, because afterwards `_nodoAnterior` is
        /// "DatosUnEnajenante" and a second call fails the sequence check with 512.
        /// </summary>
        public void agregarDatosUnEnajenante(string nombre, string apellidoPaterno, string apellidoMaterno,
            string rfc, string curp)
        {
            if (_mensajeError != "") return;

            if (nombre == "")
            {
                _codigoError = 247;
                _mensajeError = "Parámetros incorrectos Nodo DatosUnEnajenante: El campo Nombre no puede quedar vacío.";
            }
            else if (apellidoPaterno == "")
            {
                _codigoError = 247;
                _mensajeError = "Parámetros incorrectos Nodo DatosUnEnajenante: El campo Apellido Paterno no puede quedar vacío.";
            }
            else if (rfc == "")
            {
                _codigoError = 247;
                _mensajeError = "Parámetros incorrectos Nodo DatosUnEnajenante: El campo RFC no puede quedar vacío.";
            }
            else if (!rfcValido(rfc))
            {
                _codigoError = 247;
                _mensajeError = "Parámetros incorrectos Nodo DatosUnEnajenante: El RFC tiene un formato no válido.";
            }
            else if (curp == "")
            {
                _codigoError = 247;
                _mensajeError = "Parámetros incorrectos Nodo DatosUnEnajenante: El campo CURP no puede quedar vacío.";
            }
            else
            {
                if (curp != "")
                {
                    // `curpValida` must accept the CURP; otherwise code 247 is set.
                    if (!curpValida(curp))
                    {
                        _codigoError = 247;
                        _mensajeError = "Parámetros incorrectos Nodo DatosUnEnajenante: La CURP no es válida.";
                        // The return is needed because the sequence checks below are not part of
                        // the else-chain above and would otherwise still run.
                        return;
                    }
                }

                // The single-seller node must follow DatosEnajenante directly.
                if (_nodoAnterior != "DatosEnajenante")
                {
                    _codigoError = 512;
                    _mensajeError = "Error de secuencia: El nodo DatosUnEnajenante sólo va debajo del nodo Datos Enajenante";
                }
                else if (_coproSocConyugalE == true)
                {
                    // A flag of true ("Si") means the seller is a co-ownership or conjugal
                    // partnership, so the single-seller node is refused and DatosEnajenanteCopSC
                    // must be used instead.
                    _codigoError = 512;
                    _mensajeError = "Error de secuencia: El nodo DatosUnEnajenante sólo va debajo del nodo Datos Enajenante" +
                        " siempre que el atributo CoproSocConyugalE sea No";
                }
                else
                {
                    _xmlWrite.WriteStartElement("notariospublicos:DatosUnEnajenante");
                    _xmlWrite.WriteAttributeString("Nombre", nombre);
                    // A whitespace-only apellidoPaterno passes the empty-string check above but is
                    // left out here, because the attribute is written only when the trimmed value
                    // is non-empty.
                    if (apellidoPaterno.Trim() != "") _xmlWrite.WriteAttributeString("ApellidoPaterno", apellidoPaterno);
                    if (apellidoMaterno.Trim() != "") _xmlWrite.WriteAttributeString("ApellidoMaterno", apellidoMaterno);
                    _xmlWrite.WriteAttributeString("RFC", rfc);
                    if (curp.Trim() != "") _xmlWrite.WriteAttributeString("CURP", curp);
                    _xmlWrite.WriteEndElement();

                    _nodoAnterior = "DatosUnEnajenante";
                }
            }
        }

        /// <summary>
        /// Co-ownership seller entry. It may be called repeatedly to list several sellers, each
        /// with its own porcentaje. CURP is optional here, unlike in the single-seller method.
        /// </summary>
        public void agregarDatosEnajenanteCopSC(string nombre, string apellidoPaterno, string apellidoMaterno,
            string rfc, string curp, double porcentaje)
        {
            if (_mensajeError != "") return;

            if (nombre == "")
            {
                _codigoError = 248;
                _mensajeError = "Parámetros incorrectos Nodo DatosEnajenanteCopSC: El campo Nombre no puede quedar vacío.";
            }
            else if (!rfcValido(rfc))
            {
                _codigoError = 248;
                _mensajeError = "Parámetros incorrectos Nodo DatosEnajenanteCopSC: El RFC no es válido.";
            }
            else if (porcentaje == 0)
            {
                _codigoError = 248;
                _mensajeError = "Parámetros incorrectos Nodo DatosEnajenanteCopSC: El campo Porcentaje no puede ser 0.";
            }
            else
            {
                // A non-empty CURP must still pass `curpValida`, and the return stops the sequence
                // checks below from running after that error.
                if (curp != "")
                {
                    if (!curpValida(curp))
                    {
                        _codigoError = 248;
                        _mensajeError = "Parámetros incorrectos Nodo DatosEnajenanteCopSC: La CURP no es válida.";
                        return;
                    }
                }

                // "DatosEnajenanteCopSC" is accepted as a predecessor so that the second and later
                // sellers can follow the first.
                if (_nodoAnterior != "DatosEnajenante" && _nodoAnterior != "DatosEnajenanteCopSC")
                {
                    _codigoError = 512;
                    _mensajeError = "Error de secuencia: El nodo DatosUnEnajenante sólo va debajo del nodo Datos Enajenante";
                }
                else if (_coproSocConyugalE == false)
                {
                    // A flag of false ("No") means a single seller, so co-ownership entries are
                    // refused.
                    _codigoError = 512;
                    _mensajeError = "Error de secuencia: El nodo DatosEnajenanteCopSC sólo va debajo del nodo Datos Enajenante" +
                        " siempre que el atributo CoproSocConyugalE sea Sí";
                }
                else 
                {
                    // The plural wrapper DatosEnajenantesCopSC is opened only for the first
                    // seller, when the previous node is DatosEnajenante. Later sellers become its
                    // siblings, for example Enajenante, CopSC A (opens the wrapper and A), CopSC B
                    // (only B), all inside the one wrapper.
                    if (_nodoAnterior == "DatosEnajenante")
                    {
                        _xmlWrite.WriteStartElement("notariospublicos:DatosEnajenantesCopSC");
                        
                    }

                    // Each seller element is closed right away, while the wrapper stays open until
                    // `agregarDatosAdquiriente` closes it.
                    _xmlWrite.WriteStartElement("notariospublicos:DatosEnajenanteCopSC");
                    _xmlWrite.WriteAttributeString("Nombre", nombre);
                    if (apellidoPaterno.Trim() != "") _xmlWrite.WriteAttributeString("ApellidoPaterno", apellidoPaterno);
                    if (apellidoMaterno.Trim() != "") _xmlWrite.WriteAttributeString("ApellidoMaterno", apellidoMaterno);
                    _xmlWrite.WriteAttributeString("RFC", rfc);
                    if (curp.Trim() != "" ) _xmlWrite.WriteAttributeString("CURP", curp);
                    _xmlWrite.WriteAttributeString("Porcentaje", FormatoNumero(porcentaje, _decimales));
                    _xmlWrite.WriteEndElement();

                    _nodoAnterior =  "DatosEnajenanteCopSC";
                }
            }
        }

        /// <summary>
        /// Opens the buyer section. It reuses `_coproSocConyugalE`, so from here on the flag
        /// describes the buyer and no longer the seller.
        /// </summary>
        public void agregarDatosAdquiriente(string coproSocConyugalE)
        {
            if (_mensajeError != "") return;

            if (coproSocConyugalE != "Si" && coproSocConyugalE != "No")
            {
                _codigoError = 249;
                _mensajeError = "Parámetros incorrectos Nodo DatosAdquiriente: El campo Sociedad Conyugal debe" +
                    " ser 'Si' o 'No'.";
            }
            else
            {
                // This overwrites the seller's value. The buyer child methods below read this new
                // value.
                if (coproSocConyugalE == "Si") _coproSocConyugalE = true;
                else if (coproSocConyugalE == "No") _coproSocConyugalE = false;

                if (_nodoAnterior != "DatosUnEnajenante" && _nodoAnterior != "DatosEnajenanteCopSC" )
                {
                    _codigoError = 512;
                    _mensajeError = "Error de secuencia: El nodo Datos Adquiriente sólo va debajo del nodo DatosUnEnajenante o DatosEnajenanteCopSC";
                }
                else
                {
                    // After a single seller, only DatosEnajenante is still open, because
                    // DatosUnEnajenante was closed when it was written, so one end suffices.
                    if (_nodoAnterior == "DatosUnEnajenante")
                    {
                        _xmlWrite.WriteEndElement();
                    }
                    // After co-ownership sellers, two elements are open: the DatosEnajenantesCopSC
                    // wrapper and DatosEnajenante. Both are ended, innermost first, so that
                    // DatosAdquiriente becomes their sibling.
                    if (_nodoAnterior == "DatosEnajenanteCopSC")
                    {
                        _xmlWrite.WriteEndElement();
                        _xmlWrite.WriteEndElement();
                    }

                    // DatosAdquiriente is left open for its buyer entries.
                    _xmlWrite.WriteStartElement("notariospublicos:DatosAdquiriente");
                    _xmlWrite.WriteAttributeString("CoproSocConyugalE", coproSocConyugalE);

                    _nodoAnterior = "DatosAdquiriente";
                }
            }

        }

        /// <summary>
        /// Single-buyer entry. Unlike the seller version, only nombre and a valid RFC are
        /// mandatory, while the surnames and the CURP are optional. A second call fails the
        /// sequence check, because `_nodoAnterior` becomes "DatosUnAdquiriente".
        /// </summary>
        public void agregarDatosUnAdquiriente(string nombre, string apellidoPaterno, string apellidoMaterno,
            string rfc, string curp)
        {
            if (_mensajeError != "") return;

            if (nombre == "")
            {
                _codigoError = 250;
                _mensajeError = "Parámetros incorrectos Nodo DatosUnAdquiriente: El campo Nombre no puede quedar vacío.";
            }
            else if (!rfcValido(rfc))
            {
                _codigoError = 250;
                _mensajeError = "Parámetros incorrectos Nodo DatosUnAdquiriente: El RFC tiene un formato no válido.";
            }
            else
            {
                if (curp != "")
                {
                    if (!curpValida(curp))
                    {
                        _codigoError = 250;
                        _mensajeError = "Parámetros incorrectos Nodo DatosUnAdquiriente: La CURP no es válida.";
                        // The return stops the sequence checks from running after a CURP error.
                        return;
                    }
                }

                if (_nodoAnterior != "DatosAdquiriente")
                {
                    _codigoError = 512;
                    _mensajeError = "Error de secuencia: El nodo DatosUnAdquiriente sólo va debajo del nodo Datos Adquiriente";
                }
                else if (_coproSocConyugalE == true)
                {
                    _codigoError = 512;
                    _mensajeError = "Error de secuencia: El nodo DatosUnAdquiriente sólo va debajo del nodo Datos Adquiriente" +
                        " siempre que el atributo CoproSocConyugalE sea No";
                }
                else
                {
                    _xmlWrite.WriteStartElement("notariospublicos:DatosUnAdquiriente");
                    _xmlWrite.WriteAttributeString("Nombre", nombre);
                    if (apellidoPaterno.Trim() != "") _xmlWrite.WriteAttributeString("ApellidoPaterno", apellidoPaterno);
                    if (apellidoMaterno.Trim() != "") _xmlWrite.WriteAttributeString("ApellidoMaterno", apellidoMaterno);
                    _xmlWrite.WriteAttributeString("RFC", rfc);
                    if (curp.Trim() != "" ) _xmlWrite.WriteAttributeString("CURP", curp);
                    _xmlWrite.WriteEndElement();

                    _nodoAnterior = "DatosUnAdquiriente";
                }
            }
        }

        /// <summary>
        /// Co-ownership buyer entry, which can repeat the same way as the seller version. The first
        /// call opens the DatosAdquirientesCopSC wrapper and leaves it open, and each buyer element
        /// is closed after its attributes.
        /// </summary>
        public void agregarDatosAdquirienteCopSC(string nombre, string apellidoPaterno, string apellidoMaterno,
            string rfc, string curp, double porcentaje)
        {
            if (_mensajeError != "") return;

            if (nombre == "")
            {
                _codigoError = 251;
                _mensajeError = "Parámetros incorrectos Nodo DatosAdquirienteCopSC: El campo Nombre no puede quedar vacío.";
            }
            else if (!rfcValido(rfc))
            {
                _codigoError = 251;
                _mensajeError = "Parámetros incorrectos Nodo DatosAdquirienteCopSC: El RFC no es válido.";
            }
            else if (porcentaje == 0)
            {
                _codigoError = 251;
                _mensajeError = "Parámetros incorrectos Nodo DatosAdquirienteCopSC: El campo Porcentaje no puede ser 0.";
            }
            else
            {
                if (curp != "")
                {
                    if (!curpValida(curp))
                    {
                        _codigoError = 251;
                        _mensajeError = "Parámetros incorrectos Nodo DatosAdquirienteCopSC: La CURP no es válida.";
                        return;
                    }
                }

                // "DatosAdquirienteCopSC" is accepted as a predecessor so that several buyers can
                // be listed one after another.
                if (_nodoAnterior != "DatosAdquiriente" && _nodoAnterior != "DatosAdquirienteCopSC")
                {
                    _codigoError = 512;
                    _mensajeError = "Error de secuencia: El nodo DatosAdquirienteCopSC sólo va debajo del nodo Datos Adquiriente o de otro DatosAdquirienteCopSC";
                }
                else if (_coproSocConyugalE == false)
                {
                    _codigoError = 512;
                    _mensajeError = "Error de secuencia: El nodo DatosAdquirienteCopSC sólo va debajo del nodo Datos Adquiriente" +
                        " siempre que el atributo CoproSocConyugalE sea Sí";
                }
                else
                {
                    // The wrapper is opened only when coming straight from DatosAdquiriente, so it
                    // is created once for the whole list of buyers.
                    if (_nodoAnterior == "DatosAdquiriente")
                    {
                        _xmlWrite.WriteStartElement("notariospublicos:DatosAdquirientesCopSC");
                    }

                    _xmlWrite.WriteStartElement("notariospublicos:DatosAdquirienteCopSC");
                    _xmlWrite.WriteAttributeString("Nombre", nombre);
                    if (apellidoPaterno.Trim() != "") _xmlWrite.WriteAttributeString("ApellidoPaterno", apellidoPaterno);
                    if (apellidoMaterno.Trim() != "") _xmlWrite.WriteAttributeString("ApellidoMaterno", apellidoMaterno);
                    _xmlWrite.WriteAttributeString("RFC", rfc);
                    if (curp.Trim() != "") _xmlWrite.WriteAttributeString("CURP", curp);
                    _xmlWrite.WriteAttributeString("Porcentaje", FormatoNumero(porcentaje, _decimales));
                    _xmlWrite.WriteEndElement();

                    _nodoAnterior = "DatosAdquirienteCopSC";
                }
            }

        }

        /// <summary>
        /// Starts the foreign tourist or passenger complement. The version must be exactly "1.0",
        /// the date must parse, and tipoTransito must be "Arribo" or "Salida". The element is left
        /// open so that `agregarDatosTransito` can write its child inside it.
        /// </summary>
        public void agregarTurista(string version, string fechaTransito, string tipoTransito)
        {
            if (_mensajeError != "") return;

            if (version != "1.0")
            {
                _codigoError = 221;
                _mensajeError = "Parámetros incorrectos Nodo TuristaPasajeroExtranjero: La versión debe ser 1.0";
            }
            else
            {

                try
                {
                    // This parse only validates the date and its result is discarded. The string
                    // is parsed again when the attribute is written.
                    DateTime.Parse(fechaTransito);

                }
                catch
                {
                    _codigoError = 221;
                    _mensajeError = "Parámetros incorrectos Nodo TuristaPasajeroExtranjero: El formato de la fecha es incorrecto";
                    return;
                }

                if (tipoTransito != "Arribo" && tipoTransito != "Salida")
                {
                    _codigoError = 221;
                    _mensajeError = "Parámetros incorrectos Nodo TuristaPasajeroExtranjero: El campo Tipo Tránsito debe ser 'Arribo' o 'Salida')";
                }
                else
                {

                    // Which closing helper runs depends on whether `cfdi:Complemento` has already
                    // been opened by an earlier complement method. The same pair of calls appears
                    // in every complement method of this file.
                    if (!_agregadoComplemento) CerrarNodosComplemento();
                    else CerrarNodosComprobante();

                    // `cfdi:Complemento` is opened only once and `_agregadoComplemento` records
                    // it, so each later complement is written as a sibling inside the same
                    // container.
                    if (!_agregadoComplemento)
                    {
                        _xmlWrite.WriteStartElement("cfdi:Complemento");
                        _agregadoComplemento = true;
                    }

                    _xmlWrite.WriteStartElement("tpe:TuristaPasajeroExtranjero");
                    // The tpe namespace and its schema location are written as plain attributes on
                    // the complement element itself.
                    _xmlWrite.WriteAttributeString("xmlns:tpe", "http://www.sat.gob.mx/TuristaPasajeroExtranjero");
                    _xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/TuristaPasajeroExtranjero http://www.sat.gob.mx/sitio_internet/cfd/TuristaPasajeroExtranjero/TuristaPasajeroExtranjero.xsd");
                    _xmlWrite.WriteAttributeString("version", version);
                    // The "s" format gives the sortable form with seconds, so "2015-03-07 14:30"
                    // is written as "2015-03-07T14:30:00".
                    _xmlWrite.WriteAttributeString("fechadeTransito", DateTime.Parse(fechaTransito).ToString("s"));
                    _xmlWrite.WriteAttributeString("tipoTransito", tipoTransito);

                    // `agregarDatosTransito` writes nothing unless this flag is set.
                    _agregadoTurista = true;
                    _nodoAnterior = "Turista";
                }
            }
        }

        /// <summary>
        /// Writes the one transit-details child of the tourist complement. If no tourist node
        /// exists, or the details were already written, it returns without setting any error.
        /// Unlike the notary methods, it does not check `_nodoAnterior`.
        /// </summary>
        public void agregarDatosTransito(string via, string tipoId, string numeroId, string nacionalidad,
            string empresaTransporte, string idTransporte)
        {
            if (_mensajeError != "") return;

            if (!_agregadoTurista) return;

            if (_agregadoDatosTransito) return;

            // The route must match one of three exact strings, including their accents, so "Aerea"
            // without the accent gives code 222.
            if (via != "Aérea" && via != "Marítima" && via != "Terrestre")
            {
                _codigoError = 222;
                _mensajeError = "Parámetros incorrectos Nodo datosTransito: El campo Vía ndebe ser: 'Aérea', 'Marítima' o 'Terrestre'. ";
            }
            else if (tipoId == "")
            {
                _codigoError = 222;
                _mensajeError = "Parámetros incorrectos Nodo datosTransito: El campo Tipo Id no puede quedar vacío.";
            }
            else if (numeroId == "")
            {
                _codigoError = 222;
                _mensajeError = "Parámetros incorrectos Nodo datosTransito: El campo Numero Id no puede quedar vacío.";
            }
            else if (nacionalidad == "")
            {
                _codigoError = 222;
                _mensajeError = "Parámetros incorrectos Nodo datosTransito: El campo Nacionalidad no puede quedar vacío.";
            }
            else if (empresaTransporte == "")
            {
                _codigoError = 222;
                _mensajeError = "Parámetros incorrectos Nodo datosTransito: El campo Empresa Transporte no puede quedar vacío.";
            }
            else
            {
                // This element lands inside the TuristaPasajeroExtranjero element left open by
                // `agregarTurista`.
                _xmlWrite.WriteStartElement("tpe:datosTransito");
                _xmlWrite.WriteAttributeString("Via", via);
                _xmlWrite.WriteAttributeString("TipoId", tipoId);
                _xmlWrite.WriteAttributeString("NumeroId", numeroId);
                _xmlWrite.WriteAttributeString("Nacionalidad", nacionalidad);
                _xmlWrite.WriteAttributeString("EmpresaTransporte", empresaTransporte);
                // IdTransporte is the only optional field. It is written only when non-blank after
                // trimming.
                if (idTransporte.Trim() != "" ) _xmlWrite.WriteAttributeString("IdTransporte", idTransporte);
                _xmlWrite.WriteEndElement();

                // Setting this flag makes every further call a no-op.
                _agregadoDatosTransito = true;
                _nodoAnterior = "DatosTransito";
            }
        }

        /// <summary>
        /// Currency-exchange complement: the version must be "1.0", and the operation must be the
        /// lowercase "compra" or "venta". "Compra" is rejected with code 223. The element has no
        /// children and is closed at once.
        /// </summary>
        public void agregarDivisas (string version, string tipoOperacion)
        {
            if (_mensajeError != "") return;

            if (version != "1.0")
            {
                _codigoError = 223;
                _mensajeError = "Parámetros incorrectos Nodo Divisas: La versión debe ser 1.0.";
            }
            else if (tipoOperacion != "compra" && tipoOperacion != "venta")
            {
                _codigoError = 223;
                _mensajeError = "Parámetros incorrectos Nodo Divisas: El campo Tipo Operación debe ser 'compra' o 'venta'.";
            }
            else
            {
                if (!_agregadoComplemento) CerrarNodosComplemento();
                else CerrarNodosComprobante();

                if (!_agregadoComplemento)
                {
                    _xmlWrite.WriteStartElement("cfdi:Complemento");
                    _agregadoComplemento = true;
                }

                _xmlWrite.WriteStartElement("divisas:Divisas");
                _xmlWrite.WriteAttributeString("xmlns:divisas", "http://www.sat.gob.mx/divisas");
                _xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/divisas http://www.sat.gob.mx/sitio_internet/cfd/divisas/divisas.xsd");
                _xmlWrite.WriteAttributeString("version", version);
                _xmlWrite.WriteAttributeString("tipoOperacion", tipoOperacion);
                _xmlWrite.WriteEndElement();
                _nodoAnterior = "Divisas";
            }

        }

        /// <summary>
        /// Donee complement. The version must be exactly "1.1" and noAutorizacion non-empty, while
        /// the date must parse. The leyenda argument is written as given, with no check of its
        /// content.
        /// </summary>
        public void agregarDonatarias(string version, string noAutorizacion, string fechaAutorizacion, string leyenda)
        {
            if (_mensajeError != "") return;

            if (version != "1.1")
            {
                _codigoError =227;
                _mensajeError = "Parámetros incorrectos Nodo Donatarias: La versión debe ser 1.1";
            }
            else if (noAutorizacion == "")
            {
                _codigoError = 227;
                _mensajeError = "Parámetros incorrectos Nodo Donatarias: El campo Numero de Autorización no puede quedar vacío.";
            }
            else
            {
                try
                {
                    // This parse is for validation only. The date is parsed again when the
                    // attribute is written.
                    DateTime.Parse(fechaAutorizacion);

                }
                catch
                {
                    _codigoError = 227;
                    _mensajeError = "Parámetros incorrectos Nodo Donatarias: El formato de la fecha es incorrecto";
                    return;
                }

                if (version == "1.0") leyenda = "Este comprobante ampara un donativo, el cual será destinado por la donataria a los fines propios de su objeto social. En el caso de que los bienes donados hayan sido deducidos previamente para los efectos del impuesto sobre la renta, este donativo no es deducible. La reproducción no autorizada de este comprobante constituye un delito en los términos de las disposiciones fiscales.";

                if (!_agregadoComplemento) CerrarNodosComplemento();
                else CerrarNodosComprobante();

                if (!_agregadoComplemento)
                {
                    _xmlWrite.WriteStartElement("cfdi:Complemento");
                    _agregadoComplemento = true;
                }

                _xmlWrite.WriteStartElement("donat:Donatarias");
                _xmlWrite.WriteAttributeString("xmlns:donat", "http://www.sat.gob.mx/donat");
                _xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/donat http://www.sat.gob.mx/sitio_internet/cfd/donat/donat.xsd");
                _xmlWrite.WriteAttributeString("version", version);
                _xmlWrite.WriteAttributeString("noAutorizacion", noAutorizacion);
                // The date is reduced to its day part, so input "2015-03-07T10:00:00" is written
                // as "2015-03-07".
                _xmlWrite.WriteAttributeString("fechaAutorizacion", DateTime.Parse(fechaAutorizacion).ToString("yyyy-MM-dd"));
                _xmlWrite.WriteAttributeString("leyenda", leyenda);

                // The Donatarias element has no children and is closed here, leaving
                // `cfdi:Complemento` open.
                _xmlWrite.WriteEndElement();

                _nodoAnterior = "Donatarias";
            }

        }

        /// <summary>
        /// Opens the fiscal-legends complement with version "1.0" and leaves it open so that
        /// `agregarLeyenda` can add one or more Leyenda children.
        /// </summary>
        public void agregarLeyendasFiscales(string version)
        {
            if (_mensajeError != "") return;

            if (version != "1.0")
            {
                _codigoError = 228;
                _mensajeError = "Parámetros incorrectos Nodo LeyendasFiscales: La versión debe ser 1.0";
            }
            else
            {
                if (!_agregadoComplemento) CerrarNodosComplemento();
                else CerrarNodosComprobante();

                if (!_agregadoComplemento)
                {
                    _xmlWrite.WriteStartElement("cfdi:Complemento");
                    _agregadoComplemento = true;
                }

                _xmlWrite.WriteStartElement("leyendasFisc:LeyendasFiscales");
                _xmlWrite.WriteAttributeString("xmlns:leyendasFisc", "http://www.sat.gob.mx/leyendasFiscales");
                _xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/leyendasFiscales http://www.sat.gob.mx/sitio_internet/cfd/leyendasFiscales/leyendasFisc.xsd");
                _xmlWrite.WriteAttributeString("version", version);


                // `agregarLeyenda` writes nothing unless this flag is set.
                _agregadoLeyendasFiscales = true;
                _nodoAnterior = "LeyendasFiscales";
            }
        }

        /// <summary>
        /// Adds one legend inside the open LeyendasFiscales element. It returns without any error
        /// if LeyendasFiscales was never added. Unlike the notary methods, it reports a sequence
        /// error with 229, its own parameter code, not 512.
        /// </summary>
        public void agregarLeyenda(string disposicionFiscal, string norma, string textoLeyenda)
        {
            if (_mensajeError != "") return;

            if (!_agregadoLeyendasFiscales) return;

            if (textoLeyenda == "")
            {
                _codigoError = 229;
                _mensajeError = "Parámetros incorrectos Nodo Leyenda: El campo Texto Leyenda no puede quedar vacío.";
            }
            else if (_nodoAnterior != "LeyendasFiscales" && _nodoAnterior != "LeyendaFiscal")
            {
                _codigoError = 229;
                _mensajeError = "Error de secuencia. El nodo Leyenda sólo puede ir debajo del nodo LeyendasFiscales o de otro nodo Leyenda";
            }
            else
            {
                _xmlWrite.WriteStartElement("leyendasFisc:Leyenda");
                // disposicionFiscal and norma are optional and written only when non-blank after
                // trimming. textoLeyenda is always written.
                if (disposicionFiscal.Trim() != "") _xmlWrite.WriteAttributeString("disposicionFiscal", disposicionFiscal);
                if (norma.Trim() != "") _xmlWrite.WriteAttributeString("norma", norma);
                _xmlWrite.WriteAttributeString("textoLeyenda", textoLeyenda);
                _xmlWrite.WriteEndElement();

                _agregadoLeyenda = true;
                _nodoAnterior = "LeyendaFiscal";
            }
        }

        /// <summary>
        /// Used-vehicle complement, written at most once: after `_agregadoVehiculoUsado` is set,
        /// further calls return silently. Amounts and valor must not be exactly 0, and
        /// claveVehicular, marca, tipo and modelo must not be empty.
        /// </summary>
        public void agregarVehiculoUsados(string version, double montoAdquisicion, double montoEnajenacion, string claveVehicular,
            string marca, string tipo, string modelo, string numeroMotor, string numeroSerie, string niv, double valor,
              string  aduanaNumero, string aduanaFecha, string aduana)
        {
            if (_mensajeError != "") return;

            if (_agregadoVehiculoUsado) return;

            if (version != "1.0")
            {
                _codigoError = 241;
                _mensajeError = "Parámetros incorrectos Nodo VehiculoUsado: La versión debe ser 1.0";
            }
            else if (montoAdquisicion == 0)
            {
                _codigoError = 241;
                _mensajeError = "Parámetros incorrectos Nodo VehiculoUsado: El campo Monto de Adquisición no puede ser 0";
            }
            else if (montoEnajenacion == 0)
            {
                _codigoError = 241;
                _mensajeError = "Parámetros incorrectos Nodo VehiculoUsado: El campo Monto de Enajenación no puede ser 0";
            }
            else if (claveVehicular == "")
            {
                _codigoError = 241;
                _mensajeError = "Parámetros incorrectos Nodo VehiculoUsado: El campo Clave Vehicular no puede quedar vacío.";
            }
            else if (marca == "")
            {
                _codigoError = 241;
                _mensajeError = "Parámetros incorrectos Nodo VehiculoUsado: El campo Marca no puede quedar vacío.";
            }
            else if (tipo == "")
            {
                _codigoError = 241;
                _mensajeError = "Parámetros incorrectos Nodo VehiculoUsado: El campo Tipo no puede quedar vacío.";
            }
            else if (modelo == "")
            {
                _codigoError = 241;
                _mensajeError = "Parámetros incorrectos Nodo VehiculoUsado: El campo Modelo no puede quedar vacío.";
            }
            else if (valor == 0)
            {
                _codigoError = 241;
                _mensajeError = "Parámetros incorrectos Nodo VehiculoUsado: El campo Valor no puede ser 0.";
            }
            else
            {
                // The customs data is all-or-nothing. If either aduanaNumero or aduanaFecha is
                // given, both are required and the date must parse. For example, aduanaNumero
                // "123" with an empty aduanaFecha gives code 241. An aduana name given alone is
                // ignored.
                if (aduanaNumero != "" || aduanaFecha != "")
                {
                    if (aduanaNumero == "")
                    {
                        _codigoError = 241;
                        _mensajeError = "Parámetros incorrectos Nodo VehiculoUsado:Aduana: El campo Numero de Aduana no puede ser nulo.";
                        return;
                    }

                    if (aduanaFecha == "")
                    {
                        _codigoError = 241;
                        _mensajeError = "Parámetros incorrectos Nodo VehiculoUsado:Aduana: El campo Fecha de Aduana no puede ser nulo.";
                        return;
                    }

                    DateTime fechaAduana;

                    try
                    {
                        // `Convert.ToDateTime` follows the current culture and throws on bad text,
                        // which becomes code 241. The parsed value is not kept, and the string is
                        // converted again when it is written.
                        fechaAduana = Convert.ToDateTime(aduanaFecha);
                    }
                    catch
                    {
                        _codigoError = 241;
                        _mensajeError = "Parámetros incorrectos Nodo VehiculoUsado:Aduana: El campo Fecha de Aduana tiene un formato incorrecto.";
                        return;
                    }
                }

                if (!_agregadoComplemento) CerrarNodosComplemento();
                else CerrarNodosComprobante();

                if (!_agregadoComplemento)
                {
                    _xmlWrite.WriteStartElement("cfdi:Complemento");
                    _agregadoComplemento = true;
                }

                _xmlWrite.WriteStartElement("vehiculousado:VehiculoUsado");
                _xmlWrite.WriteAttributeString("xmlns:vehiculousado", "http://www.sat.gob.mx/vehiculousado");
                _xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/vehiculousado http://www.sat.gob.mx/sitio_internet/cfd/vehiculousado/vehiculousado.xsd ");
                // The version attribute is written as "Version" with a capital V, while the other
                // attributes of this element are written in lowercase, apart from NIV.
                _xmlWrite.WriteAttributeString("Version", version);
                _xmlWrite.WriteAttributeString("montoAdquisicion", FormatoNumero(montoAdquisicion, _decimales));
                _xmlWrite.WriteAttributeString("montoEnajenacion", FormatoNumero(montoEnajenacion, _decimales));
                _xmlWrite.WriteAttributeString("claveVehicular", claveVehicular);
                _xmlWrite.WriteAttributeString("marca", marca);
                _xmlWrite.WriteAttributeString("tipo", tipo);
                _xmlWrite.WriteAttributeString("modelo", modelo);
                // numeroMotor, numeroSerie and niv are optional. Each is written only when
                // non-blank after trimming.
                if (numeroMotor.Trim() != "") _xmlWrite.WriteAttributeString("numeroMotor", numeroMotor);
                if (numeroSerie.Trim() != "") _xmlWrite.WriteAttributeString("numeroSerie", numeroSerie);
                if (niv.Trim() != "") _xmlWrite.WriteAttributeString("NIV", niv);
                _xmlWrite.WriteAttributeString("valor", FormatoNumero(valor, _decimales));
                // This repeats the condition validated above, so InformacionAduanera is written
                // only with both fields, as a child nested inside VehiculoUsado.
                if (aduanaNumero != "" && aduanaFecha != "")
                {
                    _xmlWrite.WriteStartElement("vehiculousado:InformacionAduanera");
                    _xmlWrite.WriteAttributeString("numero", aduanaNumero);
                    _xmlWrite.WriteAttributeString("fecha", Convert.ToDateTime(aduanaFecha).ToString("yyyy-MM-dd"));
                    // Here only an exact empty string omits the aduana name, so a whitespace-only
                    // name is still written.
                    if (aduana != "") _xmlWrite.WriteAttributeString("aduana", aduana);
                    _xmlWrite.WriteEndElement();
                }


                // This closes VehiculoUsado, leaving `cfdi:Complemento` open for any further
                // complements.
                _xmlWrite.WriteEndElement();

                // Setting the flag turns any later call to this method into a silent no-op.
                _agregadoVehiculoUsado = true;

            }

        }
    }
}
