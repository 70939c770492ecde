/*
 * Builds a Carta Porte complement of each version on a base invoice, adds one kind of transport
 * per test and seals. Each test checks that the complement sits under cfdi:Complemento, that
 * chosen values appear as whole fields in the cadena, that the seal validates, and that given
 * paths exist in the Xml. The builders CartaPorte10 to CartaPorte31 are internal and return
 * unsealed objects, so CartaPorteEsquemaTests can add nodes to them. Placement follows call order:
 * a child call attaches to the node most recently opened for it, as the Domicilio,
 * PartesTransporte and Contenedor paths show. The last Theory expects a code, a message and an
 * empty Xml for one faulty call per version.
 */
using System.Xml;
using Xunit;

namespace CYVEVIK.Tests
{
    //Carta Porte 1.0 (CFDI 3.3), 2.0, 3.0 y 3.1 (CFDI 4.0) como las arma un programa
    public class CartaPorteTests
    {
        //Un CFDI 3.3 con un concepto de flete: la Carta Porte 1.0 sólo existe para 3.3
        static GeneraCFDI Factura33()
        {
            GeneraCFDI cfdi = new GeneraCFDI();
            cfdi.agregarCertificado(Comun.Datos("emisor.cer"));
            // SubTotal 1000 with 16% IVA, 160, gives Total 1160. The receptor takes the 3.3 form,
            // with G03 and fewer values than in 4.0.
            cfdi.agregarComprobante33("A", "100", "2026-12-01T10:00:00", "01", "", 1000, 0, "MXN", "", 1160, "I", "PUE", "01000", "");
            cfdi.agregarEmisor("EKU9003173C9", "ESCUELA KEMPER URGATE", "601");
            cfdi.agregarReceptor("XAXX010101000", "PUBLICO EN GENERAL", "", "", "G03");
            cfdi.agregarConcepto("78101800", "F1", 1, "E48", "Servicio", "Flete", 1000, 1000, 0);
            cfdi.agregarImpuestoConceptoTraslado(1000, "002", "Tasa", 0.16, 160);
            cfdi.agregarImpuestos(0, 160);
            cfdi.agregarTraslado("002", "Tasa", 0.16, 160);
            return cfdi;
        }

        //Sella; el Xml se lee, lleva la Carta Porte en cfdi:Complemento, su cadena original los valores y el Sello se verifica
        static XmlDocument Sellar(GeneraCFDI cfdi, params string[] valores)
        {
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);
            Assert.True(cfdi.MensajeError == "", cfdi.CodigoError + " " + cfdi.MensajeError);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(cfdi.Xml);
            // Found by local-name so the check fits each version's namespace; its parent must be
            // cfdi:Complemento.
            Assert.Equal("cfdi:Complemento", doc.SelectSingleNode("//*[local-name()='CartaPorte']").ParentNode.Name);
            // Each value must be a whole field: 4 matches |16|4|2| from the second
            // DetalleMercancia but would not match inside 14 or 40.
            foreach (string v in valores) Assert.Contains("|" + v + "|", cfdi.CadenaOriginal);
            Assert.True(Comun.SelloValido(cfdi.Xml, cfdi.CadenaOriginal));
            return doc;
        }

        //Cada ruta (desde el nodo CartaPorte, sin prefijos) lleva a algún nodo del Xml
        static void Tiene(XmlDocument doc, params string[] rutas)
        {
            XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
            // cfdi takes the root's namespace and c takes the CartaPorte element's own, so one
            // XPath form serves 1.0 through 3.1.
            ns.AddNamespace("cfdi", doc.DocumentElement.NamespaceURI);
            ns.AddNamespace("c", doc.SelectSingleNode("//*[local-name()='CartaPorte']").NamespaceURI);
            foreach (string r in rutas)
                Assert.True(doc.SelectSingleNode("/cfdi:Comprobante/cfdi:Complemento/c:CartaPorte/c:" + r.Replace("/", "/c:"), ns) != null, r);
        }

        //Lo que comparten las rutas de cada versión: dos ubicaciones con domicilio y dos mercancías con sus nodos
        const string Ubicaciones = "Ubicaciones/Ubicacion[2]/Domicilio", Mercancias = "Mercancias/Mercancia[2]/DetalleMercancia";

