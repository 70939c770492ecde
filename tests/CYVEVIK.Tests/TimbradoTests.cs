/*
 * Starts the ServidorPac stub under mono on a free loopback port and shares it, through an xUnit
 * collection fixture, with each test class in the ServidorPac collection. The tests seal CFDI 4.0
 * invoices with emisor.key and stamp them against the stub with TimbrarCfdi or TimbrarCfdiArchivo.
 * They then check the TimbreFiscalDigital, the timbre's cadena and a SelloSAT that verifies with
 * emisor2.cer. An empty MensajeError means success, 601 is a refusal by the service and 500 is a
 * service that cannot be reached.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using Xunit;

namespace CYVEVIK.Tests
{
    //Arranca el sustituto del servicio de timbrado (stubs/ServidorPac) en un puerto libre de 127.0.0.1 y lo detiene al final
    public class ServidorPac : IDisposable
    {
        /// <summary>
        /// These are the credentials handed to the stub at start; tests send another password to
        /// get a refusal.
        /// </summary>
        public const string Usuario = "usuario", Clave = "clave";
        private readonly Process _proceso;
        public string Url { get; }

        public ServidorPac()
        {
            int puerto = PuertoLibre();
            Url = "http://127.0.0.1:" + puerto + "/Service.asmx";
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServidorPac.exe");
            // The arguments are the port, user, password, the emisor2 certificate and key that the
            // stub stamps with, and the key's password.
            _proceso = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + puerto + " " + Usuario + " " + Clave +
                " \"" + Comun.Datos("emisor2.cer") + "\" \"" + Comun.Datos("emisor2.key") + "\" " + Comun.Clave)
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            // The first line the stub writes marks it as ready; null means its output closed
            // before that, so the process ended and its standard error is shown.
            if (_proceso.StandardOutput.ReadLine() == null)
                throw new InvalidOperationException("ServidorPac no arrancó: " + _proceso.StandardError.ReadToEnd());
        }

        /// <summary>
        /// Port 0 lets the system pick an unused port, and the listener is stopped so the port is
        /// free for the stub, or left unbound.
        /// </summary>
        public static int PuertoLibre()
        {
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            int puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            return puerto;
        }

        //Una factura CFDI 4.0 sellada y timbrada como lo hace un programa
        public GeneraCFDI FacturaTimbrada()
        {
            GeneraCFDI cfdi = Comun.FacturaBase40();
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);
            cfdi.TimbrarCfdi(Usuario, Clave, Url, true);
            Assert.True(cfdi.MensajeError == "", cfdi.CodigoError + " " + cfdi.MensajeError);
            return cfdi;
        }

        public void Dispose()
        {
            // Kill runs only while the process is alive, since killing an exited process throws;
            // WaitForExit then makes sure it is gone before Dispose.
            if (!_proceso.HasExited) _proceso.Kill();
            _proceso.WaitForExit();
            _proceso.Dispose();
        }
    }

    /// <summary>
    /// xUnit creates one ServidorPac for all classes in this collection, disposes it after the last
    /// one, and does not run those classes in parallel.
    /// </summary>
    [CollectionDefinition("ServidorPac")]
    public class ColeccionServidorPac : ICollectionFixture<ServidorPac> { }

    [Collection("ServidorPac")]
    public class TimbradoTests
    {
        private readonly ServidorPac _pac;
        public TimbradoTests(ServidorPac pac) { _pac = pac; }

        [Theory]
        [InlineData(true, false)]   //GetTicket
        [InlineData(true, true)]    //GetTicketCSF
        [InlineData(false, false)]  //TestCfd33
        public void TimbrarCfdi_AgregaElTimbreYLeeSusDatos(bool produccion, bool candado)
        {
            GeneraCFDI cfdi = Comun.FacturaBase40();
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);
            cfdi.Candado = candado;
            cfdi.TimbrarCfdi(ServidorPac.Usuario, ServidorPac.Clave, _pac.Url, produccion);

            Assert.True(cfdi.MensajeError == "", cfdi.CodigoError + " " + cfdi.MensajeError);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(cfdi.XmlTimbrado);
            XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("cfdi", "http://www.sat.gob.mx/cfd/4");
            ns.AddNamespace("tfd", "http://www.sat.gob.mx/TimbreFiscalDigital");
            XmlElement tfd = (XmlElement)doc.SelectSingleNode("/cfdi:Comprobante/cfdi:Complemento/tfd:TimbreFiscalDigital", ns);
            string sello = doc.DocumentElement.GetAttribute("Sello");
            // The UUID must be uppercase hex in the 8-4-4-4-12 layout.
            Assert.Matches("^[0-9A-F]{8}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{12}$", cfdi.UUID);
            Assert.Equal(tfd.GetAttribute("UUID"), cfdi.UUID);
            Assert.Equal(tfd.GetAttribute("FechaTimbrado"), cfdi.FechaTimbrado);
            Assert.Equal(tfd.GetAttribute("SelloSAT"), cfdi.SelloSat);
            Assert.Equal("30001000000400002496", cfdi.NoCertificadoPac);
            Assert.Equal(sello, tfd.GetAttribute("SelloCFD"));
            // The timbre cadena is
            // ||1.1|UUID|FechaTimbrado|SPR190613I52|SelloCFD|NoCertificadoSAT||, and its SelloCFD
            // equals the comprobante's Sello.
            Assert.Equal("||1.1|" + cfdi.UUID + "|" + cfdi.FechaTimbrado + "|SPR190613I52|" + sello + "|30001000000400002496||",
                cfdi.CadenaTimbre);
            // SelloSAT must be an RSA SHA-256 signature over the UTF-8 bytes of CadenaTimbre that
            // checks with emisor2.cer, the certificate the stub was started with.
            RSACryptoServiceProvider pac = (RSACryptoServiceProvider)new X509Certificate2(Comun.Datos("emisor2.cer")).PublicKey.Key;
            Assert.True(pac.VerifyData(Encoding.UTF8.GetBytes(cfdi.CadenaTimbre), CryptoConfig.MapNameToOID("SHA256"),
                Convert.FromBase64String(cfdi.SelloSat)));
            // After stamping, Comun.SelloValido must still accept the issuer's seal against
            // CadenaOriginal.
            Assert.True(Comun.SelloValido(cfdi.XmlTimbrado, cfdi.CadenaOriginal));
        }

        [Fact]
        public void TimbrarCfdi_LaCadenaDelTimbreTomaElUUIDDelTimbreAunqueHayaCfdiRelacionados()
        {
            GeneraCFDI cfdi = new GeneraCFDI();
            cfdi.agregarCertificado(Comun.Datos("emisor.cer"));
            cfdi.agregarComprobante40("A", "100", "2026-12-01T10:00:00", "01", "", 1000, 0, "MXN", "", 1160,
                "I", "PUE", "01000", "", "01");
            // The related UUID also sits in the XML, but CadenaTimbre must take the timbre's own
            // UUID and not this one.
            cfdi.agregarCfdiRelacionados("04");
            cfdi.agregarCfdiRelacionado("11111111-2222-3333-4444-555555555555");
            cfdi.agregarEmisor("EKU9003173C9", "ESCUELA KEMPER URGATE", "601");
            cfdi.agregarReceptor("XAXX010101000", "PUBLICO EN GENERAL", "", "", "S01", "01000", "616");
            cfdi.agregarConcepto("01010101", "P1", 1, "H87", "Pieza", "Producto uno", 1000, 1000, 0, "02");
            cfdi.agregarImpuestoConceptoTraslado(1000, "002", "Tasa", 0.16, 160);
            cfdi.agregarImpuestos(0, 160);
            cfdi.agregarTraslado("002", "Tasa", 0.16, 160, 1000);
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);
            cfdi.TimbrarCfdi(ServidorPac.Usuario, ServidorPac.Clave, _pac.Url, true);

            Assert.True(cfdi.MensajeError == "", cfdi.CodigoError + " " + cfdi.MensajeError);
            Assert.StartsWith("||1.1|" + cfdi.UUID + "|" + cfdi.FechaTimbrado + "|", cfdi.CadenaTimbre);
        }

        [Fact]
        public void TimbrarCfdiArchivo_TimbraUnArchivoSelladoYEscribeElTimbrado()
        {
            GeneraCFDI emisor = Comun.FacturaBase40();
            emisor.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);
            // A unique temp folder holds the sealed input and both stamped outputs.
            string carpeta = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            File.WriteAllText(Path.Combine(carpeta, "sellado.xml"), emisor.Xml);

            // This new GeneraCFDI has no data of its own, so everything it stamps comes from the
            // file.
            GeneraCFDI cfdi = new GeneraCFDI();
            cfdi.TimbrarCfdiArchivo(Path.Combine(carpeta, "sellado.xml"), ServidorPac.Usuario, ServidorPac.Clave, _pac.Url,
                carpeta, "timbrado.xml", true);

            Assert.True(cfdi.MensajeError == "", cfdi.CodigoError + " " + cfdi.MensajeError);
            string escrito = File.ReadAllText(Path.Combine(carpeta, "timbrado.xml"));
            Assert.Contains("<tfd:TimbreFiscalDigital", escrito);
            Assert.Contains("UUID=\"" + cfdi.UUID + "\"", escrito);

            //Si el servicio no timbra el siguiente, no se escribe el timbrado anterior con el nombre nuevo
            cfdi.TimbrarCfdiArchivo(Path.Combine(carpeta, "sellado.xml"), ServidorPac.Usuario, "otra", _pac.Url, carpeta, "otro.xml", true);
            // 601 is the service refusing the wrong password.
            Assert.Equal(601, cfdi.CodigoError);
            Assert.False(File.Exists(Path.Combine(carpeta, "otro.xml")));
        }

        [Theory]
        [InlineData(true, "otra", 601, "No se pudo timbrar o se timbró incorrectamente: 100-Usuario o contraseña incorrectos")]
        [InlineData(false, ServidorPac.Clave, 500, "Error al consumir el servicio web:")]
        public void TimbrarCfdi_ReportaElErrorDelServicio(bool escucha, string clave, int codigo, string mensaje)
        {
            GeneraCFDI cfdi = Comun.FacturaBase40();
            cfdi.GeneraXML(Comun.Datos("emisor.key"), Comun.Clave);
            // When nothing is listening, a port that was just freed with nothing bound to it makes
            // the call fail, which is reported as 500.
            string url = escucha ? _pac.Url : "http://127.0.0.1:" + ServidorPac.PuertoLibre() + "/Service.asmx";
            cfdi.TimbrarCfdi(ServidorPac.Usuario, clave, url, true);

            Assert.Equal(codigo, cfdi.CodigoError);
            // Only the start of the message is compared, because text follows the fixed prefix.
            Assert.StartsWith(mensaje, cfdi.MensajeError);
        }
    }
}
