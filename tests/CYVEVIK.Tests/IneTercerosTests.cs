/*
 * Covers the INE 1.1 and PorCuentadeTerceros complements as GeneraCFDI builds them. Each test adds
 * complement data through agregar calls placed right after the element they belong to, then seals
 * the invoice through Complementos.Sellar. It checks the sealed XML by counting XPath matches and
 * searches CadenaOriginal for the expected run of pipe-separated values. The last test gives each
 * complement one value its agregar method checks and passes the object to Complementos.Rechazado
 * with the expected code and message.
 */
using System.Xml;
using Xunit;

namespace CYVEVIK.Tests
{
    public class IneTercerosTests
    {
        [Fact]
        public void Ine11_DosEntidadesEnUnCfdi40_QuedanDentroDelComplementoYEnLaCadena()
        {
            // The shared 4.0 invoice is already complete, so the INE complement is the only thing
            // added to it.
            GeneraCFDI cfdi = Comun.FacturaBase40();
            cfdi.agregarIne11("Campaña", "", "");
            // Each agregarEntidad opens a new Entidad.
            cfdi.agregarEntidad("AGU", "Local");
            cfdi.agregarEntidad("BCN", "Federal");
            // agregarIneContabilidad attaches to the last Entidad added. That is why both
            // accounting numbers end up under BCN, as the count for that Entidad shows.
            cfdi.agregarIneContabilidad(123456);
            cfdi.agregarIneContabilidad(654321);

            // The namespace manager from the out parameter is the one the XPath counts below are
            // run with.
            XmlDocument doc = Complementos.Sellar(cfdi, out XmlNamespaceManager ns);
            string ine = "/cfdi:Comprobante/cfdi:Complemento/ine:INE[@Version='1.1'][@TipoProceso='Campaña']";
            Assert.Equal(2, Complementos.Cuenta(doc, ns, ine + "/ine:Entidad"));
            Assert.Equal(2, Complementos.Cuenta(doc, ns, ine + "/ine:Entidad[@ClaveEntidad='BCN']/ine:Contabilidad"));
            // Values follow document order: version, process type, each Entidad's key and scope,
            // then BCN's two accounting numbers. The empty arguments of agregarIne11 add nothing
            // to the chain.
            Assert.Contains("|1.1|Campaña|AGU|Local|BCN|Federal|123456|654321||", cfdi.CadenaOriginal);
        }

