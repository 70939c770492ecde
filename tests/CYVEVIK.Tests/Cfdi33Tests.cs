/*
 * Builds a 3.3 invoice with two concepts, each carrying a 0.16 transfer tax, and seals it with the
 * test key. It then checks the XML namespace, pieces of the original chain and the seal.
 */
using System.Xml;
using Xunit;

namespace CYVEVIK.Tests
{
    public class Cfdi33Tests
    {
        [Fact]
        public void GeneraXML_SellaUnCfdi33QueSeVerificaSobreSuCadenaOriginal()
        {
            GeneraCFDI cfdi = new GeneraCFDI();
            cfdi.agregarCertificado(Comun.Datos("emisor.cer"));
            // Subtotal 1000 = 600 + 2 × 200 and total 1160 = 1000 + 160; the concept taxes 96 and
            // 64 are 0.16 times their bases and add up to the 160 given to agregarImpuestos.
            cfdi.agregarComprobante33("B", "33", "2026-12-01T10:00:00", "01", "", 1000, 0, "MXN", "", 1160,
                "I", "PUE", "01000", "");
            cfdi.agregarEmisor("EKU9003173C9", "ESCUELA KEMPER URGATE", "601");
            cfdi.agregarReceptor("XAXX010101000", "PUBLICO EN GENERAL", "", "", "G03");
            cfdi.agregarConcepto("01010101", "P1", 1, "H87", "Pieza", "Producto uno", 600, 600, 0);
            cfdi.agregarImpuestoConceptoTraslado(600, "002", "Tasa", 0.16, 96);
            cfdi.agregarConcepto("01010101", "P2", 2, "H87", "Pieza", "Producto dos", 200, 400, 0);
            cfdi.agregarImpuestoConceptoTraslado(400, "002", "Tasa", 0.16, 64);
            cfdi.agregarImpuestos(0, 160);
            cfdi.agregarTraslado("002", "Tasa", 0.16, 160);
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);

            Assert.True(cfdi.MensajeError == "", cfdi.CodigoError + " " + cfdi.MensajeError);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(cfdi.Xml);
            Assert.Equal("http://www.sat.gob.mx/cfd/3", doc.DocumentElement.NamespaceURI);
            // The certificate number read from emisor.cer appears in the chain, though it is never
            // passed to agregarComprobante33; amounts appear with two decimals and the rate with
            // six.
            Assert.StartsWith("||3.3|B|33|2026-12-01T10:00:00|01|30001000000400002495|1000.00|MXN|1160.00|I|PUE|01000|EKU9003173C9|ESCUELA KEMPER URGATE|601|XAXX010101000|PUBLICO EN GENERAL|G03|", cfdi.CadenaOriginal);
            Assert.Contains("|Producto dos|200.00|400.00|400.00|002|Tasa|0.160000|64.00|", cfdi.CadenaOriginal);
            Assert.EndsWith("|002|Tasa|0.160000|160.00|160.00||", cfdi.CadenaOriginal);
            Assert.True(Comun.SelloValido(cfdi.Xml, cfdi.CadenaOriginal));
        }
    }
}
