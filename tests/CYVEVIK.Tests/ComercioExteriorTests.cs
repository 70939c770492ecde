/*
 * Builds CFDI 4.0 export invoices with the Comercio Exterior complement in versions 1.1 and 2.0,
 * seals them, and checks where the nodes land. Exportacion gives every test the same invoice
 * shell. AgregarComercioExterior20 adds a full 2.0 complement that a second test reuses beside an
 * INE complement. Each positive test counts XPath matches under cfdi:Complemento, then looks for
 * runs of values in CadenaOriginal; empty arguments leave no field there, so the expected runs
 * skip them. The theory feeds a bad currency or tariff fraction and expects the matching error
 * code and message.
 */
using System.Xml;
using Xunit;

namespace CYVEVIK.Tests
{
    public class ComercioExteriorTests
    {
        /// <summary>
        /// Expected message for code 274, given when a Mercancia carries a fraction outside the
        /// catalogue; it is compared as exact text.
        /// </summary>
        const string FraccionNoValida = "Parámetros incorrectos Nodo ComercioExterior:Mercancia: El campo Fracción Arancelaria debe existir en el catálogo del SAT.";
        /// <summary>
        /// Expected message for code 201, reached through the Moneda that Exportacion passes to
        /// agregarComprobante40, under both complement versions.
        /// </summary>
        const string MonedaNoValida = "Parámetros incorrectos Nodo Comprobante: El campo Moneda es obligatorio cuando existe el complemento ComercioExterior y debe existir en el catálogo del SAT.";

        //una factura de exportación CFDI 4.0 en dólares, con IVA a tasa 0
        internal static GeneraCFDI Exportacion(string moneda)
        {
            // The certificate goes in first, then the Comprobante, Emisor, Receptor, concepts and
            // taxes; every invoice built in these tests follows that order.
            GeneraCFDI cfdi = new GeneraCFDI();
            cfdi.agregarCertificado(Comun.Datos("emisor.cer"));
            // Subtotal and total are both 1160 (600 + 560) because the only tax is IVA at rate 0;
            // the exchange rate 20.5 is repeated later in the complement.
            cfdi.agregarComprobante40("E", "1", "2026-12-01T10:00:00", "03", "", 1160, 0, moneda, "20.5", 1160, "I", "PUE", "01000", "", "02");
            cfdi.agregarEmisor("EKU9003173C9", "ESCUELA KEMPER URGATE", "601");
            cfdi.agregarReceptor("XEXX010101000", "ACME INC", "USA", "123456789", "S01", "01000", "616");
            // Each agregarImpuestoConceptoTraslado attaches to the concept added just before it,
            // so base 600 belongs to LAP-1 and base 560 to TEL-2.
            cfdi.agregarConcepto("43211503", "LAP-1", 1, "H87", "Pieza", "Laptop", 600, 600, 0, "02");
            cfdi.agregarImpuestoConceptoTraslado(600, "002", "Tasa", 0, 0);
            // Two pieces at 280 give 560; LAP-1 and TEL-2 reappear as the first argument of each
            // Mercancia.
            cfdi.agregarConcepto("43211503", "TEL-2", 2, "H87", "Pieza", "Telefono", 280, 560, 0, "02");
            cfdi.agregarImpuestoConceptoTraslado(560, "002", "Tasa", 0, 0);
            // Document totals of zero retained and zero transferred, with the 1160 base repeated
            // in the single Traslado.
            cfdi.agregarImpuestos(0, 0);
            cfdi.agregarTraslado("002", "Tasa", 0, 0, 1160);
            return cfdi;
        }

