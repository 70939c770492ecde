/*
 * Covers the payroll path of GeneraCFDI. Nomina builds a full CFDI with a nómina 1.2 complement,
 * GeneraXML seals it with the test key, and the parsed result is checked for where the complement
 * and addenda land, the cadena original and the seal. Other cases cover schema messages for
 * rejected values, the antigüedad calculation, several nóminas in one GenerarXML call, a nómina
 * already added through GenerarXMLNode, a nómina beside another complement,
 * ValidacionesAdicionales, and catalog lookups.
 */
using System.Xml;
using Xunit;

namespace CYVEVIK.Tests
{
    public class NominaTests
    {
        //Un CFDI de nómina como lo arma un programa, hasta antes de GeneraXML: 4.0, o 3.3 (la versión que revisa ValidacionesAdicionales)
        internal static GeneraCFDI Nomina(bool cfdi40, string tipoNomina = "O", string curp = "XEXX010101HNEXXXA4", string totalPercepciones = "5000.00", bool subsidio = true)
        {
            GeneraCFDI cfdi = new GeneraCFDI();
            cfdi.agregarCertificado(Comun.Datos("emisor.cer"));
            if (cfdi40)
            {
                cfdi.agregarComprobante40("N", "7", "2026-12-01T10:00:00", "", "", 5200, 700, "MXN", "", 4500, "N", "PUE", "01000", "", "01");
                cfdi.agregarEmisor("EKU9003173C9", "ESCUELA KEMPER URGATE", "601");
                cfdi.agregarReceptor("XOJI740919U48", "INGRID XODAR JIMENEZ", "", "", "CN01", "01000", "605");
                cfdi.agregarConcepto("84111505", "", 1, "ACT", "", "Pago de nómina", 5200, 5200, 700, "01");
            }
            else
            {
                cfdi.agregarComprobante33("N", "7", "2026-12-01T10:00:00", "99", "", 5200, 700, "MXN", "", 4500, "N", "PUE", "01000", "");
                cfdi.agregarEmisor("EKU9003173C9", "ESCUELA KEMPER URGATE", "601");
                cfdi.agregarReceptor("XOJI740919U48", "INGRID XODAR JIMENEZ", "", "", "P01");
                cfdi.agregarConcepto("84111505", "", 1, "ACT", "", "Pago de nómina", 5200, 5200, 700);
            }
            cfdi.agregarNomina12("1.2", tipoNomina, "2026-11-30", "2026-11-16", "2026-11-30", "15", totalPercepciones, "700.00", "200.00");
            cfdi.agregarNominaEmisor12("", "B5510768108", "");
            cfdi.agregarNominaReceptor12(curp, "04078873454", "2020-01-15", "P1W", "01", "No", "01", "02", "120", "Sistemas", "Programador",
                "1", "04", "002", "1234567890", "400.00", "420.00", "JAL");
            cfdi.agregarNominaPercepciones12("5000.00", "", "", "4700.00", "300.00");
            cfdi.agregarNominaPercepcionesPercepcion12("001", "001", "Sueldo", "4500.00", "0.00");
            cfdi.agregarNominaPercepcionesPercepcion12("019", "019", "Horas extra", "200.00", "300.00");
            cfdi.agregarNominaPercepcionesPercepcionHorasExtra12("2", "01", "4", "500.00");
            cfdi.agregarNominaDeducciones12("400.00", "300.00");
            cfdi.agregarNominaDeduccionesDeduccion12("002", "002", "ISR", "300.00");
            cfdi.agregarNominaDeduccionesDeduccion12("006", "006", "Incapacidad", "400.00");
            cfdi.agregarNominaOtrosPagosOtroPago12("002", "002", "Subsidio para el empleo", "200.00");
            // Leaving out SubsidioAlEmpleo on the 002 otro pago is what breaks the subsidy rule.
            if (subsidio) cfdi.agregarNominaOtrosPagosOtroPagoSubsidioAlEmpleo12("250.00");
            cfdi.agregarNominaIncapacidadesIncapacidad12("2", "01", "400.00");
            return cfdi;
        }

        /// <summary>
        /// The cfdi prefix is bound to the document's own root namespace, so the same XPath works
        /// for 3.3 and 4.0; only nomina12 gets a fixed URI.
        /// </summary>
        static XmlNamespaceManager Ns(XmlDocument doc)
        {
            XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("cfdi", doc.DocumentElement.NamespaceURI);
            ns.AddNamespace("nomina12", "http://www.sat.gob.mx/nomina12");
            return ns;
        }

        [Fact]
        public void GeneraXML_SellaUnCfdi40ConSuNomina12YLaAddendaDeAgregaInfoNomina()
        {
            GeneraCFDI cfdi = Nomina(true);
            cfdi.AgregaInfoNomina("Quincena 22");
            // The description from AgregaInfoNomina ends up as the Descripcion of
            // DalneBex/InfoNomina in the addenda.
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);