        //un CFDI 3.3 con terceros en tres conceptos (Parte, InformacionAduanera, CuentaPredial) y en un cuarto por la otra forma
        [Fact]
        public void Terceros_EnSusDosFormasEnUnCfdi33_QuedanEnElComplementoConceptoDeCadaConcepto()
        {
            GeneraCFDI cfdi = new GeneraCFDI();
            cfdi.agregarCertificado(Comun.Datos("emisor.cer"));
            // A 3.3 invoice built by hand, with four concepts, each carrying its own third-party
            // node.
            cfdi.agregarComprobante33("T", "3", "2026-12-01T10:00:00", "01", "", 1000, 0, "MXN", "", 1160, "I", "PUE", "01000", "");
            cfdi.agregarEmisor("EKU9003173C9", "ESCUELA KEMPER URGATE", "601");
            cfdi.agregarReceptor("XAXX010101000", "PUBLICO EN GENERAL", "", "", "G03");
            cfdi.agregarConcepto("01010101", "P1", 1, "H87", "Pieza", "Producto uno", 600, 600, 0);
            cfdi.agregarImpuestoConceptoTraslado(600, "002", "Tasa", 0.16, 96);
            // First form: the third-party node attaches to the concept added just before it, and
            // the calls that follow fill that same node.
            cfdi.agregarPorCuentaDeTerceros("AAA010101AAA", "TERCERO UNO");
            cfdi.agregarPorCuentaDeTerceros_InformacionFiscalTercero("CALLE 1", "2", "", "CENTRO", "", "", "CUAUHTEMOC", "CMX", "MEX", "06000");
            cfdi.agregarPorCuentaDeTerceros_Parte(1, "PZA", "PT-1", "Parte uno", 300, 300);
            // The pedimento has doubled spaces, but the chain below expects single spaces, so
            // repeated whitespace collapses in the original chain.
            cfdi.agregarPorCuentaDeTerceros_InformacionAduanera("10  47  3807  8003832", "2026-11-01", "VERACRUZ");
            // The empty customs office is left out of the chain, which goes straight from the date
            // to the next value.
            cfdi.agregarPorCuentaDeTerceros_InformacionAduanera("10  47  3807  8003833", "2026-11-02", "");
            // Both InformacionAduanera calls land under the first Parte, since the counts expect
            // two there. Without a Parte, as in the second concept, they attach to
            // PorCuentadeTerceros itself.
            cfdi.agregarPorCuentaDeTerceros_Parte(2, "PZA", "PT-2", "Parte dos", 150, 300);
            // Two Retencion entries and two Traslado entries go into one Retenciones and one
            // Traslados block under terceros:Impuestos.
            cfdi.agregarPorCuentaDeTerceros_Retencion("ISR", 10);
            cfdi.agregarPorCuentaDeTerceros_Retencion("IVA", 5);
            cfdi.agregarPorCuentaDeTerceros_Traslado("IVA", 0.16, 48);
            cfdi.agregarPorCuentaDeTerceros_Traslado("IEPS", 0.08, 24);
            cfdi.agregarConcepto("01010101", "P2", 1, "H87", "Pieza", "Producto dos", 400, 400, 0);
            cfdi.agregarImpuestoConceptoTraslado(400, "002", "Tasa", 0.16, 64);
            cfdi.agregarPorCuentaDeTerceros("BBB010101BBB", "TERCERO DOS");
            cfdi.agregarPorCuentaDeTerceros_InformacionAduanera("10  47  3807  8003834", "2026-11-03", "");
            cfdi.agregarPorCuentaDeTerceros_Traslado("IVA", 0.16, 64);
            cfdi.agregarConcepto("01010101", "P3", 1, "H87", "Pieza", "Producto tres", 0.5, 0.5, 0);
            cfdi.agregarPorCuentaDeTerceros("CCC010101CCC", "TERCERO TRES");
            // Attaches the property account number to the third concept's node. The name is
            // spelled this way in GeneraCFDI.
            cfdi.agregarPorCuentaDeTeceros_CuentaPredial("123456");
            cfdi.agregarConcepto("01010101", "P4", 1, "H87", "Pieza", "Producto cuatro", 0.5, 0.5, 0);
            // Second form: this method takes the version as an argument, and the agregar…Terceros
            // calls that follow fill the fourth concept's node. The loop below expects the same
            // tax layout as in the first form.
            cfdi.agregarPorCuentaTerceros("1.1", "DDD010101DD1", "TERCERO CUATRO");
            cfdi.agregarInformacionFiscalTercero("CALLE 4", "", "", "", "", "", "MONTERREY", "NLE", "MEX", "64000");
            cfdi.agregarRetencionTerceros("ISR", 20);
            cfdi.agregarRetencionTerceros("IVA", 10);
            cfdi.agregarTrasladoTerceros("IVA", 0.16, 80);
            cfdi.agregarTrasladoTerceros("IEPS", 0.08, 40);
            cfdi.agregarImpuestos(0, 160);
            cfdi.agregarTraslado("002", "Tasa", 0.16, 160);

            XmlDocument doc = Complementos.Sellar(cfdi, out XmlNamespaceManager ns);
            string conceptos = "/cfdi:Comprobante/cfdi:Conceptos/cfdi:Concepto";
            string terceros = "/cfdi:ComplementoConcepto/terceros:PorCuentadeTerceros";
            // Exactly one third-party node per concept, whichever form built it.
            Assert.Equal(4, Complementos.Cuenta(doc, ns, conceptos + terceros));
            Assert.Equal(1, Complementos.Cuenta(doc, ns, conceptos + "[1]" + terceros + "/terceros:InformacionFiscalTercero[@calle='CALLE 1']"));
            Assert.Equal(2, Complementos.Cuenta(doc, ns, conceptos + "[1]" + terceros + "/terceros:Parte[1]/terceros:InformacionAduanera"));
            Assert.Equal(2, Complementos.Cuenta(doc, ns, conceptos + "[1]" + terceros + "/terceros:Parte"));
            Assert.Equal(1, Complementos.Cuenta(doc, ns, conceptos + "[2]" + terceros + "/terceros:InformacionAduanera"));
            Assert.Equal(1, Complementos.Cuenta(doc, ns, conceptos + "[3]" + terceros + "/terceros:CuentaPredial[@numero='123456']"));
            // Concepts 1 and 4 use one form each. Each must hold a single Retenciones with two
            // Retencion entries, plus two Traslado entries.
            foreach (int i in new[] { 1, 4 })
            {
                Assert.Equal(1, Complementos.Cuenta(doc, ns, conceptos + "[" + i + "]" + terceros + "/terceros:Impuestos/terceros:Retenciones"));
                Assert.Equal(2, Complementos.Cuenta(doc, ns, conceptos + "[" + i + "]" + terceros + "/terceros:Impuestos/terceros:Retenciones/terceros:Retencion"));
                Assert.Equal(2, Complementos.Cuenta(doc, ns, conceptos + "[" + i + "]" + terceros + "/terceros:Impuestos/terceros:Traslados/terceros:Traslado"));
            }
            // Amounts print with two decimals (10 becomes 10.00) while rates stay as given (0.16).
            // Empty address fields leave no empty slot between pipes.
            Assert.Contains("|1.1|AAA010101AAA|TERCERO UNO|CALLE 1|2|CENTRO|CUAUHTEMOC|CMX|MEX|06000|10 47 3807 8003832|2026-11-01|VERACRUZ|10 47 3807 8003833|2026-11-02|ISR|", cfdi.CadenaOriginal);
            Assert.Contains("|ISR|10.00|IVA|5.00|IVA|0.16|48.00|IEPS|0.08|24.00|", cfdi.CadenaOriginal);
            Assert.Contains("|1.1|CCC010101CCC|TERCERO TRES|123456|", cfdi.CadenaOriginal);
            Assert.Contains("|1.1|DDD010101DD1|TERCERO CUATRO|CALLE 4|MONTERREY|NLE|MEX|64000|ISR|20.00|IVA|10.00|IVA|0.16|80.00|IEPS|0.08|40.00|", cfdi.CadenaOriginal);
        }

