/*
 * Writes the Carta Porte 1.0 goods-detail and transport-mode elements through the shared XML
 * writer _xmlWrite, one method per element. Every method first returns if _mensajeError already
 * holds a message, so the first failure stops all later writes. Otherwise it checks its arguments
 * in order, then checks _nodoAnterior (the name of the last node written) against the nodes it may
 * follow. A failed check stores code 266 for a bad argument or 512 for a wrong sequence, and no
 * new element is started. Road, maritime and rail elements stay open for their children and are
 * ended by the next transport method, so callers must follow the order the sequence checks allow.
 */
using System;

namespace CYVEVIK
{
    public partial class GeneraCFDI
    {
        #region Carta Porte 1.0 DetalleMercancia y transportes

        /// <summary>
        /// Writes a self-closed DetalleMercancia element holding the weights. It is accepted only
        /// right after a Mercancia or CantidadTransporta node. Because it then sets _nodoAnterior
        /// to its own name, a second call in a row fails with 512.
        /// </summary>
        public void agregarCartaPorte_Mercancias_Mercancia_DetalleMercancia(string UnidadPeso, double PesoBruto, double PesoNeto, double PesoTara, int NumPiezas)
        {
            //Exit if there is an error 
            if (_mensajeError != "") return;

            // Checks run in this order and stop at the first failure, so only that one message is
            // kept. All three weights must be strictly positive: 0 is rejected as well as
            // negatives.
            if (UnidadPeso == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_Mercancia_DetalleMercancia: El campo UnidadPeso no puede ser vacío.";
            }
            else if (PesoBruto <= 0)
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_Mercancia_DetalleMercancia: El campo PesoBruto debe ser mayor a cero.";
            }
            else if (PesoNeto <= 0)
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_Mercancia_DetalleMercancia: El campo PesoNeto debe ser mayor a cero.";
            }
            else if (PesoTara <= 0)
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_Mercancia_DetalleMercancia: El campo PesoTara debe ser mayor a cero.";
            }
            else if (_nodoAnterior != "CartaPorte_Mercancias_Mercancia" && _nodoAnterior != "CartaPorte_Mercancias_Mercancia_CantidadTransporta")
            {
                // The order check comes last, so a call with both a bad argument and a wrong
                // predecessor reports the argument with 266 rather than the sequence with 512.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte_Mercancias_Mercancia_DetalleMercancia sólo va debajo del nodo CartaPorte_Mercancias_Mercancia o CartaPorte_Mercancias_Mercancia_CantidadTransporta.";
            }
            else
            {
                // The element is opened and ended within this call, so whatever element the writer
                // had open before stays its current element.
                _xmlWrite.WriteStartElement("cartaporte:DetalleMercancia");

                _xmlWrite.WriteAttributeString("UnidadPeso", UnidadPeso);
                _xmlWrite.WriteAttributeString("PesoBruto", PesoBruto.ToString());
                _xmlWrite.WriteAttributeString("PesoNeto", PesoNeto.ToString());
                _xmlWrite.WriteAttributeString("PesoTara", PesoTara.ToString());
                // NumPiezas is optional. 12 writes NumPiezas="12", while 0 or any negative value
                // omits the attribute.
                if (NumPiezas > 0) _xmlWrite.WriteAttributeString("NumPiezas", NumPiezas.ToString());
                _xmlWrite.WriteEndElement();

                // Recording this name lets AutotransporteFederal and the other transport methods
                // follow, while a second DetalleMercancia is refused.
                _nodoAnterior = "CartaPorte_Mercancias_Mercancia_DetalleMercancia";
            }
        }

        /// <summary>
        /// Starts the federal road transport element and leaves it open, so IdentificacionVehicular
        /// and Remolques are written inside it.
        /// </summary>
        public void agregarCartaPorte_Mercancias_AutotransporteFederal(string PermSCT, string NumPermisoSCT, string NombreAseg, string NumPolizaSeguro)
        {
            //Exit if there is an error 
            if (_mensajeError != "") return;

            // PermSCT, NumPermisoSCT and NombreAseg must be non-empty. NumPolizaSeguro is not
            // checked and is written below even when it is an empty string.
            if (PermSCT == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_AutotransporteFederal: El campo PermSCT no puede ser vacío.";
            }
            else if (NumPermisoSCT == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_AutotransporteFederal: El campo NumPermisoSCT no puede ser vacío.";
            }
            else if (NombreAseg == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_AutotransporteFederal: El campo NombreAseg no puede ser vacío.";
            }
            else if (_nodoAnterior != "CartaPorte_Mercancias_Mercancia" && _nodoAnterior != "CartaPorte_Mercancias_Mercancia_CantidadTransporta" && _nodoAnterior != "CartaPorte_Mercancias_Mercancia_DetalleMercancia")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte_Mercancias_AutotransporteFederal sólo va debajo del nodo CartaPorte_Mercancias_Mercancia, CartaPorte_Mercancias_Mercancia_CantidadTransporta o CartaPorte_Mercancias_Mercancia_DetalleMercancia.";
            }
            else
            {
                // This test repeats the sequence check above, so on this path it always holds and
                // one WriteEndElement runs. DetalleMercancia ends its own element, so in every
                // allowed case this ends whichever element the writer still had open from the
                // goods nodes before the transport element begins.
                if (_nodoAnterior == "CartaPorte_Mercancias_Mercancia" || _nodoAnterior == "CartaPorte_Mercancias_Mercancia_CantidadTransporta" || _nodoAnterior == "CartaPorte_Mercancias_Mercancia_DetalleMercancia")
                {
                    _xmlWrite.WriteEndElement();
                }
                // No WriteEndElement follows in this method. The element stays open for its child
                // nodes.
                _xmlWrite.WriteStartElement("cartaporte:AutotransporteFederal");

                _xmlWrite.WriteAttributeString("PermSCT", PermSCT);
                _xmlWrite.WriteAttributeString("NumPermisoSCT", NumPermisoSCT);
                _xmlWrite.WriteAttributeString("NombreAseg", NombreAseg);
                _xmlWrite.WriteAttributeString("NumPolizaSeguro", NumPolizaSeguro);

                // IdentificacionVehicular accepts only this name, so it must be the very next
                // node. The maritime, air and rail methods also accept it and end this element
                // first.
                _nodoAnterior = "CartaPorte_Mercancias_AutotransporteFederal";
            }
        }

        /// <summary>
        /// Writes a self-closed IdentificacionVehicular inside the open AutotransporteFederal
        /// element. Because it must come directly after AutotransporteFederal, only one fits per
        /// road transport element.
        /// </summary>
        public void agregarCartaPorte_Mercancias_AutotransporteFederal_IdentificacionVehicular(string ConfigVehicular, string PlacaVM, int AnioModeloVM)
        {
            //Exit if there is an error 
            if (_mensajeError != "") return;

            if (ConfigVehicular == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_AutotransporteFederal_IdentificacionVehicular: El campo ConfigVehicular no puede ser vacío.";
            }
            else if (PlacaVM == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_AutotransporteFederal_IdentificacionVehicular: El campo PlacaVM no puede ser vacío.";
            }
            else if (AnioModeloVM <= 0)
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_AutotransporteFederal_IdentificacionVehicular: El campo AnioModeloVM debe ser mayor a cero.";
            }
            else if (_nodoAnterior != "CartaPorte_Mercancias_AutotransporteFederal")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte_Mercancias_AutotransporteFederal_IdentificacionVehicular sólo va debajo del nodo CartaPorte_Mercancias_AutotransporteFederal.";
            }
            else
            {
                _xmlWrite.WriteStartElement("cartaporte:IdentificacionVehicular");

                _xmlWrite.WriteAttributeString("ConfigVehicular", ConfigVehicular);
                _xmlWrite.WriteAttributeString("PlacaVM", PlacaVM);
                _xmlWrite.WriteAttributeString("AnioModeloVM", AnioModeloVM.ToString());
                _xmlWrite.WriteEndElement();

                // Remolques requires this name, which makes trailer data possible only right after
                // the vehicle identification.
                _nodoAnterior = "CartaPorte_Mercancias_AutotransporteFederal_IdentificacionVehicular";
            }
        }

        /// <summary>
        /// Writes a Remolques wrapper with one or two Remolque children. The first trailer is
        /// required, and the second is written only when both its subtype and plate are given.
        /// </summary>
        public void agregarCartaPorte_Mercancias_AutotransporteFederal_Remolques(string Remolque1_SubTipoRem, string Remolque1_Placa, string Remolque2_SubTipoRem, string Remolque2_Placa)
        {
            //Exit if there is an error 
            if (_mensajeError != "") return;

            if (Remolque1_SubTipoRem == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_AutotransporteFederal_Remolques: El campo Remolque1_SubTipoRem no puede ser vacío.";
            }
            else if (Remolque1_Placa == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_AutotransporteFederal_Remolques: El campo Remolque1_Placa no puede ser vacío.";
            }
            else
            {
                // The second trailer is all or nothing. ("X","A","Y","") fails on Remolque2_Placa,
                // ("X","A","","B") fails on Remolque2_SubTipoRem, and ("X","A","","") writes only
                // one Remolque. These checks return directly, so they take precedence over the
                // sequence check below.
                if (Remolque2_SubTipoRem != "" && Remolque2_Placa == "")
                {
                    _codigoError = 266;
                    _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_AutotransporteFederal_Remolques: El campo Remolque2_Placa no puede ser vacío.";
                    return;
                }
                if (Remolque2_Placa != "" && Remolque2_SubTipoRem == "")
                {
                    _codigoError = 266;
                    _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_AutotransporteFederal_Remolques: El campo Remolque2_SubTipoRem no puede ser vacío.";
                    return;
                }

                if (_nodoAnterior != "CartaPorte_Mercancias_AutotransporteFederal_IdentificacionVehicular")
                {
                    _codigoError = 512;
                    _mensajeError = "Error de secuencia: El nodo CartaPorte_Mercancias_AutotransporteFederal_Remolques sólo va debajo del nodo CartaPorte_Mercancias_AutotransporteFederal_IdentificacionVehicular.";
                }
                else
                {
                    // The wrapper and its children are all ended inside this call, which leaves
                    // AutotransporteFederal as the open element.
                    _xmlWrite.WriteStartElement("cartaporte:Remolques");

                    if (Remolque1_SubTipoRem != "" && Remolque1_Placa != "")
                    {
                        _xmlWrite.WriteStartElement("cartaporte:Remolque");
                        _xmlWrite.WriteAttributeString("SubTipoRem", Remolque1_SubTipoRem);
                        _xmlWrite.WriteAttributeString("Placa", Remolque1_Placa);
                        _xmlWrite.WriteEndElement();
                    }

                    // Empty second-trailer values reach this point only as a pair, so this writes
                    // either a complete second Remolque or none.
                    if (Remolque2_SubTipoRem != "" && Remolque2_Placa != "")
                    {
                        _xmlWrite.WriteStartElement("cartaporte:Remolque");
                        _xmlWrite.WriteAttributeString("SubTipoRem", Remolque2_SubTipoRem);
                        _xmlWrite.WriteAttributeString("Placa", Remolque2_Placa);
                        _xmlWrite.WriteEndElement();
                    }

                    _xmlWrite.WriteEndElement();

                    // After this name, a second Remolques or another IdentificacionVehicular is
                    // refused. Only the maritime, air and rail methods may follow.
                    _nodoAnterior = "CartaPorte_Mercancias_AutotransporteFederal_Remolques";
                }
            }
        }

        /// <summary>
        /// Starts the maritime transport element and leaves it open for Contenedor children. The
        /// permit and insurance values that AutotransporteFederal requires are optional here and
        /// are written only when not blank.
        /// </summary>
        public void agregarCartaPorte_Mercancias_TransporteMaritimo(string PermSCT, string NumPermisoSCT, string NombreAseg, string NumPolizaSeguro,
            string TipoEmbarcacion, string Matricula, string NumeroOMI, int AnioEmbarcacion, string NombreEmbarc,
            string NacionalidadEmbarc, double UnidadesDeArqBruto, string TipoCarga, string NumCertITC, double Eslora, double Manga, double Calado,
            string LineaNaviera, string NombreAgenteNaviero, string NumAutorizacionNaviero, string NumViaje, string NumConocEmbarc
           )
        {

            //Exit if there is an error 
            if (_mensajeError != "") return;

            // Required text fields are compared only with "", so a value made of spaces passes
            // here; UnidadesDeArqBruto must be above zero. Optional strings are later passed to
            // Trim(), which throws on null, so callers omit them with "" rather than null.
            if (TipoEmbarcacion == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_TransporteMaritimo: El campo TipoEmbarcacion no puede ser vacío.";
            }
            else if (Matricula == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_TransporteMaritimo: El campo Matricula no puede ser vacío.";
            }
            else if (NumeroOMI == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_TransporteMaritimo: El campo NumeroOMI no puede ser vacío.";
            }
            else if (NacionalidadEmbarc == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_TransporteMaritimo: El campo NacionalidadEmbarc no puede ser vacío.";
            }
            else if (UnidadesDeArqBruto <= 0)
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_TransporteMaritimo: El campo UnidadesDeArqBruto debe ser mayor a cero.";
            }

            else if (TipoCarga == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_TransporteMaritimo: El campo TipoCarga no puede ser vacío.";
            }
            else if (NumCertITC == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_TransporteMaritimo: El campo NumCertITC no puede ser vacío.";
            }
            else if (NombreAgenteNaviero == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_TransporteMaritimo: El campo NombreAgenteNaviero no puede ser vacío.";
            }

            else if (NumAutorizacionNaviero == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_TransporteMaritimo: El campo NumAutorizacionNaviero no puede ser vacío.";
            }



            else if (_nodoAnterior != "CartaPorte_Mercancias_Mercancia" && _nodoAnterior != "CartaPorte_Mercancias_Mercancia_CantidadTransporta" && _nodoAnterior != "CartaPorte_Mercancias_Mercancia_DetalleMercancia" && _nodoAnterior != "CartaPorte_Mercancias_AutotransporteFederal" && _nodoAnterior != "CartaPorte_Mercancias_AutotransporteFederal_IdentificacionVehicular" && _nodoAnterior != "CartaPorte_Mercancias_AutotransporteFederal_Remolques")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte_Mercancias_TransporteMaritimo sólo va debajo del nodo CartaPorte_Mercancias_Mercancia, CartaPorte_Mercancias_Mercancia_CantidadTransporta, CartaPorte_Mercancias_Mercancia_DetalleMercancia, CartaPorte_Mercancias_AutotransporteFederal, CartaPorte_Mercancias_AutotransporteFederal_IdentificacionVehicular o CartaPorte_Mercancias_AutotransporteFederal_Remolques.";
            }
            else
            {
                // This list is the same as the sequence check, so one element is always ended
                // here. After a road node it ends the open AutotransporteFederal, because
                // IdentificacionVehicular and Remolques end their own elements. Otherwise it ends
                // the element the writer had open after the goods nodes.
                if (_nodoAnterior == "CartaPorte_Mercancias_Mercancia" || _nodoAnterior == "CartaPorte_Mercancias_Mercancia_CantidadTransporta" || _nodoAnterior == "CartaPorte_Mercancias_Mercancia_DetalleMercancia" || _nodoAnterior == "CartaPorte_Mercancias_AutotransporteFederal" || _nodoAnterior == "CartaPorte_Mercancias_AutotransporteFederal_IdentificacionVehicular" || _nodoAnterior == "CartaPorte_Mercancias_AutotransporteFederal_Remolques")
                {
                    _xmlWrite.WriteEndElement();
                }

                // Trim() catches a TipoEmbarcacion made only of spaces, which passed the first
                // check. This case is reported with code 512, and it is reached after the end tag
                // above has already been written.
                if (TipoEmbarcacion.Trim() == "")
                {
                    _codigoError = 512;
                    _mensajeError = "El campo TipoEmbarcacion no puede ser vacío en el nodo CartaPorte_Mercancias_TransporteMaritimo";
                }
                else
                {


                    _xmlWrite.WriteStartElement("cartaporte:TransporteMaritimo");


                    // A blank optional value (empty or only spaces) omits its attribute. A value
                    // that is not blank is written untrimmed.
                    if (PermSCT.Trim() != "") _xmlWrite.WriteAttributeString("PermSCT", PermSCT);
                    if (NumPermisoSCT.Trim() != "") _xmlWrite.WriteAttributeString("NumPermisoSCT", NumPermisoSCT);
                    if (NombreAseg.Trim() != "") _xmlWrite.WriteAttributeString("NombreAseg", NombreAseg);
                    if (NumPolizaSeguro.Trim() != "") _xmlWrite.WriteAttributeString("NumPolizaSeguro", NumPolizaSeguro);

                    _xmlWrite.WriteAttributeString("TipoEmbarcacion", TipoEmbarcacion);
                    _xmlWrite.WriteAttributeString("Matricula", Matricula);
                    _xmlWrite.WriteAttributeString("NumeroOMI", NumeroOMI);
                    // Numeric optional values are written only when positive. For example, Eslora
                    // 0 omits the attribute and 180.5 writes it.
                    if (AnioEmbarcacion > 0) _xmlWrite.WriteAttributeString("AnioEmbarcacion", AnioEmbarcacion.ToString());
                    if (NombreEmbarc.Trim() != "") _xmlWrite.WriteAttributeString("NombreEmbarc", NombreEmbarc);
                    _xmlWrite.WriteAttributeString("NacionalidadEmbarc", NacionalidadEmbarc);
                    _xmlWrite.WriteAttributeString("UnidadesDeArqBruto", UnidadesDeArqBruto.ToString());
                    _xmlWrite.WriteAttributeString("TipoCarga", TipoCarga.ToString());
                    _xmlWrite.WriteAttributeString("NumCertITC", NumCertITC.ToString());
                    if (Eslora > 0) _xmlWrite.WriteAttributeString("Eslora", Eslora.ToString());
                    if (Manga > 0) _xmlWrite.WriteAttributeString("Manga", Manga.ToString());
                    if (Calado > 0) _xmlWrite.WriteAttributeString("Calado", Calado.ToString());
                    if (LineaNaviera.Trim() != "") _xmlWrite.WriteAttributeString("LineaNaviera", LineaNaviera);
                    _xmlWrite.WriteAttributeString("NombreAgenteNaviero", NombreAgenteNaviero);
                    _xmlWrite.WriteAttributeString("NumAutorizacionNaviero", NumAutorizacionNaviero);
                    if (NumViaje.Trim() != "") _xmlWrite.WriteAttributeString("NumViaje", NumViaje);
                    if (NumConocEmbarc.Trim() != "") _xmlWrite.WriteAttributeString("NumConocEmbarc", NumConocEmbarc);


                    // No WriteEndElement here: the element stays open so Contenedor can be nested,
                    // and the air or rail method ends it.
                    _nodoAnterior = "CartaPorte_Mercancias_TransporteMaritimo";

                }
            }




        }

        /// <summary>
        /// Writes one self-closed Contenedor inside the open TransporteMaritimo element. Because it
        /// accepts its own name as the previous node, any number of containers can be written in a
        /// row.
        /// </summary>
        public void agregarCartaPorte_Mercancias_TransporteMaritimo_Contenedor(string MatriculaContenedor,
            string TipoContenedor,
            string NumPrecinto
            )
        {

            //Exit if there is an error 
            if (_mensajeError != "") return;

            // Container number and type are required; NumPrecinto is not.
            if (MatriculaContenedor == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_TransporteMaritimo_Contenedor: El campo MatriculaContenedor no puede ser vacío.";
            }
            else if (TipoContenedor == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_TransporteMaritimo_Contenedor: El campo TipoContenedor no puede ser vacío.";
            }

            else if (_nodoAnterior != "CartaPorte_Mercancias_TransporteMaritimo" && _nodoAnterior != "CartaPorte_Mercancias_TransporteMaritimo_Contenedor")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte_Mercancias_TransporteMaritimo_Contenedor sólo va debajo del nodo CartaPorte_Mercancias_TransporteMaritimo o CartaPorte_Mercancias_TransporteMaritimo_Contenedor.";
            }
            else
            {


                _xmlWrite.WriteStartElement("cartaporte:Contenedor");


                _xmlWrite.WriteAttributeString("MatriculaContenedor", MatriculaContenedor);
                _xmlWrite.WriteAttributeString("TipoContenedor", TipoContenedor);
                // NumPrecinto is optional: blank omits the attribute, and null would throw at
                // Trim().
                if (NumPrecinto.Trim() != "") _xmlWrite.WriteAttributeString("NumPrecinto", NumPrecinto);
                _xmlWrite.WriteEndElement();


                _nodoAnterior = "CartaPorte_Mercancias_TransporteMaritimo_Contenedor";
            }




        }


        /// <summary>
        /// Writes the air transport element complete, opening and ending it in this one call, so
        /// unlike the other transport elements it takes no child nodes.
        /// </summary>
        public void agregarCartaPorte_Mercancias_TransporteAereo(string PermSCT, string NumPermisoSCT, string MatriculaAeronave, string NombreAseg, string NumPolizaSeguro,
           string NumeroGuia, string LugarContrato,
           string RFCTransportista, string CodigoTransportista, string NumRegIdTribTranspor, string ResidenciaFiscalTranspor, string NombreTransportista,
           string RFCEmbarcador, string NumRegIdTribEmbarc, string ResidenciaFiscalEmbarc, string NombreEmbarcador
          )
        {

            //Exit if there is an error 
            if (_mensajeError != "") return;

            // PermSCT, NumPermisoSCT, MatriculaAeronave, NumeroGuia and CodigoTransportista are
            // required. The carrier and shipper identity fields are all optional.
            if (PermSCT == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_TransporteAereo: El campo PermSCT no puede ser vacío.";
            }
            else if (NumPermisoSCT == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_TransporteAereo: El campo NumPermisoSCT no puede ser vacío.";
            }
            else if (MatriculaAeronave == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_TransporteAereo: El campo MatriculaAeronave no puede ser vacío.";
            }
            else if (NumeroGuia == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_TransporteAereo: El campo NumeroGuia no puede ser vacío.";
            }
            else if (CodigoTransportista == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_TransporteAereo: El campo CodigoTransportista no puede ser vacío.";
            }



            else if (_nodoAnterior != "CartaPorte_Mercancias_Mercancia" && _nodoAnterior != "CartaPorte_Mercancias_Mercancia_CantidadTransporta" && _nodoAnterior != "CartaPorte_Mercancias_Mercancia_DetalleMercancia" && _nodoAnterior != "CartaPorte_Mercancias_AutotransporteFederal" && _nodoAnterior != "CartaPorte_Mercancias_AutotransporteFederal_IdentificacionVehicular" && _nodoAnterior != "CartaPorte_Mercancias_AutotransporteFederal_Remolques" && _nodoAnterior != "CartaPorte_Mercancias_TransporteMaritimo" && _nodoAnterior != "CartaPorte_Mercancias_TransporteMaritimo_Contenedor")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte_Mercancias_TransporteAereo sólo va debajo del nodo CartaPorte_Mercancias_Mercancia, CartaPorte_Mercancias_Mercancia_CantidadTransporta, CartaPorte_Mercancias_Mercancia_DetalleMercancia, CartaPorte_Mercancias_AutotransporteFederal, CartaPorte_Mercancias_AutotransporteFederal_IdentificacionVehicular, CartaPorte_Mercancias_AutotransporteFederal_Remolques, CartaPorte_Mercancias_TransporteMaritimo o CartaPorte_Mercancias_TransporteMaritimo_Contenedor.";
            }
            else
            {
                // This matches the sequence check, so one element is always ended. After a
                // maritime node this ends the open TransporteMaritimo (Contenedor ends itself);
                // after a road node it ends the open AutotransporteFederal.
                if (_nodoAnterior == "CartaPorte_Mercancias_Mercancia" || _nodoAnterior == "CartaPorte_Mercancias_Mercancia_CantidadTransporta" || _nodoAnterior == "CartaPorte_Mercancias_Mercancia_DetalleMercancia" || _nodoAnterior == "CartaPorte_Mercancias_AutotransporteFederal" || _nodoAnterior == "CartaPorte_Mercancias_AutotransporteFederal_IdentificacionVehicular" || _nodoAnterior == "CartaPorte_Mercancias_AutotransporteFederal_Remolques" || _nodoAnterior == "CartaPorte_Mercancias_TransporteMaritimo" || _nodoAnterior == "CartaPorte_Mercancias_TransporteMaritimo_Contenedor")
                {
                    _xmlWrite.WriteEndElement();
                }


                // Attributes are written in parameter order, and optional ones are omitted when
                // blank.
                _xmlWrite.WriteStartElement("cartaporte:TransporteAereo");


                _xmlWrite.WriteAttributeString("PermSCT", PermSCT);
                _xmlWrite.WriteAttributeString("NumPermisoSCT", NumPermisoSCT);
                _xmlWrite.WriteAttributeString("MatriculaAeronave", MatriculaAeronave);
                if (NombreAseg.Trim() != "") _xmlWrite.WriteAttributeString("NombreAseg", NombreAseg);
                if (NumPolizaSeguro.Trim() != "") _xmlWrite.WriteAttributeString("NumPolizaSeguro", NumPolizaSeguro);
                _xmlWrite.WriteAttributeString("NumeroGuia", NumeroGuia);
                if (LugarContrato.Trim() != "") _xmlWrite.WriteAttributeString("LugarContrato", LugarContrato);

                if (RFCTransportista.Trim() != "") _xmlWrite.WriteAttributeString("RFCTransportista", RFCTransportista);
                _xmlWrite.WriteAttributeString("CodigoTransportista", CodigoTransportista);
                if (NumRegIdTribTranspor.Trim() != "") _xmlWrite.WriteAttributeString("NumRegIdTribTranspor", NumRegIdTribTranspor);
                if (ResidenciaFiscalTranspor.Trim() != "") _xmlWrite.WriteAttributeString("ResidenciaFiscalTranspor", ResidenciaFiscalTranspor);
                if (NombreTransportista.Trim() != "") _xmlWrite.WriteAttributeString("NombreTransportista", NombreTransportista);

                if (RFCEmbarcador.Trim() != "") _xmlWrite.WriteAttributeString("RFCEmbarcador", RFCEmbarcador);
                if (NumRegIdTribEmbarc.Trim() != "") _xmlWrite.WriteAttributeString("NumRegIdTribEmbarc", NumRegIdTribEmbarc);
                if (ResidenciaFiscalEmbarc.Trim() != "") _xmlWrite.WriteAttributeString("ResidenciaFiscalEmbarc", ResidenciaFiscalEmbarc);
                if (NombreEmbarcador.Trim() != "") _xmlWrite.WriteAttributeString("NombreEmbarcador", NombreEmbarcador);


                // Because this element is ended here, TransporteFerroviario has nothing to close
                // first when it follows this node.
                _xmlWrite.WriteEndElement();

                // Of the methods here, only TransporteFerroviario lists this name as an allowed
                // predecessor, so a second air element in a row is refused.
                _nodoAnterior = "CartaPorte_Mercancias_TransporteAereo";



            }




        }

        /// <summary>
        /// Starts the rail transport element and leaves it open for DerechosDePaso children.
        /// </summary>
        public void agregarCartaPorte_Mercancias_TransporteFerroviario(string TipoDeServicio, string NombreAseg, string NumPolizaSeguro,
            string Concesionario
           )
        {

            //Exit if there is an error 
            if (_mensajeError != "") return;

            // Only TipoDeServicio is checked. NombreAseg, NumPolizaSeguro and Concesionario are
            // optional and are written only when not blank.
            if (TipoDeServicio == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_TransporteFerroviario: El campo TipoDeServicio no puede ser vacío.";
            }


            else if (_nodoAnterior != "CartaPorte_Mercancias_Mercancia" && _nodoAnterior != "CartaPorte_Mercancias_Mercancia_CantidadTransporta" && _nodoAnterior != "CartaPorte_Mercancias_Mercancia_DetalleMercancia" && _nodoAnterior != "CartaPorte_Mercancias_AutotransporteFederal" && _nodoAnterior != "CartaPorte_Mercancias_AutotransporteFederal_IdentificacionVehicular" && _nodoAnterior != "CartaPorte_Mercancias_AutotransporteFederal_Remolques" && _nodoAnterior != "CartaPorte_Mercancias_TransporteMaritimo" && _nodoAnterior != "CartaPorte_Mercancias_TransporteMaritimo_Contenedor" && _nodoAnterior != "CartaPorte_Mercancias_TransporteAereo")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte_Mercancias_TransporteFerroviario sólo va debajo del nodo CartaPorte_Mercancias_Mercancia, CartaPorte_Mercancias_Mercancia_CantidadTransporta, CartaPorte_Mercancias_Mercancia_DetalleMercancia, CartaPorte_Mercancias_AutotransporteFederal, CartaPorte_Mercancias_AutotransporteFederal_IdentificacionVehicular, CartaPorte_Mercancias_AutotransporteFederal_Remolques, CartaPorte_Mercancias_TransporteMaritimo, CartaPorte_Mercancias_TransporteMaritimo_Contenedor o CartaPorte_Mercancias_TransporteAereo.";
            }
            else
            {
                // This list leaves out TransporteAereo, which the sequence check allows: the air
                // element is already ended, so after it nothing is closed and the rail element
                // opens at the same level. For every other allowed predecessor, one open element
                // is ended, as in the other transport methods.
                if (_nodoAnterior == "CartaPorte_Mercancias_Mercancia" || _nodoAnterior == "CartaPorte_Mercancias_Mercancia_CantidadTransporta" || _nodoAnterior == "CartaPorte_Mercancias_Mercancia_DetalleMercancia" || _nodoAnterior == "CartaPorte_Mercancias_AutotransporteFederal" || _nodoAnterior == "CartaPorte_Mercancias_AutotransporteFederal_IdentificacionVehicular" || _nodoAnterior == "CartaPorte_Mercancias_AutotransporteFederal_Remolques" || _nodoAnterior == "CartaPorte_Mercancias_TransporteMaritimo" || _nodoAnterior == "CartaPorte_Mercancias_TransporteMaritimo_Contenedor")
                {
                    _xmlWrite.WriteEndElement();
                }

                _xmlWrite.WriteStartElement("cartaporte:TransporteFerroviario");

                _xmlWrite.WriteAttributeString("TipoDeServicio", TipoDeServicio);
                if (NombreAseg.Trim() != "") _xmlWrite.WriteAttributeString("NombreAseg", NombreAseg);
                if (NumPolizaSeguro.Trim() != "") _xmlWrite.WriteAttributeString("NumPolizaSeguro", NumPolizaSeguro);
                if (Concesionario.Trim() != "") _xmlWrite.WriteAttributeString("Concesionario", Concesionario);

                // The element stays open so that DerechosDePaso entries are nested inside it.
                _nodoAnterior = "CartaPorte_Mercancias_TransporteFerroviario";



            }




        }

        /// <summary>
        /// Writes one self-closed DerechosDePaso inside the open TransporteFerroviario element.
        /// Like Contenedor, it may repeat, because its own name is an allowed predecessor.
        /// </summary>
        public void agregarCartaPorte_Mercancias_TransporteFerroviario_DerechosDePaso(string TipoDerechoDePaso, double KilometrajePagado
           )
        {

            //Exit if there is an error 
            if (_mensajeError != "") return;

            if (TipoDerechoDePaso == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_TransporteFerroviario_DerechosDePaso: El campo TipoDerechoDePaso no puede ser vacío.";
            }
            else if (KilometrajePagado <= 0)
            {
                // KilometrajePagado must be strictly positive: 0 or a negative value is rejected
                // with 266.
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_TransporteFerroviario_DerechosDePaso: El campo KilometrajePagado no puede ser vacío.";
            }

            else if (_nodoAnterior != "CartaPorte_Mercancias_TransporteFerroviario" && _nodoAnterior != "CartaPorte_Mercancias_TransporteFerroviario_DerechosDePaso")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte_Mercancias_TransporteFerroviario_DerechosDePaso sólo va debajo del nodo CartaPorte_Mercancias_TransporteFerroviario o CartaPorte_Mercancias_TransporteFerroviario_DerechosDePaso.";
            }
            else
            {


                // The element is opened and ended in this call, so TransporteFerroviario remains
                // the writer's open element for further entries.
                _xmlWrite.WriteStartElement("cartaporte:DerechosDePaso");


                _xmlWrite.WriteAttributeString("TipoDerechoDePaso", TipoDerechoDePaso);
                _xmlWrite.WriteAttributeString("KilometrajePagado", KilometrajePagado.ToString());
                _xmlWrite.WriteEndElement();

                // This name lets another DerechosDePaso follow directly. None of the transport
                // methods here accept it as a predecessor.
                _nodoAnterior = "CartaPorte_Mercancias_TransporteFerroviario_DerechosDePaso";

            }




        }

        #endregion
    }
}
