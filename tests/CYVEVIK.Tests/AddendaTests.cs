/*
 * Checks that data added outside the fiscal fields reaches the sealed output but not the cadena
 * original, so the seal stays valid. Both tests seal through Sellar. One builds the invoice in
 * code and adds nómina descriptions as an addenda; the other reads a text layout with hotel lines.
 * Each then compares cfdi.Xml or cfdi.InfoAdicional against cfdi.CadenaOriginal.
 */
using System;
using System.IO;
using System.Xml;
using Xunit;

namespace CYVEVIK.Tests
{
    //Datos adicionales y addenda, fuera de la cadena original
    public class AddendaTests
    {
        //Una factura de hotel en el layout de texto: dos renglones [Dato_Adicional_Hoteles]
        internal static readonly string LayoutHotel = string.Join("\n",
            "[Comprobante_40]|A|100|2026-12-01T10:00:00|01||1000|0|MXN||1160|I|PUE|01000||01",
            "[Emisor]|EKU9003173C9|ESCUELA KEMPER URGATE|601|",
            "[Receptor]|XAXX010101000|PUBLICO EN GENERAL|||S01|01000|616",
            "[Concepto]|90111800|H1|1|E48|Servicio|Hospedaje|1000|1000|0|02",
            "[Concepto_ImpuestoTraslado]|1000|002|Tasa|0.16|160",
            "[Impuestos]|0|160",
            "[Impuestos_Traslado]|002|Tasa|0.16|160|1000",
            "[Dato_Adicional_Hoteles]|F1|Huesped Uno|2026-11-28|2026-11-30|Doble|2|2|101",
            "[Dato_Adicional_Hoteles]|F2|Huesped Dos|2026-11-29|2026-11-30|Sencilla|1|1|102");

        /// <summary>
        /// Fails the test with the error code and message if generation fails, then asserts the
        /// seal check on the cadena original. It returns the same instance so a call can be nested.
        /// </summary>
        static GeneraCFDI Sellar(GeneraCFDI cfdi)
        {
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);
            Assert.True(cfdi.MensajeError == "", cfdi.CodigoError + " " + cfdi.MensajeError);
            Assert.True(Comun.SelloValido(cfdi.Xml, cfdi.CadenaOriginal));
            return cfdi;
        }

        [Fact]
        public void AgregaInfoNomina_EscribeLaAddendaEnElXmlSelladoFueraDeLaCadena()
        {
            GeneraCFDI cfdi = Comun.FacturaBase40();
            cfdi.AgregaInfoNomina("Quincena 1");
            cfdi.AgregaInfoNomina("Aguinaldo");
            Sellar(cfdi);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(cfdi.Xml);
            XmlNodeList info = doc.GetElementsByTagName("InfoNomina");
            // Each AgregaInfoNomina call yields one InfoNomina in call order, so the second holds
            // Aguinaldo. The grandparent check means one wrapper element sits between InfoNomina
            // and cfdi:Addenda.
            Assert.Equal(2, info.Count);
            Assert.Equal("cfdi:Addenda", info[0].ParentNode.ParentNode.Name);
            Assert.Equal("Aguinaldo", ((XmlElement)info[1]).GetAttribute("Descripcion"));
            Assert.DoesNotContain("Quincena", cfdi.CadenaOriginal);
            // Sealing an untouched base invoice gives the same cadena, which shows the addenda
            // adds nothing to it.
            Assert.Equal(Sellar(Comun.FacturaBase40()).CadenaOriginal, cfdi.CadenaOriginal);
        }

        [Fact]
        public void LayoutConDatosDeHotel_LlenaLaInfoAdicionalDeLaFactura()
        {
            GeneraCFDI cfdi = new GeneraCFDI();
            cfdi.LeerLayout(LayoutHotel, Convert.ToBase64String(File.ReadAllBytes(Comun.Datos("emisor.cer"))));
            Sellar(cfdi);

            XmlDocument info = new XmlDocument();
            // Dropping the cfdi: prefix lets the plain names Hoteles and Huesped be selected
            // without a namespace manager.
            info.LoadXml(cfdi.InfoAdicional.Replace("cfdi:", ""));
            XmlNodeList hoteles = info.DocumentElement.SelectNodes("Hoteles");
            Assert.Equal(2, hoteles.Count);
            Assert.Equal("Huesped Uno", hoteles[0]["Huesped"].InnerText);
            // The second layout line ends in 102, so both line order and the last field carry
            // through to the second element.
            Assert.Equal("102", hoteles[1]["NoHabitacion"].InnerText);
            Assert.DoesNotContain("Huesped", cfdi.CadenaOriginal);
        }
    }
}