        internal static GeneraCFDI CartaPorte10()
        {
            // Starts from the 3.3 invoice and stops before sealing, so each test can add its
            // transport and figures.
            GeneraCFDI c = Factura33();
            // Its 100 equals the 0 and 100 of the two Ubicacion calls.
            c.agregarCartaPorte("No", "", "", 100);
            // In 1.0 an empty Ubicacion opens first, then Origen or Destino and a Domicilio fill
            // it. Ubicacion[1]/Origen and Ubicacion[2]/Domicilio show each goes to the Ubicacion
            // just opened. The id given to Origen reappears in CantidadTransporta.
            c.agregarCartaPorte_Ubicacion("", 0);
            c.agregarCartaPorte_Ubicacion_Origen("OR000001", "EKU9003173C9", "Remitente", "", "", "", "", "", "2026-12-01T08:00:00");
            c.agregarCartaPorte_Ubicacion_Domicilio("Calle Uno", "1", "", "", "", "", "", "CMX", "MEX", "01000");
            c.agregarCartaPorte_Ubicacion("", 100);
            c.agregarCartaPorte_Ubicacion_Destino("DE000002", "XAXX010101000", "Destinatario", "", "", "", "", "", "2026-12-02T08:00:00");
            c.agregarCartaPorte_Ubicacion_Domicilio("Calle Dos", "2", "", "", "", "", "", "JAL", "MEX", "44100");
            // The fixture keeps totals consistent: 30 is 10 + 20 of the two Mercancia lines, 25 is
            // 9 + 16 from their DetalleMercancia, and there are 2 lines.
            c.agregarCartaPorte_Mercancias(30, "KGM", 25, 2, 0);
            c.agregarCartaPorte_Mercancias_Mercancia("10101500", "", "Perros", 1, "H87", "Pieza", "", "", "", "", "", 10, 500, "MXN", "", "");
            // Only the first line gets CantidadTransporta, from OR000001 to DE000002; Tiene checks
            // it on Mercancia[1].
            c.agregarCartaPorte_Mercancias_Mercancia_CantidadTransporta(1, "OR000001", "DE000002", "01");
            c.agregarCartaPorte_Mercancias_Mercancia_DetalleMercancia("KGM", 10, 9, 1, 1);
            c.agregarCartaPorte_Mercancias_Mercancia("10101600", "", "Gatos", 2, "H87", "Pieza", "", "", "", "", "", 20, 700, "MXN", "", "");
            // Called right after Gatos, so it goes to Mercancia[2], the node the shared Mercancias
            // path needs.
            c.agregarCartaPorte_Mercancias_Mercancia_DetalleMercancia("KGM", 20, 16, 4, 2);
            return c;
        }

        [Fact]
        public void CartaPorte10_Autotransporte()
        {
            GeneraCFDI c = CartaPorte10();
            // In 1.0 road transport is AutotransporteFederal, and it takes the insurer and policy
            // itself.
            c.agregarCartaPorte_Mercancias_AutotransporteFederal("TPAF01", "NUM123", "Aseguradora", "POL1");
            c.agregarCartaPorte_Mercancias_AutotransporteFederal_IdentificacionVehicular("C2", "ABC123", 2020);
            // Two pairs give two Remolque under Remolques, and REM2 must reach the cadena.
            c.agregarCartaPorte_Mercancias_AutotransporteFederal_Remolques("CTR001", "REM1", "CTR002", "REM2");
            c.agregarCartaPorte_FiguraTransporte("01");
            // Operador, Propietario and Notificado take their address inline, which is where their
            // Domicilio child comes from. The Operador is also wrapped in Operadores, as the path
            // shows.
            c.agregarCartaPorte_FiguraTransporte_Operador("XAXX010101000", "LIC1", "Operador Uno", "", "", "Calle Tres", "", "", "", "", "", "", "CMX", "MEX", "01000");
            c.agregarCartaPorte_FiguraTransporte_Propietario("XAXX010101000", "Propietario", "", "", "Calle Cuatro", "", "", "", "", "", "", "CMX", "MEX", "01000");
            // Every address value is empty, and the path checked for it stops at Arrendatario.
            c.agregarCartaPorte_FiguraTransporte_Arrendatario("XAXX010101000", "Arrendatario", "", "", "", "", "", "", "", "", "", "", "", "");
            c.agregarCartaPorte_FiguraTransporte_Notificado("XAXX010101000", "Notificado", "", "", "Calle Cinco", "", "", "", "", "", "", "CMX", "MEX", "01000");
            XmlDocument doc = Sellar(c, "1.0", "OR000001", "Calle Dos", "Gatos", "4", "TPAF01", "ABC123", "REM2", "LIC1", "Calle Cuatro", "Arrendatario", "Calle Cinco");
            Tiene(doc, Ubicaciones, Mercancias, "Ubicaciones/Ubicacion[1]/Origen", "Ubicaciones/Ubicacion[2]/Destino", "Mercancias/Mercancia[1]/CantidadTransporta",
                "Mercancias/AutotransporteFederal/IdentificacionVehicular", "Mercancias/AutotransporteFederal/Remolques/Remolque[2]",
                "FiguraTransporte/Operadores/Operador/Domicilio", "FiguraTransporte/Propietario/Domicilio", "FiguraTransporte/Arrendatario", "FiguraTransporte/Notificado/Domicilio");
        }

