/*
 * Streams the Carta Porte 2.0 transport and figure nodes, plus the INE 1.1 complement, into a CFDI
 * XML document through the shared writer _xmlWrite. Every method first returns if an earlier error
 * is pending. It then checks its required arguments (code 266) and checks _nodoAnterior against
 * its allowed predecessors (code 512), reporting failures in _codigoError and _mensajeError rather
 * than by exceptions. On success it closes whatever elements the previous call left open, writes
 * its own element and stores its node name in _nodoAnterior. That string is the only record of how
 * deeply the writer is nested, so callers must invoke these methods in document order. Leaf nodes
 * close themselves, while container nodes stay open so later calls can nest children inside them.
 */
using Gma.QrCodeNet.Encoding;
using CrystalDecisions.CrystalReports.Engine;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Drawing.Imaging;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace CYVEVIK
{
    public partial class GeneraCFDI
    {

        #region "Carta Porte 2.0"



        /// <summary>
        /// Writes a self-closed TransporteAereo element. PermSCT, NumPermisoSCT, NumeroGuia and
        /// CodigoTransportista are required, and the other eight arguments are optional and left
        /// out when blank after trimming. Because it closes its own element, afterwards only the
        /// enclosing Mercancias element is open, which is why later methods treat TransporteAereo
        /// as needing one close fewer than the other transport nodes.
        /// </summary>
        public void agregarCartaPorte20_Mercancias_TransporteAereo(string PermSCT, string NumPermisoSCT, string MatriculaAeronave, string NombreAseg, string NumPolizaSeguro, string NumeroGuia, string LugarContrato, string CodigoTransportista, string RFCEmbarcador, string NumRegIdTribEmbarc, string ResidenciaFiscalEmbarc, string NombreEmbarcador)
        {
            // Any earlier error turns this call into a no-op, so the first error recorded in
            // _codigoError and _mensajeError is the one the caller finally sees.
            if(_mensajeError != "") return;
            // Required checks compare with "" exactly, so a whitespace-only value passes and is
            // written as given. The checks run in order and only the first failure is reported.
            if (PermSCT == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_TransporteAereo: El campo PermSCT no puede ser vacío.";
            }
            else if (NumPermisoSCT == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_TransporteAereo: El campo NumPermisoSCT no puede ser vacío.";
            }
            else if (NumeroGuia == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_TransporteAereo: El campo NumeroGuia no puede ser vacío.";
            }
            else if (CodigoTransportista == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_TransporteAereo: El campo CodigoTransportista no puede ser vacío.";
            }
            else if (_nodoAnterior != "CartaPorte20_Mercancias_Mercancia" && _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_Pedimentos" && _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion" && _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_CantidadTransporta" && _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_DetalleMercancia" && _nodoAnterior != "CartaPorte20_Mercancias_Autotransporte" && _nodoAnterior != "CartaPorte20_Mercancias_Autotransporte_IdentificacionVehicular" && _nodoAnterior != "CartaPorte20_Mercancias_Autotransporte_Seguros" && _nodoAnterior != "CartaPorte20_Mercancias_Autotransporte_Remolques" && _nodoAnterior != "CartaPorte20_Mercancias_TransporteMaritimo" && _nodoAnterior != "CartaPorte20_Mercancias_TransporteMaritimo_Contenedor")
            {
                // The allowed predecessors are the Mercancia and Autotransporte nodes and their
                // children, plus TransporteMaritimo and its Contenedor.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte20_Mercancias_TransporteAereo sólo va debajo del nodo CartaPorte20_Mercancias_Mercancia, CartaPorte20_Mercancias_Mercancia_Pedimentos, CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion, CartaPorte20_Mercancias_Mercancia_CantidadTransporta, CartaPorte20_Mercancias_Mercancia_DetalleMercancia, CartaPorte20_Mercancias_Autotransporte, CartaPorte20_Mercancias_Autotransporte_IdentificacionVehicular, CartaPorte20_Mercancias_Autotransporte_Seguros, CartaPorte20_Mercancias_Autotransporte_Remolques, CartaPorte20_Mercancias_TransporteMaritimo o CartaPorte20_Mercancias_TransporteMaritimo_Contenedor.";
            }
            else
            {
                // This condition lists exactly the names accepted by the sequence check above, so
                // on this branch it is always true. Each of those predecessors leaves one element
                // open below Mercancias (a Mercancia, Autotransporte or TransporteMaritimo), and
                // closing it makes TransporteAereo its sibling.
                if (_nodoAnterior == "CartaPorte20_Mercancias_Mercancia" || _nodoAnterior == "CartaPorte20_Mercancias_Mercancia_Pedimentos" || _nodoAnterior == "CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion" || _nodoAnterior == "CartaPorte20_Mercancias_Mercancia_CantidadTransporta" || _nodoAnterior == "CartaPorte20_Mercancias_Mercancia_DetalleMercancia" || _nodoAnterior == "CartaPorte20_Mercancias_Autotransporte" || _nodoAnterior == "CartaPorte20_Mercancias_Autotransporte_IdentificacionVehicular" || _nodoAnterior == "CartaPorte20_Mercancias_Autotransporte_Seguros" || _nodoAnterior == "CartaPorte20_Mercancias_Autotransporte_Remolques" || _nodoAnterior == "CartaPorte20_Mercancias_TransporteMaritimo" || _nodoAnterior == "CartaPorte20_Mercancias_TransporteMaritimo_Contenedor")
                {
                    _xmlWrite.WriteEndElement();
                }

                _xmlWrite.WriteStartElement("cartaporte20:TransporteAereo");
                _xmlWrite.WriteAttributeString("PermSCT", PermSCT);
                _xmlWrite.WriteAttributeString("NumPermisoSCT", NumPermisoSCT);
                // Optional attributes are trimmed only for the emptiness test, and the untrimmed
                // value is what gets written. A null optional argument throws on Trim.
                if (MatriculaAeronave.Trim() != "") _xmlWrite.WriteAttributeString("MatriculaAeronave", MatriculaAeronave);
                if (NombreAseg.Trim() != "") _xmlWrite.WriteAttributeString("NombreAseg", NombreAseg);
                if (NumPolizaSeguro.Trim() != "") _xmlWrite.WriteAttributeString("NumPolizaSeguro", NumPolizaSeguro);
                _xmlWrite.WriteAttributeString("NumeroGuia", NumeroGuia);
                if (LugarContrato.Trim() != "") _xmlWrite.WriteAttributeString("LugarContrato", LugarContrato);
                _xmlWrite.WriteAttributeString("CodigoTransportista", CodigoTransportista);
                if (RFCEmbarcador.Trim() != "") _xmlWrite.WriteAttributeString("RFCEmbarcador", RFCEmbarcador);
                if (NumRegIdTribEmbarc.Trim() != "") _xmlWrite.WriteAttributeString("NumRegIdTribEmbarc", NumRegIdTribEmbarc);
                if (ResidenciaFiscalEmbarc.Trim() != "") _xmlWrite.WriteAttributeString("ResidenciaFiscalEmbarc", ResidenciaFiscalEmbarc);
                if (NombreEmbarcador.Trim() != "") _xmlWrite.WriteAttributeString("NombreEmbarcador", NombreEmbarcador);
                // Closed at once because no method here nests anything inside TransporteAereo.
                _xmlWrite.WriteEndElement();
                // Recording this name is what lets TransporteFerroviario and TiposFigura accept
                // TransporteAereo as their predecessor.
                _nodoAnterior = "CartaPorte20_Mercancias_TransporteAereo";
            }

        }

        /// <summary>
        /// Opens a TransporteFerroviario element and leaves it open, so DerechosDePaso and Carro
        /// calls can nest inside it until TiposFigura closes it. TipoDeServicio and TipoDeTrafico
        /// are required, and the insurance fields are optional.
        /// </summary>
        public void agregarCartaPorte20_Mercancias_TransporteFerroviario(
       string TipoDeServicio,
       string TipoDeTrafico,
       string NombreAseg,
       string NumPolizaSeguro)
        {
            if (_mensajeError != "") return;

            if (TipoDeServicio == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_TransporteFerroviario: El campo TipoDeServicio no puede ser vacío.";
            }
            else if (TipoDeTrafico == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_TransporteFerroviario: El campo TipoDeTrafico no puede ser vacío.";
            }
            else if (_nodoAnterior != "CartaPorte20_Mercancias_Mercancia" && _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_Pedimentos" && _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion" && _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_CantidadTransporta" && _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_DetalleMercancia" && _nodoAnterior != "CartaPorte20_Mercancias_Autotransporte" && _nodoAnterior != "CartaPorte20_Mercancias_Autotransporte_IdentificacionVehicular" && _nodoAnterior != "CartaPorte20_Mercancias_Autotransporte_Seguros" && _nodoAnterior != "CartaPorte20_Mercancias_Autotransporte_Remolques" && _nodoAnterior != "CartaPorte20_Mercancias_TransporteMaritimo" && _nodoAnterior != "CartaPorte20_Mercancias_TransporteMaritimo_Contenedor" && _nodoAnterior != "CartaPorte20_Mercancias_TransporteAereo")
            {
                // Besides the predecessors that TransporteAereo accepts, TransporteAereo itself is
                // accepted here.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte20_Mercancias_TransporteFerroviario sólo va debajo del nodo CartaPorte20_Mercancias_Mercancia, CartaPorte20_Mercancias_Mercancia_Pedimentos, CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion, CartaPorte20_Mercancias_Mercancia_CantidadTransporta, CartaPorte20_Mercancias_Mercancia_DetalleMercancia, CartaPorte20_Mercancias_Autotransporte, CartaPorte20_Mercancias_Autotransporte_IdentificacionVehicular, CartaPorte20_Mercancias_Autotransporte_Seguros, CartaPorte20_Mercancias_Autotransporte_Remolques, CartaPorte20_Mercancias_TransporteMaritimo, CartaPorte20_Mercancias_TransporteMaritimo_Contenedor o CartaPorte20_Mercancias_TransporteAereo.";
            }
            else
            {
                // TransporteAereo is absent from this close list because it already closed its own
                // element. In that case Mercancias is the open element and the railway element
                // nests in it directly. Example: after a Mercancia one element is closed, and
                // after TransporteAereo none is.
                if (_nodoAnterior == "CartaPorte20_Mercancias_Mercancia" ||
                    _nodoAnterior == "CartaPorte20_Mercancias_Mercancia_Pedimentos" ||
                    _nodoAnterior == "CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion" ||
                    _nodoAnterior == "CartaPorte20_Mercancias_Mercancia_CantidadTransporta" ||
                    _nodoAnterior == "CartaPorte20_Mercancias_Mercancia_DetalleMercancia" ||
                    _nodoAnterior == "CartaPorte20_Mercancias_Autotransporte" ||
                    _nodoAnterior == "CartaPorte20_Mercancias_Autotransporte_IdentificacionVehicular" ||
                    _nodoAnterior == "CartaPorte20_Mercancias_Autotransporte_Seguros" ||
                    _nodoAnterior == "CartaPorte20_Mercancias_Autotransporte_Remolques" ||
                    _nodoAnterior == "CartaPorte20_Mercancias_TransporteMaritimo" ||
                    _nodoAnterior == "CartaPorte20_Mercancias_TransporteMaritimo_Contenedor"
                    )
                {
                    _xmlWrite.WriteEndElement();
                }

                // No WriteEndElement follows, so this element stays open, and _nodoAnterior must
                // stay accurate for TiposFigura to close it.
                _xmlWrite.WriteStartElement("cartaporte20:TransporteFerroviario");
                _xmlWrite.WriteAttributeString("TipoDeServicio", TipoDeServicio);
                _xmlWrite.WriteAttributeString("TipoDeTrafico", TipoDeTrafico);
                if (NombreAseg.Trim() != "") _xmlWrite.WriteAttributeString("NombreAseg", NombreAseg);
                if (NumPolizaSeguro.Trim() != "") _xmlWrite.WriteAttributeString("NumPolizaSeguro", NumPolizaSeguro);

                _nodoAnterior = "CartaPorte20_Mercancias_TransporteFerroviario";
            }

        }

        /// <summary>
        /// Writes a leaf DerechosDePaso element inside the open TransporteFerroviario. Several can
        /// follow one another because each one closes itself, so nothing needs closing before the
        /// next.
        /// </summary>
        public void agregarCartaPorte20_Mercancias_TransporteFerroviario_DerechosDePaso(
      string TipoDerechoDePaso,
      double KilometrajePagado)
        {
            if (_mensajeError != "") return;

            // Argument checks come before the sequence check. With both a blank TipoDerechoDePaso
            // and a wrong predecessor, code 266 is reported, not 512.
            if (TipoDerechoDePaso == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_TransporteFerroviario_DerechosDePaso: El campo TipoDerechoDePaso no puede ser vacío.";
            }
            else if (!(KilometrajePagado > 0))
            {
                // The test !(x > 0) rejects zero, negatives and NaN alike, whereas x <= 0 would
                // let NaN through.
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_TransporteFerroviario_DerechosDePaso: El campo KilometrajePagado no puede ser vacío.";
            }
            else if (_nodoAnterior != "CartaPorte20_Mercancias_TransporteFerroviario" &&
                     _nodoAnterior != "CartaPorte20_Mercancias_TransporteFerroviario_DerechosDePaso")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte20_Mercancias_TransporteFerroviario_DerechosDePaso" +
                    " sólo va debajo del nodo CartaPorte20_Mercancias_TransporteFerroviario o de otro " +
                    "CartaPorte20_Mercancias_TransporteFerroviario_DerechosDePaso.";
            }
            else
            {
                // Closed immediately, leaving TransporteFerroviario as the open element for the
                // next DerechosDePaso or Carro.
                _xmlWrite.WriteStartElement("cartaporte20:DerechosDePaso");
                _xmlWrite.WriteAttributeString("TipoDerechoDePaso", TipoDerechoDePaso);
                // double.ToString() without a format provider follows the current culture, so 12.5
                // can be written as "12,5" under a culture that uses a decimal comma.
                _xmlWrite.WriteAttributeString("KilometrajePagado", KilometrajePagado.ToString());
                _xmlWrite.WriteEndElement();

                _nodoAnterior = "CartaPorte20_Mercancias_TransporteFerroviario_DerechosDePaso";
            }
        }

        /// <summary>
        /// Opens a Carro element inside TransporteFerroviario and leaves it open so Contenedor
        /// children nest in it. All four arguments are required, and ToneladasNetasCarro must be
        /// positive.
        /// </summary>
        public void agregarCartaPorte20_Mercancias_TransporteFerroviario_Carro(
     string TipoCarro,
     string MatriculaCarro,
     string GuiaCarro,
     double ToneladasNetasCarro)
        {
            if (_mensajeError != "") return;

            if (TipoCarro == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_TransporteFerroviario_Carro: El campo TipoCarro no puede ser vacío.";
            }
            else if (MatriculaCarro == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_TransporteFerroviario_Carro: El campo MatriculaCarro no puede ser vacío.";
            }
            else if (GuiaCarro == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_TransporteFerroviario_Carro: El campo GuiaCarro no puede ser vacío.";
            }
            else if (!(ToneladasNetasCarro > 0))
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_TransporteFerroviario_Carro: El campo ToneladasNetasCarro debe ser mayor a cero.";
            }
            else if (
                _nodoAnterior != "CartaPorte20_Mercancias_TransporteFerroviario" &&
                _nodoAnterior != "CartaPorte20_Mercancias_TransporteFerroviario_DerechosDePaso" &&
                _nodoAnterior != "CartaPorte20_Mercancias_TransporteFerroviario_Carro" &&
                _nodoAnterior != "CartaPorte20_Mercancias_TransporteFerroviario_Carro_Contenedor"
                )
            {
                // Carro_Contenedor is accepted so that the containers of one car can be followed
                // directly by the next car.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte20_Mercancias_TransporteFerroviario_Carro" +
                    " sólo va debajo del nodo CartaPorte20_Mercancias_TransporteFerroviario" +
                    ", CartaPorte20_Mercancias_TransporteFerroviario_DerechosDePaso, " +
                    "CartaPorte20_Mercancias_TransporteFerroviario_Carro o CartaPorte20_Mercancias_TransporteFerroviario_Carro_Contenedor.";
            }
            else
            {
                // A previous Carro is still open even after Contenedor calls, because each
                // Contenedor closes itself, so it is closed here to make the new Carro its
                // sibling. After TransporteFerroviario or DerechosDePaso nothing is closed, and
                // the Carro nests in the railway element.
                if (_nodoAnterior == "CartaPorte20_Mercancias_TransporteFerroviario_Carro" || _nodoAnterior == "CartaPorte20_Mercancias_TransporteFerroviario_Carro_Contenedor") _xmlWrite.WriteEndElement();
                _xmlWrite.WriteStartElement("cartaporte20:Carro");
                _xmlWrite.WriteAttributeString("TipoCarro", TipoCarro);
                _xmlWrite.WriteAttributeString("MatriculaCarro", MatriculaCarro);
                _xmlWrite.WriteAttributeString("GuiaCarro", GuiaCarro);
                _xmlWrite.WriteAttributeString("ToneladasNetasCarro", ToneladasNetasCarro.ToString());
                // TiposFigura reads this to know that three elements are open: Carro,
                // TransporteFerroviario and Mercancias.
                _nodoAnterior = "CartaPorte20_Mercancias_TransporteFerroviario_Carro";
            }
        }

        /// <summary>
        /// Writes a leaf Contenedor element inside the open Carro. Both weights must be positive,
        /// and any number of containers can follow one Carro.
        /// </summary>
        public void agregarCartaPorte20_Mercancias_TransporteFerroviario_Carro_Contenedor(
     string TipoContenedor,
     double PesoContenedorVacio,
     double PesoNetoMercancia)
        {
            if (_mensajeError != "") return;

            if (TipoContenedor == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_TransporteFerroviario_Carro_Contenedor: El campo TipoContenedor no puede ser vacío.";
            }
            else if (!(PesoContenedorVacio > 0))
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_TransporteFerroviario_Carro_Contenedor: El campo PesoContenedorVacio debe ser mayor a cero.";
            }
            else if (!(PesoNetoMercancia > 0))
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_TransporteFerroviario_Carro_Contenedor: El campo PesoNetoMercancia debe ser mayor a cero.";
            }
            else if (
                _nodoAnterior != "CartaPorte20_Mercancias_TransporteFerroviario_Carro" &&
                _nodoAnterior != "CartaPorte20_Mercancias_TransporteFerroviario_Carro_Contenedor"
                )
            {
                // Only a Carro or another Contenedor may come before, which guarantees there is an
                // open Carro to hold this element.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte20_Mercancias_TransporteFerroviario_Carro_Contenedor" +
                    " sólo va debajo del nodo CartaPorte20_Mercancias_TransporteFerroviario_Carro" +
                    " o CartaPorte20_Mercancias_TransporteFerroviario_Carro_Contenedor.";
            }
            else
            {
                _xmlWrite.WriteStartElement("cartaporte20:Contenedor");
                _xmlWrite.WriteAttributeString("TipoContenedor", TipoContenedor);
                _xmlWrite.WriteAttributeString("PesoContenedorVacio", PesoContenedorVacio.ToString());
                _xmlWrite.WriteAttributeString("PesoNetoMercancia", PesoNetoMercancia.ToString());
                _xmlWrite.WriteEndElement();

                _nodoAnterior = "CartaPorte20_Mercancias_TransporteFerroviario_Carro_Contenedor";
            }
        }

        /// <summary>
        /// Starts a TiposFigura element after closing whatever Mercancias-level nesting is still
        /// open, and opens the FiguraTransporte wrapper on the first call. The element stays open
        /// so PartesTransporte and Domicilio can nest inside it. Only TipoFigura is required; the
        /// five other attributes are written when non-blank.
        /// </summary>
        public void agregarCartaPorte20_TiposFigura(string TipoFigura, string RFCFigura, string NumLicencia, string NombreFigura, string NumRegIdTribFigura, string ResidenciaFiscalFigura)
        {
            if(_mensajeError != "") return;
            if (TipoFigura == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_TiposFigura: El campo TipoFigura no puede ser vacío.";
            }
            else if (_nodoAnterior != "CartaPorte20_Mercancias" && 
                        _nodoAnterior != "CartaPorte20_Mercancias_Mercancia" &&
                        _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_Pedimentos" &&
                        _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion" &&
                        _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_CantidadTransporta" &&
                        _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_DetalleMercancia" &&
                        _nodoAnterior != "CartaPorte20_Mercancias_Autotransporte" &&
                        _nodoAnterior != "CartaPorte20_Mercancias_Autotransporte_IdentificacionVehicular" &&
                        _nodoAnterior != "CartaPorte20_Mercancias_Autotransporte_Seguros" &&
                        _nodoAnterior != "CartaPorte20_Mercancias_Autotransporte_Remolques" &&
                        _nodoAnterior != "CartaPorte20_Mercancias_TransporteMaritimo" &&
                        _nodoAnterior != "CartaPorte20_Mercancias_TransporteMaritimo_Contenedor" &&
                        _nodoAnterior != "CartaPorte20_Mercancias_TransporteAereo" &&
                        _nodoAnterior != "CartaPorte20_Mercancias_TransporteFerroviario" &&
                        _nodoAnterior != "CartaPorte20_Mercancias_TransporteFerroviario_DerechosDePaso" &&
                        _nodoAnterior != "CartaPorte20_Mercancias_TransporteFerroviario_Carro" &&
                        _nodoAnterior != "CartaPorte20_Mercancias_TransporteFerroviario_Carro_Contenedor" &&
                        _nodoAnterior != "CartaPorte20_TiposFigura" &&
                        _nodoAnterior != "CartaPorte20_TiposFigura_ParteTransporte" &&
                        _nodoAnterior != "CartaPorte20_TiposFigura_Domicilio")
            {
                // Accepted predecessors are Mercancias itself, every node that can end the
                // Mercancias section, and the three figure nodes, so figures can be added one
                // after another.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte20_TiposFigura sólo va debajo del nodo CartaPorte20_Mercancias, CartaPorte20_Mercancias_Mercancia, CartaPorte20_Mercancias_Mercancia_Pedimentos, CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion, CartaPorte20_Mercancias_Mercancia_CantidadTransporta, CartaPorte20_Mercancias_Mercancia_DetalleMercancia, CartaPorte20_Mercancias_Autotransporte, CartaPorte20_Mercancias_Autotransporte_IdentificacionVehicular, CartaPorte20_Mercancias_Autotransporte_Seguros, CartaPorte20_Mercancias_Autotransporte_Remolques, CartaPorte20_Mercancias_TransporteMaritimo, CartaPorte20_Mercancias_TransporteMaritimo_Contenedor, CartaPorte20_Mercancias_TransporteAereo, CartaPorte20_Mercancias_TransporteFerroviario, CartaPorte20_Mercancias_TransporteFerroviario_DerechosDePaso, CartaPorte20_Mercancias_TransporteFerroviario_Carro, CartaPorte20_Mercancias_TransporteFerroviario_Carro_Contenedor, CartaPorte20_TiposFigura, CartaPorte20_TiposFigura_ParteTransporte o CartaPorte20_TiposFigura_Domicilio.";
            }
            else
            {
                // The number of closes depends on how deep the previous call left the writer.
                // After Mercancias, or after TransporteAereo (which closed itself), only
                // Mercancias is open and one close suffices.
                if (_nodoAnterior == "CartaPorte20_Mercancias" || _nodoAnterior == "CartaPorte20_Mercancias_TransporteAereo")
                {
                    _xmlWrite.WriteEndElement();
                }

                // These predecessors leave one child open below Mercancias: a Mercancia,
                // Autotransporte, TransporteMaritimo or TransporteFerroviario, whose own children
                // close themselves. Two closes end that child and Mercancias. Example: after
                // DerechosDePaso the open stack is Mercancias > TransporteFerroviario, and both
                // are closed.
                if (_nodoAnterior == "CartaPorte20_Mercancias_Mercancia" ||
                        _nodoAnterior == "CartaPorte20_Mercancias_Mercancia_Pedimentos" ||
                        _nodoAnterior == "CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion" ||
                        _nodoAnterior == "CartaPorte20_Mercancias_Mercancia_CantidadTransporta" ||
                        _nodoAnterior == "CartaPorte20_Mercancias_Mercancia_DetalleMercancia" ||
                        _nodoAnterior == "CartaPorte20_Mercancias_Autotransporte" ||
                        _nodoAnterior == "CartaPorte20_Mercancias_Autotransporte_IdentificacionVehicular" ||
                        _nodoAnterior == "CartaPorte20_Mercancias_Autotransporte_Seguros" ||
                        _nodoAnterior == "CartaPorte20_Mercancias_Autotransporte_Remolques" ||
                        _nodoAnterior == "CartaPorte20_Mercancias_TransporteMaritimo" ||
                        _nodoAnterior == "CartaPorte20_Mercancias_TransporteMaritimo_Contenedor" ||
                        _nodoAnterior == "CartaPorte20_Mercancias_TransporteFerroviario" ||
                        _nodoAnterior == "CartaPorte20_Mercancias_TransporteFerroviario_DerechosDePaso"
                    )
                {
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                }
                // After a Carro or Contenedor the open stack is Mercancias > TransporteFerroviario
                // > Carro, so three closes are needed.
                if (_nodoAnterior == "CartaPorte20_Mercancias_TransporteFerroviario_Carro" || _nodoAnterior == "CartaPorte20_Mercancias_TransporteFerroviario_Carro_Contenedor")
                {
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                }

                // A previous TiposFigura is still open because its PartesTransporte and Domicilio
                // children close themselves, and closing it makes the new figure a sibling. The
                // four branches test disjoint names, so at most one of them runs.
                if (_nodoAnterior == "CartaPorte20_TiposFigura" || _nodoAnterior == "CartaPorte20_TiposFigura_ParteTransporte" || _nodoAnterior == "CartaPorte20_TiposFigura_Domicilio")
                {
                    _xmlWrite.WriteEndElement();
                }

                // Si es la primera figura debe crear un nodo cartaporte20:FiguraTransporte
                if (!_agregadoFigurasTransporte)
                {
                    // The flag stays set afterwards, so later figures skip this step and join the
                    // same wrapper. None of these methods closes FiguraTransporte.
                    _xmlWrite.WriteStartElement("cartaporte20:FiguraTransporte");
                    _agregadoFigurasTransporte = true;
                }

                //Empieza Nodo TiposFigura
                _xmlWrite.WriteStartElement("cartaporte20:TiposFigura");
                _xmlWrite.WriteAttributeString("TipoFigura", TipoFigura);
                if (RFCFigura.Trim() != "") _xmlWrite.WriteAttributeString("RFCFigura", RFCFigura);
                if (NumLicencia.Trim() != "") _xmlWrite.WriteAttributeString("NumLicencia", NumLicencia);
                if (NombreFigura.Trim() != "") _xmlWrite.WriteAttributeString("NombreFigura", NombreFigura);
                if (NumRegIdTribFigura.Trim() != "") _xmlWrite.WriteAttributeString("NumRegIdTribFigura", NumRegIdTribFigura);
                if (ResidenciaFiscalFigura.Trim() != "") _xmlWrite.WriteAttributeString("ResidenciaFiscalFigura", ResidenciaFiscalFigura);

                // Recorded as TiposFigura whatever was closed above, so the next figure call
                // closes exactly one element.
                _nodoAnterior = "CartaPorte20_TiposFigura";
            }
        }

        /// <summary>
        /// Writes a leaf PartesTransporte element inside the open TiposFigura. Repeated calls add
        /// siblings because each element closes itself.
        /// </summary>
        public void agregarCartaPorte20_TiposFigura_ParteTransporte(string ParteTransporte)
        {
            if(_mensajeError != "") return;
            if (ParteTransporte == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_TiposFigura_ParteTransporte: El campo ParteTransporte no puede ser vacío.";
            }
            else if (_nodoAnterior != "CartaPorte20_TiposFigura" && _nodoAnterior != "CartaPorte20_TiposFigura_ParteTransporte")
            {
                // Domicilio is not an accepted predecessor, so all PartesTransporte entries of a
                // figure must come before its Domicilio.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte20_TiposFigura_ParteTransporte sólo va debajo del nodo CartaPorte20_TiposFigura o CartaPorte20_TiposFigura_ParteTransporte.";
            }
            else
            {
                _xmlWrite.WriteStartElement("cartaporte20:PartesTransporte");
                _xmlWrite.WriteAttributeString("ParteTransporte", ParteTransporte);
                _xmlWrite.WriteEndElement();
                _nodoAnterior = "CartaPorte20_TiposFigura_ParteTransporte";
            }
        }

        /// <summary>
        /// Writes a leaf Domicilio element inside the open TiposFigura. Estado, Pais and
        /// CodigoPostal are required, and the seven street-level fields are optional.
        /// </summary>
        public void agregarCartaPorte20_TiposFigura_Domicilio(string Calle, string NumeroExterior, string NumeroInterior, string Colonia, string Localidad, string Referencia, string Municipio, string Estado, string Pais, string CodigoPostal)
        {
            if(_mensajeError != "") return;
            if (Estado == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_TiposFigura_Domicilio: El campo Estado no puede ser vacío.";
            }
            else if (Pais == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_TiposFigura_Domicilio: El campo Pais no puede ser vacío.";
            }
            else if (CodigoPostal == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_TiposFigura_Domicilio: El campo CodigoPostal no puede ser vacío.";
            }
            else if (_nodoAnterior != "CartaPorte20_TiposFigura" && _nodoAnterior != "CartaPorte20_TiposFigura_ParteTransporte")
            {
                // Domicilio is not in this list, so a figure gets at most one Domicilio. After it,
                // of the methods here, only a new TiposFigura call is accepted.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte20_TiposFigura_Domicilio sólo va debajo del nodo CartaPorte20_TiposFigura o CartaPorte20_TiposFigura_ParteTransporte.";
            }
            else
            {
                _xmlWrite.WriteStartElement("cartaporte20:Domicilio");
                if (Calle.Trim() != "") _xmlWrite.WriteAttributeString("Calle", Calle);
                if (NumeroExterior.Trim() != "") _xmlWrite.WriteAttributeString("NumeroExterior", NumeroExterior);
                if (NumeroInterior.Trim() != "") _xmlWrite.WriteAttributeString("NumeroInterior", NumeroInterior);
                if (Colonia.Trim() != "") _xmlWrite.WriteAttributeString("Colonia", Colonia);
                if (Localidad.Trim() != "") _xmlWrite.WriteAttributeString("Localidad", Localidad);
                if (Referencia.Trim() != "") _xmlWrite.WriteAttributeString("Referencia", Referencia);
                if (Municipio.Trim() != "") _xmlWrite.WriteAttributeString("Municipio", Municipio);
                _xmlWrite.WriteAttributeString("Estado", Estado);
                _xmlWrite.WriteAttributeString("Pais", Pais);
                _xmlWrite.WriteAttributeString("CodigoPostal", CodigoPostal);
                _xmlWrite.WriteEndElement();

                _nodoAnterior = "CartaPorte20_TiposFigura_Domicilio";
            }
        }


        #endregion

        #region "Complemento INE 1.1"

        /// <summary>
        /// Validates the INE process type, committee type and accounting id. It then writes an
        /// ine:INE element inside cfdi:Complemento, leaves that element open and stores the process
        /// and committee for later calls.
        /// </summary>
        public void agregarIne11(
                string tipoProceso,
                string tipoComite,
                string idContabilidad
        )
        {
            //En caso de haber error en algun paso. cancela la ejecucion
            if (_mensajeError != "") return;

            // Comparison is exact and case-sensitive, including the ñ, so "Precampana" or
            // "ordinario" is rejected.
            if (tipoProceso != "Ordinario" && tipoProceso != "Precampaña" && tipoProceso != "Campaña")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo  INE: El campo Tipo Proceso debe ser 'Ordinario', 'Precampaña' o 'Campaña'.";
            }
            else
            {
                // For Ordinario the committee is mandatory, and an empty tipoComite fails here.
                // For the other two processes the committee may be empty.
                if (tipoProceso == "Ordinario")
                {
                    if (tipoComite != "Ejecutivo Nacional" && tipoComite != "Ejecutivo Estatal" && tipoComite != "Directivo Estatal")
                    {
                        _codigoError = 266;
                        _mensajeError = "Parámetros incorrectos Nodo INE: El campo Tipo Comité debe ser 'Ejecutivo Nacional' o 'Ejecutivo Estatal' o 'Directivo Estatal'.";
                        return;
                    }
                }
                // For any process, a non-empty committee must be one of the three names. For
                // Ordinario this repeats the check above and cannot fail.
                if (tipoComite != "")
                {
                    if (tipoComite != "Ejecutivo Nacional" && tipoComite != "Ejecutivo Estatal" && tipoComite != "Directivo Estatal")
                    {
                        _codigoError = 266;
                        _mensajeError = "Parámetros incorrectos Nodo INE: El campo Tipo Comité debe ser 'Ejecutivo Nacional' o 'Ejecutivo Estatal' o 'Directivo Estatal'.";
                        return;
                    }
                }

                if (idContabilidad != "")
                {
                    // Only the length is checked, not whether the characters are digits: "12345A"
                    // passes and "12345" fails.
                    if (idContabilidad.Length != 6)
                    {
                        _codigoError = 266;
                        _mensajeError = "Parámetros incorrectos Nodo  INE: El campo IdContabilidad debe tener 6 dígitos. ";
                        return;
                    }
                }

                // Exactly one of these two calls runs. CerrarNodosComplemento runs when no
                // cfdi:Complemento has been started yet, and CerrarNodosComprobante runs when one
                // has.
                if (!_agregadoComplemento) CerrarNodosComplemento();
                if (_agregadoComplemento) CerrarNodosComprobante();

                // The flag is set once, so a later complement reuses this cfdi:Complemento element
                // instead of opening another.
                if (!_agregadoComplemento)
                {
                    _xmlWrite.WriteStartElement("cfdi:Complemento");
                    _agregadoComplemento = true;
                }

                //Escribe el nodo INE
                _xmlWrite.WriteStartElement("ine:INE");
                // The namespace and schema location are written as fixed attributes on the INE
                // element itself.
                _xmlWrite.WriteAttributeString("xmlns:ine", "http://www.sat.gob.mx/ine");
                _xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/ine http://www.sat.gob.mx/sitio_internet/cfd/ine/ine11.xsd");
                _xmlWrite.WriteAttributeString("Version", "1.1");
                _xmlWrite.WriteAttributeString("TipoProceso", tipoProceso);
                if (tipoComite.Trim() != "") _xmlWrite.WriteAttributeString("TipoComite", tipoComite);

                

                // IdContabilidad goes on this element only for Ordinario with Ejecutivo Nacional.
                // Example: Ordinario, Ejecutivo Nacional, "123456" writes it. Campaña with
                // "123456" passes the length check, but the error is set after the INE start tag
                // and its attributes are already written, and _nodoAnterior is left unchanged.
                if (idContabilidad != "")
                {
                    if (tipoProceso == "Ordinario" && tipoComite == "Ejecutivo Nacional")
                    {
                        _xmlWrite.WriteAttributeString("IdContabilidad", idContabilidad.ToString());
                    }
                    else
                    {
                        _codigoError = 266;
                        _mensajeError = "Parámetros incorrectos Nodo INE: Si el tipo de proceso no es Ordinario y el tipo de comité no es Ejecutivo Nacional la clave de Contabilidad se registra en el atributo ine:Entidad:Contabilidad:idContabilidad";
                        return;
                    }
                }

                _ineTipoProceso = tipoProceso; //los lee agregarEntidad
                _ineTipoComite = tipoComite;
                // Set only on success; each early return above leaves the previous value in place.
                _nodoAnterior = "INE11";
            }
        }

        #endregion
    }
}
