/*
 * Exercises Certificado and LlavePrivada from DalviNia: loading a certificate from a path, bytes
 * or base 64, reading its properties, exporting it as PEM, base 64, XML and PFX, checking its
 * chain, and sealing text with the private key. Input files come from Comun.Datos and the key
 * password from Comun.Clave, and outputs go to fresh temporary folders from Carpeta. Each failure
 * case asserts the numeric CodigoDeError and, where the test checks it, MensajeDeError.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using CYVEVIK.DalviNia;
using Xunit;

namespace CYVEVIK.Tests
{
    //DalviNia.Certificado y DalviNia.LlavePrivada como las usa un programa
    public class CertificadoTests
    {
        /// <summary>
        /// Mono is detected by whether the Mono.Runtime type exists;
        /// CargarLlavePrivada_LlaveDelCertificado expects different codes when it does.
        /// </summary>
        static readonly bool EnMono = Type.GetType("Mono.Runtime") != null;

        /// <summary>
        /// Creates a new folder under the temp path, named with a GUID in N form (32 hex digits),
        /// so tests never share files. The folders are not deleted afterwards.
        /// </summary>
        static string Carpeta()
        {
            string carpeta = Path.Combine(Path.GetTempPath(), "cert" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(carpeta);
            return carpeta;
        }

        [Theory]
        [InlineData("ruta")]
        [InlineData("bytes")]
        [InlineData("b64")]
        public void CargarCertificado_LeeLasPropiedadesDelCertificado(string forma)
        {
            // All three load forms get the same DER bytes, so each must report the same
            // properties.
            byte[] der = File.ReadAllBytes(Comun.Datos("emisor.cer"));
            Certificado cert = forma == "ruta" ? new Certificado(Comun.Datos("emisor.cer")) : new Certificado();
            if (forma == "bytes") cert.cargarCertificado(der);
            if (forma == "b64") cert.cargarCertificadoDeB64(Convert.ToBase64String(der));

            Assert.Equal(0, cert.CodigoDeError);
            Assert.Equal("EKU9003173C9", cert.RFC);
            Assert.Equal("30001000000400002495", cert.NoSerie);
            // The validity dates are compared as local time in sortable "s" format. The expected
            // UTC instants are therefore converted with ToLocalTime, so the result does not depend
            // on the machine's time zone.
            Assert.Equal(new DateTime(2026, 12, 10, 17, 59, 14, DateTimeKind.Utc).ToLocalTime().ToString("s"), cert.ValidoDesde);
            Assert.Equal(new DateTime(2030, 12, 29, 17, 59, 14, DateTimeKind.Utc).ToLocalTime().ToString("s"), cert.ValidoHasta);
            Assert.Equal("SELLO", cert.TipoCertificado);
            Assert.Equal("ESCUELA KEMPER URGATE", cert.RazonSocial);
            Assert.Equal(2048, cert.LongitudDeClavePublica);
        }

        [Fact]
        public void Exportar_PemB64YXml_SonElMismoCertificado()
        {
            Certificado cert = new Certificado(Comun.Datos("emisor.cer"));
            byte[] der = File.ReadAllBytes(Comun.Datos("emisor.cer"));
            string carpeta = Carpeta();

            //El archivo toma la extensión .pem en la carpeta dada; openssl lo lee como el mismo certificado
            cert.exportarPem(Path.Combine(carpeta, "emisor.cer"));
            Assert.Equal(0, cert.CodigoDeError);
            string derOpenssl = Path.Combine(carpeta, "emisor.der");
            // openssl must be on the PATH. It turns the exported PEM back into DER, and byte
            // equality with the original file shows the PEM holds exactly the same certificate.
            Process p = Process.Start(new ProcessStartInfo("openssl", "x509 -in \"" + Path.Combine(carpeta, "emisor.pem") + "\" -outform DER -out \"" + derOpenssl + "\"") { UseShellExecute = false });
            p.WaitForExit();
            Assert.Equal(der, File.ReadAllBytes(derOpenssl));

            Assert.Equal(Convert.ToBase64String(der), cert.exportarB64());

            // The expected XML carries only the public modulus and exponent in base 64, with no
            // whitespace, so exportarXml must match this exact string.
            RSAParameters publica = ((RSA)new X509Certificate2(der).PublicKey.Key).ExportParameters(false);
            Assert.Equal("<RSAKeyValue><Modulus>" + Convert.ToBase64String(publica.Modulus) + "</Modulus><Exponent>"
                + Convert.ToBase64String(publica.Exponent) + "</Exponent></RSAKeyValue>", cert.exportarXml());
        }

        [Fact]
        public void VerificarCadena_CertificadoDePruebaNoEncadenaALaAC_Da315()
        {
            Certificado cert = new Certificado(Comun.Datos("emisor.cer"));
            // The test certificate does not chain to a SAT root, so verification returns false
            // with 315. The message starts with the chain status and ends with the root check.
            Assert.False(cert.verificarCadenaCertificados(false));
            Assert.Equal(315, cert.CodigoDeError);
            Assert.StartsWith("Errores de verificación de cadena de certificados: UntrustedRoot", cert.MensajeDeError);
            Assert.EndsWith("La cadena no termina en un certificado raíz del SAT.", cert.MensajeDeError);

            // Passing a path to a file that does not exist gives 202 instead.
            Assert.False(cert.verificarCadenaCertificados(Comun.Datos("no-existe.cer"), false));
            Assert.Equal(202, cert.CodigoDeError);
        }

        [Theory]
        [InlineData("", 111)]
        [InlineData("no-existe.cer", 211)]
        [InlineData("emisor.key", 311)]
        public void CargarCertificado_RutaInvalida(string archivo, int codigo)
        {
            // The empty case is passed as is, not joined to the data folder, so it reaches the
            // empty-path code 111. A key file given as a certificate gives 311.
            Certificado cert = new Certificado(archivo == "" ? "" : Comun.Datos(archivo));
            Assert.Equal(codigo, cert.CodigoDeError);
            Assert.Null(cert.CertificadoOriginal);
        }

        [Theory]
        [InlineData("", 112)]
        [InlineData("@@no es base 64@@", 313)]
        public void CargarCertificadoDeB64_Invalido(string b64, int codigo)
        {
            Certificado cert = new Certificado();
            cert.cargarCertificadoDeB64(b64);
            Assert.Equal(codigo, cert.CodigoDeError);
        }

        [Fact]
        public void CargarCertificado_BytesInvalidos_Da312()
        {
            Certificado cert = new Certificado();
            // Three bytes are accepted as input to the byte overload but are not a certificate, so
            // the content error 312 is expected.
            cert.cargarCertificado(new byte[] { 1, 2, 3 });
            Assert.Equal(312, cert.CodigoDeError);
        }

        [Fact]
        public void SinCertificado_CadaMetodoDa101()
        {
            string xml = Path.Combine(Carpeta(), "a.xml");
            File.WriteAllText(xml, "<a/>");
            // Each call gets its own new Certificado, so a code left by one method cannot satisfy
            // the next assertion. cargarLlavePrivada is included because a key can only be
            // attached to a loaded certificate.
            List<Action<Certificado>> metodos = new List<Action<Certificado>>
            {
                c => Assert.Null(c.exportarB64()),
                c => Assert.Null(c.exportarXml()),
                c => c.exportarPem(xml),
                c => c.exportarPfx(xml, "x"),
                c => Assert.Null(c.sellarCadenaXML("<a/>")),
                c => c.sellarArchivoXML(xml),
                c => Assert.Null(c.sellarCadenaSha1("a")),
                c => Assert.Null(c.sellarCadenaSha256("a")),
                c => Assert.Null(c.sellarCadenaSha512("a")),
                c => Assert.False(c.verificarCadenaCertificados(false)),
                c => c.cargarLlavePrivada(new LlavePrivada()),
            };
            foreach (Action<Certificado> metodo in metodos)
            {
                Certificado cert = new Certificado();
                metodo(cert);
                Assert.Equal(101, cert.CodigoDeError);
                Assert.Equal("No ha cargado un certificado.", cert.MensajeDeError);
            }
        }

        [Fact]
        public void SinLlave_SellarYExportarPfxDan102()
        {
            string carpeta = Carpeta();
            string xml = Path.Combine(carpeta, "a.xml");
            File.WriteAllText(xml, "<a/>");
            // A certificate is loaded but no key, so every method that needs the key must give
            // 102.
            List<Action<Certificado>> metodos = new List<Action<Certificado>>
            {
                c => Assert.Null(c.sellarCadenaSha1("a")),
                c => Assert.Null(c.sellarCadenaSha256("a")),
                c => Assert.Null(c.sellarCadenaSha512("a")),
                c => c.sellarArchivoXML(xml),
                c => c.exportarPfx(Path.Combine(carpeta, "a.pfx"), "x"),
            };
            foreach (Action<Certificado> metodo in metodos)
            {
                Certificado cert = new Certificado(Comun.Datos("emisor.cer"));
                metodo(cert);
                Assert.Equal(102, cert.CodigoDeError);
            }
            // These checks show the key is checked before any file is touched: the XML stays
            // unchanged and no PFX is created.
            Assert.Equal("<a/>", File.ReadAllText(xml));
            Assert.False(File.Exists(Path.Combine(carpeta, "a.pfx")));
        }

        [Fact]
        public void Exportar_RutaVaciaOCarpetaInexistente()
        {
            // One certificate is reused, so each assertion reads the code left by the call just
            // before it. A missing folder gives 201 and an empty PFX path gives 113. Blank XML
            // text gives 114 and an empty string, not the null of the no-certificate case.
            Certificado cert = new Certificado(Comun.Datos("emisor.cer"));
            cert.exportarPem(Path.Combine(Carpeta(), "no", "x.pem"));
            Assert.Equal(201, cert.CodigoDeError);
            cert.exportarPfx("", "x");
            Assert.Equal(113, cert.CodigoDeError);
            Assert.Equal("", cert.sellarCadenaXML(" "));
            Assert.Equal(114, cert.CodigoDeError);
        }

        //En Mono X509Certificate2.PrivateKey no se puede asignar: la llave no queda en el certificado (314)
        [Fact]
        public void CargarLlavePrivada_LlaveDelCertificado()
        {
            LlavePrivada llave = new LlavePrivada();
            // The DER key file is opened with its password; an empty MensajeDeError confirms it
            // opened before it is attached.
            llave.cargarLlave(File.ReadAllBytes(Comun.Datos("emisor.key")), Comun.Clave);
            Assert.Equal("", llave.MensajeDeError);

            Certificado cert = new Certificado(Comun.Datos("emisor.cer"));
            cert.cargarLlavePrivada(llave);
            Assert.Equal(EnMono ? 314 : 0, cert.CodigoDeError);

            //El PFX queda en la carpeta dada con la llave; la llave que el certificado rechazó no se guarda: sin ella, 102
            string carpeta = Carpeta();
            cert.exportarPfx(Path.Combine(carpeta, "emisor.cer"), "x");
            if (EnMono) Assert.Equal(102, cert.CodigoDeError);
            else Assert.True(new X509Certificate2(Path.Combine(carpeta, "emisor.pfx"), "x").HasPrivateKey);
        }

        [Fact]
        public void LlavePrivada_SellaSha256VerificableConElCertificado()
        {
            LlavePrivada llave = new LlavePrivada();
            llave.cargarLlaveDeB64(Convert.ToBase64String(File.ReadAllBytes(Comun.Datos("emisor.key"))), Comun.Clave);
            // The seal is base 64 text. It must verify against the certificate's public key over
            // the UTF-8 bytes of the same string with SHA-256, which shows key and certificate
            // form a pair.
            string sello = llave.sellarCadenaSha256("||4.0|A|100||");

            RSACryptoServiceProvider publica = (RSACryptoServiceProvider)new X509Certificate2(Comun.Datos("emisor.cer")).PublicKey.Key;
            Assert.True(publica.VerifyData(Encoding.UTF8.GetBytes("||4.0|A|100||"), CryptoConfig.MapNameToOID("SHA256"), Convert.FromBase64String(sello)));
        }

        [Theory]
        [InlineData("clave", "No se pudo abrir la llave privada, verifique la contraseña: ")]
        [InlineData("b64", "La llave en base 64 no es válida: ")]
        [InlineData("sellar", "No ha cargado una llave privada.")]
        public void LlavePrivada_Errores(string caso, string mensaje)
        {
            LlavePrivada llave = new LlavePrivada();
            if (caso == "clave") llave.cargarLlave(File.ReadAllBytes(Comun.Datos("emisor.key")), "otra");
            if (caso == "b64") llave.cargarLlaveDeB64("@@", Comun.Clave);
            // With no key loaded, sealing returns an empty string. In every case the message
            // begins with the listed prefix and LlavePrivadaRSA stays null.
            if (caso == "sellar") Assert.Equal("", llave.sellarCadenaSha256("a"));
            Assert.StartsWith(mensaje, llave.MensajeDeError);
            Assert.Null(llave.LlavePrivadaRSA);
        }
    }
}