            // CodigoError and MensajeError are passed as the assertion text, so a failure shows
            // why generation stopped.
            Assert.True(cfdi.MensajeError == "", cfdi.CodigoError + " " + cfdi.MensajeError);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(cfdi.Xml);
            XmlNamespaceManager ns = Ns(doc);
            XmlElement nomina = (XmlElement)doc.SelectSingleNode("/cfdi:Comprobante/cfdi:Complemento/nomina12:Nomina", ns);
            Assert.Single(doc.GetElementsByTagName("nomina12:Nomina"));
            Assert.Equal("O", nomina.GetAttribute("TipoNomina"));
            // The receptor was given P1W, yet the written value is P358W: the weeks are
            // recalculated, as the CalcularAntiguedad case checks with the same dates.
            Assert.Equal("P358W", nomina.SelectSingleNode("nomina12:Receptor/@Antigüedad", ns).Value);
            Assert.Equal("01", nomina.SelectSingleNode("nomina12:Percepciones/nomina12:Percepcion[2]/nomina12:HorasExtra/@TipoHoras", ns).Value);
            Assert.Equal(2, nomina.SelectNodes("nomina12:Deducciones/nomina12:Deduccion", ns).Count);
            Assert.Equal("250.00", nomina.SelectSingleNode("nomina12:OtrosPagos/nomina12:OtroPago/nomina12:SubsidioAlEmpleo/@SubsidioCausado", ns).Value);
            Assert.Equal("400.00", nomina.SelectSingleNode("nomina12:Incapacidades/nomina12:Incapacidad/@ImporteMonetario", ns).Value);
            // The following-sibling axis only matches if the addenda comes after cfdi:Complemento.
            Assert.Equal("Quincena 22", doc.SelectSingleNode("/cfdi:Comprobante/cfdi:Complemento/following-sibling::cfdi:Addenda/DalneBex/InfoNomina/@Descripcion", ns).Value);
            // The cadena original lists concepto fields and then nómina attributes in document
            // order. Checking a middle slice and the ending covers both the header and the nested
            // nodes down to the incapacidad; the final "||" closes the chain.
            Assert.Contains("|Pago de nómina|5200.00|5200.00|700.00|01|1.2|O|2026-11-30|2026-11-16|2026-11-30|15|5000.00|700.00|200.00|B5510768108|XEXX010101HNEXXXA4|", cfdi.CadenaOriginal);
            Assert.EndsWith("|019|019|Horas extra|200.00|300.00|2|01|4|500.00|400.00|300.00|002|002|ISR|300.00|006|006|Incapacidad|400.00|002|002|Subsidio para el empleo|200.00|250.00|2|01|400.00||", cfdi.CadenaOriginal);
            // SelloValido checks the Sello in the XML against this cadena original.
            Assert.True(Comun.SelloValido(cfdi.Xml, cfdi.CadenaOriginal));
        }

        //Un valor fuera de su catálogo o de su patrón en nomina12.xsd termina en MensajeError, sin excepción ni XML
        [Theory]
        [InlineData("X", "XEXX010101HNEXXXA4", "Valor fuera de catálogo. El valor del atributo TipoNomina (nomina12:Nomina[@TipoNomina])")]
        [InlineData("O", "XEXX010101", "Formato incorrecto. El valor del atributo Curp (nomina12:Nomina/nomina12:Receptor[@Curp]) no cumple con el patrón")]
        public void GeneraXML_ReportaElValorQueElEsquemaRechaza(string tipoNomina, string curp, string mensaje)
        {
            // Only TipoNomina or Curp differs from the valid payroll. The rejected value yields
            // the schema message and an empty Xml.
            GeneraCFDI cfdi = Nomina(true, tipoNomina, curp);
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);

