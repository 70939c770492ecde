/*
 * Exercises XSDAdmin and clsLectorXML against Datos/prueba.xsd: loading the schema into node and
 * attribute descriptions, validating whole documents, checking single values by XPath, printing a
 * tab-separated report and generating C# classes. Most tests start from the Admin helper, which
 * loads the schema into a new admin. Validation messages pile up in Errores.Mensajes, and the
 * tests compare that list in full and in order.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;
using static XSDTraductor.clsObjetos;

namespace CYVEVIK.Tests
{
    //XSDTraductor.clsObjetos (XSDAdmin, clsLectorXML) sobre Datos/prueba.xsd
    public class EsquemaTests
    {
        /// <summary>
        /// Pasted into each root start tag so that the pru prefix resolves to the schema's target
        /// namespace.
        /// </summary>
        const string Ns = "xmlns:pru=\"http://www.cyvevik.mx/prueba\"";
        /// <summary>
        /// Message for a Tipo outside the catalog. The document test and one inline case of the
        /// value test both expect it.
        /// </summary>
        const string Tipo5 = "Valor fuera de catálogo. El valor del atributo Tipo (pru:Prueba[@Tipo]) no está entre los valores permitidos por el esquema.";

        static XSDAdmin Admin()
        {
            XSDAdmin admin = new XSDAdmin();
            admin.AgregarEsquema(Comun.Datos("prueba.xsd"));
            return admin;
        }

        static XmlDocument Documento(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc;
        }

        //El esquema se agrega antes, o se toma del xsi:schemaLocation del documento
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ValidarXml_BuenoSinMensajes_MaloConLosMensajesDelArchivo(bool agregado)
        {
            XSDAdmin admin = agregado ? Admin() : new XSDAdmin();
            // Without a preloaded schema, the document names it itself: xsi:schemaLocation holds
            // the namespace and the file path, separated by a space.
            string ubicacion = agregado ? "" : " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"http://www.cyvevik.mx/prueba " + Comun.Datos("prueba.xsd") + "\"";

            // Valid document: Tipo A is in the catalog, both Clave values match the pattern, and
            // Importe has two decimals.
            admin.ValidarXml(Documento("<?xml version=\"1.0\"?><pru:Prueba " + Ns + ubicacion + " Version=\"1.0\" Tipo=\"A\" Importe=\"10.50\">"
                + "<pru:Emisor/><pru:Detalle Clave=\"ABC12\"/><pru:Detalle Clave=\"XYZ99\"/></pru:Prueba>"));
            Assert.Empty(admin.Errores.Mensajes);

            // The admin from the first run is reused. That run left the list empty, so the
            // expected list holds exactly this document's messages. Tipo C is outside the catalog,
            // the doubled Emisor produces the repeated message twice, Detalle lacks its required
            // Clave, and otro:Extra is in a namespace with no loaded schema.
            admin.ValidarXml(Documento("<pru:Prueba " + Ns + ubicacion + " Version=\"1.0\" Tipo=\"C\"><pru:Emisor/><pru:Emisor/>"
                + "<pru:Detalle/><otro:Extra xmlns:otro=\"urn:otro\"/></pru:Prueba>"));
            string repetido = "Elemento repetido o con valor no permitido. Un nodo que solo puede aparecer una vez está repetido, o el método de pago del comprobante no es NA.";
            Assert.Equal(new[] { Tipo5, repetido, repetido,
                "Atributo requerido ausente. El atributo Clave (pru:Prueba/pru:Detalle[@Clave]) es requerido y no se informó.",
                "No se encontró un esquema para el nodo otro:Extra" }, admin.Errores.Mensajes);
        }

        [Fact]
        public void AgregarEsquema_DescribeNodosYAtributos()
        {
            XSDAdmin admin = Admin();

            // Nodes appear in declaration order, each XPath made of the prefixed names from the
            // root down. Attributes take their element's XPath with the name in brackets.
            Assert.Equal(new[] { "pru:Prueba", "pru:Prueba/pru:Emisor", "pru:Prueba/pru:Detalle" }, admin.ListaNodos.Select(n => n.Xpath));
            Assert.Equal(new[] { "pru:Prueba[@Version]", "pru:Prueba[@Tipo]", "pru:Prueba[@Importe]", "pru:Prueba/pru:Detalle[@Clave]" },
                admin.ListaAtributos.Select(a => a.Xpath));

            Assert.Equal("http://www.cyvevik.mx/prueba", admin.BuscarEsquema("pru").TargetNamespace);
            // OcurrenciasMax keeps the schema's text, so an unbounded maximum is the string
            // "unbounded", not a number.
            Assert.Equal("unbounded", admin.BuscarNodo("pru:Prueba/pru:Detalle").OcurrenciasMax);
            XmlDocument doc = Documento("<pru:Prueba " + Ns + "><pru:Emisor/></pru:Prueba>");
            // This overload starts from a node inside a real document plus a local name and
            // reaches the same description as the XPath lookup.
            Assert.Equal("pru:Prueba/pru:Emisor", admin.BuscarNodo(doc.DocumentElement.FirstChild, "Emisor").Xpath);
            Assert.Equal(new[] { "A", "B" }, admin.BuscarAtributo("pru:Prueba[@Tipo]").ValoresPermitidos);
            Assert.Equal("xs:decimal", admin.BuscarAtributo("pru:Prueba[@Importe]").Base);

            // The report opens with a tab-separated header row. Each later row begins with Nodo or
            // Atributo, the name and the parent name. Use is written as Requerido or Opcional, and
            // an unbounded maximum prints as "Sin límite".
            string texto = admin.ImprimirDetallesTexto();
            Assert.StartsWith("ELEMENTO\tNOMBRE\tPADRE\tUSO\tTIPO BASE\t", texto);
            Assert.Contains("Nodo\tPrueba\t\tRequerido\t\t \t \t\t1\t \t \tNodo raíz de prueba.", texto);
            Assert.Contains("Atributo\tVersion\tPrueba\tRequerido\txs:string\t1.0\t", texto);
            Assert.Contains("Atributo\tImporte\tPrueba\tOpcional\txs:decimal\t\t\t\t\t\t0\t", texto);
            Assert.Contains("Nodo\tDetalle\tPrueba\tOpcional\t\t \t \tSin límite\t0\t", texto);
            Assert.Contains("Atributo\tClave\tDetalle\tRequerido\txs:string\t\t[A-Z]{3}[0-9]{2}\t", texto);
        }

        /// <summary>
        /// Each case checks one value against one attribute XPath on a new admin, and the trailing
        /// params are the messages expected; an empty list means the value passes. An empty
        /// optional Importe passes, and so does an XPath that names no attribute in the schema. An
        /// empty required Version is reported as missing, not as a wrong fixed value.
        /// </summary>
        [Theory]
        [InlineData("A", "pru:Prueba[@Tipo]")]
        [InlineData("", "pru:Prueba[@Importe]")]
        [InlineData("x", "pru:Prueba[@NoExiste]")]
        [InlineData("C", "pru:Prueba[@Tipo]", Tipo5)]
        [InlineData("2.0", "pru:Prueba[@Version]", "Valor fijo incorrecto. El atributo Version (pru:Prueba[@Version]) debe tener el valor fijo 1.0.")]
        [InlineData("", "pru:Prueba[@Version]", "Atributo requerido ausente. El atributo Version (pru:Prueba[@Version]) es requerido y no se informó.")]
        [InlineData("ab12", "pru:Prueba/pru:Detalle[@Clave]", "Formato incorrecto. El valor del atributo Clave (pru:Prueba/pru:Detalle[@Clave]) no cumple con el patrón [A-Z]{3}[0-9]{2}")]
        [InlineData("x", "pru:Prueba[@Importe]", "Tipo de dato incorrecto. El valor del atributo Importe (pru:Prueba[@Importe]) no es del tipo xs:decimal.")]
        [InlineData("1.234", "pru:Prueba[@Importe]", "Demasiados decimales. El valor del atributo Importe (pru:Prueba[@Importe]) tiene más decimales de los permitidos: 2")]
        [InlineData("-1", "pru:Prueba[@Importe]", "Valor por debajo del mínimo. El valor o la longitud del atributo Importe (pru:Prueba[@Importe]) es menor que el mínimo permitido 0")]
        public void ValidarValorAtributo_ReglasDelEsquema(string valor, string xpath, params string[] mensajes)
        {
            XSDAdmin admin = Admin();
            admin.validarValorAtributo(valor, xpath);
            Assert.Equal(mensajes, admin.Errores.Mensajes);
        }

        [Fact]
        public void GenerarAutoClaseEsquema_EscribeLasClasesDelEsquema()
        {
            // A unique name in the temp folder keeps a run from reading output left by an earlier
            // one.
            string archivo = Path.Combine(Path.GetTempPath(), "prueba" + Guid.NewGuid().ToString("N") + ".cs");
            // Takes a list of schema paths and one output path. The assertions expect a class per
            // element, with the nested class named parent plus child (PruebaDetalle). A repeatable
            // child becomes an array, and the catalog attribute becomes the enum t_Tipo.
            new XSDAdmin().GenerarAutoClaseEsquema(new[] { Comun.Datos("prueba.xsd") }, archivo);

            string codigo = File.ReadAllText(archivo);
            Assert.Contains("namespace CFDI_GenCodigo", codigo);
            Assert.Contains("public partial class Prueba ", codigo);
            Assert.Contains("public PruebaDetalle[] Detalle", codigo);
            Assert.Contains("public t_Tipo Tipo", codigo);
            Assert.Contains("public enum t_Tipo", codigo);
        }

        [Fact]
        public void LeerXml_LeeElArchivo_SinArchivoDocumentoVacio()
        {
            clsLectorXML lector = new clsLectorXML();
            Assert.Equal("schema", lector.LeerXml(Comun.Datos("prueba.xsd")).DocumentElement.LocalName);
            // A path that does not exist gives an XmlDocument with no root element instead of an
            // exception.
            Assert.Null(lector.LeerXml(Comun.Datos("no-existe.xml")).DocumentElement);
        }
    }
}