        /// <summary>
        /// Full 1.1 complement: issuer and receiver addresses, two owners, two recipients and two
        /// goods, the first of them with two special descriptions.
        /// </summary>
        [Fact]
        public void ComercioExterior11_EnUnCfdi40_QuedaDentroDelComplementoYEnLaCadena()
        {
            GeneraCFDI cfdi = Exportacion("USD");
            // TotalUSD 56.59 is 1160 / 20.5 = 56.585 rounded, and equals the Mercancia values
            // 29.27 + 27.32 (600 / 20.5 and 560 / 20.5, rounded).
            cfdi.agregarComercioExterior11("", "2", "A1", "0", "", "", "FOB", "0", "", 20.5, 56.59);
            cfdi.agregarComercioExterior11Emisor("", "AV JUAREZ", "10", "", "", "", "", "", "CMX", "MEX", "01000");
            cfdi.agregarComercioExterior11Propietario("123456789", "USA");
            // Repeated calls add sibling nodes; this second Propietario is why the count below is
            // 2.
            cfdi.agregarComercioExterior11Propietario("987654321", "CAN");
            cfdi.agregarComercioExterior11Receptor("123456789", "MAIN ST", "100", "", "", "", "", "", "TX", "USA", "75001");
            cfdi.agregarComercioExterior11Destinatario("123456789", "DESTINO UNO", "ELM ST", "5", "", "", "", "", "", "TX", "USA", "75002");
            cfdi.agregarComercioExterior11Destinatario("987654321", "DESTINO DOS", "OAK ST", "7", "", "", "", "", "", "ON", "CAN", "M5V2T6");
            // Both description calls below follow this Mercancia, so they land under LAP-1, which
            // is Mercancia[1] in the XPath further down.
            cfdi.agregarComercioExterior11Mercancia("LAP-1", "8471300100", 1, "06", 29.27, 29.27);
            cfdi.agregarComercioExterior11MercanciaDescripcionesEspeciales("ACME", "X1", "", "SN-1");
            cfdi.agregarComercioExterior11MercanciaDescripcionesEspeciales("ACME", "X1", "", "SN-2");
            // 13.66 is 280 / 20.5 rounded, and two units give 27.32.
            cfdi.agregarComercioExterior11Mercancia("TEL-2", "8517130100", 2, "06", 13.66, 27.32);

            // Sellar returns the parsed document plus the namespace manager whose prefixes the
            // XPath queries below rely on.
            XmlDocument doc = Complementos.Sellar(cfdi, out XmlNamespaceManager ns);
            // The Version predicate pins the 1.1 element, so only nodes under it are counted.
            string cce = "/cfdi:Comprobante/cfdi:Complemento/cce11:ComercioExterior[@Version='1.1']";
            Assert.Equal(1, Complementos.Cuenta(doc, ns, cce + "/cce11:Emisor/cce11:Domicilio[@Calle='AV JUAREZ']"));
            Assert.Equal(2, Complementos.Cuenta(doc, ns, cce + "/cce11:Propietario"));
            Assert.Equal(1, Complementos.Cuenta(doc, ns, cce + "/cce11:Receptor/cce11:Domicilio[@Pais='USA']"));
            Assert.Equal(2, Complementos.Cuenta(doc, ns, cce + "/cce11:Destinatario/cce11:Domicilio"));
            Assert.Equal(2, Complementos.Cuenta(doc, ns, cce + "/cce11:Mercancias/cce11:Mercancia"));
            Assert.Equal(2, Complementos.Cuenta(doc, ns, cce + "/cce11:Mercancias/cce11:Mercancia[1]/cce11:DescripcionesEspecificas"));
            // The exchange rate prints with six decimals (20.500000) and amounts with two; the
            // empty arguments between 0 and FOB leave no field in the run.
            Assert.Contains("|1.1|2|A1|0|FOB|0|20.500000|56.59|AV JUAREZ|10|CMX|MEX|01000|123456789|USA|987654321|CAN|", cfdi.CadenaOriginal);
            // Quantities print with three decimals (1.000, 2.000), and the closing || shows the
            // Mercancias end the cadena.
            Assert.Contains("|LAP-1|8471300100|1.000|06|29.27|29.27|ACME|X1|SN-1|ACME|X1|SN-2|TEL-2|8517130100|2.000|06|13.66|27.32||", cfdi.CadenaOriginal);
        }

        [Fact]
        public void ComercioExterior20_EnUnCfdi40_QuedaDentroDelComplementoYEnLaCadena()
        {
            GeneraCFDI cfdi = Exportacion("USD");
            // Same data as the 1.1 test, added through the 2.0 methods.
            AgregarComercioExterior20(cfdi);

            XmlDocument doc = Complementos.Sellar(cfdi, out XmlNamespaceManager ns);
            string cce = "/cfdi:Comprobante/cfdi:Complemento/cce20:ComercioExterior[@Version='2.0']";
            Assert.Equal(1, Complementos.Cuenta(doc, ns, cce + "/cce20:Emisor/cce20:Domicilio[@Calle='AV JUAREZ']"));
            Assert.Equal(2, Complementos.Cuenta(doc, ns, cce + "/cce20:Propietario"));
            Assert.Equal(1, Complementos.Cuenta(doc, ns, cce + "/cce20:Receptor/cce20:Domicilio[@Pais='USA']"));
            Assert.Equal(2, Complementos.Cuenta(doc, ns, cce + "/cce20:Destinatario/cce20:Domicilio"));
            Assert.Equal(2, Complementos.Cuenta(doc, ns, cce + "/cce20:Mercancias/cce20:Mercancia"));
            Assert.Equal(2, Complementos.Cuenta(doc, ns, cce + "/cce20:Mercancias/cce20:Mercancia[1]/cce20:DescripcionesEspecificas"));
            // Against 1.1, the run has no field between 2.0 and A1 and none between FOB and the
            // rate, since the 2.0 call takes two fewer arguments.
            Assert.Contains("|2.0|A1|0|FOB|20.500000|56.59|AV JUAREZ|10|CMX|MEX|01000|123456789|USA|987654321|CAN|", cfdi.CadenaOriginal);
            Assert.Contains("|LAP-1|8471300100|1.000|06|29.27|29.27|ACME|X1|SN-1|ACME|X1|SN-2|TEL-2|8517130100|2.000|06|13.66|27.32||", cfdi.CadenaOriginal);
        }