        [Fact]
        public void CartaPorte10_TransportesMaritimoAereoFerroviario()
        {
            GeneraCFDI c = CartaPorte10();
            // The 1.0 marítimo call carries ITC1 as its thirteenth argument, and it must reach the
            // cadena; the 3.0 and 3.1 calls have no such value.
            c.agregarCartaPorte_Mercancias_TransporteMaritimo("TPTM01", "PER1", "Aseg", "POL1", "B01", "MAT1", "IMO1234567", 2010, "Barco", "MEX", 1000, "CGS", "ITC1", 100, 20, 5, "Linea", "Agente", "AUT1", "V1", "CON1");
            // Two Contenedor calls give two siblings; the second one's empty third value still
            // lets CM002 appear.
            c.agregarCartaPorte_Mercancias_TransporteMaritimo_Contenedor("ABCU1234567", "CM001", "PRE1");
            c.agregarCartaPorte_Mercancias_TransporteMaritimo_Contenedor("ABCU7654321", "CM002", "");
            Tiene(Sellar(c, "TPTM01", "IMO1234567", "ITC1", "ABCU1234567", "CM002"), Ubicaciones, Mercancias, "Mercancias/TransporteMaritimo/Contenedor[2]");

            c = CartaPorte10();
            // In 1.0 this call takes sixteen values with CA001 ninth; from 2.0 it takes twelve
            // with CA001 eighth.
            c.agregarCartaPorte_Mercancias_TransporteAereo("TPTA01", "PER2", "XA-ABC", "Aseg", "POL2", "GUIA1234567", "CDMX", "", "CA001", "", "", "", "", "", "", "");
            Tiene(Sellar(c, "TPTA01", "XA-ABC", "GUIA1234567", "CA001"), Ubicaciones, Mercancias, "Mercancias/TransporteAereo");

            c = CartaPorte10();
            // In 1.0 the railway call ends with an RFC; from 2.0 its second value is TT01, also
            // checked in the cadena.
            c.agregarCartaPorte_Mercancias_TransporteFerroviario("TS01", "Aseg", "POL3", "XAXX010101000");
            c.agregarCartaPorte_Mercancias_TransporteFerroviario_DerechosDePaso("CDP001", 50);
            c.agregarCartaPorte_Mercancias_TransporteFerroviario_Carro("TC01", "MATC1", "GUIAC1", 10);
            // Both Carro calls come before the Contenedor, so it goes to the last Carro even
            // though its first value is TC01. The path checked is Carro[2]/Contenedor, and 8 is
            // its last number.
            c.agregarCartaPorte_Mercancias_TransporteFerroviario_Carro("TC02", "MATC2", "GUIAC2", 20);
            c.agregarCartaPorte_Mercancias_TransporteFerroviario_Carro_Contenedor("TC01", 2, 8);
            Tiene(Sellar(c, "TS01", "CDP001", "MATC1", "8", "GUIAC2"), Ubicaciones, Mercancias,
                "Mercancias/TransporteFerroviario/DerechosDePaso", "Mercancias/TransporteFerroviario/Carro[2]/Contenedor");
        }

        internal static GeneraCFDI CartaPorte20()
        {
            // From 2.0 the builders start from the 4.0 base invoice instead of the 3.3 one.
            GeneraCFDI c = Comun.FacturaBase40();
            c.agregarCartaPorte20("No", "", "", "", 100);
            // From 2.0 each Ubicacion is one call whose first value, Origen or Destino, sets its
            // kind; the Domicilio follows it.
            c.agregarCartaPorte20_Ubicacion("Origen", "OR000001", "EKU9003173C9", "Remitente", "", "", "", "", "", "2026-12-01T08:00:00", "", 0);
            c.agregarCartaPorte20_Ubicacion_Domicilio("Calle Uno", "1", "", "", "", "", "", "CMX", "MEX", "01000");
            c.agregarCartaPorte20_Ubicacion("Destino", "DE000002", "XAXX010101000", "Destinatario", "", "", "", "", "", "2026-12-02T08:00:00", "", 100);
            c.agregarCartaPorte20_Ubicacion_Domicilio("Calle Dos", "2", "", "", "", "", "", "JAL", "MEX", "44100");
            c.agregarCartaPorte20_Mercancias(30, "KGM", 25, 2, 0);
            c.agregarCartaPorte20_Mercancias_Mercancia("10101500", "", "Perros", 1, "H87", "Pieza", "", "", "", "", "", 10, 500, "MXN", "", "");
            // Passed with double spaces; Sellar looks for the same pedimento with single spaces in
            // the cadena.
            c.agregarCartaPorte20_Mercancias_Mercancia_Pedimentos("21  47  3807  8003832");
            c.agregarCartaPorte20_Mercancias_Mercancia_GuiasIdentificacion("GUIA0001", "Caja", 10);
            c.agregarCartaPorte20_Mercancias_Mercancia_CantidadTransporta(1, "OR000001", "DE000002", "01");
            c.agregarCartaPorte20_Mercancias_Mercancia_DetalleMercancia("KGM", 10, 9, 1, 1);
            c.agregarCartaPorte20_Mercancias_Mercancia("10101600", "", "Gatos", 2, "H87", "Pieza", "", "", "", "", "", 20, 700, "MXN", "", "");
            c.agregarCartaPorte20_Mercancias_Mercancia_DetalleMercancia("KGM", 20, 16, 4, 2);
            return c;
        }

