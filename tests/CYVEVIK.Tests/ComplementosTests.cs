/*
 * Tests each complement as a calling program would add it, in schema order, sealed with GeneraXML.
 * Factura applies one action to the FacturaBase40 shell. FacturaConcepto places a concept
 * complement inside the first of two taxed concepts. Both go through Sellar. Verificar then
 * requires no error, the node under the named container, the given runs in CadenaOriginal, a
 * cadena equal to one rebuilt from the Xml, and a valid seal. Each test then passes a faulty
 * invoice to Error, which expects a code, an exact message and no Xml.
 */
using System;
using System.Xml;
using Xunit;

namespace CYVEVIK.Tests
{
    //Cada complemento como lo agrega un programa, en el orden de su esquema, y sellado con GeneraXML
    public class ComplementosTests
    {
        const string Curp = "PEPJ800101HDFRRN09";
        /// <summary>
        /// Gln is reused for several Detallista parties and the first Customs entry.
        /// </summary>
        const string Gln = "7501234567890";

        /// <summary>
        /// Signs with the key file and Comun.Clave; the tests expect failures in CodigoError and
        /// MensajeError rather than as an exception.
        /// </summary>
        static GeneraCFDI Sellar(GeneraCFDI cfdi)
        {
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);
            return cfdi;
        }

        static GeneraCFDI Factura(Action<GeneraCFDI> complemento)
        {
            GeneraCFDI cfdi = Comun.FacturaBase40();
            complemento(cfdi);
            return Sellar(cfdi);
        }

        //Una factura cuyo primer concepto lleva el complemento concepto dado
        static GeneraCFDI FacturaConcepto(Action<GeneraCFDI> complementoConcepto)
        {
            // Subtotal 1000 (600 + 400) and total 1160 after IVA of 96 + 64 = 160.
            GeneraCFDI cfdi = new GeneraCFDI();
            cfdi.agregarCertificado(Comun.Datos("emisor.cer"));
            cfdi.agregarComprobante40("A", "101", "2026-12-01T10:00:00", "01", "", 1000, 0, "MXN", "", 1160,
                "I", "PUE", "01000", "", "01");
            cfdi.agregarEmisor("EKU9003173C9", "ESCUELA KEMPER URGATE", "601");
            cfdi.agregarReceptor("XAXX010101000", "PUBLICO EN GENERAL", "", "", "S01", "01000", "616");
            cfdi.agregarConcepto("01010101", "P1", 1, "H87", "Pieza", "Producto uno", 600, 600, 0, "02");
            cfdi.agregarImpuestoConceptoTraslado(600, "002", "Tasa", 0.16, 96);
            // Runs after P1's traslado and before P2 exists, so the complement belongs to P1;
            // callers' expected runs start at P1's 96.00 and end at P2's first fields 01010101|P2.
            complementoConcepto(cfdi);
            // Two units at 200 give 400, taxed 64.
            cfdi.agregarConcepto("01010101", "P2", 2, "H87", "Pieza", "Producto dos", 200, 400, 0, "02");
            cfdi.agregarImpuestoConceptoTraslado(400, "002", "Tasa", 0.16, 64);
            cfdi.agregarImpuestos(0, 160);
            cfdi.agregarTraslado("002", "Tasa", 0.16, 160, 1000);
            return Sellar(cfdi);
        }

        //El Xml sellado está bien formado, el nodo está dentro de su contenedor, la cadena original lleva los
        //valores y es la del Xml entregado, y el Sello se verifica sobre ella
        static XmlDocument Verificar(GeneraCFDI cfdi, string contenedor, string nodo, params string[] valores)
        {
            // An empty message means success; on failure the code and message appear in the
            // assertion text.
            Assert.True(cfdi.MensajeError == "", cfdi.CodigoError + " " + cfdi.MensajeError);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(cfdi.Xml);
            XmlNodeList nodos = doc.GetElementsByTagName(nodo);
            // Only the first match's parent is compared with contenedor.
            Assert.True(nodos.Count > 0, nodo + " no está en " + cfdi.Xml);
            Assert.Equal(contenedor, nodos[0].ParentNode.Name);
            foreach (string valor in valores)
                Assert.Contains(valor, cfdi.CadenaOriginal);
            // Rebuilding from the emitted Xml with a fresh instance catches a stored cadena that
            // differs from the document.
            GeneraCFDI otro = new GeneraCFDI();
            otro.GenerarCadenaOriginal(cfdi.Xml);
            Assert.Equal(cfdi.CadenaOriginal, otro.CadenaOriginal);
            Assert.True(Comun.SelloValido(cfdi.Xml, cfdi.CadenaOriginal));
            return doc;
        }

