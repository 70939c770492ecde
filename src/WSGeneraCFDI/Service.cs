/*
 * SOAP client for the stamping service. Each of the three methods sends a base 64 CFDI in the
 * tempuri.org namespace and returns the first result of Invoke as StructCfd. Credentials travel in
 * the AuthSoapHd header, which is taken from AuthSoapHdValue, so that field must be set before any
 * call.
 */
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace CYVEVIK.WSGeneraCFDI
{
    //Cliente SOAP del servicio de timbrado del proveedor de certificación (PAC)
    [WebServiceBinding(Name = "ServiceSoap", Namespace = "http://tempuri.org/")]
    public class Service : SoapHttpClientProtocol
    {
        /// <summary>
        /// Each method names this field in its SoapHeader attribute, so whatever it holds at call
        /// time is serialized into the request header.
        /// </summary>
        public AuthSoapHd AuthSoapHdValue;

        [SoapHeader("AuthSoapHdValue")]
        [SoapDocumentMethod("http://tempuri.org/GetTicket", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public StructCfd GetTicket(string base64Cfd)
        {
            // Invoke returns the response values in an object array whose first item is the return
            // value. A SOAP fault arrives as a SoapException instead.
            return (StructCfd)Invoke("GetTicket", new object[] { base64Cfd })[0];
        }

        [SoapHeader("AuthSoapHdValue")]
        [SoapDocumentMethod("http://tempuri.org/GetTicketCSF", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public StructCfd GetTicketCSF(string base64Cfd)
        {
            return (StructCfd)Invoke("GetTicketCSF", new object[] { base64Cfd })[0];
        }

        [SoapHeader("AuthSoapHdValue")]
        [SoapDocumentMethod("http://tempuri.org/TestCfd33", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public StructCfd TestCfd33(string base64Cfd)
        {
            return (StructCfd)Invoke("TestCfd33", new object[] { base64Cfd })[0];
        }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    [XmlRoot(Namespace = "http://tempuri.org/", IsNullable = false)]
    public class AuthSoapHd : SoapHeader
    {
        /// <summary>
        /// The server looks up these element names under AuthSoapHd, so renaming them breaks
        /// authentication.
        /// </summary>
        public string strUserName;
        public string strPassword;
    }
}
