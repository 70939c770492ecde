using System.Xml;
using Xunit;
using static XSDTraductor.clsObjetos;

namespace CYVEVIK.Tests
{
    //Issue 17: facetas, tipos simples y complejos con nombre de XSDAdmin.ValidarXml sobre Datos/prueba17.xsd
    public class EsquemaReglasTests
    {
        static XSDAdmin Validar(string raiz, string hijos)
        {
            XSDAdmin admin = new XSDAdmin();
            admin.AgregarEsquema(Comun.Datos("prueba17.xsd"));
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<p17:Prueba xmlns:p17=\"http://www.cyvevik.mx/prueba17\" " + raiz + ">" + hijos + "</p17:Prueba>");
            admin.ValidarXml(doc);
            return admin;
        }

        [Fact]
        public void ValidarXml_DocumentoValido_SinMensajes()
        {
            XSDAdmin admin = Validar("Rfc=\"ABC123456\" Cantidad=\"1200\" CP=\"01000\" Fecha=\"2026-01-15T10:30:00\" Dia=\"2026-01-15\" Activo=\"1\"",
                "<p17:Linea Clave=\"AB\" Importe=\"1000\"/><p17:Linea Clave=\"ABCD\" Importe=\"10.5\"/><p17:Extra Tipo=\"B\"/>");
            Assert.Empty(admin.Errores.Mensajes);
        }

        [Fact]
        public void ValidarXml_ValoresIncorrectos_MensajesDelArchivo()
        {
            XSDAdmin admin = Validar("Rfc=\"ABC123456X\" Cantidad=\"1200\" CP=\"0100\" Fecha=\"2026-13-40T00:00:00\" Dia=\"2026-02-30\" Activo=\"si\"",
                "<p17:Linea Clave=\"ABCDE\" Importe=\"10.505\"/><p17:Linea Clave=\"AB\" Importe=\"1500\"/><p17:Extra Tipo=\"C\"/>");
            Assert.Equal(new[] {
                "Formato incorrecto. El valor del atributo Rfc (p17:Prueba[@Rfc]) no cumple con el patrón [A-Z]{3}[0-9]{6}",
                "Valor por debajo del mínimo. El valor o la longitud del atributo CP (p17:Prueba[@CP]) es menor que el mínimo permitido 5",
                "Tipo de dato incorrecto. El valor del atributo Fecha (p17:Prueba[@Fecha]) no es del tipo xs:dateTime.",
                "Tipo de dato incorrecto. El valor del atributo Dia (p17:Prueba[@Dia]) no es del tipo xs:date.",
                "Tipo de dato incorrecto. El valor del atributo Activo (p17:Prueba[@Activo]) no es del tipo xs:boolean.",
                "Valor por encima del máximo. El valor o la longitud del atributo Clave (p17:Prueba/p17:Linea[@Clave]) es mayor que el máximo permitido 4",
                "Demasiados decimales. El valor del atributo Importe (p17:Prueba/p17:Linea[@Importe]) tiene más decimales de los permitidos: 2",
                "Valor por encima del máximo. El valor o la longitud del atributo Importe (p17:Prueba/p17:Linea[@Importe]) es mayor que el máximo permitido 1000",
                "Valor fuera de catálogo. El valor del atributo Tipo (p17:Prueba/p17:Extra[@Tipo]) no está entre los valores permitidos por el esquema." },
                admin.Errores.Mensajes);
        }

        //Issue 20: tipo simple declarado después del tipo complejo que lo usa, longitudes de un tipo complejo con nombre y ceros finales en los decimales
        [Fact]
        public void ValidarXml_TipoComplejoConNombre_OrdenLongitudYCerosFinales()
        {
            XSDAdmin admin = Validar("Rfc=\"ABC123456\" Cantidad=\"12.500\" CP=\"01000\" Fecha=\"2026-01-15T10:30:00\" Dia=\"2026-01-15\" Activo=\"true\"",
                "<p17:Linea Clave=\"AB\" Importe=\"10.50\"/><p17:Domicilio Calle=\"Avenida de los Insurgentes\" Estado=\"XXX\"/><p17:Domicilio Calle=\"AB\" Estado=\"JAL\"/>");
            admin.validarValorAtributo("12.500", "p17:Prueba[@Cantidad]");
            Assert.Equal(new[] {
                "Valor por encima del máximo. El valor o la longitud del atributo Calle (p17:Prueba/p17:Domicilio[@Calle]) es mayor que el máximo permitido 10",
                "Valor fuera de catálogo. El valor del atributo Estado (p17:Prueba/p17:Domicilio[@Estado]) no está entre los valores permitidos por el esquema.",
                "Valor por debajo del mínimo. El valor o la longitud del atributo Calle (p17:Prueba/p17:Domicilio[@Calle]) es menor que el mínimo permitido 3" },
                admin.Errores.Mensajes);
        }
    }
}
