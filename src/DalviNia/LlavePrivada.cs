/*
 * Opens an encrypted private key with its password through BouncyCastle, moves it into a .NET RSA
 * provider and signs text with it, returning the signature in base 64. None of these methods lets
 * an exception escape. On failure they write MensajeDeError and leave an empty result, so callers
 * check MensajeDeError after each call. A key must be loaded with cargarLlave or cargarLlaveDeB64
 * before sellarCadenaSha256 can sign.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace CYVEVIK.DalviNia
{
    //Llave privada del SAT (.key): PKCS#8 DER cifrado con la contraseña de la llave
    public class LlavePrivada
    {
        private RSACryptoServiceProvider _llaveRSA;
        private string _modulo = "";
        private string _mensajeError = "";

        public string MensajeDeError
        {
            get { return _mensajeError; }
        }

        public RSACryptoServiceProvider LlavePrivadaRSA
        {
            get { return _llaveRSA; }
        }

        //Módulo de la llave en la misma forma en que Certificado guarda el del certificado
        public string Modulus
        {
            get { return _modulo; }
        }

        public void cargarLlave(byte[] bytes_llave, string clave_llave)
        {
            // Clearing the key and modulus first means a failed load leaves no earlier key usable.
            // sellarCadenaSha256 then reports that no key is loaded.
            _mensajeError = "";
            _llaveRSA = null;
            _modulo = "";
            try
            {
                // A wrong password or a damaged file throws from DecryptKey, and a key that is not
                // RSA throws on the cast. Both end in the catch below with the same message.
                RsaPrivateCrtKeyParameters llave = (RsaPrivateCrtKeyParameters)PrivateKeyFactory.DecryptKey(clave_llave.ToCharArray(), bytes_llave);
                RSAParameters parametros = DotNetUtilities.ToRSAParameters(llave);
                _llaveRSA = new RSACryptoServiceProvider();
                _llaveRSA.ImportParameters(parametros);
                _modulo = Encoding.UTF8.GetString(parametros.Modulus);
            }
            catch (Exception ex)
            {
                _mensajeError = "No se pudo abrir la llave privada, verifique la contraseña: " + ex.Message;
            }
        }

        public void cargarLlaveDeB64(string llave_b64, string clave_llave)
        {
            byte[] bytes_llave;
            try
            {
                bytes_llave = Convert.FromBase64String(llave_b64);
            }
            catch (Exception ex)
            {
                // Unlike cargarLlave, this path does not clear the key and modulus, so a key
                // loaded earlier stays usable after an invalid base 64 string.
                _mensajeError = "La llave en base 64 no es válida: " + ex.Message;
                return;
            }
            cargarLlave(bytes_llave, clave_llave);
        }

        public string sellarCadenaSha256(string cadena)
        {
            if (_llaveRSA == null)
            {
                _mensajeError = "No ha cargado una llave privada.";
                return "";
            }
            try
            {
                // RSACryptoServiceProvider signs with PKCS#1 v1.5 over the SHA-256 hash of the
                // UTF-8 bytes. A verifier must encode the text the same way.
                byte[] firma = _llaveRSA.SignData(Encoding.UTF8.GetBytes(cadena), CryptoConfig.MapNameToOID("SHA256"));
                return Convert.ToBase64String(firma);
            }
            catch (Exception ex)
            {
                _mensajeError = "Error al sellar la cadena: " + ex.Message;
                return "";
            }
        }
    }
}