        //Un error que el método revisa da su código y su mensaje, sin excepción
        static void Error(GeneraCFDI cfdi, int codigo, string mensaje)
        {
            Sellar(cfdi);
            Assert.Equal(codigo, cfdi.CodigoError);
            Assert.Equal(mensaje, cfdi.MensajeError);
            // Xml may be null or empty after a failure; both count as no output.
            Assert.Equal("", cfdi.Xml ?? "");
        }

        [Fact]
        public void EstadoDeCuentaCombustible12()
        {
            GeneraCFDI cfdi = Factura(c =>
            {
                // The 200 subtotal is the two concept importes, 100 + 100.
                c.agregarEstadoCuentaCombustible12("Tarjeta", "0123456789", 200, 232);
                // Each traslado goes under the concept added just before it: 16 is 0.16 of 100,
                // and 8 is 0.08 of 100.
                c.agregarConceptoEstadoCuentaCombustible("ID1", "2026-11-30T08:00:00", "EKU9003173C9", "EST01", 10, "3", "LTR", "Magna", "F1", 10, 100);
                c.agregarTrasladoEstadoCuentaCombustible("IVA", 0.16, 16);
                // The unit argument is empty here, so the second run starts at Premium with no
                // field for it.
                c.agregarConceptoEstadoCuentaCombustible("ID2", "2026-11-30T09:00:00", "EKU9003173C9", "EST02", 5, "4", "", "Premium", "F2", 20, 100);
                c.agregarTrasladoEstadoCuentaCombustible("IEPS", 0.08, 8);
            });
            // Quantities print with three decimals (10.000), amounts with two and rates with six.
            XmlDocument doc = Verificar(cfdi, "cfdi:Complemento", "ecc12:EstadoDeCuentaCombustible",
                "|1.2|Tarjeta|0123456789|200.00|232.00|ID1|2026-11-30T08:00:00|EKU9003173C9|EST01|10.000|3|LTR|Magna|F1|10.000|100.00|IVA|0.160000|16.00|ID2|",
                "|Premium|F2|20.000|100.00|IEPS|0.080000|8.00|");
            // One Traslados wrapper per concept.
            Assert.Equal(2, doc.GetElementsByTagName("ecc12:Traslados").Count);

            GeneraCFDI mal = Comun.FacturaBase40();
            mal.agregarEstadoCuentaCombustible12("Tarjeta", "", 200, 232);
            // An empty account number gives 269.
            Error(mal, 269, "Parámetros incorrectos Nodo  EstadoDeCuentaCombustible: El campo Número de Cuenta no puede quedar vacío.");
        }

        [Fact]
        public void ConsumoDeCombustibles()
        {
            GeneraCFDI cfdi = Factura(c =>
            {
                c.agregarConsumoCombustibles("monedero electrónico", "0123456789", 200, 232);
                c.agregarConceptoConsumoCombustibles("ID1", "2026-11-30T08:00:00", "EKU9003173C9", "EST01", "3", 10, "Magna", "F1", 10, 100);
                c.agregarDeterminado("IVA", 0.16, 16);
                c.agregarConceptoConsumoCombustibles("ID2", "2026-11-30T09:00:00", "EKU9003173C9", "EST02", "4", 5, "Premium", "F2", 20, 100);
                c.agregarDeterminado("IEPS", 0.08, 8);
            });
            // In this complement the unit price prints as 10.00, not 10.000, while the quantity
            // keeps three decimals.
            XmlDocument doc = Verificar(cfdi, "cfdi:Complemento", "consumodecombustibles11:ConsumoDeCombustibles",
                "|1.1|monedero electrónico|0123456789|200.00|232.00|ID1|2026-11-30T08:00:00|EKU9003173C9|EST01|3|10.000|Magna|F1|10.00|100.00|IVA|0.160000|16.00|ID2|",
                "|IEPS|0.080000|8.00|");
            Assert.Equal(2, doc.GetElementsByTagName("consumodecombustibles11:Determinados").Count);

            GeneraCFDI mal = Comun.FacturaBase40();
            mal.agregarDeterminado("IVA", 0.16, 16);
            // A Determinado with no fuel concept before it is a sequence error; all sequence
            // errors in these tests share code 512.
            Error(mal, 512, "Error de secuencia: El nodo Determinado sólo va debajo del nodo Concepto Combustible u otro Determinado");
        }