        /// <summary>
        /// Expects the invoice from Exportacion: its goods reuse LAP-1 and TEL-2, and TotalUSD
        /// 56.59 mirrors that invoice's 1160 total at 20.5.
        /// </summary>
        internal static void AgregarComercioExterior20(GeneraCFDI cfdi)
        {
            cfdi.agregarComercioExterior20("", "A1", "0", "", "", "FOB", "", 20.5, 56.59);
            cfdi.agregarComercioExterior20Emisor("", "AV JUAREZ", "10", "", "", "", "", "", "CMX", "MEX", "01000");
            cfdi.agregarComercioExterior20Propietario("123456789", "USA");
            cfdi.agregarComercioExterior20Propietario("987654321", "CAN");
            cfdi.agregarComercioExterior20Receptor("123456789", "MAIN ST", "100", "", "", "", "", "", "TX", "USA", "75001");
            cfdi.agregarComercioExterior20Destinatario("123456789", "DESTINO UNO", "ELM ST", "5", "", "", "", "", "", "TX", "USA", "75002");
            cfdi.agregarComercioExterior20Destinatario("987654321", "DESTINO DOS", "OAK ST", "7", "", "", "", "", "", "ON", "CAN", "M5V2T6");
            cfdi.agregarComercioExterior20Mercancia("LAP-1", "8471300100", 1, "06", 29.27, 29.27);
            cfdi.agregarComercioExterior20MercanciaDescripcionesEspeciales("ACME", "X1", "", "SN-1");
            cfdi.agregarComercioExterior20MercanciaDescripcionesEspeciales("ACME", "X1", "", "SN-2");
            cfdi.agregarComercioExterior20Mercancia("TEL-2", "8517130100", 2, "06", 13.66, 27.32);
        }

        [Fact]
        public void Ine11YComercioExterior20_DosComplementosEnUnCfdi_SeSellan()
        {
            GeneraCFDI cfdi = Exportacion("USD");
            // INE goes in before Comercio Exterior, and the cadena run below shows its values
            // followed directly by the 2.0 complement, so complements appear in call order.
            cfdi.agregarIne11("Campaña", "", "");
            cfdi.agregarEntidad("AGU", "Local");
            // The Contabilidad belongs to the AGU entity added just before it.
            cfdi.agregarIneContabilidad(123456);
            AgregarComercioExterior20(cfdi);

            XmlDocument doc = Complementos.Sellar(cfdi, out XmlNamespaceManager ns);
            Assert.Equal(1, Complementos.Cuenta(doc, ns, "/cfdi:Comprobante/cfdi:Complemento/ine:INE/ine:Entidad/ine:Contabilidad"));
            Assert.Equal(2, Complementos.Cuenta(doc, ns, "/cfdi:Comprobante/cfdi:Complemento/cce20:ComercioExterior/cce20:Mercancias/cce20:Mercancia"));
            Assert.Contains("|1.1|Campaña|AGU|Local|123456|2.0|A1|", cfdi.CadenaOriginal);
        }

        /// <summary>
        /// Currency ZZZ gives 201 and fraction 0000000000 gives 274, each tried under 1.1 and 2.0.
        /// </summary>
        [Theory]
        [InlineData(false, "ZZZ", "8471300100", 201, MonedaNoValida)]
        [InlineData(true, "ZZZ", "8471300100", 201, MonedaNoValida)]
        [InlineData(false, "USD", "0000000000", 274, FraccionNoValida)]
        [InlineData(true, "USD", "0000000000", 274, FraccionNoValida)]
        public void ComercioExterior_MonedaOFraccionFueraDelCatalogo_SeRechazaConSuCodigo(bool version20, string moneda, string fraccion, int codigo, string mensaje)
        {
            GeneraCFDI cfdi = Exportacion(moneda);
            if (version20)
            {
                // A single Mercancia, so TotalUSD is its own 29.27 rather than 56.59.
                cfdi.agregarComercioExterior20("", "A1", "0", "", "", "FOB", "", 20.5, 29.27);
                cfdi.agregarComercioExterior20Mercancia("LAP-1", fraccion, 1, "06", 29.27, 29.27);
            }
            else
            {
                cfdi.agregarComercioExterior11("", "2", "A1", "0", "", "", "FOB", "0", "", 20.5, 29.27);
                cfdi.agregarComercioExterior11Mercancia("LAP-1", fraccion, 1, "06", 29.27, 29.27);
            }
            // Rechazado receives the expected code and message for the invoice exactly as built.
            Complementos.Rechazado(cfdi, codigo, mensaje);
        }
    }
}
