using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using CYVEVIK;
using Xunit;

//libgdiplus (QR y PDF) y la carga de ensamblados de Mono fallan con pruebas en paralelo
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CYVEVIK.Tests
{
    //Lo que varias pruebas comparten: los datos de prueba y una factura CFDI 4.0 como la arma un programa
    static class Comun
    {
        /// <summary>
        /// Password of Datos/emisor.key; every test that seals passes it together with that file.
        /// </summary>
        public const string Clave = "12345678a";

        public static string Datos(string archivo)
        {
            // Resolved from the test assembly's directory rather than the working directory, so
            // the Datos folder must be copied next to the built tests.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Datos", archivo);
        }

        public static GeneraCFDI FacturaBase40()
        {
            GeneraCFDI cfdi = new GeneraCFDI();
            cfdi.agregarCertificado(Datos("emisor.cer"));
            // The amounts add up: 600 + 400 = 1000 with 96 + 64 = 160 of tax at 0.16, total 1160,
            // so a test that appends a complement is judged on that complement alone.
            cfdi.agregarComprobante40("A", "100", "2026-12-01T10:00:00", "01", "", 1000, 0, "MXN", "", 1160,
                "I", "PUE", "01000", "", "01");
            cfdi.agregarEmisor("EKU9003173C9", "ESCUELA KEMPER URGATE", "601");
            cfdi.agregarReceptor("XAXX010101000", "PUBLICO EN GENERAL", "", "", "S01", "01000", "616");
            cfdi.agregarConcepto("01010101", "P1", 1, "H87", "Pieza", "Producto uno", 600, 600, 0, "02");
            cfdi.agregarImpuestoConceptoTraslado(600, "002", "Tasa", 0.16, 96);
            cfdi.agregarConcepto("01010101", "P2", 2, "H87", "Pieza", "Producto dos", 200, 400, 0, "02");
            cfdi.agregarImpuestoConceptoTraslado(400, "002", "Tasa", 0.16, 64);
            cfdi.agregarImpuestos(0, 160);
            cfdi.agregarTraslado("002", "Tasa", 0.16, 160, 1000);
            return cfdi;
        }

        //Verifica el Sello de un CFDI sellado con la llave pública de su certificado, sobre la cadena dada
        public static bool SelloValido(string xml, string cadena)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            X509Certificate2 cert = new X509Certificate2(Convert.FromBase64String(doc.DocumentElement.GetAttribute("Certificado")));
            // Throws InvalidCastException if the certificate's key is not an
            // RSACryptoServiceProvider.
            RSACryptoServiceProvider rsa = (RSACryptoServiceProvider)cert.PublicKey.Key;
            // Checks the exact UTF-8 bytes of the given cadena with SHA-256, so it must be the
            // same string that was signed.
            return rsa.VerifyData(Encoding.UTF8.GetBytes(cadena), CryptoConfig.MapNameToOID("SHA256"),
                Convert.FromBase64String(doc.DocumentElement.GetAttribute("Sello")));
        }
    }
}