            Assert.StartsWith(mensaje, cfdi.MensajeError);
            Assert.Equal("", cfdi.Xml);
        }

        [Theory]
        [InlineData("P1W", "P358W")]
        [InlineData("P1Y", "P6Y10M16D")]
        public void CalcularAntiguedad_DaSemanasOAñosMesesYDias(string forma, string antiguedad)
        {
            // With the same start and end, P1W gives whole weeks (358), and P1Y gives years,
            // months and days (6 years, 10 months, 16 days).
            Assert.Equal(antiguedad, new GeneraCFDI().CalcularAntiguedad("2020-01-15", "2026-11-30", forma));
        }

        //Un segundo agregarNomina12 cierra la nómina anterior: GenerarXML regresa las dos
        [Fact]
        public void GenerarXML_RegresaCadaNominaAgregada()
        {
            GeneraCFDI cfdi = new GeneraCFDI();
            foreach (string tipo in new[] { "O", "E" })
            {
                // No comprobante is set up. GenerarXML alone returns the nómina elements as
                // sibling text without a root, so they are wrapped in <n> to parse, and their
                // order follows the agregarNomina12 calls.
                cfdi.agregarNomina12("1.2", tipo, "2026-11-30", "2026-11-16", "2026-11-30", "15", "", "", "");
                cfdi.agregarNominaReceptor12("XEXX010101HNEXXXA4", "", "", "", "99", "", "", "13", "120", "", "", "", "99", "", "", "", "", "JAL");
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<n>" + cfdi.GenerarXML() + "</n>");

            Assert.Equal(new[] { "O", "E" }, new[] { ((XmlElement)doc.DocumentElement.ChildNodes[0]).GetAttribute("TipoNomina"), ((XmlElement)doc.DocumentElement.ChildNodes[1]).GetAttribute("TipoNomina") });
        }

        //La nómina que GenerarXMLNode ya agregó no se agrega otra vez al generar el CFDI
        [Fact]
        public void GenerarXMLNode_LaNominaQuedaUnaSolaVezEnElCfdi()
        {
            GeneraCFDI cfdi = Nomina(true);
            cfdi.GenerarXMLNode();
            // GeneraXML must not insert the nómina that GenerarXMLNode already added a second
            // time.
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);

            Assert.True(cfdi.MensajeError == "", cfdi.CodigoError + " " + cfdi.MensajeError);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(cfdi.Xml);
            Assert.Single(doc.GetElementsByTagName("nomina12:Nomina"));
        }

        //Con otro complemento ya escrito, la nómina entra al mismo cfdi:Complemento
        [Fact]
        public void GeneraXML_NominaConOtroComplemento()
        {
            GeneraCFDI cfdi = Nomina(true);
            // The leyendas complement is written first, so the nómina is appended after it inside
            // the same cfdi:Complemento.
            cfdi.agregarLeyendasFiscales("1.0");
            cfdi.agregarLeyenda("", "", "Texto");
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);

            Assert.True(cfdi.MensajeError == "", cfdi.CodigoError + " " + cfdi.MensajeError);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(cfdi.Xml);
            XmlNodeList hijos = doc.SelectSingleNode("/cfdi:Comprobante/cfdi:Complemento", Ns(doc)).ChildNodes;
            Assert.Equal(new[] { "leyendasFisc:LeyendasFiscales", "nomina12:Nomina" }, new[] { hijos[0].Name, hijos[1].Name });
            Assert.True(Comun.SelloValido(cfdi.Xml, cfdi.CadenaOriginal));
        }

        [Fact]
        public void ValidacionesAdicionales_NoAgregaMensajesAUnaNominaCorrecta()
        {
            GeneraCFDI cfdi = Nomina(false);
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(cfdi.Xml);

            // A correct nómina returns true and leaves Esquema.Errores.Mensajes empty.
            Assert.True(cfdi.ValidacionesAdicionales(doc.DocumentElement));
            Assert.Empty(cfdi.Esquema.Errores.Mensajes);
        }

        [Theory]
        [InlineData("4900.00", true, "TotalPercepciones incorrecto. TotalPercepciones debe existir y ser igual a la suma de TotalSueldos")]
        [InlineData("5000.00", false, "SubsidioAlEmpleo requerido. Todo OtroPago con TipoOtroPago 002 debe incluir el nodo SubsidioAlEmpleo.")]
        public void ValidacionesAdicionales_AgregaElMensajeDeLaReglaQueNoSeCumple(string totalPercepciones, bool subsidio, string mensaje)
        {
            // Each case breaks one rule. Either TotalPercepciones 4900 no longer equals the 5000
            // of the percepciones, or the 002 otro pago lacks SubsidioAlEmpleo. The method still
            // returns true, and the broken rule shows only as a message in
            // Esquema.Errores.Mensajes.
            GeneraCFDI cfdi = Nomina(false, totalPercepciones: totalPercepciones, subsidio: subsidio);
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(cfdi.Xml);

            Assert.True(cfdi.ValidacionesAdicionales(doc.DocumentElement));
            Assert.Contains(cfdi.Esquema.Errores.Mensajes, m => m.StartsWith(mensaje));
        }

        [Theory]
        [InlineData("c_Banco", "BANAMEX", "002")]
        [InlineData("c_TipoNomina", "Nómina extraordinaria", "E")]
        public void BuscarClaveCatalogo_DaLaClaveDeUnaDescripcion(string catalogo, string descripcion, string clave)
        {
            // The lookup goes from a description to its key: a bank name gives its three-digit
            // code and a payroll type description gives its letter.
            Assert.Equal(clave, new GeneraCFDI().buscarClaveCatalogo(catalogo, descripcion));
        }
    }
}
