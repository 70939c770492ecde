/*
 * Builds CFDI documents with GeneraCFDI's agregar calls, seals them with GeneraXML and compares
 * CadenaOriginal to an expected cadena written out in full. A change in field order, number format
 * or which complement values are included fails here. Calls go comprobante, parties, each concept
 * followed by its taxes, global taxes, complements, then GeneraXML with the key path and password.
 */
using System.Xml;
using Xunit;

namespace CYVEVIK.Tests
{
    //La cadena original como la dan el Anexo 20 y las reglas de cada complemento, escrita a mano
    public class CadenaAnexo20Tests
    {
        [Fact]
        public void Cfdi40_TrasladosConBasePrimeroYFacAtrAdquirente_ElSelloSeVerificaSobreEsaCadena()
        {
            GeneraCFDI cfdi = new GeneraCFDI();
            cfdi.agregarCertificado(Comun.Datos("emisor.cer"));
            cfdi.agregarComprobante40("A", "200", "2026-12-01T10:00:00", "01", "", 1000, 0, "MXN", "", 1068,
                "I", "PUE", "01000", "", "01");
            // The fourth value goes both into the cadena after 601 and into FacAtrAdquirente.
            cfdi.agregarEmisor("EKU9003173C9", "ESCUELA KEMPER URGATE", "601", "0123456789");
            // Passed as S01, 01000, 616 but expected as 01000|616|S01: the cadena keeps its own
            // field order, not the call order.
            cfdi.agregarReceptor("XAXX010101000", "PUBLICO EN GENERAL", "", "", "S01", "01000", "616");
            cfdi.agregarConcepto("01010101", "P1", 1, "H87", "Pieza", "Producto uno", 600, 600, 0, "02");
            // Within a concept the traslado comes before the retención, and each starts with its
            // base: 600 × 0.16 = 96 and 600 × 0.10 = 60, with rates printed to six decimals.
            cfdi.agregarImpuestoConceptoTraslado(600, "002", "Tasa", 0.16, 96);
            cfdi.agregarImpuestoConceptoRetenido(600, "001", "Tasa", 0.10, 60);
            cfdi.agregarConcepto("01010101", "P2", 2, "H87", "Pieza", "Producto dos", 200, 400, 0, "02");
            cfdi.agregarImpuestoConceptoTraslado(400, "002", "Tasa", 0.08, 32);
            cfdi.agregarImpuestos(60, 128);
            cfdi.agregarRetencion("001", 60);
            // In 4.0 the global traslado takes its base, here 600 and 400, as a fifth argument,
            // and the cadena puts it first; 400 × 0.08 = 32.
            cfdi.agregarTraslado("002", "Tasa", 0.16, 96, 600);
            cfdi.agregarTraslado("002", "Tasa", 0.08, 32, 400);
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);

            Assert.True(cfdi.MensajeError == "", cfdi.CodigoError + " " + cfdi.MensajeError);
            Assert.Equal("||4.0|A|200|2026-12-01T10:00:00|01|30001000000400002495|1000.00|MXN|1068.00|I|01|PUE|01000" +
                "|EKU9003173C9|ESCUELA KEMPER URGATE|601|0123456789|XAXX010101000|PUBLICO EN GENERAL|01000|616|S01" +
                "|01010101|P1|1.00|H87|Pieza|Producto uno|600.00|600.00|02|600.00|002|Tasa|0.160000|96.00|600.00|001|Tasa|0.100000|60.00" +
                "|01010101|P2|2.00|H87|Pieza|Producto dos|200.00|400.00|02|400.00|002|Tasa|0.080000|32.00" +
                "|001|60.00|60.00|600.00|002|Tasa|0.160000|96.00|400.00|002|Tasa|0.080000|32.00|128.00||", cfdi.CadenaOriginal);
            Assert.True(Comun.SelloValido(cfdi.Xml, cfdi.CadenaOriginal));
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(cfdi.Xml);
            Assert.Equal("0123456789", ((XmlElement)doc.GetElementsByTagName("cfdi:Emisor")[0]).GetAttribute("FacAtrAdquirente"));
        }

