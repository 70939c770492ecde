/*
 * Turns a stamped CFDI XML string into PDF bytes through a Crystal Reports template.
 * GenerarPdfCadena checks the report path and the XML, then renames complement tags with plain
 * string replacements so that DataSet.ReadXml, which names inferred tables after element local
 * names, gives elements sharing a name (Emisor, Domicilio, Traslado, Mercancia) separate tables.
 * It loads the rewritten text into a DataSet and adds the columns, placeholder tables and derived
 * text fields the report binds to. Then it loads the report file, sizes the logo, binds the
 * DataSet and exports. It reads class state (objInfo, dtbHoteles, _usuarioPayPal) and reports
 * failures through _codigoError 505 and _mensajeError.
 */
namespace CYVEVIK {
	using System;
	using System.Collections.Generic;
	using System.Security;
	using System.IO;
	using System.Text;
	using System.Security.Cryptography;
	using System.Net.NetworkInformation;
	using System.Web;
	using Gma.QrCodeNet.Encoding;
	using System.Security.Cryptography.X509Certificates;
	using System.Security.Cryptography.Xml;
	using System.Drawing;
	using System.Data;
	using CrystalDecisions.CrystalReports.Engine;
	using CrystalDecisions.Shared;

	public partial class GeneraCFDI
	{
		
		#region Generación del PDF
		
