/*
 * Checks that complements added one after another end up as siblings in one cfdi:Complemento, in
 * the order their helpers ran, and that ACuentaTerceros closes each concept. Small helpers each
 * add one complement with fixed values. The first test runs sets of them over FacturaBase40 and
 * seals with GeneraXML. It then compares child names, a CadenaOriginal rebuilt from the Xml by a
 * fresh GeneraCFDI, and the seal. Last, it checks that Comercio Exterior 1.1 after another
 * complement carries its own namespace and schemaLocation.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Xunit;

namespace CYVEVIK.Tests
{
    //Un complemento después de otro: ambos dentro del mismo cfdi:Complemento, en el orden en que se agregaron
    public class ComplementosSucesivosTests
    {
        /// <summary>
        /// One LeyendasFiscales holding a single Leyenda with text only.
        /// </summary>
        static void Leyendas(GeneraCFDI c) { c.agregarLeyendasFiscales("1.0"); c.agregarLeyenda("", "", "Texto"); }
        /// <summary>
        /// The SPEI tercero comes first, since Ordenante and Beneficiario are only accepted under
        /// it.
        /// </summary>
        static void Spei(GeneraCFDI c)
        {
            c.agregarSPEITercero("2026-11-30", "10:00:00", "40001", "c2VsbG8=", "00001000000000000001", "cadena");
            c.agregarSPEIOrdenante("BANCO", "Ordenante", "40", "012345678901234567", "PELJ800101AB1");
            c.agregarSPEIBeneficiario("BANCOB", "Beneficiario", "40", "987654321098765432", "EKU9003173C9", "Pago", 16, 116);
        }
        static void Registro(GeneraCFDI c) { c.agregarRegistroFiscal("1.0", "1234567890123456"); }
        static void Donat(GeneraCFDI c) { c.agregarDonatarias("1.1", "01", "2020-01-15", "Donativo"); }
        /// <summary>
        /// Totals of 0 retained and 30 transferred, matching the single 30 local transfer.
        /// </summary>
        static void ImpLocal(GeneraCFDI c) { c.agregarImpuestosLocales("1.0", 0, 30); c.agregarTrasladosLocales("ISH", 3, 30); }
        static void Turista(GeneraCFDI c)
        {
            c.agregarTurista("1.0", "2026-11-30T10:00:00", "Arribo");
            c.agregarDatosTransito("Aérea", "Pasaporte", "G123", "USA", "Aerolinea", "AV100");
        }
        static void Divisas(GeneraCFDI c) { c.agregarDivisas("1.0", "compra"); }
        static void Vehiculo(GeneraCFDI c)
        {
            c.agregarVehiculoUsados("1.0", 100000, 120000, "0123456", "Marca", "Sedan", "2020", "", "", "", 150000, "", "", "");
        }
        static void Parciales(GeneraCFDI c)
        {
            c.agregarParcialesConstruccion("PERM-1", "Calle 1", "10", "2", "Centro", "Loc", "Ref", "Cuauhtemoc", "09", "06000");
        }
        static void Consumo(GeneraCFDI c)
        {
            c.agregarConsumoCombustibles("monedero electrónico", "0123456789", 100, 116);
            // The Determinado that follows goes under this concept: 16 is 0.16 of its 100.
            c.agregarConceptoConsumoCombustibles("ID1", "2026-11-30T08:00:00", "EKU9003173C9", "EST01", "3", 10, "Magna", "F1", 10, 100);
            c.agregarDeterminado("IVA", 0.16, 16);
        }
        static void Detallista(GeneraCFDI c)
        {
            c.agregarDetallista("SimpleInvoiceType", "1.3.1", "AMC8.1", "ORIGINAL");
            c.agregarRequestForPaymentIdentification("INVOICE");
            c.agregarOrderIdentification("ON", "PO123", "2026-11-30");
            c.agregarAdditionalInformation("ATZ", "REF1");
            c.agregarBuyer("7501234567890", "Compras");
        }

        [Fact]
        public void SegundoComplementoEnElMismoComplemento()
        {
            // Each key is the expected space-separated list of cfdi:Complemento child names, in
            // the order of the actions in its value, so ImpLocal, Divisas, Turista and ImpLocal,
            // Turista, Divisas are separate cases.
            var casos = new Dictionary<string, Action<GeneraCFDI>[]>
            {
                { "leyendasFisc:LeyendasFiscales spei:Complemento_SPEI registrofiscal:CFDIRegistroFiscal", new Action<GeneraCFDI>[] { Leyendas, Spei, Registro } },
                { "leyendasFisc:LeyendasFiscales donat:Donatarias registrofiscal:CFDIRegistroFiscal", new Action<GeneraCFDI>[] { Leyendas, Donat, Registro } },
                { "implocal:ImpuestosLocales tpe:TuristaPasajeroExtranjero divisas:Divisas vehiculousado:VehiculoUsado servicioparcial:parcialesconstruccion",
                    new Action<GeneraCFDI>[] { ImpLocal, Turista, Divisas, Vehiculo, Parciales } },
                { "implocal:ImpuestosLocales divisas:Divisas tpe:TuristaPasajeroExtranjero", new Action<GeneraCFDI>[] { ImpLocal, Divisas, Turista } },
                { "implocal:ImpuestosLocales consumodecombustibles11:ConsumoDeCombustibles detallista:detallista", new Action<GeneraCFDI>[] { ImpLocal, Consumo, Detallista } },
            };
            foreach (var caso in casos)
            {
                GeneraCFDI cfdi = Comun.FacturaBase40();
                // Actions run in array order, the order the key expects.
                foreach (Action<GeneraCFDI> complemento in caso.Value) complemento(cfdi);
                cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);
                // The key in the message names the failing combination.
                Assert.True(cfdi.MensajeError == "", caso.Key + ": " + cfdi.CodigoError + " " + cfdi.MensajeError);

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(cfdi.Xml);
                XmlNodeList complementos = doc.GetElementsByTagName("cfdi:Complemento");
                // Exactly one cfdi:Complemento: each later complement joins the first instead of
                // opening another.
                Assert.Equal(1, complementos.Count);
                List<string> hijos = new List<string>();
                foreach (XmlNode hijo in complementos[0].ChildNodes) hijos.Add(hijo.Name);
                Assert.Equal(caso.Key, string.Join(" ", hijos));

                GeneraCFDI otro = new GeneraCFDI();
                // A fresh instance rebuilds the cadena from the emitted Xml alone; equality shows
                // the cadena kept by the generator matches the document.
                otro.GenerarCadenaOriginal(cfdi.Xml);
                Assert.Equal(cfdi.CadenaOriginal, otro.CadenaOriginal);
                // The seal is checked against that same cadena.
                Assert.True(Comun.SelloValido(cfdi.Xml, cfdi.CadenaOriginal), caso.Key);
            }

            //Comercio Exterior 1.1 después de otro complemento lleva su propio schemaLocation
            GeneraCFDI cce = new GeneraCFDI();
            cce.agregarCertificado(Comun.Datos("emisor.cer"));
            cce.agregarComprobante40("E", "1", "2026-12-01T10:00:00", "03", "", 600, 0, "USD", "20.5", 600, "I", "PUE", "01000", "", "02");
            cce.agregarEmisor("EKU9003173C9", "ESCUELA KEMPER URGATE", "601");
            cce.agregarReceptor("XEXX010101000", "ACME INC", "USA", "123456789", "S01", "01000", "616");
            // No traslado is added for this concept, so the 600 total carries no tax.
            cce.agregarConcepto("43211503", "LAP-1", 1, "H87", "Pieza", "Laptop", 600, 600, 0, "01");
            Leyendas(cce);
            cce.agregarComercioExterior11("", "2", "A1", "0", "", "", "FOB", "0", "", 20.5, 29.27);
            cce.agregarComercioExterior11Mercancia("LAP-1", "8471300100", 1, "06", 29.27, 29.27);
            cce.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);
            Assert.True(cce.MensajeError == "", cce.CodigoError + " " + cce.MensajeError);
            // The element carries xmlns:cce11 and xsi:schemaLocation itself, matched as exact text
            // right after the element name.
            Assert.Contains("<cce11:ComercioExterior xmlns:cce11=\"http://www.sat.gob.mx/ComercioExterior11\" xsi:schemaLocation=\"http://www.sat.gob.mx/ComercioExterior11 http://www.sat.gob.mx/sitio_internet/cfd/ComercioExterior11/ComercioExterior11.xsd\"", cce.Xml);
        }

        //Cada concepto termina en su ACuentaTerceros: le sigue otro Concepto, Impuestos o el cierre del Comprobante
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ACuentaTercerosComoUltimoNodoDelConcepto(bool impuestos)
        {
            GeneraCFDI cfdi = new GeneraCFDI();
            cfdi.agregarCertificado(Comun.Datos("emisor.cer"));
            // Total is 1160 with taxes (1000 + 2 × 80) and 1000 without.
            cfdi.agregarComprobante40("A", "102", "2026-12-01T10:00:00", "01", "", 1000, 0, "MXN", "", impuestos ? 1160 : 1000,
                "I", "PUE", "01000", "", "01");
            cfdi.agregarEmisor("EKU9003173C9", "ESCUELA KEMPER URGATE", "601");
            cfdi.agregarReceptor("XAXX010101000", "PUBLICO EN GENERAL", "", "", "S01", "01000", "616");
            for (int i = 1; i <= 2; i++)
            {
                // The last argument switches between 02 and 01 with impuestos, matching whether a
                // concept Traslado follows.
                cfdi.agregarConcepto("01010101", "P" + i, 1, "H87", "Pieza", "Producto " + i, 500, 500, 0, impuestos ? "02" : "01");
                if (impuestos) cfdi.agregarImpuestoConceptoTraslado(500, "002", "Tasa", 0.16, 80);
                // Added after any concept tax, yet it must be the concept's last child; "0600" + i
                // gives 06001 and 06002.
                cfdi.agregarACuentaTerceros("PELJ800101AB" + i, "TERCERO " + i, "612", "0600" + i);
            }
            if (impuestos)
            {
                cfdi.agregarImpuestos(0, 160);
                cfdi.agregarTraslado("002", "Tasa", 0.16, 160, 1000);
            }
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);
            Assert.True(cfdi.MensajeError == "", cfdi.CodigoError + " " + cfdi.MensajeError);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(cfdi.Xml);
            XmlNodeList terceros = doc.GetElementsByTagName("cfdi:ACuentaTerceros");
            Assert.Equal(2, terceros.Count);
            // Assert.Same compares references, so each ACuentaTerceros is the last child of its
            // Concepto whether Impuestos precede it or not.
            foreach (XmlNode tercero in terceros) Assert.Same(tercero, tercero.ParentNode.LastChild);
            // With taxes, concept 2's tax fields come before its third party; without them,
            // concept 1's third party is followed directly by concept 2's first fields.
            Assert.Contains(impuestos ? "|Producto 2|500.00|500.00|02|500.00|002|Tasa|0.160000|80.00|PELJ800101AB2|TERCERO 2|612|06002|"
                                      : "|Producto 1|500.00|500.00|01|PELJ800101AB1|TERCERO 1|612|06001|01010101|P2|", cfdi.CadenaOriginal);
            Assert.True(Comun.SelloValido(cfdi.Xml, cfdi.CadenaOriginal));
        }
    }
}
