/*
 * Builds Nómina 1.2 payroll complements as XML text, one nómina at a time, with every value
 * checked against the registered nomina12 schema before it is stored. A caller starts each nómina
 * with agregarNomina12, then adds Emisor, Receptor, subcontracting, Percepciones and Percepcion
 * entries. Each agregar method returns at once while Esquema.Errores.Mensajes holds any message,
 * so the first failed check turns the later calls into no-ops. Repeated children are collected in
 * lists and copied into the serializable Nomina object only when the nómina is flushed. Flushing
 * serializes the object, adds its xsi:schemaLocation and appends the result as one line to
 * stringNodes. Starting another nómina or calling GenerarXML or GenerarXMLNode triggers the flush;
 * GenerarXML also returns all the text gathered so far.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.XPath;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using CFDI_GenCodigo;
using CYVEVIK.WSGeneraCFDI;
using static XSDTraductor.clsObjetos;
using System.Security.Cryptography.Xml;

namespace CYVEVIK
{
    #region GeneraCFDI

    /// <summary>
    /// GeneraCFDI es una DLL .NET la cual nos proporciona los métodos y propiedades necesarios para poder generar un CFDI
    /// junto con sus complementos.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("CYVEVIK")]
    [ComVisible(true)]
    public partial class GeneraCFDI
    {

        #region Campos Nómina 1.2

        /// <summary>
        /// Schema holder shared by every method below; its Errores.Mensajes list is both where
        /// failed checks land and the gate each agregar method tests before doing any work.
        /// </summary>
        public XSDAdmin Esquema;
        /// <summary>
        /// Accumulates the OuterXml of every flushed nómina, one per line; GenerarXML returns the
        /// whole accumulation, not only the latest nómina.
        /// </summary>
        private StringBuilder stringNodes = new StringBuilder();

        /// <summary>
        /// The nómina currently being filled. It is null before the first agregarNomina12 and again
        /// after each flush, and methods that dereference it need it to be set.
        /// </summary>
        private Nomina Nomina;

        /// <summary>
        /// Child collections are gathered in lists while the nómina is built, because the
        /// serializable classes hold arrays; agregarNodeNomina12 copies them in with ToArray at
        /// flush time.
        /// </summary>
        private List<NominaReceptorSubContratacion> ListaNominaReceptorSubContratacion;
        private List<NominaPercepcionesPercepcion> ListaNominaPercepcionesPercepcion;
        /// <summary>
        /// Keyed by the position of a percepción in ListaNominaPercepcionesPercepcion; at flush
        /// time each key is used as an index into that list, so every key must be a valid index.
        /// </summary>
        private Dictionary<int, List<NominaPercepcionesPercepcionHorasExtra>> DiccionarioNominaPercepcionesPercepcionHorasExtra;
        private List<NominaDeduccionesDeduccion> ListaNominaDeduccionesDeduccion;
        private List<NominaOtroPago> ListaNominaOtroPago;
        private List<NominaIncapacidad> ListaNominaIncapacidad;

        #endregion Campos Nómina 1.2

        #region Campos Globales

        // Cadenas
        private string _rutaLayout;
        private string _serie;
        private string _folio;
        private string _fechaEmision;            // yyyy-MM-ddTHH:mm:ss
        private string _moneda;
        private string _tipoCambio;
        private string _cadenaTimbre;
        private string _uuid;
        private string _fechaTimbrado;
        private string _xml = "";
        private string _xmlTimbrado = "";
        private string _noCertificadoPac;
        private string _selloSat;
        private string _infoAdicional = "";
        private string _Addenda = "";
        private string _observacion = "";
        private string _correo;
        private string _nombreEmpleado;
        private string _usuarioPayPal;
        private string _rutaXslt;

        // Información adicional.
        private InformacionAdicional objInfo;

        private string _cadenaOriginal;

        // VersionCFDI
        private string VersionCFDI;

        // Emisor del comprobante.
        private string RfcEmisor;
        private string leyendaRfcEmisor;

        // Receptor del comprobante.
        private string RfcReceptor;
        private string leyendaRfcReceptor;

        private bool _candado = false;

        private string MensajesError;

        // totales de importes
        private decimal decTotalPercepciones;
        private decimal decTotalOtrosPagos;
        private decimal decTotalDeducciones;

        private decimal decTotal;
        private decimal decSubTotal;
        private decimal decDescuento;

        // importes desglosados de las percepciones
        private decimal decTotalSueldos;
        private decimal decTotalSeparacionIndemnizacion;
        private decimal decTotalJubilacionPensionRetiro;
        private decimal decTotalGravado;
        private decimal decTotalExento;

        private int _codigoError = 0;
        private string _mensajeError = "";
        private int _decimales = 2;
        private bool _version40 = false;
        private StructCancel _cancelacion = new StructCancel();

        // ine
        private string _ineTipoProceso;

        private string _ineTipoComite;

        #endregion Campos Globales

        #region Campos Globales Ordenados..

        // configuracion del sello y del certificado
        private string _sello;
        private string _base64Cert;
        private string _noCert;
        private string _nodoAnterior = "";
        private int _nodosPagos10Agregados = 0;
        private bool _accesoCierreNodosPagos10 = true;

        private int _nodosPagos20Agregados = 0;
        private bool _accesoCierreNodosPagos20 = true;

        private DataTable dtbHoteles;

        private MemoryStream _memory;
        private XmlTextWriter _xmlWrite;

        private char[] _separadores = { '\r', '\n' };
        private bool _agregadoPorCuentadeTerceros = false;
        private bool _agregadoFigurasTransporte = false;
        private bool _hayImpuestoConceptoTrasladadoImporte0 = false;
        private bool _hayImpuestoConceptoRetenidoImporte0 = false;
        private bool _agregadoComplemento = false;
        private bool _agregadoComplementoConcepto = false;
        private bool _agregadoNomina12 = false;
        private bool _agregadoTurista = false;
        private bool _agregadoLeyendasFiscales = false;
        private bool _agregadoDetallista = false;
        private bool _agregadoVehiculoUsado = false;
        private bool _agregadoDatosTransito = false;
        private bool _agregadoLeyenda = false;
        private bool _agregadoTerceros = false;
        private bool _agregadoIFT = false;
        private bool _agregadoImpuestosTerceros = false;
        private bool _agregadoRetencionesTerceros = false;
        private bool _agregadoTrasladosTerceros = false;
        private bool _agregadoREquestPaymentId = false;
        private bool _coproSocConyugalE = false;
        private bool _agregadoRequestForPaymentId = false;
        private bool _agregadoOrderIdentification = false;
        private bool _agregadoAdditionalInformation = false;
        private bool _agregadoBuyer = false;
        private bool _agregadoLineItem = false;
        private bool _agregadoTradeItemId = false;
        private bool _agregadoInvoiceQuantity = false;
        private bool _agregadoTotalLineAmount = false;

        public bool _agregadoPorCuentaDeTerceros_Parte = false;
        public bool _cerradoPorCuentaDeTerceros_Parte = false;
        public bool _agregadoPorCuentaDeTerceros_Impuestos = false;
        public bool _agregadoPorCuentaDeTerceros_Traslados = false;
        public bool _agregadoPorCuentaDeTerceros_Retenciones = false;
        public bool _cerradoPorCuentaDeTerceros_Traslados = false;
        public bool _cerradoPorCuentaDeTerceros_Retenciones = false;

        #endregion Campos Globales Ordenados..

        private DataTable dtbNombreNomina;

        private DataSet _objDataSetPDF;
        private System.Xml.XmlNode cfdi = null;
        private System.Xml.XmlNode nodeEmi = null;
        private System.Xml.XmlNode nodeRec = null;
        private System.Xml.XmlNode nodeComple = null;
        private System.Xml.XmlNode nodeNomina = null;
        private System.Xml.XmlNode nodeNomEmi = null;
        private System.Xml.XmlNode nodeNomRec = null;
        private System.Xml.XmlNode nodeNomPer = null;

        private System.Xml.XmlNodeList nodosNomina = null;

        private XmlDocument MensajesErrorXml = new XmlDocument();

        private XmlNamespaceManager cfdiNS;

        private Dictionary<string, XmlDocument> ListaCatalogos = new Dictionary<string, XmlDocument>();

        private XmlDocument BancoXml = new XmlDocument();
        private XmlDocument CodigoPostalXml = new XmlDocument();
        private XmlDocument EstadoXml = new XmlDocument();
        private XmlDocument OrigenRecursoXml = new XmlDocument();
        private XmlDocument PaisXml = new XmlDocument();
        private XmlDocument PeriodicidadPagoXml = new XmlDocument();
        private XmlDocument RegimenFiscalXml = new XmlDocument();
        private XmlDocument RiesgoPuestoXml = new XmlDocument();
        private XmlDocument TipoContratoXml = new XmlDocument();
        private XmlDocument TipoDeduccionXml = new XmlDocument();
        private XmlDocument TipoHorasXml = new XmlDocument();
        private XmlDocument TipoIncapacidadXml = new XmlDocument();
        private XmlDocument TipoJornadaXml = new XmlDocument();
        private XmlDocument TipoNominaXml = new XmlDocument();
        private XmlDocument TipoOtroPagoXml = new XmlDocument();
        private XmlDocument TipoPercepcionXml = new XmlDocument();
        private XmlDocument TipoRegimenXml = new XmlDocument();

        #region Constructor

        /// <summary>
        /// Registers the Nómina 1.2 XSD with Esquema once per instance; every validarValorAtributo
        /// call below names attributes of that schema by a nomina12: path.
        /// </summary>
        public GeneraCFDI()
        {
            // Agregar Esquemas Complementos Nomina
            Esquema = new XSDAdmin();
            Esquema.AgregarEsquema("http://www.sat.gob.mx/sitio_internet/cfd/nomina/nomina12.xsd", true, null);
        }

        #endregion Constructor

        #region Nómina 1.2

        //Nomina12 --------------------------------------------------------
        private void inicializaNomina12()
        {
            // Receptor is created eagerly because agregarNominaReceptor12 assigns into it without
            // creating it, and the flush always sets SubContratacion on it.
            Nomina = new Nomina();
            Nomina.Receptor = new NominaReceptor();

            // Fresh lists drop the children of the previous nómina, so entries never carry over
            // from one nómina to the next.
            ListaNominaReceptorSubContratacion = new List<NominaReceptorSubContratacion>();

            ListaNominaPercepcionesPercepcion = new List<NominaPercepcionesPercepcion>();

            ListaNominaDeduccionesDeduccion = new List<NominaDeduccionesDeduccion>();

            ListaNominaOtroPago = new List<NominaOtroPago>();

            ListaNominaIncapacidad = new List<NominaIncapacidad>();

            DiccionarioNominaPercepcionesPercepcionHorasExtra = new Dictionary<int, List<NominaPercepcionesPercepcionHorasExtra>>();
        }

        /// <summary>
        /// Agrega el nodo Nomina12 actual y regresa el xml de todos los nodos Nomina12 generados.
        /// </summary>
        public string GenerarXML()
        {
            // Flushes the pending nómina first, so the returned text includes it; a second call
            // with no new nómina adds nothing and returns the same text again.
            agregarNodeNomina12();
            return stringNodes.ToString();
        }

        private void agregarNodeNomina12()
        {
            // Nothing is pending after a flush or before agregarNomina12, so repeated flushes are
            // harmless no-ops.
            if (Nomina == null) return;

            // Attaches each collected HorasExtra list to the percepción at the same index; an
            // index past the end of the list would throw here.
            foreach (var x in DiccionarioNominaPercepcionesPercepcionHorasExtra)
                ListaNominaPercepcionesPercepcion[x.Key].HorasExtra = DiccionarioNominaPercepcionesPercepcionHorasExtra[x.Key].ToArray();

            // SubContratacion is always replaced by the list contents, even when the list is
            // empty.
            Nomina.Receptor.SubContratacion = ListaNominaReceptorSubContratacion.ToArray();

            // Percepcion entries are attached only when the Percepciones element exists and at
            // least one entry was added; entries collected without a Percepciones element are not
            // serialized. The same rule applies to Deducciones below.
            if (Nomina.Percepciones != null && ListaNominaPercepcionesPercepcion.Count > 0)
                Nomina.Percepciones.Percepcion = ListaNominaPercepcionesPercepcion.ToArray();

            if (Nomina.Deducciones != null && ListaNominaDeduccionesDeduccion.Count > 0)
                Nomina.Deducciones.Deduccion = ListaNominaDeduccionesDeduccion.ToArray();

            // OtrosPagos and Incapacidades are always set from their lists, empty or not.
            Nomina.OtrosPagos = ListaNominaOtroPago.ToArray();
            Nomina.Incapacidades = ListaNominaIncapacidad.ToArray();

            // The nomina12 prefix and the XMLSchema-instance prefix are registered so the
            // serialized root uses them instead of generated prefixes.
            XmlSerializer serializer = new XmlSerializer(typeof(Nomina));
            XmlSerializerNamespaces nss = new XmlSerializerNamespaces();
            nss.Add("xsi", "http://www.w3.org/2001/XMLSchema-instance");
            nss.Add("nomina12", "http://www.sat.gob.mx/nomina12");

            XmlDocument Doc = new XmlDocument();
            XPathNavigator nav = Doc.CreateNavigator();
            // Serializing through a navigator writer places the Nomina element directly in Doc.
            // The using block must close before DocumentElement is read, because disposing the
            // writer is what commits the content.
            using (XmlWriter xw = nav.AppendChild())
            {
                serializer.Serialize(xw, Nomina, nss);
            }

            // xsi:schemaLocation is added after serialization as a plain attribute on the root,
            // pairing the nomina12 namespace with its XSD location.
            XmlAttribute schemaLocation = Doc.CreateAttribute("xsi", "schemaLocation", "http://www.w3.org/2001/XMLSchema-instance");

            schemaLocation.Value = "http://www.sat.gob.mx/nomina12 http://www.sat.gob.mx/sitio_internet/cfd/nomina/nomina12.xsd";
            Doc.DocumentElement.Attributes.Append(schemaLocation);

            // AppendLine places each nómina on its own line of the accumulated text.
            stringNodes.AppendLine(Doc.DocumentElement.OuterXml);
            // Clearing the nómina marks it as emitted, so a later flush does not append it a
            // second time.
            Nomina = null;
        }

        /// <summary>
        /// Agrega el nodo Nomina12 actual a los nodos generados.
        /// </summary>
        public void GenerarXMLNode()
        {
            agregarNodeNomina12();
        }

        /// <summary>
        /// agregarNomina12(
        /// "1.2", // Requerido
        /// "Ordinaria", // Requerido
        /// "2017-04-01", // Requerido
        /// "2017-03-16", // Requerido
        /// "2017-03-31", // Requerido
        /// "15", // Requerido
        /// null, // Opcional
        /// null, // Opcional
        /// null // Opcional
        /// );
        /// </summary>
        /// <param name="Version">Fijo "1.2".</param>
        /// <param name="TipoNomina">Catalogo: c_TipoNomina.</param>
        public void agregarNomina12(string Version, string TipoNomina, string FechaPago, string FechaInicialPago, string FechaFinalPago, string NumDiasPagados,
            string TotalPercepciones, string TotalDeducciones, string TotalOtrosPagos)
        {
            // A previous nómina still pending is serialized before the new one starts. This runs
            // before the error check, so it happens even when earlier errors are recorded.
            if (_agregadoNomina12)
            {
                agregarNodeNomina12();
            }

            // Reset happens before the error check, so even a call that returns early leaves a
            // new, empty nómina in place.
            inicializaNomina12();

            if (Esquema.Errores.Mensajes.Count > 0)
                return;

            // All values are checked before any is stored, so a failed check leaves the new nómina
            // with no attributes set.
            Esquema.validarValorAtributo(Version, "nomina12:Nomina[@Version]");
            Esquema.validarValorAtributo(TipoNomina, "nomina12:Nomina[@TipoNomina]");
            Esquema.validarValorAtributo(FechaPago, "nomina12:Nomina[@FechaPago]");
            Esquema.validarValorAtributo(FechaInicialPago, "nomina12:Nomina[@FechaInicialPago]");
            Esquema.validarValorAtributo(FechaFinalPago, "nomina12:Nomina[@FechaFinalPago]");
            Esquema.validarValorAtributo(NumDiasPagados, "nomina12:Nomina[@NumDiasPagados]");
            Esquema.validarValorAtributo(TotalPercepciones, "nomina12:Nomina[@TotalPercepciones]");
            Esquema.validarValorAtributo(TotalDeducciones, "nomina12:Nomina[@TotalDeducciones]");
            Esquema.validarValorAtributo(TotalOtrosPagos, "nomina12:Nomina[@TotalOtrosPagos]");

            if (Esquema.Errores.Mensajes.Count > 0)
                return;

            Nomina.Version = Version;

            // TipoNomina is parsed by member name, ignoring case and with no Item prefix, so
            // "Ordinaria" and "ordinaria" give the same value.
            Nomina.TipoNomina = (c_TipoNomina)Enum.Parse(typeof(c_TipoNomina), TipoNomina, true);
            // Convert.ToDateTime parses with the current culture; an ISO date such as "2017-04-01"
            // becomes that date at midnight.
            Nomina.FechaPago = Convert.ToDateTime(FechaPago);
            Nomina.FechaInicialPago = Convert.ToDateTime(FechaInicialPago);
            Nomina.FechaFinalPago = Convert.ToDateTime(FechaFinalPago);
            // Convert.ToDecimal uses the current culture, so "15" gives 15 and a fractional value
            // needs the culture's decimal separator.
            Nomina.NumDiasPagados = Convert.ToDecimal(NumDiasPagados);

            // An empty total leaves the decimal unset and its Specified flag false, so
            // XmlSerializer omits the attribute; "2347.13" sets the value and the flag to true.
            if (!string.IsNullOrEmpty(TotalPercepciones))
                Nomina.TotalPercepciones = string.IsNullOrEmpty(TotalPercepciones) ? Decimal.Zero : Convert.ToDecimal(TotalPercepciones);
            Nomina.TotalPercepcionesSpecified = !string.IsNullOrEmpty(TotalPercepciones);

            if (!string.IsNullOrEmpty(TotalDeducciones))
                Nomina.TotalDeducciones = string.IsNullOrEmpty(TotalDeducciones) ? Decimal.Zero : Convert.ToDecimal(TotalDeducciones);
            Nomina.TotalDeduccionesSpecified = !string.IsNullOrEmpty(TotalDeducciones);

            if (!string.IsNullOrEmpty(TotalOtrosPagos))
                Nomina.TotalOtrosPagos = string.IsNullOrEmpty(TotalOtrosPagos) ? Decimal.Zero : Convert.ToDecimal(TotalOtrosPagos);
            Nomina.TotalOtrosPagosSpecified = !string.IsNullOrEmpty(TotalOtrosPagos);

            // Marks that a nómina has been started, so the next agregarNomina12 flushes it first.
            _agregadoNomina12 = true;
        }

        /// <summary>
        /// agregarNominaEmisor12(
        /// "AAD990814BP7", // Opcional
        /// "Y5555555555", // Opcional
        /// "ASD0010109F1" // Opcional
        /// );
        /// </summary>
        public void agregarNominaEmisor12(string Curp, string RegistroPatronal, string RfcPatronOrigen)
        {
            if (Esquema.Errores.Mensajes.Count > 0)
                return;

            Esquema.validarValorAtributo(Curp, "nomina12:Nomina/nomina12:Emisor[@Curp]");
            Esquema.validarValorAtributo(RegistroPatronal, "nomina12:Nomina/nomina12:Emisor[@RegistroPatronal]");
            Esquema.validarValorAtributo(RfcPatronOrigen, "nomina12:Nomina/nomina12:Emisor[@RfcPatronOrigen]");

            if (Esquema.Errores.Mensajes.Count > 0)
                return;

            // Each call builds a new Emisor, replacing any previous one together with an
            // EntidadSNCF already attached to it.
            Nomina.Emisor = new NominaEmisor();

            // Empty optional strings stay null, and XmlSerializer writes no attribute for a null
            // string.
            if (!string.IsNullOrEmpty(Curp))
                Nomina.Emisor.Curp = Curp;

            if (!string.IsNullOrEmpty(RegistroPatronal))
                Nomina.Emisor.RegistroPatronal = RegistroPatronal;

            if (!string.IsNullOrEmpty(RfcPatronOrigen))
                Nomina.Emisor.RfcPatronOrigen = RfcPatronOrigen;
        }

        /// <summary>
        /// agregarNominaEmisorEntidadSNCF12
        /// </summary>
        /// <param name="OrigenRecurso">Catálogo: c_OrigenRecurso</param>
        public void agregarNominaEmisorEntidadSNCF12(string OrigenRecurso, string MontoRecursoPropio)
        {
            if (Esquema.Errores.Mensajes.Count > 0)
                return;

            // EntidadSNCF hangs off Emisor, so agregarNominaEmisor12 must come first. The message
            // added here makes every later agregar call return early.
            if (Nomina.Emisor == null)
            {
                Esquema.Errores.Mensajes.Add("Antes de agregar un elemento 'EntidadSNCF' primero debe agregar un elemento 'Nomina.Emisor'.");
            }
            else
            {
                Esquema.validarValorAtributo(OrigenRecurso, "nomina12:Nomina/nomina12:Emisor/nomina12:EntidadSNCF[@OrigenRecurso]");
                Esquema.validarValorAtributo(MontoRecursoPropio, "nomina12:Nomina/nomina12:Emisor/nomina12:EntidadSNCF[@MontoRecursoPropio]");

                if (Esquema.Errores.Mensajes.Count > 0)
                    return;

                Nomina.Emisor.EntidadSNCF = new NominaEmisorEntidadSNCF();
                // OrigenRecurso is parsed by name, ignoring case and with no Item prefix.
                Nomina.Emisor.EntidadSNCF.OrigenRecurso = (c_OrigenRecurso)Enum.Parse(typeof(c_OrigenRecurso), OrigenRecurso, true);

                // MontoRecursoPropio is optional: empty leaves its Specified flag false and the
                // attribute out.
                if (!string.IsNullOrEmpty(MontoRecursoPropio))
                    Nomina.Emisor.EntidadSNCF.MontoRecursoPropio = string.IsNullOrEmpty(MontoRecursoPropio) ? Decimal.Zero : Convert.ToDecimal(MontoRecursoPropio);
                Nomina.Emisor.EntidadSNCF.MontoRecursoPropioSpecified = !string.IsNullOrEmpty(MontoRecursoPropio);
            }
        }

        /// <summary>
        /// Fills the Receptor created by agregarNomina12 with the employee's data. Catalog codes
        /// are mapped to enum members named with an Item prefix, and optional value-type fields get
        /// their Specified flag set only when a value is given.
        /// </summary>
        public void agregarNominaReceptor12(string Curp, string NumSeguridadSocial, string FechaInicioRelLaboral, string Antigüedad, string TipoContrato,
            string Sindicalizado, string TipoJornada, string TipoRegimen, string NumEmpleado, string Departamento, string Puesto, string RiesgoPuesto,
            string PeriodicidadPago, string Banco, string CuentaBancaria, string SalarioBaseCotApor, string SalarioDiarioIntegrado,
            string ClaveEntFed)
        {
            // This runs before the error check and reads Nomina.FechaFinalPago, so agregarNomina12
            // must have started the current nómina. CalcularAntiguedad receives the start date,
            // the final pay date formatted yyyy-MM-dd and the caller's value, and its result
            // replaces Antigüedad before that value is validated.
            Antigüedad = CalcularAntiguedad(FechaInicioRelLaboral, Nomina.FechaFinalPago.ToString("yyyy-MM-dd"), Antigüedad);

            if (Esquema.Errores.Mensajes.Count > 0)
                return;

            // All receptor values are validated before any is assigned.
            Esquema.validarValorAtributo(Curp, "nomina12:Nomina/nomina12:Receptor[@Curp]");
            Esquema.validarValorAtributo(NumSeguridadSocial, "nomina12:Nomina/nomina12:Receptor[@NumSeguridadSocial]");
            Esquema.validarValorAtributo(FechaInicioRelLaboral, "nomina12:Nomina/nomina12:Receptor[@FechaInicioRelLaboral]");
            Esquema.validarValorAtributo(Antigüedad, "nomina12:Nomina/nomina12:Receptor[@Antigüedad]");
            Esquema.validarValorAtributo(TipoContrato, "nomina12:Nomina/nomina12:Receptor[@TipoContrato]");
            Esquema.validarValorAtributo(Sindicalizado, "nomina12:Nomina/nomina12:Receptor[@Sindicalizado]");
            Esquema.validarValorAtributo(TipoJornada, "nomina12:Nomina/nomina12:Receptor[@TipoJornada]");
            Esquema.validarValorAtributo(TipoRegimen, "nomina12:Nomina/nomina12:Receptor[@TipoRegimen]");
            Esquema.validarValorAtributo(NumEmpleado, "nomina12:Nomina/nomina12:Receptor[@NumEmpleado]");
            Esquema.validarValorAtributo(Departamento, "nomina12:Nomina/nomina12:Receptor[@Departamento]");
            Esquema.validarValorAtributo(Puesto, "nomina12:Nomina/nomina12:Receptor[@Puesto]");
            Esquema.validarValorAtributo(RiesgoPuesto, "nomina12:Nomina/nomina12:Receptor[@RiesgoPuesto]");
            Esquema.validarValorAtributo(PeriodicidadPago, "nomina12:Nomina/nomina12:Receptor[@PeriodicidadPago]");
            Esquema.validarValorAtributo(Banco, "nomina12:Nomina/nomina12:Receptor[@Banco]");
            Esquema.validarValorAtributo(SalarioBaseCotApor, "nomina12:Nomina/nomina12:Receptor[@SalarioBaseCotApor]");
            Esquema.validarValorAtributo(SalarioDiarioIntegrado, "nomina12:Nomina/nomina12:Receptor[@SalarioDiarioIntegrado]");
            Esquema.validarValorAtributo(ClaveEntFed, "nomina12:Nomina/nomina12:Receptor[@ClaveEntFed]");

            if (Esquema.Errores.Mensajes.Count > 0)
                return;

            // Curp and NumEmpleado are assigned as given, with no emptiness check.
            Nomina.Receptor.Curp = Curp;

            if (!string.IsNullOrEmpty(NumSeguridadSocial))
                Nomina.Receptor.NumSeguridadSocial = NumSeguridadSocial;

            if (!string.IsNullOrEmpty(FechaInicioRelLaboral))
                Nomina.Receptor.FechaInicioRelLaboral = Convert.ToDateTime(FechaInicioRelLaboral);
            Nomina.Receptor.FechaInicioRelLaboralSpecified = !string.IsNullOrEmpty(FechaInicioRelLaboral);

            if (!string.IsNullOrEmpty(Antigüedad))
                Nomina.Receptor.Antigüedad = Antigüedad;

            // Catalog codes map to enum members with an Item prefix, so TipoContrato "01" is
            // parsed as Item01. TipoContrato, TipoRegimen and PeriodicidadPago are parsed without
            // an emptiness check, so they must carry a code.
            Nomina.Receptor.TipoContrato = (c_TipoContrato)Enum.Parse(typeof(c_TipoContrato), "Item" + TipoContrato, true);

            if (!string.IsNullOrEmpty(Sindicalizado))
            {
                // Sindicalizado is parsed by member name, ignoring case and with no Item prefix,
                // and is written only when a value is given.
                Nomina.Receptor.Sindicalizado = (NominaReceptorSindicalizado)Enum.Parse(typeof(NominaReceptorSindicalizado), Sindicalizado, true);
                Nomina.Receptor.SindicalizadoSpecified = true;
            }

            if (!string.IsNullOrEmpty(TipoJornada))
            {
                Nomina.Receptor.TipoJornada = (c_TipoJornada)Enum.Parse(typeof(c_TipoJornada), "Item" + TipoJornada, true);
                Nomina.Receptor.TipoJornadaSpecified = true;
            }

            Nomina.Receptor.TipoRegimen = (c_TipoRegimen)Enum.Parse(typeof(c_TipoRegimen), "Item" + TipoRegimen, true);
            Nomina.Receptor.NumEmpleado = NumEmpleado;

            if (!string.IsNullOrEmpty(Departamento))
                Nomina.Receptor.Departamento = Departamento;

            if (!string.IsNullOrEmpty(Puesto))
                Nomina.Receptor.Puesto = Puesto;

            if (!string.IsNullOrEmpty(RiesgoPuesto))
            {
                Nomina.Receptor.RiesgoPuesto = (c_RiesgoPuesto)Enum.Parse(typeof(c_RiesgoPuesto), "Item" + RiesgoPuesto, true);
                Nomina.Receptor.RiesgoPuestoSpecified = true;
            }

            Nomina.Receptor.PeriodicidadPago = (c_PeriodicidadPago)Enum.Parse(typeof(c_PeriodicidadPago), "Item" + PeriodicidadPago, true);

            if (!string.IsNullOrEmpty(Banco))
            {
                // Unlike the other catalog parses, Banco is parsed with the case-sensitive
                // overload of Enum.Parse.
                Nomina.Receptor.Banco = (c_Banco)Enum.Parse(typeof(c_Banco), "Item" + Banco);
                Nomina.Receptor.BancoSpecified = true;
            }

            if (!string.IsNullOrEmpty(CuentaBancaria))
                Nomina.Receptor.CuentaBancaria = CuentaBancaria;

            // SalarioBaseCotApor and SalarioDiarioIntegrado follow the optional-decimal rule:
            // empty leaves the Specified flag false and the attribute omitted.
            if (!string.IsNullOrEmpty(SalarioBaseCotApor))
                Nomina.Receptor.SalarioBaseCotApor = string.IsNullOrEmpty(SalarioBaseCotApor) ? Decimal.Zero : Convert.ToDecimal(SalarioBaseCotApor);
            Nomina.Receptor.SalarioBaseCotAporSpecified = !string.IsNullOrEmpty(SalarioBaseCotApor);

            if (!string.IsNullOrEmpty(SalarioDiarioIntegrado))
                Nomina.Receptor.SalarioDiarioIntegrado = string.IsNullOrEmpty(SalarioDiarioIntegrado) ? Decimal.Zero : Convert.ToDecimal(SalarioDiarioIntegrado);
            Nomina.Receptor.SalarioDiarioIntegradoSpecified = !string.IsNullOrEmpty(SalarioDiarioIntegrado);

            Nomina.Receptor.ClaveEntFed = ClaveEntFed;
        }

        /// <summary>
        /// agregarNominaReceptorSubContratacion12(
        /// "STO9701015Q2", // Requerido
        /// "50" // Requerido
        /// );
        /// </summary>
        public void agregarNominaReceptorSubContratacion12(string RfcLabora, string PorcentajeTiempo)
        {
            // Any number of subcontracting entries may be added; they are gathered in the list and
            // attached to Receptor at flush time.
            if (Esquema.Errores.Mensajes.Count > 0)
                return;

            Esquema.validarValorAtributo(RfcLabora, "nomina12:Nomina/nomina12:Receptor/nomina12:SubContratacion[@RfcLabora]");
            Esquema.validarValorAtributo(PorcentajeTiempo, "nomina12:Nomina/nomina12:Receptor/nomina12:SubContratacion[@PorcentajeTiempo]");

            if (Esquema.Errores.Mensajes.Count > 0)
                return;

            // PorcentajeTiempo is converted with the current culture, so "50" becomes 50.
            ListaNominaReceptorSubContratacion.Add(new NominaReceptorSubContratacion() { RfcLabora = RfcLabora, PorcentajeTiempo = Convert.ToDecimal(PorcentajeTiempo), });
        }

        /// <summary>
        /// agregarNominaPercepciones12(
        /// "2347.13", // Requerido
        /// "2547.13", // Requerido
        /// "2347.13", // Requerido
        /// "2347.13", // Requerido
        /// "2347.13" // Requerido
        /// );
        /// </summary>
        public void agregarNominaPercepciones12(string TotalSueldos, string TotalSeparacionIndemnizacion, string TotalJubilacionPensionRetiro, string TotalGravado,
            string TotalExento)
        {
            if (Esquema.Errores.Mensajes.Count > 0)
                return;

            Esquema.validarValorAtributo(TotalSueldos, "nomina12:Nomina/nomina12:Percepciones[@TotalSueldos]");
            Esquema.validarValorAtributo(TotalSeparacionIndemnizacion, "nomina12:Nomina/nomina12:Percepciones[@TotalSeparacionIndemnizacion]");
            Esquema.validarValorAtributo(TotalJubilacionPensionRetiro, "nomina12:Nomina/nomina12:Percepciones[@TotalJubilacionPensionRetiro]");
            Esquema.validarValorAtributo(TotalGravado, "nomina12:Nomina/nomina12:Percepciones[@TotalGravado]");
            Esquema.validarValorAtributo(TotalExento, "nomina12:Nomina/nomina12:Percepciones[@TotalExento]");

            if (Esquema.Errores.Mensajes.Count > 0)
                return;

            // Each call replaces the Percepciones element, but Percepcion entries already
            // collected remain in the list and are attached to the new element at flush time.
            Nomina.Percepciones = new NominaPercepciones();

            // The three optional totals follow the Specified pattern: empty leaves the attribute
            // out.
            if (!string.IsNullOrEmpty(TotalSueldos))
                Nomina.Percepciones.TotalSueldos = string.IsNullOrEmpty(TotalSueldos) ? Decimal.Zero : Convert.ToDecimal(TotalSueldos);
            Nomina.Percepciones.TotalSueldosSpecified = !string.IsNullOrEmpty(TotalSueldos);

            if (!string.IsNullOrEmpty(TotalSeparacionIndemnizacion))
                Nomina.Percepciones.TotalSeparacionIndemnizacion = string.IsNullOrEmpty(TotalSeparacionIndemnizacion) ? Decimal.Zero : Convert.ToDecimal(TotalSeparacionIndemnizacion);
            Nomina.Percepciones.TotalSeparacionIndemnizacionSpecified = !string.IsNullOrEmpty(TotalSeparacionIndemnizacion);

            if (!string.IsNullOrEmpty(TotalJubilacionPensionRetiro))
                Nomina.Percepciones.TotalJubilacionPensionRetiro = string.IsNullOrEmpty(TotalJubilacionPensionRetiro) ? Decimal.Zero : Convert.ToDecimal(TotalJubilacionPensionRetiro);
            Nomina.Percepciones.TotalJubilacionPensionRetiroSpecified = !string.IsNullOrEmpty(TotalJubilacionPensionRetiro);

            // TotalGravado and TotalExento are always converted. Convert.ToDecimal turns a null
            // string into 0 and throws FormatException on an empty one.
            Nomina.Percepciones.TotalGravado = Convert.ToDecimal(TotalGravado);
            Nomina.Percepciones.TotalExento = Convert.ToDecimal(TotalExento);
        }

        /// <summary>
        /// agregarNominaPercepcionesPercepcion12(
        /// "AQ-d8a1e45a943c4b19a2cc93ba0151aa01", // Requerido
        /// "2345", // Requerido
        /// "Sueldo mensual", // Requerido
        /// "18339.62", // Requerido
        /// "1147.99"
        /// );
        /// </summary>
        /// <param name="TipoPercepcion">Catalogo: c_TipoPercepcion</param>
        public void agregarNominaPercepcionesPercepcion12(string TipoPercepcion, string Clave, string Concepto, string ImporteGravado, string ImporteExento)
        {
            if (Esquema.Errores.Mensajes.Count > 0)
                return;

            // Percepciones must exist before any Percepcion is added; otherwise a message is
            // recorded and every later agregar call becomes a no-op.
            if (Nomina.Percepciones == null)
            {
                Esquema.Errores.Mensajes.Add("Antes de agregar un elemento 'Percepcion' primero debe agregar un elemento 'Nomina.Percepciones'.");
            }
            else
            {
                Esquema.validarValorAtributo(TipoPercepcion, "nomina12:Nomina/nomina12:Percepciones/nomina12:Percepcion[@TipoPercepcion]");
                Esquema.validarValorAtributo(Clave, "nomina12:Nomina/nomina12:Percepciones/nomina12:Percepcion[@Clave]");
                Esquema.validarValorAtributo(Concepto, "nomina12:Nomina/nomina12:Percepciones/nomina12:Percepcion[@Concepto]");
                Esquema.validarValorAtributo(ImporteGravado, "nomina12:Nomina/nomina12:Percepciones/nomina12:Percepcion[@ImporteGravado]");
                Esquema.validarValorAtributo(ImporteExento, "nomina12:Nomina/nomina12:Percepciones/nomina12:Percepcion[@ImporteExento]");

                if (Esquema.Errores.Mensajes.Count > 0)
                    return;

                // Entries keep their order of addition; that position is the index the HorasExtra
                // dictionary and AccionesOTitulos rely on. TipoPercepcion "001" is parsed as
                // Item001.
                ListaNominaPercepcionesPercepcion.Add(new NominaPercepcionesPercepcion()
                {
                    TipoPercepcion = (c_TipoPercepcion)Enum.Parse(typeof(c_TipoPercepcion), "Item" + TipoPercepcion, true),
                    Clave = Clave,
                    Concepto = Concepto,
                    ImporteGravado = Convert.ToDecimal(ImporteGravado),
                    ImporteExento = Convert.ToDecimal(ImporteExento),
                });
            }
        }

        /// <summary>
        /// agregarNominaPercepcionesPercepcionAccionesOTitulos12(
        /// "1847.06", // Requerido
        /// "1847.06" // Requerido
        /// );
        /// </summary>
        public void agregarNominaPercepcionesPercepcionAccionesOTitulos12(string ValorMercado, string PrecioAlOtorgarse)
        {
            if (Esquema.Errores.Mensajes.Count > 0)
                return;

            // AccionesOTitulos belongs to a percepción, so at least one Percepcion must have been
            // added first.
            if (ListaNominaPercepcionesPercepcion.Count == 0)
            {
                Esquema.Errores.Mensajes.Add("Para agregar un elemento 'AccionesOTitulos' primero debe agregar un elemento 'NominaPercepcionesPercepcion'.");
            }
            else
            {
                Esquema.validarValorAtributo(ValorMercado, "nomina12:Nomina/nomina12:Percepciones/nomina12:Percepcion/nomina12:AccionesOTitulos[@ValorMercado]");
                Esquema.validarValorAtributo(PrecioAlOtorgarse, "nomina12:Nomina/nomina12:Percepciones/nomina12:Percepcion/nomina12:AccionesOTitulos[@PrecioAlOtorgarse]");

                if (Esquema.Errores.Mensajes.Count > 0)
                    return;

                // Attaches to the most recently added percepción; a second call replaces the
                // earlier AccionesOTitulos on that same entry.
                ListaNominaPercepcionesPercepcion[ListaNominaPercepcionesPercepcion.Count - 1].AccionesOTitulos = new NominaPercepcionesPercepcionAccionesOTitulos()
                {
                    ValorMercado = Convert.ToDecimal(ValorMercado),
                    PrecioAlOtorgarse = Convert.ToDecimal(PrecioAlOtorgarse),
                };
            }
        }
        #endregion Nómina 1.2
    }

    #endregion GeneraCFDI
}