        //terceros: de Parte sólo su InformacionAduanera; SPEI: nada; detallista: sólo los valores de su estándar,
        //los requeridos aunque falten (aquí totalAmount)
        [Fact]
        public void TercerosSpeiYDetallista_DanLaCadenaDeSuEstandar()
        {
            GeneraCFDI cfdi = new GeneraCFDI();
            cfdi.agregarCertificado(Comun.Datos("emisor.cer"));
            // A 3.3 invoice: SubTotal 600 plus 96 of IVA gives 696.
            cfdi.agregarComprobante33("T", "3", "2026-12-01T10:00:00", "01", "", 600, 0, "MXN", "", 696, "I", "PUE", "01000", "");
            cfdi.agregarEmisor("EKU9003173C9", "ESCUELA KEMPER URGATE", "601");
            cfdi.agregarReceptor("XAXX010101000", "PUBLICO EN GENERAL", "", "", "G03");
            cfdi.agregarConcepto("01010101", "P1", 1, "H87", "Pieza", "Producto uno", 600, 600, 0);
            cfdi.agregarImpuestoConceptoTraslado(600, "002", "Tasa", 0.16, 96);
            // In the expected tail the terceros values sit right after the concept's own tax and
            // before the global taxes, so they are placed with that concept.
            cfdi.agregarPorCuentaDeTerceros("AAA010101AAA", "TERCERO UNO");
            cfdi.agregarPorCuentaDeTerceros_Parte(1, "PZA", "PT-1", "Parte uno", 300, 300);
            // The double spaces of the pedimento come out single in the cadena.
            cfdi.agregarPorCuentaDeTerceros_InformacionAduanera("10  47  3807  8003832", "2026-11-01", "VERACRUZ");
            // Here the rate stays 0.16, not six decimals, and 48 prints as 48.00, which is 300 ×
            // 0.16 of the Parte.
            cfdi.agregarPorCuentaDeTerceros_Traslado("IVA", 0.16, 48);
            cfdi.agregarImpuestos(0, 96);
            // The 3.3 global traslado has no base, so the tail reads 002|Tasa|0.160000|96.00
            // followed by the total 96.00; the 0 retained gives no field.
            cfdi.agregarTraslado("002", "Tasa", 0.16, 96);
            cfdi.agregarSPEITercero("2026-11-30", "10:01:00", "40001", "c2VsbG8=", "00001000000000000001", "cadena1");
            cfdi.agregarSPEIOrdenante("BANCO1", "Ordenante 1", "40", "012345678901234561", "PELJ800101AB1");
            cfdi.agregarSPEIBeneficiario("BANCOB1", "Beneficiario 1", "40", "987654321098765431", "EKU9003173C9", "Pago 1", 16, 116);
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);
            Assert.True(cfdi.MensajeError == "", cfdi.CodigoError + " " + cfdi.MensajeError);
            Assert.EndsWith("|G03|01010101|P1|1.00|H87|Pieza|Producto uno|600.00|600.00|600.00|002|Tasa|0.160000|96.00" +
                "|1.1|AAA010101AAA|TERCERO UNO|10 47 3807 8003832|2026-11-01|VERACRUZ|IVA|0.16|48.00|002|Tasa|0.160000|96.00|96.00||",
                cfdi.CadenaOriginal);

            GeneraCFDI detallista = Comun.FacturaBase40();
            // Of these four values only AMC8.1 reaches the cadena.
            detallista.agregarDetallista("SimpleInvoiceType", "1.3.1", "AMC8.1", "ORIGINAL");
            detallista.agregarRequestForPaymentIdentification("INVOICE");
            detallista.agregarOrderIdentification("ON", "PO123", "2026-11-30");
            detallista.agregarAdditionalInformation("ATZ", "REF1");
            detallista.agregarBuyer("7501234567890", "Compras");
            detallista.agregarSeller("7501234567891", "SELLER_ASSIGNED_IDENTIFIER_FOR_A_PARTY", "PROV1");
            detallista.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);
            Assert.True(detallista.MensajeError == "", detallista.CodigoError + " " + detallista.MensajeError);
            // PROV1 is followed by one empty field before the closing ||.
            Assert.EndsWith("|1000.00|002|Tasa|0.160000|160.00|160.00|AMC8.1|PO123|2026-11-30|7501234567890|7501234567891|PROV1|||",
                detallista.CadenaOriginal);
        }
    }
}
