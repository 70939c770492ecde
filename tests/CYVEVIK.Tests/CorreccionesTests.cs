using System;
using System.Drawing;
using System.IO;
using System.Xml;
using CYVEVIK.DalviNia;
using Xunit;
using ZXing;

namespace CYVEVIK.Tests
{
    //Regla de nómina, QR, importe con letra, GenerarSello y Certificado
    public class CorreccionesTests
    {
        //Un CFDI 4.0 de nómina da 135 y uno 3.3 sin FormaPago da 39: la revisión regresa con su mensaje, sin excepción
        [Theory]
        [InlineData(true, "Comprobante de nómina inconsistente.")]
        [InlineData(false, "FormaPago incorrecta.")]
        public void ValidacionesAdicionales_RegresaConElMensajeDeLaRegla(bool cfdi40, string mensaje)
        {
            GeneraCFDI cfdi = NominaTests.Nomina(cfdi40);
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(cfdi.Xml);
            // Removed only from the parsed copy after GeneraXML, so generation succeeds and only
            // ValidacionesAdicionales sees the missing attribute.
            doc.DocumentElement.RemoveAttribute("FormaPago");

            // The result is true even though a rule failed; the failure is checked through the
            // message list.
            Assert.True(cfdi.ValidacionesAdicionales(doc.DocumentElement));
            Assert.Contains(cfdi.Esquema.Errores.Mensajes, m => m.StartsWith(mensaje));
        }

        //El QR de cada CFDI timbrado que se le da al objeto lleva el fe de su propio Sello
        [Fact]
        public void GenerarQrCode_DeUnSegundoCfdiLlevaSuSello()
        {
            GeneraCFDI cfdi = new GeneraCFDI();
            // One object is reused for both values of Xml, so the second QR must come from the
            // current Xml. fe is the last eight characters of the Sello, for example AAAA1111.
            foreach (string fe in new[] { "AAAA1111", "BBBB2222" })
            {
                cfdi.Xml = "<cfdi:Comprobante xmlns:cfdi=\"http://www.sat.gob.mx/cfd/4\" Version=\"4.0\" Total=\"1160.00\" Sello=\"c2VsbG8" + fe + "\">" +
                    "<cfdi:Emisor Rfc=\"EKU9003173C9\"/><cfdi:Receptor Rfc=\"XAXX010101000\"/><cfdi:Complemento><tfd:TimbreFiscalDigital " +
                    "xmlns:tfd=\"http://www.sat.gob.mx/TimbreFiscalDigital\" UUID=\"5FB2822E-396D-4725-8521-CDC4BDD20CCF\"/></cfdi:Complemento></cfdi:Comprobante>";
                using (Bitmap imagen = new Bitmap(new MemoryStream(cfdi.GenerarQrCode())))
                    Assert.Equal("https://verificacfdi.facturaelectronica.sat.gob.mx/default.aspx?id=5FB2822E-396D-4725-8521-CDC4BDD20CCF&fe=" + fe +
                        "&re=EKU9003173C9&rr=XAXX010101000&tt=0000001160.000000", new BarcodeReader { Options = { PureBarcode = true, TryHarder = true } }.Decode(imagen)?.Text);
            }
        }

        /// <summary>
        /// 0.50 is spelled with CERO before its 50/100 centavos; the double space before MXN is
        /// part of the expected text for mil millones.
        /// </summary>
        [Theory]
        [InlineData(0.50, "(CERO MXN 50/100)")]
        [InlineData(1000000000, "(UN MIL MILLONES  MXN 00/100)")]
        public void NumeroALetras_CentavosSolosYMilMillones(double importe, string letras)
        {
            Assert.Equal(letras, new GeneraCFDI().NumeroALetras(importe, "MXN"));
        }

        [Fact]
        public void GenerarSello_SinCertificadoNoSella()
        {
            GeneraCFDI cfdi = new GeneraCFDI();
            cfdi.GenerarCadenaOriginal("<cfdi:Comprobante xmlns:cfdi=\"http://www.sat.gob.mx/cfd/4\" Version=\"4.0\" Folio=\"100\"/>");
            // The cadena is generated first so that the failure comes from the missing
            // certificate. With no certificate, MensajeError is set and SelloCfdi stays null.
            cfdi.GenerarSello(Convert.ToBase64String(File.ReadAllBytes(Comun.Datos("emisor.key"))), Comun.Clave);

            Assert.Equal("Certificado en base 64 esta vacio.", cfdi.MensajeError);
            Assert.Null(cfdi.SelloCfdi);
        }

        //Cargar un segundo certificado no cambia el XML del primero (la revisión de su llave no se alcanza en Mono: 314 antes)
        [Fact]
        public void Certificado_OtroCertificadoNoCambiaAlPrimero()
        {
            Certificado primero = new Certificado(Comun.Datos("emisor.cer"));
            string xml = primero.exportarXml();
            Certificado segundo = new Certificado(Comun.Datos("emisor2.cer"));

            // Guards against both files holding the same certificate, which would let the next
            // check pass for nothing.
            Assert.NotEqual(xml, segundo.exportarXml());
            Assert.Equal(xml, primero.exportarXml());
        }
    }
}
