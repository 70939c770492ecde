/*
 * Tests the Pagos 1.0 complement on CFDI 3.3 and Pagos 2.0 on CFDI 4.0. Each agregar call attaches
 * to the node added just before it: taxes and related documents go under the current Pago, and a
 * new Pago starts the next one. Results are checked by counting XPath matches and by looking for
 * pieces of CadenaOriginal. Calls in the wrong order set code 512 at once, and Rechazado confirms
 * that sealing then yields no XML.
 */
using System.Xml;
using Xunit;

namespace CYVEVIK.Tests
{
    //Lo que comparten las pruebas de complementos: sellar, leer el Xml con sus espacios de nombres y ver un rechazo
    static class Complementos
    {
        /// <summary>
        /// Seals with the test key, asserts that there was no error and that the seal checks
        /// against CadenaOriginal, then returns the parsed document. The out ns binds a prefix for
        /// each complement namespace the tests query, with cfdi taken from the root so that 3.3 and
        /// 4.0 both match.
        /// </summary>
        public static XmlDocument Sellar(GeneraCFDI cfdi, out XmlNamespaceManager ns)
        {
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);
            Assert.True(cfdi.MensajeError == "", cfdi.CodigoError + " " + cfdi.MensajeError);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(cfdi.Xml);
            Assert.True(Comun.SelloValido(cfdi.Xml, cfdi.CadenaOriginal));
            ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("cfdi", doc.DocumentElement.NamespaceURI);
            ns.AddNamespace("pago10", "http://www.sat.gob.mx/Pagos");
            ns.AddNamespace("pago20", "http://www.sat.gob.mx/Pagos20");
            ns.AddNamespace("cce11", "http://www.sat.gob.mx/ComercioExterior11");
            ns.AddNamespace("cce20", "http://www.sat.gob.mx/ComercioExterior20");
            ns.AddNamespace("ine", "http://www.sat.gob.mx/ine");
            ns.AddNamespace("terceros", "http://www.sat.gob.mx/terceros");
            return doc;
        }

        public static int Cuenta(XmlDocument doc, XmlNamespaceManager ns, string ruta)
        {
            return doc.SelectNodes(ruta, ns).Count;
        }

