using System;
using System.Drawing;
using System.IO;
using Xunit;
using ZXing;

namespace CYVEVIK.Tests
{
    [Collection("ServidorPac")]
    public class QrTests
    {
        private readonly ServidorPac _pac;
        public QrTests(ServidorPac pac) { _pac = pac; }

        [Fact]
        public void GenerarQrCodeArchivo_EscribeElQrConLaUrlDeVerificacionDelSat()
        {
            GeneraCFDI cfdi = _pac.FacturaTimbrada();
            string archivo = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jpg");
            cfdi.GenerarQrCodeArchivo(archivo);

            Assert.True(cfdi.MensajeError == "", cfdi.CodigoError + " " + cfdi.MensajeError);
            string sello = cfdi.LeerValorXML(cfdi.XmlTimbrado, "Sello", "Comprobante");
            //La imagen es solo el código con su margen: PureBarcode lo lee siempre; el detector de ZXing falla con algunos
            using (Bitmap imagen = new Bitmap(archivo))
                Assert.Equal("https://verificacfdi.facturaelectronica.sat.gob.mx/default.aspx?id=" + cfdi.UUID +
                    "&fe=" + sello.Substring(sello.Length - 8) + "&re=EKU9003173C9&rr=XAXX010101000&tt=0000001160.000000",
                    new BarcodeReader { Options = { PureBarcode = true } }.Decode(imagen)?.Text);
        }

        [Fact]
        public void GenerarQrCode_SinTimbreDa500()
        {
            GeneraCFDI cfdi = Comun.FacturaBase40();
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);

            Assert.Null(cfdi.GenerarQrCode());
            Assert.Equal(500, cfdi.CodigoError);
            Assert.Equal("El XML no está timbrado", cfdi.MensajeError);
        }
    }
}
