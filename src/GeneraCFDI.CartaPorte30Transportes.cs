/*
 * Writes the transport-mode parts of a cartaporte30 goods section into an XML stream, one element
 * per call: trailers of a road vehicle, a ship with its containers and trailers, an aircraft, and
 * a train with its rights of way and cars. Every method follows the same path. It returns at once
 * if an earlier call left an error message, checks its required arguments, and checks that the
 * previously written node allows this one. Only then does it write its element and record its own
 * name in _nodoAnterior. The error fields, the _nodoAnterior marker and the _xmlWrite writer are
 * shared across the partial class, so calls must come in document order. Remolques, Contenedor,
 * RemolquesCCP, TransporteAereo and DerechosDePaso are closed before returning, while
 * TransporteMaritimo, TransporteFerroviario and Carro stay open so later calls can write children
 * into them.
 */
using System;
namespace CYVEVIK
{
    /// <summary>
    /// Clase CYVEVIK.GeneraCFDI para generación de CFDI. 
    /// </summary>
    public partial class GeneraCFDI
    {
        /// <summary>
        /// Writes a Remolques element with one or two Remolque children and closes it before
        /// returning. The first trailer is required. The second is optional, but its two values
        /// must be given together: ("", "") omits it, while ("X", "") or ("", "Y") fails with code
        /// 266. This node is accepted only directly after the Seguros node.
        /// </summary>
        public void agregarCartaPorte30_Mercancias_Autotransporte_Remolques(String Remolque1_SubTipoRem, String Remolque1_Placa, String Remolque2_SubTipoRem, String Remolque2_Placa)
        {
            // Errors are sticky: once any call has set _mensajeError, this call and every later
            // call that starts with the same check write nothing, so the first failure is the one
            // that stays reported.
            if (_mensajeError != "")
                return;

            // Checks run in order and only the first failing one is recorded, with 266 marking a
            // bad argument. The comparison is against "" without trimming, so a value made only of
            // spaces passes and is written as is.
            if (Remolque1_SubTipoRem == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_Autotransporte_Remolques: El campo Remolque1_SubTipoRem no puede ser vacío.";
            }
            else if (Remolque1_Placa == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_Autotransporte_Remolques: El campo Remolque1_Placa no puede ser vacío.";
            }
            else if ((Remolque2_SubTipoRem != "") && (Remolque2_Placa == ""))
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_Autotransporte_Remolques: El campo Remolque2_Placa no puede ser vacío.";
            }
            else if ((Remolque2_Placa != "") && (Remolque2_SubTipoRem == ""))
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_Autotransporte_Remolques: El campo Remolque2_SubTipoRem no puede ser vacío.";
            }
            else if (_nodoAnterior != "CartaPorte30_Mercancias_Autotransporte_Seguros")
            {
                // 512 marks a sequence error. _nodoAnterior holds the name set by the last
                // successful call, and here it must be exactly the Seguros node. On this branch
                // nothing is written and the marker is left unchanged.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte30_Mercancias_Autotransporte_Remolques sólo va debajo del nodo CartaPorte30_Mercancias_Autotransporte_Seguros.";
            }
            else
            {
                // Remolques is opened and closed within this call, so the writer's depth is the
                // same after a successful call as before it.
                _xmlWrite.WriteStartElement("cartaporte30:Remolques");

                // After the validation above, both values of the first trailer are non-empty, so
                // this child is written on every successful call.
                if ((Remolque1_SubTipoRem != "") && (Remolque1_Placa != ""))
                {
                    _xmlWrite.WriteStartElement("cartaporte30:Remolque");

                    _xmlWrite.WriteAttributeString("SubTipoRem", null, Remolque1_SubTipoRem);
                    _xmlWrite.WriteAttributeString("Placa", null, Remolque1_Placa);

                    _xmlWrite.WriteEndElement();
                }

                // Written only when both second-trailer values are non-empty. The validation above
                // has already rejected the case where just one of them is given.
                if ((Remolque2_SubTipoRem != "") && (Remolque2_Placa != ""))
                {
                    _xmlWrite.WriteStartElement("cartaporte30:Remolque");

                    _xmlWrite.WriteAttributeString("SubTipoRem", null, Remolque2_SubTipoRem);
                    _xmlWrite.WriteAttributeString("Placa", null, Remolque2_Placa);

                    _xmlWrite.WriteEndElement();
                }

                _xmlWrite.WriteEndElement();

                // Recording this name lets TransporteMaritimo, TransporteAereo or
                // TransporteFerroviario follow, since each of them lists Autotransporte_Remolques
                // among the nodes it accepts.
                _nodoAnterior = "CartaPorte30_Mercancias_Autotransporte_Remolques";
            }
        }

        /// <summary>
        /// Opens a TransporteMaritimo element and leaves it open so that Contenedor and
        /// RemolquesCCP calls can write inside it; a later TransporteAereo or TransporteFerroviario
        /// call ends it. Eight values are required: TipoEmbarcacion, Matricula, NumeroOMI,
        /// NacionalidadEmbarc, UnidadesDeArqBruto, TipoCarga, NombreAgenteNaviero and
        /// NumAutorizacionNaviero. The other strings are written only when non-blank and the other
        /// numbers only when above zero. Trim is called on the optional strings, so a null there
        /// throws.
        /// </summary>
        public void agregarCartaPorte30_Mercancias_TransporteMaritimo(String PermSCT, String NumPermisoSCT, String NombreAseg, String NumPolizaSeguro, String TipoEmbarcacion, String Matricula, String NumeroOMI, Int32 AnioEmbarcacion, String NombreEmbarc, String NacionalidadEmbarc, Double UnidadesDeArqBruto, String TipoCarga, Double Eslora, Double Manga, Double Calado, Double Puntual, String LineaNaviera, String NombreAgenteNaviero, String NumAutorizacionNaviero, String NumViaje, String NumConocEmbarc, String PermisoTempNavegacion)
        {
            if (_mensajeError != "")
                return;

            // Required fields are checked in parameter order, so when several are missing the
            // message names only the first. For example, an empty TipoEmbarcacion is reported even
            // if Matricula is also empty.
            if (TipoEmbarcacion == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteMaritimo: El campo TipoEmbarcacion no puede ser vacío.";
            }
            else if (Matricula == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteMaritimo: El campo Matricula no puede ser vacío.";
            }
            else if (NumeroOMI == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteMaritimo: El campo NumeroOMI no puede ser vacío.";
            }
            else if (NacionalidadEmbarc == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteMaritimo: El campo NacionalidadEmbarc no puede ser vacío.";
            }
            else if (!(UnidadesDeArqBruto > 0))
            {
                // The test is written as !(x > 0) so that zero, negatives and NaN all fail: every
                // comparison with NaN is false, so NaN > 0 is false and its negation is true.
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteMaritimo: El campo UnidadesDeArqBruto debe ser mayor a cero.";
            }
            else if (TipoCarga == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteMaritimo: El campo TipoCarga no puede ser vacío.";
            }
            else if (NombreAgenteNaviero == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteMaritimo: El campo NombreAgenteNaviero no puede ser vacío.";
            }
            else if (NumAutorizacionNaviero == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteMaritimo: El campo NumAutorizacionNaviero no puede ser vacío.";
            }
            else if ((_nodoAnterior != "CartaPorte30_Mercancias_Mercancia") && (_nodoAnterior != "CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera") && (_nodoAnterior != "CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion") && (_nodoAnterior != "CartaPorte30_Mercancias_Mercancia_CantidadTransporta") && (_nodoAnterior != "CartaPorte30_Mercancias_Mercancia_DetalleMercancia") && (_nodoAnterior != "CartaPorte30_Mercancias_Autotransporte") && (_nodoAnterior != "CartaPorte30_Mercancias_Autotransporte_IdentificacionVehicular") && (_nodoAnterior != "CartaPorte30_Mercancias_Autotransporte_Seguros") && (_nodoAnterior != "CartaPorte30_Mercancias_Autotransporte_Remolques"))
            {
                // Accepted after Mercancia or any of its child nodes, or after any Autotransporte
                // node, so maritime transport can follow either the goods nodes or a
                // road-transport block.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte30_Mercancias_TransporteMaritimo sólo va debajo del nodo CartaPorte30_Mercancias_Mercancia, CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera, CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion, CartaPorte30_Mercancias_Mercancia_CantidadTransporta, CartaPorte30_Mercancias_Mercancia_DetalleMercancia, CartaPorte30_Mercancias_Autotransporte, CartaPorte30_Mercancias_Autotransporte_IdentificacionVehicular, CartaPorte30_Mercancias_Autotransporte_Seguros o CartaPorte30_Mercancias_Autotransporte_Remolques.";
            }
            else
            {
                // Ends the writer's innermost open element before TransporteMaritimo starts, so
                // the new element is not nested inside it. This list matches the accepted list
                // above, so on this branch the end always happens; the two lists must be kept in
                // step when a node is added.
                if ((_nodoAnterior == "CartaPorte30_Mercancias_Mercancia") || (_nodoAnterior == "CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera") || (_nodoAnterior == "CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion") || (_nodoAnterior == "CartaPorte30_Mercancias_Mercancia_CantidadTransporta") || (_nodoAnterior == "CartaPorte30_Mercancias_Mercancia_DetalleMercancia") || (_nodoAnterior == "CartaPorte30_Mercancias_Autotransporte") || (_nodoAnterior == "CartaPorte30_Mercancias_Autotransporte_IdentificacionVehicular") || (_nodoAnterior == "CartaPorte30_Mercancias_Autotransporte_Seguros") || (_nodoAnterior == "CartaPorte30_Mercancias_Autotransporte_Remolques"))
                {
                    _xmlWrite.WriteEndElement();
                }

                _xmlWrite.WriteStartElement("cartaporte30:TransporteMaritimo");

                // The trimmed value decides whether the attribute appears, but the untrimmed value
                // is what gets written, so " ABC " is emitted with its spaces.
                if (PermSCT.Trim() != "")
                    _xmlWrite.WriteAttributeString("PermSCT", null, PermSCT);

                if (NumPermisoSCT.Trim() != "")
                    _xmlWrite.WriteAttributeString("NumPermisoSCT", null, NumPermisoSCT);

                if (NombreAseg.Trim() != "")
                    _xmlWrite.WriteAttributeString("NombreAseg", null, NombreAseg);

                if (NumPolizaSeguro.Trim() != "")
                    _xmlWrite.WriteAttributeString("NumPolizaSeguro", null, NumPolizaSeguro);

                // Required values are written unconditionally, and the order of these calls is the
                // attribute order in the output.
                _xmlWrite.WriteAttributeString("TipoEmbarcacion", null, TipoEmbarcacion);
                _xmlWrite.WriteAttributeString("Matricula", null, Matricula);
                _xmlWrite.WriteAttributeString("NumeroOMI", null, NumeroOMI);

                // A year of zero or below omits the attribute; otherwise the year is written with
                // the default Int32 formatting.
                if (AnioEmbarcacion > 0)
                    _xmlWrite.WriteAttributeString("AnioEmbarcacion", null, AnioEmbarcacion.ToString());

                if (NombreEmbarc.Trim() != "")
                    _xmlWrite.WriteAttributeString("NombreEmbarc", null, NombreEmbarc);

                _xmlWrite.WriteAttributeString("NacionalidadEmbarc", null, NacionalidadEmbarc);
                // Invariant culture keeps the decimal separator a dot whatever the thread culture:
                // 1234.5 is written as "1234.5", never "1234,5".
                _xmlWrite.WriteAttributeString("UnidadesDeArqBruto", null, UnidadesDeArqBruto.ToString(System.Globalization.CultureInfo.InvariantCulture));
                _xmlWrite.WriteAttributeString("TipoCarga", null, TipoCarga.ToString());

                // Eslora, Manga, Calado and Puntual are optional measures, omitted when zero or
                // negative. NaN is omitted too, because NaN > 0 is false.
                if (Eslora > 0)
                    _xmlWrite.WriteAttributeString("Eslora", null, Eslora.ToString(System.Globalization.CultureInfo.InvariantCulture));

                if (Manga > 0)
                    _xmlWrite.WriteAttributeString("Manga", null, Manga.ToString(System.Globalization.CultureInfo.InvariantCulture));

                if (Calado > 0)
                    _xmlWrite.WriteAttributeString("Calado", null, Calado.ToString(System.Globalization.CultureInfo.InvariantCulture));

                // The Puntual argument is written to the attribute named Puntal.
                if (Puntual > 0)
                    _xmlWrite.WriteAttributeString("Puntal", null, Puntual.ToString(System.Globalization.CultureInfo.InvariantCulture));

                if (LineaNaviera.Trim() != "")
                    _xmlWrite.WriteAttributeString("LineaNaviera", null, LineaNaviera);

                _xmlWrite.WriteAttributeString("NombreAgenteNaviero", null, NombreAgenteNaviero);
                _xmlWrite.WriteAttributeString("NumAutorizacionNaviero", null, NumAutorizacionNaviero);

                if (NumViaje.Trim() != "")
                    _xmlWrite.WriteAttributeString("NumViaje", null, NumViaje);

                if (NumConocEmbarc.Trim() != "")
                    _xmlWrite.WriteAttributeString("NumConocEmbarc", null, NumConocEmbarc);

                if (PermisoTempNavegacion.Trim() != "")
                    _xmlWrite.WriteAttributeString("PermisoTempNavegacion", null, PermisoTempNavegacion);

                // There is no WriteEndElement before this line: TransporteMaritimo stays open, and
                // the marker lets Contenedor or RemolquesCCP follow as its children.
                _nodoAnterior = "CartaPorte30_Mercancias_TransporteMaritimo";
            }
        }

        /// <summary>
        /// Writes one complete Contenedor element inside the open TransporteMaritimo. It may be
        /// repeated, since a previous Contenedor is an accepted predecessor. Only TipoContenedor is
        /// required; the five optional strings are written when non-blank after trimming and must
        /// not be null.
        /// </summary>
        public void agregarCartaPorte30_Mercancias_TransporteMaritimo_Contenedor(String MatriculaContenedor, String TipoContenedor, String NumPrecinto, String idCCPRelacionado, String PlacaVMCCP, String FechaCertificacionCCP)
        {
            if (_mensajeError != "")
                return;

            if (TipoContenedor == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteMaritimo_Contenedor: El campo TipoContenedor no puede ser vacío.";
            }
            else if ((_nodoAnterior != "CartaPorte30_Mercancias_TransporteMaritimo") && (_nodoAnterior != "CartaPorte30_Mercancias_TransporteMaritimo_Contenedor"))
            {
                // RemolquesCCP is not an accepted predecessor here, so every container must be
                // written before the maritime trailers.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte30_Mercancias_TransporteMaritimo_Contenedor sólo va debajo del nodo CartaPorte30_Mercancias_TransporteMaritimo o de otro CartaPorte30_Mercancias_TransporteMaritimo_Contenedor.";
            }
            else
            {
                _xmlWrite.WriteStartElement("cartaporte30:Contenedor");

                // TipoContenedor is written first, so it leads the attribute list even though
                // MatriculaContenedor is the first parameter.
                _xmlWrite.WriteAttributeString("TipoContenedor", null, TipoContenedor);

                if (MatriculaContenedor.Trim() != "")
                    _xmlWrite.WriteAttributeString("MatriculaContenedor", null, MatriculaContenedor);

                if (NumPrecinto.Trim() != "")
                    _xmlWrite.WriteAttributeString("NumPrecinto", null, NumPrecinto);

                // The idCCPRelacionado parameter is written under the attribute name
                // IdCCPRelacionado, with a capital I.
                if (idCCPRelacionado.Trim() != "")
                    _xmlWrite.WriteAttributeString("IdCCPRelacionado", null, idCCPRelacionado);

                if (PlacaVMCCP.Trim() != "")
                    _xmlWrite.WriteAttributeString("PlacaVMCCP", null, PlacaVMCCP);

                if (FechaCertificacionCCP.Trim() != "")
                    _xmlWrite.WriteAttributeString("FechaCertificacionCCP", null, FechaCertificacionCCP);

                // Contenedor is closed here, so the next call still finds TransporteMaritimo as
                // the innermost open element.
                _xmlWrite.WriteEndElement();

                _nodoAnterior = "CartaPorte30_Mercancias_TransporteMaritimo_Contenedor";
            }
        }

        /// <summary>
        /// Writes a complete RemolquesCCP element with one or two RemolqueCCP children inside the
        /// open TransporteMaritimo. The pairing rules match the road Remolques method: the first
        /// trailer is required, and the second is either fully given or fully empty.
        /// </summary>
        public void agregarCartaPorte30_Mercancias_TransporteMaritimo_RemolquesCCP(String Remolque1_SubTipoRemCCP, String Remolque1_PlacaCCP, String Remolque2_SubTipoRemCCP, String Remolque2_PlacaCCP)
        {
            if (_mensajeError != "")
                return;

            if (Remolque1_SubTipoRemCCP == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteMaritimo_RemolquesCCP: El campo Remolque1_SubTipoRemCCP no puede ser vacío.";
            }
            else if (Remolque1_PlacaCCP == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteMaritimo_RemolquesCCP: El campo Remolque1_PlacaCCP no puede ser vacío.";
            }
            else if ((Remolque2_SubTipoRemCCP != "") && (Remolque2_PlacaCCP == ""))
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteMaritimo_RemolquesCCP: El campo Remolque2_PlacaCCP no puede ser vacío.";
            }
            else if ((Remolque2_PlacaCCP != "") && (Remolque2_SubTipoRemCCP == ""))
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteMaritimo_RemolquesCCP: El campo Remolque2_SubTipoRemCCP no puede ser vacío.";
            }
            else if ((_nodoAnterior != "CartaPorte30_Mercancias_TransporteMaritimo") && (_nodoAnterior != "CartaPorte30_Mercancias_TransporteMaritimo_Contenedor"))
            {
                // Accepted directly after TransporteMaritimo or after a Contenedor. A second
                // RemolquesCCP call is rejected because its own name is not in this list.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte30_Mercancias_TransporteMaritimo_RemolquesCCP sólo va debajo del nodo CartaPorte30_Mercancias_TransporteMaritimo y CartaPorte30_Mercancias_TransporteMaritimo_Contenedor.";
            }
            else
            {
                // Like Remolques, this element is opened and closed in the same call, leaving
                // TransporteMaritimo as the innermost open element.
                _xmlWrite.WriteStartElement("cartaporte30:RemolquesCCP");

                if ((Remolque1_SubTipoRemCCP != "") && (Remolque1_PlacaCCP != ""))
                {
                    _xmlWrite.WriteStartElement("cartaporte30:RemolqueCCP");

                    _xmlWrite.WriteAttributeString("SubTipoRemCCP", null, Remolque1_SubTipoRemCCP);
                    _xmlWrite.WriteAttributeString("PlacaCCP", null, Remolque1_PlacaCCP);

                    _xmlWrite.WriteEndElement();
                }

                if ((Remolque2_SubTipoRemCCP != "") && (Remolque2_PlacaCCP != ""))
                {
                    _xmlWrite.WriteStartElement("cartaporte30:RemolqueCCP");

                    _xmlWrite.WriteAttributeString("SubTipoRemCCP", null, Remolque2_SubTipoRemCCP);
                    _xmlWrite.WriteAttributeString("PlacaCCP", null, Remolque2_PlacaCCP);

                    _xmlWrite.WriteEndElement();
                }

                _xmlWrite.WriteEndElement();

                // From this marker only TransporteAereo or TransporteFerroviario can continue, and
                // either of them ends the still-open TransporteMaritimo first.
                _nodoAnterior = "CartaPorte30_Mercancias_TransporteMaritimo_RemolquesCCP";
            }
        }

        /// <summary>
        /// Writes a complete TransporteAereo element and closes it in the same call, so it has no
        /// child nodes. PermSCT, NumPermisoSCT, NumeroGuia and CodigoTransportista are required.
        /// The other eight strings are optional and trimmed to decide whether they appear, so none
        /// of them may be null.
        /// </summary>
        public void agregarCartaPorte30_Mercancias_TransporteAereo(String PermSCT, String NumPermisoSCT, String MatriculaAeronave, String NombreAseg, String NumPolizaSeguro, String NumeroGuia, String LugarContrato, String CodigoTransportista, String RFCEmbarcador, String NumRegIdTribEmbarc, String ResidenciaFiscalEmbarc, String NombreEmbarcador)
        {
            if (_mensajeError != "")
                return;

            // PermSCT and NumPermisoSCT are required here, unlike in TransporteMaritimo where they
            // are optional.
            if (PermSCT == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteAereo: El campo PermSCT no puede ser vacío.";
            }
            else if (NumPermisoSCT == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteAereo: El campo NumPermisoSCT no puede ser vacío.";
            }
            else if (NumeroGuia == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteAereo: El campo NumeroGuia no puede ser vacío.";
            }
            else if (CodigoTransportista == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteAereo: El campo CodigoTransportista no puede ser vacío.";
            }
            else if ((_nodoAnterior != "CartaPorte30_Mercancias_Mercancia") && (_nodoAnterior != "CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera") && (_nodoAnterior != "CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion") && (_nodoAnterior != "CartaPorte30_Mercancias_Mercancia_CantidadTransporta") && (_nodoAnterior != "CartaPorte30_Mercancias_Mercancia_DetalleMercancia") && (_nodoAnterior != "CartaPorte30_Mercancias_Autotransporte") && (_nodoAnterior != "CartaPorte30_Mercancias_Autotransporte_IdentificacionVehicular") && (_nodoAnterior != "CartaPorte30_Mercancias_Autotransporte_Seguros") && (_nodoAnterior != "CartaPorte30_Mercancias_Autotransporte_Remolques") && (_nodoAnterior != "CartaPorte30_Mercancias_TransporteMaritimo") && (_nodoAnterior != "CartaPorte30_Mercancias_TransporteMaritimo_Contenedor") && (_nodoAnterior != "CartaPorte30_Mercancias_TransporteMaritimo_RemolquesCCP"))
            {
                // Accepts every predecessor that TransporteMaritimo accepts, plus the three
                // maritime nodes, so air transport can follow a goods, road or maritime block.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte30_Mercancias_TransporteAereo sólo va debajo del nodo CartaPorte30_Mercancias_Mercancia, CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera, CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion, CartaPorte30_Mercancias_Mercancia_CantidadTransporta, CartaPorte30_Mercancias_Mercancia_DetalleMercancia, CartaPorte30_Mercancias_Autotransporte, CartaPorte30_Mercancias_Autotransporte_IdentificacionVehicular, CartaPorte30_Mercancias_Autotransporte_Seguros, CartaPorte30_Mercancias_Autotransporte_Remolques, CartaPorte30_Mercancias_TransporteMaritimo, CartaPorte30_Mercancias_TransporteMaritimo_Contenedor o CartaPorte30_Mercancias_TransporteMaritimo_RemolquesCCP.";
            }
            else
            {
                // Ends the innermost open element before TransporteAereo starts. For example,
                // after Mercancia, TransporteMaritimo and then Contenedor, the marker is
                // Contenedor. Contenedor closed itself, so this call ends TransporteMaritimo and
                // TransporteAereo is written beside it. This list matches the accepted list above.
                if ((_nodoAnterior == "CartaPorte30_Mercancias_Mercancia") || (_nodoAnterior == "CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera") || (_nodoAnterior == "CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion") || (_nodoAnterior == "CartaPorte30_Mercancias_Mercancia_CantidadTransporta") || (_nodoAnterior == "CartaPorte30_Mercancias_Mercancia_DetalleMercancia") || (_nodoAnterior == "CartaPorte30_Mercancias_Autotransporte") || (_nodoAnterior == "CartaPorte30_Mercancias_Autotransporte_IdentificacionVehicular") || (_nodoAnterior == "CartaPorte30_Mercancias_Autotransporte_Seguros") || (_nodoAnterior == "CartaPorte30_Mercancias_Autotransporte_Remolques") || (_nodoAnterior == "CartaPorte30_Mercancias_TransporteMaritimo") || (_nodoAnterior == "CartaPorte30_Mercancias_TransporteMaritimo_Contenedor") || (_nodoAnterior == "CartaPorte30_Mercancias_TransporteMaritimo_RemolquesCCP"))
                {
                    _xmlWrite.WriteEndElement();
                }

                _xmlWrite.WriteStartElement("cartaporte30:TransporteAereo");

                _xmlWrite.WriteAttributeString("PermSCT", null, PermSCT);
                _xmlWrite.WriteAttributeString("NumPermisoSCT", null, NumPermisoSCT);

                if (MatriculaAeronave.Trim() != "")
                    _xmlWrite.WriteAttributeString("MatriculaAeronave", null, MatriculaAeronave);

                if (NombreAseg.Trim() != "")
                    _xmlWrite.WriteAttributeString("NombreAseg", null, NombreAseg);

                if (NumPolizaSeguro.Trim() != "")
                    _xmlWrite.WriteAttributeString("NumPolizaSeguro", null, NumPolizaSeguro);

                _xmlWrite.WriteAttributeString("NumeroGuia", null, NumeroGuia);

                if (LugarContrato.Trim() != "")
                    _xmlWrite.WriteAttributeString("LugarContrato", null, LugarContrato);

                _xmlWrite.WriteAttributeString("CodigoTransportista", null, CodigoTransportista);

                if (RFCEmbarcador.Trim() != "")
                    _xmlWrite.WriteAttributeString("RFCEmbarcador", null, RFCEmbarcador);

                if (NumRegIdTribEmbarc.Trim() != "")
                    _xmlWrite.WriteAttributeString("NumRegIdTribEmbarc", null, NumRegIdTribEmbarc);

                if (ResidenciaFiscalEmbarc.Trim() != "")
                    _xmlWrite.WriteAttributeString("ResidenciaFiscalEmbarc", null, ResidenciaFiscalEmbarc);

                if (NombreEmbarcador.Trim() != "")
                    _xmlWrite.WriteAttributeString("NombreEmbarcador", null, NombreEmbarcador);

                // Closed immediately, so the next node finds no open element from this call to
                // end.
                _xmlWrite.WriteEndElement();

                // With this marker TransporteFerroviario may follow, and it skips its
                // WriteEndElement because TransporteAereo has already been closed.
                _nodoAnterior = "CartaPorte30_Mercancias_TransporteAereo";
            }
        }

        /// <summary>
        /// Opens a TransporteFerroviario element and leaves it open so that DerechosDePaso and
        /// Carro calls can write inside it. TipoDeServicio and TipoDeTrafico are required.
        /// NombreAseg and NumPolizaSeguro are optional and trimmed, so they must not be null.
        /// </summary>
        public void agregarCartaPorte30_Mercancias_TransporteFerroviario(String TipoDeServicio, String TipoDeTrafico, String NombreAseg, String NumPolizaSeguro)
        {
            if (_mensajeError != "")
                return;

            if (TipoDeServicio == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteFerroviario: El campo TipoDeServicio no puede ser vacío.";
            }
            else if (TipoDeTrafico == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteFerroviario: El campo TipoDeTrafico no puede ser vacío.";
            }
            else if ((_nodoAnterior != "CartaPorte30_Mercancias_Mercancia") && (_nodoAnterior != "CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera") && (_nodoAnterior != "CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion") && (_nodoAnterior != "CartaPorte30_Mercancias_Mercancia_CantidadTransporta") && (_nodoAnterior != "CartaPorte30_Mercancias_Mercancia_DetalleMercancia") && (_nodoAnterior != "CartaPorte30_Mercancias_Autotransporte") && (_nodoAnterior != "CartaPorte30_Mercancias_Autotransporte_IdentificacionVehicular") && (_nodoAnterior != "CartaPorte30_Mercancias_Autotransporte_Seguros") && (_nodoAnterior != "CartaPorte30_Mercancias_Autotransporte_Remolques") && (_nodoAnterior != "CartaPorte30_Mercancias_TransporteMaritimo") && (_nodoAnterior != "CartaPorte30_Mercancias_TransporteMaritimo_Contenedor") && (_nodoAnterior != "CartaPorte30_Mercancias_TransporteMaritimo_RemolquesCCP") && (_nodoAnterior != "CartaPorte30_Mercancias_TransporteAereo"))
            {
                // Accepts the same predecessors as TransporteAereo, plus TransporteAereo itself.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte30_Mercancias_TransporteFerroviario sólo va debajo del nodo CartaPorte30_Mercancias_Mercancia, CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera, CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion, CartaPorte30_Mercancias_Mercancia_CantidadTransporta, CartaPorte30_Mercancias_Mercancia_DetalleMercancia, CartaPorte30_Mercancias_Autotransporte, CartaPorte30_Mercancias_Autotransporte_IdentificacionVehicular, CartaPorte30_Mercancias_Autotransporte_Seguros, CartaPorte30_Mercancias_Autotransporte_Remolques, CartaPorte30_Mercancias_TransporteMaritimo, CartaPorte30_Mercancias_TransporteMaritimo_Contenedor, CartaPorte30_Mercancias_TransporteMaritimo_RemolquesCCP o CartaPorte30_Mercancias_TransporteAereo.";
            }
            else
            {
                // Unlike the accepted list above, this list leaves out TransporteAereo, because
                // that element closes itself and leaves no transport element open to end. For
                // example, a previous RemolquesCCP node ends the open TransporteMaritimo, while a
                // previous TransporteAereo node ends nothing.
                if ((_nodoAnterior == "CartaPorte30_Mercancias_Mercancia") || (_nodoAnterior == "CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera") || (_nodoAnterior == "CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion") || (_nodoAnterior == "CartaPorte30_Mercancias_Mercancia_CantidadTransporta") || (_nodoAnterior == "CartaPorte30_Mercancias_Mercancia_DetalleMercancia") || (_nodoAnterior == "CartaPorte30_Mercancias_Autotransporte") || (_nodoAnterior == "CartaPorte30_Mercancias_Autotransporte_IdentificacionVehicular") || (_nodoAnterior == "CartaPorte30_Mercancias_Autotransporte_Seguros") || (_nodoAnterior == "CartaPorte30_Mercancias_Autotransporte_Remolques") || (_nodoAnterior == "CartaPorte30_Mercancias_TransporteMaritimo") || (_nodoAnterior == "CartaPorte30_Mercancias_TransporteMaritimo_Contenedor") || (_nodoAnterior == "CartaPorte30_Mercancias_TransporteMaritimo_RemolquesCCP"))
                {
                    _xmlWrite.WriteEndElement();
                }

                _xmlWrite.WriteStartElement("cartaporte30:TransporteFerroviario");

                _xmlWrite.WriteAttributeString("TipoDeServicio", null, TipoDeServicio);
                _xmlWrite.WriteAttributeString("TipoDeTrafico", null, TipoDeTrafico);

                if (NombreAseg.Trim() != "")
                    _xmlWrite.WriteAttributeString("NombreAseg", null, NombreAseg);

                if (NumPolizaSeguro.Trim() != "")
                    _xmlWrite.WriteAttributeString("NumPolizaSeguro", null, NumPolizaSeguro);

                // TransporteFerroviario stays open, and only DerechosDePaso or Carro accept this
                // marker as their predecessor.
                _nodoAnterior = "CartaPorte30_Mercancias_TransporteFerroviario";
            }
        }

        /// <summary>
        /// Writes one complete DerechosDePaso element inside the open TransporteFerroviario. It may
        /// be repeated, but only before the first Carro, since a Carro marker is not accepted here.
        /// </summary>
        public void agregarCartaPorte30_Mercancias_TransporteFerroviario_DerechosDePaso(String TipoDerechoDePaso, Double KilometrajePagado)
        {
            if (_mensajeError != "")
                return;

            if (TipoDerechoDePaso == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteFerroviario_DerechosDePaso: El campo TipoDerechoDePaso no puede ser vacío.";
            }
            else if (!(KilometrajePagado > 0))
            {
                // KilometrajePagado must be above zero: 0, negatives and NaN all fail this check.
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteFerroviario_DerechosDePaso: El campo KilometrajePagado no puede ser vacío.";
            }
            else if ((_nodoAnterior != "CartaPorte30_Mercancias_TransporteFerroviario") && (_nodoAnterior != "CartaPorte30_Mercancias_TransporteFerroviario_DerechosDePaso"))
            {
                // Accepted only right after TransporteFerroviario or another DerechosDePaso.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte30_Mercancias_TransporteFerroviario_DerechosDePaso sólo va debajo del nodo CartaPorte30_Mercancias_TransporteFerroviario o de otro CartaPorte30_Mercancias_TransporteFerroviario_DerechosDePaso.";
            }
            else
            {
                _xmlWrite.WriteStartElement("cartaporte30:DerechosDePaso");

                _xmlWrite.WriteAttributeString("TipoDerechoDePaso", null, TipoDerechoDePaso);
                _xmlWrite.WriteAttributeString("KilometrajePagado", null, KilometrajePagado.ToString());

                // Closed at once, so TransporteFerroviario remains the innermost open element for
                // the next DerechosDePaso or Carro.
                _xmlWrite.WriteEndElement();

                _nodoAnterior = "CartaPorte30_Mercancias_TransporteFerroviario_DerechosDePaso";
            }
        }

        /// <summary>
        /// Opens a Carro element and leaves it open for later child calls. TipoCarro,
        /// MatriculaCarro and GuiaCarro must be non-empty and ToneladasNetasCarro must be above
        /// zero, so every argument is required.
        /// </summary>
        public void agregarCartaPorte30_Mercancias_TransporteFerroviario_Carro(String TipoCarro, String MatriculaCarro, String GuiaCarro, Double ToneladasNetasCarro)
        {
            if (_mensajeError != "")
                return;

            if (TipoCarro == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteFerroviario_Carro: El campo TipoCarro no puede ser vacío.";
            }
            else if (MatriculaCarro == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteFerroviario_Carro: El campo MatriculaCarro no puede ser vacío.";
            }
            else if (GuiaCarro == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteFerroviario_Carro: El campo GuiaCarro no puede ser vacío.";
            }
            else if (!(ToneladasNetasCarro > 0))
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteFerroviario_Carro: El campo ToneladasNetasCarro debe ser mayor a cero.";
            }
            else if ((_nodoAnterior != "CartaPorte30_Mercancias_TransporteFerroviario") && (_nodoAnterior != "CartaPorte30_Mercancias_TransporteFerroviario_DerechosDePaso") && (_nodoAnterior != "CartaPorte30_Mercancias_TransporteFerroviario_Carro") && (_nodoAnterior != "CartaPorte30_Mercancias_TransporteFerroviario_Carro_Contenedor"))
            {
                // Accepted right after TransporteFerroviario, a DerechosDePaso, another Carro, or
                // the Carro_Contenedor node. Any other marker leaves the writer untouched.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte30_Mercancias_TransporteFerroviario_Carro sólo va debajo del nodo CartaPorte30_Mercancias_TransporteFerroviario, CartaPorte30_Mercancias_TransporteFerroviario_DerechosDePaso, CartaPorte30_Mercancias_TransporteFerroviario_Carro o CartaPorte30_Mercancias_TransporteFerroviario_Carro_Contenedor.";
            }
            else
            {
                // After TransporteFerroviario or DerechosDePaso no Carro is open, so nothing is
                // ended. After Carro or Carro_Contenedor, the innermost open element is ended
                // first. For example, TransporteFerroviario, Carro A, Carro B ends A before B
                // starts, so the two cars are siblings.
                if ((_nodoAnterior == "CartaPorte30_Mercancias_TransporteFerroviario_Carro") || (_nodoAnterior == "CartaPorte30_Mercancias_TransporteFerroviario_Carro_Contenedor"))
                    _xmlWrite.WriteEndElement();
                _xmlWrite.WriteStartElement("cartaporte30:Carro");

                _xmlWrite.WriteAttributeString("TipoCarro", null, TipoCarro);
                _xmlWrite.WriteAttributeString("MatriculaCarro", null, MatriculaCarro);
                _xmlWrite.WriteAttributeString("GuiaCarro", null, GuiaCarro);
                _xmlWrite.WriteAttributeString("ToneladasNetasCarro", null, ToneladasNetasCarro.ToString());

                // Carro is still open at this point. A following Carro call ends it, while other
                // nodes must be accepted by whatever code checks this marker.
                _nodoAnterior = "CartaPorte30_Mercancias_TransporteFerroviario_Carro";
            }
        }
    }
        
}
