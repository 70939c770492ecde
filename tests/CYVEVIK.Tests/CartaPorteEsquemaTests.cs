/*
 * Checks Carta Porte complements against their schemas: attribute names, value order in the cadena
 * (which often differs from argument order), and how nested nodes close when a sibling or another
 * section is added. The tests extend the CartaPorteTests builders with extra calls. They seal
 * through Sellar, which also requires a valid seal, and query with Nodos using namespace-free
 * paths. A sequence error is expected straight from the agregar call that breaks the nesting, with
 * no GeneraXML.
 */
using System.Xml;
using Xunit;

namespace CYVEVIK.Tests
{
    //Carta Porte 2.0, 3.0 y 3.1 como las piden los esquemas del SAT: nombre de atributo, orden de la cadena original, nodos anidados
    public class CartaPorteEsquemaTests
    {
        //Sella y verifica el Sello; da el Xml leído
        static XmlDocument Sellar(GeneraCFDI c)
        {
            c.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);
            Assert.True(c.MensajeError == "", c.CodigoError + " " + c.MensajeError);
            Assert.True(Comun.SelloValido(c.Xml, c.CadenaOriginal));
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(c.Xml);
            return doc;
        }

        //Nodos por su ruta desde CartaPorte, sin prefijos
        static XmlNodeList Nodos(XmlDocument doc, string ruta)
        {
            return doc.SelectNodes("//*[local-name()='CartaPorte']/*[local-name()='" + ruta.Replace("/", "']/*[local-name()='") + "']");
        }

        [Fact]
        public void DetalleMercancia_LlevaUnidadPesoMerc()
        {
            // The same checks run on the 2.0, 3.0 and 3.1 builders, each with two
            // DetalleMercancia.
            foreach (GeneraCFDI c in new[] { CartaPorteTests.CartaPorte20(), CartaPorteTests.CartaPorte30(), CartaPorteTests.CartaPorte31() })
            {
                XmlDocument doc = Sellar(c);
                XmlNodeList detalles = Nodos(doc, "Mercancias/Mercancia/DetalleMercancia");
                Assert.Equal(2, detalles.Count);
                foreach (XmlElement d in detalles)
                {
                    Assert.Equal("KGM", d.GetAttribute("UnidadPesoMerc"));
                    // The name UnidadPeso must not appear, only UnidadPesoMerc.
                    Assert.False(d.HasAttribute("UnidadPeso"));
                }
                // These come from the second DetalleMercancia call, KGM, 20, 16, 4, 2; here call
                // order and cadena order agree.
                Assert.Contains("|KGM|20|16|4|2|", c.CadenaOriginal);
            }
        }

