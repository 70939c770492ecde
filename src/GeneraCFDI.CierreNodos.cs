/*
 * Closes the XML elements left open while a CFDI is streamed through the shared writer _xmlWrite,
 * in two different ways. CerrarNodosComprobante works from the output itself. It flushes the
 * writer, re-reads a copy of _memory as raw XML, rebuilds the list of elements still open, and
 * then closes everything nested below the last cfdi:Complemento, or below pago10:Pagos when a
 * further pago is pending. CerrarNodosComplemento works from _nodoAnterior, the name of the last
 * node added, and writes a fixed number of end tags for each name. Errors travel through
 * _mensajeError and _codigoError, not exceptions.
 */
using Gma.QrCodeNet.Encoding.Windows.Render;
using System.Data.Odbc;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using System.Security.Cryptography;
using System.Drawing.Imaging;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.Pkcs;
using System.Web.Services.Protocols;
using System.Net.Security;
using System.Xml.Serialization;

namespace CYVEVIK
{
    public partial class GeneraCFDI
    {
        //Cierra lo que el complemento anterior dejó abierto, para que el siguiente complemento (o el cierre
        //del comprobante) quede dentro de cfdi:Complemento
        private void CerrarNodosComprobante()
        {
            // cerrarNodo runs first with the key nodosComplemento. Any non-empty text it leaves in
            // _mensajeError stops the method here, so no further end tags are written after a
            // message has been set.
            cerrarNodo("nodosComplemento");
            if (_mensajeError != "") return;

            // Flush runs before _memory is copied with ToArray, so the snapshot read below
            // includes the most recent tags instead of missing whatever the writer still holds in
            // its buffer.
            _xmlWrite.Flush();
            // abiertos behaves as a stack of the element names open where the snapshot ends, with
            // the deepest open element as the last entry.
            System.Collections.Generic.List<string> abiertos = new System.Collections.Generic.List<string>();
            // The reader gets a new stream over a copied byte array, so reading never moves the
            // position of the stream the writer keeps using.
            System.Xml.XmlTextReader lector = new System.Xml.XmlTextReader(new System.IO.MemoryStream(_memory.ToArray()));
            // With namespace processing off, Name returns the literal prefixed tag text, so it can
            // be compared directly with strings such as cfdi:Complemento and pago10:Pagos without
            // any prefix-to-URI mapping.
            lector.Namespaces = false;
            try
            {
                // The document is still unfinished, so the reader eventually reaches end of input
                // inside open elements and throws XmlException. The empty catch below ends the
                // loop there, and abiertos keeps whatever was still open at that point.
                while (lector.Read())
                {
                    // Only start tags that are not self-closing are pushed, because an element
                    // written as <x/> opens and closes in one node and never produces an
                    // EndElement to pop it. An EndElement pops the last entry, which for
                    // well-formed input is the element it closes.
                    if (lector.NodeType == System.Xml.XmlNodeType.Element && !lector.IsEmptyElement) abiertos.Add(lector.Name);
                    else if (lector.NodeType == System.Xml.XmlNodeType.EndElement) abiertos.RemoveAt(abiertos.Count - 1);
                }
            }
            catch (System.Xml.XmlException) { } //el documento aún no está cerrado

            //el segundo pago10:Pago (agregarPago10 abre el acceso) se queda dentro del mismo pago10:Pagos
            int porCerrar = abiertos.Count - abiertos.LastIndexOf(_accesoCierreNodosPagos10 && _nodosPagos10Agregados > 1 ? "pago10:Pagos" : "cfdi:Complemento") - 1;
            // The flag has just been read to choose the boundary, and it is cleared here.
            // pago10:Pagos is therefore the boundary for this one call only; the next call stops
            // at cfdi:Complemento again unless the flag is set anew. The boundary is pago10:Pagos
            // only when more than one pago10 node has been added.
            _accesoCierreNodosPagos10 = false;
            //la etiqueta de inicio que el escritor aún no cierra también está abierta
            if (_xmlWrite.WriteState == System.Xml.WriteState.Element || _xmlWrite.WriteState == System.Xml.WriteState.Attribute) porCerrar++;
            // porCerrar counts the names after the last boundary entry. With abiertos =
            // [cfdi:Comprobante, cfdi:Complemento, pago10:Pagos, pago10:Pago] and cfdi:Complemento
            // at index 1, it is 4 - 1 - 1 = 2, which closes Pago and Pagos. With pago10:Pagos at
            // index 2 it is 1, which closes only Pago and leaves Pagos open for the next pago. A
            // start tag the writer still holds in Element or Attribute state is unfinished in the
            // snapshot, so the reader cannot report it and it adds one more close. A missing
            // boundary makes LastIndexOf return -1, and every open element is closed.
            for (int i = 0; i < porCerrar; i++)
                _xmlWrite.WriteEndElement();
        }