        [Fact]
        public void CartaPorte20_Autotransporte()
        {
            GeneraCFDI c = CartaPorte20();
            // From 2.0 Autotransporte takes only two values, and the insurer moves to its own
            // Seguros call.
            c.agregarCartaPorte20_Mercancias_Autotransporte("TPAF01", "NUM123");
            c.agregarCartaPorte20_Mercancias_Autotransporte_IdentificacionVehicular("C2", "ABC123", 2020);
            c.agregarCartaPorte20_Mercancias_Autotransporte_Seguros("Aseguradora", "POL1", "", "", "", "", 50);
            c.agregarCartaPorte20_Mercancias_Autotransporte_Remolques("CTR001", "REM1", "CTR002", "REM2");
            // Each TiposFigura opens a figure, and the Domicilio and ParteTransporte calls after
            // it attach to that figure, as TiposFigura[1]/Domicilio and
            // TiposFigura[2]/PartesTransporte show.
            c.agregarCartaPorte20_TiposFigura("01", "XAXX010101000", "LIC1", "Operador Uno", "", "");
            c.agregarCartaPorte20_TiposFigura_Domicilio("Calle Tres", "", "", "", "", "", "", "CMX", "MEX", "01000");
            c.agregarCartaPorte20_TiposFigura("02", "XAXX010101000", "", "Propietario", "", "");
            // A single ParteTransporte call produces the PartesTransporte wrapper.
            c.agregarCartaPorte20_TiposFigura_ParteTransporte("PT01");
            // Coming after ParteTransporte, it still goes to TiposFigura[2], not inside
            // PartesTransporte.
            c.agregarCartaPorte20_TiposFigura_Domicilio("Calle Cuatro", "", "", "", "", "", "", "CMX", "MEX", "01000");
            XmlDocument doc = Sellar(c, "2.0", "OR000001", "Calle Dos", "21 47 3807 8003832", "GUIA0001", "Gatos", "TPAF01", "ABC123", "POL1", "REM2", "LIC1", "PT01", "Calle Cuatro");
            Tiene(doc, Ubicaciones, Mercancias, "Mercancias/Mercancia[1]/Pedimentos", "Mercancias/Mercancia[1]/GuiasIdentificacion", "Mercancias/Mercancia[1]/CantidadTransporta",
                "Mercancias/Autotransporte/IdentificacionVehicular", "Mercancias/Autotransporte/Seguros", "Mercancias/Autotransporte/Remolques/Remolque[2]",
                "FiguraTransporte/TiposFigura[1]/Domicilio", "FiguraTransporte/TiposFigura[2]/PartesTransporte", "FiguraTransporte/TiposFigura[2]/Domicilio");
        }

        [Fact]
        public void CartaPorte20_TransportesMaritimoAereoFerroviario()
        {
            GeneraCFDI c = CartaPorte20();
            // Same values as the 1.0 call, ITC1 included; a TiposFigura follows the containers.
            c.agregarCartaPorte20_Mercancias_TransporteMaritimo("TPTM01", "PER1", "Aseg", "POL1", "B01", "MAT1", "IMO1234567", 2010, "Barco", "MEX", 1000, "CGS", "ITC1", 100, 20, 5, "Linea", "Agente", "AUT1", "V1", "CON1");
            c.agregarCartaPorte20_Mercancias_TransporteMaritimo_Contenedor("ABCU1234567", "CM001", "PRE1");
            c.agregarCartaPorte20_Mercancias_TransporteMaritimo_Contenedor("ABCU7654321", "CM002", "");
            c.agregarCartaPorte20_TiposFigura("01", "XAXX010101000", "LIC1", "Capitan", "", "");
            Tiene(Sellar(c, "TPTM01", "IMO1234567", "ITC1", "ABCU1234567", "CM002", "Capitan"), Ubicaciones, Mercancias,
                "Mercancias/TransporteMaritimo/Contenedor[2]", "FiguraTransporte/TiposFigura");

            c = CartaPorte20();
            c.agregarCartaPorte20_Mercancias_TransporteAereo("TPTA01", "PER2", "XA-ABC", "Aseg", "POL2", "GUIA1234567", "CDMX", "CA001", "", "", "", "");
            // Each transport test from 2.0 adds a figure and checks both its description in the
            // cadena and the FiguraTransporte/TiposFigura path.
            c.agregarCartaPorte20_TiposFigura("01", "XAXX010101000", "LIC1", "Piloto", "", "");
            Tiene(Sellar(c, "TPTA01", "XA-ABC", "GUIA1234567", "CA001", "Piloto"), Ubicaciones, Mercancias, "Mercancias/TransporteAereo", "FiguraTransporte/TiposFigura");

            c = CartaPorte20();
            c.agregarCartaPorte20_Mercancias_TransporteFerroviario("TS01", "TT01", "Aseg", "POL3");
            c.agregarCartaPorte20_Mercancias_TransporteFerroviario_DerechosDePaso("CDP001", 50);
            c.agregarCartaPorte20_Mercancias_TransporteFerroviario_Carro("TC01", "MATC1", "GUIAC1", 10);
            c.agregarCartaPorte20_Mercancias_TransporteFerroviario_Carro("TC02", "MATC2", "GUIAC2", 20);
            c.agregarCartaPorte20_Mercancias_TransporteFerroviario_Carro_Contenedor("TC01", 2, 8);
            c.agregarCartaPorte20_TiposFigura("01", "XAXX010101000", "LIC1", "Maquinista", "", "");
            Tiene(Sellar(c, "TS01", "TT01", "CDP001", "MATC1", "8", "GUIAC2", "Maquinista"), Ubicaciones, Mercancias,
                "Mercancias/TransporteFerroviario/DerechosDePaso", "Mercancias/TransporteFerroviario/Carro[2]/Contenedor", "FiguraTransporte/TiposFigura");
        }