		/// <summary>
		/// Builds the PDF for one CFDI in three guarded stages, each with its own try block:
		/// rewrite the XML and prepare the DataSet, load the report file, then bind and export.
		/// LogoTipo is stored in the Comprobante row and also drives the resizing of the Logotipo
		/// object. Vigencia ends up in estatus, Observacion in Observacion, and Telefono and Correo
		/// in the first Emisor row. RutaReporte is the path of the report file. The result is the
		/// exported PDF, or an empty array when a stage fails before export, with the error fields
		/// set.
		/// </summary>
		public byte[] GenerarPdfCadena (string strCadenaXML, byte[] LogoTipo, Boolean Vigencia, String Observacion, String Telefono, String Correo, String RutaReporte)
		{
			// Zero-length array used as the failure result, so callers can test Length alongside
			// _codigoError and _mensajeError.
			byte[] ByteArray = new byte[0];
			// Checked before any parsing, so a missing report file costs no XML work.
			// ReportePDF.Load further down can still fail on a file that exists but cannot be read
			// as a report, and that case has its own error message.
			if (!System.IO.File.Exists (RutaReporte)) {
				_codigoError = 505;
				_mensajeError = "Ocurrió un error al generar el PDF: el archivo reporte no existe";
				return ByteArray;
			}
			// Only null or empty text is rejected here. Whitespace or malformed XML passes this
			// check and fails later inside ReadXml, where the catch turns it into the same 505
			// code with the parser's message appended.
			if ((string.IsNullOrEmpty (strCadenaXML))) {
				_codigoError = 505;
				_mensajeError = "Ocurrió un error al generar el PDF: La cadena de XML está vacía";
				return ByteArray;
			}
			 // DsPDF is filled from the rewritten XML, extended and finally bound to the report.
			 // ReportePDF is declared here but created only after the DataSet stage has fully
			 // succeeded.
			 DataSet DsPDF = new DataSet();
			CrystalDecisions.CrystalReports.Engine.ReportDocument ReportePDF;
			try {
				// The field receives the XML before any of the rewrites below. The local parameter
				// is then modified step by step, so _xmlTimbrado keeps the document as the caller
				// passed it while DsPDF is built from the altered text.
				_xmlTimbrado = strCadenaXML;
				//complemento de nomina
				strCadenaXML = strCadenaXML.Replace ("<nomina12:Emisor", "<nomina12:EmisorN");
				// Matching is by tag prefix, so every nomina12 tag whose name starts with Emisor
				// or Receptor, opening or closing, gets the N suffix. That keeps payroll emitter
				// and receiver data out of the Emisor and Receptor tables of the main document;
				// the code further down relies on the resulting ReceptorN table name.
				strCadenaXML = strCadenaXML.Replace ("</nomina12:Emisor", "</nomina12:EmisorN");
				strCadenaXML = strCadenaXML.Replace ("<nomina12:Receptor", "<nomina12:ReceptorN");
				strCadenaXML = strCadenaXML.Replace ("</nomina12:Receptor", "</nomina12:ReceptorN");
				//Valesdedespensa
				strCadenaXML = strCadenaXML.Replace ("<valesdedespensa:Concepto", "<valesdedespensa:ConceptoVD");
				// ConceptoVD keeps voucher lines out of the Concepto table, which the tax loop and
				// the Concepto_Id numbering iterate over as if it held only invoice lines.
				strCadenaXML = strCadenaXML.Replace ("</valesdedespensa:Concepto", "</valesdedespensa:ConceptoVD");
				//notarios publicos
				if (strCadenaXML.IndexOf ("<notariospublicos:DatosEnajenante CoproSocConyugalE=\"No\">") > -1) {
					// Single-seller case: the DatosEnajenante wrapper tags are dropped and each
					// DatosUnEnajenante tag is renamed into a DatosEnajenante tag carrying the
					// attribute. For a self-closing inner element, <DatosEnajenante
					// CoproSocConyugalE="No"><DatosUnEnajenante Nombre="X"/></DatosEnajenante>
					// becomes <DatosEnajenante CoproSocConyugalE="No" Nombre="X"/>, so the
					// seller's fields land directly in one DatosEnajenante table.
					strCadenaXML = strCadenaXML.Replace ("<notariospublicos:DatosEnajenante CoproSocConyugalE=\"No\">", "");
					strCadenaXML = strCadenaXML.Replace ("</notariospublicos:DatosEnajenante>", "");
					strCadenaXML = strCadenaXML.Replace ("<notariospublicos:DatosUnEnajenante", "<notariospublicos:DatosEnajenante CoproSocConyugalE=\"No\"");
				} else {
					// Co-ownership case: besides the wrapper, the DatosEnajenantesCopSC grouping
					// tags are removed and each DatosEnajenanteCopSC tag becomes a DatosEnajenante
					// tag with the Si attribute. Several co-owners therefore become several
					// DatosEnajenante rows, which are later concatenated into the first row's
					// Nombre.
					if (strCadenaXML.IndexOf ("<notariospublicos:DatosEnajenante CoproSocConyugalE=\"Si\">") > -1) {
						strCadenaXML = strCadenaXML.Replace ("<notariospublicos:DatosEnajenante CoproSocConyugalE=\"Si\">", "");
						strCadenaXML = strCadenaXML.Replace ("</notariospublicos:DatosEnajenante>", "");
						strCadenaXML = strCadenaXML.Replace ("<notariospublicos:DatosEnajenantesCopSC>", "");
						strCadenaXML = strCadenaXML.Replace ("</notariospublicos:DatosEnajenantesCopSC>", "");
						strCadenaXML = strCadenaXML.Replace ("<notariospublicos:DatosEnajenanteCopSC", "<notariospublicos:DatosEnajenante CoproSocConyugalE=\"Si\"");
					}
				}
				// Same flattening for the acquirer. Unlike the seller branch, no grouping element
				// other than DatosAdquiriente itself is stripped; only the DatosAdquirienteCopSC
				// tags are renamed.
				if (strCadenaXML.IndexOf ("<notariospublicos:DatosAdquiriente CoproSocConyugalE=\"No\">")>-1) {
					strCadenaXML = strCadenaXML.Replace ("<notariospublicos:DatosAdquiriente CoproSocConyugalE=\"No\">", "");
					strCadenaXML = strCadenaXML.Replace ("</notariospublicos:DatosAdquiriente>", "");
					strCadenaXML = strCadenaXML.Replace ("<notariospublicos:DatosUnAdquiriente", "<notariospublicos:DatosAdquiriente CoproSocConyugalE=\"No\"");
				} else {
					if (strCadenaXML.IndexOf ("<notariospublicos:DatosAdquiriente CoproSocConyugalE=\"Si\">")>-1) {
						strCadenaXML = strCadenaXML.Replace ("<notariospublicos:DatosAdquiriente CoproSocConyugalE=\"Si\">", "");
						strCadenaXML = strCadenaXML.Replace ("</notariospublicos:DatosAdquiriente>", "");
						strCadenaXML = strCadenaXML.Replace ("<notariospublicos:DatosAdquirienteCopSC", "<notariospublicos:DatosAdquiriente CoproSocConyugalE=\"Si\"");
					}
				}
				//comercio exterior 1.1
				string cadenaNodoCE = "";
				// Comercio exterior 1.1: the Emisor tags become EmisorCE, which keeps them apart
				// from the main Emisor table, and the Domicilio inside that span is then given its
				// own name.
				strCadenaXML = strCadenaXML.Replace ("<cce11:Emisor", "<cce11:EmisorCE");
				strCadenaXML = strCadenaXML.Replace ("</cce11:Emisor", "</cce11:EmisorCE");
				// The closing tag is searched from the opening position, and both must exist
				// before slicing. Without a closing tag, a self-closing EmisorCE has no nested
				// Domicilio, so nothing is renamed.
				int inicioPos = strCadenaXML.IndexOf ("<cce11:EmisorCE");
				if (inicioPos > -1 && strCadenaXML.IndexOf ("</cce11:EmisorCE>", inicioPos) > -1) {
					// 17 is the length of "</cce11:EmisorCE>", so the slice runs from the opening
					// tag through the end of its closing tag.
					int finalPos = strCadenaXML.IndexOf ("</cce11:EmisorCE>", inicioPos) + 17;
					cadenaNodoCE = strCadenaXML.Substring (inicioPos, finalPos - inicioPos);
					// Only the Domicilio tags inside this span become DomicilioEmisorCE. Receiver
					// and recipient addresses get different names below, so the three addresses
					// land in three tables instead of one shared Domicilio table.
					cadenaNodoCE = cadenaNodoCE.Replace ("<cce11:Domicilio", "<cce11:DomicilioEmisorCE");
					// Remove then Insert at the same offset swaps exactly this span. The text
					// outside it is untouched, so Domicilio tags belonging to other parties still
					// carry their original name for the later steps.
					strCadenaXML = strCadenaXML.Remove (inicioPos, finalPos - inicioPos);
					strCadenaXML = strCadenaXML.Insert (inicioPos, cadenaNodoCE);
					cadenaNodoCE = "";
				}
				// Same treatment for the receiver. The prefix match also renames ReceptorN-free
				// tags such as cce11 Receptor with attributes, and its closing tag.
				strCadenaXML = strCadenaXML.Replace ("<cce11:Receptor", "<cce11:ReceptorCE");
				strCadenaXML = strCadenaXML.Replace ("</cce11:Receptor", "</cce11:ReceptorCE");
				inicioPos = strCadenaXML.IndexOf ("<cce11:ReceptorCE");
				if (inicioPos > -1 && strCadenaXML.IndexOf ("</cce11:ReceptorCE>", inicioPos) > -1) {
					// 19 is the length of "</cce11:ReceptorCE>".
					int finalPos = strCadenaXML.IndexOf ("</cce11:ReceptorCE>", inicioPos) + 19;
					cadenaNodoCE = strCadenaXML.Substring (inicioPos, finalPos - inicioPos);
					cadenaNodoCE = cadenaNodoCE.Replace ("<cce11:Domicilio", "<cce11:DomicilioReceptorCE");
					strCadenaXML = strCadenaXML.Remove (inicioPos, finalPos - inicioPos);
					strCadenaXML = strCadenaXML.Insert (inicioPos, cadenaNodoCE);
				}
				strCadenaXML = strCadenaXML.Replace ("<cce11:Destinatario", "<cce11:DestinatarioCE");
				strCadenaXML = strCadenaXML.Replace ("</cce11:Destinatario", "</cce11:DestinatarioCE");
				inicioPos = strCadenaXML.IndexOf ("<cce11:DestinatarioCE");
				// Only the opening tag is tested here. The recipient span is taken up to the first
				// "</cce11:DestinatarioCE>" found after it.
				if (inicioPos > -1) {
					// 23 is the length of "</cce11:DestinatarioCE>".
					int finalPos = strCadenaXML.IndexOf ("</cce11:DestinatarioCE>", inicioPos) + 23;
					cadenaNodoCE = strCadenaXML.Substring (inicioPos, finalPos - inicioPos);
					cadenaNodoCE = cadenaNodoCE.Replace ("<cce11:Domicilio", "<cce11:DomicilioDestinatarioCE");
					strCadenaXML = strCadenaXML.Remove (inicioPos, finalPos - inicioPos);
					strCadenaXML = strCadenaXML.Insert (inicioPos, cadenaNodoCE);
				}
				//Mercancias
				strCadenaXML = strCadenaXML.Replace ("<cce11:Mercancias>", "<cce11:MercanciasCE>");
				strCadenaXML = strCadenaXML.Replace ("<cce11:Mercancia ", "<cce11:MercanciaCE ");
				strCadenaXML = strCadenaXML.Replace ("<cce11:DescripcionesEspecificas", "<cce11:DescripcionesEspecificasCE");
				strCadenaXML = strCadenaXML.Replace ("</cce11:Mercancia>", "</cce11:MercanciaCE>");
				strCadenaXML = strCadenaXML.Replace ("</cce11:Mercancias>", "</cce11:MercanciasCE>");
				//comercio exterior 2.0
				cadenaNodoCE = "";
				// Comercio exterior 2.0 repeats the 1.1 steps with the cce20 prefix. Both versions
				// map to the same CE table names, so the report sees one layout whichever version
				// the document uses.
				strCadenaXML = strCadenaXML.Replace ("<cce20:Emisor", "<cce20:EmisorCE");
				strCadenaXML = strCadenaXML.Replace ("</cce20:Emisor", "</cce20:EmisorCE");
				inicioPos = strCadenaXML.IndexOf ("<cce20:EmisorCE");
				if (inicioPos > -1 && strCadenaXML.IndexOf ("</cce20:EmisorCE>", inicioPos) > -1) {
					// 17 is the length of "</cce20:EmisorCE>", the same as in 1.1 because both
					// prefixes have five characters.
					int finalPos = strCadenaXML.IndexOf ("</cce20:EmisorCE>", inicioPos) + 17;
					cadenaNodoCE = strCadenaXML.Substring (inicioPos, finalPos - inicioPos);
					cadenaNodoCE = cadenaNodoCE.Replace ("<cce20:Domicilio", "<cce20:DomicilioEmisorCE");
					strCadenaXML = strCadenaXML.Remove (inicioPos, finalPos - inicioPos);
					strCadenaXML = strCadenaXML.Insert (inicioPos, cadenaNodoCE);
				}
				strCadenaXML = strCadenaXML.Replace ("<cce20:Receptor", "<cce20:ReceptorCE");
				strCadenaXML = strCadenaXML.Replace ("</cce20:Receptor", "</cce20:ReceptorCE");
				inicioPos = strCadenaXML.IndexOf ("<cce20:ReceptorCE");
				if (inicioPos > -1 && strCadenaXML.IndexOf ("</cce20:ReceptorCE>", inicioPos) > -1) {
					// 19 is the length of "</cce20:ReceptorCE>".
					int finalPos = strCadenaXML.IndexOf ("</cce20:ReceptorCE>", inicioPos) + 19;
					cadenaNodoCE = strCadenaXML.Substring (inicioPos, finalPos - inicioPos);
					cadenaNodoCE = cadenaNodoCE.Replace ("<cce20:Domicilio", "<cce20:DomicilioReceptorCE");
					strCadenaXML = strCadenaXML.Remove (inicioPos, finalPos - inicioPos);
					strCadenaXML = strCadenaXML.Insert (inicioPos, cadenaNodoCE);
				}
				strCadenaXML = strCadenaXML.Replace ("<cce20:Destinatario", "<cce20:DestinatarioCE");
				strCadenaXML = strCadenaXML.Replace ("</cce20:Destinatario", "</cce20:DestinatarioCE");
				inicioPos = strCadenaXML.IndexOf ("<cce20:DestinatarioCE");
				if (inicioPos > -1) {
					// 23 is the length of "</cce20:DestinatarioCE>".
					int finalPos = strCadenaXML.IndexOf ("</cce20:DestinatarioCE>", inicioPos) + 23;
					cadenaNodoCE = strCadenaXML.Substring (inicioPos, finalPos - inicioPos);
					cadenaNodoCE = cadenaNodoCE.Replace ("<cce20:Domicilio", "<cce20:DomicilioDestinatarioCE");
					strCadenaXML = strCadenaXML.Remove (inicioPos, finalPos - inicioPos);
					strCadenaXML = strCadenaXML.Insert (inicioPos, cadenaNodoCE);
				}
				//Mercancias
				strCadenaXML = strCadenaXML.Replace ("<cce20:Mercancias>", "<cce20:MercanciasCE>");
				// Same plural-first, space-terminated renaming as in 1.1, applied to the cce20
				// goods.
				strCadenaXML = strCadenaXML.Replace ("<cce20:Mercancia ", "<cce20:MercanciaCE ");
				strCadenaXML = strCadenaXML.Replace ("<cce20:DescripcionesEspecificas", "<cce20:DescripcionesEspecificasCE");
				strCadenaXML = strCadenaXML.Replace ("</cce20:Mercancia>", "</cce20:MercanciaCE>");
				strCadenaXML = strCadenaXML.Replace ("</cce20:Mercancias>", "</cce20:MercanciasCE>"); 
				//terceros
				strCadenaXML = strCadenaXML.Replace ("<terceros:InformacionFiscalTercero", "<terceros:PCDT_InformacionFiscalTercero");
				int posicionCadena = 0;
				int posicionFinal = 0;
				string cadenaParte = "";
				string cadenaParteReemplazo = "";
				// Each Parte element is scanned on its own so that the customs data nested in it
				// becomes PCDT_Parte_InformacionAduanera. This must run before the blanket rename
				// of InformacionAduanera further down; in the other order the loop would find
				// nothing left to rename, and part-level and line-level customs data would share
				// one table.
				while ((posicionCadena = strCadenaXML.IndexOf ("<terceros:Parte", posicionCadena)) != -1) {
					posicionFinal = strCadenaXML.IndexOf ("</terceros:Parte>", posicionCadena);
					if (posicionFinal!=-1) {
						// 17 is the length of "</terceros:Parte>", so the slice includes the
						// closing tag.
						posicionFinal = posicionFinal + 17;
						cadenaParte = strCadenaXML.Substring(posicionCadena, posicionFinal - posicionCadena);
						cadenaParteReemplazo = cadenaParte.Replace ("<terceros:InformacionAduanera", "<terceros:PCDT_Parte_InformacionAduanera");
						// Replace works on content and changes every identical copy of the slice,
						// not just the one at posicionCadena. Identical parts would receive the
						// same rename anyway, so the outcome is the same.
						strCadenaXML = strCadenaXML.Replace (cadenaParte, cadenaParteReemplazo);
						// The search resumes at the end offset computed before the replacement.
						// The string grew inside this element, so that offset still lies past the
						// element's opening tag and the same Parte cannot be matched again.
						posicionCadena = posicionFinal;
					} else {
						// A Parte without a closing tag (self-closing) is skipped by the 15
						// characters of "<terceros:Parte".
						posicionCadena = posicionCadena + 15;
					}
				}
				// Runs after the Parte loop, so only the customs data outside any Parte is still
				// named InformacionAduanera at this point.
				strCadenaXML = strCadenaXML.Replace ("<terceros:InformacionAduanera", "<terceros:PCDT_InformacionAduanera");
				strCadenaXML = strCadenaXML.Replace ("<terceros:Parte", "<terceros:PCDT_Parte");
				strCadenaXML = strCadenaXML.Replace ("</terceros:Parte", "</terceros:PCDT_Parte");
				strCadenaXML = strCadenaXML.Replace ("<terceros:CuentaPredial", "<terceros:PCDT_CuentaPredial");
				strCadenaXML = strCadenaXML.Replace ("<terceros:Impuestos", "<terceros:PCDT_Impuestos");
				strCadenaXML = strCadenaXML.Replace ("</terceros:Impuestos", "</terceros:PCDT_Impuestos");
				// Plural tags are renamed before singular ones on purpose. "<terceros:Traslado" is
				// a prefix of "<terceros:Traslados"; once the plural has become
				// PCDT_Impuestos_Traslados, the singular replacements at the end can no longer
				// touch it.
				strCadenaXML = strCadenaXML.Replace ("<terceros:Traslados", "<terceros:PCDT_Impuestos_Traslados");
				strCadenaXML = strCadenaXML.Replace ("</terceros:Traslados", "</terceros:PCDT_Impuestos_Traslados");
				strCadenaXML = strCadenaXML.Replace ("<terceros:Retenciones", "<terceros:PCDT_Impuestos_Retenciones");
				strCadenaXML = strCadenaXML.Replace ("</terceros:Retenciones", "</terceros:PCDT_Impuestos_Retenciones");
				strCadenaXML = strCadenaXML.Replace ("<terceros:Traslado", "<terceros:PCDT_Impuesto_Traslado");
				strCadenaXML = strCadenaXML.Replace ("<terceros:Retencion", "<terceros:PCDT_Impuesto_Retencion");
				//carta porte20
				strCadenaXML = strCadenaXML.Replace ("<cartaporte20:Ubicaciones", "<cartaporte20:UbicacionesCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte20:Ubicaciones", "</cartaporte20:UbicacionesCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte20:Ubicacion ", "<cartaporte20:UbicacionCPTE ");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte20:Ubicacion>", "</cartaporte20:UbicacionCPTE>");
				int posicion = 0;
				int posicionIni = 0;
				string cadenaTemp = "";
				string cadenaReemplazo = "";
				// Every UbicacionCPTE span gets its Domicilio renamed to DomicilioUbicacionCPTE,
				// so location addresses stay apart from the addresses of the transport figures
				// handled below.
				while ((posicionIni = strCadenaXML.IndexOf ("<cartaporte20:UbicacionCPTE", posicionIni)) != -1) {
					posicion = strCadenaXML.IndexOf ("</cartaporte20:UbicacionCPTE>", posicionIni);
					if (posicion != -1) {
						// 29 is the length of "</cartaporte20:UbicacionCPTE>".
						posicion = posicion + 29;
						cadenaTemp = strCadenaXML.Substring (posicionIni, posicion - posicionIni);
						cadenaReemplazo=cadenaTemp.Replace ("<cartaporte20:Domicilio", "<cartaporte20:DomicilioUbicacionCPTE");
						strCadenaXML=strCadenaXML.Replace (cadenaTemp, cadenaReemplazo);
						posicionIni = posicion;
					} else {
						// A location without a closing tag is skipped, and the search moves on.
						posicionIni = posicionIni + 29;
					}
				}
				// Mercancias is renamed before Mercancia, and the singular patterns end in a space
				// or ">" so they never match the plural. Pedimentos, guides, quantities, details,
				// vehicle, insurance and trailers all get CPTE names so they form their own
				// tables.
				strCadenaXML = strCadenaXML.Replace ("<cartaporte20:Mercancias", "<cartaporte20:MercanciasCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte20:Mercancias", "</cartaporte20:MercanciasCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte20:Mercancia ", "<cartaporte20:MercanciaCPTE ");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte20:Mercancia>", "</cartaporte20:MercanciaCPTE>");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte20:Pedimentos", "<cartaporte20:PedimentosCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte20:Pedimentos", "</cartaporte20:PedimentosCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte20:GuiasIdentificacion", "<cartaporte20:GuiasIdentificacionCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte20:GuiasIdentificacion", "</cartaporte20:GuiasIdentificacionCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte20:CantidadTransporta", "<cartaporte20:CantidadTransportaCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte20:CantidadTransporta", "</cartaporte20:CantidadTransportaCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte20:DetalleMercancia", "<cartaporte20:DetalleMercanciaCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte20:DetalleMercancia", "</cartaporte20:DetalleMercanciaCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte20:Autotransporte", "<cartaporte20:AutotransporteCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte20:Autotransporte", "</cartaporte20:AutotransporteCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte20:IdentificacionVehicular", "<cartaporte20:IdentificacionVehicularCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte20:IdentificacionVehicular", "</cartaporte20:IdentificacionVehicularCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte20:Seguros", "<cartaporte20:SegurosCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte20:Seguros", "</cartaporte20:SegurosCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte20:Remolques", "<cartaporte20:RemolquesCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte20:Remolques", "</cartaporte20:RemolquesCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte20:Remolque ", "<cartaporte20:RemolqueCPTE ");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte20:Remolque>", "</cartaporte20:RemolqueCPTE>");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte20:TransporteMaritimo", "<cartaporte20:TransporteMaritimoCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte20:TransporteMaritimo", "</cartaporte20:TransporteMaritimoCPTE");
				posicion = 0;
				posicionIni = 0;
				cadenaTemp = "";
				cadenaReemplazo = "";
				// Only the first TransporteMaritimoCPTE span is handled. Its Contenedor tags
				// become ContenedorTransporteMaritimoCPTE so they do not share a table with
				// railway containers.
				posicionIni=strCadenaXML.IndexOf ("<cartaporte20:TransporteMaritimoCPTE");
				if (posicionIni != -1) {
					posicion = strCadenaXML.IndexOf ("</cartaporte20:TransporteMaritimoCPTE>");
					if (posicion != -1) {
						// 38 is the length of "</cartaporte20:TransporteMaritimoCPTE>".
						posicion = posicion + 38;
						cadenaTemp = strCadenaXML.Substring (posicionIni, posicion - posicionIni);
						cadenaReemplazo=cadenaTemp.Replace ("<cartaporte20:Contenedor", "<cartaporte20:ContenedorTransporteMaritimoCPTE");
						strCadenaXML=strCadenaXML.Replace (cadenaTemp, cadenaReemplazo);
					} 
				}
				strCadenaXML = strCadenaXML.Replace ("<cartaporte20:TransporteAereo", "<cartaporte20:TransporteAereoCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte20:TransporteAereo", "</cartaporte20:TransporteAereoCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte20:TransporteFerroviario", "<cartaporte20:TransporteFerroviarioCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte20:TransporteFerroviario", "</cartaporte20:TransporteFerroviarioCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte20:DerechosDePaso", "<cartaporte20:DerechosDePasoCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte20:DerechosDePaso", "</cartaporte20:DerechosDePasoCPTE");
				// The prefix match renames every cartaporte20 tag whose name starts with Carro,
				// opening or closing.
				strCadenaXML = strCadenaXML.Replace ("<cartaporte20:Carro", "<cartaporte20:CarroCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte20:Carro", "</cartaporte20:CarroCPTE");
				posicion = 0;
				posicionIni = 0;
				cadenaTemp = "";
				cadenaReemplazo = "";
				// Same containment step for railway transport. Its containers become
				// ContenedorTransporteFerroviarioCPTE.
				posicionIni=strCadenaXML.IndexOf ("<cartaporte20:TransporteFerroviarioCPTE");
				if (posicionIni != -1) {
					posicion = strCadenaXML.IndexOf ("</cartaporte20:TransporteFerroviarioCPTE>");
					if (posicion!=-1) {
						// 41 is the length of "</cartaporte20:TransporteFerroviarioCPTE>".
						posicion = posicion + 41;
						cadenaTemp = strCadenaXML.Substring (posicionIni, posicion - posicionIni);
						cadenaReemplazo=cadenaTemp.Replace ("<cartaporte20:Contenedor", "<cartaporte20:ContenedorTransporteFerroviarioCPTE");
						strCadenaXML=strCadenaXML.Replace (cadenaTemp, cadenaReemplazo);
					}
				}
				strCadenaXML = strCadenaXML.Replace ("<cartaporte20:FiguraTransporte", "<cartaporte20:FiguraTransporteCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte20:FiguraTransporte", "</cartaporte20:FiguraTransporteCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte20:TiposFigura", "<cartaporte20:TiposFiguraCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte20:TiposFigura", "</cartaporte20:TiposFiguraCPTE");
				posicion = 0;
				posicionIni = 0;
				cadenaTemp = "";
				cadenaReemplazo = "";
				// The FiguraTransporte span is copied to cadenaTemp and scanned one TiposFigura at
				// a time. Each figure's Domicilio becomes DomicilioTiposFiguraCPTE. Replacements
				// go to strCadenaXML by content, never to cadenaTemp, so the offsets inside
				// cadenaTemp stay valid for the whole loop.
				posicionIni=strCadenaXML.IndexOf ("<cartaporte20:FiguraTransporteCPTE");
				if (posicionIni != -1) {
					posicion = strCadenaXML.IndexOf ("</cartaporte20:FiguraTransporteCPTE>");
					if (posicion!=-1) {
						// 36 is the length of "</cartaporte20:FiguraTransporteCPTE>".
						posicion = posicion + 36;
						cadenaTemp = strCadenaXML.Substring (posicionIni, posicion - posicionIni);
						posicionIni = 0;
						posicion = 0;
						while ((posicionIni = cadenaTemp.IndexOf ("<cartaporte20:TiposFiguraCPTE", posicionIni)) != -1) {
							posicion = cadenaTemp.IndexOf ("</cartaporte20:TiposFiguraCPTE>", posicionIni);
							if (posicion != -1) {
								// 31 is the length of "</cartaporte20:TiposFiguraCPTE>"; a figure
								// without a closing tag is skipped by the same amount.
								posicion = posicion + 31;
								string cadenaTemp2 = cadenaTemp.Substring (posicionIni, posicion - posicionIni);
								string cadenaReemplazo2=cadenaTemp2.Replace ("<cartaporte20:Domicilio", "<cartaporte20:DomicilioTiposFiguraCPTE");
								strCadenaXML=strCadenaXML.Replace (cadenaTemp2, cadenaReemplazo2);
								posicionIni = posicion;
							} else {
								posicionIni = posicionIni + 31;
							}
						}
					}
				}
				//carta porte30
				strCadenaXML = strCadenaXML.Replace ("<cartaporte30:Ubicaciones", "<cartaporte30:UbicacionesCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte30:Ubicaciones", "</cartaporte30:UbicacionesCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte30:Ubicacion ", "<cartaporte30:UbicacionCPTE ");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte30:Ubicacion>", "</cartaporte30:UbicacionCPTE>");
				// Within the CartaPorte span, NumPedimento attributes become Pedimento. That gives
				// PedimentosCPTE rows the Pedimento column the report and the mercancia text
				// builder read.
				inicioPos = strCadenaXML.IndexOf ("<cartaporte30:CartaPorte");
				if (inicioPos != -1) {
					int finalPos = strCadenaXML.IndexOf ("</cartaporte30:CartaPorte>");
					if (finalPos != -1) {
						// 26 is the length of "</cartaporte30:CartaPorte>".
						finalPos = finalPos + 26;
						string cadenaCartaPorte = strCadenaXML.Substring (inicioPos, finalPos - inicioPos);
						string cadenaReemplazoCartaPorte = cadenaCartaPorte.Replace ("NumPedimento=\"", "Pedimento=\"");
						strCadenaXML = strCadenaXML.Replace (cadenaCartaPorte, cadenaReemplazoCartaPorte);
					} 
				}
				posicion = 0;
				posicionIni = 0;
				cadenaTemp = "";
				cadenaReemplazo = "";
				while ((posicionIni = strCadenaXML.IndexOf ("<cartaporte30:UbicacionCPTE", posicionIni)) != -1) {
					posicion = strCadenaXML.IndexOf ("</cartaporte30:UbicacionCPTE>", posicionIni);
					if (posicion != -1) {
						posicion = posicion + 29;
						cadenaTemp = strCadenaXML.Substring (posicionIni, posicion - posicionIni);
						cadenaReemplazo=cadenaTemp.Replace ("<cartaporte30:Domicilio", "<cartaporte30:DomicilioUbicacionCPTE");
						strCadenaXML=strCadenaXML.Replace (cadenaTemp, cadenaReemplazo);
						posicionIni = posicion;
					} else {
						posicionIni = posicionIni + 29;
					}
				}
				strCadenaXML = strCadenaXML.Replace ("<cartaporte30:Mercancias", "<cartaporte30:MercanciasCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte30:Mercancias", "</cartaporte30:MercanciasCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte30:Mercancia ", "<cartaporte30:MercanciaCPTE ");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte30:Mercancia>", "</cartaporte30:MercanciaCPTE>");
				// DocumentacionAduanera is mapped onto the PedimentosCPTE name, so 3.0 customs
				// documents fill the same table as 2.0 Pedimentos.
				strCadenaXML = strCadenaXML.Replace ("<cartaporte30:DocumentacionAduanera", "<cartaporte30:PedimentosCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte30:DocumentacionAduanera", "</cartaporte30:PedimentosCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte30:GuiasIdentificacion", "<cartaporte30:GuiasIdentificacionCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte30:GuiasIdentificacion", "</cartaporte30:GuiasIdentificacionCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte30:CantidadTransporta", "<cartaporte30:CantidadTransportaCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte30:CantidadTransporta", "</cartaporte30:CantidadTransportaCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte30:DetalleMercancia", "<cartaporte30:DetalleMercanciaCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte30:DetalleMercancia", "</cartaporte30:DetalleMercanciaCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte30:Autotransporte", "<cartaporte30:AutotransporteCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte30:Autotransporte", "</cartaporte30:AutotransporteCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte30:IdentificacionVehicular", "<cartaporte30:IdentificacionVehicularCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte30:IdentificacionVehicular", "</cartaporte30:IdentificacionVehicularCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte30:Seguros", "<cartaporte30:SegurosCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte30:Seguros", "</cartaporte30:SegurosCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte30:Remolques", "<cartaporte30:RemolquesCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte30:Remolques", "</cartaporte30:RemolquesCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte30:Remolque ", "<cartaporte30:RemolqueCPTE ");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte30:Remolque>", "</cartaporte30:RemolqueCPTE>");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte30:TransporteMaritimo", "<cartaporte30:TransporteMaritimoCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte30:TransporteMaritimo", "</cartaporte30:TransporteMaritimoCPTE");
				posicion = 0;
				posicionIni = 0;
				cadenaTemp = "";
				cadenaReemplazo = "";
				posicionIni=strCadenaXML.IndexOf ("<cartaporte30:TransporteMaritimoCPTE");
				if (posicionIni != -1) {
					posicion = strCadenaXML.IndexOf ("</cartaporte30:TransporteMaritimoCPTE>");
					if (posicion != -1) {
						posicion = posicion + 38;
						cadenaTemp = strCadenaXML.Substring (posicionIni, posicion - posicionIni);
						cadenaReemplazo=cadenaTemp.Replace ("<cartaporte30:Contenedor", "<cartaporte30:ContenedorTransporteMaritimoCPTE");
						strCadenaXML=strCadenaXML.Replace (cadenaTemp, cadenaReemplazo);
					}
				}
				strCadenaXML = strCadenaXML.Replace ("<cartaporte30:TransporteAereo", "<cartaporte30:TransporteAereoCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte30:TransporteAereo", "</cartaporte30:TransporteAereoCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte30:TransporteFerroviario", "<cartaporte30:TransporteFerroviarioCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte30:TransporteFerroviario", "</cartaporte30:TransporteFerroviarioCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte30:DerechosDePaso", "<cartaporte30:DerechosDePasoCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte30:DerechosDePaso", "</cartaporte30:DerechosDePasoCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte30:Carro", "<cartaporte30:CarroCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte30:Carro", "</cartaporte30:CarroCPTE");
				posicion = 0;
				posicionIni = 0;
				cadenaTemp = "";
				cadenaReemplazo = "";
				posicionIni=strCadenaXML.IndexOf ("<cartaporte30:TransporteFerroviarioCPTE");
				if (posicionIni != -1) {
					posicion = strCadenaXML.IndexOf ("</cartaporte30:TransporteFerroviarioCPTE>");
					if (posicion!=-1) {
						posicion = posicion + 41;
						cadenaTemp = strCadenaXML.Substring (posicionIni, posicion - posicionIni);
						cadenaReemplazo=cadenaTemp.Replace ("<cartaporte30:Contenedor", "<cartaporte30:ContenedorTransporteFerroviarioCPTE");
						strCadenaXML=strCadenaXML.Replace (cadenaTemp, cadenaReemplazo);
					}
				}
				strCadenaXML = strCadenaXML.Replace ("<cartaporte30:FiguraTransporte", "<cartaporte30:FiguraTransporteCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte30:FiguraTransporte", "</cartaporte30:FiguraTransporteCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte30:TiposFigura", "<cartaporte30:TiposFiguraCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte30:TiposFigura", "</cartaporte30:TiposFiguraCPTE");
				posicion = 0;
				posicionIni = 0;
				cadenaTemp = "";
				cadenaReemplazo = "";
				posicionIni=strCadenaXML.IndexOf ("<cartaporte30:FiguraTransporteCPTE");
				if (posicionIni != -1) {
					posicion = strCadenaXML.IndexOf ("</cartaporte30:FiguraTransporteCPTE>");
					if (posicion!=-1) {
						posicion = posicion + 36;
						cadenaTemp = strCadenaXML.Substring (posicionIni, posicion - posicionIni);
						posicionIni = 0;
						posicion = 0;
						while ((posicionIni = cadenaTemp.IndexOf ("<cartaporte30:TiposFiguraCPTE", posicionIni)) != -1) {
							posicion = cadenaTemp.IndexOf ("</cartaporte30:TiposFiguraCPTE>", posicionIni);
							if (posicion != -1) {
								posicion = posicion + 31;
								string cadenaTemp2 = cadenaTemp.Substring (posicionIni, posicion - posicionIni);
								string cadenaReemplazo2=cadenaTemp2.Replace ("<cartaporte30:Domicilio", "<cartaporte30:DomicilioTiposFiguraCPTE");
								strCadenaXML=strCadenaXML.Replace (cadenaTemp2, cadenaReemplazo2);
								posicionIni = posicion;
							} else {
								posicionIni = posicionIni + 31;
							}
						}
					}
				}
				//carta porte31
				strCadenaXML = strCadenaXML.Replace ("<cartaporte31:Ubicaciones", "<cartaporte31:UbicacionesCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte31:Ubicaciones", "</cartaporte31:UbicacionesCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte31:Ubicacion ", "<cartaporte31:UbicacionCPTE ");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte31:Ubicacion>", "</cartaporte31:UbicacionCPTE>");
				inicioPos = strCadenaXML.IndexOf ("<cartaporte31:CartaPorte");
				if (inicioPos != -1) {
					int finalPos = strCadenaXML.IndexOf ("</cartaporte31:CartaPorte>");
					if (finalPos != -1) {
						// 26 is the length of "</cartaporte31:CartaPorte>".
						finalPos = finalPos + 26;
						string cadenaCartaPorte = strCadenaXML.Substring (inicioPos, finalPos - inicioPos);
						string cadenaReemplazoCartaPorte = cadenaCartaPorte.Replace ("NumPedimento=\"", "Pedimento=\"");
						strCadenaXML = strCadenaXML.Replace (cadenaCartaPorte, cadenaReemplazoCartaPorte);
					} 
				}
				posicion = 0;
				posicionIni = 0;
				cadenaTemp = "";
				cadenaReemplazo = "";
				while ((posicionIni = strCadenaXML.IndexOf ("<cartaporte31:UbicacionCPTE", posicionIni)) != -1) {
					posicion = strCadenaXML.IndexOf ("</cartaporte31:UbicacionCPTE>", posicionIni);
					if (posicion != -1) {
						posicion = posicion + 29;
						cadenaTemp = strCadenaXML.Substring (posicionIni, posicion - posicionIni);
						cadenaReemplazo=cadenaTemp.Replace ("<cartaporte31:Domicilio", "<cartaporte31:DomicilioUbicacionCPTE");
						strCadenaXML=strCadenaXML.Replace (cadenaTemp, cadenaReemplazo);
						posicionIni = posicion;
					} else {
						posicionIni = posicionIni + 29;
					}
				}
				strCadenaXML = strCadenaXML.Replace ("<cartaporte31:Mercancias", "<cartaporte31:MercanciasCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte31:Mercancias", "</cartaporte31:MercanciasCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte31:Mercancia ", "<cartaporte31:MercanciaCPTE ");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte31:Mercancia>", "</cartaporte31:MercanciaCPTE>");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte31:DocumentacionAduanera", "<cartaporte31:PedimentosCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte31:DocumentacionAduanera", "</cartaporte31:PedimentosCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte31:GuiasIdentificacion", "<cartaporte31:GuiasIdentificacionCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte31:GuiasIdentificacion", "</cartaporte31:GuiasIdentificacionCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte31:CantidadTransporta", "<cartaporte31:CantidadTransportaCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte31:CantidadTransporta", "</cartaporte31:CantidadTransportaCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte31:DetalleMercancia", "<cartaporte31:DetalleMercanciaCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte31:DetalleMercancia", "</cartaporte31:DetalleMercanciaCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte31:Autotransporte", "<cartaporte31:AutotransporteCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte31:Autotransporte", "</cartaporte31:AutotransporteCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte31:IdentificacionVehicular", "<cartaporte31:IdentificacionVehicularCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte31:IdentificacionVehicular", "</cartaporte31:IdentificacionVehicularCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte31:Seguros", "<cartaporte31:SegurosCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte31:Seguros", "</cartaporte31:SegurosCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte31:Remolques", "<cartaporte31:RemolquesCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte31:Remolques", "</cartaporte31:RemolquesCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte31:Remolque ", "<cartaporte31:RemolqueCPTE ");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte31:Remolque>", "</cartaporte31:RemolqueCPTE>");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte31:TransporteMaritimo", "<cartaporte31:TransporteMaritimoCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte31:TransporteMaritimo", "</cartaporte31:TransporteMaritimoCPTE");
				posicion = 0;
				posicionIni = 0;
				cadenaTemp = "";
				cadenaReemplazo = "";
				posicionIni=strCadenaXML.IndexOf ("<cartaporte31:TransporteMaritimoCPTE");
				if (posicionIni != -1) {
					posicion = strCadenaXML.IndexOf ("</cartaporte31:TransporteMaritimoCPTE>");
					if (posicion != -1) {
						posicion = posicion + 38;
						cadenaTemp = strCadenaXML.Substring (posicionIni, posicion - posicionIni);
						cadenaReemplazo=cadenaTemp.Replace ("<cartaporte31:Contenedor", "<cartaporte31:ContenedorTransporteMaritimoCPTE");
						strCadenaXML=strCadenaXML.Replace (cadenaTemp, cadenaReemplazo);
					}
				}
				strCadenaXML = strCadenaXML.Replace ("<cartaporte31:TransporteAereo", "<cartaporte31:TransporteAereoCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte31:TransporteAereo", "</cartaporte31:TransporteAereoCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte31:TransporteFerroviario", "<cartaporte31:TransporteFerroviarioCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte31:TransporteFerroviario", "</cartaporte31:TransporteFerroviarioCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte31:DerechosDePaso", "<cartaporte31:DerechosDePasoCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte31:DerechosDePaso", "</cartaporte31:DerechosDePasoCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte31:Carro", "<cartaporte31:CarroCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte31:Carro", "</cartaporte31:CarroCPTE");
				posicion = 0;
				posicionIni = 0;
				cadenaTemp = "";
				cadenaReemplazo = "";
				posicionIni=strCadenaXML.IndexOf ("<cartaporte31:TransporteFerroviarioCPTE");
				if (posicionIni != -1) {
					posicion = strCadenaXML.IndexOf ("</cartaporte31:TransporteFerroviarioCPTE>");
					if (posicion!=-1) {
						posicion = posicion + 41;
						cadenaTemp = strCadenaXML.Substring (posicionIni, posicion - posicionIni);
						cadenaReemplazo=cadenaTemp.Replace ("<cartaporte31:Contenedor", "<cartaporte31:ContenedorTransporteFerroviarioCPTE");
						strCadenaXML=strCadenaXML.Replace (cadenaTemp, cadenaReemplazo);
					}
				}
				strCadenaXML = strCadenaXML.Replace ("<cartaporte31:FiguraTransporte", "<cartaporte31:FiguraTransporteCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte31:FiguraTransporte", "</cartaporte31:FiguraTransporteCPTE");
				strCadenaXML = strCadenaXML.Replace ("<cartaporte31:TiposFigura", "<cartaporte31:TiposFiguraCPTE");
				strCadenaXML = strCadenaXML.Replace ("</cartaporte31:TiposFigura", "</cartaporte31:TiposFiguraCPTE");
				posicion = 0;
				posicionIni = 0;
				cadenaTemp = "";
				cadenaReemplazo = "";
				posicionIni=strCadenaXML.IndexOf ("<cartaporte31:FiguraTransporteCPTE");
				if (posicionIni != -1) {
					posicion = strCadenaXML.IndexOf ("</cartaporte31:FiguraTransporteCPTE>");
					if (posicion!=-1) {
						posicion = posicion + 36;
						cadenaTemp = strCadenaXML.Substring (posicionIni, posicion - posicionIni);
						posicionIni = 0;
						posicion = 0;
						while ((posicionIni = cadenaTemp.IndexOf ("<cartaporte31:TiposFiguraCPTE", posicionIni)) != -1) {
							posicion = cadenaTemp.IndexOf ("</cartaporte31:TiposFiguraCPTE>", posicionIni);
							if (posicion != -1) {
								posicion = posicion + 31;
								string cadenaTemp2 = cadenaTemp.Substring (posicionIni, posicion - posicionIni);
								string cadenaReemplazo2=cadenaTemp2.Replace ("<cartaporte31:Domicilio", "<cartaporte31:DomicilioTiposFiguraCPTE");
								strCadenaXML=strCadenaXML.Replace (cadenaTemp2, cadenaReemplazo2);
								posicionIni = posicion;
							} else {
								posicionIni = posicionIni + 31;
							}
						}
					}
				}
				//resolver impuestos en conceptos
				int posIniNodo=0, posFinNodo=0;
				String cadenaNodo, cadenaAuxiliar;
				// The version test is a plain substring search, so any element in the document
				// carrying Version="4.0" or Version="3.3" enables it. Inside the Conceptos span,
				// line-level tax tags get a Concepto suffix; the document-level Impuestos,
				// Traslado and Retencion tables then hold only the global taxes, which the code
				// and report read separately.
				if (strCadenaXML.Contains("Version=\"4.0\"") || strCadenaXML.Contains("Version=\"3.3\"")) {
					posIniNodo = strCadenaXML.IndexOf ("<cfdi:Conceptos>");
					// 17 is the length of "</cfdi:Conceptos>". If Conceptos is missing, the start
					// is -1 and Substring throws; the catch reports error 505.
					posFinNodo = strCadenaXML.IndexOf ("</cfdi:Conceptos>")+17;
					cadenaNodo = strCadenaXML.Substring (posIniNodo, posFinNodo-posIniNodo);
					cadenaAuxiliar = cadenaNodo.Replace ("<cfdi:Traslados>", "<cfdi:TrasladosConcepto>");
					cadenaAuxiliar = cadenaAuxiliar.Replace ("</cfdi:Traslados>", "</cfdi:TrasladosConcepto>");
					// The trailing space keeps "<cfdi:Traslado " from matching the plural
					// Traslados tags.
					cadenaAuxiliar = cadenaAuxiliar.Replace ("<cfdi:Traslado ", "<cfdi:TrasladoConcepto ");
					cadenaAuxiliar = cadenaAuxiliar.Replace ("</cfdi:Traslado>", "</cfdi:TrasladoConcepto>");
					cadenaAuxiliar = cadenaAuxiliar.Replace ("<cfdi:Retenciones>", "<cfdi:RetencionesConcepto>");
					cadenaAuxiliar = cadenaAuxiliar.Replace ("</cfdi:Retenciones>", "</cfdi:RetencionesConcepto>");
					cadenaAuxiliar = cadenaAuxiliar.Replace ("<cfdi:Retencion ", "<cfdi:RetencionConcepto ");
					cadenaAuxiliar = cadenaAuxiliar.Replace ("</cfdi:Retencion>", "</cfdi:RetencionConcepto>");
					cadenaAuxiliar = cadenaAuxiliar.Replace ("<cfdi:Impuestos>", "<cfdi:ImpuestosConcepto>");
					cadenaAuxiliar = cadenaAuxiliar.Replace ("</cfdi:Impuestos>", "</cfdi:ImpuestosConcepto>");
					// The rewritten span is written back by content match. After this, the XML is
					// read with ReadXml into DsPDF from its UTF-8 bytes.
					strCadenaXML = strCadenaXML.Replace (cadenaNodo, cadenaAuxiliar);
				}
				//fix para leer el XML, ya que los espacios nombre estan mal según el esquema (no encuentran la equivalencia con la herencia).
				strCadenaXML = strCadenaXML.Replace ("EquivalenciaDR=", "TipoCambioDR=");
				//leer del string el xml
				DsPDF.ReadXml (new System.IO.MemoryStream (System.Text.Encoding.UTF8.GetBytes (strCadenaXML)));
				//Obtenemos el objeto raiz que es el Comprobante del xml
				DsPDF.Tables["Comprobante"].Columns.Add("Logo", Type.GetType("System.Byte[]"));
				// Byte-array columns hold images for the report. This block and the ones after it
				// index Comprobante row 0 directly, so a document that ReadXml did not turn into a
				// one-row Comprobante table throws here, and the catch reports 505.
				DsPDF.Tables["Comprobante"].Columns.Add("QrCode", Type.GetType("System.Byte[]"));
				// The carta porte table gets its own image column for a second code, filled at the
				// end only when a carta porte table exists.
				if (DsPDF.Tables.Contains ("CartaPorte")) {
					DsPDF.Tables["CartaPorte"].Columns.Add("QrCode", Type.GetType("System.Byte[]"));
				}
				// Columns with no counterpart in the XML, filled from parameters, objInfo or the
				// payment link further down.
				DsPDF.Tables["Comprobante"].Columns.Add("DineroLetra", Type.GetType("System.String"));
				DsPDF.Tables["Comprobante"].Columns.Add("estatus", Type.GetType("System.Boolean"));
				DsPDF.Tables["Comprobante"].Columns.Add("publicidad", Type.GetType("System.Boolean"));
				DsPDF.Tables["Comprobante"].Columns.Add("Observacion", Type.GetType("System.String"));
				DsPDF.Tables["Comprobante"].Columns.Add("Hipervinculo", Type.GetType("System.String"));
				DsPDF.Tables["Comprobante"].Columns.Add("NoProveedor", Type.GetType("System.String"));
				DsPDF.Tables["Comprobante"].Columns.Add("OrdenCompra", Type.GetType("System.String"));
				DsPDF.Tables["Comprobante"].Columns.Add("Pagare", Type.GetType("System.String"));
				// objInfo is optional. When it is null, these three columns stay empty.
				if(objInfo!=null){
					DsPDF.Tables["Comprobante"].Rows[0]["NoProveedor"]=objInfo.NoProveedor;
					DsPDF.Tables["Comprobante"].Rows[0]["OrdenCompra"]=objInfo.OrdenCompra;
					DsPDF.Tables["Comprobante"].Rows[0]["Pagare"]=objInfo.Pagare;
				}
				// A copy is added because a DataTable can belong to only one DataSet, and
				// dtbHoteles may already be owned elsewhere.
				if(dtbHoteles!=null) DsPDF.Tables.Add(dtbHoteles.Copy());
				// estatus starts as true and is overwritten with Vigencia near the end. publicidad
				// is always false.
				DsPDF.Tables["Comprobante"].Rows[0]["estatus"]=true;
				DsPDF.Tables["Comprobante"].Rows[0]["publicidad"]=false;
				// A Descuento column of 0 is created when the document has none, so report
				// formulas find a number.
				if (DsPDF.Tables["Comprobante"].Columns.Contains("Descuento")==false) {
					DsPDF.Tables["Comprobante"].Columns.Add("Descuento", Type.GetType("System.Double"));
					DsPDF.Tables["Comprobante"].Rows[0]["Descuento"]=0;
				}
				if (DsPDF.Tables["Comprobante"].Columns.Contains("Moneda")==false) {
					DsPDF.Tables["Comprobante"].Columns.Add("Moneda", Type.GetType("System.String"));
				}
				// Emisor and Receptor get any columns the report binds that the XML may lack, such
				// as Calle, which 3.3 and 4.0 documents do not carry.
				DsPDF.Tables["Emisor"].Columns.Add ("telefono", Type.GetType ("System.String"));
				DsPDF.Tables["Emisor"].Columns.Add ("correo", Type.GetType ("System.String"));
				if (DsPDF.Tables["Emisor"].Columns.Contains ("Calle")==false) DsPDF.Tables["Emisor"].Columns.Add ("Calle", Type.GetType ("System.String"));
				if (DsPDF.Tables["Receptor"].Columns.Contains ("Calle")==false) DsPDF.Tables["Receptor"].Columns.Add ("Calle", Type.GetType ("System.String"));
				//QrCode
				byte[] btQrCode = new byte[0];
				byte[] btQrCodeCartaPorte = new byte[0];
				// Parsed with the current culture. DataColumnCollection falls back to a
				// case-insensitive match, so this works with the document's Total attribute. The
				// value feeds the amount in words further down.
				double dTotal = double.Parse (DsPDF.Tables["Comprobante"].Rows[0]["total"].ToString ());
				// Only stamped documents have a TimbreFiscalDigital table. Without it, btQrCode
				// stays empty and TimbreFiscal is never added.
				if (DsPDF.Tables.Contains ("TimbreFiscalDigital")) {
					DsPDF.Tables["TimbreFiscalDigital"].Columns.Add ("TimbreFiscal", Type.GetType ("System.String"));
					btQrCode = GenerarQrCode();
					string BuscaLeyenda = "";
					if (DsPDF.Tables["TimbreFiscalDigital"].Columns.Contains("Leyenda")) {
						if(DsPDF.Tables["TimbreFiscalDigital"].Columns.Contains("Leyenda"))BuscaLeyenda = DsPDF.Tables["TimbreFiscalDigital"].Rows[0]["Leyenda"].ToString()+"|";
					}
					// TimbreFiscal text: "||1.1|", then UUID, FechaTimbrado, RfcProvCertif,
					// optional Leyenda, selloCFD and noCertificadoSAT joined by bars, closed with
					// "||". With UUID U, date F, provider R, no Leyenda, seal S and certificate N,
					// the text is ||1.1|U|F|R|S|N||; a Leyenda L adds L| before S.
					string TextoQr = "||1.1|" + DsPDF.Tables["TimbreFiscalDigital"].Rows[0]["UUID"].ToString () + "|" + DsPDF.Tables["TimbreFiscalDigital"].Rows[0]["FechaTimbrado"].ToString () + "|" + 
						DsPDF.Tables["TimbreFiscalDigital"].Rows[0]["RfcProvCertif"].ToString () + "|" + BuscaLeyenda + DsPDF.Tables["TimbreFiscalDigital"].Rows[0]["selloCFD"].ToString () + "|" + 
						DsPDF.Tables["TimbreFiscalDigital"].Rows[0]["noCertificadoSAT"].ToString () + "||";

					DsPDF.Tables["TimbreFiscalDigital"].Rows[0]["TimbreFiscal"] = TextoQr;
				} 
				// The carta porte code is produced only for stamped documents whose text still
				// contains the 3.0 or 3.1 CartaPorte opening tag, which the renames leave intact.
				// Carta porte 2.0 keeps an empty array.
				if (DsPDF.Tables.Contains ("CartaPorte")==true && DsPDF.Tables.Contains ("TimbreFiscalDigital")==true) {
					if (strCadenaXML.IndexOf ("<cartaporte30:CartaPorte") != -1) {
						btQrCodeCartaPorte = GenerarQrCodeCartaPorte ();
					}
					if (strCadenaXML.IndexOf ("<cartaporte31:CartaPorte") != -1) {
						btQrCodeCartaPorte = GenerarQrCodeCartaPorte ();
					}
				}
				//Definimos o agregamos algunas columnas nuevas a las tablas
				if (DsPDF.Tables["Concepto"].Columns.Contains ("Concepto_Id")==false) {
					DsPDF.Tables["Concepto"].Columns.Add ("Concepto_Id", Type.GetType ("System.Int32"));
					for (int i=0; i<DsPDF.Tables["Concepto"].Rows.Count; i++) {
						DsPDF.Tables["Concepto"].Rows[i]["Concepto_Id"]=i+1;
					}
				}
				if (DsPDF.Tables["Concepto"].Columns.Contains ("Descuento")==false) {
					DsPDF.Tables["Concepto"].Columns.Add ("Descuento", Type.GetType ("System.Double"));
				}
				// Missing discounts read back as DBNull, whose ToString is empty; they are set to
				// 0 so the report sums numbers.
				for (int i = 0; i < DsPDF.Tables ["Concepto"].Rows.Count; i++) {
					if (DsPDF.Tables ["Concepto"].Rows [i] ["Descuento"].ToString () == "")
						DsPDF.Tables ["Concepto"].Rows [i] ["Descuento"] = 0;
				}
				// Descriptions are copied by row position. With three InfoNomina rows and two
				// Nomina rows, only the first two descriptions are used.
				if (DsPDF.Tables.Contains("InfoNomina")==true) {
					DsPDF.Tables["Nomina"].Columns.Add ("Descripcion");
					for (int i = 0; i < DsPDF.Tables ["InfoNomina"].Rows.Count; i++) {
						if (i < DsPDF.Tables ["Nomina"].Rows.Count) {
							DsPDF.Tables ["Nomina"].Rows [i] ["Descripcion"] = DsPDF.Tables["InfoNomina"].Rows[i]["Descripcion"].ToString ();
						}
					}
				}
				if (DsPDF.Tables.Contains("Nomina")==true){
					if ( DsPDF.Tables["Nomina"].Columns.Contains("TotalPercepciones") == false) DsPDF.Tables["Nomina"].Columns.Add("TotalPercepciones");
					if ( DsPDF.Tables["Nomina"].Columns.Contains("TotalDeducciones") == false) DsPDF.Tables["Nomina"].Columns.Add("TotalDeducciones");
					if ( DsPDF.Tables["Nomina"].Columns.Contains("TotalOtrosPagos") == false) DsPDF.Tables["Nomina"].Columns.Add("TotalOtrosPagos");
					// Blank payroll totals become 0. The Version column is overwritten with the
					// Nomina_Id text, so this loop needs both columns to exist.
					for (int i=0; i<DsPDF.Tables["Nomina"].Rows.Count; i++)
					{
						DsPDF.Tables["Nomina"].Rows[i]["Version"] = DsPDF.Tables["Nomina"].Rows[i]["Nomina_Id"].ToString();
						if(DsPDF.Tables["Nomina"].Rows[i]["TotalPercepciones"].ToString()=="") DsPDF.Tables["Nomina"].Rows[i]["TotalPercepciones"]=0;
						if(DsPDF.Tables["Nomina"].Rows[i]["TotalDeducciones"].ToString()=="") DsPDF.Tables["Nomina"].Rows[i]["TotalDeducciones"]=0;
						if(DsPDF.Tables["Nomina"].Rows[i]["TotalOtrosPagos"].ToString()=="") DsPDF.Tables["Nomina"].Rows[i]["TotalOtrosPagos"]=0;
					}
					// Each call names a child table, its parent and an id column. The returned
					// DataSet replaces DsPDF, so later steps see whatever it changed.
					DsPDF = AgregaNominaID (DsPDF, "Percepcion", "Percepciones", "Percepciones_Id");
					DsPDF = AgregaNominaID (DsPDF, "Deduccion", "Deducciones", "Deducciones_Id");
					DsPDF = AgregaNominaID (DsPDF, "OtroPago", "OtrosPagos", "OtrosPagos_Id");
					DsPDF = AgregaNominaID (DsPDF, "HorasExtra", "Percepcion", "Percepcion_Id");
					DsPDF = AgregaNominaID (DsPDF, "Incapacidad", "Incapacidades", "Incapacidades_Id");
					DsPDF = AgregaNominaID (DsPDF, "SubsidioAlEmpleo", "OtroPago", "OtroPago_Id");
					DsPDF = AgregaNominaID (DsPDF, "SeparacionIndemnizacion", "Percepcion", "Percepciones_Id");
				}
				// Both columns receive the same text for each concept that has taxes; concepts
				// without taxes keep them empty.
				DsPDF.Tables["Concepto"].Columns.Add ("Impuesto", Type.GetType ("System.String"));
				DsPDF.Tables["Concepto"].Columns.Add ("TasaImpuesto", Type.GetType ("System.String"));
				// Four-level join: Concepto to ImpuestosConcepto by Concepto_Id, then to
				// TrasladosConcepto by ImpuestosConcepto_Id, then to TrasladoConcepto by
				// TrasladosConcepto_Id. The retention branch follows the same chain with
				// RetencionesConcepto and RetencionConcepto. Ids are compared as strings.
				for (int i = 0; i < DsPDF.Tables ["Concepto"].Rows.Count; i++) {
					string BuscaConcepto = DsPDF.Tables ["Concepto"].Rows [i] ["Concepto_Id"].ToString ();
					string ImpuestoTasa = "";
					if (DsPDF.Tables.Contains("ImpuestosConcepto")) {
						for (int j = 0; j < DsPDF.Tables ["ImpuestosConcepto"].Rows.Count; j++) {
							string idConceptoDeImpuestos = DsPDF.Tables ["ImpuestosConcepto"].Rows [j] ["Concepto_Id"].ToString ();
							string idImpuestosConcepto = DsPDF.Tables ["ImpuestosConcepto"].Rows [j] ["ImpuestosConcepto_Id"].ToString ();
							if (idConceptoDeImpuestos == BuscaConcepto) {
								if (DsPDF.Tables.Contains ("TrasladosConcepto")) {
									for (int k = 0; k < DsPDF.Tables ["TrasladosConcepto"].Rows.Count; k++) {
										string idImpuestosDeTraslados = DsPDF.Tables ["TrasladosConcepto"].Rows [k] ["ImpuestosConcepto_Id"].ToString ();
										string idTrasladosConcepto = DsPDF.Tables ["TrasladosConcepto"].Rows [k] ["TrasladosConcepto_Id"].ToString ();
										if (idImpuestosDeTraslados == idImpuestosConcepto) {
											if (DsPDF.Tables.Contains ("TrasladoConcepto")) {
												for (int l = 0; l < DsPDF.Tables ["TrasladoConcepto"].Rows.Count; l++) {
													string idTrasladosDeTraslado = DsPDF.Tables ["TrasladoConcepto"].Rows [l] ["TrasladosConcepto_Id"].ToString ();
													if (idTrasladosDeTraslado == idTrasladosConcepto) {
														// Codes 001, 002 and 003 become ISR, IVA and IEPS;
														// any other code is shown as is.
														string impuesto = DsPDF.Tables ["TrasladoConcepto"].Rows [l] ["Impuesto"].ToString ();
														if (impuesto == "001") impuesto = "ISR";
														else if (impuesto == "002") impuesto = "IVA";
														else if (impuesto == "003") impuesto = "IEPS";
														string tasa = "";
														// A rate of 0.160000 with Importe 160 gives "16 "
														// followed by 160 in the current culture's currency
														// format, so the line reads IVA-16 and that amount.
														// A missing or blank TasaOCuota, as in exempt items,
														// gives Exento.
														if (DsPDF.Tables["TrasladoConcepto"].Columns.Contains("TasaOCuota")) {
															if (DsPDF.Tables ["TrasladoConcepto"].Rows [l] ["TasaOCuota"].ToString ().Trim () != "")
																tasa = (double.Parse (DsPDF.Tables ["TrasladoConcepto"].Rows [l] ["TasaOCuota"].ToString ()) * 100).ToString () + " " + string.Format("{0:C}", double.Parse (DsPDF.Tables ["TrasladoConcepto"].Rows [l] ["Importe"].ToString ()));
															else
																tasa = "Exento";
														} else {
															tasa = "Exento";
														}
														// Lines are joined with NewLine, so a concept with
														// IVA and IEPS shows two lines.
														if (ImpuestoTasa != "") ImpuestoTasa += Environment.NewLine;
														ImpuestoTasa += impuesto + "-" + tasa;
														// The break leaves the innermost loop at the first
														// match, so only the first transfer of each
														// Traslados group is listed.
														break;
													}
												}
											}
										}
									}
								}

								if (DsPDF.Tables.Contains ("RetencionesConcepto")) {
									for (int k = 0; k < DsPDF.Tables ["RetencionesConcepto"].Rows.Count; k++) {
										string idImpuestosDeRetenciones = DsPDF.Tables ["RetencionesConcepto"].Rows [k] ["ImpuestosConcepto_Id"].ToString ();
										string idRetencionesConcepto = DsPDF.Tables ["RetencionesConcepto"].Rows [k] ["RetencionesConcepto_Id"].ToString ();
										if (idImpuestosDeRetenciones == idImpuestosConcepto) {
											if (DsPDF.Tables.Contains ("RetencionConcepto")) {
												for (int l = 0; l < DsPDF.Tables ["RetencionConcepto"].Rows.Count; l++) {
													string idRetencionesDeRetencion = DsPDF.Tables ["RetencionConcepto"].Rows [l] ["RetencionesConcepto_Id"].ToString ();
													if (idRetencionesDeRetencion == idRetencionesConcepto) {
														string impuesto = DsPDF.Tables ["RetencionConcepto"].Rows [l] ["Impuesto"].ToString ();
														// Retentions use the labels ISR, IVA Ret and IEPS
														// Ret, and are appended after the transfers in the
														// same text.
														if (impuesto == "001") impuesto = "ISR";
														else if (impuesto == "002") impuesto = "IVA Ret";
														else if (impuesto == "003") impuesto = "IEPS Ret";
														string tasa = "";
														if (DsPDF.Tables["RetencionConcepto"].Columns.Contains("TasaOCuota")) {
															if (DsPDF.Tables ["RetencionConcepto"].Rows [l] ["TasaOCuota"].ToString ().Trim () != "")
																tasa = (double.Parse (DsPDF.Tables ["RetencionConcepto"].Rows [l] ["TasaOCuota"].ToString ()) * 100).ToString () + " " + string.Format("{0:C}", double.Parse (DsPDF.Tables ["RetencionConcepto"].Rows [l] ["Importe"].ToString ()));
															else
																tasa = "Exento";
														} else {
															tasa = "Exento";
														}
														if (ImpuestoTasa != "") ImpuestoTasa += Environment.NewLine;
														ImpuestoTasa += impuesto + "-" + tasa;
														break;
													}
												}
											}
										}
									}
								}
								// Written on each matching ImpuestosConcepto row, carrying
								// everything accumulated so far for this concept.
								DsPDF.Tables ["Concepto"].Rows [i] ["Impuesto"] = ImpuestoTasa;
								DsPDF.Tables ["Concepto"].Rows [i] ["TasaImpuesto"] = ImpuestoTasa;
							}
						}
					}
				}
				if (DsPDF.Tables.Contains ("Comprobante")==true) {
					if ( DsPDF.Tables["Comprobante"].Columns.Contains("FormaPago") == false) DsPDF.Tables["Comprobante"].Columns.Add("FormaPago", Type.GetType("System.String"));
					if ( DsPDF.Tables["Comprobante"].Columns.Contains("MetodoPago") == false) DsPDF.Tables["Comprobante"].Columns.Add("MetodoPago", Type.GetType("System.String"));
				}
				// All related UUIDs are joined with ", " into the first CfdiRelacionados row. With
				// UUIDs A and B the text is "A, B". Rows from every relation group end up in that
				// one row.
				if (DsPDF.Tables.Contains ("CfdiRelacionados")==true) {
					DsPDF.Tables ["CfdiRelacionados"].Columns.Add ("CfdiRelacionadosTexto");
					if (DsPDF.Tables.Contains ("CfdiRelacionado") == true) {
						string cadenaCfdiRelacionado = "";
						for (int i=0; i<DsPDF.Tables["CfdiRelacionado"].Rows.Count; i++) {
							if (i == 0)
								cadenaCfdiRelacionado = DsPDF.Tables ["CfdiRelacionado"].Rows [i] ["UUID"].ToString ();
							else
								cadenaCfdiRelacionado = cadenaCfdiRelacionado + ", " + DsPDF.Tables ["CfdiRelacionado"].Rows [i] ["UUID"].ToString ();
						}
						DsPDF.Tables["CfdiRelacionados"].Rows[0]["CfdiRelacionadosTexto"]=cadenaCfdiRelacionado;
					}
				}
				//Si el xml no contiene Retenciones
				if (DsPDF.Tables.Contains("Retencion")==false) {
					DataTable dtRet = new DataTable ();
					dtRet.Columns.Add ("Impuesto");
					dtRet.Columns.Add ("Importe");
					dtRet.Columns.Add ("TasaOcuota");
					DsPDF.Tables.Add (dtRet);
					DsPDF.Tables["Table1"].TableName="Retencion";
				}
				//Si el xml no contiene Traslados
				if (DsPDF.Tables.Contains ("Traslado")==false) {
					DataTable dtTraslado = new DataTable ();
					dtTraslado.Columns.Add ("Impuesto");
					dtTraslado.Columns.Add ("Importe");
					dtTraslado.Columns.Add ("TasaOcuota");
					DsPDF.Tables.Add (dtTraslado);
					DsPDF.Tables["Table1"].TableName="Traslado";
				}
				//Si el xml no contiene Exportacion
				if (DsPDF.Tables.Contains ("Comprobante")==true) {
					if (DsPDF.Tables ["Comprobante"].Columns.Contains ("Exportacion") == false)
						DsPDF.Tables ["Comprobante"].Columns.Add ("Exportacion", Type.GetType("System.String"));
				}
				//Si el xml no contiene InformacionGlobal
				if (DsPDF.Tables.Contains ("InformacionGlobal")==false) {
					DataTable dtInf = new DataTable ();
					dtInf.Columns.Add ("Periodicidad", Type.GetType ("System.String"));
					dtInf.Columns.Add ("Meses", Type.GetType ("System.String"));
					dtInf.Columns.Add ("Año", Type.GetType ("System.String"));
					DsPDF.Tables.Add (dtInf);
					DsPDF.Tables["Table1"].TableName="InformacionGlobal";
				}
				if (DsPDF.Tables.Contains ("Emisor") == true) {
					if (DsPDF.Tables ["Emisor"].Columns.Contains ("FacAtrAdquiriente") == false)
						DsPDF.Tables ["Emisor"].Columns.Add ("FacAtrAdquiriente", Type.GetType("System.String"));
				}
				// 4.0 receiver fields are added empty when absent, so 3.3 documents bind to the
				// same report.
				if (DsPDF.Tables.Contains ("Receptor") == true) {
					if (DsPDF.Tables ["Receptor"].Columns.Contains ("CodigoPostal") == false)
						DsPDF.Tables ["Receptor"].Columns.Add ("CodigoPostal", Type.GetType("System.String"));
					if (DsPDF.Tables ["Receptor"].Columns.Contains ("DomicilioFiscalReceptor") == false)
						DsPDF.Tables ["Receptor"].Columns.Add ("DomicilioFiscalReceptor", Type.GetType("System.String"));
					if (DsPDF.Tables ["Receptor"].Columns.Contains ("RegimenFiscalReceptor") == false)
						DsPDF.Tables ["Receptor"].Columns.Add ("RegimenFiscalReceptor", Type.GetType("System.String"));
				}
				if (DsPDF.Tables.Contains ("Concepto")==true) {
					if (DsPDF.Tables["Concepto"].Columns.Contains("ObjetoImp")==false)
					{
						DsPDF.Tables["Concepto"].Columns.Add("ObjetoImp", Type.GetType("System.String"));
					}
				}
				// Placeholder for third-party billing data absent from the document.
				if (DsPDF.Tables.Contains ("ACuentaTerceros") == false) {
					DataTable dtACuentaTerceros = new DataTable ();
					dtACuentaTerceros.Columns.Add ("RfcACuentaTerceros", Type.GetType ("System.String"));
					dtACuentaTerceros.Columns.Add ("NombreACuentaTerceros", Type.GetType ("System.String"));
					dtACuentaTerceros.Columns.Add ("RegimenFiscalACuentaTerceros", Type.GetType ("System.String"));
					dtACuentaTerceros.Columns.Add ("DomicilioFiscalACuentaTerceros", Type.GetType ("System.String"));
					DsPDF.Tables.Add (dtACuentaTerceros);
					DsPDF.Tables["Table1"].TableName="ACuentaTerceros";
				}
				// When a Traslado table exists, typed columns are added for any of Base, Importe
				// or TasaOCuota it lacks.
				if (DsPDF.Tables.Contains("Traslado")==true) {
					if (DsPDF.Tables["Traslado"].Columns.Contains("Base")==false) {
						DsPDF.Tables["Traslado"].Columns.Add("Base", Type.GetType("System.Double"));
					}
					if (DsPDF.Tables["Traslado"].Columns.Contains("Importe")==false) {
						DsPDF.Tables["Traslado"].Columns.Add("Importe", Type.GetType("System.Double"));
					}
					if (DsPDF.Tables["Traslado"].Columns.Contains("TasaOCuota")==false) {
						DsPDF.Tables["Traslado"].Columns.Add("TasaOCuota", Type.GetType("System.Double"));
					}
				}
				// The Totales table is created with all payment total columns, or only the missing
				// ones are added. MontoTotalPagos is added only when the table is created here.
				if (DsPDF.Tables.Contains ("Totales") == false) {
					DataTable dtTotales = new DataTable ();
					dtTotales.Columns.Add ("TotalRetencionesIVA", Type.GetType ("System.Double"));
					dtTotales.Columns.Add ("TotalRetencionesISR", Type.GetType ("System.Double"));
					dtTotales.Columns.Add ("TotalRetencionesIEPS", Type.GetType ("System.Double"));
					dtTotales.Columns.Add ("TotalTrasladosBaseIVA16", Type.GetType ("System.Double"));
					dtTotales.Columns.Add ("TotalTrasladosImpuestoIVA16", Type.GetType ("System.Double"));
					dtTotales.Columns.Add ("TotalTrasladosBaseIVA8", Type.GetType ("System.Double"));
					dtTotales.Columns.Add ("TotalTrasladosImpuestoIVA8", Type.GetType ("System.Double"));
					dtTotales.Columns.Add ("TotalTrasladosBaseIVA0", Type.GetType ("System.Double"));
					dtTotales.Columns.Add ("TotalTrasladosImpuestoIVA0", Type.GetType ("System.Double"));
					dtTotales.Columns.Add ("TotalTrasladosBaseIVAExento", Type.GetType ("System.Double"));
					dtTotales.Columns.Add ("MontoTotalPagos", Type.GetType ("System.Double"));
					DsPDF.Tables.Add (dtTotales);
					DsPDF.Tables ["Table1"].TableName = "Totales";
				} else {
					if (DsPDF.Tables ["Totales"].Columns.Contains ("TotalRetencionesIVA") == false) {
						DsPDF.Tables ["Totales"].Columns.Add ("TotalRetencionesIVA", Type.GetType ("System.Double"));
					}
					if (DsPDF.Tables ["Totales"].Columns.Contains ("TotalRetencionesISR") == false) {
						DsPDF.Tables ["Totales"].Columns.Add ("TotalRetencionesISR", Type.GetType ("System.Double"));
					}
					if (DsPDF.Tables ["Totales"].Columns.Contains ("TotalRetencionesIEPS") == false) {
						DsPDF.Tables ["Totales"].Columns.Add ("TotalRetencionesIEPS", Type.GetType ("System.Double"));
					}
					if (DsPDF.Tables ["Totales"].Columns.Contains ("TotalTrasladosBaseIVA16") == false) {
						DsPDF.Tables ["Totales"].Columns.Add ("TotalTrasladosBaseIVA16", Type.GetType ("System.Double"));
					}
					if (DsPDF.Tables ["Totales"].Columns.Contains ("TotalTrasladosImpuestoIVA16") == false) {
						DsPDF.Tables ["Totales"].Columns.Add ("TotalTrasladosImpuestoIVA16", Type.GetType ("System.Double"));
					}
					if (DsPDF.Tables ["Totales"].Columns.Contains ("TotalTrasladosBaseIVA8") == false) {
						DsPDF.Tables ["Totales"].Columns.Add ("TotalTrasladosBaseIVA8", Type.GetType ("System.Double"));
					}
					if (DsPDF.Tables ["Totales"].Columns.Contains ("TotalTrasladosImpuestoIVA8") == false) {
						DsPDF.Tables ["Totales"].Columns.Add ("TotalTrasladosImpuestoIVA8", Type.GetType ("System.Double"));
					}
					if (DsPDF.Tables ["Totales"].Columns.Contains ("TotalTrasladosBaseIVA0") == false) {
						DsPDF.Tables ["Totales"].Columns.Add ("TotalTrasladosBaseIVA0", Type.GetType ("System.Double"));
					}
					if (DsPDF.Tables ["Totales"].Columns.Contains ("TotalTrasladosImpuestoIVA0") == false) {
						DsPDF.Tables ["Totales"].Columns.Add ("TotalTrasladosImpuestoIVA0", Type.GetType ("System.Double"));
					}
					if (DsPDF.Tables ["Totales"].Columns.Contains ("TotalTrasladosBaseIVAExento") == false) {
						DsPDF.Tables ["Totales"].Columns.Add ("TotalTrasladosBaseIVAExento", Type.GetType ("System.Double"));
					}
				}
				// Related-document columns are added when absent. The EquivalenciaDR attributes
				// were renamed to TipoCambioDR before ReadXml, so the EquivalenciaDR column added
				// here stays empty.
				if (DsPDF.Tables.Contains ("DoctoRelacionado") == true) {
					if (DsPDF.Tables ["DoctoRelacionado"].Columns.Contains ("TipoCambioDR") == false) {
						DsPDF.Tables ["DoctoRelacionado"].Columns.Add ("TipoCambioDR", Type.GetType ("System.Double"));
					}
					if (DsPDF.Tables ["DoctoRelacionado"].Columns.Contains ("EquivalenciaDR") == false) {
						DsPDF.Tables ["DoctoRelacionado"].Columns.Add ("EquivalenciaDR", Type.GetType ("System.Double"));
					}
					if (DsPDF.Tables ["DoctoRelacionado"].Columns.Contains ("MetodoDePagoDR") == false) {
						DsPDF.Tables ["DoctoRelacionado"].Columns.Add ("MetodoDePagoDR", Type.GetType ("System.String"));
					}
					if (DsPDF.Tables ["DoctoRelacionado"].Columns.Contains ("ObjetoImpDR") == false) {
						DsPDF.Tables ["DoctoRelacionado"].Columns.Add ("ObjetoImpDR", Type.GetType ("System.String"));
					}
				}
				// Placeholder or completion for payment-level document taxes, following the
				// create-or-add-missing pattern used for Totales.
				if (DsPDF.Tables.Contains ("RetencionDR") == false) {
					DataTable dtRetencionDR = new DataTable ();
					dtRetencionDR.Columns.Add ("BaseDR", Type.GetType ("System.Double"));
					dtRetencionDR.Columns.Add ("ImpuestoDR", Type.GetType ("System.String"));
					dtRetencionDR.Columns.Add ("TipoFactorDR", Type.GetType ("System.String"));
					dtRetencionDR.Columns.Add ("TasaOCuotaDR", Type.GetType ("System.Double"));
					dtRetencionDR.Columns.Add ("ImporteDR", Type.GetType ("System.Double"));
					DsPDF.Tables.Add (dtRetencionDR);
					DsPDF.Tables["Table1"].TableName="RetencionDR";
				} else {
					if (DsPDF.Tables ["RetencionDR"].Columns.Contains ("BaseDR") == false) {
						DsPDF.Tables ["RetencionDR"].Columns.Add ("BaseDR", Type.GetType ("System.Double"));
					}
					if (DsPDF.Tables ["RetencionDR"].Columns.Contains ("ImpuestoDR") == false) {
						DsPDF.Tables ["RetencionDR"].Columns.Add ("ImpuestoDR", Type.GetType ("System.String"));
					}
					if (DsPDF.Tables ["RetencionDR"].Columns.Contains ("TipoFactorDR") == false) {
						DsPDF.Tables ["RetencionDR"].Columns.Add ("TipoFactorDR", Type.GetType ("System.String"));
					}
					if (DsPDF.Tables ["RetencionDR"].Columns.Contains ("TasaOCuotaDR") == false) {
						DsPDF.Tables ["RetencionDR"].Columns.Add ("TasaOCuotaDR", Type.GetType ("System.Double"));
					}
					if (DsPDF.Tables ["RetencionDR"].Columns.Contains ("ImporteDR") == false) {
						DsPDF.Tables ["RetencionDR"].Columns.Add ("ImporteDR", Type.GetType ("System.Double"));
					}
				}
				if (DsPDF.Tables.Contains ("TrasladoDR") == false) {
					DataTable dtTrasladoDR = new DataTable ();
					dtTrasladoDR.Columns.Add ("BaseDR", Type.GetType ("System.Double"));
					dtTrasladoDR.Columns.Add ("ImpuestoDR", Type.GetType ("System.String"));
					dtTrasladoDR.Columns.Add ("TipoFactorDR", Type.GetType ("System.String"));
					dtTrasladoDR.Columns.Add ("TasaOCuotaDR", Type.GetType ("System.Double"));
					dtTrasladoDR.Columns.Add ("ImporteDR", Type.GetType ("System.Double"));
					DsPDF.Tables.Add (dtTrasladoDR);
					DsPDF.Tables["Table1"].TableName="TrasladoDR";
				} else {
					if (DsPDF.Tables ["TrasladoDR"].Columns.Contains ("BaseDR") == false) {
						DsPDF.Tables ["TrasladoDR"].Columns.Add ("BaseDR", Type.GetType ("System.Double"));
					}
					if (DsPDF.Tables ["TrasladoDR"].Columns.Contains ("ImpuestoDR") == false) {
						DsPDF.Tables ["TrasladoDR"].Columns.Add ("ImpuestoDR", Type.GetType ("System.String"));
					}
					if (DsPDF.Tables ["TrasladoDR"].Columns.Contains ("TipoFactorDR") == false) {
						DsPDF.Tables ["TrasladoDR"].Columns.Add ("TipoFactorDR", Type.GetType ("System.String"));
					}
					if (DsPDF.Tables ["TrasladoDR"].Columns.Contains ("TasaOCuotaDR") == false) {
						DsPDF.Tables ["TrasladoDR"].Columns.Add ("TasaOCuotaDR", Type.GetType ("System.Double"));
					}
					if (DsPDF.Tables ["TrasladoDR"].Columns.Contains ("ImporteDR") == false) {
						DsPDF.Tables ["TrasladoDR"].Columns.Add ("ImporteDR", Type.GetType ("System.Double"));
					}
				}
				if (DsPDF.Tables.Contains ("TrasladoP") == false) {
					DataTable dtTrasladoP = new DataTable ();
					dtTrasladoP.Columns.Add ("BaseP", Type.GetType ("System.Double"));
					dtTrasladoP.Columns.Add ("ImpuestoP", Type.GetType ("System.String"));
					dtTrasladoP.Columns.Add ("TipoFactorP", Type.GetType ("System.String"));
					dtTrasladoP.Columns.Add ("TasaOCuotaP", Type.GetType ("System.Double"));
					dtTrasladoP.Columns.Add ("ImporteP", Type.GetType ("System.Double"));
					DsPDF.Tables.Add (dtTrasladoP);
					DsPDF.Tables["Table1"].TableName="TrasladoP";
				} else {
					if (DsPDF.Tables ["TrasladoP"].Columns.Contains ("BaseP") == false) {
						DsPDF.Tables ["TrasladoP"].Columns.Add ("BaseP", Type.GetType ("System.Double"));
					}
					if (DsPDF.Tables ["TrasladoP"].Columns.Contains ("ImpuestoP") == false) {
						DsPDF.Tables ["TrasladoP"].Columns.Add ("ImpuestoP", Type.GetType ("System.String"));
					}
					if (DsPDF.Tables ["TrasladoP"].Columns.Contains ("TipoFactorP") == false) {
						DsPDF.Tables ["TrasladoP"].Columns.Add ("TipoFactorP", Type.GetType ("System.String"));
					}
					if (DsPDF.Tables ["TrasladoP"].Columns.Contains ("TasaOCuotaP") == false) {
						DsPDF.Tables ["TrasladoP"].Columns.Add ("TasaOCuotaP", Type.GetType ("System.Double"));
					}
					if (DsPDF.Tables ["TrasladoP"].Columns.Contains ("ImporteP") == false) {
						DsPDF.Tables ["TrasladoP"].Columns.Add ("ImporteP", Type.GetType ("System.Double"));
					}
				}
				// The RetencionP placeholder has only ImpuestoP and ImporteP, the columns the
				// missing-column check below also completes.
				if (DsPDF.Tables.Contains ("RetencionP") == false) {
					DataTable dtRetencionP = new DataTable ();
					dtRetencionP.Columns.Add ("ImpuestoP", Type.GetType ("System.String"));
					dtRetencionP.Columns.Add ("ImporteP", Type.GetType ("System.Double"));
					DsPDF.Tables.Add (dtRetencionP);
					DsPDF.Tables["Table1"].TableName="RetencionP";
				} else {
					if (DsPDF.Tables ["RetencionP"].Columns.Contains ("ImpuestoP") == false) {
						DsPDF.Tables ["RetencionP"].Columns.Add ("ImpuestoP", Type.GetType ("System.String"));
					}
					if (DsPDF.Tables ["RetencionP"].Columns.Contains ("ImporteP") == false) {
						DsPDF.Tables ["RetencionP"].Columns.Add ("ImporteP", Type.GetType ("System.Double"));
					}
				}
				// Writes to ReceptorN row 0, so every payroll document is expected to have a
				// ReceptorN table with at least one row. Missing fields are set to an empty string
				// rather than DBNull.
				if (DsPDF.Tables.Contains ("Nomina") == true) {
					if (DsPDF.Tables ["ReceptorN"].Columns.Contains ("TipoJornada") == false) {
						DsPDF.Tables ["ReceptorN"].Columns.Add ("TipoJornada", Type.GetType ("System.String"));
						DsPDF.Tables ["ReceptorN"].Rows [0] ["TipoJornada"] = "";
					}
					if (DsPDF.Tables ["ReceptorN"].Columns.Contains ("RiesgoPuesto") == false) {
						DsPDF.Tables ["ReceptorN"].Columns.Add ("RiesgoPuesto", Type.GetType ("System.String"));
						DsPDF.Tables ["ReceptorN"].Rows [0] ["RiesgoPuesto"] = "";
					}
					if (DsPDF.Tables["ReceptorN"].Columns.Contains("Banco")==false) {
						DsPDF.Tables["ReceptorN"].Columns.Add("Banco", Type.GetType("System.String"));
						DsPDF.Tables["ReceptorN"].Rows[0]["Banco"] = "";
					}
				}
				//CartaPorte
				if (DsPDF.Tables.Contains ("CartaPorte") == true) {
					if (DsPDF.Tables["CartaPorte"].Columns.Contains("CartaPorte_Id")==false) {
						DsPDF.Tables["CartaPorte"].Columns.Add("CartaPorte_Id", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["CartaPorte"].Columns.Contains("IdCCP")==false) {
						DsPDF.Tables["CartaPorte"].Columns.Add("IdCCP", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["CartaPorte"].Columns.Contains("RegimenAduanero")==false) {
						DsPDF.Tables["CartaPorte"].Columns.Add("RegimenAduanero", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["CartaPorte"].Columns.Contains("RegistroISTMO")==false) {
						DsPDF.Tables["CartaPorte"].Columns.Add("RegistroISTMO", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["CartaPorte"].Columns.Contains("UbicacionPoloOrigen")==false) {
						DsPDF.Tables["CartaPorte"].Columns.Add("UbicacionPoloOrigen", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["CartaPorte"].Columns.Contains("UbicacionPoloDestino")==false) {
						DsPDF.Tables["CartaPorte"].Columns.Add("UbicacionPoloDestino", Type.GetType("System.String"));
					}
				}
				// Location columns, including the four text fields built below (Informacion,
				// InformacionUbicacion, InformacionDomicilio) that the report displays.
				if (DsPDF.Tables.Contains ("UbicacionCPTE") == true) {
					if (DsPDF.Tables["UbicacionCPTE"].Columns.Contains("UbicacionCPTE_Id")==false) {
						DsPDF.Tables["UbicacionCPTE"].Columns.Add("UbicacionCPTE_Id", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["UbicacionCPTE"].Columns.Contains("TipoUbicacion")==false) {
						DsPDF.Tables["UbicacionCPTE"].Columns.Add("TipoUbicacion", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["UbicacionCPTE"].Columns.Contains("IDUbicacion")==false) {
						DsPDF.Tables["UbicacionCPTE"].Columns.Add("IDUbicacion", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["UbicacionCPTE"].Columns.Contains("RFCRemitenteDestinatario")==false) {
						DsPDF.Tables["UbicacionCPTE"].Columns.Add("RFCRemitenteDestinatario", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["UbicacionCPTE"].Columns.Contains("NombreRemitenteDestinatario")==false) {
						DsPDF.Tables["UbicacionCPTE"].Columns.Add("NombreRemitenteDestinatario", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["UbicacionCPTE"].Columns.Contains("NumRegIdTrib")==false) {
						DsPDF.Tables["UbicacionCPTE"].Columns.Add("NumRegIdTrib", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["UbicacionCPTE"].Columns.Contains("ResidenciaFiscal")==false) {
						DsPDF.Tables["UbicacionCPTE"].Columns.Add("ResidenciaFiscal", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["UbicacionCPTE"].Columns.Contains("NumEstacion")==false) {
						DsPDF.Tables["UbicacionCPTE"].Columns.Add("NumEstacion", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["UbicacionCPTE"].Columns.Contains("NombreEstacion")==false) {
						DsPDF.Tables["UbicacionCPTE"].Columns.Add("NombreEstacion", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["UbicacionCPTE"].Columns.Contains("NavegacionTrafico")==false) {
						DsPDF.Tables["UbicacionCPTE"].Columns.Add("NavegacionTrafico", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["UbicacionCPTE"].Columns.Contains("FechaHoraSalidaLlegada")==false) {
						DsPDF.Tables["UbicacionCPTE"].Columns.Add("FechaHoraSalidaLlegada", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["UbicacionCPTE"].Columns.Contains("TipoEstacion")==false) {
						DsPDF.Tables["UbicacionCPTE"].Columns.Add("TipoEstacion", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["UbicacionCPTE"].Columns.Contains("DistanciaRecorrida")==false) {
						DsPDF.Tables["UbicacionCPTE"].Columns.Add("DistanciaRecorrida", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["UbicacionCPTE"].Columns.Contains("UbicacionID")==false) {
						DsPDF.Tables["UbicacionCPTE"].Columns.Add("UbicacionID", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["UbicacionCPTE"].Columns.Contains("UbicacionesID")==false) {
						DsPDF.Tables["UbicacionCPTE"].Columns.Add("UbicacionesID", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["UbicacionCPTE"].Columns.Contains("Informacion")==false) {
						DsPDF.Tables["UbicacionCPTE"].Columns.Add("Informacion", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["UbicacionCPTE"].Columns.Contains("InformacionUbicacion")==false) {
						DsPDF.Tables["UbicacionCPTE"].Columns.Add("InformacionUbicacion", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["UbicacionCPTE"].Columns.Contains("InformacionDomicilio")==false) {
						DsPDF.Tables["UbicacionCPTE"].Columns.Add("InformacionDomicilio", Type.GetType("System.String"));
					}
				}
				// Address columns are completed first, because the catalog lookups and text
				// building below read them by name.
				if (DsPDF.Tables.Contains ("DomicilioUbicacionCPTE") == true) {
					if (DsPDF.Tables["DomicilioUbicacionCPTE"].Columns.Contains("Calle")==false) {
						DsPDF.Tables["DomicilioUbicacionCPTE"].Columns.Add("Calle", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DomicilioUbicacionCPTE"].Columns.Contains("NumeroExterior")==false) {
						DsPDF.Tables["DomicilioUbicacionCPTE"].Columns.Add("NumeroExterior", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DomicilioUbicacionCPTE"].Columns.Contains("NumeroInterior")==false) {
						DsPDF.Tables["DomicilioUbicacionCPTE"].Columns.Add("NumeroInterior", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DomicilioUbicacionCPTE"].Columns.Contains("Colonia")==false) {
						DsPDF.Tables["DomicilioUbicacionCPTE"].Columns.Add("Colonia", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DomicilioUbicacionCPTE"].Columns.Contains("ColoniaDescripcion")==false) {
						DsPDF.Tables["DomicilioUbicacionCPTE"].Columns.Add("ColoniaDescripcion", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DomicilioUbicacionCPTE"].Columns.Contains("Localidad")==false) {
						DsPDF.Tables["DomicilioUbicacionCPTE"].Columns.Add("Localidad", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DomicilioUbicacionCPTE"].Columns.Contains("LocalidadDescripcion")==false) {
						DsPDF.Tables["DomicilioUbicacionCPTE"].Columns.Add("LocalidadDescripcion", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DomicilioUbicacionCPTE"].Columns.Contains("Referencia")==false) {
						DsPDF.Tables["DomicilioUbicacionCPTE"].Columns.Add("Referencia", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DomicilioUbicacionCPTE"].Columns.Contains("Municipio")==false) {
						DsPDF.Tables["DomicilioUbicacionCPTE"].Columns.Add("Municipio", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DomicilioUbicacionCPTE"].Columns.Contains("Estado")==false) {
						DsPDF.Tables["DomicilioUbicacionCPTE"].Columns.Add("Estado", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DomicilioUbicacionCPTE"].Columns.Contains("Pais")==false) {
						DsPDF.Tables["DomicilioUbicacionCPTE"].Columns.Add("Pais", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DomicilioUbicacionCPTE"].Columns.Contains("CodigoPostal")==false) {
						DsPDF.Tables["DomicilioUbicacionCPTE"].Columns.Add("CodigoPostal", Type.GetType("System.String"));
					}
					//obtener descripciones bajadas de catálogos, catalogos
					Catalogos catalogos = new Catalogos();
					string [,] catalogo1=catalogos.arrayCatalogoColonias1;
					string [,] catalogo2=catalogos.arrayCatalogoColonias2;
					string [,] catalogo3=catalogos.arrayCatalogoColonias3;
					string [,] catalogo4=catalogos.arrayCatalogoColonias4;
					string [,] catalogo5=catalogos.arrayCatalogoColonias5;
					int i1=0;
					string codigoPostal, claveColonia;
					// DataRow cells hold DBNull rather than null for absent values, and DBNull's
					// ToString is empty, so blank keys skip the lookup.
					while (i1<DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows.Count) {
						if (DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [i1] ["CodigoPostal"]==null) {
							DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [i1] ["CodigoPostal"]="";
						}
						if (DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [i1] ["Colonia"]==null) {
							DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [i1] ["Colonia"]="";
						}
						codigoPostal = DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [i1] ["CodigoPostal"].ToString ();
						claveColonia = DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [i1] ["Colonia"].ToString ();
						// The description defaults to the raw key and stays that way when no
						// catalog row matches.
						DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [i1] ["ColoniaDescripcion"]=claveColonia;
						int numeroColonia;
						// The key must parse as an integer and the postal code must be present.
						// The integer chooses the array, and the match itself compares the
						// original strings.
						if (int.TryParse (claveColonia, out numeroColonia) && claveColonia!="" && codigoPostal!="") {
							// Ranges do not overlap, so at most one array is searched. Key "1500"
							// parses to 1500 and searches only catalogo2; with postal code P, the
							// first row holding "1500" and P sets the text to "1500 " plus that
							// row's column 2. Keys outside 1 to 5791 keep the raw key.
							if (numeroColonia>=1 && numeroColonia<=999) {
								for (int i2 = 0; i2 < catalogo1.GetLength(0); i2++) {
									string claveColoniaCatalogo=catalogo1[i2,0];
									string codigoPostalCatalogo=catalogo1[i2,1];
									if (claveColonia==claveColoniaCatalogo && codigoPostal==codigoPostalCatalogo) {
										DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [i1] ["ColoniaDescripcion"] = claveColonia + " " + catalogo1 [i2, 2];
										break;
									}
								}
							}
							if (numeroColonia>=1000 && numeroColonia<=1803) {
								for (int i2 = 0; i2 < catalogo2.GetLength(0); i2++) {
									string claveColoniaCatalogo=catalogo2[i2,0];
									string codigoPostalCatalogo=catalogo2[i2,1];
									if (claveColonia==claveColoniaCatalogo && codigoPostal==codigoPostalCatalogo) {
										DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [i1] ["ColoniaDescripcion"] = claveColonia + " " + catalogo2 [i2, 2];
										break;
									}
								}
							}
							if (numeroColonia>=1804 && numeroColonia<=2706) {
								for (int i2 = 0; i2 < catalogo3.GetLength(0); i2++) {
									string claveColoniaCatalogo=catalogo3[i2,0];
									string codigoPostalCatalogo=catalogo3[i2,1];
									if (claveColonia==claveColoniaCatalogo && codigoPostal==codigoPostalCatalogo) {
										DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [i1] ["ColoniaDescripcion"] = claveColonia + " " + catalogo3 [i2, 2];
										break;
									}
								}
							}
							if (numeroColonia>=2707 && numeroColonia<=4294) {
								for (int i2 = 0; i2 < catalogo4.GetLength(0); i2++) {
									string claveColoniaCatalogo=catalogo4[i2,0];
									string codigoPostalCatalogo=catalogo4[i2,1];
									if (claveColonia==claveColoniaCatalogo && codigoPostal==codigoPostalCatalogo) {
										DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [i1] ["ColoniaDescripcion"] = claveColonia + " " + catalogo4 [i2, 2];
										break;
									}
								}
							}
							if (numeroColonia>=4295 && numeroColonia<=5791) {
								for (int i2 = 0; i2 < catalogo5.GetLength(0); i2++) {
									string claveColoniaCatalogo=catalogo5[i2,0];
									string codigoPostalCatalogo=catalogo5[i2,1];
									if (claveColonia==claveColoniaCatalogo && codigoPostal==codigoPostalCatalogo) {
										DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [i1] ["ColoniaDescripcion"] = claveColonia + " " + catalogo5 [i2, 2];
										break;
									}
								}
							}
						}
						i1++;
					}
					//localidades
					string [,] catalogoLocalidad=catalogos.arrayCatalogoLocalidad;
					int h1=0;
					string claveEstado, claveLocalidad;
					while (h1<DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows.Count) {
						if (DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [h1] ["Estado"]==null) {
							DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [h1] ["Estado"]="";
						}
						if (DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [h1] ["Localidad"]==null) {
							DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [h1] ["Localidad"]="";
						}
						claveEstado = DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [h1] ["Estado"].ToString ();
						claveLocalidad = DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [h1] ["Localidad"].ToString ();
						DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [h1] ["LocalidadDescripcion"]=claveLocalidad;
						if (claveEstado!="" && claveLocalidad!="") {
							for (int h2 = 0; h2 < catalogoLocalidad.GetLength(0); h2++) {
								string claveLocalidadCatalogo=catalogoLocalidad[h2,0];
								string estadoCatalogo=catalogoLocalidad[h2,1];
								if (claveLocalidadCatalogo==claveLocalidad && estadoCatalogo==claveEstado) {
									DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [h1] ["LocalidadDescripcion"] = claveLocalidad + " " + catalogoLocalidad[h2,2];
									break;
								}
							}
						}
						h1++;
					}
				}
				//StringCartaPorte
				if (DsPDF.Tables.Contains ("UbicacionCPTE") == true) {
					string StringCartaPorte = "";
					string StringUbicacion = "";
					string StringDomicilio = "";
					for (int ucpte = 0; ucpte < DsPDF.Tables ["UbicacionCPTE"].Rows.Count; ucpte++) {
						string idup = DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["UbicacionCPTE_Id"].ToString ();
						// An empty id is replaced with "0" in the row and in the local copy, so
						// comparisons with address rows use the same value.
						if (idup=="") {
							DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["UbicacionCPTE_Id"]="0";
							idup = "0";
						}
						// Origin rows are labelled Remitente with FechaHoraSalida; every other
						// type is labelled Destinatario with FechaHoraLlegada. StringUbicacion is
						// reset at the end of each iteration, so the += inside each branch starts
						// from an empty string.
						StringUbicacion = DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["TipoUbicacion"].ToString () != "Origen" ?
							StringUbicacion += "TipoUbicacion: " + DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["TipoUbicacion"].ToString () + Environment.NewLine +
							"IDUbicacion: " + DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["IDUbicacion"].ToString () + Environment.NewLine +
							"RFCDestinatario: " + DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["RFCRemitenteDestinatario"].ToString () + Environment.NewLine +
							"NombreDestinatario: " + DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["NombreRemitenteDestinatario"].ToString () + Environment.NewLine +
							"NumRegIdTrib: " + DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["NumRegIdTrib"].ToString () + Environment.NewLine +
							"ResidenciaFiscal: " + DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["ResidenciaFiscal"].ToString () + Environment.NewLine +
							"NumEstacion: " + DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["NumEstacion"].ToString () + Environment.NewLine +
							"NombreEstacion: " + DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["NombreEstacion"].ToString () + Environment.NewLine +
							"NavegacionTrafico: " + DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["NavegacionTrafico"].ToString () + Environment.NewLine +
							"FechaHoraLlegada: " + DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["FechaHoraSalidaLlegada"].ToString () + Environment.NewLine +
							"TipoEstacion: " + DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["TipoEstacion"].ToString () + Environment.NewLine +
							"DistanciaRecorrida: " + DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["DistanciaRecorrida"].ToString ()
							:
							StringUbicacion += "TipoUbicacion: " + DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["TipoUbicacion"].ToString () + Environment.NewLine +
							"IDUbicacion: " + DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["IDUbicacion"].ToString () + Environment.NewLine +
							"RFCRemitente: " + DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["RFCRemitenteDestinatario"].ToString () + Environment.NewLine +
							"NombreRemitente: " + DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["NombreRemitenteDestinatario"].ToString () + Environment.NewLine +
							"NumRegIdTrib: " + DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["NumRegIdTrib"].ToString () + Environment.NewLine +
							"ResidenciaFiscal: " + DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["ResidenciaFiscal"].ToString () + Environment.NewLine +
							"NumEstacion: " + DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["NumEstacion"].ToString () + Environment.NewLine +
							"NombreEstacion: " + DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["NombreEstacion"].ToString () + Environment.NewLine +
							"NavegacionTrafico: " + DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["NavegacionTrafico"].ToString () + Environment.NewLine +
							"FechaHoraSalida: " + DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["FechaHoraSalidaLlegada"].ToString () + Environment.NewLine +
							"TipoEstacion: " + DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["TipoEstacion"].ToString () + Environment.NewLine +
							"DistanciaRecorrida: " + DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["DistanciaRecorrida"].ToString ();
						StringCartaPorte+=StringUbicacion;
						DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["InformacionUbicacion"]=StringUbicacion;
						if (DsPDF.Tables.Contains ("DomicilioUbicacionCPTE") == true) {
							for (int dc = 0; dc < DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows.Count; dc++) {
								string dom = DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [dc] ["UbicacionCPTE_Id"].ToString ();
								// Addresses are linked through the UbicacionCPTE_Id that ReadXml
								// generates for nested elements.
								if (idup==dom) {
									string Calle = DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [dc] ["Calle"].ToString ();
									string NumeroExterior = DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [dc] ["NumeroExterior"].ToString ();
									string NumeroInterior = DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [dc] ["NumeroInterior"].ToString ();
									string Colonia = DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [dc] ["Colonia"].ToString ();
									string Localidad = DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [dc] ["Localidad"].ToString ();
									string Referencia = DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [dc] ["Referencia"].ToString ();
									string Municipio = DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [dc] ["Municipio"].ToString ();
									string Estado = DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [dc] ["Estado"].ToString ();
									string Pais = DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [dc] ["Pais"].ToString ();
									string CodigoPostal = DsPDF.Tables ["DomicilioUbicacionCPTE"].Rows [dc] ["CodigoPostal"].ToString ();
									if (StringDomicilio!="") {
										StringDomicilio+=Environment.NewLine;
									}
									StringDomicilio += "Calle: " + Calle + Environment.NewLine + 
										"NumeroExterior: " + NumeroExterior + Environment.NewLine +
										"NumeroInterior: " + NumeroInterior + Environment.NewLine +
										"Colonia: " + Colonia + Environment.NewLine +
										"Localidad: " + Localidad + Environment.NewLine +
										"Referencia: " + Referencia + Environment.NewLine +
										"Municipio: " + Municipio + Environment.NewLine +
										"Estado: " + Estado + Environment.NewLine +
										"Pais: " + Pais + Environment.NewLine +
										"CodigoPostal: " + CodigoPostal +Environment.NewLine;
									StringCartaPorte += Environment.NewLine + StringDomicilio;
									DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["InformacionDomicilio"]=StringDomicilio;
								}
							}
						}
						// The three builders are cleared after each row so one location's text
						// never carries into the next.
						DsPDF.Tables ["UbicacionCPTE"].Rows [ucpte] ["Informacion"]=StringCartaPorte;
						StringCartaPorte="";
						StringUbicacion="";
						StringDomicilio="";
					}
				}
				// Goods-list columns, including LogisticaInversaRecoleccionDevolucion, are added
				// when absent.
				if (DsPDF.Tables.Contains ("MercanciasCPTE") == true) {
					if (DsPDF.Tables["MercanciasCPTE"].Columns.Contains("MercanciasCPTE_Id")==false) {
						DsPDF.Tables["MercanciasCPTE"].Columns.Add("MercanciasCPTE_Id", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciasCPTE"].Columns.Contains("LogisticaInversaRecoleccionDevolucion")==false) {
						DsPDF.Tables["MercanciasCPTE"].Columns.Add("LogisticaInversaRecoleccionDevolucion", Type.GetType("System.String"));
					}
				}
				// Each goods column is added empty when missing, covering the fields of every
				// carta porte version, together with the display fields Informacion,
				// InformacionMercancia and the four Informacion sub-blocks filled below.
				if (DsPDF.Tables.Contains ("MercanciaCPTE") == true) {
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("MercanciaCPTE_Id")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("MercanciaCPTE_Id", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("BienesTransp")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("BienesTransp", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("ClaveSTCC")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("ClaveSTCC", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("Descripcion")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("Descripcion", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("Cantidad")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("Cantidad", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("ClaveUnidad")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("ClaveUnidad", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("Unidad")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("Unidad", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("Dimensiones")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("Dimensiones", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("MaterialPeligroso")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("MaterialPeligroso", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("CveMaterialPeligroso")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("CveMaterialPeligroso", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("Embalaje")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("Embalaje", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("DescripEmbalaje")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("DescripEmbalaje", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("PesoEnKg")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("PesoEnKg", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("ValorMercancia")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("ValorMercancia", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("Moneda")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("Moneda", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("FraccionArancelaria")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("FraccionArancelaria", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("UUIDComercioExt")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("UUIDComercioExt", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("Informacion")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("Informacion", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("InformacionMercancia")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("InformacionMercancia", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("InformacionPedimentos")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("InformacionPedimentos", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("InformacionGuiasIdentificacion")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("InformacionGuiasIdentificacion", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("InformacionCantidadTransporta")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("InformacionCantidadTransporta", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("InformacionDetalleMercancia")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("InformacionDetalleMercancia", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("SectorCOFEPRIS")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("SectorCOFEPRIS", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("NombreIngredienteActivo")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("NombreIngredienteActivo", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("NomQuimico")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("NomQuimico", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("DenominacionGenericaProd")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("DenominacionGenericaProd", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("DenominacionDistintivaProd")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("DenominacionDistintivaProd", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("Fabricante")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("Fabricante", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("FechaCaducidad")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("FechaCaducidad", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("LoteMedicamento")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("LoteMedicamento", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("FormaFarmaceutica")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("FormaFarmaceutica", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("CondicionesEspTransp")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("CondicionesEspTransp", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("RegistroSanitarioFolioAutorizacion")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("RegistroSanitarioFolioAutorizacion", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("PermisoImportacion")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("PermisoImportacion", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("FolioImpoVUCEM")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("FolioImpoVUCEM", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("NumCAS")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("NumCAS", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("RazonSocialEmpImp")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("RazonSocialEmpImp", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("NumRegSanPlagCOFEPRIS")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("NumRegSanPlagCOFEPRIS", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("DatosFabricante")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("DatosFabricante", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("DatosFormulador")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("DatosFormulador", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("DatosMaquilador")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("DatosMaquilador", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("UsoAutorizado")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("UsoAutorizado", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("TipoMateria")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("TipoMateria", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["MercanciaCPTE"].Columns.Contains("DescripcionMateria")==false) {
						DsPDF.Tables["MercanciaCPTE"].Columns.Add("DescripcionMateria", Type.GetType("System.String"));
					}
				}
				// PedimentosCPTE holds 2.0 Pedimentos and 3.x DocumentacionAduanera. The Pedimento
				// column exists through the NumPedimento rename or is added here.
				if (DsPDF.Tables.Contains ("PedimentosCPTE") == true) {
					if (DsPDF.Tables["PedimentosCPTE"].Columns.Contains("PedimentosCPTE_Id")==false) {
						DsPDF.Tables["PedimentosCPTE"].Columns.Add("PedimentosCPTE_Id", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["PedimentosCPTE"].Columns.Contains("Pedimento")==false) {
						DsPDF.Tables["PedimentosCPTE"].Columns.Add("Pedimento", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["PedimentosCPTE"].Columns.Contains("TipoDocumento")==false) {
						DsPDF.Tables["PedimentosCPTE"].Columns.Add("TipoDocumento", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["PedimentosCPTE"].Columns.Contains("IdentDocAduanero")==false) {
						DsPDF.Tables["PedimentosCPTE"].Columns.Add("IdentDocAduanero", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["PedimentosCPTE"].Columns.Contains("RFCImpo")==false) {
						DsPDF.Tables["PedimentosCPTE"].Columns.Add("RFCImpo", Type.GetType("System.String"));
					}
				}
				if (DsPDF.Tables.Contains ("IdentificacionVehicularCPTE") == true) {
					if (DsPDF.Tables["IdentificacionVehicularCPTE"].Columns.Contains("IdentificacionVehicularCPTE_Id")==false) {
						DsPDF.Tables["IdentificacionVehicularCPTE"].Columns.Add("IdentificacionVehicularCPTE_Id", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["IdentificacionVehicularCPTE"].Columns.Contains("PesoBrutoVehicular")==false) {
						DsPDF.Tables["IdentificacionVehicularCPTE"].Columns.Add("PesoBrutoVehicular", Type.GetType("System.String"));
					}
				}
				if (DsPDF.Tables.Contains ("GuiasIdentificacionCPTE") == true) {
					if (DsPDF.Tables["GuiasIdentificacionCPTE"].Columns.Contains("NumeroGuiaIdentificacion")==false) {
						DsPDF.Tables["GuiasIdentificacionCPTE"].Columns.Add("NumeroGuiaIdentificacion", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["GuiasIdentificacionCPTE"].Columns.Contains("DescripGuiaIdentificacion")==false) {
						DsPDF.Tables["GuiasIdentificacionCPTE"].Columns.Add("DescripGuiaIdentificacion", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["GuiasIdentificacionCPTE"].Columns.Contains("PesoGuiaIdentificacion")==false) {
						DsPDF.Tables["GuiasIdentificacionCPTE"].Columns.Add("PesoGuiaIdentificacion", Type.GetType("System.String"));
					}
				}
				if (DsPDF.Tables.Contains ("CantidadTransportaCPTE") == true) {
					if (DsPDF.Tables["CantidadTransportaCPTE"].Columns.Contains("Cantidad")==false) {
						DsPDF.Tables["CantidadTransportaCPTE"].Columns.Add("Cantidad", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["CantidadTransportaCPTE"].Columns.Contains("IDOrigen")==false) {
						DsPDF.Tables["CantidadTransportaCPTE"].Columns.Add("IDOrigen", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["CantidadTransportaCPTE"].Columns.Contains("IDDestino")==false) {
						DsPDF.Tables["CantidadTransportaCPTE"].Columns.Add("IDDestino", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["CantidadTransportaCPTE"].Columns.Contains("CvesTransporte")==false) {
						DsPDF.Tables["CantidadTransportaCPTE"].Columns.Add("CvesTransporte", Type.GetType("System.String"));
					}
				}
				if (DsPDF.Tables.Contains ("DetalleMercanciaCPTE") == true) {
					if (DsPDF.Tables["DetalleMercanciaCPTE"].Columns.Contains("UnidadPesoMerc")==false) {
						DsPDF.Tables["DetalleMercanciaCPTE"].Columns.Add("UnidadPesoMerc", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DetalleMercanciaCPTE"].Columns.Contains("PesoBruto")==false) {
						DsPDF.Tables["DetalleMercanciaCPTE"].Columns.Add("PesoBruto", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DetalleMercanciaCPTE"].Columns.Contains("PesoNeto")==false) {
						DsPDF.Tables["DetalleMercanciaCPTE"].Columns.Add("PesoNeto", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DetalleMercanciaCPTE"].Columns.Contains("PesoTara")==false) {
						DsPDF.Tables["DetalleMercanciaCPTE"].Columns.Add("PesoTara", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DetalleMercanciaCPTE"].Columns.Contains("NumPiezas")==false) {
						DsPDF.Tables["DetalleMercanciaCPTE"].Columns.Add("NumPiezas", Type.GetType("System.String"));
					}
				}
				// For each good, the text is one block of goods fields, then its pedimentos,
				// guides, quantities and details, each matched on MercanciaCPTE_Id. Each part is
				// also stored in its own column.
				if (DsPDF.Tables.Contains ("MercanciaCPTE") == true) {
					string StringCartaPorte = "";
					string StringMercancia = "";
					string StringPedimentos = "";
					string StringGuiaIdentificaciones = "";
					string StringCantidadTransporta = "";
					string StringDetalleMercancia = "";
					for (int msc = 0; msc < DsPDF.Tables ["MercanciaCPTE"].Rows.Count; msc++) {
						// Empty ids become "0", as for locations, so matching against child rows
						// works either way.
						string idMercancia = DsPDF.Tables ["MercanciaCPTE"].Rows [msc] ["MercanciaCPTE_Id"].ToString ();
						if (idMercancia=="") {
							DsPDF.Tables ["MercanciaCPTE"].Rows [msc] ["MercanciaCPTE_Id"]="0";
							idMercancia = "0";
						}
						string BienesTransp = DsPDF.Tables ["MercanciaCPTE"].Rows [msc] ["BienesTransp"].ToString ();
						string ClaveSTCC = DsPDF.Tables ["MercanciaCPTE"].Rows [msc] ["ClaveSTCC"].ToString ();
						string DescripcionMercancia = DsPDF.Tables ["MercanciaCPTE"].Rows [msc] ["Descripcion"].ToString ();
						string CantidadMercancia = DsPDF.Tables ["MercanciaCPTE"].Rows [msc] ["Cantidad"].ToString ();
						string ClaveUnidad = DsPDF.Tables ["MercanciaCPTE"].Rows [msc] ["ClaveUnidad"].ToString ();
						string Unidad = DsPDF.Tables ["MercanciaCPTE"].Rows [msc] ["Unidad"].ToString ();
						string Dimensiones = DsPDF.Tables ["MercanciaCPTE"].Rows [msc] ["Dimensiones"].ToString ();
						string MaterialPeligroso = DsPDF.Tables ["MercanciaCPTE"].Rows [msc] ["MaterialPeligroso"].ToString ();
						string CveMaterialPeligroso = DsPDF.Tables ["MercanciaCPTE"].Rows [msc] ["CveMaterialPeligroso"].ToString ();
						string Embalaje = DsPDF.Tables ["MercanciaCPTE"].Rows [msc] ["Embalaje"].ToString ();
						string DescripEmbalaje = DsPDF.Tables ["MercanciaCPTE"].Rows [msc] ["DescripEmbalaje"].ToString ();
						string PesoEnKg = DsPDF.Tables ["MercanciaCPTE"].Rows [msc] ["PesoEnKg"].ToString ();
						string ValorMercancia = DsPDF.Tables ["MercanciaCPTE"].Rows [msc] ["ValorMercancia"].ToString ();
						string MonedaMer = DsPDF.Tables ["MercanciaCPTE"].Rows [msc] ["Moneda"].ToString ();
						string FraccionArancelaria = DsPDF.Tables ["MercanciaCPTE"].Rows [msc] ["FraccionArancelaria"].ToString ();
						string UUIDComercioExt = DsPDF.Tables ["MercanciaCPTE"].Rows [msc] ["UUIDComercioExt"].ToString ();
						StringMercancia = "BienesTransp: " + BienesTransp + Environment.NewLine +
							"ClaveSTCC: " + ClaveSTCC + Environment.NewLine +
							"Descripcion: " + DescripcionMercancia + Environment.NewLine +
							"Cantidad: " + CantidadMercancia + Environment.NewLine +
							"ClaveUnidad: " + ClaveUnidad + Environment.NewLine +
							"Unidad: " + Unidad + Environment.NewLine +
							"Dimensiones: " + Dimensiones + Environment.NewLine +
							"MaterialPeligroso: " + MaterialPeligroso + Environment.NewLine +
							"CveMaterialPeligroso: " + CveMaterialPeligroso + Environment.NewLine +
							"Embalaje: " + Embalaje + Environment.NewLine +
							"DescripEmbalaje: " + DescripEmbalaje + Environment.NewLine +
							"PesoEnKg: " + PesoEnKg + Environment.NewLine +
							"ValorMercancia: " + ValorMercancia + Environment.NewLine +
							"Moneda: " + MonedaMer + Environment.NewLine +
							"FraccionArancelaria: " + FraccionArancelaria + Environment.NewLine +
							"UUIDComercioExt: " + UUIDComercioExt
							;
						// The combined text starts with a NewLine because StringCartaPorte is
						// empty on the first append.
						StringCartaPorte=StringCartaPorte+Environment.NewLine+StringMercancia;
						DsPDF.Tables ["MercanciaCPTE"].Rows [msc] ["InformacionMercancia"]=StringMercancia;
						if (DsPDF.Tables.Contains("PedimentosCPTE") == true) {
							for (int pd = 0; pd < DsPDF.Tables ["PedimentosCPTE"].Rows.Count; pd++) {
								string idMercanciaPedimento = DsPDF.Tables ["PedimentosCPTE"].Rows [pd] ["MercanciaCPTE_Id"].ToString ();
								// Every matching pedimento adds a "Pedimento: " line. The column
								// receives the accumulated list after each match, so it ends with
								// all of them.
								if (idMercancia==idMercanciaPedimento) {
									string Pedimento = DsPDF.Tables ["PedimentosCPTE"].Rows [pd] ["Pedimento"].ToString ();
									if (StringPedimentos!="") {
										StringPedimentos+=Environment.NewLine;
									}
									StringPedimentos += "Pedimento: " + Pedimento;
									StringCartaPorte += Environment.NewLine + StringPedimentos;
									DsPDF.Tables ["MercanciaCPTE"].Rows [msc] ["InformacionPedimentos"]=StringPedimentos;
								}
							}
						}
						if (DsPDF.Tables.Contains("GuiasIdentificacionCPTE") == true) {
							for (int gd = 0; gd < DsPDF.Tables ["GuiasIdentificacionCPTE"].Rows.Count; gd++) {
								string idMercanciaGuia = DsPDF.Tables ["GuiasIdentificacionCPTE"].Rows [gd] ["MercanciaCPTE_Id"].ToString ();
								if (idMercancia==idMercanciaGuia) {
									string NumeroGuiaIdentificacion = DsPDF.Tables ["GuiasIdentificacionCPTE"].Rows [gd] ["NumeroGuiaIdentificacion"].ToString ();
									string DescripGuiaIdentificacion = DsPDF.Tables ["GuiasIdentificacionCPTE"].Rows [gd] ["DescripGuiaIdentificacion"].ToString ();
									string PesoGuiaIdentificacion = DsPDF.Tables ["GuiasIdentificacionCPTE"].Rows [gd] ["PesoGuiaIdentificacion"].ToString ();
									if (StringGuiaIdentificaciones!="") {
										StringGuiaIdentificaciones+=Environment.NewLine;
									}
									// Each matching guide adds three lines, Numero, Descripcion
									// and Peso, separated from the previous guide by a NewLine.
									StringGuiaIdentificaciones += "Numero: " + NumeroGuiaIdentificacion + Environment.NewLine +
										"Descripcion: " + DescripGuiaIdentificacion + Environment.NewLine +
										"Peso: " + PesoGuiaIdentificacion;
									StringCartaPorte += Environment.NewLine + StringGuiaIdentificaciones;
									DsPDF.Tables ["MercanciaCPTE"].Rows [msc] ["InformacionGuiasIdentificacion"]=StringGuiaIdentificaciones;
								}
							}
						}
						if (DsPDF.Tables.Contains("CantidadTransportaCPTE") == true) {
							for (int ct = 0; ct < DsPDF.Tables ["CantidadTransportaCPTE"].Rows.Count; ct++) {
								string idMercanciaCantidad = DsPDF.Tables ["CantidadTransportaCPTE"].Rows [ct] ["MercanciaCPTE_Id"].ToString ();
								if (idMercancia==idMercanciaCantidad) {
									string Cantidad = DsPDF.Tables ["CantidadTransportaCPTE"].Rows [ct] ["Cantidad"].ToString ();
									string IDOrigen = DsPDF.Tables ["CantidadTransportaCPTE"].Rows [ct] ["IDOrigen"].ToString ();
									string IDDestino = DsPDF.Tables ["CantidadTransportaCPTE"].Rows [ct] ["IDDestino"].ToString ();
									string CvesTransporte = DsPDF.Tables ["CantidadTransportaCPTE"].Rows [ct] ["CvesTransporte"].ToString ();
									if (StringCantidadTransporta!="") {
										StringCantidadTransporta+=Environment.NewLine;
									}
									// Each matching quantity entry adds four lines, with Cantidad,
									// IDOrigen, IDDestino and CvesTransporte.
									StringCantidadTransporta += 
										"Cantidad: " + Cantidad + Environment.NewLine +
										"IDOrigen: " + IDOrigen + Environment.NewLine +
										"IDDestino: " + IDDestino + Environment.NewLine +
										"CvesTransporte: " + CvesTransporte;
									StringCartaPorte += Environment.NewLine + StringCantidadTransporta;
									DsPDF.Tables ["MercanciaCPTE"].Rows [msc] ["InformacionCantidadTransporta"]=StringCantidadTransporta;
								}
							}
						}
						if (DsPDF.Tables.Contains("DetalleMercanciaCPTE") == true) {
							for (int dm = 0; dm < DsPDF.Tables ["DetalleMercanciaCPTE"].Rows.Count; dm++) {
								string idMercanciaDetalle = DsPDF.Tables ["DetalleMercanciaCPTE"].Rows [dm] ["MercanciaCPTE_Id"].ToString ();
								if (idMercancia==idMercanciaDetalle) {
									string UnidadPeso = DsPDF.Tables ["DetalleMercanciaCPTE"].Rows [dm] ["UnidadPesoMerc"].ToString ();
									string PesoBruto = DsPDF.Tables ["DetalleMercanciaCPTE"].Rows [dm] ["PesoBruto"].ToString ();
									string PesoNeto = DsPDF.Tables ["DetalleMercanciaCPTE"].Rows [dm] ["PesoNeto"].ToString ();
									string PesoTara = DsPDF.Tables ["DetalleMercanciaCPTE"].Rows [dm] ["PesoTara"].ToString ();
									string NumPiezas = DsPDF.Tables ["DetalleMercanciaCPTE"].Rows [dm] ["NumPiezas"].ToString ();
									if (StringDetalleMercancia!="") {
										StringDetalleMercancia+=Environment.NewLine;
									}
									// Each matching detail adds five lines, from unit of weight
									// through number of pieces.
									StringDetalleMercancia += 
										"UnidadPeso: " + UnidadPeso + Environment.NewLine +
										"PesoBruto: " + PesoBruto + Environment.NewLine +
										"PesoNeto: " + PesoNeto + Environment.NewLine +
										"PesoTara: " + PesoTara + Environment.NewLine +
										"NumPiezas: " + NumPiezas;
									StringCartaPorte += Environment.NewLine + StringDetalleMercancia;
									DsPDF.Tables ["MercanciaCPTE"].Rows [msc] ["InformacionDetalleMercancia"]=StringDetalleMercancia;
								}
							}
						}
						// The combined text is stored and all builders are cleared, so the next
						// good starts empty.
						DsPDF.Tables ["MercanciaCPTE"].Rows [msc] ["Informacion"]=StringCartaPorte;
						StringCartaPorte="";
						StringMercancia="";
						StringPedimentos="";
						StringGuiaIdentificaciones="";
						StringCantidadTransporta="";
						StringDetalleMercancia="";
					}
				}
				// Figure columns and their display fields are added so the text builder below can
				// read every field without checking for it.
				if (DsPDF.Tables.Contains ("TiposFiguraCPTE") == true) {
					if (DsPDF.Tables["TiposFiguraCPTE"].Columns.Contains("TiposFiguraCPTE_Id")==false) {
						DsPDF.Tables["TiposFiguraCPTE"].Columns.Add("TiposFiguraCPTE_Id", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["TiposFiguraCPTE"].Columns.Contains("RFCFigura")==false) {
						DsPDF.Tables["TiposFiguraCPTE"].Columns.Add("RFCFigura", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["TiposFiguraCPTE"].Columns.Contains("NumLicencia")==false) {
						DsPDF.Tables["TiposFiguraCPTE"].Columns.Add("NumLicencia", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["TiposFiguraCPTE"].Columns.Contains("NombreFigura")==false) {
						DsPDF.Tables["TiposFiguraCPTE"].Columns.Add("NombreFigura", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["TiposFiguraCPTE"].Columns.Contains("NumRegIdTribFigura")==false) {
						DsPDF.Tables["TiposFiguraCPTE"].Columns.Add("NumRegIdTribFigura", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["TiposFiguraCPTE"].Columns.Contains("ResidenciaFiscalFigura")==false) {
						DsPDF.Tables["TiposFiguraCPTE"].Columns.Add("ResidenciaFiscalFigura", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["TiposFiguraCPTE"].Columns.Contains("Informacion")==false) {
						DsPDF.Tables["TiposFiguraCPTE"].Columns.Add("Informacion", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["TiposFiguraCPTE"].Columns.Contains("InformacionTiposFigura")==false) {
						DsPDF.Tables["TiposFiguraCPTE"].Columns.Add("InformacionTiposFigura", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["TiposFiguraCPTE"].Columns.Contains("InformacionDomicilio")==false) {
						DsPDF.Tables["TiposFiguraCPTE"].Columns.Add("InformacionDomicilio", Type.GetType("System.String"));
					}
				}
				// Address completion and catalog lookups repeat the location logic for the
				// figures' addresses, using the same five colony arrays and the locality array.
				if (DsPDF.Tables.Contains ("DomicilioTiposFiguraCPTE") == true) {
					if (DsPDF.Tables["DomicilioTiposFiguraCPTE"].Columns.Contains("Calle")==false) {
						DsPDF.Tables["DomicilioTiposFiguraCPTE"].Columns.Add("Calle", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DomicilioTiposFiguraCPTE"].Columns.Contains("NumeroExterior")==false) {
						DsPDF.Tables["DomicilioTiposFiguraCPTE"].Columns.Add("NumeroExterior", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DomicilioTiposFiguraCPTE"].Columns.Contains("NumeroInterior")==false) {
						DsPDF.Tables["DomicilioTiposFiguraCPTE"].Columns.Add("NumeroInterior", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DomicilioTiposFiguraCPTE"].Columns.Contains("Colonia")==false) {
						DsPDF.Tables["DomicilioTiposFiguraCPTE"].Columns.Add("Colonia", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DomicilioTiposFiguraCPTE"].Columns.Contains("ColoniaDescripcion")==false) {
						DsPDF.Tables["DomicilioTiposFiguraCPTE"].Columns.Add("ColoniaDescripcion", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DomicilioTiposFiguraCPTE"].Columns.Contains("Localidad")==false) {
						DsPDF.Tables["DomicilioTiposFiguraCPTE"].Columns.Add("Localidad", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DomicilioTiposFiguraCPTE"].Columns.Contains("LocalidadDescripcion")==false) {
						DsPDF.Tables["DomicilioTiposFiguraCPTE"].Columns.Add("LocalidadDescripcion", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DomicilioTiposFiguraCPTE"].Columns.Contains("Referencia")==false) {
						DsPDF.Tables["DomicilioTiposFiguraCPTE"].Columns.Add("Referencia", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DomicilioTiposFiguraCPTE"].Columns.Contains("Municipio")==false) {
						DsPDF.Tables["DomicilioTiposFiguraCPTE"].Columns.Add("Municipio", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DomicilioTiposFiguraCPTE"].Columns.Contains("Estado")==false) {
						DsPDF.Tables["DomicilioTiposFiguraCPTE"].Columns.Add("Estado", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DomicilioTiposFiguraCPTE"].Columns.Contains("Pais")==false) {
						DsPDF.Tables["DomicilioTiposFiguraCPTE"].Columns.Add("Pais", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DomicilioTiposFiguraCPTE"].Columns.Contains("CodigoPostal")==false) {
						DsPDF.Tables["DomicilioTiposFiguraCPTE"].Columns.Add("CodigoPostal", Type.GetType("System.String"));
					}
					//obtener descripciones bajadas de catálogos, catalogos
					Catalogos catalogos = new Catalogos();
					string [,] catalogo1=catalogos.arrayCatalogoColonias1;
					string [,] catalogo2=catalogos.arrayCatalogoColonias2;
					string [,] catalogo3=catalogos.arrayCatalogoColonias3;
					string [,] catalogo4=catalogos.arrayCatalogoColonias4;
					string [,] catalogo5=catalogos.arrayCatalogoColonias5;
					int i1=0;
					string codigoPostal, claveColonia;
					while (i1<DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows.Count) {
						if (DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [i1] ["CodigoPostal"]==null) {
							DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [i1] ["CodigoPostal"]="";
						}
						if (DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [i1] ["Colonia"]==null) {
							DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [i1] ["Colonia"]="";
						}
						codigoPostal = DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [i1] ["CodigoPostal"].ToString ();
						claveColonia = DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [i1] ["Colonia"].ToString ();
						DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [i1] ["ColoniaDescripcion"]=claveColonia;
						int numeroColonia;
						// Same rule as for locations: numeric key, non-empty postal code, one
						// array chosen by range, exact string match.
						if (int.TryParse (claveColonia, out numeroColonia) && claveColonia!="" && codigoPostal!="") {
							if (numeroColonia>=1 && numeroColonia<=999) {
								for (int i2 = 0; i2 < catalogo1.GetLength(0); i2++) {
									string claveColoniaCatalogo=catalogo1[i2,0];
									string codigoPostalCatalogo=catalogo1[i2,1];
									if (claveColonia==claveColoniaCatalogo && codigoPostal==codigoPostalCatalogo) {
										DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [i1] ["ColoniaDescripcion"] = claveColonia + " " + catalogo1 [i2, 2];
										break;
									}
								}
							}
							if (numeroColonia>=1000 && numeroColonia<=1803) {
								for (int i2 = 0; i2 < catalogo2.GetLength(0); i2++) {
									string claveColoniaCatalogo=catalogo2[i2,0];
									string codigoPostalCatalogo=catalogo2[i2,1];
									if (claveColonia==claveColoniaCatalogo && codigoPostal==codigoPostalCatalogo) {
										DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [i1] ["ColoniaDescripcion"] = claveColonia + " " + catalogo2 [i2, 2];
										break;
									}
								}
							}
							if (numeroColonia>=1804 && numeroColonia<=2706) {
								for (int i2 = 0; i2 < catalogo3.GetLength(0); i2++) {
									string claveColoniaCatalogo=catalogo3[i2,0];
									string codigoPostalCatalogo=catalogo3[i2,1];
									if (claveColonia==claveColoniaCatalogo && codigoPostal==codigoPostalCatalogo) {
										DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [i1] ["ColoniaDescripcion"] = claveColonia + " " + catalogo3 [i2, 2];
										break;
									}
								}
							}
							if (numeroColonia>=2707 && numeroColonia<=4294) {
								for (int i2 = 0; i2 < catalogo4.GetLength(0); i2++) {
									string claveColoniaCatalogo=catalogo4[i2,0];
									string codigoPostalCatalogo=catalogo4[i2,1];
									if (claveColonia==claveColoniaCatalogo && codigoPostal==codigoPostalCatalogo) {
										DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [i1] ["ColoniaDescripcion"] = claveColonia + " " + catalogo4 [i2, 2];
										break;
									}
								}
							}
							if (numeroColonia>=4295 && numeroColonia<=5791) {
								for (int i2 = 0; i2 < catalogo5.GetLength(0); i2++) {
									string claveColoniaCatalogo=catalogo5[i2,0];
									string codigoPostalCatalogo=catalogo5[i2,1];
									if (claveColonia==claveColoniaCatalogo && codigoPostal==codigoPostalCatalogo) {
										DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [i1] ["ColoniaDescripcion"] = claveColonia + " " + catalogo5 [i2, 2];
										break;
									}
								}
							}
						}
						i1++;
					}
					//localidades
					string [,] catalogoLocalidad=catalogos.arrayCatalogoLocalidad;
					int h1=0;
					string claveEstado, claveLocalidad;
					while (h1<DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows.Count) {
						if (DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [h1] ["Estado"]==null) {
							DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [h1] ["Estado"]="";
						}
						if (DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [h1] ["Localidad"]==null) {
							DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [h1] ["Localidad"]="";
						}
						claveEstado = DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [h1] ["Estado"].ToString ();
						claveLocalidad = DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [h1] ["Localidad"].ToString ();
						DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [h1] ["LocalidadDescripcion"]=claveLocalidad;
						// Locality text is resolved only when both state and locality are present.
						if (claveEstado!="" && claveLocalidad!="") {
							for (int h2 = 0; h2 < catalogoLocalidad.GetLength(0); h2++) {
								string claveLocalidadCatalogo=catalogoLocalidad[h2,0];
								string estadoCatalogo=catalogoLocalidad[h2,1];
								if (claveLocalidadCatalogo==claveLocalidad && estadoCatalogo==claveEstado) {
									DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [h1] ["LocalidadDescripcion"] = claveLocalidad + " " + catalogoLocalidad[h2,2];
									break;
								}
							}
						}
						h1++;
					}
				}
				// Each figure's block is followed by its matched addresses, linked through
				// TiposFiguraCPTE_Id; empty ids become "0".
				if (DsPDF.Tables.Contains ("TiposFiguraCPTE") == true) {
					string StringCartaPorte = "";
					string StringTiposFigura = "";
					string StringDomicilio = "";
					for (int tfc = 0; tfc < DsPDF.Tables ["TiposFiguraCPTE"].Rows.Count; tfc++) {
						string idtfc = DsPDF.Tables ["TiposFiguraCPTE"].Rows [tfc] ["TiposFiguraCPTE_Id"].ToString ();
						if (idtfc=="") {
							DsPDF.Tables ["TiposFiguraCPTE"].Rows [tfc] ["TiposFiguraCPTE_Id"]="0";
							idtfc = "0";
						}
						string tpFigura = DsPDF.Tables ["TiposFiguraCPTE"].Rows [tfc] ["TipoFigura"].ToString ();
						string RFCFigura = DsPDF.Tables ["TiposFiguraCPTE"].Rows [tfc] ["RFCFigura"].ToString ();
						string NumLicencia = DsPDF.Tables ["TiposFiguraCPTE"].Rows [tfc] ["NumLicencia"].ToString ();
						string NombreFigura = DsPDF.Tables ["TiposFiguraCPTE"].Rows [tfc] ["NombreFigura"].ToString ();
						string NumRegIdTribFigura = DsPDF.Tables ["TiposFiguraCPTE"].Rows [tfc] ["NumRegIdTribFigura"].ToString ();
						string ResidenciaFiscalFigura = DsPDF.Tables ["TiposFiguraCPTE"].Rows [tfc] ["ResidenciaFiscalFigura"].ToString ();
						StringTiposFigura = StringTiposFigura +
						"TipoFigura: " + tpFigura + Environment.NewLine +
						"RFCFigura: " + RFCFigura + Environment.NewLine +
						"NumLicencia: " + NumLicencia + Environment.NewLine +
						"NombreFigura: " + NombreFigura + Environment.NewLine +
						"NumRegIdTribFigura: " + NumRegIdTribFigura + Environment.NewLine +
						"ResidenciaFiscalFigura: " + ResidenciaFiscalFigura;
						StringCartaPorte=StringCartaPorte+Environment.NewLine+StringTiposFigura;
						DsPDF.Tables ["TiposFiguraCPTE"].Rows [tfc] ["InformacionTiposFigura"]=StringTiposFigura;
						if (DsPDF.Tables.Contains ("DomicilioTiposFiguraCPTE") == true) {
							for (int dtfc = 0; dtfc < DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows.Count; dtfc++) {
								string domtfc = DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [dtfc] ["TiposFiguraCPTE_Id"].ToString ();
								if (idtfc==domtfc) {
									string Calle = DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [dtfc] ["Calle"].ToString ();
									string NumeroExterior = DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [dtfc] ["NumeroExterior"].ToString ();
									string NumeroInterior = DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [dtfc] ["NumeroInterior"].ToString ();
									string Colonia = DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [dtfc] ["Colonia"].ToString ();
									string Localidad = DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [dtfc] ["Localidad"].ToString ();
									string Referencia = DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [dtfc] ["Referencia"].ToString ();
									string Municipio = DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [dtfc] ["Municipio"].ToString ();
									string Estado = DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [dtfc] ["Estado"].ToString ();
									string Pais = DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [dtfc] ["Pais"].ToString ();
									string CodigoPostal = DsPDF.Tables ["DomicilioTiposFiguraCPTE"].Rows [dtfc] ["CodigoPostal"].ToString ();
									if (StringDomicilio!="") {
										StringDomicilio+=Environment.NewLine;
									}
									StringDomicilio += "Calle: " + Calle + Environment.NewLine + 
										"NumeroExterior: " + NumeroExterior + Environment.NewLine +
										"NumeroInterior: " + NumeroInterior + Environment.NewLine +
										"Colonia: " + Colonia + Environment.NewLine +
										"Localidad: " + Localidad + Environment.NewLine +
										"Referencia: " + Referencia + Environment.NewLine +
										"Municipio: " + Municipio + Environment.NewLine +
										"Estado: " + Estado + Environment.NewLine +
										"Pais: " + Pais + Environment.NewLine +
										"CodigoPostal: " + CodigoPostal;
									StringCartaPorte += Environment.NewLine + StringDomicilio;
									DsPDF.Tables ["TiposFiguraCPTE"].Rows [tfc] ["InformacionDomicilio"]=StringDomicilio;
								}
							}
						}
						DsPDF.Tables ["TiposFiguraCPTE"].Rows [tfc] ["Informacion"]=StringCartaPorte;
						StringCartaPorte="";
						StringTiposFigura="";
						StringDomicilio="";
					}
				}
				//complemento de notarios
				if (DsPDF.Tables.Contains ("DatosEnajenante") == true) {
					if (DsPDF.Tables["DatosEnajenante"].Columns.Contains("Porcentaje") == false) {
						DsPDF.Tables["DatosEnajenante"].Columns.Add("Porcentaje", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DatosEnajenante"].Columns.Contains("Nombre") == false) {
						DsPDF.Tables["DatosEnajenante"].Columns.Add("Nombre", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DatosEnajenante"].Columns.Contains("ApellidoPaterno") == false) {
						DsPDF.Tables["DatosEnajenante"].Columns.Add("ApellidoPaterno", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DatosEnajenante"].Columns.Contains("ApellidoMaterno") == false) {
						DsPDF.Tables["DatosEnajenante"].Columns.Add("ApellidoMaterno", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DatosEnajenante"].Columns.Contains("RFC") == false) {
						DsPDF.Tables["DatosEnajenante"].Columns.Add("RFC", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DatosEnajenante"].Columns.Contains("CURP") == false) {
						DsPDF.Tables["DatosEnajenante"].Columns.Add("CURP", Type.GetType("System.String"));
					}
				}
				if (DsPDF.Tables.Contains ("DatosAdquiriente") == true) {
					if (DsPDF.Tables["DatosAdquiriente"].Columns.Contains("Porcentaje") == false) {
						DsPDF.Tables["DatosAdquiriente"].Columns.Add("Porcentaje", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DatosAdquiriente"].Columns.Contains("Nombre") == false) {
						DsPDF.Tables["DatosAdquiriente"].Columns.Add("Nombre", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DatosAdquiriente"].Columns.Contains("ApellidoPaterno") == false) {
						DsPDF.Tables["DatosAdquiriente"].Columns.Add("ApellidoPaterno", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DatosAdquiriente"].Columns.Contains("ApellidoMaterno") == false) {
						DsPDF.Tables["DatosAdquiriente"].Columns.Add("ApellidoMaterno", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DatosAdquiriente"].Columns.Contains("RFC") == false) {
						DsPDF.Tables["DatosAdquiriente"].Columns.Add("RFC", Type.GetType("System.String"));
					}
					if (DsPDF.Tables["DatosAdquiriente"].Columns.Contains("CURP") == false) {
						DsPDF.Tables["DatosAdquiriente"].Columns.Add("CURP", Type.GetType("System.String"));
					}
				}
				if (DsPDF.Tables.Contains ("DatosEnajenante") == true) {
					string StringEnajenante = "";
					for (int e = 0; e < DsPDF.Tables ["DatosEnajenante"].Rows.Count; e++) {
						// A blank Porcentaje is shown as 100.00, meaning a single owner of the
						// whole share.
						if (DsPDF.Tables ["DatosEnajenante"].Rows [e] ["Porcentaje"] == null) {
							DsPDF.Tables ["DatosEnajenante"].Rows [e] ["Porcentaje"] = "100.00";
						} else if (DsPDF.Tables ["DatosEnajenante"].Rows [e] ["Porcentaje"].ToString () == "") {
							DsPDF.Tables ["DatosEnajenante"].Rows [e] ["Porcentaje"] = "100.00";
						}
						if (DsPDF.Tables ["DatosEnajenante"].Rows [e] ["Nombre"] == null)
							DsPDF.Tables ["DatosEnajenante"].Rows [e] ["Nombre"] = "";
						if (DsPDF.Tables ["DatosEnajenante"].Rows [e] ["ApellidoPaterno"] == null)
							DsPDF.Tables ["DatosEnajenante"].Rows [e] ["ApellidoPaterno"] = "";
						if (DsPDF.Tables ["DatosEnajenante"].Rows [e] ["ApellidoMaterno"] == null)
							DsPDF.Tables ["DatosEnajenante"].Rows [e] ["ApellidoMaterno"] = "";
						if (DsPDF.Tables ["DatosEnajenante"].Rows [e] ["RFC"] == null)
							DsPDF.Tables ["DatosEnajenante"].Rows [e] ["RFC"] = "";
						if (DsPDF.Tables ["DatosEnajenante"].Rows [e] ["CURP"] == null)
							DsPDF.Tables ["DatosEnajenante"].Rows [e] ["CURP"] = "";
						// Each seller adds six labelled lines and a blank line. With two sellers,
						// row 0's Nombre ends up holding both blocks one after the other.
						StringEnajenante = StringEnajenante +
						"Nombre: " + DsPDF.Tables ["DatosEnajenante"].Rows [e] ["Nombre"].ToString () + Environment.NewLine +
						"Apellido Paterno: " + DsPDF.Tables ["DatosEnajenante"].Rows [e] ["ApellidoPaterno"].ToString () + Environment.NewLine +
						"Apellido Materno: " + DsPDF.Tables ["DatosEnajenante"].Rows [e] ["ApellidoMaterno"].ToString () + Environment.NewLine +
						"RFC: " + DsPDF.Tables ["DatosEnajenante"].Rows [e] ["RFC"].ToString () + Environment.NewLine +
						"CURP: " + DsPDF.Tables ["DatosEnajenante"].Rows [e] ["CURP"].ToString () + Environment.NewLine +
						"Porcentaje: " + DsPDF.Tables ["DatosEnajenante"].Rows [e] ["Porcentaje"].ToString () + Environment.NewLine + Environment.NewLine;
					}
					// The combined text overwrites the first row's Nombre. The report shows all
					// sellers through that one field, and the first seller's own name is now
					// inside that text.
					DsPDF.Tables ["DatosEnajenante"].Rows [0] ["Nombre"] = StringEnajenante;
				}
				if (DsPDF.Tables.Contains ("DatosAdquiriente") == true) {
					string StringAdquiriente = "";
					for (int a = 0; a < DsPDF.Tables ["DatosAdquiriente"].Rows.Count; a++) {
						if (DsPDF.Tables ["DatosAdquiriente"].Rows [a] ["Porcentaje"] == null) {
							DsPDF.Tables ["DatosAdquiriente"].Rows [a] ["Porcentaje"] = "100.00";
						} else if (DsPDF.Tables ["DatosAdquiriente"].Rows [a] ["Porcentaje"].ToString () == "") {
							DsPDF.Tables ["DatosAdquiriente"].Rows [a] ["Porcentaje"] = "100.00";
						}
						if (DsPDF.Tables ["DatosAdquiriente"].Rows [a] ["Nombre"] == null)
							DsPDF.Tables ["DatosAdquiriente"].Rows [a] ["Nombre"] = "";
						if (DsPDF.Tables ["DatosAdquiriente"].Rows [a] ["ApellidoPaterno"] == null)
							DsPDF.Tables ["DatosAdquiriente"].Rows [a] ["ApellidoPaterno"] = "";
						if (DsPDF.Tables ["DatosAdquiriente"].Rows [a] ["ApellidoMaterno"] == null)
							DsPDF.Tables ["DatosAdquiriente"].Rows [a] ["ApellidoMaterno"] = "";
						if (DsPDF.Tables ["DatosAdquiriente"].Rows [a] ["RFC"] == null)
							DsPDF.Tables ["DatosAdquiriente"].Rows [a] ["RFC"] = "";
						if (DsPDF.Tables ["DatosAdquiriente"].Rows [a] ["CURP"] == null)
							DsPDF.Tables ["DatosAdquiriente"].Rows [a] ["CURP"] = "";
						StringAdquiriente = StringAdquiriente +
						"Nombre: " + DsPDF.Tables ["DatosAdquiriente"].Rows [a] ["Nombre"].ToString () + Environment.NewLine +
						"Apellido Paterno: " + DsPDF.Tables ["DatosAdquiriente"].Rows [a] ["ApellidoPaterno"].ToString () + Environment.NewLine +
						"Apellido Materno: " + DsPDF.Tables ["DatosAdquiriente"].Rows [a] ["ApellidoMaterno"].ToString () + Environment.NewLine +
						"RFC: " + DsPDF.Tables ["DatosAdquiriente"].Rows [a] ["RFC"].ToString () + Environment.NewLine +
						"CURP: " + DsPDF.Tables ["DatosAdquiriente"].Rows [a] ["CURP"].ToString () + Environment.NewLine +
						"Porcentaje: " + DsPDF.Tables ["DatosAdquiriente"].Rows [a] ["Porcentaje"].ToString () + Environment.NewLine + Environment.NewLine;
					}
					// Same for acquirers: all rows are concatenated into the first row's Nombre.
					DsPDF.Tables ["DatosAdquiriente"].Rows [0] ["Nombre"] = StringAdquiriente;
				} 
				//Agregar los datos demás al reporte
				DsPDF.Tables["Comprobante"].Rows[0]["Logo"]=LogoTipo;
				DsPDF.Tables["Comprobante"].Rows[0]["QrCode"]=btQrCode;
				if (DsPDF.Tables.Contains ("CartaPorte")) {
					DsPDF.Tables ["CartaPorte"].Rows [0] ["QrCode"] = btQrCodeCartaPorte;
				}
				// The total parsed earlier and the Moneda column, added empty if absent, are
				// passed together so the amount in words can name the currency.
				DsPDF.Tables["Comprobante"].Rows[0]["DineroLetra"] = NumeroALetras(dTotal,DsPDF.Tables["Comprobante"].Rows[0]["Moneda"].ToString());
				DsPDF.Tables["Comprobante"].Rows[0]["Observacion"]=Observacion;
				// Replaces the true default set earlier with the caller's flag.
				DsPDF.Tables["Comprobante"].Rows[0]["estatus"]=Vigencia;
				DsPDF.Tables["Emisor"].Rows[0]["telefono"]=Telefono;
				DsPDF.Tables["Emisor"].Rows[0]["correo"]=Correo;
				// When a payment user name is set, a payment link is built from it and the total
				// in fixed-point format. Otherwise Hipervinculo stays empty.
				if(!string.IsNullOrEmpty(_usuarioPayPal)){
					double total=double.Parse(DsPDF.Tables["Comprobante"].Rows[0]["total"].ToString());
					DsPDF.Tables["Comprobante"].Rows[0]["Hipervinculo"]="https://www.paypal.me/"+_usuarioPayPal+"/"+total.ToString("F");
				}else{
				}
			} catch (System.Exception Ex) {
				// Any failure in the rewriting or DataSet stage ends here. No report has been
				// created yet, so nothing needs releasing.
				_codigoError = 505;
				_mensajeError = "Ocurrió un error al generar el PDF: error al cargar el Dataset, " + Ex.Message;
				return ByteArray;
			}
			//Cargar y asignar datos al reporte
			ReportePDF = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
			try {
				ReportePDF.Load(RutaReporte);
			}
			catch (System.Exception Ex) {
				_codigoError = 505;
				_mensajeError = "Ocurrió un error al generar el PDF: error al cargar el reporte, " + Ex.Message;
				return ByteArray;
			}
			// Scales the Logotipo box to the image's proportions. For a 2000 by 1000 box: a 400 by
			// 100 image would be 4000 wide at full box height, which is too wide, so the height
			// becomes 100 times 2000/400 = 500. A 100 by 100 image is 1000 wide at full height and
			// fits, so the width becomes 1000.
			if (LogoTipo != null && LogoTipo.Length > 0) {
				// Any failure while decoding or resizing is ignored, and the report keeps its
				// designed logo size.
				try {
					System.IO.MemoryStream ms = new System.IO.MemoryStream(LogoTipo);
					System.Drawing.Image Imagen = System.Drawing.Image.FromStream(ms);
					double w = ReportePDF.ReportDefinition.Sections["SeccionEncabezado"].ReportObjects["Logotipo"].Width;
					double h = ReportePDF.ReportDefinition.Sections["SeccionEncabezado"].ReportObjects["Logotipo"].Height;
					if (Imagen.Width * (h / Imagen.Height) < w) {
						if (Imagen.Height > 0) {
							ReportePDF.ReportDefinition.Sections["SeccionEncabezado"].ReportObjects["Logotipo"].Width = (int)(Imagen.Width * (h / Imagen.Height));
						}
					}
					else {
						if (Imagen.Width > 0) {
							ReportePDF.ReportDefinition.Sections["SeccionEncabezado"].ReportObjects["Logotipo"].Height = (int)(Imagen.Height * (w / Imagen.Width));
						}
					}
					// Stores the same bytes that were already set in the DataSet stage, so the
					// cell holds the logo that was just measured.
					DsPDF.Tables["Comprobante"].Rows[0]["Logo"]=LogoTipo;
					ms.Close();
					ms.Dispose();
				}
				catch { }
			}
			try {
				// The field keeps a reference to the same DataSet object, which is disposed a few
				// lines below.
				_objDataSetPDF = DsPDF;
				ReportePDF.SetDataSource(DsPDF);
				// Binding and export happen only here, after all columns and tables exist; the
				// report needs every field it binds to at this point.
				System.IO.Stream StreamPDF = ReportePDF.ExportToStream(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat);
				// The PDF bytes are read before anything is closed, so a failure in the cleanup
				// steps still leaves ByteArray filled while the error fields are set.
				ByteArray = ReadFully(StreamPDF);
				ReportePDF.Close();
				ReportePDF.Dispose();
				DsPDF.Dispose();
				StreamPDF.Close();
				StreamPDF.Dispose();
				// Forces a collection after releasing the report engine objects.
				System.GC.Collect();
			}
			catch (System.Exception ex) {
				// An export failure sets the error fields but still falls through to the return,
				// so the caller gets whatever ByteArray holds, usually the empty array.
				_mensajeError = "Error al generar el PDF: " + ex.Message;
				_codigoError = 505;
			}
			// The same return serves success and a failed export. Callers should check
			// _codigoError together with the array length.
			return ByteArray;
		}
		#endregion
	}
}
