/*
 * Wraps an X.509 certificate for COM callers. It loads the certificate from a file path, raw bytes
 * or a Base64 string, and cargarPropiedades then caches text fields (subject, issuer, dates, RFC,
 * serial, key XML) that the read-only properties return. A key object given to cargarLlavePrivada
 * stays attached only if its modulus equals the one captured while parsing the public key. PFX
 * export and the signing methods depend on that attached key. Most failures are recorded as a
 * message and a numeric code in shared fields, and the method returns early with null, false or
 * "", so callers must read those fields. Chain verification builds an X509Chain against one of two
 * embedded certificate sets, chosen by a flag.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using System.IO;
using System.Runtime.InteropServices;

namespace CYVEVIK.DalviNia
{
    /// <summary>
    /// Exposed to COM with a dual interface. Callers load a certificate first, may then attach a
    /// key, and check CodigoDeError after each call, because null, false or "" are the only other
    /// signs of failure.
    /// </summary>
    [ComVisible(true)]
    [ProgId("DalviNia.Certificado.1.0")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class Certificado
    {
        #region "Atributos"

        /// <summary>
        /// Last error text. No method resets it on success, so it describes the most recent
        /// failure, not the most recent call.
        /// </summary>
        private string _mensajeError;
        /// <summary>
        /// Last error code. Most codes group by hundreds: 1xx for missing input or state, 2xx for
        /// bad paths, 3xx for invalid certificate, key or chain data, and 5xx for exceptions caught
        /// during export, signing, loading for verification or reading properties.
        /// </summary>
        private int _codigoError;

        /// <summary>
        /// Key object from cargarLlavePrivada, left set only when both of that method's checks
        /// pass. sellarArchivoXML and exportarPfx test this field for null, while
        /// sellarCadenaCodificacion tests the certificate's PrivateKey instead.
        /// </summary>
        private LlavePrivada _llave;
        /// <summary>
        /// Loaded certificate, null until a load succeeds. Most public methods return early with
        /// code 101 while it is null.
        /// </summary>
        private X509Certificate2 _certificadoX509;
        
        /// <summary>
        /// "FIEL" or "SELLO" after a load, decided by the same Subject test as _esFiel.
        /// </summary>
        private string _tipoCertificado;
        private string _version;
        private int _longitudClave;
        /// <summary>
        /// Public-key modulus bytes decoded as a UTF-8 string by certToXML. It is used only as an
        /// opaque value compared with the key object's Modulus in cargarLlavePrivada. If parsing
        /// stops before the modulus is read, it keeps its earlier value ("" on a fresh instance).
        /// </summary>
        private string _modulo;
        /// <summary>
        /// RSA public key as XML (modulus and exponent only) from certToXML, or null when that
        /// parse fails. exportarXml returns it unchanged.
        /// </summary>
        private string _strXML;
        /// <summary>
        /// True when the certificate Subject contains no "OU=" text anywhere.
        /// </summary>
        private bool _esFiel;

        private string _emisor;
        private string _asunto;
        /// <summary>
        /// Dates are stored in the "s" sortable pattern, yyyy-MM-ddTHH:mm:ss, without an offset.
        /// </summary>
        private string _validoDesde;
        private string _validoHasta;
        /// <summary>
        /// Serial number after serialHexAAscii has turned each pair of hex digits into one
        /// character.
        /// </summary>
        private string _noSerie;
        private string _rfc;
        /// <summary>
        /// Text of the OID.2.5.4.41 attribute of Subject, or of its CN when that attribute is
        /// absent.
        /// </summary>
        private string _razonSocial;
        /// <summary>
        /// Issuer's O attribute, or its CN when no " O=" is present.
        /// </summary>
        private string _autoridadEmisora;

        #endregion

        #region "Propiedades"
        public string MensajeDeError
        {
            get { return _mensajeError; }
        }

        public int CodigoDeError
        {
            get { return _codigoError; }
        }

        private LlavePrivada LlavePrivada
        {
            get { return _llave; }
        }

        /// <summary>
        /// Returns the instance's own X509Certificate2 object, not a copy, so a caller that changes
        /// it (for example its PrivateKey) changes what this class signs and exports with.
        /// </summary>
        public X509Certificate2 CertificadoOriginal
        {
            get { return _certificadoX509; }
        }

        /// <summary>
        /// 0 until a certificate loads, then the public key size in bits, for example 2048.
        /// </summary>
        public int LongitudDeClavePublica
        {
            get { return _longitudClave; }
        }

        public string TipoCertificado
        {
            get { return _tipoCertificado; }
        }

        public string Version
        {
            get { return _version; }
        }

        private string Modulus
        {
            get { return _modulo; }
        }

        public bool EsFiel
        {
            get { return _esFiel; }
        }

        public string CadenaEmisor
        {
            get { return _emisor; }
        }

        public string CadenaAsunto
        {
            get { return _asunto; }
        }

        public string ValidoDesde
        {
            get { return _validoDesde; }
        }

        public string ValidoHasta
        {
            get { return _validoHasta; }
        }

        public string NoSerie
        {
            get { return _noSerie; }
        }

        public string RFC
        {
            get { return _rfc; }
        }

        public string RazonSocial
        {
            get { return _razonSocial; }
        }

        public string AutoridadEmisora
        {
            get { return _autoridadEmisora; }
        }

        #endregion

        #region "Métodos"

        //Inicializar todas las variables de la clase
        private void inicializar()
		{
			// Sets every public string property's backing field to "" so they return "" rather
			// than null before a load. _strXML, _longitudClave, _llave and _certificadoX509 keep
			// their default null or zero.
			_mensajeError = "";
			_codigoError = 0;
			_tipoCertificado = "";
			_modulo = "";
			_validoDesde = "";
            _version = "";

            _emisor = "";
            _asunto = "";
            _validoDesde = "";
            _validoHasta = "";
            _noSerie = "";
            _rfc = "";
            _razonSocial = "";
            _autoridadEmisora = "";
            _esFiel = false;
		}
		//Constructor de la clase sin funcionalidad
		public Certificado()
		{
			// Empty instance. A certificate must be loaded with one of the cargarCertificado
			// methods before the other methods do any work.
			inicializar();
		}
		//Constructor de la clase a partir de la ruta de un archivo de certificado X509V3
		public Certificado(string rutaCertificado)
		{
			// Load failures from the path are recorded in the error fields, not thrown, so
			// CodigoDeError must be checked after constructing.
			inicializar();
			cargarCertificado(rutaCertificado);
		}
		
        //Destructor de la clase
		~Certificado()
		{
			_certificadoX509 = null;
			_llave = null;
			GC.Collect();
		}

        //Método para cargar un certificado X509 versión 3 a actual instacia de la clase
        public void cargarCertificado(String ruta_certificado)
        {
            // Only the empty string is rejected here. A null path reaches File.Exists, which
            // returns false, and ends as code 211.
            if (ruta_certificado == "")
            {
                _mensajeError = "La ruta del certificado no puede ser vacía.";
                _codigoError = 111;
                return;
            }

            if (File.Exists(ruta_certificado))
            {
                // getFilecert tries the file as-is first and falls back to stripping PEM markers
                // and decoding Base64. Null means neither form could be parsed.
                _certificadoX509 = getFilecert(ruta_certificado);

                if (_certificadoX509 == null)
                {
                    _mensajeError = "Archivo de certificado X509 no válido.";
                    _codigoError = 311;
                    return;
                }
            }
            else
            {
                _mensajeError = "Ruta de archivo de certificado inválida o no existe.";
                _codigoError = 211;
                return;
            }

            // Properties are cached only after a successful load. A _llave from an earlier
            // cargarLlavePrivada is not cleared by loading a new certificate.
            cargarPropiedades();
        }
		
		/// <summary>
		/// Loads from raw bytes. Any exception, including one for null or empty input, becomes code
		/// 312 and leaves the previously loaded certificate and cached properties in place.
		/// </summary>
		public void cargarCertificado(byte[] byte_certificado)
		{
			try
			{
                _certificadoX509 = new X509Certificate2(byte_certificado);
			}
			catch (Exception e)
			{
				_mensajeError = "Buffer del certificado incorrecto. " + e.Message;
				_codigoError = 312;
				return;
			}
			
			cargarPropiedades();
		}	
		
		/// <summary>
		/// Only "" is checked up front. Null, bad Base64 and unparsable certificate bytes all fail
		/// inside the try block and end as code 313, with the previous certificate kept.
		/// </summary>
		public void cargarCertificadoDeB64(string certificado_b64)
		{

            if (certificado_b64 == "")
            {
                _mensajeError = "La cadena del certificado en base 64 no puede ser vacía.";
                _codigoError = 112;
                return ;
            }
			
			try
			{
                byte[] bytes_certificado = Convert.FromBase64String(certificado_b64);
                _certificadoX509 = new X509Certificate2(bytes_certificado);
			}
			catch (Exception e)
			{
				_mensajeError = "Certificado en formato base 64 no válido. " + e.Message;
				_codigoError = 313;
				return;
			}
			
			cargarPropiedades();
		}
		
		//Método para cargar una clase que represente una llave privada a la instancia actual de clase
		public void cargarLlavePrivada(LlavePrivada clase_llave_privada)
		{

            // A certificate must be loaded first: the key is attached to it, and its cached
            // _modulo is the reference for the match.
            if (_certificadoX509 == null)
            {
                _mensajeError = "No ha cargado un certificado.";
                _codigoError = 101;
                return ;
            }

			// _llave is assigned before the checks. Each failure branch below resets it to null,
			// so it stays set only when both checks pass.
			_llave = clase_llave_privada;
			
			//Verificar si el certificado pertenece a la llave cargada
            try
            {
                // Attaching the key to the certificate is what lets signing and PFX export use it.
                // Any exception from the assignment, such as a key the certificate rejects, is
                // reported as code 314.
                _certificadoX509.PrivateKey = clase_llave_privada.LlavePrivadaRSA;
            }
            catch (Exception e) 
			{
				_mensajeError = "Error de correspondencia entre certificado y llave privada. " + e.Message;
				_codigoError = 314;
				_llave = null;
				return ;
			}
			
			//Por si el certificado ya contiene la llave privada. Pero son la misma se allan cargado anteriormente
			if(_llave == null)
				_llave = clase_llave_privada;

            // Second check: the key's Modulus must equal the string captured by certToXML. On
            // mismatch the key is also detached from the certificate, so sellarCadenaCodificacion
            // later reports code 102 instead of signing with it.
            if (_modulo != _llave.Modulus)
			{
				_mensajeError = "Error de correspondencia entre certificado y llave privada.";
				_codigoError = 314;
				_llave = null;
				_certificadoX509.PrivateKey = null;
				return ;
			}
		}

        //Método para exportar la instacia actual del certificado a un archivo Pem compuesta por su llave pública
        public void exportarPem(string ruta_archivo_pem)
        {
            if (ruta_archivo_pem == "")
            {
                _mensajeError = "La ruta del archivo PEM no puede ser vacía.";
                _codigoError = 0;
                return ;
            }

            if (_certificadoX509 == null)
            {
                _mensajeError = "No ha cargado un certificado.";
                _codigoError = 101;
                return ;
            }

            // A path with no directory part, such as "cert.pem", gives "" from GetDirectoryName.
            // Directory.Exists("") is false, so it fails here with code 201.
            if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(ruta_archivo_pem)))
            {
                _mensajeError = "El directorio especificado no es válido o no existe.";
                _codigoError = 201;
                return ;
            }

            // The extension is always replaced, so C:\salida\cert.cer is written as
            // C:\salida\cert.pem. A path with no extension simply gains one.
            ruta_archivo_pem = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(ruta_archivo_pem), System.IO.Path.GetFileNameWithoutExtension(ruta_archivo_pem));
            ruta_archivo_pem = ruta_archivo_pem + ".pem";
			
			try
			{
                var sb = new StringBuilder();
                sb.AppendLine("-----BEGIN CERTIFICATE-----");
                // Only the public certificate is exported, as DER (X509ContentType.Cert) and then
                // Base64. No key material goes into the PEM.
                var base64 = Convert.ToBase64String(_certificadoX509.Export(X509ContentType.Cert));

                //Genera la cadena base64 con líneas máximo de 64 caracteres cada una
                const int lineSizeMax = 64;
                // Cuts the Base64 text into lines of at most 64 characters. For a 132-character
                // string, i=0 and i=64 take full lines because 64 and 128 are below 131, and i=128
                // takes the remaining 4 characters.
                for (int i = 0; i < base64.Length - 1; i += lineSizeMax)
                {
                    if (i + lineSizeMax < base64.Length - 1)
                    {
                        sb.AppendLine(base64.Substring(i, lineSizeMax));
                    }
                    else
                    {
                        sb.AppendLine(base64.Substring(i, base64.Length - i));
                    }
                }
                sb.AppendLine("-----END CERTIFICATE-----");

				// Written as UTF-8 without a byte order mark, so the file starts directly with the
				// BEGIN line. AppendLine uses the platform newline.
				System.IO.File.WriteAllText(ruta_archivo_pem, sb.ToString(), new UTF8Encoding(false));
				
				// Checks that the file exists after the write. Failures that throw during the
				// write are caught below as code 506 instead.
				if(!System.IO.File.Exists(ruta_archivo_pem))
				{
					_mensajeError = "Error al crear el archivo. Verifique permisos de escritura en el directorio.";
					_codigoError = 505;
				}
			}
			catch (Exception ex)
			{
				_mensajeError = "Error interno al exportar certificado a PFX: " + ex.Message;
				_codigoError = 506;
			}
        }

        //Método para exportar la instacia actual del certificado a un archivo Pfx compuesta por su llave pública y privada
		public void exportarPfx(string ruta_archivo_pfx, string nueva_contrasenia)
		{
			
			if (ruta_archivo_pfx == "")
			{
                _mensajeError = "La ruta del archivo PFX no puede ser vacía.";
                _codigoError = 113;
                return ;
			}
			
			if (_certificadoX509 == null)
			{
                _mensajeError = "No ha cargado un certificado.";
                _codigoError = 101;
                return ;
			}
			
			// PFX export needs the key attached by cargarLlavePrivada, because the PFX holds both
			// the certificate and its private key.
			if(_llave == null)
			{
                _mensajeError = "No ha cargado una llave privada al certificado.";
                _codigoError = 102;
                return ;
			}
				
			if(!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(ruta_archivo_pfx)))
			{
				_mensajeError = "El directorio especificado no es válido o no existe.";
				_codigoError = 201;
                return ;
			}
			
			// Same extension rewrite as exportarPem, so the output always ends in .pfx.
			ruta_archivo_pfx = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(ruta_archivo_pfx), System.IO.Path.GetFileNameWithoutExtension(ruta_archivo_pfx));
			ruta_archivo_pfx = ruta_archivo_pfx + ".pfx";
			
			try
			{
				byte[] archivo_pfx;
				
				// An empty password exports without one. A non-empty password is passed as a
				// SecureString built by toSecureString.
				if(nueva_contrasenia != "")
				{
					archivo_pfx = _certificadoX509.Export(X509ContentType.Pfx, toSecureString(nueva_contrasenia));
				}
				else
				{
					archivo_pfx = _certificadoX509.Export(X509ContentType.Pfx);
				}
				
				// Overwrites any existing file at the rewritten path. Export or write exceptions
				// become code 506.
				System.IO.File.WriteAllBytes(ruta_archivo_pfx, archivo_pfx);
				
				if(!System.IO.File.Exists(ruta_archivo_pfx))
				{
					_mensajeError = "Error al crear el archivo. Verifique permisos de escritura en el directorio.";
					_codigoError = 505;
				}
			}
			catch (Exception ex)
			{
				_mensajeError = "Error interno al exportar certificado a PFX: " + ex.Message;
				_codigoError = 506;
			}
		}

        //Método para exportar a una variable string la representación XML del certificad X509 modulus y exponte en base 64 
        public string exportarXml()
        {

            if (_certificadoX509 == null)
            {
                _mensajeError = "No ha cargado un certificado.";
                _codigoError = 101;
                return null;
            }

            // Returns the XML cached at load time. This can be null when certToXML could not parse
            // the key, and in that case no error code is set.
            return _strXML;
        }

        //Método para exportar a una variable string la representación del certificado X509 binario en base 64
        public string exportarB64()
        {
            if (_certificadoX509 == null)
            {
                _mensajeError = "No ha cargado un certificado.";
                _codigoError = 101;
                return null;
            }

            // Base64 of the DER bytes: the same encoding exportarPem writes, but without line
            // breaks or markers.
            return Convert.ToBase64String(_certificadoX509.RawData);
        }

        //Método para sellar una cadena XML y retoranr el xml sellado
        public string sellarCadenaXML(string cadena_xml)
        {
            if (_certificadoX509 == null)
            {
                _mensajeError = "No ha cargado un certificado.";
                _codigoError = 101;
                return null;
            }

            // cadena_xml must not be null, because Trim runs before any try block. Whitespace-only
            // input returns "" rather than null, so callers must test for both.
            if (cadena_xml.Trim() == "")
            {
                _mensajeError = "Cadena de XML vacía.";
                _codigoError = 114;
                return "";
            }

            try
            {
                var xmlDoc = new XmlDocument();

                // Whitespace is dropped on load, so the digest covers the reformatted document,
                // and the returned XML is that reformatted form.
                xmlDoc.PreserveWhitespace = false;
                xmlDoc.LoadXml(cadena_xml);

                var signedXml = new SignedXml(xmlDoc);
                // SigningKey is the key attached to the certificate. This method does not test
                // _llave, so a missing key only surfaces as an exception caught below as code 512.
                signedXml.SigningKey = _certificadoX509.PrivateKey;

                var reference = new Reference();
                // Uri "" references the whole document. The enveloped-signature transform leaves
                // the Signature element out of the digest, which is what allows the signature to
                // be appended inside the same root afterwards.
                reference.Uri = "";

                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());

                signedXml.AddReference(reference);

                // KeyInfo carries only the signer certificate, with no chain, plus its issuer name
                // and serial. SerialNumber here is the hex string, not the character form kept in
                // NoSerie.
                var keyInfoData = new KeyInfoX509Data(_certificadoX509, X509IncludeOption.EndCertOnly);
                keyInfoData.AddIssuerSerial(_certificadoX509.Issuer, _certificadoX509.SerialNumber.ToString());
                signedXml.KeyInfo.AddClause(keyInfoData);

                signedXml.ComputeSignature();

                var xmlDigitalSignature = signedXml.GetXml();
                // The Signature element is imported into the document and added as the last child
                // of the root element.
                xmlDoc.DocumentElement.AppendChild(xmlDoc.ImportNode(xmlDigitalSignature, true));

                // Drops a leading XML declaration, so the returned string starts at the root
                // element.
                if (xmlDoc.FirstChild is XmlDeclaration)
                {
                    xmlDoc.RemoveChild(xmlDoc.FirstChild);
                }

                return xmlDoc.InnerXml;
            }
            catch (Exception ex)
            {
                _mensajeError = "Error al sellar la cadena XML. " + ex.Message;
                _codigoError = 512;
                return null;
            }
        }

        //Método para sellar un archivo XML
        public void sellarArchivoXML(string ruta_xml)
        {
            if (_certificadoX509 == null)
            {
                _mensajeError = "No ha cargado un certificado.";
                _codigoError = 101;
                return ;
            }

            // Unlike sellarCadenaXML, this checks _llave up front and reports code 102 rather than
            // failing inside the signing step.
            if (_llave == null)
            {
                _mensajeError = "No ha cargado una llave privada al certificado.";
                _codigoError = 102;
                return ;
            }

            if (ruta_xml == "")
            {
                _mensajeError = "La ruta del XML no puede ser vacía.";
                _codigoError = 115;
                return ;
            }

            if (!File.Exists(ruta_xml))
            {
                _mensajeError = "La ruta especificada no es válida o no existe.";
                _codigoError = 202;
                return ;
            }

            try
            {
                var xmlDoc = new XmlDocument();

                xmlDoc.PreserveWhitespace = false;
                // Loaded without whitespace, as in sellarCadenaXML, so the file is rewritten in
                // that reformatted form.
                xmlDoc.Load(ruta_xml);

                var signedXml = new SignedXml(xmlDoc);
                signedXml.SigningKey = _certificadoX509.PrivateKey;

                var reference = new Reference();
                reference.Uri = "";

                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());

                signedXml.AddReference(reference);

                // Built with the one-argument KeyInfoX509Data constructor, while sellarCadenaXML
                // passes EndCertOnly explicitly. The issuer serial clause is added the same way in
                // both.
                var keyInfoData = new KeyInfoX509Data(_certificadoX509);
                keyInfoData.AddIssuerSerial(_certificadoX509.Issuer, _certificadoX509.SerialNumber.ToString());
                signedXml.KeyInfo.AddClause(keyInfoData);

                signedXml.ComputeSignature();

                var xmlDigitalSignature = signedXml.GetXml();
                xmlDoc.DocumentElement.AppendChild(xmlDoc.ImportNode(xmlDigitalSignature, true));

                if (xmlDoc.FirstChild is XmlDeclaration)
                {
                    xmlDoc.RemoveChild(xmlDoc.FirstChild);
                }

                // The signed document overwrites the input file in place, as UTF-8 without a BOM,
                // and has no declaration because it was removed above. An exception before this
                // point leaves the original file untouched.
                using (var writer = new XmlTextWriter(ruta_xml, new UTF8Encoding(false)))
                {
                    xmlDoc.WriteTo(writer);
                }
            }
            catch (Exception ex)
            {
                // Uses the same message and code 512 as the string variant, so the two cannot be
                // told apart from the error fields.
                _mensajeError = "Error al sellar la cadena XML. " + ex.Message;
                _codigoError = 512;
            }
        }

        //Método para sellar con algoritmo sha1
        public string sellarCadenaSha1(string cadena_original)
        {
            return sellarCadenaCodificacion(cadena_original, "SHA1");
        }

        //Método para sellar con algoritmo sha256
        public string sellarCadenaSha256(string cadena_original)
        {
            // Each wrapper only fixes the hash name, which sellarCadenaCodificacion turns into an
            // OID through CryptoConfig.
            return sellarCadenaCodificacion(cadena_original, "SHA256");
        }

        //Método para sellar con algoritmo sha512
        public string sellarCadenaSha512(string cadena_original)
        {
            return sellarCadenaCodificacion(cadena_original, "SHA512");
        }

        //Método general para sellar cadenas con cualquier algoritmo sha
        private string sellarCadenaCodificacion(string cadena_original, string cod_sha)
        {
            if (_certificadoX509 == null)
            {
                _mensajeError = "No ha cargado un certificado.";
                _codigoError = 101;
                return null;
            }

            // Tests the key attached to the certificate rather than _llave. A certificate whose
            // loaded data already carries a key can therefore sign without cargarLlavePrivada.
            if (_certificadoX509.PrivateKey == null)
            {
                _mensajeError = "No ha cargado una llave privada al certificado.";
                _codigoError = 102;
                return null;
            }

            byte[] bytes_cadena;
            // Only keys exposed as RSACryptoServiceProvider are accepted. Any other key type
            // returns null with code 513.
            var rsACryptoServiceProvider = _certificadoX509.PrivateKey as System.Security.Cryptography.RSACryptoServiceProvider;
            if (rsACryptoServiceProvider == null)
            {
                _mensajeError = "Error interno al sellar la cadena. Tipo de llave privada no compatible.";
                _codigoError = 513;
                return null;
            }
            {
                // The text is encoded as UTF-8 before signing, so "abc" becomes bytes 61 62 63.
                // With a 2048-bit key the 256-byte signature comes back as 344 Base64 characters.
                // A null argument throws here, outside the try block.
                var utF8Bytes = new UTF8Encoding().GetBytes(cadena_original);
                try
                {
                    // SignData hashes the bytes with the mapped algorithm and signs them with
                    // PKCS#1 v1.5. Only CryptographicException is caught and turned into code 513;
                    // other exceptions propagate.
                    bytes_cadena = rsACryptoServiceProvider.SignData(utF8Bytes, System.Security.Cryptography.CryptoConfig.MapNameToOID(cod_sha));
                }
                catch (System.Security.Cryptography.CryptographicException ex)
                {
                    _mensajeError = "Error interno al sellar la cadena. " + ex.Message;
                    _codigoError = 513;
                    return null;
                }
                finally
                {
                    // Runs whether or not signing succeeded, marking the key's CSP container as
                    // non-persistent.
                    rsACryptoServiceProvider.PersistKeyInCsp = false;
                }
            }

            return Convert.ToBase64String(bytes_cadena);
        }

        /// <summary>
        /// Verifies the loaded certificate. True means no chain problem remained after the expected
        /// statuses were filtered out.
        /// </summary>
        public bool verificarCadenaCertificados(bool certificado_real_SAT)
        {
            if (_certificadoX509 == null)
            {
                _mensajeError = "No ha cargado un certificado.";
                _codigoError = 101;
                return false;
            }

            return verificarCadenaCertificados(_certificadoX509, certificado_real_SAT);
        }

        /// <summary>
        /// Loads a separate certificate file only for verification and does not replace the loaded
        /// one. Unlike cargarCertificado it has no PEM fallback, so load errors become code 511.
        /// </summary>
        public bool verificarCadenaCertificados(string ruta_certificado, bool certificado_real_SAT)
        {
            if (!File.Exists(ruta_certificado))
            {
                _mensajeError = "La ruta especificada no es válida o no existe.";
                _codigoError = 202;
                return false;
            }

            try
            {
                return verificarCadenaCertificados(new X509Certificate2(ruta_certificado), certificado_real_SAT);
            }
            catch (Exception ex)
            {
                _mensajeError = "Certificado inválido o incorrecto. " + ex.Message;
                _codigoError = 511;
                return false;
            }

        }

        /// <summary>
        /// Builds a chain for cert with the embedded certificates as extra store, and turns every
        /// chain status into text. It removes the statuses it expects and adds a failure when the
        /// chain's last element is not one of the embedded certificates. Empty text means success;
        /// otherwise the text goes to the error message with code 315.
        /// </summary>
        private bool verificarCadenaCertificados(X509Certificate2 cert, bool certificado_real_SAT)
        {

            string logstatus = "";

            //En esta colección se almacenan los certificado raíz y intermedios para poder validar, 
            //la validación de datos del certificado como RFC,razón social,número de certificado se 
            //realiza desde la clase certificado de la librería GarvaZo.dll
            X509Certificate2Collection col = new X509Certificate2Collection();

            //En esta instancia se efectua la verificación de la cadena de certificados
            X509Chain chain = new X509Chain();

            // The flag picks the embedded set. The true branch adds seven Base64-encoded
            // certificates and the false branch three. They serve both as the extra store for
            // Build and as the only accepted chain ends.
            if(certificado_real_SAT)
            {
                col.Add(new X509Certificate2(Convert.FromBase64String("MIIFuDCCBKCgAwIBAgIUMDAwMDAwMDAwMDAwMDAwMDEwMjIwDQYJKoZIhvcNAQEEBQAwggF4MQswCQYDVQQGEwJNWDEVMBMGA1UECBMMTWV4aWNvLCBELkYuMRkwFwYDVQQHExBDaXVkYWQgZGUgTWV4aWNvMRgwFgYDVQQKEw9CYW5jbyBkZSBNZXhpY28xIDAeBgNVBAsTF0dlcmVuY2lhIGRlIEluZm9ybWF0aWNhMRQwEgYDVQQDEwtBUkMgQmFueGljbzEVMBMGA1UELRMMQk1FODIxMTMwU1hBMSgwJgYDVQQMEx9BZG1pbmlzdHJhZG9yIENlbnRyYWwgZGUgbGEgSUVTMREwDwYGdYhdjzUREwUwNjA1OTEpMCcGBnWIXY81ExYdQXYuIDUgZGUgTWF5byAjMiwgQ29sLiBDZW50cm8xHjAcBgZ1iF2PNRcTEkFCQ0RFRjEyMzQ1Njc4SDAwMDEeMBwGBnWIXY81HRMSQUJDRDk4MDcwNlpZWFdWVTU0MSYwJAYJKoZIhvcNAQkBFhdjY29yb25hZEBiYW54aWNvLm9yZy5teDAeFw0wNDEwMjcwNTAwMDBaFw0wODEwMjcwNjAwMDBaMIIBijEvMC0GA1UECgwmU2VydmljaW8gZGUgQWRtaW5pc3RyYWNpw7NuIFRyaWJ1dGFyaWExODA2BgNVBAsML0FkbWluaXN0cmFjacOzbiBkZSBTZWd1cmlkYWQgZGUgbGEgSW5mb3JtYWNpw7NuMTgwNgYDVQQDDC9BLkMuIGRlbCBTZXJ2aWNpbyBkZSBBZG1pbmlzdHJhY2nDs24gVHJpYnV0YXJpYTEmMCQGA1UEEBMdQXYuIEhpZGFsZ28gNzcsIENvbC4gR3VlcnJlcm8xDjAMBgNVBBETBTA2MzAwMRIwEAYDVQQHDAlDb3lvYWPDoW4xGTAXBgNVBAgTEERpc3RyaXRvIEZlZGVyYWwxCzAJBgNVBAYTAk1YMRUwEwYDVQQtEwxTQVQ5NzA3MDFOTjMxITAfBgkqhkiG9w0BCQEWEmFzaXNuZXRAc2F0LmdvYi5teDE1MDMGCSqGSIb3DQEJAhMmUmVzcG9uc2FibGU6IENlc2FyIEx1aXMgUGVyYWxlcyBUZWxsZXowggEiMA0GCSqGSIb3DQEBAQUAA4IBDwAwggEKAoIBAQDkULY6icoRfNXtvQdPAGlTC2IwXcblxeBWxqeI0JZLZwbx117eJGV2SG9ej/4QxSsWKxF/C1X8HJVMvpj8P/Zty79I9poAPjzknq0k/1vTj4iwhOtOx08bEilXOJFYyjZQEkW1txB+v5mIVHPEGEmhZ5J/lOQP7v3r/jwwy1eB/yclMKqHuNipKPg7xQKp2nY84T/0plk5OHKHUJsQEwnlMBk00OuBKk1lrNyuCXnuCqKs7AboK15DvMTLdzS9n8SzN31N5fO5z4LCpRyROISZhJxjyHwfKeaPTnkqW2y6S0wWoa6qMJyUeqx6v9ZyrJl21bSc/OblpWirKBahDUHbAgMBAAGjJDAiMBIGA1UdEwEB/wQIMAYBAf8CAQAwDAYDVR0PBAUDAwfmADANBgkqhkiG9w0BAQQFAAOCAQEAWDLnTC+EObvXn7hzJmWrl9L3/AQBK6l3sJjPEqZSyWUQCW9z7Hv0r6ChKA4znj9merq/+SHbC04YiK5E0qLm9SgE0XgEdETjBNH4nSVQ7h5/m0EIxANPnYFj5YhSpPMIwFMvSGYjGxAUIANdlTELhusZck5XH1O3NT3ugiczKks9EI4aUGBVzJfHzz+bj+Js84LP0vCvW6vfH9o6WozY41HV0B0MIbPeFGQpMmntwsWhHjh9mTHxHb3ggvUlUvJ5z2aafS6msF6BsR58uI8bdiufFBc+gD+5aebjau7rGPVqCy3vJ0oTn8MiQRuBMUosqIisXzQfOzu+EGiEcYxuRQ==")));
                col.Add(new X509Certificate2(Convert.FromBase64String("MIIFHjCCBAagAwIBAgIUMDAwMDAwMDAwMDAwMDAwMDEwNDMwDQYJKoZIhvcNAQEFBQAwggE2MTgwNgYDVQQDDC9BLkMuIGRlbCBTZXJ2aWNpbyBkZSBBZG1pbmlzdHJhY2nDs24gVHJpYnV0YXJpYTEvMC0GA1UECgwmU2VydmljaW8gZGUgQWRtaW5pc3RyYWNpw7NuIFRyaWJ1dGFyaWExHzAdBgkqhkiG9w0BCQEWEGFjb2RzQHNhdC5nb2IubXgxJjAkBgNVBAkMHUF2LiBIaWRhbGdvIDc3LCBDb2wuIEd1ZXJyZXJvMQ4wDAYDVQQRDAUwNjMwMDELMAkGA1UEBhMCTVgxGTAXBgNVBAgMEERpc3RyaXRvIEZlZGVyYWwxEzARBgNVBAcMCkN1YXVodGVtb2MxMzAxBgkqhkiG9w0BCQIMJFJlc3BvbnNhYmxlOiBGZXJuYW5kbyBNYXJ0w61uZXogQ29zczAeFw0wODEwMTYxODI5NDBaFw0xNjEwMTQxODI5NDBaMIIBNjE4MDYGA1UEAwwvQS5DLiBkZWwgU2VydmljaW8gZGUgQWRtaW5pc3RyYWNpw7NuIFRyaWJ1dGFyaWExLzAtBgNVBAoMJlNlcnZpY2lvIGRlIEFkbWluaXN0cmFjacOzbiBUcmlidXRhcmlhMR8wHQYJKoZIhvcNAQkBFhBhY29kc0BzYXQuZ29iLm14MSYwJAYDVQQJDB1Bdi4gSGlkYWxnbyA3NywgQ29sLiBHdWVycmVybzEOMAwGA1UEEQwFMDYzMDAxCzAJBgNVBAYTAk1YMRkwFwYDVQQIDBBEaXN0cml0byBGZWRlcmFsMRMwEQYDVQQHDApDdWF1aHRlbW9jMTMwMQYJKoZIhvcNAQkCDCRSZXNwb25zYWJsZTogRmVybmFuZG8gTWFydMOtbmV6IENvc3MwggEiMA0GCSqGSIb3DQEBAQUAA4IBDwAwggEKAoIBAQDlkFD9MrqF4NDx2DRfON6QvYCxaoPYFsLIMHuRzc2FlYI4ZDYlq+OA341rfgP2UqAUgC/MXJ2dXPHm/Egkg170X0Pp2Sm8IJuKSqM9oOI+rUDtqh8iVDouvQGIkSaiQ0hMrt8btQdjMPruSwUf5t20UgsYPP9IH4QereGNGFDvjvAOqFA44t2DNQS6Bec0Tldi6s7j+gIcItXGxNbP30NrBnR+7ZmkgaQ1VJnjh2HdyvRbiOuIicK4WCl7co3OX85hNirckAG/2B4OOY5e9+1BkOF4BA8f2dTOmhb/pTqRoMhbDvqpbIqU5OgbxZmi5tpvElRVPshSKLVqNe51R6LTAgMBAAGjIDAeMA8GA1UdEwEB/wQFMAMBAf8wCwYDVR0PBAQDAgEGMA0GCSqGSIb3DQEBBQUAA4IBAQDI4fg+F5xPIaXUkCfkfEhjJmxnhAf52PCqHw9NuzdMYpE0P+qO5RvfMvsS1RBMMv3v4ASQx4NeJUQia+3cCc9E69kSwVhJfY9UOAtOIFQ4W1eUBJ+WIEzbChWtL8ADi5lhsE73gmapGuxVqye+4e/HNLdTv3MzhmqS69DkbdySzRnoPMCrspxX4EU8nsFD/HnhdgNu8J5b5HV9JckM2OC3BMTPp3BhKBAlADHLSgmttxZhMoK7nW+gus1px3B2yLmorf2GUOC3kQrrrLeNBEoZgSPmkVjeL6Z+/qfctvd1LzAla4VZpXH3uQw7a2EHM18k9fczppiB4O1/ShgIiHVp")));
                col.Add(new X509Certificate2(Convert.FromBase64String("MIIG7TCCBXmgAwIBAgIUMDAwMDAwMDAwMDAwMDAwMDEwNjYwDQYJKoZIhvcNAQEFBQAwgbcxCzAJBgNVBAYTAk1YMRkwFwYDVQQIDBBEaXN0cml0byBGZWRlcmFsMRMwEQYDVQQHDApDdWF1aHRlbW9jMRgwFgYDVQQKDA9CYW5jbyBkZSBNZXhpY28xJTAjBgNVBAMMHEFnZW5jaWEgUmVnaXN0cmFkb3JhIENlbnRyYWwxNzA1BgkqhkiG9w0BCQIMKFJlc3BvbnNhYmxlIEpvc2UgQW50b25pbyBIZXJuYW5kZXogQXl1c28wHhcNMTExMjE2MjAxNTE3WhcNMTkxMjE2MjAxNTE3WjCCAZUxODA2BgNVBAMML0EuQy4gZGVsIFNlcnZpY2lvIGRlIEFkbWluaXN0cmFjacOzbiBUcmlidXRhcmlhMS8wLQYDVQQKDCZTZXJ2aWNpbyBkZSBBZG1pbmlzdHJhY2nDs24gVHJpYnV0YXJpYTE4MDYGA1UECwwvQWRtaW5pc3RyYWNpw7NuIGRlIFNlZ3VyaWRhZCBkZSBsYSBJbmZvcm1hY2nDs24xITAfBgkqhkiG9w0BCQEWEmFzaXNuZXRAc2F0LmdvYi5teDEmMCQGA1UECQwdQXYuIEhpZGFsZ28gNzcsIENvbC4gR3VlcnJlcm8xDjAMBgNVBBEMBTA2MzAwMQswCQYDVQQGEwJNWDEZMBcGA1UECAwQRGlzdHJpdG8gRmVkZXJhbDEUMBIGA1UEBwwLQ3VhdWh0w6ltb2MxFTATBgNVBC0TDFNBVDk3MDcwMU5OMzE+MDwGCSqGSIb3DQEJAgwvUmVzcG9uc2FibGU6IENlY2lsaWEgR3VpbGxlcm1pbmEgR2FyY8OtYSBHdWVycmEwggEiMA0GCSqGSIb3DQEBAQUAA4IBDwAwggEKAoIBAQCrxjRjL3QpVcZyxgasnh6ZKtCDCI+u+5tW0B5oVYsF2aAzWg/YkmkNAq/HONj+O6gByjpVQ6E9VWMh/Y62BLh4JwTO7B+fuTTX4X52Tg5v8nw+cKz6buZ8MbJfPDdyqrsKi8gikw2PqGnYC3xiXWg2Ox331xf9eCQXM+cilYqoxI1L2cUvBdwnrDj02mUJKwfkfMPRW/hmqo/9Kud4d71lU/qyWVnHi1JvrvGrmmn33DMr2lE/Lw9xJTUUUb4wrnyWkIgcg5/m9275nLLuuKOus4gXFzHCDkknl0fXxmRGVINR08fBembKcDEkogVbPJL+8INWvDZ1HVRj2F8wsS1zAgMBAAGjggGyMIIBrjAdBgNVHQ4EFgQUSYHlcY2SpLvH01i9NNL5vbrgIa8wgfcGA1UdIwSB7zCB7IAUVVOboMPjBn7RVkCDoX9+919EWXehgb2kgbowgbcxCzAJBgNVBAYTAk1YMRkwFwYDVQQIDBBEaXN0cml0byBGZWRlcmFsMRMwEQYDVQQHDApDdWF1aHRlbW9jMRgwFgYDVQQKDA9CYW5jbyBkZSBNZXhpY28xJTAjBgNVBAMMHEFnZW5jaWEgUmVnaXN0cmFkb3JhIENlbnRyYWwxNzA1BgkqhkiG9w0BCQIMKFJlc3BvbnNhYmxlIEpvc2UgQW50b25pbyBIZXJuYW5kZXogQXl1c2+CFDAwMDAwMDAwMDAwMDAwMDAwMDAyMA8GA1UdEwQIMAYBAf8CAQAwCwYDVR0PBAQDAgH+MCoGA1UdHwQjMCEwH6AdoBuGGWh0dHA6Ly93d3cuc2F0LmdvYi5teC9DUkwwNgYIKwYBBQUHAQEEKjAoMCYGCCsGAQUFBzABhhpodHRwOi8vd3d3LnNhdC5nb2IubXgvb2NzcDARBglghkgBhvhCAQEEBAMCAQYwDQYJKoZIhvcNAQEFBQADggFdAH8hUMoHazSaLyAy+xr/AyrCV6wyS4yhr/XFmXRI6SJ55s8DKDC9lT7ut20OTkPabIV5F4XAXDET+nHEXQxY6IVafv0GThELa3C8jZmkB4UWDDrvMIMDZdKl82+IrXpRLQN9tqNp7yLoG0OTz8LDN0Ev5gK65vIt3ANG6O42XgbC/KySY5+ssmzCo/Y9XTyz2KZsyw2VUV0UsxsBRlnfB3oetax8Q/ir4LPaARCIRZpwU95vdS7THIGN46PCvm5Ri3/pNsg0ijSUaVNPS+5RWi54Qgh25LJXLw/lr8zN2FhzpbqwVyPk4rla0VXGADEIMbK7W/vx7PyqP4YvMAHbzV/eYFiTN4mB8gYWHszkeLXUL7u1UlE21grXh2ZvEuLG9BgdvsoQeqkA4ul0mY494SdULi9LMOP1z3ZaA9SmDzPi9roUS+td31mtIRcNLh4RGynuTYtrePa3bs2kjw==")));
                col.Add(new X509Certificate2(Convert.FromBase64String("MIIHHTCCBamgAwIBAgIUMDAwMDAwMDAwMDAwMDAwMDEwNzAwDQYJKoZIhvcNAQEFBQAwgbcxCzAJBgNVBAYTAk1YMRkwFwYDVQQIDBBEaXN0cml0byBGZWRlcmFsMRMwEQYDVQQHDApDdWF1aHRlbW9jMRgwFgYDVQQKDA9CYW5jbyBkZSBNZXhpY28xJTAjBgNVBAMMHEFnZW5jaWEgUmVnaXN0cmFkb3JhIENlbnRyYWwxNzA1BgkqhkiG9w0BCQIMKFJlc3BvbnNhYmxlIEpvc2UgQW50b25pbyBIZXJuYW5kZXogQXl1c28wHhcNMTMwNDI5MTY0MTU2WhcNMjEwNDI5MTY0MTU2WjCCAYoxODA2BgNVBAMML0EuQy4gZGVsIFNlcnZpY2lvIGRlIEFkbWluaXN0cmFjacOzbiBUcmlidXRhcmlhMS8wLQYDVQQKDCZTZXJ2aWNpbyBkZSBBZG1pbmlzdHJhY2nDs24gVHJpYnV0YXJpYTE4MDYGA1UECwwvQWRtaW5pc3RyYWNpw7NuIGRlIFNlZ3VyaWRhZCBkZSBsYSBJbmZvcm1hY2nDs24xHzAdBgkqhkiG9w0BCQEWEGFjb2RzQHNhdC5nb2IubXgxJjAkBgNVBAkMHUF2LiBIaWRhbGdvIDc3LCBDb2wuIEd1ZXJyZXJvMQ4wDAYDVQQRDAUwNjMwMDELMAkGA1UEBhMCTVgxGTAXBgNVBAgMEERpc3RyaXRvIEZlZGVyYWwxFDASBgNVBAcMC0N1YXVodMOpbW9jMRUwEwYDVQQtEwxTQVQ5NzA3MDFOTjMxNTAzBgkqhkiG9w0BCQIMJlJlc3BvbnNhYmxlOiBDbGF1ZGlhIENvdmFycnViaWFzIE9jaG9hMIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEA4Vwy/gl8pY/dyJJLPa6U3f0rqGyHtb6eG1AvI/R6nB4qXuGrcXB9lGpJ21aBSD1RyvEN/cS5GvDQUM+Gzkv1+og3TZthFs/FfInW/GuqFexStJXMd/NsypgOdBJOJxj68WrbWwyhT9yl271bx8GPipuuB3dA4c0rSip51btH2fIBRFWeDA1cDudawIhgy3Z90qFF1P/rWNno7+LJ35LzB7+SZg5kPE4RFs8a4NdWs9TI2Eei/JhAS6rz3g5BDIkJEGLdYnfF67hJr2RO1BQz/Yl4aEOAyEafKSEgkzBJqT6NeZR43VKPMTyRHHbaybVYCIVQkHzJKKk58aZPiYa8NwIDAQABo4IB7TCCAekwHQYDVR0OBBYEFLwp6I5rvjE2Z4XGN6+cAvQh0kzMMIH3BgNVHSMEge8wgeyAFFVTm6DD4wZ+0VZAg6F/fvdfRFl3oYG9pIG6MIG3MQswCQYDVQQGEwJNWDEZMBcGA1UECAwQRGlzdHJpdG8gRmVkZXJhbDETMBEGA1UEBwwKQ3VhdWh0ZW1vYzEYMBYGA1UECgwPQmFuY28gZGUgTWV4aWNvMSUwIwYDVQQDDBxBZ2VuY2lhIFJlZ2lzdHJhZG9yYSBDZW50cmFsMTcwNQYJKoZIhvcNAQkCDChSZXNwb25zYWJsZSBKb3NlIEFudG9uaW8gSGVybmFuZGV6IEF5dXNvghQwMDAwMDAwMDAwMDAwMDAwMDAwMjAPBgNVHRMECDAGAQH/AgEAMAsGA1UdDwQEAwIB/jA0BgNVHSUELTArBggrBgEFBQcDAgYIKwYBBQUHAwgGCWCGSAGG+EIEAQYKKwYBBAGCNwoDAzA7BggrBgEFBQcBAQQvMC0wKwYIKwYBBQUHMAGGH2h0dHBzOi8vY2ZkaS5zYXQuZ29iLm14L2Vkb2ZpZWwwKgYDVR0fBCMwITAfoB2gG4YZaHR0cDovL3d3dy5zYXQuZ29iLm14L2NybDARBglghkgBhvhCAQEEBAMCAQYwDQYJKoZIhvcNAQEFBQADggFdAERVuw31vCU+8hGGhcg705M+jdfnJMcf456xSG/ysoF9AJ1Vt5EZPtt4kgEgC6I9wJQmdP/9MO8j9OZJRuXgvIWiE6AFuxqFQWCMLSAntXYe9iMdjbGRZZWRi1Jjvjs3u5wKYSLty5OIOM72k52FkSvrZAEQzJ95oCRFnQO5ArUfbqkX7eqG7E70ouXVc62YD6bsxnyxsfXYWEt+m6kcRZQK0mrtykcyW50CaRdVKREeruhgK4rzsbqGu+8I/xOBhJ03zSqsfqLGOA1WGH4ZK2oguaIauNCVQOwmSrDAbB5DUg07ibhr4Br2qCtbfBv0UaiHy2ug66f8z+c8pzGS1RdixmUQ4exVTewrchVSZUchyeEaBN/mOyLWuiJ1MEDUV1bPglZUHP2NY4fyOtfhtSyvpjHEHBv4rpjG7KgsCI1o2G8SwbBMXjO3AuAVgzgpFWzXNnzQrtr9Rlq5aw==")));
                col.Add(new X509Certificate2(Convert.FromBase64String("MIIFgTCCBGmgAwIBAgIVMDAwMDAwMDAwMDAwMDAwMDAwMDAwMA0GCSqGSIb3DQEBBAUAMIIBeDELMAkGA1UEBhMCTVgxFTATBgNVBAgTDE1leGljbywgRC5GLjEZMBcGA1UEBxMQQ2l1ZGFkIGRlIE1leGljbzEYMBYGA1UEChMPQmFuY28gZGUgTWV4aWNvMSAwHgYDVQQLExdHZXJlbmNpYSBkZSBJbmZvcm1hdGljYTEUMBIGA1UEAxMLQVJDIEJhbnhpY28xFTATBgNVBC0TDEJNRTgyMTEzMFNYQTEoMCYGA1UEDBMfQWRtaW5pc3RyYWRvciBDZW50cmFsIGRlIGxhIElFUzERMA8GBnWIXY81ERMFMDYwNTkxKTAnBgZ1iF2PNRMWHUF2LiA1IGRlIE1heW8gIzIsIENvbC4gQ2VudHJvMR4wHAYGdYhdjzUXExJBQkNERUYxMjM0NTY3OEgwMDAxHjAcBgZ1iF2PNR0TEkFCQ0Q5ODA3MDZaWVhXVlU1NDEmMCQGCSqGSIb3DQEJARYXY2Nvcm9uYWRAYmFueGljby5vcmcubXgwHhcNMDEwNjIwMTYwNzU3WhcNMTEwNjIwMTYwNzU3WjCCAXgxCzAJBgNVBAYTAk1YMRUwEwYDVQQIEwxNZXhpY28sIEQuRi4xGTAXBgNVBAcTEENpdWRhZCBkZSBNZXhpY28xGDAWBgNVBAoTD0JhbmNvIGRlIE1leGljbzEgMB4GA1UECxMXR2VyZW5jaWEgZGUgSW5mb3JtYXRpY2ExFDASBgNVBAMTC0FSQyBCYW54aWNvMRUwEwYDVQQtEwxCTUU4MjExMzBTWEExKDAmBgNVBAwTH0FkbWluaXN0cmFkb3IgQ2VudHJhbCBkZSBsYSBJRVMxETAPBgZ1iF2PNRETBTA2MDU5MSkwJwYGdYhdjzUTFh1Bdi4gNSBkZSBNYXlvICMyLCBDb2wuIENlbnRybzEeMBwGBnWIXY81FxMSQUJDREVGMTIzNDU2NzhIMDAwMR4wHAYGdYhdjzUdExJBQkNEOTgwNzA2WllYV1ZVNTQxJjAkBgkqhkiG9w0BCQEWF2Njb3JvbmFkQGJhbnhpY28ub3JnLm14MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAwyh3yGuhKOxGk6lQsG3F0aV+ZvqWCRoBrcp7EJX8jb0kzLcYFHq46l00m+1BFlkGmnpoFtkNHiswi3JRyuPjM1ZDdDrol/L+Hq/M5wzFuMJntsb3Sa5XN+8IyK09FKZBR84qECXkjQIkxdvlkVMW6JYydpB7M3vIPz9gBzzbF/75qiuOK36j4MukTMguWu2XOHPgCqlZCbbMJCzFWiO48u9nxJGM+Q23aJ6xFynDnU4u9D+m0+AYdzSTwhEMXB2OCJB05aGYbAQdhEDoRMiMQozyYt8fsqYrsn5ZUAo4/FvNxeKlH6ozg3pHRCjSm3mfVFiimPNFZGLFODDkc7P1AwIDAQABMA0GCSqGSIb3DQEBBAUAA4IBAQBWxfAi4kZb7Ha9oIGn5O9Sg3bpugOlEarGpqtmrTl5DWrlt8pMLVFmI4x0JAiYKdOjswE2Le9BEIwogAHfFN4m3B44JOxvsZZ6FlE+bRsIwI2EZend+rJdx2l0CEbtAub4OuppiM13Jfsb2beB7kz2Y7onD4iXR6twESR95VhjOZSwJ0JLNXjzMHy6dYHH5VrBJvCRK0UEX/ILEcRMez6dd7+7PWeCT7pixP4yaLCRP3lAAYVt+dD9ESAuOGXuqswvBj09rno+rJSHISbv1Wa6otOO52WHSHm4Q2zc7foUSkDh1dQi+HovzDF51tJ42duSpjiFtdGqDCGsF+PaKXSQ")));
                col.Add(new X509Certificate2(Convert.FromBase64String("MIIDzjCCAragAwIBAgIUMDAwMDAwMDAwMDAwMDAwMDAwMDEwDQYJKoZIhvcNAQEFBQAwfzEYMBYGA1UECgwPQmFuY28gZGUgTWV4aWNvMQswCQYDVQQGEwJNWDElMCMGA1UEAwwcQWdlbmNpYSBSZWdpc3RyYWRvcmEgQ2VudHJhbDEvMC0GA1UECwwmSW5mcmFlc3RydWN0dXJhIEV4dGVuZGlkYSBkZSBTZWd1cmlkYWQwHhcNMDgwMzI1MDAwNjE5WhcNMTYwMzI1MDAwNjE5WjB/MRgwFgYDVQQKDA9CYW5jbyBkZSBNZXhpY28xCzAJBgNVBAYTAk1YMSUwIwYDVQQDDBxBZ2VuY2lhIFJlZ2lzdHJhZG9yYSBDZW50cmFsMS8wLQYDVQQLDCZJbmZyYWVzdHJ1Y3R1cmEgRXh0ZW5kaWRhIGRlIFNlZ3VyaWRhZDCCASIwDQYJKoZIhvcNAQEBBQADggEPADCCAQoCggEBAJYhIaw3/JnJqRjAEmInnDE9/GLXe2NZlUtmKpdw9DSQB+lUr1Lca38owy7GIUUTdlaDGOn4VnL8fn4mc9wlYvj98mzWmEAm/6mM5Sh19fy0MJCiRoQtehI+rV0oRYNW5n+myyit2CEdG2RAkLTfrbXeQUnL/CJZ47ghlrwzu/FCkioPwIr/oMgMvLxAuQuGiXx1eR7tfqW46WnbwDzvp7tL29dyN9907R247q64XKu1XRV2AO21I1LalFU93n9Q8aiT2FkuU3iSbzDf++w3xfuWTHKfsDjnaOrNb+3VJdV4Y9SpXJQp81cA7L2jyQlex/wbeASF2EH/Go557X4S4ucCAwEAAaNCMEAwHQYDVR0RBBYwFIESaWVzQGJhbnhpY28ub3JnLm14MA8GA1UdEwEB/wQFMAMBAf8wDgYDVR0PAQH/BAQDAgEGMA0GCSqGSIb3DQEBBQUAA4IBAQBN6OrTNvG7RTvZZMQ1cqqlTS+FMaMtpJku6MpJAkxD1dPl17Wf9zEL5wpcurUl9gIKJ/DZ6a3Li5qfQxGRlTgJnxiIvwE0DYpWjnjt9DY/kVIxTsxWiTy2kJayWPDFNxPYSXXvc9ElmuX6TrnUHdY5m0qXpCpjdDkk/DGYgjlZjJOncYZSAY9anMESZ+cxYTxSS2Oot8lTIRhLR8RUgovMP8zN1ptKEKE9D8k/ZGhT5U8k2blvKdKZMzN+3zEnQrUdWrOAHMDZaBIhPUz10ckY4p/wBdErEQodjSpwBPcoyZ24UVGonhcejJKLxH/Fgu5Ewhr8h0U/pW1yndLYiifi")));
                col.Add(new X509Certificate2(Convert.FromBase64String("MIIFCDCCA5SgAwIBAgIUMDAwMDAwMDAwMDAwMDAwMDAwMDIwDQYJKoZIhvcNAQEFBQAwgbcxCzAJBgNVBAYTAk1YMRkwFwYDVQQIDBBEaXN0cml0byBGZWRlcmFsMRMwEQYDVQQHDApDdWF1aHRlbW9jMRgwFgYDVQQKDA9CYW5jbyBkZSBNZXhpY28xJTAjBgNVBAMMHEFnZW5jaWEgUmVnaXN0cmFkb3JhIENlbnRyYWwxNzA1BgkqhkiG9w0BCQIMKFJlc3BvbnNhYmxlIEpvc2UgQW50b25pbyBIZXJuYW5kZXogQXl1c28wHhcNMTAwNzIwMTgzMjUxWhcNMjYwNzIwMTgzMjUxWjCBtzELMAkGA1UEBhMCTVgxGTAXBgNVBAgMEERpc3RyaXRvIEZlZGVyYWwxEzARBgNVBAcMCkN1YXVodGVtb2MxGDAWBgNVBAoMD0JhbmNvIGRlIE1leGljbzElMCMGA1UEAwwcQWdlbmNpYSBSZWdpc3RyYWRvcmEgQ2VudHJhbDE3MDUGCSqGSIb3DQEJAgwoUmVzcG9uc2FibGUgSm9zZSBBbnRvbmlvIEhlcm5hbmRleiBBeXVzbzCCAX4wDQYJKoZIhvcNAQEBBQADggFrADCCAWYCggFdAJcZunyAhNIf31jKkd5KLMqMmzDvRZvsXdnHbOrjS7ereOg2G+xsjZ8Mu4uWIpEe77m9EmijfgdrQXhDEMcGb+Ga1qE/zx/P4NyuXAcNg2QQ9AEx0obRAFtMquxS86Of8y3OBBgPhGbonn714Eo72p9Gl74FR5wNb4GxlmM8xHymUXUsthosF8eU98UOVaPuoC284WpTI29uvFKVotd63L6LaGzSh/eh3iioI9Qxd0XCqWoEGgp0zzq1K2EPVgrzqCiUOUz2vfSMbXtNEo0BhA2qgp7LJ85MefmWWF5TRbaSpYDvAnjvSeTYET9Ta6hQKNczghPEFl0UIVGau2gaiebUf7K+YGY0Qkq0HTzOH7uX31yRDszOXUEGO8xLaLiJGBtjlG/UPddUEUTvytnFQD7I7EV1FfUBBMwtjPkyiDQZ/AouxdY3ojjX+KbKo3VQ+PMF9FBllWRVqrkoeQIDAQABo1IwUDAdBgNVHQ4EFgQUVVOboMPjBn7RVkCDoX9+919EWXcwDwYDVR0TBAgwBgEB/wIBATALBgNVHQ8EBAMCAeYwEQYJYIZIAYb4QgEBBAQDAgEGMA0GCSqGSIb3DQEBBQUAA4IBXQAhrVVcqJuhC55y/Gst0LhaPZ+Ikb6IHFEyuitaPbXxczO6KeJ/X2uRTuoXEaYEIz8PvDTpB3Qpx17sXaVJJEIrlRIi7DK3bjuNM90fo2Ua1vCEvVRyaKQFTtiCwWUymOrBtRiL0Q9HQyfD/0fQxjAf6uWWhsM5KsWtH3/kvYrAbveibPV4cNGdbhwOb5YNYFvx8GtjjQ+QncNB2Xpo3PGDkpIEkY4MGHm/vqOiHXreOYJvjNNhMfMtZ9mP5E9awOgoRCuZtwBv7FQdCK8vqi8oOT1U7FwMmJ6RJrSWDoplmgbzEWtyHhkyyV7SO0wnUXWrySf9JWtmK5XAzmDgFAPWRYX3PX64sI0pBjOGPBwkYwkzjYcc+ldbEzqBAsoO7PKc0q9NwwNhIl98rfiuXsE/JRBlMSOKiNgdcACFC6nTVG1TTq7OrtQEmhzRJLj7zPopU4xzwHvJgTYrFGM=")));
            }
            else
            {
                col.Add(new X509Certificate2(Convert.FromBase64String("MIIElzCCA3+gAwIBAgIUMDAwMDAwMDAwMDAwMDAwMDAwMDgwDQYJKoZIhvcNAQEFBQAwgawxCzAJBgNVBAYTAk1YMQ0wCwYDVQQIDARELkYuMRkwFwYDVQQHDBBDaXVkYWQgZGUgTWV4aWNvMRgwFgYDVQQKDA9CYW5jbyBkZSBNZXhpY28xDTALBgNVBAsMBERTT1AxDDAKBgNVBAMMA0FSQzElMCMGCSqGSIb3DQEJARYWYXJjQGllcy5iYW54aWNvLm9yZy5teDEVMBMGCSqGSIb3DQEJAgwGdmFyaW9zMB4XDTEwMDYxMTE5NDEwNloXDTE3MDYxMTE5NDEwNlowggFcMRowGAYDVQQDDBFBLkMuIDIgZGUgcHJ1ZWJhczEvMC0GA1UECgwmU2VydmljaW8gZGUgQWRtaW5pc3RyYWNpw7NuIFRyaWJ1dGFyaWExODA2BgNVBAsML0FkbWluaXN0cmFjacOzbiBkZSBTZWd1cmlkYWQgZGUgbGEgSW5mb3JtYWNpw7NuMSkwJwYJKoZIhvcNAQkBFhphc2lzbmV0QHBydWViYXMuc2F0LmdvYi5teDEmMCQGA1UECQwdQXYuIEhpZGFsZ28gNzcsIENvbC4gR3VlcnJlcm8xDjAMBgNVBBEMBTA2MzAwMQswCQYDVQQGEwJNWDEZMBcGA1UECAwQRGlzdHJpdG8gRmVkZXJhbDESMBAGA1UEBwwJQ295b2Fjw6FuMTQwMgYJKoZIhvcNAQkCDCVSZXNwb25zYWJsZTogQXJhY2VsaSBHYW5kYXJhIEJhdXRpc3RhMIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEA2QEstvgBIPadUjfPd7EB8EfNDXBwyc6sLGPyBZI3k+F5z1ktN3oLM5xA8WUqn8BXf5Bq8KH12Uq96zNBOdqVjeuyDsjIOrYHDNcLKnj1KBhBOpeoi+F2x5Dk8T5I4gA6bfugZ3zihIq34gCbCILfVG6odI25r3XNxTL2u+WCXkxh3ZJ6Lp5rinDoFCcXqbdMntRehgoCNxa4Lc9xm4k33hpqGkEDI7+pxGCGtlXQ5SJpetENGBsZasUhI95wGpFeA1Enh0/NMXkSCH3FIg6UJ0q9XrQOZCFXctaQpE/3CkZBPCksbbE2BMpr3GMRAG3kNcZvBqHiaoU8jLZwGzrvtwIDAQABMA0GCSqGSIb3DQEBBQUAA4IBAQC2Io1QqQkG95Kw8B/HJoe8sbB6sQGbu8wKgUbgnjHyj/Fc7wKF/F5g8HVN4NHDC0EWSpdWTopLsFC2kCjKAtozoy1tGnGR/XBEvMBVp8TfyUgw9r+teWCkLiurP1sbVwDC9rwGXJSjEOhCySiz/1qvvTF2gyPEXP1h+IXNigeXw975TmVaWubBz23O8J0CpboTLDmY+sj/toX1w7Ollx7r0u6pK9H0F3UC7yvV964V18L+btt3pB49+q3/cbuGvDa5qf6ZBbjlWrQgzjlp0pphAax7i4qfVw/C8NT9J4Ui3gGvvlUK8+U73oZdnYxQGd9xOoovyyqHkPQVeUB/nx8U")));
                col.Add(new X509Certificate2(Convert.FromBase64String("MIIDzjCCAragAwIBAgIUMDAwMDAwMDAwMDAwMDAwMDkwMDAwDQYJKoZIhvcNAQEFBQAwfzEYMBYGA1UECgwPQmFuY28gZGUgTWV4aWNvMQswCQYDVQQGEwJNWDElMCMGA1UEAwwcQWdlbmNpYSBSZWdpc3RyYWRvcmEgQ2VudHJhbDEvMC0GA1UECwwmSW5mcmFlc3RydWN0dXJhIEV4dGVuZGlkYSBkZSBTZWd1cmlkYWQwHhcNMDgxMDAzMjEyMzIxWhcNMTYxMDAzMjEyMzIxWjB/MRgwFgYDVQQKDA9CYW5jbyBkZSBNZXhpY28xCzAJBgNVBAYTAk1YMSUwIwYDVQQDDBxBZ2VuY2lhIFJlZ2lzdHJhZG9yYSBDZW50cmFsMS8wLQYDVQQLDCZJbmZyYWVzdHJ1Y3R1cmEgRXh0ZW5kaWRhIGRlIFNlZ3VyaWRhZDCCASIwDQYJKoZIhvcNAQEBBQADggEPADCCAQoCggEBANoRotECuCS5we7MM7adu1sP4WaE3aLC9Qn5v0q+zTGK2vwCoADqpMKGw2w2O0rw7Yx85b1mfdlWV9kUuaj/WOs75zzz0/qCuThPf87ys6Slg8As4ZcaHOY8REeArH5AgTPptamf6dmw/+80r+FYLsUa5U/qiEIdN7tvle2RO0VDcl/TcRb/mxrRqy7dLYCNnM8v2ZsPhQA3le7A1ME4nx9BeoB9RSXrdJ3O9I6jjYsxsSEHHiCyv/segjp204a6slHl2TukIQTxhQHcvg6xQH10VMQBeHLqdkJN5qCP0hLijN4Wf1k3vVdRFHhRyKFREN7dHCmuIN4IUY7Sin5gng0CAwEAAaNCMEAwHQYDVR0RBBYwFIESaWVzQGJhbnhpY28ub3JnLm14MA8GA1UdEwEB/wQFMAMBAf8wDgYDVR0PAQH/BAQDAgEGMA0GCSqGSIb3DQEBBQUAA4IBAQCdG75ZhgDN3n9uGCD2ochE0PkqpXM+9b3b3JB+LqbRa/meqjjlJpCkCw942qp1Jfbj+E78+R4PYwLYiiiNCMZ+X6xsa8KoUkeD1ELfr9HEY6FugLqQ1nzbO0EhyhMTLDRNbRkCv99nIJ4kcklyp5cxatrKzatzBNzJ+ZbTxCtDDrCYMVluTCiG9GAq8Adfd2tE65LkihFBKqmC4CwiYugQP/MN4IKh1jjCAYPwDiZwaqWzkjgqW0UxIyK9xLybf5+FPiAAdlEV5Qyb2SbxguB1v1qHhzQqQ6NJBsQtNfM0nBFHDp3Pk+uTzAQ27mfYSuWX6p+MTwD7XBKRmSIOVa7r")));
                col.Add(new X509Certificate2(Convert.FromBase64String("MIIEXTCCA0WgAwIBAgIUMDAwMDAwMDAwMDAwMDAwMDAwMTAwDQYJKoZIhvcNAQEFBQAwgawxCzAJBgNVBAYTAk1YMQ0wCwYDVQQIDARELkYuMRkwFwYDVQQHDBBDaXVkYWQgZGUgTWV4aWNvMRgwFgYDVQQKDA9CYW5jbyBkZSBNZXhpY28xDTALBgNVBAsMBERTT1AxDDAKBgNVBAMMA0FSQzElMCMGCSqGSIb3DQEJARYWYXJjQGllcy5iYW54aWNvLm9yZy5teDEVMBMGCSqGSIb3DQEJAgwGdmFyaW9zMB4XDTEwMDIxNTIwMjExM1oXDTE4MDIxNTIwMjExM1owgawxCzAJBgNVBAYTAk1YMQ0wCwYDVQQIDARELkYuMRkwFwYDVQQHDBBDaXVkYWQgZGUgTWV4aWNvMRgwFgYDVQQKDA9CYW5jbyBkZSBNZXhpY28xDTALBgNVBAsMBERTT1AxDDAKBgNVBAMMA0FSQzElMCMGCSqGSIb3DQEJARYWYXJjQGllcy5iYW54aWNvLm9yZy5teDEVMBMGCSqGSIb3DQEJAgwGdmFyaW9zMIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAwB/i+Fp0QAp/MM8Hu4QSVZUtVeDn7yVCKkVUzEsgVaCDNAomnUcYsJMYsjFULn35MdBl15ey0l/SidoaYyCHvEYeDhPKJDosvtxXLkh0Tj1/Vz/IWOWVp14CO4RZ4nxZ7xTXugIcAiMnnwAfyA06xFvBamz3zf1TJGmO3PeS45QYNGD8MOBPeL/46LAOVuRIRkUEv/p2dGjr6yvIj68rN2G/GBu8gayakAW8Xd/NU06UXLJlA0RfNFIdW3C8cD1zUFqFP4iPFu/3zoZxUEWEYV6W/CocUrdYIClZOJQYSZ/XvIj9ESdIbdx1u09wj1toQiVuaOENPAD50U9cT06z+QIDAQABo3UwczAdBgNVHQ4EFgQUCcRAIkhrjUkvbDKAJ2b+gBndEF0wDwYDVR0TBAgwBgEB/wIBATALBgNVHQ8EBAMCAeYwEQYJYIZIAYb4QgEBBAQDAgEGMCEGA1UdEQQaMBiBFmFyY0BpZXMuYmFueGljby5vcmcubXgwDQYJKoZIhvcNAQEFBQADggEBAKokUoEZqOCPZlxgb3DVgMomvEs8bR7Il3BHOcbdwwah66BMlmCu42jlVsCVGLyJ+fbherYKM39Kt39ePnugJNTHyQAMqn+NMWu9xvB0+TZtH8144xP6CqVaHgAPkEQYTTIxvzGtJykPh3v8v9RMvWy9iduXLWG7s07obrZLrblMgw4wGj7hNsiZ5KJPAw3eXC6g/ZIZh4IE1P2IGABcloSy4EW15dQPDezRCzlgvnvjN7yscJrsiWKPHMSGXcOtpELcgDkAGIvgOD0NXcE955azbjmh1MekV0TZNpLWUJDeMEg84WvUBoWe/hnKOQ7OBqtB1EFfyMbEl0t5pVQ69g8=")));
            }
            //Allow unkown certificate chains. El certificado raíz del SAT no es valido por alguna razón y el
            //objeto X509Chain siempre regresa error por esta razón (ERROR SAT, NO LIBRERIA!!!!) 

            chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
            //The online revocation check is performed on the whole chain. If disable Online is checked the revocation check is 
            //performed on online mode so when enable online check is performed then if certificate is invalid error will return
            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;

            //Configuración para ignorar los errores previsibles en la cadena de certificados
            chain.ChainPolicy.VerificationFlags =
                X509VerificationFlags.IgnoreCtlNotTimeValid |
                X509VerificationFlags.IgnoreInvalidBasicConstraints | //Ingorar INVALID BASIC CONSTRAINTS del SAT
                X509VerificationFlags.AllowUnknownCertificateAuthority | //Aceptar certificados raíz externos de "entidades de certificación"
                X509VerificationFlags.IgnoreWrongUsage |
                X509VerificationFlags.IgnoreEndRevocationUnknown | //Ignorar lista de revocación desconocida
                X509VerificationFlags.IgnoreCtlSignerRevocationUnknown | //Ignorar lista de revocación desconocida
                X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown | //Ignorar lista de revocación desconocida
                X509VerificationFlags.IgnoreRootRevocationUnknown //Ignorar lista de revocación desconocida
               ;

            //Make sure the revocation mode is set to NoCheck for EntireChain option. This condition is not need for
            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            // These later assignments are the ones in effect: revocation is not checked, and
            // ExcludeRoot replaces the EntireChain value set above.
            // AllowUnknownCertificateAuthority among the flags lets Build finish when the root is
            // not in the system store; trust in the root is then decided by hand against col.
            chain.ChainPolicy.RevocationFlag = X509RevocationFlag.ExcludeRoot;
            chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 0, 30);

            //Add your ExtraStore to the chain policy:
            chain.ChainPolicy.ExtraStore.AddRange(col);
            // The bool returned by Build is ignored. The outcome is judged only from ChainStatus
            // and from the last chain element.
            chain.Build(cert);

            // Statuses are concatenated as "Status - StatusInformation" with no separator of their
            // own. Any line break comes from the status text itself.
            if (chain.ChainStatus.Length > 0)
            {
                foreach (var s in chain.ChainStatus)
                    logstatus += s.Status.ToString() + " - " + s.StatusInformation;
            }
            else
                logstatus = "";

            // UntrustedRoot is expected because the embedded roots are not in the system store.
            // The removal matches the full Spanish status text including its trailing \r\n, so it
            // takes effect only when the system reports that exact wording. Root trust is instead
            // checked below by testing whether the last chain element is contained in col.
            logstatus = logstatus.Replace("UntrustedRoot - Se procesó correctamente una cadena de certificados, pero termina en un certificado de raíz no compatible con el proveedor de confianza.\r\n", "");

            // With the flag false, the InvalidBasicConstraints status is also removed, using the
            // same exact-text match.
            if(!certificado_real_SAT) //Continuar con las pruebas de este programa
                logstatus = logstatus.Replace("InvalidBasicConstraints - No se ha cumplido con una extensión de delimitación básica de certificado.\r\n","");

            //La raíz desconocida se acepta sólo si es una de las raíces del SAT de la colección
            if (!col.Contains(chain.ChainElements[chain.ChainElements.Count - 1].Certificate))
                logstatus += "La cadena no termina en un certificado raíz del SAT.";

            // col is still needed by the Contains check above, so it is cleared only afterwards.
            col.Clear();
            col = null;

            chain.Reset();
            chain = null;
            GC.Collect();

            // Any text left, whether a chain status or the root message, fails with code 315.
            if(logstatus == "")
            {
                return true;
            }

			_mensajeError = "Errores de verificación de cadena de certificados: " + logstatus;
			_codigoError = 315;
			return false;
        }

        //Método para cargar todas las propiedades a la actual instancia de clase en cargarCertificado
        private void cargarPropiedades()
		{
			if(_certificadoX509 == null)
			{
                _mensajeError = "No ha cargado un certificado.";
                _codigoError = 101;
                return ;
			}
			
			try
			{
                // certToXML also sets _modulo, so it runs on every load, before cargarLlavePrivada
                // can compare against it.
                _strXML = certToXML(_certificadoX509);
                _version = _certificadoX509.Version.ToString();
                _asunto = _certificadoX509.Subject;
                _emisor = _certificadoX509.Issuer;
                _validoHasta = _certificadoX509.NotAfter.ToString("s");
                _validoDesde = _certificadoX509.NotBefore.ToString("s");

                // RFC shape: 3 or 4 capital letters (Ñ and & included), then six digits laid out
                // like YYMMDD, then three closing characters. For example "ABC010203XY1" matches.
                var regexRFC = new System.Text.RegularExpressions.Regex("[A-ZÑ&]{3,4}[0-9]{2}[0-1][0-9][0-3][0-9][A-Z,0-9][A-Z,0-9][0-9A]");
                // The search starts at the OID.2.5.4.45 attribute when present, otherwise at the
                // start of Subject, and the first match is taken. No match leaves _rfc as "".
                int startsearch = _certificadoX509.Subject.IndexOf("OID.2.5.4.45=");
                
                if(startsearch < 0)
                    startsearch = 0;

                _rfc = regexRFC.Match(_certificadoX509.Subject, startsearch).Value;
                // FIEL versus SELLO depends only on whether "OU=" appears anywhere in Subject.
                _esFiel = _certificadoX509.Subject.IndexOf("OU=") < 0;

                if (_esFiel)
                    _tipoCertificado = "FIEL";
                else
                    _tipoCertificado = "SELLO";

                // Key size in bits of the certificate's public key, for example 2048.
                _longitudClave = _certificadoX509.PublicKey.Key.KeySize;
				
                _noSerie = serialHexAAscii(_certificadoX509.SerialNumber);
                
                // IndexOf gives -1 when the attribute is absent, so -1 + 14 = 13 signals not found
                // and switches to CN. The name runs to the next ", " or to the end of Subject:
                // "CN=Foo SA, O=X" gives start 3, stop 9 and "Foo SA".
                int startIndex = _certificadoX509.Subject.IndexOf(" OID.2.5.4.41=") + 14;
                if (startIndex == 13)
                    startIndex = _certificadoX509.Subject.IndexOf("CN=") + 3;

                int stopIndex = _certificadoX509.Subject.IndexOf(", ",startIndex);
                if (stopIndex == -1)
                    stopIndex = _certificadoX509.Subject.Length;

                _razonSocial = _certificadoX509.Subject.Substring(startIndex,stopIndex - startIndex).Trim();

                // Same scheme for the issuer: a missing " O=" gives -1 + 3 = 2 and falls back to
                // CN. For "CN=AC X, O=Autoridad Y, C=MX" the start is 11 and the result is
                // "Autoridad Y".
                startIndex = _certificadoX509.Issuer.IndexOf(" O=") + 3;
                if (startIndex == 2)
                    startIndex = _certificadoX509.Issuer.IndexOf("CN=") + 3;

                stopIndex = _certificadoX509.Issuer.IndexOf(", ",startIndex);
                if (stopIndex == -1)
                    stopIndex = _certificadoX509.Issuer.Length;

                _autoridadEmisora = _certificadoX509.Issuer.Substring(startIndex, stopIndex - startIndex).Trim();
			}
			catch (Exception e)
			{
				// On an exception, fields read so far keep their new values and the rest keep
				// their previous ones. The certificate itself stays loaded.
				_mensajeError = "Error al leer las propiedades del certificado. " + e.Message;
				_codigoError = 514;
			}
		}

        //Moétodo para extraer la representación XML del certificado X509
        private string certToXML(X509Certificate2 cert)
        {
            byte[] bytes_modulus;
            byte[] bytes_exponent;

            // GetPublicKey returns the DER-encoded RSA public key, SEQUENCE { INTEGER modulus,
            // INTEGER exponent }, which is walked by hand below.
            var publicKey = cert.GetPublicKey();

            var memoryStream = new MemoryStream(publicKey);
            var binaryReader = new BinaryReader(memoryStream);
            UInt16 tag_int = 0;

            try
            {
                // ReadUInt16 is little-endian, so bytes 30 81 read as 0x8130 (SEQUENCE with one
                // length byte) and 30 82 read as 0x8230 (two length bytes). The length itself is
                // skipped. Any other start, including a short-form length, returns null.
                tag_int = binaryReader.ReadUInt16();
                if (tag_int == 0x8130)
                {
                    binaryReader.ReadByte();    // advance 1 byte
                }
                else if (tag_int == 0x8230)
                {
                    binaryReader.ReadInt16();   // advance 2 bytes
                }
                else
                {
                    return null;
                }

                // The modulus INTEGER is read the same way. 02 81 n has one length byte; 02 82 hi
                // lo has two, and the high byte goes into B and the low byte into A.
                tag_int = binaryReader.ReadUInt16();
                byte byteLength_A = 0;
                byte byteLength_B = 0;
                if (tag_int == 0x8102)
                {
                    byteLength_A = binaryReader.ReadByte();    // advance 1 byte
                }
                else if (tag_int == 0x8202)
                {
                    byteLength_B = binaryReader.ReadByte();
                    byteLength_A = binaryReader.ReadByte();
                }
                else
                {
                    return null;
                }
                
                // Reassembles the length little-endian as A + 256·B. For a 2048-bit key the bytes
                // 02 82 01 01 give B=1 and A=1, so 257.
                byte[] joinedBytes = new byte[] { byteLength_A, byteLength_B, 0x00, 0x00 };
                int modulusLength = BitConverter.ToInt32(joinedBytes, 0);

                int firstBy = binaryReader.PeekChar();
                // DER prefixes a 00 byte when the modulus's top bit is set. That byte is skipped
                // and the length reduced, so 257 becomes the 256 modulus bytes.
                if (firstBy == 0x00)
                {
                    binaryReader.ReadByte(); // advance 1 byte
                    modulusLength -= 1;
                }

                bytes_modulus = binaryReader.ReadBytes(modulusLength);

                // The exponent must be a short-form INTEGER. For example 02 03 01 00 01 gives a
                // 3-byte exponent.
                if (binaryReader.ReadByte() != 0x02)
                {
                    return null; //expect an Integer for the exponent
                }

                int exponentLength = binaryReader.ReadByte();
                bytes_exponent = binaryReader.ReadBytes(exponentLength);

                // Any bytes left after the exponent mean an unexpected layout, so the result is
                // null.
                if (binaryReader.PeekChar() != -1)
                {
                    return null; //expect to be at the end of the stream by now
                }

                // Importing into an RSACryptoServiceProvider and exporting with ToXmlString(false)
                // gives an RSAKeyValue element holding only the Base64 Modulus and Exponent.
                var rSAKeyInfo = new System.Security.Cryptography.RSACryptoServiceProvider();
                System.Security.Cryptography.RSAParameters rSAKeyInfoParam;
                rSAKeyInfoParam = new System.Security.Cryptography.RSAParameters
                {
                    Modulus = bytes_modulus
                };
                // _modulo is written before ImportParameters, so it is already set even if the
                // import then throws.
                _modulo = Encoding.UTF8.GetString(bytes_modulus);
                rSAKeyInfoParam.Exponent = bytes_exponent;
                rSAKeyInfo.ImportParameters(rSAKeyInfoParam);

                return rSAKeyInfo.ToXmlString(false);
            }
            catch (Exception)
            {
                // Every exception maps to null, which leaves _strXML null without an error code.
                return null;
            }
            finally
            {
                // Closing the reader also closes the MemoryStream it wraps.
                binaryReader.Close();
            }
        }

        //Método para obtener un objeto X509 a partir de un archivo. Definido solo para certificados codificados en base 64
        private X509Certificate2 getFilecert(string certfile_name)
		{

			try
			{
				// The first attempt hands the path straight to X509Certificate2.
				return new X509Certificate2(certfile_name);
			}
			catch (System.Security.Cryptography.CryptographicException)
			{
				// Fallback after a CryptographicException: read the file as text, strip the PEM
				// markers and decode the rest as Base64. FromBase64String ignores the line breaks.
				System.IO.StreamReader sr = System.IO.File.OpenText(certfile_name);
                string sr_x509 = sr.ReadToEnd();
                sr.Close();

				StringBuilder objeto_stringbuilder = new StringBuilder(sr_x509);
				objeto_stringbuilder.Replace("-----BEGIN CERTIFICATE-----","");
				objeto_stringbuilder.Replace("-----END CERTIFICATE-----","");

                try
                {
                    var certificadoX509base64 = Convert.FromBase64String(objeto_stringbuilder.ToString());
                    return new X509Certificate2(certificadoX509base64);

                }
                catch (FormatException)
                {
                    // Both failure kinds end as null, which cargarCertificado reports as code 311.
                    // Other exceptions, such as an unreadable file, propagate.
                    return null;
                }
                catch (System.Security.Cryptography.CryptographicException)
                {
                    return null;
                }
            }
		}

        //Método de prueba depuracion
        private void showBytes(string info, byte[] data)
		{
			// Debug helper that writes each byte to the console as two hex digits followed by two
			// spaces. The info argument is not printed.
			for(int i = 1; i <= data.Length; i++)
            {
                Console.Write("{0:X2}  ", data[i-1]);

                if (i % 16 == 0)
                {
                }
            }
		}

        //Método de prueba depuracion
        private void writeKeyBlob(string keyblobfile,byte[] keydata)
		{

			FileStream keyblob = null;

            // Never overwrites: an existing file returns at once, and FileMode.CreateNew fails for
            // one anyway. Failures set only the message, not the code.
            if (File.Exists(keyblobfile))
            {
                return;
            }
			
			try
			{
				keyblob = new FileStream(keyblobfile, FileMode.CreateNew);
				keyblob.Write(keydata, 0 , keydata.Length);
			}
			catch (Exception ex)
			{
				_mensajeError = "Error al escribir en método WriteKeyBlob. " + ex.Message;
			}
			finally
			{
				if (keyblob != null)
					keyblob.Close();
			}
		}
		
        //Método para convertir el número de serie HEX del certificado X509 a su cadena ASCII
        private string serialHexAAscii(string serialHex)
        {
            string serialAscii = "";
            string parHex = "";

            // Takes the hex digits two at a time and turns each pair into the character with that
            // code, so "3030303031" becomes "00001". An odd-length input makes Substring throw on
            // the last digit, which cargarPropiedades records as code 514.
            for (int i = 0; !(i > serialHex.Length - 1); i += 2)
            {
                parHex = serialHex.Substring(i, 2);
                serialAscii = serialAscii + char.ConvertFromUtf32(Convert.ToInt32(parHex, 16));
            }
            return serialAscii;
        }

        #endregion

        #region "Métodos"
        private System.Security.SecureString toSecureString(string Source)
		{
			// Null or empty text gives null. exportarPfx calls this only when the password is not
			// "".
			if (string.IsNullOrEmpty(Source))
				return null;
			
			var result = new System.Security.SecureString ();
			
			// Copies the characters one by one into the SecureString.
			foreach (char nextChar in Source.ToCharArray())
				result.AppendChar (nextChar);
			
			return result;
		}
		#endregion
    }
}