        [Fact]
        public void IneYTerceros_UnDatoQueElMetodoRevisa_DaSuCodigoYSuMensaje()
        {
            GeneraCFDI ine = Comun.FacturaBase40();
            ine.agregarIne11("Ordinario", "Ejecutivo Estatal", "");
            ine.agregarEntidad("AGU", "Local");
            // Ámbito is given for an Ordinario process; the expected code is 267.
            Complementos.Rechazado(ine, 267, "Parámetros incorrectos Nodo Entidad: El atributo Ámbito no se debe registrar para los procesos de tipo Ordinario.");

            GeneraCFDI terceros = Comun.FacturaBase40();
            terceros.agregarPorCuentaDeTerceros("", "TERCERO");
            // An empty rfc is expected to give code 266.
            Complementos.Rechazado(terceros, 266, "Parámetros incorrectos Nodo PorCuentadeTerceros: El campo rfc no puede ser vacío.");

            GeneraCFDI terceros10 = Comun.FacturaBase40();
            terceros10.agregarPorCuentaTerceros("1.0", "AAA010101AAA", "TERCERO");
            // Version "1.0" where only "1.1" is allowed is expected to give code 232.
            Complementos.Rechazado(terceros10, 232, "Parámetros incorrectos Nodo PorCuentadeTerceros: La versión debe ser 1.1");
        }
    }
}
