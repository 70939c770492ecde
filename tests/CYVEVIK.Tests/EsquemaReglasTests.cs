/*
 * Checks XSDAdmin.ValidarXml against the facets, named simple types and named complex types in
 * Datos/facetas.xsd. Each test builds one fac:Prueba document through the Validar helper, which
 * loads a new XSDAdmin with that schema, validates the document and returns the admin. The test
 * then compares Errores.Mensajes, in order and word for word, with the texts it expects.
 */
using System.Xml;
using Xunit;
using static XSDTraductor.clsObjetos;

namespace CYVEVIK.Tests
{
    //Facetas, tipos simples y complejos con nombre de XSDAdmin.ValidarXml sobre Datos/facetas.xsd
    public class EsquemaReglasTests
    {
        /// <summary>
        /// Each call builds a new admin, so messages from one test never carry into another. raiz
        /// is pasted into the root start tag as raw attribute text and hijos as raw child markup,
        /// so both must already be well-formed or LoadXml throws.
        /// </summary>
        static XSDAdmin Validar(string raiz, string hijos)
        {
            XSDAdmin admin = new XSDAdmin();
            admin.AgregarEsquema(Comun.Datos("facetas.xsd"));
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<fac:Prueba xmlns:fac=\"http://www.cyvevik.mx/facetas\" " + raiz + ">" + hijos + "</fac:Prueba>");
            admin.ValidarXml(doc);
            return admin;
        }

        [Fact]
        public void ValidarXml_DocumentoValido_SinMensajes()
        {
            // Every value fits its facet. The Rfc is three letters and six digits, the Clave
            // values have 2 and 4 characters, and Importe 1000 sits on the maximum itself and
            // passes, so that upper bound is inclusive.
            XSDAdmin admin = Validar("Rfc=\"ABC123456\" Cantidad=\"1200\" CP=\"01000\" Fecha=\"2026-01-15T10:30:00\" Dia=\"2026-01-15\" Activo=\"1\"",
                "<fac:Linea Clave=\"AB\" Importe=\"1000\"/><fac:Linea Clave=\"ABCD\" Importe=\"10.5\"/><fac:Extra Tipo=\"B\"/>");
            Assert.Empty(admin.Errores.Mensajes);
        }

        [Fact]
        public void ValidarXml_ValoresIncorrectos_MensajesDelArchivo()
        {
            // Each root attribute and child breaks one rule, but Cantidad 1200 is expected to
            // pass. The list shows messages in document order: root attributes first, then each
            // child in turn. The first Linea yields two messages, one for Clave length and one for
            // Importe decimals; month 13 and 30 February fail as dateTime and date.
            XSDAdmin admin = Validar("Rfc=\"ABC123456X\" Cantidad=\"1200\" CP=\"0100\" Fecha=\"2026-13-40T00:00:00\" Dia=\"2026-02-30\" Activo=\"si\"",
                "<fac:Linea Clave=\"ABCDE\" Importe=\"10.505\"/><fac:Linea Clave=\"AB\" Importe=\"1500\"/><fac:Extra Tipo=\"C\"/>");
            Assert.Equal(new[] {
                "Formato incorrecto. El valor del atributo Rfc (fac:Prueba[@Rfc]) no cumple con el patrón [A-Z]{3}[0-9]{6}",
                "Valor por debajo del mínimo. El valor o la longitud del atributo CP (fac:Prueba[@CP]) es menor que el mínimo permitido 5",
                "Tipo de dato incorrecto. El valor del atributo Fecha (fac:Prueba[@Fecha]) no es del tipo xs:dateTime.",
                "Tipo de dato incorrecto. El valor del atributo Dia (fac:Prueba[@Dia]) no es del tipo xs:date.",
                "Tipo de dato incorrecto. El valor del atributo Activo (fac:Prueba[@Activo]) no es del tipo xs:boolean.",
                "Valor por encima del máximo. El valor o la longitud del atributo Clave (fac:Prueba/fac:Linea[@Clave]) es mayor que el máximo permitido 4",
                "Demasiados decimales. El valor del atributo Importe (fac:Prueba/fac:Linea[@Importe]) tiene más decimales de los permitidos: 2",
                "Valor por encima del máximo. El valor o la longitud del atributo Importe (fac:Prueba/fac:Linea[@Importe]) es mayor que el máximo permitido 1000",
                "Valor fuera de catálogo. El valor del atributo Tipo (fac:Prueba/fac:Extra[@Tipo]) no está entre los valores permitidos por el esquema." },
                admin.Errores.Mensajes);
        }

        //Tipo simple declarado después del tipo complejo que lo usa, longitudes de un tipo complejo con nombre y ceros finales en los decimales
        [Fact]
        public void ValidarXml_TipoComplejoConNombre_OrdenLongitudYCerosFinales()
        {
            // Activo "true" is accepted as a boolean alongside the "1" used in the valid document.
            XSDAdmin admin = Validar("Rfc=\"ABC123456\" Cantidad=\"12.500\" CP=\"01000\" Fecha=\"2026-01-15T10:30:00\" Dia=\"2026-01-15\" Activo=\"true\"",
                "<fac:Linea Clave=\"AB\" Importe=\"10.50\"/><fac:Domicilio Calle=\"Avenida de los Insurgentes\" Estado=\"XXX\"/><fac:Domicilio Calle=\"AB\" Estado=\"JAL\"/>");
            // validarValorAtributo reports into the same Errores list as ValidarXml. Cantidad
            // 12.500 gets no message from either call, so its trailing zeros are not counted as
            // extra decimals.
            admin.validarValorAtributo("12.500", "fac:Prueba[@Cantidad]");
            // Domicilio gets its attributes from a named complex type. The long Calle goes over
            // its maximum of 10 and "AB" falls under 3; Estado "XXX" is outside the catalog, while
            // "JAL" passes.
            Assert.Equal(new[] {
                "Valor por encima del máximo. El valor o la longitud del atributo Calle (fac:Prueba/fac:Domicilio[@Calle]) es mayor que el máximo permitido 10",
                "Valor fuera de catálogo. El valor del atributo Estado (fac:Prueba/fac:Domicilio[@Estado]) no está entre los valores permitidos por el esquema.",
                "Valor por debajo del mínimo. El valor o la longitud del atributo Calle (fac:Prueba/fac:Domicilio[@Calle]) es menor que el mínimo permitido 3" },
                admin.Errores.Mensajes);
        }
    }
}