        //el método rechaza con su código y su mensaje, y GeneraXML no sella ni lanza
        public static void Rechazado(GeneraCFDI cfdi, int codigo, string mensaje)
        {
            // The error must already be set by the agregar call itself, before GeneraXML.
            Assert.Equal(codigo, cfdi.CodigoError);
            Assert.Equal(mensaje, cfdi.MensajeError);
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);
            // GeneraXML keeps the earlier code instead of replacing it, and leaves Xml null or
            // empty.
            Assert.Equal(codigo, cfdi.CodigoError);
            Assert.True(string.IsNullOrEmpty(cfdi.Xml));
        }

        /// <summary>
        /// A payment receipt: type P, zero amounts, currency XXX and one zero-valued concept. The
        /// usage code is CP01 on 4.0 and P01 on 3.3.
        /// </summary>
        public static GeneraCFDI Pago(bool version40)
        {
            GeneraCFDI cfdi = new GeneraCFDI();
            cfdi.agregarCertificado(Comun.Datos("emisor.cer"));
            if (version40)
                cfdi.agregarComprobante40("P", "7", "2026-12-01T10:00:00", "", "", 0, 0, "XXX", "", 0, "P", "", "01000", "", "01");
            else
                cfdi.agregarComprobante33("P", "7", "2026-12-01T10:00:00", "", "", 0, 0, "XXX", "", 0, "P", "", "01000", "");
            cfdi.agregarEmisor("EKU9003173C9", "ESCUELA KEMPER URGATE", "601");
            cfdi.agregarReceptor("XAXX010101000", "PUBLICO EN GENERAL", "", "", version40 ? "CP01" : "P01", "01000", "616");
            cfdi.agregarConcepto("84111506", "", 1, "ACT", "", "Pago", 0, 0, 0, "01");
            return cfdi;
        }
    }

    public class PagosTests
    {
        /// <summary>
        /// Uuid2 appears in both payments, so the same related document can be paid in more than
        /// one Pago.
        /// </summary>
        const string Uuid1 = "11111111-1111-1111-1111-111111111111", Uuid2 = "22222222-2222-2222-2222-222222222222";

        [Fact]
        public void Pagos10_DosPagosEnUnCfdi33_QuedanEnPagosDentroDelComplemento()
        {
            GeneraCFDI cfdi = Complementos.Pago(false);
            // Monto 1160 covers two related documents. The first has 1000 prior balance − 580 paid
            // = 420 remaining. The second has 580 − 580 = 0, and 580 + 580 = 1160.
            cfdi.agregarPago10("2026-11-30T12:00:00", "03", "MXN", 0, 1160, "OP-1", "", "", "", "", "", "", "", "", "");
            cfdi.agregarPago10DoctoRelacionado(Uuid1, "A", "10", "MXN", 0, "PPD", 1, 1000, 580, 420);
            cfdi.agregarPago10DoctoRelacionado(Uuid2, "A", "11", "MXN", 0, "PPD", 2, 580, 580, 0);
            // Totals 15 retained = 10 + 5 and 160 transferred = 150 + 10, matching the four calls
            // that follow.
            cfdi.agregarPago10Impuestos(15, 160);
            cfdi.agregarPago10Retencion("001", 10);
            cfdi.agregarPago10Retencion("002", 5);
            cfdi.agregarPago10Traslado("002", "Tasa", 0.16, 150);
            cfdi.agregarPago10Traslado("003", "Tasa", 0.08, 10);
            // A second agregarPago10 closes the first Pago and starts another one. Its exchange
            // rate 20.5 appears as 20.500000 in the cadena.
            cfdi.agregarPago10("2026-12-01T09:00:00", "02", "USD", 20.5, 100, "OP-2", "", "", "", "", "", "", "", "", "");
            cfdi.agregarPago10DoctoRelacionado(Uuid2, "B", "12", "USD", 0, "PUE", 0, 0, 100, 0);

            XmlDocument doc = Complementos.Sellar(cfdi, out XmlNamespaceManager ns);
            string pagos = "/cfdi:Comprobante/cfdi:Complemento/pago10:Pagos[@Version='1.0']/pago10:Pago";
            Assert.Equal(2, Complementos.Cuenta(doc, ns, pagos));
            Assert.Equal(2, Complementos.Cuenta(doc, ns, pagos + "[1]/pago10:DoctoRelacionado"));
            Assert.Equal(2, Complementos.Cuenta(doc, ns, pagos + "[1]/pago10:Impuestos/pago10:Retenciones/pago10:Retencion"));
            Assert.Equal(2, Complementos.Cuenta(doc, ns, pagos + "[1]/pago10:Impuestos/pago10:Traslados/pago10:Traslado"));
            // Only the second Pago has Monto 100.00, and Folio 12 must sit under it, not under the
            // first.
            Assert.Equal(1, Complementos.Cuenta(doc, ns, pagos + "[2][@Monto='100.00']/pago10:DoctoRelacionado[@Folio='12']"));
            Assert.Contains("|1.0|2026-11-30T12:00:00|03|MXN|1160.00|OP-1|" + Uuid1 + "|A|10|MXN|PPD|1|1000.00|580.00|420.00|", cfdi.CadenaOriginal);
            // In Pagos 1.0 the tax rate and amount appear with six decimals (0.16 → 0.160000, 150
            // → 150.000000), while Monto appears with two.
            Assert.Contains("|002|Tasa|0.160000|150.000000|003|Tasa|0.080000|10.000000|2026-12-01T09:00:00|02|USD|20.500000|100.00|OP-2|", cfdi.CadenaOriginal);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Pagos20_DosPagosEnUnCfdi40_EnSusFormasDoubleYTexto(bool texto)
        {
            // Both branches build the same document, one with the string overloads and one with
            // the double ones. In the double form, -1 stands where the string form passes "" for a
            // total left out.
            GeneraCFDI cfdi = Complementos.Pago(true);
            if (texto)
            {
                cfdi.agregarPago20Totales("15", "10", "", "1000.00", "160.00", "", "", "", "", "", "1260.00");
                cfdi.agregarPago20Pago("2026-11-30T12:00:00", "03", "MXN", 1, "1160.00", "OP-1", "", "", "", "", "", "", "", "", "");
                // First Pago: 1160 prior − 580 paid = 580 remaining for Uuid1, then 580 − 580 = 0
                // for Uuid2, so 580 + 580 = Monto 1160. Only the first document, with code 02,
                // carries taxes.
                cfdi.agregarPago20DoctoRelacionado(Uuid1, "A", "10", "MXN", 1, 1, "1160.00", "580.00", "580.00", "02");
                // These four attach to the most recent DoctoRelacionado, Uuid1. Base 500 × 0.1 =
                // 50, × 0.02 = 10, × 0.16 = 80 and × 0.08 = 40.
                cfdi.agregarPago20RetencionDoctoRelacionado("500.00", "001", "Tasa", 0.1, "50.00");
                cfdi.agregarPago20RetencionDoctoRelacionado("500.00", "002", "Tasa", 0.02, "10.00");
                cfdi.agregarPago20TrasladoDoctoRelacionado("500.00", "002", "Tasa", 0.16, "80.00");
                cfdi.agregarPago20TrasladoDoctoRelacionado("500.00", "003", "Tasa", 0.08, "40.00");
                cfdi.agregarPago20DoctoRelacionado(Uuid2, "A", "11", "MXN", 1, 2, "580.00", "580.00", "0.00", "01");
                // RetencionP and TrasladoP attach to the current Pago after its last
                // DoctoRelacionado, so they land under Pago[1].
                cfdi.agregarPago20RetencionP("001", "50.00");
                cfdi.agregarPago20RetencionP("002", "10.00");
                cfdi.agregarPago20TrasladoP("500.00", "002", "Tasa", 0.16, "80.00");
                cfdi.agregarPago20TrasladoP("500.00", "003", "Tasa", 0.08, "40.00");
                cfdi.agregarPago20Pago("2026-12-01T09:00:00", "02", "MXN", 1, "100.00", "OP-2", "", "", "", "", "", "", "", "", "");
                cfdi.agregarPago20DoctoRelacionado(Uuid2, "B", "12", "MXN", 1, 1, "100.00", "100.00", "0.00", "01");
            }
            else
            {
                cfdi.agregarPago20Totales(15, 10, -1, 1000, 160, -1, -1, -1, -1, -1, 1260);
                cfdi.agregarPago20Pago("2026-11-30T12:00:00", "03", "MXN", 1, 1160, "OP-1", "", "", "", "", "", "", "", "", "");
                cfdi.agregarPago20DoctoRelacionado(Uuid1, "A", "10", "MXN", 1, 1, 1160, 580, 580, "02");
                cfdi.agregarPago20RetencionDoctoRelacionado(500, "001", "Tasa", 0.1, 50);
                cfdi.agregarPago20RetencionDoctoRelacionado(500, "002", "Tasa", 0.02, 10);
                cfdi.agregarPago20TrasladoDoctoRelacionado(500, "002", "Tasa", 0.16, 80);
                cfdi.agregarPago20TrasladoDoctoRelacionado(500, "003", "Tasa", 0.08, 40);
                cfdi.agregarPago20DoctoRelacionado(Uuid2, "A", "11", "MXN", 1, 2, 580, 580, 0, "01");
                cfdi.agregarPago20RetencionP("001", 50);
                cfdi.agregarPago20RetencionP("002", 10);
                cfdi.agregarPago20TrasladoP(500, "002", "Tasa", 0.16, 80);
                cfdi.agregarPago20TrasladoP(500, "003", "Tasa", 0.08, 40);
                cfdi.agregarPago20Pago("2026-12-01T09:00:00", "02", "MXN", 1, 100, "OP-2", "", "", "", "", "", "", "", "", "");
                cfdi.agregarPago20DoctoRelacionado(Uuid2, "B", "12", "MXN", 1, 1, 100, 100, 0, "01");
            }

            XmlDocument doc = Complementos.Sellar(cfdi, out XmlNamespaceManager ns);
            string pagos = "/cfdi:Comprobante/cfdi:Complemento/pago20:Pagos[@Version='2.0']";
            string pago = pagos + "/pago20:Pago";
            // The attribute is compared to the text '10', as passed in the string form.
            Assert.Equal(1, Complementos.Cuenta(doc, ns, pagos + "/pago20:Totales[@TotalRetencionesISR='10']"));
            Assert.Equal(2, Complementos.Cuenta(doc, ns, pago));
            Assert.Equal(2, Complementos.Cuenta(doc, ns, pago + "[1]/pago20:DoctoRelacionado"));
            Assert.Equal(2, Complementos.Cuenta(doc, ns, pago + "[1]/pago20:DoctoRelacionado[1]/pago20:ImpuestosDR/pago20:RetencionesDR/pago20:RetencionDR"));
            Assert.Equal(2, Complementos.Cuenta(doc, ns, pago + "[1]/pago20:DoctoRelacionado[1]/pago20:ImpuestosDR/pago20:TrasladosDR/pago20:TrasladoDR"));
            Assert.Equal(2, Complementos.Cuenta(doc, ns, pago + "[1]/pago20:ImpuestosP/pago20:RetencionesP/pago20:RetencionP"));
            Assert.Equal(2, Complementos.Cuenta(doc, ns, pago + "[1]/pago20:ImpuestosP/pago20:TrasladosP/pago20:TrasladoP"));
            Assert.Equal(1, Complementos.Cuenta(doc, ns, pago + "[2]/pago20:DoctoRelacionado[@Folio='12']"));
            // Each fragment stops right after the integer part, so it holds whichever decimals
            // each overload writes.
            Assert.Contains("|2.0|15|10|1000", cfdi.CadenaOriginal);
            Assert.Contains("|2026-11-30T12:00:00|03|MXN|1|1160", cfdi.CadenaOriginal);
            Assert.Contains("|" + Uuid1 + "|A|10|MXN|1|1|1160", cfdi.CadenaOriginal);
            Assert.Contains("|003|Tasa|0.080000|40", cfdi.CadenaOriginal);
            Assert.Contains("|2026-12-01T09:00:00|02|MXN|1|100", cfdi.CadenaOriginal);
        }

        [Fact]
        public void Pagos_NodoFueraDeOrden_DaElCodigo512DelMetodo()
        {
            GeneraCFDI cfdi10 = Complementos.Pago(false);
            cfdi10.agregarPago10("2026-11-30T12:00:00", "03", "MXN", 0, 1160, "", "", "", "", "", "", "", "", "", "");
            // Impuestos right after a Pago, with no DoctoRelacionado in between, breaks the order.
            cfdi10.agregarPago10Impuestos(0, 160);
            Complementos.Rechazado(cfdi10, 512, "Error de secuencia: El nodo Impuestos de Pagos 10 sólo va debajo del nodo Docto Relacioados");

            GeneraCFDI cfdi20 = Complementos.Pago(true);
            // A Pagos 2.0 Pago added without agregarPago20Totales before it has no valid parent,
            // hence 512.
            cfdi20.agregarPago20Pago("2026-11-30T12:00:00", "03", "MXN", 1, "1160.00", "", "", "", "", "", "", "", "", "", "");
            Complementos.Rechazado(cfdi20, 512, "Error de secuencia: El nodo Pagos20Pago sólo va debajo del nodo Pagos20, Pagos20DoctoRelacionado, Pagos20RetencionDoctoRelacionado, Pagos20TrasladoDoctoRelacionado, Pagos20RetencionP o Pagos20TrasladoP");
        }
    }
}