        /// <summary>
        /// Nothing here is checked against the real output. Each recognised _nodoAnterior maps to a
        /// fixed count of WriteEndElement calls, so every count must equal how deep the matching
        /// add step left the writer. A count that is off by one shifts every close written after
        /// it, including those at the end of this method.
        /// </summary>
        private void CerrarNodosComplemento()
        {
            // This branch handles a concept that carries a complemento concepto. Its switch
            // unwinds the node-specific depth, and three fixed closes then end the wrapping
            // elements. The last-node sequence check of the else branch is not applied on this
            // path.
            if (_agregadoComplementoConcepto)
            {
                // _nodoAnterior is matched case-sensitively and has no default. An unlisted value
                // closes nothing inside the switch but still reaches the flag resets and the three
                // closes after it.
                switch(_nodoAnterior)
                {
                    // CartaPorte with no child node added after it leaves one element open beneath
                    // the wrapper, so a single close is enough.
                    case "CartaPorte":
                        _xmlWrite.WriteEndElement(); //ubicacion
                        break;

                   // Ubicaciones closes two levels, one more than the bare CartaPorte case.
                   case "CartaPorte_Ubicaciones":
                        _xmlWrite.WriteEndElement(); //remitente
                        _xmlWrite.WriteEndElement(); //ubicacion
                        break;

                   // Ubicacion, Origen, Destino and Domicilio each close three levels, so all of
                   // them end at the same depth whatever the last child was.
                   case "CartaPorte_Ubicacion":
                        _xmlWrite.WriteEndElement(); //ubicacion                 
                        _xmlWrite.WriteEndElement(); //remitente
                        _xmlWrite.WriteEndElement(); //ubicacion
                        break;

                   case "CartaPorte_Ubicacion_Origen":
                        _xmlWrite.WriteEndElement(); //Origen
                        _xmlWrite.WriteEndElement(); //Remitente
                        _xmlWrite.WriteEndElement(); //Ubicacion
                        break;

                   case "CartaPorte_Ubicacion_Destino":
                        _xmlWrite.WriteEndElement(); //destino
                        _xmlWrite.WriteEndElement(); //destinatario
                        _xmlWrite.WriteEndElement(); //ubicacion
                        break;

                   case "CartaPorte_Ubicacion_Domicilio":
                        _xmlWrite.WriteEndElement(); //domicilio
                        _xmlWrite.WriteEndElement(); //destino wue contiene al domicilio
                        _xmlWrite.WriteEndElement(); //ubicacion
                        break;

                   // Mercancias closes two levels. Mercancia and the deeper Mercancia children
                   // below close three, because one more element is open inside each mercancia.
                   case "CartaPorte_Mercancias":
                        _xmlWrite.WriteEndElement(); //mercancia
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                   // Mercancia, CantidadTransporta and DetalleMercancia share one count of three,
                   // so after any of them the writer returns to the same depth.
                   case "CartaPorte_Mercancias_Mercancia":
                        _xmlWrite.WriteEndElement(); //detallemercancia
                        _xmlWrite.WriteEndElement(); //mercancia
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                   case "CartaPorte_Mercancias_Mercancia_CantidadTransporta":
                        _xmlWrite.WriteEndElement(); //cantidadtransporta
                        _xmlWrite.WriteEndElement(); //mercancia
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte_Mercancias_Mercancia_DetalleMercancia":
                        _xmlWrite.WriteEndElement(); //detallemercancia
                        _xmlWrite.WriteEndElement(); //mercancia
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    // Every AutotransporteFederal case closes three levels, whichever of its
                    // children was the last one written.
                    case "CartaPorte_Mercancias_AutotransporteFederal":
                        _xmlWrite.WriteEndElement(); //remolques
                        _xmlWrite.WriteEndElement(); //autotransportefederal
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte_Mercancias_AutotransporteFederal_IdentificacionVehicular":
                        _xmlWrite.WriteEndElement(); //remolques
                        _xmlWrite.WriteEndElement(); //autotransportefederal
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte_Mercancias_AutotransporteFederal_Remolques":
                        _xmlWrite.WriteEndElement(); //remolques
                        _xmlWrite.WriteEndElement(); //autotransportefederal
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    // Both maritime cases close three levels: the innermost open element, the
                    // maritime element and the mercancias element.
                    case "CartaPorte_Mercancias_TransporteMaritimo":
                        _xmlWrite.WriteEndElement(); //Contenedor
                        _xmlWrite.WriteEndElement(); //transportemaritimo
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte_Mercancias_TransporteMaritimo_Contenedor":
                        _xmlWrite.WriteEndElement(); //contenedor
                        _xmlWrite.WriteEndElement(); //transportemaritimo
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    // The air transport case closes only two levels, one fewer than the other
                    // modes, since no child of it is expected to remain open.
                    case "CartaPorte_Mercancias_TransporteAereo":
                        _xmlWrite.WriteEndElement(); //transporteaereo
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    // The bare rail case and DerechosDePaso close three levels; the two Carro
                    // cases below close four.
                    case "CartaPorte_Mercancias_TransporteFerroviario":
                        _xmlWrite.WriteEndElement(); //Derechosdepaso
                        _xmlWrite.WriteEndElement(); //transporteferroviario
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte_Mercancias_TransporteFerroviario_DerechosDePaso":
                        _xmlWrite.WriteEndElement(); //derechosdepaso
                        _xmlWrite.WriteEndElement(); //transporteferroviario
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    // Carro and Carro_Contenedor are the deepest CartaPorte cases at four closes,
                    // one for each of the four nested levels open beneath the wrapper.
                    case "CartaPorte_Mercancias_TransporteFerroviario_Carro":
                        _xmlWrite.WriteEndElement(); //contenedor
                        _xmlWrite.WriteEndElement(); //carro
                        _xmlWrite.WriteEndElement(); //transporteferroviario
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte_Mercancias_TransporteFerroviario_Carro_Contenedor":
                        _xmlWrite.WriteEndElement(); //Contenedor
                        _xmlWrite.WriteEndElement(); //carro
                        _xmlWrite.WriteEndElement(); //transporteferroviario
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    // FiguraTransporte closes two levels, while OtroGrupoOperadores and Operador
                    // close three. Propietario, Arrendatario and Notificado go back to two.
                    case "CartaPorte_FiguraTransporte":
                        _xmlWrite.WriteEndElement(); //partestransporte
                        _xmlWrite.WriteEndElement(); //tipofigura
                        break;

                    // Three closes, one more than the bare FiguraTransporte case.
                    case "CartaPorte_FiguraTransporte_OtroGrupoOperadores":
                        _xmlWrite.WriteEndElement(); //partestransporte
                        _xmlWrite.WriteEndElement(); //tipofigura
                        _xmlWrite.WriteEndElement(); //figuratransporte
                        break;

                     case "CartaPorte_FiguraTransporte_Operador":
                        _xmlWrite.WriteEndElement(); //partestransporte
                        _xmlWrite.WriteEndElement(); //tipofigura
                        _xmlWrite.WriteEndElement(); //figuratransporte
                        break;

                    // Propietario closes two levels, like the bare FiguraTransporte case above,
                    // not three like Operador.
                    case "CartaPorte_FiguraTransporte_Propietario":
                        _xmlWrite.WriteEndElement(); //partestransporte
                        _xmlWrite.WriteEndElement(); //tipofigura
                        break;

                    case "CartaPorte_FiguraTransporte_Arrendatario":
                        _xmlWrite.WriteEndElement(); //partestransporte
                        _xmlWrite.WriteEndElement(); //tipofigura
                        break;

                    case "CartaPorte_FiguraTransporte_Notificado":
                        _xmlWrite.WriteEndElement(); //partestransporte
                        _xmlWrite.WriteEndElement(); //tipofigura
                        break;

                    // The CartaPorte20 cases repeat the depths of the earlier CartaPorte cases:
                    // one close for the bare node, and three for Ubicacion and Domicilio.
                    case "CartaPorte20":
                        _xmlWrite.WriteEndElement(); //ubicacion
                        break;

                    // Three closes, the same count as the earlier CartaPorte_Ubicacion case.
                    case "CartaPorte20_Ubicacion":
                        _xmlWrite.WriteEndElement(); //ubicacion                 
                        _xmlWrite.WriteEndElement(); //remitente
                        _xmlWrite.WriteEndElement(); //ubicacion
                        break;

                    case "CartaPorte20_Ubicacion_Domicilio":
                        _xmlWrite.WriteEndElement(); //domicilio
                        _xmlWrite.WriteEndElement(); //destino wue contiene al domicilio
                        _xmlWrite.WriteEndElement(); //ubicacion
                        break;

                     // Mercancias closes two levels and every Mercancia child case closes three,
                     // the same as in the earlier CartaPorte block.
                     case "CartaPorte20_Mercancias":
                         _xmlWrite.WriteEndElement(); //mercancia
                         _xmlWrite.WriteEndElement(); //mercancias
                         break;

                     case "CartaPorte20_Mercancias_Mercancia":
                         _xmlWrite.WriteEndElement(); //detallemercancia
                         _xmlWrite.WriteEndElement(); //mercancia
                         _xmlWrite.WriteEndElement(); //mercancias
                         break;

                      // Pedimentos and GuiasIdentificacion close three levels, the same depth as
                      // DetalleMercancia.
                      case "CartaPorte20_Mercancias_Mercancia_Pedimentos":
                         _xmlWrite.WriteEndElement(); //detallemercancia
                         _xmlWrite.WriteEndElement(); //mercancia
                         _xmlWrite.WriteEndElement(); //mercancias
                         break;

                      case "CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion":
                         _xmlWrite.WriteEndElement(); //detallemercancia
                         _xmlWrite.WriteEndElement(); //mercancia
                         _xmlWrite.WriteEndElement(); //mercancias
                         break;

                     case "CartaPorte20_Mercancias_Mercancia_CantidadTransporta":
                         _xmlWrite.WriteEndElement(); //cantidadtransporta
                         _xmlWrite.WriteEndElement(); //mercancia
                         _xmlWrite.WriteEndElement(); //mercancias
                         break;

                     case "CartaPorte20_Mercancias_Mercancia_DetalleMercancia":
                         _xmlWrite.WriteEndElement(); //detallemercancia
                         _xmlWrite.WriteEndElement(); //mercancia
                         _xmlWrite.WriteEndElement(); //mercancias
                         break;

                    // All Autotransporte cases in this block, Seguros included, close three
                    // levels.
                    case "CartaPorte20_Mercancias_Autotransporte":
                        _xmlWrite.WriteEndElement(); //remolques
                        _xmlWrite.WriteEndElement(); //autotransportefederal
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                     case "CartaPorte20_Mercancias_Autotransporte_IdentificacionVehicular":
                        _xmlWrite.WriteEndElement(); //remolques
                        _xmlWrite.WriteEndElement(); //autotransportefederal
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    // Seguros ends at the same depth as the other Autotransporte children.
                    case "CartaPorte20_Mercancias_Autotransporte_Seguros":
                        _xmlWrite.WriteEndElement(); //seguros
                        _xmlWrite.WriteEndElement(); //autotransportefederal
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte20_Mercancias_Autotransporte_Remolques":
                        _xmlWrite.WriteEndElement(); //remolques
                        _xmlWrite.WriteEndElement(); //autotransportefederal
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    // The maritime cases close three and the air case two, matching the earlier
                    // CartaPorte block.
                    case "CartaPorte20_Mercancias_TransporteMaritimo":
                        _xmlWrite.WriteEndElement(); //Contenedor
                        _xmlWrite.WriteEndElement(); //transportemaritimo
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte20_Mercancias_TransporteMaritimo_Contenedor":
                        _xmlWrite.WriteEndElement(); //contenedor
                        _xmlWrite.WriteEndElement(); //transportemaritimo
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte20_Mercancias_TransporteAereo":
                        _xmlWrite.WriteEndElement(); //transporteaereo
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    // Rail follows the same pattern as before: three closes for the bare node and
                    // DerechosDePaso, four for either Carro case.
                    case "CartaPorte20_Mercancias_TransporteFerroviario":
                        _xmlWrite.WriteEndElement(); //Derechosdepaso
                        _xmlWrite.WriteEndElement(); //transporteferroviario
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte20_Mercancias_TransporteFerroviario_DerechosDePaso":
                        _xmlWrite.WriteEndElement(); //derechosdepaso
                        _xmlWrite.WriteEndElement(); //transporteferroviario
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte20_Mercancias_TransporteFerroviario_Carro":
                        _xmlWrite.WriteEndElement(); //contenedor
                        _xmlWrite.WriteEndElement(); //carro
                        _xmlWrite.WriteEndElement(); //transporteferroviario
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte20_Mercancias_TransporteFerroviario_Carro_Contenedor":
                        _xmlWrite.WriteEndElement(); //Contenedor
                        _xmlWrite.WriteEndElement(); //carro
                        _xmlWrite.WriteEndElement(); //transporteferroviario
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                   // In this version every TiposFigura case closes three levels, including the
                   // bare node and Domicilio. The earlier FiguraTransporte cases mix two and
                   // three.
                   case "CartaPorte20_TiposFigura":
                        _xmlWrite.WriteEndElement(); //parte
                        _xmlWrite.WriteEndElement(); //tipofigura
                        _xmlWrite.WriteEndElement(); //figuratransporte
                        break;

                   case "CartaPorte20_TiposFigura_ParteTransporte":
                        _xmlWrite.WriteEndElement(); //parte
                        _xmlWrite.WriteEndElement(); //tipofigura
                        _xmlWrite.WriteEndElement(); //figuratransporte
                        break;

                   case "CartaPorte20_TiposFigura_Domicilio":
                        _xmlWrite.WriteEndElement(); //domicilio
                        _xmlWrite.WriteEndElement(); //tipofigura
                        _xmlWrite.WriteEndElement(); //figuratransporte
                        break;

                    // The CartaPorte30 cases mirror CartaPorte20 depth for depth and add
                    // DocumentacionAduanera and RemolquesCCP.
                    case "CartaPorte30":
                        _xmlWrite.WriteEndElement(); //ubicacion
                        break;

                    case "CartaPorte30_Ubicacion":
                        _xmlWrite.WriteEndElement(); //ubicacion                 
                        _xmlWrite.WriteEndElement(); //remitente
                        _xmlWrite.WriteEndElement(); //ubicacion
                        break;

                    case "CartaPorte30_Ubicacion_Domicilio":
                        _xmlWrite.WriteEndElement(); //domicilio
                        _xmlWrite.WriteEndElement(); //destino wue contiene al domicilio
                        _xmlWrite.WriteEndElement(); //ubicacion
                        break;

                     case "CartaPorte30_Mercancias":
                         _xmlWrite.WriteEndElement(); //mercancia
                         _xmlWrite.WriteEndElement(); //mercancias
                         break;

                     case "CartaPorte30_Mercancias_Mercancia":
                         _xmlWrite.WriteEndElement(); //detallemercancia
                         _xmlWrite.WriteEndElement(); //mercancia
                         _xmlWrite.WriteEndElement(); //mercancias
                         break;

                     // DocumentacionAduanera replaces Pedimentos and still closes three levels,
                     // like the other Mercancia children.
                     case "CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera":
                         _xmlWrite.WriteEndElement(); //documentacionaduanera
                         _xmlWrite.WriteEndElement(); //mercancia
                         _xmlWrite.WriteEndElement(); //mercancias
                         break;

                      case "CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion":
                         _xmlWrite.WriteEndElement(); //detallemercancia
                         _xmlWrite.WriteEndElement(); //mercancia
                         _xmlWrite.WriteEndElement(); //mercancias
                         break;

                     case "CartaPorte30_Mercancias_Mercancia_CantidadTransporta":
                         _xmlWrite.WriteEndElement(); //cantidadtransporta
                         _xmlWrite.WriteEndElement(); //mercancia
                         _xmlWrite.WriteEndElement(); //mercancias
                         break;

                     case "CartaPorte30_Mercancias_Mercancia_DetalleMercancia":
                         _xmlWrite.WriteEndElement(); //detallemercancia
                         _xmlWrite.WriteEndElement(); //mercancia
                         _xmlWrite.WriteEndElement(); //mercancias
                         break;

                    // Autotransporte and its children, Seguros included, close three levels.
                    case "CartaPorte30_Mercancias_Autotransporte":
                        _xmlWrite.WriteEndElement(); //remolques
                        _xmlWrite.WriteEndElement(); //autotransportefederal
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte30_Mercancias_Autotransporte_IdentificacionVehicular":
                        _xmlWrite.WriteEndElement(); //remolques
                        _xmlWrite.WriteEndElement(); //autotransportefederal
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte30_Mercancias_Autotransporte_Seguros":
                        _xmlWrite.WriteEndElement(); //seguros
                        _xmlWrite.WriteEndElement(); //autotransportefederal
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte30_Mercancias_Autotransporte_Remolques":
                        _xmlWrite.WriteEndElement(); //remolques
                        _xmlWrite.WriteEndElement(); //autotransportefederal
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte30_Mercancias_TransporteMaritimo":
                        _xmlWrite.WriteEndElement(); //Contenedor
                        _xmlWrite.WriteEndElement(); //transportemaritimo
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte30_Mercancias_TransporteMaritimo_Contenedor":
                        _xmlWrite.WriteEndElement(); //contenedor
                        _xmlWrite.WriteEndElement(); //transportemaritimo
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    // RemolquesCCP adds a third maritime case, also closing three levels.
                    case "CartaPorte30_Mercancias_TransporteMaritimo_RemolquesCCP":
                        _xmlWrite.WriteEndElement(); //remolquesccp
                        _xmlWrite.WriteEndElement(); //transportemaritimo
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    // The air case closes two levels. The rail cases that follow close three, or
                    // four for Carro.
                    case "CartaPorte30_Mercancias_TransporteAereo":
                        _xmlWrite.WriteEndElement(); //transporteaereo
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte30_Mercancias_TransporteFerroviario":
                        _xmlWrite.WriteEndElement(); //Derechosdepaso
                        _xmlWrite.WriteEndElement(); //transporteferroviario
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte30_Mercancias_TransporteFerroviario_DerechosDePaso":
                        _xmlWrite.WriteEndElement(); //derechosdepaso
                        _xmlWrite.WriteEndElement(); //transporteferroviario
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte30_Mercancias_TransporteFerroviario_Carro":
                        _xmlWrite.WriteEndElement(); //contenedor
                        _xmlWrite.WriteEndElement(); //carro
                        _xmlWrite.WriteEndElement(); //transporteferroviario
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte30_Mercancias_TransporteFerroviario_Carro_Contenedor":
                        _xmlWrite.WriteEndElement(); //Contenedor
                        _xmlWrite.WriteEndElement(); //carro
                        _xmlWrite.WriteEndElement(); //transporteferroviario
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    // All three TiposFigura cases close three levels.
                    case "CartaPorte30_TiposFigura":
                        _xmlWrite.WriteEndElement(); //parte
                        _xmlWrite.WriteEndElement(); //tipofigura
                        _xmlWrite.WriteEndElement(); //figuratransporte
                        break;

                    case "CartaPorte30_TiposFigura_ParteTransporte":
                        _xmlWrite.WriteEndElement(); //parte
                        _xmlWrite.WriteEndElement(); //tipofigura
                        _xmlWrite.WriteEndElement(); //figuratransporte
                        break;

                    case "CartaPorte30_TiposFigura_Domicilio":
                        _xmlWrite.WriteEndElement(); //domicilio
                        _xmlWrite.WriteEndElement(); //tipofigura
                        _xmlWrite.WriteEndElement(); //figuratransporte
                        break;

                    // The CartaPorte31 cases repeat CartaPorte30 case for case with the same
                    // counts, so a depth change in one version has to be mirrored in the other by
                    // hand.
                    case "CartaPorte31":
                        _xmlWrite.WriteEndElement(); //ubicacion
                        break;

                    case "CartaPorte31_Ubicacion":
                        _xmlWrite.WriteEndElement(); //ubicacion                 
                        _xmlWrite.WriteEndElement(); //remitente
                        _xmlWrite.WriteEndElement(); //ubicacion
                        break;

                    case "CartaPorte31_Ubicacion_Domicilio":
                        _xmlWrite.WriteEndElement(); //domicilio
                        _xmlWrite.WriteEndElement(); //destino wue contiene al domicilio
                        _xmlWrite.WriteEndElement(); //ubicacion
                        break;

                    case "CartaPorte31_Mercancias":
                        _xmlWrite.WriteEndElement(); //mercancia
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte31_Mercancias_Mercancia":
                        _xmlWrite.WriteEndElement(); //detallemercancia
                        _xmlWrite.WriteEndElement(); //mercancia
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    // DocumentacionAduanera closes three levels, as in the CartaPorte30 block.
                    case "CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera":
                        _xmlWrite.WriteEndElement(); //documentacionaduanera
                        _xmlWrite.WriteEndElement(); //mercancia
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion":
                        _xmlWrite.WriteEndElement(); //detallemercancia
                        _xmlWrite.WriteEndElement(); //mercancia
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte31_Mercancias_Mercancia_CantidadTransporta":
                        _xmlWrite.WriteEndElement(); //cantidadtransporta
                        _xmlWrite.WriteEndElement(); //mercancia
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte31_Mercancias_Mercancia_DetalleMercancia":
                        _xmlWrite.WriteEndElement(); //detallemercancia
                        _xmlWrite.WriteEndElement(); //mercancia
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte31_Mercancias_Autotransporte":
                        _xmlWrite.WriteEndElement(); //remolques
                        _xmlWrite.WriteEndElement(); //autotransportefederal
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte31_Mercancias_Autotransporte_IdentificacionVehicular":
                        _xmlWrite.WriteEndElement(); //remolques
                        _xmlWrite.WriteEndElement(); //autotransportefederal
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte31_Mercancias_Autotransporte_Seguros":
                        _xmlWrite.WriteEndElement(); //seguros
                        _xmlWrite.WriteEndElement(); //autotransportefederal
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte31_Mercancias_Autotransporte_Remolques":
                        _xmlWrite.WriteEndElement(); //remolques
                        _xmlWrite.WriteEndElement(); //autotransportefederal
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte31_Mercancias_TransporteMaritimo":
                        _xmlWrite.WriteEndElement(); //Contenedor
                        _xmlWrite.WriteEndElement(); //transportemaritimo
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte31_Mercancias_TransporteMaritimo_Contenedor":
                        _xmlWrite.WriteEndElement(); //contenedor
                        _xmlWrite.WriteEndElement(); //transportemaritimo
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    // RemolquesCCP closes three levels, the same as the other maritime cases.
                    case "CartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP":
                        _xmlWrite.WriteEndElement(); //remolquesccp
                        _xmlWrite.WriteEndElement(); //transportemaritimo
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte31_Mercancias_TransporteAereo":
                        _xmlWrite.WriteEndElement(); //transporteaereo
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte31_Mercancias_TransporteFerroviario":
                        _xmlWrite.WriteEndElement(); //Derechosdepaso
                        _xmlWrite.WriteEndElement(); //transporteferroviario
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte31_Mercancias_TransporteFerroviario_DerechosDePaso":
                        _xmlWrite.WriteEndElement(); //derechosdepaso
                        _xmlWrite.WriteEndElement(); //transporteferroviario
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    // Carro and Carro_Contenedor close four levels, the deepest counts in this
                    // block.
                    case "CartaPorte31_Mercancias_TransporteFerroviario_Carro":
                        _xmlWrite.WriteEndElement(); //contenedor
                        _xmlWrite.WriteEndElement(); //carro
                        _xmlWrite.WriteEndElement(); //transporteferroviario
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    case "CartaPorte31_Mercancias_TransporteFerroviario_Carro_Contenedor":
                        _xmlWrite.WriteEndElement(); //Contenedor
                        _xmlWrite.WriteEndElement(); //carro
                        _xmlWrite.WriteEndElement(); //transporteferroviario
                        _xmlWrite.WriteEndElement(); //mercancias
                        break;

                    // All CartaPorte31 TiposFigura cases close three levels.
                    case "CartaPorte31_TiposFigura":
                        _xmlWrite.WriteEndElement(); //parte
                        _xmlWrite.WriteEndElement(); //tipofigura
                        _xmlWrite.WriteEndElement(); //figuratransporte
                        break;

                    case "CartaPorte31_TiposFigura_ParteTransporte":
                        _xmlWrite.WriteEndElement(); //parte
                        _xmlWrite.WriteEndElement(); //tipofigura
                        _xmlWrite.WriteEndElement(); //figuratransporte
                        break;

                    case "CartaPorte31_TiposFigura_Domicilio":
                        _xmlWrite.WriteEndElement(); //domicilio
                        _xmlWrite.WriteEndElement(); //tipofigura
                        _xmlWrite.WriteEndElement(); //figuratransporte
                        break;

                    // A start element ended at once yields an empty terceros:Impuestos element
                    // (XmlWriter writes it self-closed), and one further close ends the element
                    // that was open before it. Matching is case-sensitive, so only the exact
                    // spelling PorCuentadeTerceros reaches this case.
                    case "PorCuentadeTerceros":
                        _xmlWrite.WriteStartElement("terceros:Impuestos");
                        _xmlWrite.WriteEndElement();
                        _xmlWrite.WriteEndElement();
                        break;

                    // Same shape as the case above: an empty terceros:Impuestos followed by one
                    // close.
                    case "PorCuentaDeTerceros_InformacionFiscalTercero":
                        _xmlWrite.WriteStartElement("terceros:Impuestos");
                        _xmlWrite.WriteEndElement();
                        _xmlWrite.WriteEndElement();
                        break;

                    // Two labels share one body. After InformacionAduanera or CuentaPredial, the
                    // empty terceros:Impuestos is still written before the final close.
                    case "PorCuentaDeTerceros_InformacionAduanera":
                    case "PorCuentaDeTerceros_CuentaPredial":
                        _xmlWrite.WriteStartElement("terceros:Impuestos");
                        _xmlWrite.WriteEndElement();
                        _xmlWrite.WriteEndElement();
                        break;

                    // The extra close before the empty element ends the open Parte first, so
                    // terceros:Impuestos lands one level higher than in the three cases above. The
                    // result is two closes plus the empty element.
                    case "PorCuentaDeTerceros_Parte":
                        _xmlWrite.WriteEndElement();
                        _xmlWrite.WriteStartElement("terceros:Impuestos");
                        _xmlWrite.WriteEndElement();
                        _xmlWrite.WriteEndElement();
                        break;

                    // Same as the Parte case, because the last node sits at the same depth.
                    case "PorCuentaDeTerceros_Parte_InformacionAduanera":
                        _xmlWrite.WriteEndElement();
                        _xmlWrite.WriteStartElement("terceros:Impuestos");
                        _xmlWrite.WriteEndElement();
                        _xmlWrite.WriteEndElement();
                        break;

                    // No empty terceros:Impuestos is written here. Three closes unwind the levels
                    // left open after a traslado, and the Retencion case below is identical.
                    case "PorCuentaDeTerceros_Traslado":
                        _xmlWrite.WriteEndElement();
                        _xmlWrite.WriteEndElement();
                        _xmlWrite.WriteEndElement();
                        break;

                    case "PorCuentaDeTerceros_Retencion":
                        _xmlWrite.WriteEndElement();
                        _xmlWrite.WriteEndElement();
                        _xmlWrite.WriteEndElement();
                        break;

                }
                    // Whichever case ran, and even when none matched, every terceros flag is
                    // cleared here, so the next concept does not start from this concept's
                    // terceros state.
                    _agregadoPorCuentaDeTerceros_Parte = false;
                    _cerradoPorCuentaDeTerceros_Parte = false;
                    _agregadoPorCuentaDeTerceros_Impuestos = false;
                    _agregadoPorCuentaDeTerceros_Traslados = false;
                    _agregadoPorCuentaDeTerceros_Retenciones = false;
                    _cerradoPorCuentaDeTerceros_Traslados = false;
                    _cerradoPorCuentaDeTerceros_Retenciones = false;
                    _agregadoPorCuentadeTerceros = false;
                    cerrarNodo("terceros");
                    // These three closes follow the switch for every value of _nodoAnterior in
                    // this branch. They end the elements wrapping the whole complemento concepto
                    // content, so each switch case only has to unwind what lies below them.
                    _xmlWrite.WriteEndElement();//cierra el atributo cce
                    _xmlWrite.WriteEndElement();//cierra el atributo leyendas
                    _xmlWrite.WriteEndElement();//cierra el atributo complementoconcepto
                    // Clearing the flag makes the next call take the else branch, with its
                    // sequence check, unless the flag has been set again in between.
                    _agregadoComplementoConcepto = false;
            }
            else
            {
                // Only these eight names may be the last node outside a complemento concepto. For
                // example, CartaPorte30 with _agregadoComplementoConcepto false fails this check.
                if (_nodoAnterior != "Concepto" && _nodoAnterior != "ImpuestoConceptoTraslado" && _nodoAnterior != "ImpuestoConceptoRetencion" && _nodoAnterior != "Retencion"
                    && _nodoAnterior != "Traslado" && _nodoAnterior != "ACuentaTerceros" && _nodoAnterior != "InformacionAduanera" && _nodoAnterior != "CuentaPredial")
                {
                    // Code 512 and a message naming the offending node are the whole result, and
                    // the method returns without writing any end tag. The writer keeps all its
                    // elements open, and the caller learns of the failure only through these two
                    // fields.
                    this._codigoError = 512;
                    this._mensajeError = "Error de secuencia: El nodo " + _nodoAnterior + " no puede ser el último nodo del Comprobante";
                    return;

                }
            }

            // These checks run after either branch. After the complemento branch, _nodoAnterior
            // still holds its switch value and normally matches none of them. A concept and its
            // direct children ACuentaTerceros, CuentaPredial and InformacionAduanera all need two
            // closes.
            if (_nodoAnterior == "Concepto" || _nodoAnterior == "ACuentaTerceros" || _nodoAnterior == "CuentaPredial" || _nodoAnterior == "InformacionAduanera")
            {
                _xmlWrite.WriteEndElement(); //cierra cfdis:Conceptos
                _xmlWrite.WriteEndElement(); //cierra cfdis:Concepto  
            }

            // Four closes, two more than the concept case above, because a tax node added under a
            // concept leaves two more levels open than the concept itself.
            if (_nodoAnterior == "ImpuestoConceptoTraslado" || _nodoAnterior == "ImpuestoConceptoRetencion")
            {
                _xmlWrite.WriteEndElement(); //cierra cfdis:Impuestos
                _xmlWrite.WriteEndElement(); //cierra cfdis:Concepto  
                _xmlWrite.WriteEndElement(); //cierra cfdis:Conceptos
                _xmlWrite.WriteEndElement(); //cierra cfdis:Conceptos
            }

            // Retencion or Traslado at comprobante level close two levels. None of the concept
            // conditions above match these names, so this is the only block that runs for them.
            if (_nodoAnterior == "Retencion" || _nodoAnterior == "Traslado")
            {
                _xmlWrite.WriteEndElement(); //cierra cfdis:Impuestos
                _xmlWrite.WriteEndElement(); //cierra cfdis:Comprobante
            }
        }
    }
}