        [Fact]
        public void ValesDeDespensa()
        {
            GeneraCFDI cfdi = Factura(c =>
            {
                // The 300 total equals the two vouchers, 100 + 200.
                c.agregarValesDespensa("monedero electrónico", "REG1", "0123456789", 300);
                c.agregarConceptoValesDespensa("ID1", "2026-11-30T08:00:00", "PELJ800101AB1", Curp, "Juan Perez", "12345678901", 100);
                // The date has no T or seconds, yet the cadena below shows 2026-11-30T09:00:00;
                // the empty sixth argument leaves no field before 200.00.
                c.agregarConceptoValesDespensa("ID2", "2026-11-30 09:00", "PELJ800101AB1", Curp, "Ana Lopez", "", 200);
            });
            Verificar(cfdi, "cfdi:Complemento", "valesdedespensa:ValesDeDespensa",
                "|1.0|monedero electrónico|REG1|0123456789|300.00|ID1|2026-11-30T08:00:00|PELJ800101AB1|" + Curp + "|Juan Perez|12345678901|100.00|ID2|",
                "|ID2|2026-11-30T09:00:00|PELJ800101AB1|" + Curp + "|Ana Lopez|200.00|");

            GeneraCFDI mal = Comun.FacturaBase40();
            // With both the second and third arguments empty, the reported field is the account
            // number, code 230.
            mal.agregarValesDespensa("monedero electrónico", "", "", 300);
            Error(mal, 230, "Parámetros incorrectos Nodo ValesDeDespensa: El campo Número de Cuenta no puede quedar vacío.");
        }

        [Fact]
        public void ImpuestosLocales()
        {
            GeneraCFDI cfdi = Factura(c =>
            {
                // Totals are 30 retained (10 + 20) and 50 transferred (30 + 20).
                c.agregarImpuestosLocales("1.0", 30, 50);
                c.agregarRetencionesLocales("ISN", 1, 10);
                c.agregarRetencionesLocales("ISR", 2, 20);
                c.agregarTrasladosLocales("ISH", 3, 30);
                c.agregarTrasladosLocales("ISA", 2, 20);
            });
            // Retentions print before transfers, with rates and amounts at two decimals.
            Verificar(cfdi, "cfdi:Complemento", "implocal:ImpuestosLocales",
                "|1.0|30.00|50.00|ISN|1.00|10.00|ISR|2.00|20.00|ISH|3.00|30.00|ISA|2.00|20.00||");

            GeneraCFDI mal = Comun.FacturaBase40();
            mal.agregarTrasladosLocales("ISH", 3, 30);
            // A local transfer with no ImpuestosLocales before it gives 512.
            Error(mal, 512, "Error de secuencia: El nodo Traslado Local sólo va debajo del nodo Docto Impuestos");
        }

