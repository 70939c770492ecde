/*
 * Checks the SAT verification QR codes that GeneraCFDI produces by decoding each image with ZXing
 * and comparing its text to the expected URL. The URL's stamp data is read back from XmlTimbrado,
 * while unstamped documents, or ones without Carta Porte, must give null and code 500.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using Xunit;
using ZXing;

namespace CYVEVIK.Tests
{
    /// <summary>
    /// One running ServidorPac is shared through this collection and injected by the constructor.
    /// </summary>
    [Collection("ServidorPac")]
    public class QrTests
    {
        private readonly ServidorPac _pac;
        public QrTests(ServidorPac pac) { _pac = pac; }

        [Fact]
        public void GenerarQrCodeArchivo_EscribeElQrConLaUrlDeVerificacionDelSat()
        {
            GeneraCFDI cfdi = _pac.FacturaTimbrada();
            // A GUID name in the temp folder keeps a run from decoding an older image.
            string archivo = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jpg");
            cfdi.GenerarQrCodeArchivo(archivo);

            Assert.True(cfdi.MensajeError == "", cfdi.CodigoError + " " + cfdi.MensajeError);
            // fe is the last 8 characters of the comprobante's Sello, and tt writes the total 1160
            // as 0000001160.000000, with ten integer digits and six decimals.
            string sello = cfdi.LeerValorXML(cfdi.XmlTimbrado, "Sello", "Comprobante");
            //La imagen es solo el código con su margen: PureBarcode con TryHarder la lee (sin TryHarder falla una de unas 200 imágenes JPEG); el detector de ZXing falla con algunas
            using (Bitmap imagen = new Bitmap(archivo))
                Assert.Equal("https://verificacfdi.facturaelectronica.sat.gob.mx/default.aspx?id=" + cfdi.UUID +
                    "&fe=" + sello.Substring(sello.Length - 8) + "&re=EKU9003173C9&rr=XAXX010101000&tt=0000001160.000000",
                    new BarcodeReader { Options = { PureBarcode = true, TryHarder = true } }.Decode(imagen)?.Text);
        }

        [Fact]
        public void GenerarQrCode_SinTimbreDa500()
        {
            GeneraCFDI cfdi = Comun.FacturaBase40();
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);

            // With no timbre there is no UUID for the URL, so the result is null and code 500
            // instead of an image.
            Assert.Null(cfdi.GenerarQrCode());
            Assert.Equal(500, cfdi.CodigoError);
            Assert.Equal("El XML no está timbrado", cfdi.MensajeError);
        }

        [Theory]
        [InlineData("3.0")]
        [InlineData("3.1")]
        public void GenerarQrCodeCartaPorte_DaLaUrlDeVerificacionDeLaCartaPorte(string version)
        {
            // The Carta Porte document is sealed and stamped here because FacturaTimbrada builds a
            // plain invoice.
            GeneraCFDI cfdi = version == "3.0" ? CartaPorteTests.CartaPorte30() : CartaPorteTests.CartaPorte31();
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);
            cfdi.TimbrarCfdi(ServidorPac.Usuario, ServidorPac.Clave, _pac.Url, true);
            byte[] qr = cfdi.GenerarQrCodeCartaPorte();

            Assert.True(cfdi.MensajeError == "", cfdi.CodigoError + " " + cfdi.MensajeError);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(cfdi.XmlTimbrado);
            // IdCCP and FechaTimbrado exist only after generation and stamping, so they are read
            // from the stamped XML.
            string idCCP = ((XmlElement)doc.SelectSingleNode("//*[local-name()='CartaPorte']")).GetAttribute("IdCCP");
            string fechaTimb = ((XmlElement)doc.SelectSingleNode("//*[local-name()='TimbreFiscalDigital']")).GetAttribute("FechaTimbrado");
            Assert.Matches("^CCC[0-9A-F]{5}-", idCCP);
            // GenerarQrCodeCartaPorte returns the image bytes, so they are decoded from memory.
            using (Bitmap imagen = new Bitmap(new MemoryStream(qr)))
                Assert.Equal("https://verificacfdi.facturaelectronica.sat.gob.mx/verificaccp/default.aspx?IdCCP=" + idCCP +
                    "&FechaOrig=2026-12-01T08:00:00&FechaTimb=" + fechaTimb,
                    new BarcodeReader { Options = { PureBarcode = true, TryHarder = true } }.Decode(imagen)?.Text);
        }

        [Fact]
        public void GenerarQrCodeCartaPorte_SinCartaPorteDa500()
        {
            GeneraCFDI cfdi = _pac.FacturaTimbrada();

            Assert.Null(cfdi.GenerarQrCodeCartaPorte());
            Assert.Equal(500, cfdi.CodigoError);
            Assert.Equal("El XML no contiene el Complemento Carta Porte 3.0 o 3.1", cfdi.MensajeError);
        }
    }
}
