/*
 * Checks node placement for complements with nested children. These are INE entities each holding
 * their own accounting id, third-party data inside each concept of a CFDI 3.3 invoice, the short
 * Comercio Exterior 1.1 forms that attach an address to the issuer or receiver, and the Detallista
 * entity type. Each test builds with agregar calls, seals through Complementos.Sellar, counts
 * XPath matches and compares runs of CadenaOriginal. Child calls attach to the node added most
 * recently before them, which is what the counts assert.
 */
using System.Xml;
using Xunit;

namespace CYVEVIK.Tests
{
    public class ComplementosNodosTests
    {
        [Fact]
        public void Ine11_DosEntidadesCadaUnaConSuContabilidad_QuedanSelladas()
        {
            // FacturaBase40 supplies the shell; the INE complement is added on top of it.
            GeneraCFDI cfdi = Comun.FacturaBase40();
            cfdi.agregarIne11("Campaña", "", "");
            cfdi.agregarEntidad("AGU", "Local");
            // Each agregarIneContabilidad goes under the entity added just before it, so AGU gets
            // 123456 and BCN gets 654321, as the two predicates below check.
            cfdi.agregarIneContabilidad(123456);
            cfdi.agregarEntidad("BCN", "Federal");
            cfdi.agregarIneContabilidad(654321);

            XmlDocument doc = Complementos.Sellar(cfdi, out XmlNamespaceManager ns);
            string ine = "/cfdi:Comprobante/cfdi:Complemento/ine:INE";
            Assert.Equal(1, Complementos.Cuenta(doc, ns, ine + "/ine:Entidad[@ClaveEntidad='AGU']/ine:Contabilidad[@IdContabilidad='123456']"));
            Assert.Equal(1, Complementos.Cuenta(doc, ns, ine + "/ine:Entidad[@ClaveEntidad='BCN']/ine:Contabilidad[@IdContabilidad='654321']"));
            // Entity values run in call order, and the closing || shows INE ends the cadena.
            Assert.Contains("|1.1|Campaña|AGU|Local|123456|BCN|Federal|654321||", cfdi.CadenaOriginal);
        }