        [Fact]
        public void Detallista()
        {
            GeneraCFDI cfdi = Factura(c =>
            {
                c.agregarDetallista("SimpleInvoiceType", "1.3.1", "AMC8.1", "ORIGINAL");
                c.agregarRequestForPaymentIdentification("INVOICE");
                c.agregarSpecialInstruction("AAB", "Texto uno");
                c.agregarSpecialInstruction("DUT", "Texto dos");
                c.agregarOrderIdentification("ON", "PO 123/A", "2026-11-30");
                c.agregarAdditionalInformation("ATZ", "REF 1/A");
                c.agregarDeliveryNote("FOL1", "2026-11-30");
                c.agregarBuyer(Gln, "Compras");
                c.agregarSeller(Gln, "SELLER_ASSIGNED_IDENTIFIER_FOR_A_PARTY", "PROV1");
                c.agregarShipTo(Gln, "Tienda", "Calle 1", "CDMX", "01000");
                c.agregarInvoiceCreator(Gln, "IA", "ID2", "Emisor", "Calle 2", "CDMX", "01000");
                c.agregarCustoms(Gln);
                c.agregarCustoms("7501234567891");
                c.agregarCurrency("MXN", "BILLING_CURRENCY", 1);
                c.agregarCurrency("USD", "PRICE_CURRENCY", 17.5);
                c.agregarPaymentTerms("DATE_OF_INVOICE", "REFERENCE_AFTER", "BASIC_NET", "DAYS", "30", "ALLOWANCE_BY_PAYMENT_ON_TIME", "10");
            });
            XmlDocument doc = Verificar(cfdi, "cfdi:Complemento", "detallista:detallista",
                "|160.00|AMC8.1|PO 123/A|2026-11-30|" + Gln + "|" + Gln + "|PROV1|||");
            // Spaces and slashes pass through unchanged; the first referenceIdentification comes
            // from agregarOrderIdentification and the second from agregarAdditionalInformation, in
            // document order.
            Assert.Equal("PO 123/A", doc.GetElementsByTagName("detallista:referenceIdentification")[0].InnerText);
            Assert.Equal("REF 1/A", doc.GetElementsByTagName("detallista:referenceIdentification")[1].InnerText);
            Assert.Equal(2, doc.GetElementsByTagName("detallista:Customs").Count);
            // The first value element holds the 30 given to agregarPaymentTerms.
            Assert.Equal("30", doc.GetElementsByTagName("detallista:value")[0].InnerText);

            GeneraCFDI mal = Comun.FacturaBase40();
            mal.agregarDetallista("SimpleInvoiceType", "1.3.1", "AMC8.1", "ORIGINAL");
            mal.agregarRequestForPaymentIdentification("INVOICE");
            mal.agregarSpecialInstruction("AAB", "");
            // An empty Text in a specialInstruction gives 255.
            Error(mal, 255, "Parámetros incorrectos Nodo specialInstruction: El campo Text no puede quedar vacío.");
        }

        [Fact]
        public void Aerolineas()
        {
            GeneraCFDI cfdi = Factura(c =>
            {
                // OtrosCargos of 50 equals the two Cargo amounts, 20 + 30.
                c.agregarAerolineas(250);
                c.agregarOtrosCargos(50);
                c.agregarCargo("XA", 20);
                c.agregarCargo("YB", 30);
            });
            Verificar(cfdi, "cfdi:Complemento", "aerolineas:Aerolineas", "|1.0|250.00|50.00|XA|20.00|YB|30.00||");

            GeneraCFDI mal = Comun.FacturaBase40();
            mal.agregarAerolineas(250);
            mal.agregarCargo("XA", 20);
            // A Cargo needs an OtrosCargos or another Cargo right before it.
            Error(mal, 512, "Error de secuencia: El nodo Cargo sólo va debajo del nodo Aerolineas:OtrosCargos o de otro nodo Cargo");
        }