        //Carta Porte 3.0 internacional con régimen aduanero y un medicamento (atributos COFEPRIS)
        static GeneraCFDI CartaPorte30Internacional()
        {
            GeneraCFDI c = Comun.FacturaBase40();
            c.agregarCartaPorte30("Sí", "Entrada", "USA", "01", 100, "IMD", "", "", "");
            // No Domicilio is added. The last values of the two Ubicacion calls, 0 and 100, add up
            // to the 100 given to agregarCartaPorte30.
            c.agregarCartaPorte30_Ubicacion("Origen", "OR000001", "EKU9003173C9", "Remitente", "", "", "", "", "", "2026-12-01T08:00:00", "", 0);
            c.agregarCartaPorte30_Ubicacion("Destino", "DE000002", "XAXX010101000", "Destinatario", "", "", "", "", "", "2026-12-02T08:00:00", "", 100);
            c.agregarCartaPorte30_Mercancias(10, "KGM", 9, 1, 0, "");
            // Only 01, Amoxicilina, a date and L1 are set beyond the basic values. The check below
            // expects them before 10|500|MXN although they are passed after.
            c.agregarCartaPorte30_Mercancias_Mercancia("51101500", "", "Antibiotico", 1, "H87", "Pieza", "", "", "", "", "", 10, 500, "MXN", "", "",
                "01", "", "", "Amoxicilina", "", "", "2027-01-31", "L1", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
            return c;
        }

        //Los atributos van en la cadena en el orden del esquema, no en el que se escribían
        [Fact]
        public void Cadena_AtributosEnElOrdenDelEsquema()
        {
            // Unanchored so it can sit inside the larger patterns below, where it matches the
            // generated IdCCP.
            const string IdCCP = "CCC[0-9A-F]{5}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{12}";
            GeneraCFDI c = CartaPorte30Internacional();
            c.agregarCartaPorte30_Mercancias_Autotransporte("TPAF01", "NUM123");
            c.agregarCartaPorte30_Mercancias_Autotransporte_IdentificacionVehicular("C2", "ABC123", 2020, 15.5);
            Sellar(c);
            // Sí, Entrada, USA, 01, 100, IMD as passed come out as Sí|IMD|Entrada|USA|01|100 after
            // the version and IdCCP.
            Assert.Matches(@"\|3\.0\|" + IdCCP + @"\|Sí\|IMD\|Entrada\|USA\|01\|100\|", c.CadenaOriginal);
            Assert.Contains("|Antibiotico|1|H87|Pieza|01|Amoxicilina|2027-01-31|L1|10|500|MXN|", c.CadenaOriginal);
            // Called C2, ABC123, 2020, 15.5 but expected as C2|15.5|ABC123|2020.
            Assert.Contains("|TPAF01|NUM123|C2|15.5|ABC123|2020|", c.CadenaOriginal);

            c = CartaPorteTests.CartaPorte31();
            c.agregarCartaPorte31_Mercancias_Autotransporte("TPAF01", "NUM123");
            c.agregarCartaPorte31_Mercancias_Autotransporte_IdentificacionVehicular("C2", "ABC123", 2020, 15.5);
            Sellar(c);
            // In 3.1 the régimenes come last, after 100 and in array order, giving
            // Sí|Entrada|USA|01|100|IMD|EXD.
            Assert.Matches(@"\|3\.1\|" + IdCCP + @"\|Sí\|Entrada\|USA\|01\|100\|IMD\|EXD\|", c.CadenaOriginal);
            // The 01 passed after MXN for Gatos comes before 20|700|MXN.
            Assert.Contains("|Gatos|2|H87|Pieza|01|20|700|MXN|", c.CadenaOriginal);
            Assert.Contains("|TPAF01|NUM123|C2|15.5|ABC123|2020|", c.CadenaOriginal);

            c = CartaPorteTests.CartaPorte30();
            c.agregarCartaPorte30_Mercancias_TransporteMaritimo("TPTM01", "PER1", "Aseg", "POL1", "B01", "MAT1", "IMO1234567", 2010, "Barco", "MEX", 1000, "CGS", 100, 20, 5, 7, "Linea", "Agente", "AUT1", "V1", "CON1", "");
            c.agregarCartaPorte30_Mercancias_TransporteMaritimo_Contenedor("ABCU1234567", "CM001", "PRE1", "", "", "");
            Sellar(c);
            // Contenedor is called ABCU1234567, CM001, PRE1, yet CM001 precedes ABCU1234567; the
            // empty arguments give no fields.
            Assert.Contains("|CGS|100|20|5|7|Linea|Agente|AUT1|V1|CON1|CM001|ABCU1234567|PRE1|", c.CadenaOriginal);

            c = CartaPorteTests.CartaPorte31();
            c.agregarCartaPorte31_Mercancias_TransporteMaritimo("TPTM01", "PER1", "Aseg", "POL1", "B01", "MAT1", "IMO1234567", 2010, "Barco", "MEX", 1000, "CGS", 100, 20, 5, 7, "Linea", "Agente", "AUT1", "V1", "CON1", "");
            c.agregarCartaPorte31_Mercancias_TransporteMaritimo_Contenedor("ABCU1234567", "CM001", "PRE1", "", "", "");
            Sellar(c);
            // The same call in 3.1 must give the same order.
            Assert.Contains("|CGS|100|20|5|7|Linea|Agente|AUT1|V1|CON1|CM001|ABCU1234567|PRE1|", c.CadenaOriginal);
        }

        //Carro, Contenedor, Carro, Contenedor: el segundo Carro cierra el primero, en las cuatro versiones
        [Fact]
        public void Ferroviario_CarroDespuesDeUnCarroConContenedor()
        {
            GeneraCFDI c = CartaPorteTests.CartaPorte10();
            c.agregarCartaPorte_Mercancias_TransporteFerroviario("TS01", "Aseg", "POL3", "XAXX010101000");
            c.agregarCartaPorte_Mercancias_TransporteFerroviario_Carro("TC01", "MATC1", "GUIAC1", 10);
            c.agregarCartaPorte_Mercancias_TransporteFerroviario_Carro_Contenedor("TC01", 2, 8);
            c.agregarCartaPorte_Mercancias_TransporteFerroviario_Carro("TC02", "MATC2", "GUIAC2", 20);
            c.agregarCartaPorte_Mercancias_TransporteFerroviario_Carro_Contenedor("TC02", 3, 9);
            Carros(c);

            c = CartaPorteTests.CartaPorte20();
            c.agregarCartaPorte20_Mercancias_TransporteFerroviario("TS01", "TT01", "Aseg", "POL3");
            c.agregarCartaPorte20_Mercancias_TransporteFerroviario_Carro("TC01", "MATC1", "GUIAC1", 10);
            c.agregarCartaPorte20_Mercancias_TransporteFerroviario_Carro_Contenedor("TC01", 2, 8);
            c.agregarCartaPorte20_Mercancias_TransporteFerroviario_Carro("TC02", "MATC2", "GUIAC2", 20);
            c.agregarCartaPorte20_Mercancias_TransporteFerroviario_Carro_Contenedor("TC02", 3, 9);
            // Unlike 1.0, the 2.0, 3.0 and 3.1 cases add a TiposFigura after the last Contenedor,
            // so FiguraTransporte follows the railway nodes.
            c.agregarCartaPorte20_TiposFigura("01", "XAXX010101000", "LIC1", "Maquinista", "", "");
            Carros(c);

            c = CartaPorteTests.CartaPorte30();
            c.agregarCartaPorte30_Mercancias_TransporteFerroviario("TS01", "TT01", "Aseg", "POL3");
            c.agregarCartaPorte30_Mercancias_TransporteFerroviario_Carro("TC01", "MATC1", "GUIAC1", 10);
            c.agregarCartaPorte30_Mercancias_TransporteFerroviario_Carro_Contenedor("TC01", 2, 8);
            c.agregarCartaPorte30_Mercancias_TransporteFerroviario_Carro("TC02", "MATC2", "GUIAC2", 20);
            c.agregarCartaPorte30_Mercancias_TransporteFerroviario_Carro_Contenedor("TC02", 3, 9);
            c.agregarCartaPorte30_TiposFigura("01", "XAXX010101000", "LIC1", "Maquinista", "", "");
            Carros(c);

            c = CartaPorteTests.CartaPorte31();
            c.agregarCartaPorte31_Mercancias_TransporteFerroviario("TS01", "TT01", "Aseg", "POL3");
            c.agregarCartaPorte31_Mercancias_TransporteFerroviario_Carro("TC01", "MATC1", "GUIAC1", 10);
            c.agregarCartaPorte31_Mercancias_TransporteFerroviario_Carro_Contenedor("TC01", 2, 8);
            c.agregarCartaPorte31_Mercancias_TransporteFerroviario_Carro("TC02", "MATC2", "GUIAC2", 20);
            c.agregarCartaPorte31_Mercancias_TransporteFerroviario_Carro_Contenedor("TC02", 3, 9);
            c.agregarCartaPorte31_TiposFigura("01", "XAXX010101000", "LIC1", "Maquinista", "", "");
            Carros(c);
        }

        /// <summary>
        /// Requires two Carro nodes with exactly one child each, so the second Carro call closed
        /// the first and each Contenedor went to the Carro open at the time. LoadXml with default
        /// settings drops whitespace-only text, so ChildNodes counts elements. The cadena must run:
        /// the TC01 Carro, its Contenedor, the TC02 Carro, its Contenedor.
        /// </summary>
        static void Carros(GeneraCFDI c)
        {
            XmlDocument doc = Sellar(c);
            XmlNodeList carros = Nodos(doc, "Mercancias/TransporteFerroviario/Carro");
            Assert.Equal(2, carros.Count);
            foreach (XmlNode carro in carros) Assert.Single(carro.ChildNodes);
            Assert.Contains("|TC01|MATC1|GUIAC1|10|TC01|2|8|TC02|MATC2|GUIAC2|20|TC02|3|9|", c.CadenaOriginal);
        }

        //3.1: cada RemolquesCCP va dentro de su Contenedor marítimo; lo que sigue cierra el Contenedor
        [Fact]
        public void Maritimo31_RemolquesCCPDentroDeSuContenedor()
        {
            GeneraCFDI c = CartaPorteTests.CartaPorte31();
            // The four numbers are 0 and several strings are empty here; only where RemolquesCCP
            // goes is under test.
            c.agregarCartaPorte31_Mercancias_TransporteMaritimo("TPTM01", "PER1", "Aseg", "POL1", "B01", "MAT1", "IMO1234567", 2010, "Barco", "MEX", 1000, "CGS", 0, 0, 0, 0, "", "Agente", "AUT1", "", "", "");
            c.agregarCartaPorte31_Mercancias_TransporteMaritimo_Contenedor("", "CM011", "", "CCC12345-1234-1234-1234-123456789012", "ABC123", "2026-11-30");
            c.agregarCartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP("CTR001", "REM1", "", "");
            c.agregarCartaPorte31_Mercancias_TransporteMaritimo_Contenedor("", "CM011", "", "CCC12345-1234-1234-1234-123456789013", "XYZ789", "2026-11-29");
            // Two pairs in one call give two RemolqueCCP in the second Contenedor's RemolquesCCP.
            c.agregarCartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP("CTR002", "REM2", "CTR003", "REM3");
            // Adding TransporteAereo closes the open Contenedor and TransporteMaritimo, so it ends
            // up directly under Mercancias.
            c.agregarCartaPorte31_Mercancias_TransporteAereo("TPTA01", "PER2", "XA-ABC", "Aseg", "POL2", "GUIA1234567", "CDMX", "CA001", "", "", "", "");
            c.agregarCartaPorte31_TiposFigura("01", "XAXX010101000", "LIC1", "Capitan", "", "");
            XmlDocument doc = Sellar(c);
            Assert.Equal(2, Nodos(doc, "Mercancias/TransporteMaritimo/Contenedor").Count);
            // None may be left directly under TransporteMaritimo.
            Assert.Equal(0, Nodos(doc, "Mercancias/TransporteMaritimo/RemolquesCCP").Count);
            Assert.Equal("REM1", ((XmlElement)Nodos(doc, "Mercancias/TransporteMaritimo/Contenedor/RemolquesCCP/RemolqueCCP")[0]).GetAttribute("PlacaCCP"));
            // The [2] counts among siblings, so it selects the second Contenedor under
            // TransporteMaritimo, the only parent with Contenedor children here.
            Assert.Equal(2, doc.SelectNodes("//*[local-name()='Contenedor'][2]/*[local-name()='RemolquesCCP']/*").Count);
            Assert.Single(Nodos(doc, "Mercancias/TransporteAereo"));
            // CTR001|REM1 falls between the first Contenedor's values and CM011 of the second, so
            // each RemolquesCCP follows its own Contenedor in the cadena.
            Assert.Contains("|ABC123|2026-11-30|CTR001|REM1|CM011|CCC12345-1234-1234-1234-123456789013|XYZ789|2026-11-29|CTR002|REM2|CTR003|REM3|TPTA01|", c.CadenaOriginal);

            //un Contenedor tras un RemolquesCCP, y TiposFigura tras un Contenedor
            c = CartaPorteTests.CartaPorte31();
            c.agregarCartaPorte31_Mercancias_TransporteMaritimo("TPTM01", "PER1", "Aseg", "POL1", "B01", "MAT1", "IMO1234567", 2010, "Barco", "MEX", 1000, "CGS", 0, 0, 0, 0, "", "Agente", "AUT1", "", "", "");
            c.agregarCartaPorte31_Mercancias_TransporteMaritimo_Contenedor("", "CM011", "", "CCC12345-1234-1234-1234-123456789012", "ABC123", "2026-11-30");
            c.agregarCartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP("CTR001", "REM1", "", "");
            // Follows a RemolquesCCP and must become a second Contenedor, not a child of it.
            c.agregarCartaPorte31_Mercancias_TransporteMaritimo_Contenedor("ABCU7654321", "CM002", "", "", "", "");
            c.agregarCartaPorte31_TiposFigura("01", "XAXX010101000", "LIC1", "Capitan", "", "");
            doc = Sellar(c);
            Assert.Equal(2, Nodos(doc, "Mercancias/TransporteMaritimo/Contenedor").Count);
            Assert.Single(Nodos(doc, "Mercancias/TransporteMaritimo/Contenedor/RemolquesCCP"));
            // TiposFigura added while a Contenedor is open still ends up under FiguraTransporte.
            Assert.Single(Nodos(doc, "FiguraTransporte/TiposFigura"));

            //un RemolquesCCP sin Contenedor no tiene dónde ir
            c = CartaPorteTests.CartaPorte31();
            c.agregarCartaPorte31_Mercancias_TransporteMaritimo("TPTM01", "PER1", "Aseg", "POL1", "B01", "MAT1", "IMO1234567", 2010, "Barco", "MEX", 1000, "CGS", 0, 0, 0, 0, "", "Agente", "AUT1", "", "", "");
            c.agregarCartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP("CTR001", "REM1", "", "");
            // The agregar call itself sets 512 and the message; GeneraXML is never called here.
            Assert.Equal(512, c.CodigoError);
            Assert.Equal("Error de secuencia: El nodo CartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP sólo va debajo del nodo CartaPorte31_Mercancias_TransporteMaritimo_Contenedor.", c.MensajeError);
        }
    }
}