        //CFDI 3.3: un tercero con CuentaPredial y sus impuestos, y dos terceros de la otra forma en conceptos con sus impuestos
        [Fact]
        public void Terceros_EnConceptosConSusImpuestos_QuedanEnElComplementoConceptoDeCadaUno()
        {
            GeneraCFDI cfdi = new GeneraCFDI();
            cfdi.agregarCertificado(Comun.Datos("emisor.cer"));
            // 3.3 header: subtotal 1000 (500 + 300 + 200) and total 1160 after IVA of 80 + 48 + 32
            // = 160.
            cfdi.agregarComprobante33("T", "4", "2026-12-01T10:00:00", "01", "", 1000, 0, "MXN", "", 1160, "I", "PUE", "01000", "");
            cfdi.agregarEmisor("EKU9003173C9", "ESCUELA KEMPER URGATE", "601");
            cfdi.agregarReceptor("XAXX010101000", "PUBLICO EN GENERAL", "", "", "G03");
            cfdi.agregarConcepto("01010101", "P1", 1, "H87", "Pieza", "Producto uno", 500, 500, 0);
            cfdi.agregarImpuestoConceptoTraslado(500, "002", "Tasa", 0.16, 80);
            // First form: a third party with a CuentaPredial, a retention and a transfer, all
            // attached to concept P1.
            cfdi.agregarPorCuentaDeTerceros("AAA010101AAA", "TERCERO UNO");
            cfdi.agregarPorCuentaDeTeceros_CuentaPredial("123456");
            cfdi.agregarPorCuentaDeTerceros_Retencion("ISR", 10);
            cfdi.agregarPorCuentaDeTerceros_Traslado("IVA", 0.16, 80);
            cfdi.agregarConcepto("01010101", "P2", 1, "H87", "Pieza", "Producto dos", 300, 300, 0);
            cfdi.agregarImpuestoConceptoTraslado(300, "002", "Tasa", 0.16, 48);
            // Second form, with version 1.1 passed explicitly and an address from
            // agregarInformacionFiscalTercero; it lands under concept P2.
            cfdi.agregarPorCuentaTerceros("1.1", "BBB010101BB1", "TERCERO DOS");
            cfdi.agregarInformacionFiscalTercero("CALLE 2", "", "", "", "", "", "MONTERREY", "NLE", "MEX", "64000");
            cfdi.agregarTrasladoTerceros("IVA", 0.16, 48);
            cfdi.agregarConcepto("01010101", "P3", 1, "H87", "Pieza", "Producto tres", 200, 200, 0);
            cfdi.agregarImpuestoConceptoTraslado(200, "002", "Tasa", 0.16, 32);
            cfdi.agregarPorCuentaTerceros("1.1", "CCC010101CC1", "TERCERO TRES");
            cfdi.agregarInformacionFiscalTercero("CALLE 3", "", "", "", "", "", "PUEBLA", "PUE", "MEX", "72000");
            // Concept P3 gets only a retention, so its third-party node holds no Traslados.
            cfdi.agregarRetencionTerceros("ISR", 20);
            cfdi.agregarImpuestos(0, 160);
            cfdi.agregarTraslado("002", "Tasa", 0.16, 160);

            XmlDocument doc = Complementos.Sellar(cfdi, out XmlNamespaceManager ns);
            string concepto = "/cfdi:Comprobante/cfdi:Conceptos/cfdi:Concepto";
            string terceros = "/cfdi:ComplementoConcepto/terceros:PorCuentadeTerceros";
            // One concept-level Traslado per concept; none is moved into the third-party nodes.
            Assert.Equal(3, Complementos.Cuenta(doc, ns, concepto + "/cfdi:Impuestos/cfdi:Traslados/cfdi:Traslado"));
            // Concept[1], [2] and [3] are 1-based XPath positions for P1, P2 and P3.
            Assert.Equal(1, Complementos.Cuenta(doc, ns, concepto + "[1]" + terceros + "/terceros:CuentaPredial"));
            Assert.Equal(1, Complementos.Cuenta(doc, ns, concepto + "[1]" + terceros + "/terceros:Impuestos/terceros:Retenciones/terceros:Retencion"));
            Assert.Equal(1, Complementos.Cuenta(doc, ns, concepto + "[1]" + terceros + "/terceros:Impuestos/terceros:Traslados/terceros:Traslado"));
            Assert.Equal(1, Complementos.Cuenta(doc, ns, concepto + "[2]" + terceros + "/terceros:Impuestos/terceros:Traslados/terceros:Traslado"));
            Assert.Equal(1, Complementos.Cuenta(doc, ns, concepto + "[3]" + terceros + "/terceros:Impuestos/terceros:Retenciones/terceros:Retencion"));
            // Both forms print version 1.1 in the cadena; amounts show two decimals while the rate
            // stays 0.16.
            Assert.Contains("|1.1|AAA010101AAA|TERCERO UNO|123456|ISR|10.00|IVA|0.16|80.00|", cfdi.CadenaOriginal);
            // The empty address arguments leave no field between CALLE 2 and MONTERREY.
            Assert.Contains("|1.1|BBB010101BB1|TERCERO DOS|CALLE 2|MONTERREY|NLE|MEX|64000|IVA|0.16|48.00|", cfdi.CadenaOriginal);
            Assert.Contains("|1.1|CCC010101CC1|TERCERO TRES|CALLE 3|PUEBLA|PUE|MEX|72000|ISR|20.00|", cfdi.CadenaOriginal);
        }

