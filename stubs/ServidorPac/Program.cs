// Stand-in for the certification provider's (PAC) stamping web service, which can't be had here. It answers
// what CYVEVIK's client WSGeneraCFDI.Service (src/CYVEVIK/Service.cs) sends: SOAP 1.1, namespace http://tempuri.org/,
// GetTicket, GetTicketCSF and TestCfd33 (string base64Cfd, result StructCfd) with the header AuthSoapHd.
// It checks user and password, decodes the CFDI, refuses one that is not well-formed XML or has no Sello, and adds
// a tfd:TimbreFiscalDigital 1.1 in cfdi:Complemento sealed (SelloSAT) with the certificate and key it is given.
// Uso: mono ServidorPac.exe PUERTO USUARIO CLAVE certificado.cer llave.key claveLlave   (escucha en 127.0.0.1)
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using CYVEVIK.DalviNia;

class Program
{
    const string Tempuri = "http://tempuri.org/";
    const string Soap = "http://schemas.xmlsoap.org/soap/envelope/";
    const string Tfd = "http://www.sat.gob.mx/TimbreFiscalDigital";
    const string Xsi = "http://www.w3.org/2001/XMLSchema-instance";
    const string RfcProvCertif = "SPR190613I52";

    static string _usuario, _clave, _noCertificado = "";
    static readonly LlavePrivada _llave = new LlavePrivada();

    static int Main(string[] args)
    {
        if (args.Length < 6)
        {
            Console.Error.WriteLine("Uso: mono ServidorPac.exe PUERTO USUARIO CLAVE certificado.cer llave.key claveLlave");
            return 2;
        }
        _usuario = args[1];
        _clave = args[2];
        string serie = new X509Certificate2(args[3]).GetSerialNumberString();
        for (int i = 1; i < serie.Length; i += 2)
            _noCertificado += serie[i];
        _llave.cargarLlave(File.ReadAllBytes(args[4]), args[5]);
        if (_llave.MensajeDeError != "")
        {
            Console.Error.WriteLine(_llave.MensajeDeError);
            return 1;
        }
        HttpListener servidor = new HttpListener();
        servidor.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
        servidor.Start();
        Console.WriteLine("Escuchando en http://127.0.0.1:" + args[0] + "/");
        while (true)
        {
            HttpListenerContext contexto = servidor.GetContext();
            try { Atender(contexto); }
            catch (Exception ex) { Console.Error.WriteLine(ex); contexto.Response.StatusCode = 500; }
            contexto.Response.Close();
        }
    }

    static void Atender(HttpListenerContext contexto)
    {
        XmlDocument peticion = new XmlDocument();
        peticion.Load(contexto.Request.InputStream);
        XmlNamespaceManager ns = new XmlNamespaceManager(peticion.NameTable);
        ns.AddNamespace("s", Soap);
        ns.AddNamespace("t", Tempuri);
        XmlElement operacion = (XmlElement)peticion.SelectSingleNode("/s:Envelope/s:Body/t:*", ns);
        string usuario = peticion.SelectSingleNode("//t:AuthSoapHd/t:strUserName", ns)?.InnerText;
        string clave = peticion.SelectSingleNode("//t:AuthSoapHd/t:strPassword", ns)?.InnerText;
        string base64Cfd = operacion.SelectSingleNode("t:base64Cfd", ns)?.InnerText ?? "";

        int estado = 0;
        string descripcion = "Comprobante timbrado", cfdi = "";
        if (usuario != _usuario || clave != _clave)
        {
            estado = 100;
            descripcion = "Usuario o contraseña incorrectos";
        }
        else
        {
            try { cfdi = Timbrar(base64Cfd, ref estado, ref descripcion); }
            catch (Exception ex) { estado = 301; descripcion = "XML mal formado: " + ex.Message; }
        }

        MemoryStream salida = new MemoryStream();
        using (XmlWriter w = XmlWriter.Create(salida, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
        {
            w.WriteStartElement("soap", "Envelope", Soap);
            w.WriteStartElement("soap", "Body", Soap);
            w.WriteStartElement(operacion.LocalName + "Response", Tempuri);
            w.WriteStartElement(operacion.LocalName + "Result", Tempuri);
            if (cfdi != "") w.WriteElementString("Cfdi", Tempuri, cfdi);
            w.WriteElementString("Descripcion", Tempuri, descripcion);
            w.WriteElementString("state", Tempuri, estado.ToString());
            w.WriteEndDocument();
        }
        contexto.Response.ContentType = "text/xml; charset=utf-8";
        contexto.Response.OutputStream.Write(salida.ToArray(), 0, (int)salida.Length);
    }

    //Devuelve el CFDI timbrado en base 64, o "" con el estado y la descripción del rechazo
    static string Timbrar(string base64Cfd, ref int estado, ref string descripcion)
    {
        XmlDocument cfdi = new XmlDocument { PreserveWhitespace = true };
        cfdi.Load(new MemoryStream(Convert.FromBase64String(base64Cfd)));
        XmlElement comprobante = cfdi.DocumentElement;
        string sello = comprobante.GetAttribute("Sello");
        // Beyond the password, this stub checks only well-formedness and a non-empty Sello. It
        // does not verify the seal against the certificate or validate the comprobante against its
        // schema, whereas a certification provider validates both before stamping.
        if (sello == "")
        {
            estado = 302;
            descripcion = "El comprobante no tiene Sello";
            return "";
        }

        XmlElement complemento = null, addenda = null;
        foreach (XmlNode nodo in comprobante.ChildNodes)
            if (nodo.NamespaceURI == comprobante.NamespaceURI && nodo.LocalName == "Complemento") complemento = (XmlElement)nodo;
            else if (nodo.NamespaceURI == comprobante.NamespaceURI && nodo.LocalName == "Addenda") addenda = (XmlElement)nodo;
        if (complemento == null)
        {
            complemento = cfdi.CreateElement(comprobante.Prefix, "Complemento", comprobante.NamespaceURI);
            comprobante.InsertBefore(complemento, addenda);
        }

        string uuid = Guid.NewGuid().ToString().ToUpper();
        string fecha = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
        XmlElement timbre = cfdi.CreateElement("tfd", "TimbreFiscalDigital", Tfd);
        XmlAttribute ubicacion = cfdi.CreateAttribute("xsi", "schemaLocation", Xsi);
        ubicacion.Value = Tfd + " http://www.sat.gob.mx/sitio_internet/cfd/TimbreFiscalDigital/TimbreFiscalDigitalv11.xsd";
        timbre.Attributes.Append(ubicacion);
        timbre.SetAttribute("Version", "1.1");
        timbre.SetAttribute("UUID", uuid);
        timbre.SetAttribute("FechaTimbrado", fecha);
        timbre.SetAttribute("RfcProvCertif", RfcProvCertif);
        timbre.SetAttribute("SelloCFD", sello);
        timbre.SetAttribute("NoCertificadoSAT", _noCertificado);
        timbre.SetAttribute("SelloSAT", _llave.sellarCadenaSha256(
            "||1.1|" + uuid + "|" + fecha + "|" + RfcProvCertif + "|" + sello + "|" + _noCertificado + "||"));
        complemento.AppendChild(timbre);

        MemoryStream salida = new MemoryStream();
        using (XmlWriter w = XmlWriter.Create(salida, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            cfdi.Save(w);
        return Convert.ToBase64String(salida.ToArray());
    }
}
