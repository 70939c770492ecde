/*
 * Writes the Carta Porte 3.1 maritime-transport and transport-figure nodes of a CFDI document,
 * plus the Carta Porte 3.0 root and location nodes, into the shared streaming writer _xmlWrite.
 * Every method returns at once if _mensajeError already holds text, so the first failure sticks:
 * code 266 marks a missing or invalid field and 512 a call made out of order. Order is enforced
 * through _nodoAnterior, which names the last node written. Each method checks it against the
 * nodes it may follow, closes what that node left open, writes its own element and records itself.
 * Several elements stay open for later children and are closed by whichever method runs next, so
 * calls must follow the document's nesting.
 */
#region
using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Web;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;

using Gma.QrCodeNet.Encoding;
using CrystalDecisions.Shared;

#endregion

namespace CYVEVIK
{
    public partial class GeneraCFDI
    {

        /// <summary>
        /// Opens a cartaporte31:TransporteMaritimo element and leaves it open so Contenedor calls
        /// can nest inside it. Required text fields are compared to "" without trimming, while
        /// optional ones are trimmed. A whitespace-only required value therefore passes, and a
        /// whitespace-only optional one is dropped. Optional string arguments must not be null,
        /// because Trim is called on them.
        /// </summary>
        public void agregarCartaPorte31_Mercancias_TransporteMaritimo(
          string PermSCT,
          string NumPermisoSCT,
          string NombreAseg,
          string NumPolizaSeguro,
          string TipoEmbarcacion,
          string Matricula,
          string NumeroOMI,
          int AnioEmbarcacion,
          string NombreEmbarc,
          string NacionalidadEmbarc,
          double UnidadesDeArqBruto,
          string TipoCarga,
          double Eslora,
          double Manga,
          double Calado,
          double Puntual,
          string LineaNaviera,
          string NombreAgenteNaviero,
          string NumAutorizacionNaviero,
          string NumViaje,
          string NumConocEmbarc,
          string PermisoTempNavegacion)
        {
            // A stored error stops this node, keeping the earlier code and message and writing
            // nothing more.
            if (_mensajeError != "") { return; }

            // The checks stop at the first empty field, so one message is reported per call, and
            // nothing has been written yet when any of them fails.
            if (TipoEmbarcacion == "") { _codigoError = 266; _mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteMaritimo: El campo TipoEmbarcacion no puede ser vacío."; return; }
            if (Matricula == "") { _codigoError = 266; _mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteMaritimo: El campo Matricula no puede ser vacío."; return; }
            if (NumeroOMI == "") { _codigoError = 266; _mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteMaritimo: El campo NumeroOMI no puede ser vacío."; return; }
            if (NacionalidadEmbarc == "") { _codigoError = 266; _mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteMaritimo: El campo NacionalidadEmbarc no puede ser vacío."; return; }
            // UnidadesDeArqBruto of 0 or below is rejected with 266, while the optional numeric
            // fields further down are only omitted when they are 0.
            if (UnidadesDeArqBruto <= 0) { _codigoError = 266; _mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteMaritimo: El campo UnidadesDeArqBruto debe ser mayor a cero."; return; }
            if (TipoCarga == "") { _codigoError = 266; _mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteMaritimo: El campo TipoCarga no puede ser vacío."; return; }
            if (NombreAgenteNaviero == "") { _codigoError = 266; _mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteMaritimo: El campo NombreAgenteNaviero no puede ser vacío."; return; }
            if (NumAutorizacionNaviero == "") { _codigoError = 266; _mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteMaritimo: El campo NumAutorizacionNaviero no puede ser vacío."; return; }

            // Allowed predecessors are the Mercancia nodes and the Autotransporte nodes; anything
            // else, including a previous TransporteMaritimo, is a sequence error.
            if (_nodoAnterior != "CartaPorte31_Mercancias_Mercancia"
                && _nodoAnterior != "CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera"
                && _nodoAnterior != "CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion"
                && _nodoAnterior != "CartaPorte31_Mercancias_Mercancia_CantidadTransporta"
                && _nodoAnterior != "CartaPorte31_Mercancias_Mercancia_DetalleMercancia"
                && _nodoAnterior != "CartaPorte31_Mercancias_Autotransporte"
                && _nodoAnterior != "CartaPorte31_Mercancias_Autotransporte_IdentificacionVehicular"
                && _nodoAnterior != "CartaPorte31_Mercancias_Autotransporte_Seguros"
                && _nodoAnterior != "CartaPorte31_Mercancias_Autotransporte_Remolques")
            {
                // This branch writes nothing and leaves _nodoAnterior unchanged; the stored
                // message then blocks every later call.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte31_Mercancias_TransporteMaritimo sólo va debajo del nodo CartaPorte31_Mercancias_Mercancia, CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera, CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion, CartaPorte31_Mercancias_Mercancia_CantidadTransporta, CartaPorte31_Mercancias_Mercancia_DetalleMercancia, CartaPorte31_Mercancias_Autotransporte, CartaPorte31_Mercancias_Autotransporte_IdentificacionVehicular, CartaPorte31_Mercancias_Autotransporte_Seguros o CartaPorte31_Mercancias_Autotransporte_Remolques.";
            }
            else
            {
                // Every predecessor that passed the check above appears in this list, so exactly
                // one open element is closed before TransporteMaritimo opens, placing the new
                // element one level above the closed one.
                if (_nodoAnterior == "CartaPorte31_Mercancias_Mercancia"
                    || _nodoAnterior == "CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera"
                    || _nodoAnterior == "CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion"
                    || _nodoAnterior == "CartaPorte31_Mercancias_Mercancia_CantidadTransporta"
                    || _nodoAnterior == "CartaPorte31_Mercancias_Mercancia_DetalleMercancia"
                    || _nodoAnterior == "CartaPorte31_Mercancias_Autotransporte"
                    || _nodoAnterior == "CartaPorte31_Mercancias_Autotransporte_IdentificacionVehicular"
                    || _nodoAnterior == "CartaPorte31_Mercancias_Autotransporte_Seguros"
                    || _nodoAnterior == "CartaPorte31_Mercancias_Autotransporte_Remolques")
                {
                    _xmlWrite.WriteEndElement();
                }

                _xmlWrite.WriteStartElement("cartaporte31:TransporteMaritimo");
                // PermSCT, NumPermisoSCT, NombreAseg and NumPolizaSeguro are skipped when blank
                // after trimming; when present, the untrimmed argument is what gets written.
                if (PermSCT.Trim() != "") { _xmlWrite.WriteAttributeString("PermSCT", PermSCT); }
                if (NumPermisoSCT.Trim() != "") { _xmlWrite.WriteAttributeString("NumPermisoSCT", NumPermisoSCT); }
                if (NombreAseg.Trim() != "") { _xmlWrite.WriteAttributeString("NombreAseg", NombreAseg); }
                if (NumPolizaSeguro.Trim() != "") { _xmlWrite.WriteAttributeString("NumPolizaSeguro", NumPolizaSeguro); }
                _xmlWrite.WriteAttributeString("TipoEmbarcacion", TipoEmbarcacion);
                _xmlWrite.WriteAttributeString("Matricula", Matricula);
                _xmlWrite.WriteAttributeString("NumeroOMI", NumeroOMI);
                // AnioEmbarcacion of 0 or less leaves the attribute out; for example, 0 writes
                // nothing and 1998 writes "1998".
                if (AnioEmbarcacion > 0) { _xmlWrite.WriteAttributeString("AnioEmbarcacion", AnioEmbarcacion.ToString()); }
                if (NombreEmbarc.Trim() != "") { _xmlWrite.WriteAttributeString("NombreEmbarc", NombreEmbarc); }
                _xmlWrite.WriteAttributeString("NacionalidadEmbarc", NacionalidadEmbarc);
                // Always written, since it was validated as positive; double.ToString() uses the
                // current culture's number format.
                _xmlWrite.WriteAttributeString("UnidadesDeArqBruto", UnidadesDeArqBruto.ToString());
                _xmlWrite.WriteAttributeString("TipoCarga", TipoCarga.ToString());
                // Eslora, Manga, Calado and Puntual are each written only when positive; Puntual
                // is written under the attribute name Puntal.
                if (Eslora > 0) { _xmlWrite.WriteAttributeString("Eslora", Eslora.ToString()); }
                if (Manga > 0) { _xmlWrite.WriteAttributeString("Manga", Manga.ToString()); }
                if (Calado > 0) { _xmlWrite.WriteAttributeString("Calado", Calado.ToString()); }
                if (Puntual > 0) { _xmlWrite.WriteAttributeString("Puntal", Puntual.ToString()); }
                if (LineaNaviera.Trim() != "") { _xmlWrite.WriteAttributeString("LineaNaviera", LineaNaviera); }
                _xmlWrite.WriteAttributeString("NombreAgenteNaviero", NombreAgenteNaviero);
                _xmlWrite.WriteAttributeString("NumAutorizacionNaviero", NumAutorizacionNaviero);
                if (NumViaje.Trim() != "") { _xmlWrite.WriteAttributeString("NumViaje", NumViaje); }
                if (NumConocEmbarc.Trim() != "") { _xmlWrite.WriteAttributeString("NumConocEmbarc", NumConocEmbarc); }
                if (PermisoTempNavegacion.Trim() != "") { _xmlWrite.WriteAttributeString("PermisoTempNavegacion", PermisoTempNavegacion); }

                // Recording this state lets Contenedor and TiposFigura know that
                // TransporteMaritimo is still open and how many end tags they need.
                _nodoAnterior = "CartaPorte31_Mercancias_TransporteMaritimo";
            }
        }

        /// <summary>
        /// Adds a cartaporte31:Contenedor and leaves it open so a RemolquesCCP block can be written
        /// inside it. Only TipoContenedor is required; the other five arguments are optional and
        /// must be non-null strings.
        /// </summary>
        public void agregarCartaPorte31_Mercancias_TransporteMaritimo_Contenedor(
          string MatriculaContenedor,
          string TipoContenedor,
          string NumPrecinto,
          string idCCPRelacionado,
          string PlacaVMCCP,
          string FechaCertificacionCCP)
        {

            if (_mensajeError != "") { return; }

            if (TipoContenedor == "") { _codigoError = 266; _mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteMaritimo_Contenedor: El campo TipoContenedor no puede ser vacío."; return; }

            // A container may follow the maritime node itself, another container, or a
            // RemolquesCCP written inside the previous container.
            if (_nodoAnterior != "CartaPorte31_Mercancias_TransporteMaritimo"
                && _nodoAnterior != "CartaPorte31_Mercancias_TransporteMaritimo_Contenedor"
                && _nodoAnterior != "CartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte31_Mercancias_TransporteMaritimo_Contenedor sólo va debajo del nodo CartaPorte31_Mercancias_TransporteMaritimo, de otro CartaPorte31_Mercancias_TransporteMaritimo_Contenedor o de CartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP.";
            }
            else
            {
                // After a Contenedor or a RemolquesCCP, the previous Contenedor is still open
                // (RemolquesCCP closes only itself), so one end tag suffices. Right after
                // TransporteMaritimo nothing is closed, and the container nests inside the
                // maritime element.
                if (_nodoAnterior == "CartaPorte31_Mercancias_TransporteMaritimo_Contenedor"
                    || _nodoAnterior == "CartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP")
                {
                    _xmlWrite.WriteEndElement(); //Cierra el Contenedor anterior
                }

                _xmlWrite.WriteStartElement("cartaporte31:Contenedor");
                _xmlWrite.WriteAttributeString("TipoContenedor", TipoContenedor);
                if (MatriculaContenedor.Trim() != "") { _xmlWrite.WriteAttributeString("MatriculaContenedor", MatriculaContenedor); }
                if (NumPrecinto.Trim() != "") { _xmlWrite.WriteAttributeString("NumPrecinto", NumPrecinto); }
                // The parameter idCCPRelacionado is written under the capitalised attribute name
                // IdCCPRelacionado.
                if (idCCPRelacionado.Trim() != "") { _xmlWrite.WriteAttributeString("IdCCPRelacionado", idCCPRelacionado); }
                if (PlacaVMCCP.Trim() != "") { _xmlWrite.WriteAttributeString("PlacaVMCCP", PlacaVMCCP); }
                if (FechaCertificacionCCP.Trim() != "") { _xmlWrite.WriteAttributeString("FechaCertificacionCCP", FechaCertificacionCCP); }

                _nodoAnterior = "CartaPorte31_Mercancias_TransporteMaritimo_Contenedor";
            }

        }

        /// <summary>
        /// Writes a complete cartaporte31:RemolquesCCP block, with one or two RemolqueCCP children,
        /// inside the currently open Contenedor. The first trailer needs both fields; the second
        /// trailer's two fields must be supplied together or both left empty.
        /// </summary>
        public void agregarCartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP(
          string Remolque1_SubTipoRemCCP,
          string Remolque1_PlacaCCP,
          string Remolque2_SubTipoRemCCP,
          string Remolque2_PlacaCCP)
        {

            if (_mensajeError != "") { return; }

            if (Remolque1_SubTipoRemCCP == "") { _codigoError = 266; _mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP: El campo Remolque1_SubTipoRemCCP no puede ser vacío."; return; }
            if (Remolque1_PlacaCCP == "") { _codigoError = 266; _mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP: El campo Remolque1_PlacaCCP no puede ser vacío."; return; }
            // A non-empty Remolque2_SubTipoRemCCP with an empty Remolque2_PlacaCCP fails here, and
            // the reverse fails on the next line; both empty simply omits the second trailer.
            if (Remolque2_SubTipoRemCCP != "" && Remolque2_PlacaCCP == "") { _codigoError = 266; _mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP: El campo Remolque2_PlacaCCP no puede ser vacío."; return; }
            if (Remolque2_PlacaCCP != "" && Remolque2_SubTipoRemCCP == "") { _codigoError = 266; _mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP: El campo Remolque2_SubTipoRemCCP no puede ser vacío."; return; }

            // Only a Contenedor may precede this node, so each container gets at most one
            // RemolquesCCP block, and the block cannot follow TransporteMaritimo directly.
            if (_nodoAnterior != "CartaPorte31_Mercancias_TransporteMaritimo_Contenedor")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP sólo va debajo del nodo CartaPorte31_Mercancias_TransporteMaritimo_Contenedor.";
            }
            else
            {
                _xmlWrite.WriteStartElement("cartaporte31:RemolquesCCP");

                // After the checks above this condition always holds, so the first trailer is
                // always written.
                if (Remolque1_SubTipoRemCCP != "" && Remolque1_PlacaCCP != "")
                {
                    _xmlWrite.WriteStartElement("cartaporte31:RemolqueCCP");
                    _xmlWrite.WriteAttributeString("SubTipoRemCCP", Remolque1_SubTipoRemCCP);
                    _xmlWrite.WriteAttributeString("PlacaCCP", Remolque1_PlacaCCP);
                    _xmlWrite.WriteEndElement();
                }
                // The second RemolqueCCP appears only when both of its fields are non-empty, which
                // after the pairing checks means both were supplied.
                if (Remolque2_SubTipoRemCCP != "" && Remolque2_PlacaCCP != "")
                {
                    _xmlWrite.WriteStartElement("cartaporte31:RemolqueCCP");
                    _xmlWrite.WriteAttributeString("SubTipoRemCCP", Remolque2_SubTipoRemCCP);
                    _xmlWrite.WriteAttributeString("PlacaCCP", Remolque2_PlacaCCP);
                    _xmlWrite.WriteEndElement();
                }

                // Closes RemolquesCCP but not the enclosing Contenedor, which the next Contenedor
                // or TiposFigura call closes.
                _xmlWrite.WriteEndElement();

                _nodoAnterior = "CartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP";
            }

        }

        /// <summary>
        /// Opens a cartaporte31:TiposFigura, first closing whatever the previous node left open,
        /// and opens the shared cartaporte31:FiguraTransporte wrapper on the first figure only.
        /// TiposFigura is left open so that Domicilio and PartesTransporte children can follow.
        /// </summary>
        public void agregarCartaPorte31_TiposFigura(
            string TipoFigura,
            string RFCFigura,
            string NumLicencia,
            string NombreFigura,
            string NumRegIdTribFigura,
            string ResidenciaFiscalFigura)
        {

            if (_mensajeError != "") { return; }

            if (TipoFigura == "") { _codigoError = 266; _mensajeError = "Parámetros incorrectos Nodo CartaPorte31_TiposFigura: El campo TipoFigura no puede ser vacío."; return; }

            // Allowed predecessors cover the Mercancias node, every mercancía and transport node,
            // and the figure nodes themselves, so a figure can follow the goods section or another
            // figure.
            if (_nodoAnterior != "CartaPorte31_Mercancias"
                && _nodoAnterior != "CartaPorte31_Mercancias_Mercancia"
                && _nodoAnterior != "CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera"
                && _nodoAnterior != "CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion"
                && _nodoAnterior != "CartaPorte31_Mercancias_Mercancia_CantidadTransporta"
                && _nodoAnterior != "CartaPorte31_Mercancias_Mercancia_DetalleMercancia"
                && _nodoAnterior != "CartaPorte31_Mercancias_Autotransporte"
                && _nodoAnterior != "CartaPorte31_Mercancias_Autotransporte_IdentificacionVehicular"
                && _nodoAnterior != "CartaPorte31_Mercancias_Autotransporte_Seguros"
                && _nodoAnterior != "CartaPorte31_Mercancias_Autotransporte_Remolques"
                && _nodoAnterior != "CartaPorte31_Mercancias_TransporteMaritimo"
                && _nodoAnterior != "CartaPorte31_Mercancias_TransporteMaritimo_Contenedor"
                && _nodoAnterior != "CartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP"
                && _nodoAnterior != "CartaPorte31_Mercancias_TransporteAereo"
                && _nodoAnterior != "CartaPorte31_Mercancias_TransporteFerroviario"
                && _nodoAnterior != "CartaPorte31_Mercancias_TransporteFerroviario_DerechosDePaso"
                && _nodoAnterior != "CartaPorte31_Mercancias_TransporteFerroviario_Carro"
                && _nodoAnterior != "CartaPorte31_Mercancias_TransporteFerroviario_Carro_Contenedor"
                && _nodoAnterior != "CartaPorte31_TiposFigura"
                && _nodoAnterior != "CartaPorte31_TiposFigura_ParteTransporte"
                && _nodoAnterior != "CartaPorte31_TiposFigura_Domicilio"
                )
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte31_TiposFigura sólo va debajo del nodo CartaPorte31_Mercancias, CartaPorte31_Mercancias_Mercancia, CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera, CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion, CartaPorte31_Mercancias_Mercancia_CantidadTransporta, CartaPorte31_Mercancias_Mercancia_DetalleMercancia, CartaPorte31_Mercancias_Autotransporte, CartaPorte31_Mercancias_Autotransporte_IdentificacionVehicular, CartaPorte31_Mercancias_Autotransporte_Seguros, CartaPorte31_Mercancias_Autotransporte_Remolques, CartaPorte31_Mercancias_TransporteMaritimo, CartaPorte31_Mercancias_TransporteMaritimo_Contenedor, CartaPorte31_Mercancias_TransporteAereo, CartaPorte31_Mercancias_TransporteFerroviario, CartaPorte31_Mercancias_TransporteFerroviario_DerechosDePaso, CartaPorte31_Mercancias_TransporteFerroviario_Carro, CartaPorte31_Mercancias_TransporteFerroviario_Carro_Contenedor, CartaPorte31_TiposFigura, CartaPorte31_TiposFigura_ParteTransporte o CartaPorte31_TiposFigura_Domicilio.";
            }
            else
            {
                // The number of end tags depends on how deep the previous node left the writer:
                // one for these two, two or three for the transport nodes below, and one after a
                // figure.
                if (_nodoAnterior == "CartaPorte31_Mercancias"
                    || _nodoAnterior == "CartaPorte31_Mercancias_TransporteAereo")
                {
                    _xmlWrite.WriteEndElement(); //Cierra Nodo Mercancias
                }

                // Two end tags for these predecessors; after TransporteMaritimo they close the
                // maritime element and the element it was opened inside.
                if (_nodoAnterior == "CartaPorte31_Mercancias_Mercancia"
                    || _nodoAnterior == "CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera"
                    || _nodoAnterior == "CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion"
                    || _nodoAnterior == "CartaPorte31_Mercancias_Mercancia_CantidadTransporta"
                    || _nodoAnterior == "CartaPorte31_Mercancias_Mercancia_DetalleMercancia"
                    || _nodoAnterior == "CartaPorte31_Mercancias_Autotransporte"
                    || _nodoAnterior == "CartaPorte31_Mercancias_Autotransporte_IdentificacionVehicular"
                    || _nodoAnterior == "CartaPorte31_Mercancias_Autotransporte_Seguros"
                    || _nodoAnterior == "CartaPorte31_Mercancias_Autotransporte_Remolques"
                    || _nodoAnterior == "CartaPorte31_Mercancias_TransporteMaritimo"
                    || _nodoAnterior == "CartaPorte31_Mercancias_TransporteFerroviario"
                    || _nodoAnterior == "CartaPorte31_Mercancias_TransporteFerroviario_DerechosDePaso")
                {
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                }

                // Three end tags for these predecessors. For example, the sequence Mercancia,
                // TransporteMaritimo, Contenedor, TiposFigura ends the Contenedor, then
                // TransporteMaritimo, then the element enclosing it.
                if (_nodoAnterior == "CartaPorte31_Mercancias_TransporteFerroviario_Carro" || _nodoAnterior == "CartaPorte31_Mercancias_TransporteFerroviario_Carro_Contenedor"
                    || _nodoAnterior == "CartaPorte31_Mercancias_TransporteMaritimo_Contenedor" || _nodoAnterior == "CartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP")
                {
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                }

                // Domicilio and PartesTransporte close themselves, so after any figure node only
                // the previous TiposFigura is still open.
                if (_nodoAnterior == "CartaPorte31_TiposFigura"
                    || _nodoAnterior == "CartaPorte31_TiposFigura_ParteTransporte"
                    || _nodoAnterior == "CartaPorte31_TiposFigura_Domicilio")
                {
                    _xmlWrite.WriteEndElement(); //Cierra TiposFigura ó TiposFigura_ParteTransporte ó TiposFigura_Domicilio
                }

                // The _agregadoFigurasTransporte flag ensures FiguraTransporte is opened once: the
                // first figure opens it, and later figures are written inside the same wrapper.
                if (!_agregadoFigurasTransporte)
                {
                    _xmlWrite.WriteStartElement("cartaporte31:FiguraTransporte");
                    _agregadoFigurasTransporte = true;
                }

                _xmlWrite.WriteStartElement("cartaporte31:TiposFigura");

                _xmlWrite.WriteAttributeString("TipoFigura", TipoFigura);
                if (RFCFigura.Trim() != "") { _xmlWrite.WriteAttributeString("RFCFigura", RFCFigura); }
                if (NumLicencia.Trim() != "") { _xmlWrite.WriteAttributeString("NumLicencia", NumLicencia); }
                if (NombreFigura.Trim() != "") { _xmlWrite.WriteAttributeString("NombreFigura", NombreFigura); }
                if (NumRegIdTribFigura.Trim() != "") { _xmlWrite.WriteAttributeString("NumRegIdTribFigura", NumRegIdTribFigura); }
                if (ResidenciaFiscalFigura.Trim() != "") { _xmlWrite.WriteAttributeString("ResidenciaFiscalFigura", ResidenciaFiscalFigura); }

                _nodoAnterior = "CartaPorte31_TiposFigura";
            }

        }

        /// <summary>
        /// Writes a self-closed cartaporte31:Domicilio inside the open TiposFigura. Estado, Pais
        /// and CodigoPostal are required; the seven other fields are skipped when blank after
        /// trimming and must not be null.
        /// </summary>
        public void agregarCartaPorte31_TiposFigura_Domicilio(
            string Calle,
            string NumeroExterior,
            string NumeroInterior,
            string Colonia,
            string Localidad,
            string Referencia,
            string Municipio,
            string Estado,
            string Pais,
            string CodigoPostal)
        {

            if (_mensajeError != "") { return; }

            if (Estado == "") { _codigoError = 266; _mensajeError = "Parámetros incorrectos Nodo CartaPorte31_TiposFigura_Domicilio: El campo Estado no puede ser vacío."; return; }
            if (Pais == "") { _codigoError = 266; _mensajeError = "Parámetros incorrectos Nodo CartaPorte31_TiposFigura_Domicilio: El campo Pais no puede ser vacío."; return; }
            if (CodigoPostal == "") { _codigoError = 266; _mensajeError = "Parámetros incorrectos Nodo CartaPorte31_TiposFigura_Domicilio: El campo CodigoPostal no puede ser vacío."; return; }

            // Domicilio may follow a TiposFigura or a PartesTransporte but not another Domicilio,
            // so each figure gets at most one address, and PartesTransporte cannot come after it.
            if (_nodoAnterior != "CartaPorte31_TiposFigura"
                && _nodoAnterior != "CartaPorte31_TiposFigura_ParteTransporte"
                )
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte31_TiposFigura_Domicilio sólo va debajo del nodo CartaPorte31_TiposFigura o CartaPorte31_TiposFigura_ParteTransporte.";
            }
            else
            {
                _xmlWrite.WriteStartElement("cartaporte31:Domicilio");

                if (Calle.Trim() != "") { _xmlWrite.WriteAttributeString("Calle", Calle); }
                if (NumeroExterior.Trim() != "") { _xmlWrite.WriteAttributeString("NumeroExterior", NumeroExterior); }
                if (NumeroInterior.Trim() != "") { _xmlWrite.WriteAttributeString("NumeroInterior", NumeroInterior); }
                if (Colonia.Trim() != "") { _xmlWrite.WriteAttributeString("Colonia", Colonia); }
                if (Localidad.Trim() != "") { _xmlWrite.WriteAttributeString("Localidad", Localidad); }
                if (Referencia.Trim() != "") { _xmlWrite.WriteAttributeString("Referencia", Referencia); }
                if (Municipio.Trim() != "") { _xmlWrite.WriteAttributeString("Municipio", Municipio); }
                _xmlWrite.WriteAttributeString("Estado", Estado);
                _xmlWrite.WriteAttributeString("Pais", Pais);
                _xmlWrite.WriteAttributeString("CodigoPostal", CodigoPostal);

                // Closing immediately keeps TiposFigura as the only open figure element, which the
                // next TiposFigura call relies on when it writes a single end tag.
                _xmlWrite.WriteEndElement();

                _nodoAnterior = "CartaPorte31_TiposFigura_Domicilio";
            }

        }

        /// <summary>
        /// Writes a self-closed cartaporte31:PartesTransporte element holding one ParteTransporte
        /// attribute inside the open TiposFigura. It uses nested branches instead of early returns
        /// but follows the same rules: a stored error skips everything, an empty value gives 266,
        /// and a wrong predecessor gives 512.
        /// </summary>
        public void agregarCartaPorte31_TiposFigura_ParteTransporte(
            string ParteTransporte)
        {

            if (_mensajeError == "")
            {
                if (ParteTransporte == "") { _codigoError = 266; _mensajeError = "Parámetros incorrectos Nodo CartaPorte31_TiposFigura_ParteTransporte: El campo ParteTransporte no puede ser vacío."; }
                else
                {
                    // Repeated calls are allowed, each adding another PartesTransporte to the same
                    // figure, but none may come after its Domicilio.
                    if (_nodoAnterior != "CartaPorte31_TiposFigura"
                    && _nodoAnterior != "CartaPorte31_TiposFigura_ParteTransporte"
                    )
                    {
                        _codigoError = 512;
                        _mensajeError = "Error de secuencia: El nodo CartaPorte31_TiposFigura_ParteTransporte sólo va debajo del nodo CartaPorte31_TiposFigura o CartaPorte31_TiposFigura_ParteTransporte.";
                    }
                    else
                    {
                        _xmlWrite.WriteStartElement("cartaporte31:PartesTransporte");

                        _xmlWrite.WriteAttributeString("ParteTransporte", ParteTransporte);

                        _xmlWrite.WriteEndElement();

                        _nodoAnterior = "CartaPorte31_TiposFigura_ParteTransporte";
                    }
                }
            }

        }

        // ============================================================
        // Nodo CartaPorte 3.0
        // ============================================================
        public void agregarCartaPorte30(
            string TranspInternac,
            string EntradaSalidaMerc,
            string PaisOrigenDestino,
            string ViaEntradaSalida,
            double TotalDistRec,
            string RegimenAduanero,
            string RegistroISTMO,
            string UbicacionPoloOrigen,
            string UbicacionPoloDestino)
        {
            // Starts the Carta Porte 3.0 complement. Unlike the other methods it does not check
            // _nodoAnterior, so it can be called from any state, and TranspInternac is its only
            // required field.
            if (_mensajeError != "") return;
            if (TranspInternac == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30: El campo TranspInternac no puede ser vacío.";
                return;
            }

            // Which closing helper runs depends on _agregadoComplemento: CerrarNodosComplemento
            // while the flag is false, then CerrarNodosComprobante. The flag is read again on the
            // next line, after the first call.
            if (!_agregadoComplemento) CerrarNodosComplemento();
            if (_agregadoComplemento) CerrarNodosComprobante();

            // cfdi:Complemento is opened only while the flag is false; setting it keeps later
            // complements inside the same element.
            if (!_agregadoComplemento)
            {
                _xmlWrite.WriteStartElement("cfdi:Complemento");
                _agregadoComplemento = true;
            }

            _xmlWrite.WriteStartElement("cartaporte30:CartaPorte");
            _xmlWrite.WriteAttributeString("xmlns:cartaporte30", "http://www.sat.gob.mx/CartaPorte30");
            _xmlWrite.WriteAttributeString("xsi:schemaLocation",
                "http://www.sat.gob.mx/CartaPorte30 http://www.sat.gob.mx/sitio_internet/cfd/CartaPorte/CartaPorte30.xsd");
            _xmlWrite.WriteAttributeString("Version", "3.0");
            // IdCCP is a fresh GUID whose first three characters are replaced by "CCC" before
            // upper-casing. For example, "3f2a9c1e-…" becomes "CCCA9C1E-…", and the 36-character
            // length is kept. Each call yields a new identifier.
            String StrIdCCP = System.Guid.NewGuid().ToString();
            StrIdCCP = "CCC" + StrIdCCP.Substring(3);
            StrIdCCP = StrIdCCP.ToUpper();
            _xmlWrite.WriteAttributeString("IdCCP", StrIdCCP);
            _xmlWrite.WriteAttributeString("TranspInternac", TranspInternac);
            // Optional attributes are written only when non-blank after trimming, and TotalDistRec
            // only when positive; none of these arguments may be null.
            if (RegimenAduanero.Trim() != "") _xmlWrite.WriteAttributeString("RegimenAduanero",
                RegimenAduanero);
            if (EntradaSalidaMerc.Trim() != "") _xmlWrite.WriteAttributeString("EntradaSalidaMerc",
                EntradaSalidaMerc);
            if (PaisOrigenDestino.Trim() != "") _xmlWrite.WriteAttributeString("PaisOrigenDestino",
                PaisOrigenDestino);
            if (ViaEntradaSalida.Trim() != "") _xmlWrite.WriteAttributeString("ViaEntradaSalida",
                ViaEntradaSalida);
            if (TotalDistRec > 0) _xmlWrite.WriteAttributeString("TotalDistRec",
                TotalDistRec.ToString());
            if (RegistroISTMO.Trim() != "") _xmlWrite.WriteAttributeString("RegistroISTMO",
                RegistroISTMO);
            if (UbicacionPoloOrigen.Trim() != "") _xmlWrite.WriteAttributeString("UbicacionPoloOrigen",
                UbicacionPoloOrigen);
            if (UbicacionPoloDestino.Trim() != "") _xmlWrite.WriteAttributeString("UbicacionPoloDestino",
                UbicacionPoloDestino);

            // CartaPorte30 is left open; Ubicacion checks for this state to decide whether to open
            // the Ubicaciones wrapper.
            _nodoAnterior = "CartaPorte30";
        }

        public void agregarCartaPorte30_Ubicacion(
            string TipoUbicacion,
            string IDUbicacion,
            string RFCRemitenteDestinatario,
            string NombreRemitenteDestinatario,
            string NumRegIdTrib,
            string ResidenciaFiscal,
            string NumEstacion,
            string NombreEstacion,
            string NavegacionTrafico,
            string FechaHoraSalidaLlegada,
            string TipoEstacion,
            double DistanciaRecorrida)
        {
            // Writes a cartaporte30:Ubicacion and leaves it open for children. TipoUbicacion,
            // RFCRemitenteDestinatario and FechaHoraSalidaLlegada are required, compared to ""
            // without trimming.
            if (_mensajeError != "") return;
            if (TipoUbicacion == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Ubicacion: "
                              + "El campo TipoUbicacion no puede ser vacío.";
                return;
            }
            if (RFCRemitenteDestinatario == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Ubicacion: "
                              + "El campo RFCRemitenteDestinatario no puede ser vacío.";
                return;
            }
            if (FechaHoraSalidaLlegada == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Ubicacion: "
                              + "El campo FechaHoraSalidaLlegada no puede ser vacío.";
                return;
            }

            // Unlike the 3.1 methods, a sequence error here returns explicitly; the effect is the
            // same, because nothing is written and _nodoAnterior stays unchanged.
            if (_nodoAnterior != "CartaPorte30"
                && _nodoAnterior != "CartaPorte30_Ubicacion"
                && _nodoAnterior != "CartaPorte30_Ubicacion_Domicilio")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte30_Ubicacion sólo va debajo del nodo "
                              + "CartaPorte30, CartaPorte30_Ubicacion_Domicilio o de otro "
                              + "CartaPorte30_Ubicacion.";
                return;
            }

            // The first location after CartaPorte30 opens the cartaporte30:Ubicaciones wrapper;
            // later locations follow a Ubicacion state, so the wrapper is opened once per
            // CartaPorte30.
            if (_nodoAnterior == "CartaPorte30")
            {
                _xmlWrite.WriteStartElement("cartaporte30:Ubicaciones");
            }

            // The previous Ubicacion is still open, so one end tag closes it before the next
            // sibling; the same single end tag is used when the last node was
            // CartaPorte30_Ubicacion_Domicilio.
            if (_nodoAnterior == "CartaPorte30_Ubicacion"
                || _nodoAnterior == "CartaPorte30_Ubicacion_Domicilio")
            {
                _xmlWrite.WriteEndElement(); //Cierra Ubicacion
            }

            _xmlWrite.WriteStartElement("cartaporte30:Ubicacion");
            _xmlWrite.WriteAttributeString("TipoUbicacion", TipoUbicacion);
            if (IDUbicacion.Trim() != "") _xmlWrite.WriteAttributeString("IDUbicacion", IDUbicacion);
            _xmlWrite.WriteAttributeString("RFCRemitenteDestinatario", RFCRemitenteDestinatario);
            if (NombreRemitenteDestinatario.Trim() != "") _xmlWrite.WriteAttributeString("NombreRemitenteDestinatario",
                NombreRemitenteDestinatario);
            if (NumRegIdTrib.Trim() != "") _xmlWrite.WriteAttributeString("NumRegIdTrib",
                NumRegIdTrib);
            if (ResidenciaFiscal.Trim() != "") _xmlWrite.WriteAttributeString("ResidenciaFiscal",
                ResidenciaFiscal);
            if (NumEstacion.Trim() != "") _xmlWrite.WriteAttributeString("NumEstacion",
                NumEstacion);
            if (NombreEstacion.Trim() != "") _xmlWrite.WriteAttributeString("NombreEstacion",
                NombreEstacion);
            if (NavegacionTrafico.Trim() != "") _xmlWrite.WriteAttributeString("NavegacionTrafico",
                NavegacionTrafico);
            // Always written, since emptiness was rejected above; the value is passed through
            // exactly as given.
            _xmlWrite.WriteAttributeString("FechaHoraSalidaLlegada", FechaHoraSalidaLlegada);
            if (TipoEstacion.Trim() != "") _xmlWrite.WriteAttributeString("TipoEstacion",
                TipoEstacion);
            // Written only when positive and formatted by ToString() in the current culture; for
            // example, 0 omits it and 12.5 writes the culture's form of twelve and a half.
            if (DistanciaRecorrida > 0) _xmlWrite.WriteAttributeString("DistanciaRecorrida",
                DistanciaRecorrida.ToString());

            // Recording this state lets the next Ubicacion close this one while keeping the
            // Ubicaciones wrapper open.
            _nodoAnterior = "CartaPorte30_Ubicacion";
        }
    }
}