        //las formas cortas del Emisor y del Receptor, cada una con agregarComercioExterior11Domicilio
        [Fact]
        public void ComercioExterior11_FormasCortasConDomicilio_DanCce11DomicilioEnSuEmisorYReceptor()
        {
            GeneraCFDI cfdi = new GeneraCFDI();
            cfdi.agregarCertificado(Comun.Datos("emisor.cer"));
            cfdi.agregarComprobante40("E", "2", "2026-12-01T10:00:00", "03", "", 600, 0, "USD", "20.5", 600, "I", "PUE", "01000", "", "02");
            cfdi.agregarEmisor("EKU9003173C9", "ESCUELA KEMPER URGATE", "601");
            cfdi.agregarReceptor("XEXX010101000", "ACME INC", "USA", "123456789", "S01", "01000", "616");
            cfdi.agregarConcepto("43211503", "LAP-1", 1, "H87", "Pieza", "Laptop", 600, 600, 0, "02");
            cfdi.agregarImpuestoConceptoTraslado(600, "002", "Tasa", 0, 0);
            cfdi.agregarImpuestos(0, 0);
            cfdi.agregarTraslado("002", "Tasa", 0, 0, 600);
            // TotalUSD 29.27 is 600 / 20.5 rounded.
            cfdi.agregarComercioExterior11("", "2", "A1", "0", "", "", "FOB", "0", "", 20.5, 29.27);
            // Short form taking one argument; the address comes from a separate call.
            cfdi.agregarComercioExterior11Emisor("");
            // agregarComercioExterior11Domicilio attaches to the Emisor added just before it; the
            // same call two steps later attaches to the Receptor.
            cfdi.agregarComercioExterior11Domicilio("AV JUAREZ", "10", "", "", "", "", "", "CMX", "MEX", "01000");
            cfdi.agregarComercioExterior11Receptor("123456789");
            cfdi.agregarComercioExterior11Domicilio("MAIN ST", "100", "", "", "", "", "", "TX", "USA", "75001");
            cfdi.agregarComercioExterior11Mercancia("LAP-1", "8471300100", 1, "06", 29.27, 29.27);

            XmlDocument doc = Complementos.Sellar(cfdi, out XmlNamespaceManager ns);
            string cce = "/cfdi:Comprobante/cfdi:Complemento/cce11:ComercioExterior";
            Assert.Equal(1, Complementos.Cuenta(doc, ns, cce + "/cce11:Emisor/cce11:Domicilio[@Calle='AV JUAREZ']"));
            Assert.Equal(1, Complementos.Cuenta(doc, ns, cce + "/cce11:Receptor/cce11:Domicilio[@Calle='MAIN ST']"));
            Assert.Equal(1, Complementos.Cuenta(doc, ns, cce + "/cce11:Mercancias/cce11:Mercancia"));
            // Issuer address, then receiver id and address, come before the first Mercancia in the
            // cadena.
            Assert.Contains("|FOB|0|20.500000|29.27|AV JUAREZ|10|CMX|MEX|01000|123456789|MAIN ST|100|TX|USA|75001|LAP-1|", cfdi.CadenaOriginal);
        }

        [Fact]
        public void Detallista_ReciboDeHonorarios_EsUnEntityTypeValido()
        {
            GeneraCFDI cfdi = Comun.FacturaBase40();
            cfdi.agregarDetallista("SimpleInvoiceType", "1.3.1", "AMC8.1", "ORIGINAL");
            // The value given here becomes the text of detallista:entityType, checked with
            // HONORARY_RECEIPT instead of INVOICE.
            cfdi.agregarRequestForPaymentIdentification("HONORARY_RECEIPT");
            cfdi.agregarOrderIdentification("ON", "PO123", "2026-11-30");
            cfdi.agregarAdditionalInformation("ATZ", "REF1");
            cfdi.agregarBuyer("7501234567890", "Compras");

            XmlDocument doc = Complementos.Sellar(cfdi, out XmlNamespaceManager ns);
            Assert.Equal("HONORARY_RECEIPT", doc.GetElementsByTagName("detallista:entityType")[0].InnerText);
        }
    }
}
