/*
 * Tests GenerarPdf, which fills ObjDataSetPDF from a stamped XML file and writes a PDF to the
 * given path. Stamped invoices come from the shared ServidorPac fixture. Each test writes its XML,
 * logo and an empty report file into a fresh temporary folder, then checks both the DataSet tables
 * and the text inside the PDF. Invoices built by other test classes (hotel addenda, Carta Porte,
 * comercio exterior) are reused here.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace CYVEVIK.Tests
{
    /// <summary>
    /// xUnit gives every class in this collection the same ServidorPac instance through the
    /// constructor, and does not run them in parallel with each other.
    /// </summary>
    [Collection("ServidorPac")]
    public class PdfTests
    {
        private readonly ServidorPac _pac;
        public PdfTests(ServidorPac pac) { _pac = pac; }

        private static string Carpeta()
        {
            // A new GUID folder per test keeps files from colliding between tests.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        }

        [Fact]
        public void GenerarPdf_EscribeElPdfConLosDatosDelComprobante()
        {
            GeneraCFDI cfdi = _pac.FacturaTimbrada();
            string carpeta = Carpeta();
            string xml = Path.Combine(carpeta, "factura.xml"), logo = Path.Combine(carpeta, "logo.jpg");
            string reporte = Path.Combine(carpeta, "Factura.rpt"), pdf = Path.Combine(carpeta, "factura.pdf");
            File.WriteAllText(xml, cfdi.XmlTimbrado);
            // The QR image is written out as the logo, so that the Logo column can be compared
            // byte for byte with a real image file.
            cfdi.GenerarQrCodeArchivo(logo);
            // The report file only has to exist; without it GenerarPdf fails with 505, as the last
            // file test shows.
            File.WriteAllText(reporte, "");

            cfdi.GenerarPdf(xml, logo, true, "", "5555555555", "", pdf, reporte);

            Assert.True(cfdi.MensajeError == "", cfdi.CodigoError + " " + cfdi.MensajeError);
            DataSet datos = cfdi.ObjDataSetPDF;
            DataRow comprobante = datos.Tables["Comprobante"].Rows[0];
            // Total 1160 in words, with the currency and the centavos over 100.
            Assert.Equal("(UN MIL CIENTO SESENTA MXN 00/100)", comprobante["DineroLetra"]);
            Assert.NotEmpty((byte[])comprobante["QrCode"]);
            Assert.Equal(File.ReadAllBytes(logo), comprobante["Logo"]);
            Assert.Equal("EKU9003173C9", datos.Tables["Emisor"].Rows[0]["Rfc"]);
            Assert.Equal(new object[] { "Producto uno", "Producto dos" },
                datos.Tables["Concepto"].Rows.Cast<DataRow>().Select(r => r["Descripcion"]));
            Assert.Equal(cfdi.UUID, datos.Tables["TimbreFiscalDigital"].Rows[0]["UUID"]);
            // Code page 28591 maps each byte to one character, so the binary PDF can be searched
            // as text without decoding errors.
            string texto = Encoding.GetEncoding(28591).GetString(File.ReadAllBytes(pdf));
            Assert.StartsWith("%PDF-", texto);
            // Inside a PDF string literal the parentheses of the value are escaped with
            // backslashes.
            Assert.Contains("(Comprobante.DineroLetra: \\(UN MIL CIENTO SESENTA MXN 00/100\\))", texto);
            Assert.Contains("(Emisor.Rfc: EKU9003173C9)", texto);
            Assert.Contains("(Concepto.Descripcion: Producto dos)", texto);
        }

        [Fact]
        public void GenerarPdf_LlevaLaInfoAdicionalYLosDatosDeHotelAlDataSet()
        {
            GeneraCFDI cfdi = new GeneraCFDI();
            // LeerLayout takes the layout text itself and the certificate as base64, not file
            // paths.
            cfdi.LeerLayout(AddendaTests.LayoutHotel, Convert.ToBase64String(File.ReadAllBytes(Comun.Datos("emisor.cer"))));
            cfdi.AgregarInfoAdicional("PROV1", "OC-77", "5555555555", "www.ejemplo.mx", "PAG-3");
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);
            cfdi.TimbrarCfdi(ServidorPac.Usuario, ServidorPac.Clave, _pac.Url, true);
            string carpeta = Carpeta(), xml = Path.Combine(carpeta, "factura.xml"), reporte = Path.Combine(carpeta, "Factura.rpt");
            File.WriteAllText(xml, cfdi.XmlTimbrado);
            File.WriteAllText(reporte, "");

            cfdi.GenerarPdf(xml, "", true, "", "", "", Path.Combine(carpeta, "factura.pdf"), reporte);

            Assert.True(cfdi.MensajeError == "", cfdi.CodigoError + " " + cfdi.MensajeError);
            DataSet datos = cfdi.ObjDataSetPDF;
            DataRow comprobante = datos.Tables["Comprobante"].Rows[0];
            // The first, second and fifth arguments of AgregarInfoAdicional land in these three
            // columns.
            Assert.Equal(new object[] { "PROV1", "OC-77", "PAG-3" },
                new[] { comprobante["NoProveedor"], comprobante["OrdenCompra"], comprobante["Pagare"] });
            Assert.Equal(new object[] { "Huesped Uno", "Huesped Dos" },
                datos.Tables["Hoteles"].Rows.Cast<DataRow>().Select(r => r["Huesped"]));
            // Rows[1] is the second guest, so rows keep the order of the layout.
            Assert.Equal("102", datos.Tables["Hoteles"].Rows[1]["NoHabitacion"]);
        }

        [Fact]
        public void GenerarPdf_CartaPorte20LlevaLaUnidadDePesoDeCadaDetalleMercancia()
        {
            GeneraCFDI cfdi = CartaPorteTests.CartaPorte20();
            cfdi.agregarCartaPorte20_Mercancias_Autotransporte("TPAF01", "NUM123");
            cfdi.agregarCartaPorte20_Mercancias_Autotransporte_IdentificacionVehicular("C2", "ABC123", 2020);
            cfdi.agregarCartaPorte20_Mercancias_Autotransporte_Seguros("Aseguradora", "POL1", "", "", "", "", 50);
            cfdi.agregarCartaPorte20_TiposFigura("01", "XAXX010101000", "LIC1", "Operador Uno", "", "");
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);
            cfdi.TimbrarCfdi(ServidorPac.Usuario, ServidorPac.Clave, _pac.Url, true);
            string carpeta = Carpeta(), xml = Path.Combine(carpeta, "factura.xml"), reporte = Path.Combine(carpeta, "Factura.rpt");
            File.WriteAllText(xml, cfdi.XmlTimbrado);
            File.WriteAllText(reporte, "");

            cfdi.GenerarPdf(xml, "", true, "", "", "", Path.Combine(carpeta, "factura.pdf"), reporte);

            Assert.True(cfdi.MensajeError == "", cfdi.CodigoError + " " + cfdi.MensajeError);
            // The detail text holds one field per line, joined with Environment.NewLine, starting
            // with the unit of weight.
            Assert.StartsWith("UnidadPeso: KGM" + Environment.NewLine + "PesoBruto: 20",
                cfdi.ObjDataSetPDF.Tables["MercanciaCPTE"].Rows[1]["InformacionDetalleMercancia"].ToString());
        }

        //Un CFDI de comercio exterior cuyo Emisor y Receptor no llevan Domicilio (nodos vacíos) también da su PDF
        [Fact]
        public void GenerarPdf_ComercioExteriorSinDomicilios()
        {
            GeneraCFDI cfdi = ComercioExteriorTests.Exportacion("USD");
            ComercioExteriorTests.AgregarComercioExterior20(cfdi);
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);
            cfdi.TimbrarCfdi(ServidorPac.Usuario, ServidorPac.Clave, _pac.Url, true);
            string carpeta = Carpeta(), xml = Path.Combine(carpeta, "factura.xml"), reporte = Path.Combine(carpeta, "Factura.rpt");
            // Turns each cce20:Emisor or Receptor that wraps a self-closing Domicilio into a
            // self-closing element with its own attributes. For example,
            // <cce20:Emisor><cce20:Domicilio .../></cce20:Emisor> becomes <cce20:Emisor />.
            File.WriteAllText(xml, Regex.Replace(cfdi.XmlTimbrado, "<cce20:(Emisor|Receptor)([^>]*)><cce20:Domicilio[^>]*/></cce20:\\w+>", "<cce20:$1$2 />"));
            File.WriteAllText(reporte, "");

            cfdi.GenerarPdf(xml, "", true, "", "", "", Path.Combine(carpeta, "factura.pdf"), reporte);

            Assert.True(cfdi.MensajeError == "", cfdi.CodigoError + " " + cfdi.MensajeError);
            // Confirms that the regex matched, so the test really reads an Emisor with no
            // Domicilio.
            Assert.Contains("<cce20:Emisor />", File.ReadAllText(xml));
        }

        [Fact]
        public void GenerarPdf_SinArchivoDeReporteDa505()
        {
            string xml = Path.Combine(Carpeta(), "factura.xml");
            // A minimal comprobante is enough, because the missing report is detected first.
            File.WriteAllText(xml, "<cfdi:Comprobante xmlns:cfdi=\"http://www.sat.gob.mx/cfd/4\" Version=\"4.0\" />");
            GeneraCFDI cfdi = new GeneraCFDI();
            cfdi.GenerarPdf(xml, "", true, "", "", "", Path.ChangeExtension(xml, ".pdf"), Path.ChangeExtension(xml, ".rpt"));

            Assert.Equal(505, cfdi.CodigoError);
            Assert.Equal("Ocurrió un error al generar el PDF: el archivo reporte no existe", cfdi.MensajeError);
            // No PDF file is created when the report is missing.
            Assert.False(File.Exists(Path.ChangeExtension(xml, ".pdf")));
        }

        [Theory]
        [InlineData(0, "MXN", "(CERO MXN 00/100)")]
        [InlineData(21.5, "USD", "(VEINTIUNO USD 50/100)")]
        public void NumeroALetras_EscribeElImporteConCentavos(double importe, string moneda, string letras)
        {
            // Zero becomes CERO and 21.5 becomes VEINTIUNO with 50/100. Centavos are always two
            // digits, and the whole text is in parentheses.
            Assert.Equal(letras, new GeneraCFDI().NumeroALetras(importe, moneda));
        }
    }
}