        //Notarios públicos hasta DatosEnajenante, con o sin copropiedad/sociedad conyugal
        static void Notaria(GeneraCFDI c, string copro)
        {
            // copro is the CoproSocConyugalE value, which decides which person nodes the caller
            // may add after DatosEnajenante.
            c.agregarNotariosPublicos("1.0");
            // The entity number 9 prints as 09 in the cadena, as does the 9 given to
            // agregarDatosNotario.
            c.agregarDescInmueble("01", "Calle 1", "10", "", "Centro", "", "", "Cuauhtemoc", 9, "MEX", "06000");
            c.agregarDescInmueble("03", "Calle 2", "20", "B", "", "", "", "Coyoacan", 9, "MEX", "04000");
            c.agregarDatosOperacion(123, "2026-11-30", 1000, 1000, 160);
            c.agregarDatosNotario(Curp, 10, 9, "CDMX");
            c.agregarDatosEnajenante(copro);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void NotariosPublicos(bool copropiedad)
        {
            GeneraCFDI cfdi = Factura(c =>
            {
                Notaria(c, copropiedad ? "Si" : "No");
                if (copropiedad)
                {
                    // With Si, two CopSC nodes whose shares sum to 100 (50 + 50), repeated on the
                    // adquiriente side with 60 + 40.
                    c.agregarDatosEnajenanteCopSC("Juan", "Perez", "", "PELJ800101AB1", Curp, 50);
                    c.agregarDatosEnajenanteCopSC("Ana", "Lopez", "", "LOPA800101AB2", "", 50);
                    c.agregarDatosAdquiriente("Si");
                    c.agregarDatosAdquirienteCopSC("Luis", "Ruiz", "", "RULU800101AB3", "", 60);
                    c.agregarDatosAdquirienteCopSC("Eva", "Diaz", "", "DIEV800101AB4", "", 40);
                }
                else
                {
                    // With No, a single person node each for enajenante and adquiriente.
                    c.agregarDatosUnEnajenante("Juan", "Perez", "Lopez", "PELJ800101AB1", Curp);
                    c.agregarDatosAdquiriente("No");
                    c.agregarDatosUnAdquiriente("Luis", "Ruiz", "", "RULU800101AB3", "");
                }
            });
            XmlDocument doc = Verificar(cfdi, "cfdi:Complemento", "notariospublicos:NotariosPublicos",
                "|1.0|01|Calle 1|10|Centro|Cuauhtemoc|09|MEX|06000|03|Calle 2|20|B|Coyoacan|09|MEX|04000|123|2026-11-30|1000.00|1000.00|160.00|" + Curp + "|10|09|CDMX|",
                copropiedad ? "|Si|Juan|Perez|PELJ800101AB1|" + Curp + "|50.00|Ana|Lopez|LOPA800101AB2|50.00|Si|Luis|Ruiz|RULU800101AB3|60.00|Eva|Diaz|DIEV800101AB4|40.00||"
                            : "|No|Juan|Perez|Lopez|PELJ800101AB1|" + Curp + "|No|Luis|Ruiz|RULU800101AB3||");
            // CopSC adquiriente nodes appear only in the copropiedad case.
            Assert.Equal(copropiedad ? 2 : 0, doc.GetElementsByTagName("notariospublicos:DatosAdquirienteCopSC").Count);

            //la persona que no corresponde a CoproSocConyugalE
            GeneraCFDI mal = Comun.FacturaBase40();
            // The faulty invoice then adds the person node of the other mode, and each mode has
            // its own 512 message.
            Notaria(mal, copropiedad ? "Si" : "No");
            if (copropiedad)
            {
                mal.agregarDatosUnEnajenante("Juan", "Perez", "Lopez", "PELJ800101AB1", Curp);
                Error(mal, 512, "Error de secuencia: El nodo DatosUnEnajenante sólo va debajo del nodo Datos Enajenante siempre que el atributo CoproSocConyugalE sea No");
            }
            else
            {
                mal.agregarDatosEnajenanteCopSC("Juan", "Perez", "", "PELJ800101AB1", Curp, 50);
                Error(mal, 512, "Error de secuencia: El nodo DatosEnajenanteCopSC sólo va debajo del nodo Datos Enajenante siempre que el atributo CoproSocConyugalE sea Sí");
            }
        }

        [Fact]
        public void NotariosPublicos_UnSoloDatosUnAdquiriente()
        {
            GeneraCFDI mal = Comun.FacturaBase40();
            Notaria(mal, "No");
            mal.agregarDatosUnEnajenante("Juan", "Perez", "Lopez", "PELJ800101AB1", Curp);
            mal.agregarDatosAdquiriente("No");
            mal.agregarDatosUnAdquiriente("Luis", "Ruiz", "", "RULU800101AB3", "");
            // A second DatosUnAdquiriente is rejected, since only one may follow DatosAdquiriente.
            mal.agregarDatosUnAdquiriente("Eva", "Diaz", "", "DIEV800101AB4", "");
            Error(mal, 512, "Error de secuencia: El nodo DatosUnAdquiriente sólo va debajo del nodo Datos Adquiriente");
        }

        [Fact]
        public void TuristaPasajeroExtranjero()
        {
            GeneraCFDI cfdi = Factura(c =>
            {
                c.agregarTurista("1.0", "2026-11-30T10:00:00", "Arribo");
                c.agregarDatosTransito("Aérea", "Pasaporte", "G123", "USA", "Aerolinea", "AV100");
            });
            Verificar(cfdi, "cfdi:Complemento", "tpe:TuristaPasajeroExtranjero",
                "|1.0|2026-11-30T10:00:00|Arribo|Aérea|Pasaporte|G123|USA|Aerolinea|AV100||");

            GeneraCFDI mal = Comun.FacturaBase40();
            mal.agregarTurista("1.0", "2026-11-30T10:00:00", "Arribo");
            // Without datosTransito the Turista node gives 318.
            Error(mal, 318, "Debe agregar el nodo datosTransito antes de continuar.");
        }

        [Fact]
        public void Divisas()
        {
            // compra is accepted; cambio below gives 223.
            Verificar(Factura(c => c.agregarDivisas("1.0", "compra")), "cfdi:Complemento", "divisas:Divisas", "|1.0|compra||");

            GeneraCFDI mal = Comun.FacturaBase40();
            mal.agregarDivisas("1.0", "cambio");
            Error(mal, 223, "Parámetros incorrectos Nodo Divisas: El campo Tipo Operación debe ser 'compra' o 'venta'.");
        }

        [Fact]
        public void Donatarias()
        {
            Verificar(Factura(c => c.agregarDonatarias("1.1", "01", "2020-01-15", "Donativo")), "cfdi:Complemento", "donat:Donatarias",
                "|1.1|01|2020-01-15|Donativo||");

            GeneraCFDI mal = Comun.FacturaBase40();
            mal.agregarDonatarias("1.1", "", "2020-01-15", "Donativo");
            // An empty authorization number gives 227.
            Error(mal, 227, "Parámetros incorrectos Nodo Donatarias: El campo Numero de Autorización no puede quedar vacío.");
        }

        [Fact]
        public void LeyendasFiscales()
        {
            GeneraCFDI cfdi = Factura(c =>
            {
                c.agregarLeyendasFiscales("1.0");
                c.agregarLeyenda("ISR", "Art. 1", "Texto uno");
                // A Leyenda with only text adds a single field to the cadena.
                c.agregarLeyenda("", "", "Texto dos");
            });
            Verificar(cfdi, "cfdi:Complemento", "leyendasFisc:LeyendasFiscales", "|1.0|ISR|Art. 1|Texto uno|Texto dos||");

            GeneraCFDI mal = Comun.FacturaBase40();
            mal.agregarLeyendasFiscales("1.0");
            // LeyendasFiscales with no Leyenda gives 329.
            Error(mal, 329, "Debe agregar el nodo Leyenda antes de continuar.");
        }

        [Fact]
        public void VehiculoUsado()
        {
            // Amounts print with two decimals, so 100000 becomes 100000.00.
            GeneraCFDI cfdi = Factura(c => c.agregarVehiculoUsados("1.0", 100000, 120000, "0123456", "Marca", "Sedan", "2020",
                "M123", "S123", "NIV123", 150000, "1234567", "2020-01-15", "Veracruz"));
            Verificar(cfdi, "cfdi:Complemento", "vehiculousado:VehiculoUsado",
                "|1.0|100000.00|120000.00|0123456|Marca|Sedan|2020|M123|S123|NIV123|150000.00|1234567|2020-01-15|Veracruz||");

            GeneraCFDI mal = Comun.FacturaBase40();
            mal.agregarVehiculoUsados("1.0", 100000, 120000, "0123456", "", "Sedan", "2020", "", "", "", 150000, "", "", "");
            // An empty Marca gives 241.
            Error(mal, 241, "Parámetros incorrectos Nodo VehiculoUsado: El campo Marca no puede quedar vacío.");
        }

        [Fact]
        public void VentaDeVehiculosEnUnConcepto()
        {
            // The vehicle node lands in P1's ComplementoConcepto; the run shows version 1.1
            // between P1's 96.00 tax and P2.
            GeneraCFDI cfdi = FacturaConcepto(c => c.agregarConceptoVehiculoNuevo("0123456", "NIV1234", "1234567", "2020-01-15", "Veracruz"));
            Verificar(cfdi, "cfdi:ComplementoConcepto", "ventavehiculos:VentaVehiculos",
                "|96.00|1.1|0123456|NIV1234|1234567|2020-01-15|Veracruz|01010101|P2|");

            GeneraCFDI mal = Comun.FacturaBase40();
            mal.agregarConceptoVehiculoNuevo("0123456", "NIV1234", "", "", "");
            // Outside a concept the vehicle node is a sequence error, and the message lists what
            // it may follow.
            Error(mal, 512, "Error de secuencia: El nodo Vehiculo Nuevo sólo va debajo del nodo Concepto, ImpuestoConceptoTraslado, ImpuestoConceptoRetencion o cuenta predial");
        }

        [Fact]
        public void IeduEnUnConcepto()
        {
            GeneraCFDI cfdi = FacturaConcepto(c => c.agregarIEDU("Juan Perez", Curp, "Primaria", "1234", "PELJ800101AB1"));
            Verificar(cfdi, "cfdi:ComplementoConcepto", "iedu:instEducativas",
                "|96.00|1.0|Juan Perez|" + Curp + "|Primaria|1234|PELJ800101AB1|01010101|P2|");

            GeneraCFDI mal = Comun.FacturaBase40();
            mal.agregarIEDU("", Curp, "Primaria", "1234", "");
            Error(mal, 236, "Parámetros incorrectos Nodo instEducativas: El campo Nombre Del Alumno no puede quedar vacío.");
        }

        [Fact]
        public void SpeiDosVeces()
        {
            GeneraCFDI cfdi = Factura(c =>
            {
                for (int i = 1; i <= 2; i++)
                {
                    // The i suffixes make the two transfers differ in time, key and account.
                    c.agregarSPEITercero("2026-11-30", "10:0" + i + ":00", "4000" + i, "c2VsbG8=", "0000100000000000000" + i, "cadena" + i);
                    c.agregarSPEIOrdenante("BANCO" + i, "Ordenante " + i, "40", "01234567890123456" + i, "PELJ800101AB1");
                    c.agregarSPEIBeneficiario("BANCOB" + i, "Beneficiario " + i, "40", "98765432109876543" + i, "EKU9003173C9", "Pago " + i, 16, 116);
                }
            });
            // The asserted tail ends in || right after the tax values, so no SPEI value follows
            // them in the cadena.
            XmlDocument doc = Verificar(cfdi, "cfdi:Complemento", "spei:Complemento_SPEI",
                "|0.160000|160.00|160.00||");
            // Both transfers are the two children of one Complemento_SPEI, not two complements.
            Assert.Equal(2, doc.GetElementsByTagName("spei:Complemento_SPEI")[0].ChildNodes.Count);

            GeneraCFDI mal = Comun.FacturaBase40();
            mal.agregarSPEIOrdenante("BANCO", "Ordenante", "40", "012345678901234567", "PELJ800101AB1");
            // An Ordenante without an SPEI tercero before it gives 512.
            Error(mal, 512, "Error de secuencia: El nodo SPEI Ordenante sólo va debajo del nodo SPEI");
        }

        [Fact]
        public void RegistroFiscal()
        {
            Verificar(Factura(c => c.agregarRegistroFiscal("1.0", "1234567890123456")), "cfdi:Complemento", "registrofiscal:CFDIRegistroFiscal",
                "|1.0|1234567890123456||");

            GeneraCFDI mal = Comun.FacturaBase40();
            mal.agregarRegistroFiscal("1.0", "");
            // An empty folio gives 252.
            Error(mal, 252, "Parámetros incorrectos Nodo CFDIRegistroFiscal: El campo Folio no puede quedar vacío.");
        }

        [Fact]
        public void ParcialesDeConstruccion()
        {
            GeneraCFDI cfdi = Factura(c => c.agregarParcialesConstruccion("PERM-1", "Calle 1", "10", "2", "Centro", "Loc", "Ref",
                "Cuauhtemoc", "09", "06000"));
            Verificar(cfdi, "cfdi:Complemento", "servicioparcial:parcialesconstruccion",
                "|1.0|PERM-1|Calle 1|10|2|Centro|Loc|Ref|Cuauhtemoc|09|06000||");

            GeneraCFDI mal = Comun.FacturaBase40();
            mal.agregarParcialesConstruccion("PERM-1", "", "", "", "", "", "", "Cuauhtemoc", "09", "06000");
            // An empty Calle gives 227, the same code as the Donatarias case.
            Error(mal, 227, "Parámetros incorrectos Nodo ParcialesConstruccion: El campo Calle no puede quedar vacío.");
        }
    }
}