        internal static GeneraCFDI CartaPorte30()
        {
            // 3.0 adds four strings to the CartaPorte call and one to Mercancias, and Mercancia
            // takes a longer list; left empty, they keep the first line like 2.0.
            GeneraCFDI c = Comun.FacturaBase40();
            c.agregarCartaPorte30("No", "", "", "", 100, "", "", "", "");
            c.agregarCartaPorte30_Ubicacion("Origen", "OR000001", "EKU9003173C9", "Remitente", "", "", "", "", "", "2026-12-01T08:00:00", "", 0);
            c.agregarCartaPorte30_Ubicacion_Domicilio("Calle Uno", "1", "", "", "", "", "", "CMX", "MEX", "01000");
            c.agregarCartaPorte30_Ubicacion("Destino", "DE000002", "XAXX010101000", "Destinatario", "", "", "", "", "", "2026-12-02T08:00:00", "", 100);
            c.agregarCartaPorte30_Ubicacion_Domicilio("Calle Dos", "2", "", "", "", "", "", "JAL", "MEX", "44100");
            c.agregarCartaPorte30_Mercancias(30, "KGM", 25, 2, 0, "");
            c.agregarCartaPorte30_Mercancias_Mercancia("10101500", "", "Perros", 1, "H87", "Pieza", "", "", "", "", "", 10, 500, "MXN", "", "",
                "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
            // Replaces 2.0's Pedimentos and takes the pedimento, 01, an empty value and an RFC.
            c.agregarCartaPorte30_Mercancias_Mercancia_DocumentacionAduanera("21  47  3807  8003832", "01", "", "EKU9003173C9");
            c.agregarCartaPorte30_Mercancias_Mercancia_GuiasIdentificacion("GUIA0001", "Caja", 10);
            c.agregarCartaPorte30_Mercancias_Mercancia_CantidadTransporta(1, "OR000001", "DE000002", "01");
            c.agregarCartaPorte30_Mercancias_Mercancia_DetalleMercancia("KGM", 10, 9, 1, 1);
            // The second line sets 01 as the first extra value; CartaPorteEsquemaTests expects
            // such a value before weight, value and currency in the cadena.
            c.agregarCartaPorte30_Mercancias_Mercancia("10101600", "", "Gatos", 2, "H87", "Pieza", "", "", "", "", "", 20, 700, "MXN", "", "",
                "01", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
            c.agregarCartaPorte30_Mercancias_Mercancia_DetalleMercancia("KGM", 20, 16, 4, 2);
            return c;
        }

        [Fact]
        public void CartaPorte30_Autotransporte()
        {
            GeneraCFDI c = CartaPorte30();
            c.agregarCartaPorte30_Mercancias_Autotransporte("TPAF01", "NUM123");
            // 3.0 adds a fourth value, 15.5, which is checked in the cadena.
            c.agregarCartaPorte30_Mercancias_Autotransporte_IdentificacionVehicular("C2", "ABC123", 2020, 15.5);
            c.agregarCartaPorte30_Mercancias_Autotransporte_Seguros("Aseguradora", "POL1", "", "", "", "", 50);
            c.agregarCartaPorte30_Mercancias_Autotransporte_Remolques("CTR001", "REM1", "CTR002", "REM2");
            c.agregarCartaPorte30_TiposFigura("01", "XAXX010101000", "LIC1", "Operador Uno", "", "");
            c.agregarCartaPorte30_TiposFigura_Domicilio("Calle Tres", "", "", "", "", "", "", "CMX", "MEX", "01000");
            c.agregarCartaPorte30_TiposFigura("02", "XAXX010101000", "", "Propietario", "", "");
            c.agregarCartaPorte30_TiposFigura_ParteTransporte("PT01");
            c.agregarCartaPorte30_TiposFigura_Domicilio("Calle Cuatro", "", "", "", "", "", "", "CMX", "MEX", "01000");
            XmlDocument doc = Sellar(c, "3.0", "OR000001", "Calle Dos", "21 47 3807 8003832", "GUIA0001", "Gatos", "TPAF01", "15.5", "POL1", "REM2", "LIC1", "PT01", "Calle Cuatro");
            Tiene(doc, Ubicaciones, Mercancias, "Mercancias/Mercancia[1]/DocumentacionAduanera", "Mercancias/Mercancia[1]/GuiasIdentificacion", "Mercancias/Mercancia[1]/CantidadTransporta",
                "Mercancias/Autotransporte/IdentificacionVehicular", "Mercancias/Autotransporte/Seguros", "Mercancias/Autotransporte/Remolques/Remolque[2]",
                "FiguraTransporte/TiposFigura[1]/Domicilio", "FiguraTransporte/TiposFigura[2]/PartesTransporte", "FiguraTransporte/TiposFigura[2]/Domicilio");
            // IdCCP is never passed. The generated value must fill the attribute as CCC plus hex
            // groups of 5, 4, 4, 4 and 12.
            Assert.Matches("^CCC[0-9A-F]{5}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{12}$", ((XmlElement)doc.SelectSingleNode("//*[local-name()='CartaPorte']")).GetAttribute("IdCCP"));
        }

        [Fact]
        public void CartaPorte30_TransportesMaritimoAereoFerroviario()
        {
            GeneraCFDI c = CartaPorte30();
            // The 3.0 call drops ITC1, adds a fourth number, 7, and ends with one more empty
            // string. Tiene requires a Puntal attribute on TransporteMaritimo.
            c.agregarCartaPorte30_Mercancias_TransporteMaritimo("TPTM01", "PER1", "Aseg", "POL1", "B01", "MAT1", "IMO1234567", 2010, "Barco", "MEX", 1000, "CGS", 100, 20, 5, 7, "Linea", "Agente", "AUT1", "V1", "CON1", "");
            c.agregarCartaPorte30_Mercancias_TransporteMaritimo_Contenedor("ABCU1234567", "CM001", "PRE1", "", "", "");
            // No first value, but an IdCCP, a plate and a date. Contenedor[2][@IdCCPRelacionado]
            // requires that attribute on the second container.
            c.agregarCartaPorte30_Mercancias_TransporteMaritimo_Contenedor("", "CM002", "", "CCC12345-1234-1234-1234-123456789012", "ABC123", "2026-11-30");
            c.agregarCartaPorte30_TiposFigura("01", "XAXX010101000", "LIC1", "Capitan", "", "");
            Tiene(Sellar(c, "TPTM01", "IMO1234567", "7", "ABCU1234567", "CM002", "CCC12345-1234-1234-1234-123456789012", "Capitan"), Ubicaciones, Mercancias,
                "Mercancias/TransporteMaritimo[@Puntal]", "Mercancias/TransporteMaritimo/Contenedor[2][@IdCCPRelacionado]", "FiguraTransporte/TiposFigura");

            c = CartaPorte30();
            c.agregarCartaPorte30_Mercancias_TransporteAereo("TPTA01", "PER2", "XA-ABC", "Aseg", "POL2", "GUIA1234567", "CDMX", "CA001", "", "", "", "");
            c.agregarCartaPorte30_TiposFigura("01", "XAXX010101000", "LIC1", "Piloto", "", "");
            Tiene(Sellar(c, "TPTA01", "XA-ABC", "GUIA1234567", "CA001", "Piloto"), Ubicaciones, Mercancias, "Mercancias/TransporteAereo", "FiguraTransporte/TiposFigura");

            c = CartaPorte30();
            c.agregarCartaPorte30_Mercancias_TransporteFerroviario("TS01", "TT01", "Aseg", "POL3");
            c.agregarCartaPorte30_Mercancias_TransporteFerroviario_DerechosDePaso("CDP001", 50);
            c.agregarCartaPorte30_Mercancias_TransporteFerroviario_Carro("TC01", "MATC1", "GUIAC1", 10);
            c.agregarCartaPorte30_Mercancias_TransporteFerroviario_Carro("TC02", "MATC2", "GUIAC2", 20);
            c.agregarCartaPorte30_Mercancias_TransporteFerroviario_Carro_Contenedor("TC01", 2, 8);
            c.agregarCartaPorte30_TiposFigura("01", "XAXX010101000", "LIC1", "Maquinista", "", "");
            Tiene(Sellar(c, "TS01", "TT01", "CDP001", "MATC1", "8", "GUIAC2", "Maquinista"), Ubicaciones, Mercancias,
                "Mercancias/TransporteFerroviario/DerechosDePaso", "Mercancias/TransporteFerroviario/Carro[2]/Contenedor", "FiguraTransporte/TiposFigura");
        }

        internal static GeneraCFDI CartaPorte31()
        {
            GeneraCFDI c = Comun.FacturaBase40();
            // Sí, Entrada and USA as in the 3.0 international case, but the régimenes come as an
            // array, which gives two RegimenAduaneroCCP under RegimenesAduaneros.
            c.agregarCartaPorte31("Sí", "Entrada", "USA", "01", 100, "", "", "", new string[] { "IMD", "EXD" });
            c.agregarCartaPorte31_Ubicacion("Origen", "OR000001", "EKU9003173C9", "Remitente", "", "", "", "", "", "2026-12-01T08:00:00", "", 0);
            c.agregarCartaPorte31_Ubicacion_Domicilio("Calle Uno", "1", "", "", "", "", "", "CMX", "MEX", "01000");
            c.agregarCartaPorte31_Ubicacion("Destino", "DE000002", "XAXX010101000", "Destinatario", "", "", "", "", "", "2026-12-02T08:00:00", "", 100);
            c.agregarCartaPorte31_Ubicacion_Domicilio("Calle Dos", "2", "", "", "", "", "", "JAL", "MEX", "44100");
            c.agregarCartaPorte31_Mercancias(30, "KGM", 25, 2, 0, "");
            c.agregarCartaPorte31_Mercancias_Mercancia("10101500", "", "Perros", 1, "H87", "Pieza", "", "", "", "", "", 10, 500, "MXN", "", "",
                "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
            c.agregarCartaPorte31_Mercancias_Mercancia_DocumentacionAduanera("21  47  3807  8003832", "01", "", "EKU9003173C9");
            c.agregarCartaPorte31_Mercancias_Mercancia_GuiasIdentificacion("GUIA0001", "Caja", 10);
            c.agregarCartaPorte31_Mercancias_Mercancia_CantidadTransporta(1, "OR000001", "DE000002", "01");
            c.agregarCartaPorte31_Mercancias_Mercancia_DetalleMercancia("KGM", 10, 9, 1, 1);
            c.agregarCartaPorte31_Mercancias_Mercancia("10101600", "", "Gatos", 2, "H87", "Pieza", "", "", "", "", "", 20, 700, "MXN", "", "",
                "01", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
            c.agregarCartaPorte31_Mercancias_Mercancia_DetalleMercancia("KGM", 20, 16, 4, 2);
            return c;
        }

        [Fact]
        public void CartaPorte31_Autotransporte()
        {
            GeneraCFDI c = CartaPorte31();
            c.agregarCartaPorte31_Mercancias_Autotransporte("TPAF01", "NUM123");
            c.agregarCartaPorte31_Mercancias_Autotransporte_IdentificacionVehicular("C2", "ABC123", 2020, 15.5);
            c.agregarCartaPorte31_Mercancias_Autotransporte_Seguros("Aseguradora", "POL1", "", "", "", "", 50);
            c.agregarCartaPorte31_Mercancias_Autotransporte_Remolques("CTR001", "REM1", "CTR002", "REM2");
            c.agregarCartaPorte31_TiposFigura("01", "XAXX010101000", "LIC1", "Operador Uno", "", "");
            c.agregarCartaPorte31_TiposFigura_Domicilio("Calle Tres", "", "", "", "", "", "", "CMX", "MEX", "01000");
            c.agregarCartaPorte31_TiposFigura("02", "XAXX010101000", "", "Propietario", "", "");
            c.agregarCartaPorte31_TiposFigura_ParteTransporte("PT01");
            c.agregarCartaPorte31_TiposFigura_Domicilio("Calle Cuatro", "", "", "", "", "", "", "CMX", "MEX", "01000");
            // IMD and EXD must each appear as a field.
            XmlDocument doc = Sellar(c, "3.1", "IMD", "EXD", "OR000001", "Calle Dos", "21 47 3807 8003832", "GUIA0001", "Gatos", "TPAF01", "15.5", "POL1", "REM2", "LIC1", "PT01", "Calle Cuatro");
            Tiene(doc, Ubicaciones, Mercancias, "RegimenesAduaneros/RegimenAduaneroCCP[2]", "Mercancias/Mercancia[1]/DocumentacionAduanera", "Mercancias/Mercancia[1]/GuiasIdentificacion",
                "Mercancias/Mercancia[1]/CantidadTransporta", "Mercancias/Autotransporte/IdentificacionVehicular", "Mercancias/Autotransporte/Seguros",
                "Mercancias/Autotransporte/Remolques/Remolque[2]", "FiguraTransporte/TiposFigura[1]/Domicilio", "FiguraTransporte/TiposFigura[2]/PartesTransporte",
                "FiguraTransporte/TiposFigura[2]/Domicilio");
            // As in 3.0, IdCCP is generated rather than passed.
            Assert.Matches("^CCC[0-9A-F]{5}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{12}$", ((XmlElement)doc.SelectSingleNode("//*[local-name()='CartaPorte']")).GetAttribute("IdCCP"));
        }

        [Fact]
        public void CartaPorte31_TransportesMaritimoAereoFerroviario()
        {
            GeneraCFDI c = CartaPorte31();
            // Same marítimo call as 3.0, so the same Puntal and IdCCPRelacionado checks apply.
            c.agregarCartaPorte31_Mercancias_TransporteMaritimo("TPTM01", "PER1", "Aseg", "POL1", "B01", "MAT1", "IMO1234567", 2010, "Barco", "MEX", 1000, "CGS", 100, 20, 5, 7, "Linea", "Agente", "AUT1", "V1", "CON1", "");
            c.agregarCartaPorte31_Mercancias_TransporteMaritimo_Contenedor("ABCU1234567", "CM001", "PRE1", "", "", "");
            c.agregarCartaPorte31_Mercancias_TransporteMaritimo_Contenedor("", "CM002", "", "CCC12345-1234-1234-1234-123456789012", "ABC123", "2026-11-30");
            c.agregarCartaPorte31_TiposFigura("01", "XAXX010101000", "LIC1", "Capitan", "", "");
            Tiene(Sellar(c, "TPTM01", "IMO1234567", "7", "ABCU1234567", "CM002", "CCC12345-1234-1234-1234-123456789012", "Capitan"), Ubicaciones, Mercancias,
                "Mercancias/TransporteMaritimo[@Puntal]", "Mercancias/TransporteMaritimo/Contenedor[2][@IdCCPRelacionado]", "FiguraTransporte/TiposFigura");

            c = CartaPorte31();
            c.agregarCartaPorte31_Mercancias_TransporteAereo("TPTA01", "PER2", "XA-ABC", "Aseg", "POL2", "GUIA1234567", "CDMX", "CA001", "", "", "", "");
            c.agregarCartaPorte31_TiposFigura("01", "XAXX010101000", "LIC1", "Piloto", "", "");
            Tiene(Sellar(c, "TPTA01", "XA-ABC", "GUIA1234567", "CA001", "Piloto"), Ubicaciones, Mercancias, "Mercancias/TransporteAereo", "FiguraTransporte/TiposFigura");

            c = CartaPorte31();
            c.agregarCartaPorte31_Mercancias_TransporteFerroviario("TS01", "TT01", "Aseg", "POL3");
            c.agregarCartaPorte31_Mercancias_TransporteFerroviario_DerechosDePaso("CDP001", 50);
            c.agregarCartaPorte31_Mercancias_TransporteFerroviario_Carro("TC01", "MATC1", "GUIAC1", 10);
            c.agregarCartaPorte31_Mercancias_TransporteFerroviario_Carro("TC02", "MATC2", "GUIAC2", 20);
            c.agregarCartaPorte31_Mercancias_TransporteFerroviario_Carro_Contenedor("TC01", 2, 8);
            c.agregarCartaPorte31_TiposFigura("01", "XAXX010101000", "LIC1", "Maquinista", "", "");
            Tiene(Sellar(c, "TS01", "TT01", "CDP001", "MATC1", "8", "GUIAC2", "Maquinista"), Ubicaciones, Mercancias,
                "Mercancias/TransporteFerroviario/DerechosDePaso", "Mercancias/TransporteFerroviario/Carro[2]/Contenedor", "FiguraTransporte/TiposFigura");
        }

        //Un error que el método revisa (campo requerido vacío o nodo fuera de orden) da su código y mensaje, sin excepción ni Xml
        [Theory]
        [InlineData("1.0", 266, "Parámetros incorrectos Nodo CartaPorte_Ubicacion_Origen: El campo FechaHoraSalida no puede ser vacío.")]
        [InlineData("2.0", 512, "Error de secuencia: El nodo CartaPorte20_Ubicacion_Domicilio sólo va debajo del nodo CartaPorte20_Ubicacion.")]
        [InlineData("3.0", 512, "Error de secuencia: El nodo CartaPorte30_Mercancias_Autotransporte_IdentificacionVehicular sólo va debajo del nodo CartaPorte30_Mercancias_Autotransporte.")]
        [InlineData("3.1", 266, "Parámetros incorrectos Nodo CartaPorte31_TiposFigura_Domicilio: El campo CodigoPostal no puede ser vacío.")]
        public void UnErrorDaElCodigoYMensajeDelMetodo(string version, int codigo, string mensaje)
        {
            // Each case builds just enough to reach one error and then calls GeneraXML. The code
            // and message read afterwards are those of the faulty call, and Xml stays empty.
            GeneraCFDI c;
            switch (version)
            {
                case "1.0":
                    c = Factura33();
                    c.agregarCartaPorte("No", "", "", 0);
                    c.agregarCartaPorte_Ubicacion("", 0);
                    // Only the id is given; the message names FechaHoraSalida, though other values
                    // are empty too.
                    c.agregarCartaPorte_Ubicacion_Origen("OR000001", "", "", "", "", "", "", "", "");
                    break;
                case "2.0":
                    c = Comun.FacturaBase40();
                    c.agregarCartaPorte20("No", "", "", "", 0);
                    // Domicilio with no Ubicacion open is out of sequence, giving 512.
                    c.agregarCartaPorte20_Ubicacion_Domicilio("", "", "", "", "", "", "", "CMX", "MEX", "01000");
                    break;
                case "3.0":
                    c = CartaPorte30();
                    // The full 3.0 builder has no Autotransporte, so this call has no parent.
                    c.agregarCartaPorte30_Mercancias_Autotransporte_IdentificacionVehicular("C2", "ABC123", 2020, 15.5);
                    break;
                default:
                    c = CartaPorte31();
                    c.agregarCartaPorte31_Mercancias_Autotransporte("TPAF01", "NUM123");
                    c.agregarCartaPorte31_Mercancias_Autotransporte_IdentificacionVehicular("C2", "ABC123", 2020, 15.5);
                    c.agregarCartaPorte31_Mercancias_Autotransporte_Seguros("Aseguradora", "POL1", "", "", "", "", 50);
                    c.agregarCartaPorte31_TiposFigura("01", "XAXX010101000", "LIC1", "Operador Uno", "", "");
                    // CodigoPostal, the last value, is empty. Calle is empty too, but only
                    // CodigoPostal is named, with 266.
                    c.agregarCartaPorte31_TiposFigura_Domicilio("", "", "", "", "", "", "", "CMX", "MEX", "");
                    break;
            }
            c.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);
            Assert.Equal(codigo, c.CodigoError);
            Assert.Equal(mensaje, c.MensajeError);
            Assert.Equal("", c.Xml);
        }
    }
}
