using System;
using System.IO;
using CYVEVIK;

//Ejemplo: lo que hace un programa que usa CYVEVIK para emitir una factura CFDI 4.0 sellada.
//Uso: Factura40.exe ruta.cer ruta.key claveLlave [urlServicio usuario clave]
//Con la URL, el usuario y la clave del servicio de timbrado, además la timbra y escribe factura.xml, qr.jpg y factura.pdf.
class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 3)
        {
            Console.Error.WriteLine("Uso: Factura40.exe certificado.cer llave.key claveLlave [urlServicio usuario clave]");
            return 2;
        }

        GeneraCFDI cfdi = new GeneraCFDI();
        cfdi.agregarCertificado(args[0]);
        cfdi.agregarComprobante40("A", "1", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss"), "01", "", 1000, 0, "MXN", "", 1160,
            "I", "PUE", "01000", "", "01");
        cfdi.agregarEmisor("EKU9003173C9", "ESCUELA KEMPER URGATE", "601");
        cfdi.agregarReceptor("XAXX010101000", "PUBLICO EN GENERAL", "", "", "S01", "01000", "616");
        cfdi.agregarConcepto("01010101", "P1", 1, "H87", "Pieza", "Producto uno", 600, 600, 0, "02");
        cfdi.agregarImpuestoConceptoTraslado(600, "002", "Tasa", 0.16, 96);
        cfdi.agregarConcepto("01010101", "P2", 2, "H87", "Pieza", "Producto dos", 200, 400, 0, "02");
        cfdi.agregarImpuestoConceptoTraslado(400, "002", "Tasa", 0.16, 64);
        cfdi.agregarImpuestos(0, 160);
        cfdi.agregarTraslado("002", "Tasa", 0.16, 160, 1000);
        cfdi.GeneraXML(args[1], args[2]);

        if (cfdi.MensajeError != "")
        {
            Console.Error.WriteLine(cfdi.CodigoError + ": " + cfdi.MensajeError);
            return 1;
        }
        Console.WriteLine(cfdi.Xml);
        if (args.Length < 6)
            return 0;

        cfdi.TimbrarCfdi(args[4], args[5], args[3], true);
        if (cfdi.MensajeError == "")
        {
            Console.WriteLine("UUID: " + cfdi.UUID);
            File.WriteAllText("factura.xml", cfdi.XmlTimbrado);
            cfdi.GenerarQrCodeArchivo("qr.jpg");
        }
        //Factura.rpt: el diseño del reporte que usa el motor de reportes (aquí basta con que el archivo exista)
        if (cfdi.MensajeError == "")
            cfdi.GenerarPdf("factura.xml", "", false, "", "", "", "factura.pdf",
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Factura.rpt"));
        if (cfdi.MensajeError != "")
        {
            Console.Error.WriteLine(cfdi.CodigoError + ": " + cfdi.MensajeError);
            return 1;
        }
        Console.WriteLine("Escritos factura.xml, qr.jpg y factura.pdf");
        return 0;
    }
}
