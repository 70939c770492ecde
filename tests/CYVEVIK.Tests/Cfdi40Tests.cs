/*
 * Seals the 4.0 invoice built by Comun.FacturaBase40 and checks the namespace, a non-empty Sello
 * attribute, pieces of the original chain and Comun.SelloValido over the XML and chain.
 */
using System.Xml;
using Xunit;

namespace CYVEVIK.Tests
{
    public class Cfdi40Tests
    {
        [Fact]
        public void GeneraXML_SellaUnCfdi40QueSeVerificaSobreSuCadenaOriginal()
        {
            GeneraCFDI cfdi = Comun.FacturaBase40();
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);

            Assert.True(cfdi.MensajeError == "", cfdi.CodigoError + " " + cfdi.MensajeError);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(cfdi.Xml);
            Assert.Equal("http://www.sat.gob.mx/cfd/4", doc.DocumentElement.NamespaceURI);
            Assert.NotEqual("", doc.DocumentElement.GetAttribute("Sello"));
            Assert.StartsWith("||4.0|A|100|2026-12-01T10:00:00|01|30001000000400002495|1000.00|MXN|1160.00|I|01|PUE|01000|EKU9003173C9|", cfdi.CadenaOriginal);
            // Unlike 3.3, the 4.0 chain has an extra field after each concept's amount ("02") and
            // after the invoice type ("01").
            Assert.Contains("|Producto dos|200.00|400.00|02|400.00|002|Tasa|0.160000|64.00|", cfdi.CadenaOriginal);
            Assert.EndsWith("||", cfdi.CadenaOriginal);
            Assert.True(Comun.SelloValido(cfdi.Xml, cfdi.CadenaOriginal));
        }
    }
}
