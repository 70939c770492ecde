/*
 * Checks that reading a pipe-delimited layout file fills GeneraCFDI the same way as calling its
 * agregar methods, and that bad input sets CodigoError instead of throwing. DesdeLayout writes the
 * text to a temporary file, loads it with the certificate, deletes the file and hands back the
 * object. The first test seals both objects and compares the results, and the other two check
 * error codes.
 */
using System.IO;
using Xunit;

namespace CYVEVIK.Tests
{
    public class LayoutTests
    {
        /// <summary>
        /// Each line is a bracketed section followed by pipe-separated fields, ending in CRLF. The
        /// amounts agree with each other: 600 + 2 × 200 = 1000 subtotal, 96 + 64 = 160 transferred
        /// tax, and 1000 + 160 = 1160 total.
        /// </summary>
        const string Layout =
            "[Comprobante_40]|A|100|2026-12-01T10:00:00|01||1000|0|MXN||1160|I|PUE|01000||01\r\n" +
            "[Emisor]|EKU9003173C9|ESCUELA KEMPER URGATE|601|\r\n" +
            "[Receptor]|XAXX010101000|PUBLICO EN GENERAL|||S01|01000|616\r\n" +
            "[Concepto]|01010101|P1|1|H87|Pieza|Producto uno|600|600|0|02\r\n" +
            "[Concepto_ImpuestoTraslado]|600|002|Tasa|0.16|96\r\n" +
            "[Concepto]|01010101|P2|2|H87|Pieza|Producto dos|200|400|0|02\r\n" +
            "[Concepto_ImpuestoTraslado]|400|002|Tasa|0.16|64\r\n" +
            "[Impuestos]|0|160\r\n" +
            "[Impuestos_Traslado]|002|Tasa|0.16|160|1000\r\n";

        static GeneraCFDI DesdeLayout(string texto)
        {
            // GetTempFileName creates an empty file, and WriteAllText then overwrites it.
            string ruta = Path.GetTempFileName();
            File.WriteAllText(ruta, texto);
            GeneraCFDI cfdi = new GeneraCFDI();
            cfdi.LeerLayoutArchivo(ruta, Comun.Datos("emisor.cer"));
            // The tests call GeneraXML after this delete, so LeerLayoutArchivo must already hold
            // the layout's content.
            File.Delete(ruta);
            return cfdi;
        }

        [Fact]
        public void LeerLayoutArchivo_SellaLoMismoQueLlamarLosMetodos()
        {
            GeneraCFDI layout = DesdeLayout(Layout);
            layout.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);
            GeneraCFDI directo = Comun.FacturaBase40();
            directo.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);

            Assert.True(layout.MensajeError == "", layout.CodigoError + " " + layout.MensajeError);
            // An exact match of CadenaOriginal and Xml means the layout reader must format amounts
            // and order attributes exactly as FacturaBase40 does.
            Assert.Equal(directo.CadenaOriginal, layout.CadenaOriginal);
            Assert.Equal(directo.Xml, layout.Xml);
            Assert.True(Comun.SelloValido(layout.Xml, layout.CadenaOriginal));
        }

        [Fact]
        public void LeerLayoutArchivo_SubTotalQueNoEsNumeroDa504()
        {
            // "||1000|0|" occurs only in the Comprobante_40 line, so only SubTotal becomes
            // non-numeric.
            GeneraCFDI cfdi = DesdeLayout(Layout.Replace("||1000|0|", "||mil|0|"));
            Assert.Equal(504, cfdi.CodigoError);
            Assert.Contains("[Comprobante_40]", cfdi.MensajeError);
        }

        [Fact]
        public void LeerLayoutArchivo_SinArchivoDa509()
        {
            GeneraCFDI cfdi = new GeneraCFDI();
            cfdi.LeerLayoutArchivo(Path.Combine(Path.GetTempPath(), "no_existe_layout.txt"), Comun.Datos("emisor.cer"));
            Assert.Equal(509, cfdi.CodigoError);
        }
    }
}
