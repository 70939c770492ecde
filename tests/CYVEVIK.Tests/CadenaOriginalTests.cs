/*
 * Checks what can be done with a CFDI already sealed: write it out and read it back, rebuild its
 * cadena, reseal it with a second certificate, transform it with a stylesheet from a file, and
 * seal with a wrong password. Sellado gives the sealed base 4.0 invoice these tests start from.
 */
using System;
using System.IO;
using Xunit;

namespace CYVEVIK.Tests
{
    public class CadenaOriginalTests
    {
        static GeneraCFDI Sellado()
        {
            GeneraCFDI cfdi = Comun.FacturaBase40();
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);
            Assert.True(cfdi.MensajeError == "", cfdi.CodigoError + " " + cfdi.MensajeError);
            return cfdi;
        }

        /// <summary>
        /// Base64 of a test data file. ResellarXMLBase64 and GenerarSello take key and certificate
        /// this way, while GeneraXML takes the key as a path.
        /// </summary>
        static string B64(string archivo)
        {
            return Convert.ToBase64String(File.ReadAllBytes(Comun.Datos(archivo)));
        }

        [Fact]
        public void LeerXML_GenerarCadenaOriginal_DaLaCadenaDelSelloYResellarCambiaDeCertificado()
        {
            GeneraCFDI sellado = Sellado();
            string carpeta = Path.GetTempPath();
            // A GUID name keeps parallel runs apart in the shared temp folder.
            string nombre = Guid.NewGuid().ToString("N") + ".xml";
            GeneraCFDI cfdi = new GeneraCFDI();
            cfdi.EscribirXML(sellado.Xml, carpeta, nombre);
            string ruta = Path.Combine(carpeta, nombre);
            Assert.True(File.Exists(ruta), cfdi.MensajeError);

            cfdi.LeerXML(ruta);
            cfdi.GenerarCadenaOriginal(cfdi.Xml);
            // Reading the file back and transforming it again must give exactly the cadena that
            // was sealed.
            Assert.Equal(sellado.CadenaOriginal, cfdi.CadenaOriginal);
            Assert.Equal("XAXX010101000", cfdi.LeerValorXML(cfdi.Xml, "Rfc", "cfdi:Receptor"));
            Assert.Equal(Convert.ToBase64String(File.ReadAllBytes(ruta)), cfdi.ObtenerB64(ruta));
            File.Delete(ruta);

            GeneraCFDI resellado = new GeneraCFDI();
            resellado.ResellarXMLBase64(sellado.Xml, B64("emisor2.cer"), B64("emisor2.key"), Comun.Clave);
            Assert.True(resellado.MensajeError == "", resellado.CodigoError + " " + resellado.MensajeError);
            Assert.Equal("30001000000400002496", resellado.LeerValorXML(resellado.Xml, "NoCertificado", "Comprobante"));
            Assert.Contains(B64("emisor2.cer"), resellado.Xml);
            // Only the certificate number differs in the cadena, yet the seal changes because the
            // key does.
            Assert.Equal(sellado.CadenaOriginal.Replace("30001000000400002495", "30001000000400002496"), resellado.CadenaOriginal);
            Assert.NotEqual(sellado.SelloCfdi, resellado.SelloCfdi);
            Assert.True(Comun.SelloValido(resellado.Xml, resellado.CadenaOriginal));
        }

        [Fact]
        public void RutaXslt_UsaElArchivoDado()
        {
            string xslt = Path.GetTempFileName();
            File.WriteAllText(xslt, "<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\">" +
                "<xsl:output method=\"text\" encoding=\"UTF-8\"/><xsl:template match=\"/\">||<xsl:value-of select=\"/*/@Folio\"/>||</xsl:template></xsl:stylesheet>");
            GeneraCFDI cfdi = new GeneraCFDI();
            cfdi.RutaXslt = xslt;
            // The stylesheet prints only Folio between ||, so ||100|| shows the file at RutaXslt
            // replaced the built-in transform.
            cfdi.GenerarCadenaOriginal(Sellado().Xml);
            File.Delete(xslt);
            Assert.Equal("||100||", cfdi.CadenaOriginal);
        }

        [Fact]
        public void GenerarSello_ConClaveEquivocadaDa502()
        {
            GeneraCFDI cfdi = new GeneraCFDI();
            cfdi.agregarCertificado(Comun.Datos("emisor.cer"));
            // Asked for directly, with no GeneraXML, a seal with a wrong password must give 502
            // and a message.
            cfdi.GenerarSello(B64("emisor.key"), "otra");
            Assert.Equal(502, cfdi.CodigoError);
            Assert.NotEqual("", cfdi.MensajeError);
        }
    }
}
