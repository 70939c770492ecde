/*
 * Builds the transport part of a Carta Porte 3.1 complement in a CFDI XML document, adding one
 * node per call as members of the partial GeneraCFDI class. Every method follows the same path. It
 * does nothing if _mensajeError already holds a message. Otherwise it validates its parameters
 * (code 266 on failure), then checks _nodoAnterior against the nodes allowed to precede it (code
 * 512), and only then writes to the shared _xmlWrite writer and stores its own node name in
 * _nodoAnterior. Callers must invoke the methods in document order and inspect _codigoError and
 * _mensajeError afterwards, since no method here returns a status.
 */
using System;
using System.Web;
using System.Security;
using System.Drawing.Drawing2D;
using System.Data.SqlClient;
using System.Xml.Xsl;

namespace CYVEVIK
{
    public partial class GeneraCFDI
    {
        /// <summary>
        /// Writes the vehicle identification as a self-closed element, so it adds no open level to
        /// the writer. Required strings are compared to "" exactly, so a value made only of spaces
        /// passes. Attributes are written as ConfigVehicular, PesoBrutoVehicular, PlacaVM and
        /// AnioModeloVM, which is not the parameter order.
        /// </summary>
        public void agregarCartaPorte31_Mercancias_Autotransporte_IdentificacionVehicular(string ConfigVehicular, string PlacaVM, int AnioModeloVM, double PesoBrutoVehicular)
        {
            // Error latch: once any earlier call has set a message, this call and every later node
            // call leave the XML and the error fields untouched, so the first error is the one
            // reported.
            if(this._mensajeError != "")
            {

            }
            else if(ConfigVehicular == "")
            {
                // Code 266 marks a rejected parameter and 512 a node called out of order; both
                // branches also set the message that the latch above tests.
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_AutotransporteFederal_IdentificacionVehicular: El campo ConfigVehicular no puede ser vacío.";
            }
            else if(PlacaVM == "")
            {
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_AutotransporteFederal_IdentificacionVehicular: El campo PlacaVM no puede ser vacío.";
            }
            else if(AnioModeloVM <= 0)
            {
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_AutotransporteFederal_IdentificacionVehicular: El campo AnioModeloVM debe ser mayor a cero.";
            }
            else if(!(PesoBrutoVehicular > 0))
            {
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_AutotransporteFederal_IdentificacionVehicular: El campo PesoBrutoVehicular debe ser mayor a cero.";
            }
            else if(this._nodoAnterior != "CartaPorte31_Mercancias_Autotransporte")
            {
                this._codigoError = 512;
                this._mensajeError = "Error de secuencia: El nodo CartaPorte31_Mercancias_Autotransporte_IdentificacionVehicular sólo va debajo del nodo CartaPorte31_Mercancias_Autotransporte.";
            }
            else
            {
                this._xmlWrite.WriteStartElement("cartaporte31:IdentificacionVehicular");
                this._xmlWrite.WriteAttributeString("ConfigVehicular", ConfigVehicular);
                this._xmlWrite.WriteAttributeString("PesoBrutoVehicular", PesoBrutoVehicular.ToString());
                this._xmlWrite.WriteAttributeString("PlacaVM", PlacaVM);
                this._xmlWrite.WriteAttributeString("AnioModeloVM", AnioModeloVM.ToString());
                this._xmlWrite.WriteEndElement();

                // Recording this name is what lets the Seguros call that must come next pass its
                // sequence check.
                this._nodoAnterior = "CartaPorte31_Mercancias_Autotransporte_IdentificacionVehicular";
            }
        }

        /// <summary>
        /// Writes a Remolques wrapper holding one or two Remolque children and closes it before
        /// returning. The first trailer is mandatory; the second is all-or-nothing.
        /// </summary>
        public void agregarCartaPorte31_Mercancias_Autotransporte_Remolques(string Remolque1_SubTipoRem, string Remolque1_Placa, string Remolque2_SubTipoRem, string Remolque2_Placa)
        {
            if(this._mensajeError != "")
            {

            }
            else if(Remolque1_SubTipoRem == "")
            {
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_Autotransporte_Remolques: El campo Remolque1_SubTipoRem no puede ser vacío.";
            }
            else if(Remolque1_Placa == "")
            {
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_Autotransporte_Remolques: El campo Remolque1_Placa no puede ser vacío.";
            }
            else if(Remolque2_SubTipoRem != "" && Remolque2_Placa == "")
            {
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_Autotransporte_Remolques: El campo Remolque2_Placa no puede ser vacío.";
            }
            else if(Remolque2_Placa != "" && Remolque2_SubTipoRem == "")
            {
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_Autotransporte_Remolques: El campo Remolque2_SubTipoRem no puede ser vacío.";
            }
            else if(this._nodoAnterior != "CartaPorte31_Mercancias_Autotransporte_Seguros")
            {
                this._codigoError = 512;
                this._mensajeError = "Error de secuencia: El nodo CartaPorte31_Mercancias_Autotransporte_Remolques sólo va debajo del nodo CartaPorte31_Mercancias_Autotransporte_Seguros.";
            }
            else
            {
                this._xmlWrite.WriteStartElement("cartaporte31:Remolques");
                // The checks above guarantee both first-trailer values are non-empty, so this
                // condition always holds here and the first Remolque child is always written.
                if(Remolque1_SubTipoRem != "" && Remolque1_Placa != "")
                {
                    this._xmlWrite.WriteStartElement("cartaporte31:Remolque");
                    this._xmlWrite.WriteAttributeString("SubTipoRem", Remolque1_SubTipoRem);
                    this._xmlWrite.WriteAttributeString("Placa", Remolque1_Placa);
                    this._xmlWrite.WriteEndElement();
                }
                // Example: ("CTR001","ABC123","","") writes one Remolque child. With a second pair
                // filled in, two children are written in parameter order.
                if(Remolque2_SubTipoRem != "" && Remolque2_Placa != "")
                {
                    this._xmlWrite.WriteStartElement("cartaporte31:Remolque");
                    this._xmlWrite.WriteAttributeString("SubTipoRem", Remolque2_SubTipoRem);
                    this._xmlWrite.WriteAttributeString("Placa", Remolque2_Placa);
                    this._xmlWrite.WriteEndElement();
                }
                // Closes the Remolques wrapper itself, so this node leaves no extra level open for
                // the next one.
                this._xmlWrite.WriteEndElement();

                this._nodoAnterior = "CartaPorte31_Mercancias_Autotransporte_Remolques";
            }
        }

        /// <summary>
        /// Writes the insurance element with its two mandatory civil liability attributes and up to
        /// five optional ones, then closes it.
        /// </summary>
        public void agregarCartaPorte31_Mercancias_Autotransporte_Seguros(string AseguraRespCivil, string PolizaRespCivil, string AseguraMedAmbiente, string PolizaMedAmbiente, string AseguraCarga, string PolizaCarga, double PrimaSeguro)
        {
            if(this._mensajeError != "")
            {

            }
            else if(AseguraRespCivil == "")
            {
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_Autotransporte_Seguros: El campo AseguraRespCivil no puede ser vacío.";
            }
            else if(PolizaRespCivil == "")
            {
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_Autotransporte_Seguros: El campo PolizaRespCivil no puede ser vacío.";
            }
            else if(this._nodoAnterior != "CartaPorte31_Mercancias_Autotransporte_IdentificacionVehicular")
            {
                this._codigoError = 512;
                this._mensajeError = "Error de secuencia: El nodo CartaPorte31_Mercancias_Autotransporte_Seguros sólo va debajo del nodo CartaPorte31_Mercancias_Autotransporte_IdentificacionVehicular.";
            }
            else
            {
                // Seguros is self-closed like IdentificacionVehicular, so a following Remolques is
                // written as its sibling rather than its child.
                this._xmlWrite.WriteStartElement("cartaporte31:Seguros");
                this._xmlWrite.WriteAttributeString("AseguraRespCivil", AseguraRespCivil);
                this._xmlWrite.WriteAttributeString("PolizaRespCivil", PolizaRespCivil);
                // Optional strings are tested after Trim but written untrimmed: "  X " is kept
                // with its spaces, while "   " leaves the attribute out.
                if(AseguraMedAmbiente.Trim() != "")
                {
                    this._xmlWrite.WriteAttributeString("AseguraMedAmbiente", AseguraMedAmbiente);
                }
                if(PolizaMedAmbiente.Trim() != "")
                {
                    this._xmlWrite.WriteAttributeString("PolizaMedAmbiente", PolizaMedAmbiente);
                }
                if(AseguraCarga.Trim() != "")
                {
                    this._xmlWrite.WriteAttributeString("AseguraCarga", AseguraCarga);
                }
                if(PolizaCarga.Trim() != "")
                {
                    this._xmlWrite.WriteAttributeString("PolizaCarga", PolizaCarga);
                }
                // A double has no empty form, so a negative number stands for absent here. -1
                // omits the attribute, while 0 is written as "0".
                if(PrimaSeguro >= 0)
                {
                    this._xmlWrite.WriteAttributeString("PrimaSeguro", PrimaSeguro.ToString());
                }
                this._xmlWrite.WriteEndElement();

                this._nodoAnterior = "CartaPorte31_Mercancias_Autotransporte_Seguros";
            }
        }
        
        /// <summary>
        /// Starts the air transport node. Unlike the road nodes, it may follow many earlier nodes,
        /// because it first closes whatever the previous node left open.
        /// </summary>
        public void agregarCartaPorte31_Mercancias_TransporteAereo(string PermSCT, string NumPermisoSCT , string MatriculaAeronave, string NombreAseg, string NumPolizaSeguro, string NumeroGuia, string LugarContrato, string CodigoTransportista, string RFCEmbarcador, string NumRegIdTribEmbarc, string ResidenciaFiscalEmbarc, string NombreEmbarcador)
        {
            if(this._mensajeError != "")
            {

            }
            else if(PermSCT == "")
            {
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteAereo: El campo PermSCT no puede ser vacío.";
            }
            else if(NumPermisoSCT == "")
            {
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteAereo: El campo NumPermisoSCT no puede ser vacío.";
            }
            else if(NumeroGuia == "")
            {
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteAereo: El campo NumeroGuia no puede ser vacío.";
            }
            else if(CodigoTransportista == "")
            {
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteAereo: El campo CodigoTransportista no puede ser vacío.";
            }
            else if(this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia" && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera" && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion" && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_CantidadTransporta" && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_DetalleMercancia" && this._nodoAnterior != "CartaPorte31_Mercancias_Autotransporte" && this._nodoAnterior != "CartaPorte31_Mercancias_Autotransporte_IdentificacionVehicular" && this._nodoAnterior != "CartaPorte31_Mercancias_Autotransporte_Seguros" && this._nodoAnterior != "CartaPorte31_Mercancias_Autotransporte_Remolques" && this._nodoAnterior != "CartaPorte31_Mercancias_TransporteMaritimo" && this._nodoAnterior != "CartaPorte31_Mercancias_TransporteMaritimo_Contenedor" && this._nodoAnterior != "CartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP")
            {
                this._codigoError = 512;
                this._mensajeError = "Error de secuencia: El nodo CartaPorte31_Mercancias_TransporteAereo sólo va debajo del nodo CartaPorte31_Mercancias_Mercancia, CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera, CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion, CartaPorte31_Mercancias_Mercancia_CantidadTransporta, CartaPorte31_Mercancias_Mercancia_DetalleMercancia, CartaPorte31_Mercancias_Autotransporte, CartaPorte31_Mercancias_Autotransporte_IdentificacionVehicular, CartaPorte31_Mercancias_Autotransporte_Seguros, CartaPorte31_Mercancias_Autotransporte_Remolques, CartaPorte31_Mercancias_TransporteMaritimo, CartaPorte31_Mercancias_TransporteMaritimo_Contenedor o CartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP.";
            }
            else
            {
                // This list matches the one accepted above, so every call reaching this point
                // issues one WriteEndElement. It closes whichever element the writer has open, so
                // the result is correct only if the previous node left exactly that level open.
                if(this._nodoAnterior == "CartaPorte31_Mercancias_Mercancia" || this._nodoAnterior == "CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera" || this._nodoAnterior == "CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion" || this._nodoAnterior == "CartaPorte31_Mercancias_Mercancia_CantidadTransporta" || this._nodoAnterior == "CartaPorte31_Mercancias_Mercancia_DetalleMercancia" || this._nodoAnterior == "CartaPorte31_Mercancias_Autotransporte" || this._nodoAnterior == "CartaPorte31_Mercancias_Autotransporte_IdentificacionVehicular" || this._nodoAnterior == "CartaPorte31_Mercancias_Autotransporte_Seguros" || this._nodoAnterior == "CartaPorte31_Mercancias_Autotransporte_Remolques" || this._nodoAnterior == "CartaPorte31_Mercancias_TransporteMaritimo" || this._nodoAnterior == "CartaPorte31_Mercancias_TransporteMaritimo_Contenedor" || this._nodoAnterior == "CartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP")
                {
                    this._xmlWrite.WriteEndElement();
                }
                // For these two predecessors a second level is still open, so two end elements are
                // written in total before TransporteAereo starts. For example, after RemolquesCCP
                // two levels are closed; after Seguros, only one.
                if(this._nodoAnterior == "CartaPorte31_Mercancias_TransporteMaritimo_Contenedor" || this._nodoAnterior == "CartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP")
                    this._xmlWrite.WriteEndElement(); //Cierra el Contenedor que sigue abierto

                // Attributes appear in the order of the calls below. The mandatory NumeroGuia and
                // CodigoTransportista are interleaved with the optional ones rather than grouped
                // first.
                this._xmlWrite.WriteStartElement("cartaporte31:TransporteAereo");
                this._xmlWrite.WriteAttributeString("PermSCT", PermSCT);
                this._xmlWrite.WriteAttributeString("NumPermisoSCT", NumPermisoSCT);
                if(MatriculaAeronave.Trim() != "")
                {
                    this._xmlWrite.WriteAttributeString("MatriculaAeronave", MatriculaAeronave);
                }
                if(NombreAseg.Trim() != "")
                {
                    this._xmlWrite.WriteAttributeString("NombreAseg", NombreAseg);
                }
                if(NumPolizaSeguro.Trim() != "")
                {
                    this._xmlWrite.WriteAttributeString("NumPolizaSeguro", NumPolizaSeguro);
                }
                // NumeroGuia and CodigoTransportista were checked non-empty above, so they are
                // written unconditionally. The optional values only need to be non-blank after
                // Trim.
                this._xmlWrite.WriteAttributeString("NumeroGuia", NumeroGuia);
                if (LugarContrato.Trim() != "")
                {
                    this._xmlWrite.WriteAttributeString("LugarContrato", LugarContrato);
                }
                this._xmlWrite.WriteAttributeString("CodigoTransportista", CodigoTransportista);
                if (RFCEmbarcador.Trim() != "")
                {
                    this._xmlWrite.WriteAttributeString("RFCEmbarcador", RFCEmbarcador);
                }
                if (NumRegIdTribEmbarc.Trim() != "")
                {
                    this._xmlWrite.WriteAttributeString("NumRegIdTribEmbarc", NumRegIdTribEmbarc);
                }
                if (ResidenciaFiscalEmbarc.Trim() != "")
                {
                    this._xmlWrite.WriteAttributeString("ResidenciaFiscalEmbarc", ResidenciaFiscalEmbarc);
                }
                if (NombreEmbarcador.Trim() != "")
                {
                    this._xmlWrite.WriteAttributeString("NombreEmbarcador", NombreEmbarcador);
                }

                // TransporteAereo closes itself, so a following node finds no extra level open.
                // This is why the rail node closes nothing when it comes after this one.
                this._xmlWrite.WriteEndElement();

                this._nodoAnterior = "CartaPorte31_Mercancias_TransporteAereo";
            }
        }
        /// <summary>
        /// Starts the rail node. Unlike most methods here, it leaves its element open so that
        /// DerechosDePaso and Carro can nest inside, which means later code has to close it.
        /// </summary>
        public void agregarCartaPorte31_Mercancias_TransporteFerroviario(string TipoDeServicio, string TipoDeTrafico, string NombreAseg, string NumPolizaSeguro)
        {
            if(this._mensajeError != "")
            {

            }
            else if(TipoDeServicio == "")
            {
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteFerroviario: El campo TipoDeServicio no puede ser vacío.";
            }
            else if(TipoDeTrafico == "")
            {
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteFerroviario: El campo TipoDeTrafico no puede ser vacío.";
            }
            else if(this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia" && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera" && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion" && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_CantidadTransporta" && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_DetalleMercancia" && this._nodoAnterior != "CartaPorte31_Mercancias_Autotransporte" && this._nodoAnterior != "CartaPorte31_Mercancias_Autotransporte_IdentificacionVehicular" && this._nodoAnterior != "CartaPorte31_Mercancias_Autotransporte_Seguros" && this._nodoAnterior != "CartaPorte31_Mercancias_Autotransporte_Remolques" && this._nodoAnterior != "CartaPorte31_Mercancias_TransporteMaritimo" && this._nodoAnterior != "CartaPorte31_Mercancias_TransporteMaritimo_Contenedor" && this._nodoAnterior != "CartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP" && this._nodoAnterior != "CartaPorte31_Mercancias_TransporteAereo")
            {
                this._codigoError = 512;
                this._mensajeError = "Error de secuencia: El nodo CartaPorte31_Mercancias_TransporteFerroviario sólo va debajo del nodo CartaPorte31_Mercancias_Mercancia, CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera, CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion, CartaPorte31_Mercancias_Mercancia_CantidadTransporta, CartaPorte31_Mercancias_Mercancia_DetalleMercancia, CartaPorte31_Mercancias_Autotransporte, CartaPorte31_Mercancias_Autotransporte_IdentificacionVehicular, CartaPorte31_Mercancias_Autotransporte_Seguros, CartaPorte31_Mercancias_Autotransporte_Remolques, CartaPorte31_Mercancias_TransporteMaritimo, CartaPorte31_Mercancias_TransporteMaritimo_Contenedor, CartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP o CartaPorte31_Mercancias_TransporteAereo.";
            }
            else
            {
                // TransporteAereo is accepted above but absent from this list, because that node
                // has already closed its element. For the other twelve predecessors, one open
                // level is closed first.
                if(this._nodoAnterior == "CartaPorte31_Mercancias_Mercancia" || this._nodoAnterior == "CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera" || this._nodoAnterior == "CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion" || this._nodoAnterior == "CartaPorte31_Mercancias_Mercancia_CantidadTransporta" || this._nodoAnterior == "CartaPorte31_Mercancias_Mercancia_DetalleMercancia" || this._nodoAnterior == "CartaPorte31_Mercancias_Autotransporte" || this._nodoAnterior == "CartaPorte31_Mercancias_Autotransporte_IdentificacionVehicular" || this._nodoAnterior == "CartaPorte31_Mercancias_Autotransporte_Seguros" || this._nodoAnterior == "CartaPorte31_Mercancias_Autotransporte_Remolques" || this._nodoAnterior == "CartaPorte31_Mercancias_TransporteMaritimo" || this._nodoAnterior == "CartaPorte31_Mercancias_TransporteMaritimo_Contenedor" || this._nodoAnterior == "CartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP")
                {
                    this._xmlWrite.WriteEndElement();
                }
                if(this._nodoAnterior == "CartaPorte31_Mercancias_TransporteMaritimo_Contenedor" || this._nodoAnterior == "CartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP")
                    this._xmlWrite.WriteEndElement(); //Cierra el Contenedor que sigue abierto

                // All attributes must be written before any child element starts, so the optional
                // insurance fields are handled here and cannot be added by a later call.
                this._xmlWrite.WriteStartElement("cartaporte31:TransporteFerroviario");
                this._xmlWrite.WriteAttributeString("TipoDeServicio", TipoDeServicio);
                this._xmlWrite.WriteAttributeString("TipoDeTrafico", TipoDeTrafico);
                if(NombreAseg.Trim() != "")
                {
                    this._xmlWrite.WriteAttributeString("NombreAseg", NombreAseg);
                }
                if(NumPolizaSeguro.Trim() != "")
                {
                    this._xmlWrite.WriteAttributeString("NumPolizaSeguro", NumPolizaSeguro);
                }

                // No WriteEndElement follows, so TransporteFerroviario stays open. Recording its
                // name lets DerechosDePaso or Carro be added next.
                this._nodoAnterior = "CartaPorte31_Mercancias_TransporteFerroviario";
            }
        }

        /// <summary>
        /// Opens a Carro element and leaves it open so Contenedor children written next land inside
        /// it.
        /// </summary>
        public void agregarCartaPorte31_Mercancias_TransporteFerroviario_Carro(string TipoCarro, string MatriculaCarro, string GuiaCarro, double ToneladasNetasCarro)
        {
            if(this._mensajeError != "")
            {

            }
            else if(TipoCarro == "")
            {
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteFerroviario_Carro: El campo TipoCarro no puede ser vacío.";
            }
            else if(MatriculaCarro == "")
            {
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteFerroviario_Carro: El campo MatriculaCarro no puede ser vacío.";
            }
            else if(GuiaCarro == "")
            {
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteFerroviario_Carro: El campo GuiaCarro no puede ser vacío.";
            }
            else if(!(ToneladasNetasCarro > 0))
            {
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteFerroviario_Carro: El campo ToneladasNetasCarro debe ser mayor a cero.";
            }
            else if(this._nodoAnterior != "CartaPorte31_Mercancias_TransporteFerroviario" && this._nodoAnterior != "CartaPorte31_Mercancias_TransporteFerroviario_DerechosDePaso" && this._nodoAnterior != "CartaPorte31_Mercancias_TransporteFerroviario_Carro" && this._nodoAnterior != "CartaPorte31_Mercancias_TransporteFerroviario_Carro_Contenedor")
            {
                this._codigoError = 512;
                this._mensajeError = "Error de secuencia: El nodo CartaPorte31_Mercancias_TransporteFerroviario_Carro sólo va debajo del nodo CartaPorte31_Mercancias_TransporteFerroviario, CartaPorte31_Mercancias_TransporteFerroviario_DerechosDePaso, CartaPorte31_Mercancias_TransporteFerroviario_Carro o CartaPorte31_Mercancias_TransporteFerroviario_Carro_Contenedor.";
            }
            else
            {
                // When a car or container came last, the previous Carro is still open, so it is
                // closed first to keep cars as siblings. Trace: Ferroviario, Carro A, Contenedor,
                // Carro B writes Carro A open, puts a closed Contenedor inside it, then closes
                // Carro A and opens Carro B. Afterwards, Carro B and Ferroviario remain open.
                if(this._nodoAnterior == "CartaPorte31_Mercancias_TransporteFerroviario_Carro" || this._nodoAnterior == "CartaPorte31_Mercancias_TransporteFerroviario_Carro_Contenedor")
                    this._xmlWrite.WriteEndElement();
                this._xmlWrite.WriteStartElement("cartaporte31:Carro");
                this._xmlWrite.WriteAttributeString("TipoCarro", TipoCarro);
                this._xmlWrite.WriteAttributeString("MatriculaCarro", MatriculaCarro);
                this._xmlWrite.WriteAttributeString("GuiaCarro", GuiaCarro);
                this._xmlWrite.WriteAttributeString("ToneladasNetasCarro", ToneladasNetasCarro.ToString());

                this._nodoAnterior = "CartaPorte31_Mercancias_TransporteFerroviario_Carro";
            }
        }

        /// <summary>
        /// Writes one container of the open Carro as a self-closed element, so several containers
        /// can be added in a row.
        /// </summary>
        public void agregarCartaPorte31_Mercancias_TransporteFerroviario_Carro_Contenedor(string TipoContenedor, double PesoContenedorVacio, double PesoNetoMercancia)
        {
            if(this._mensajeError != "")
            {

            }
            else if(TipoContenedor == "")
            {
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteFerroviario_Carro_Contenedor: El campo TipoContenedor no puede ser vacío.";
            }
            else if(!(PesoContenedorVacio > 0))
            {
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteFerroviario_Carro_Contenedor: El campo PesoContenedorVacio debe ser mayor a cero.";
            }
            else if(!(PesoNetoMercancia > 0))
            {
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteFerroviario_Carro_Contenedor: El campo PesoNetoMercancia debe ser mayor a cero.";
            }
            else if(this._nodoAnterior != "CartaPorte31_Mercancias_TransporteFerroviario_Carro" && this._nodoAnterior != "CartaPorte31_Mercancias_TransporteFerroviario_Carro_Contenedor")
            {
                this._codigoError = 512;
                this._mensajeError = "Error de secuencia: El nodo CartaPorte31_Mercancias_TransporteFerroviario_Carro_Contenedor sólo va debajo del nodo CartaPorte31_Mercancias_TransporteFerroviario_Carro o CartaPorte31_Mercancias_TransporteFerroviario_Carro_Contenedor.";
            }
            else
            {
                // Both weights were checked to be strictly positive, so neither attribute is ever
                // written as 0 or left out.
                this._xmlWrite.WriteStartElement("cartaporte31:Contenedor");
                this._xmlWrite.WriteAttributeString("TipoContenedor", TipoContenedor);
                this._xmlWrite.WriteAttributeString("PesoContenedorVacio", PesoContenedorVacio.ToString());
                this._xmlWrite.WriteAttributeString("PesoNetoMercancia", PesoNetoMercancia.ToString());
                this._xmlWrite.WriteEndElement();

                // This name tells the next Carro call that a Carro is still open and must be
                // closed before a new one starts.
                this._nodoAnterior = "CartaPorte31_Mercancias_TransporteFerroviario_Carro_Contenedor";
            }
        }

        /// <summary>
        /// Writes one right-of-way entry as a self-closed element directly under the open rail
        /// node.
        /// </summary>
        public void agregarCartaPorte31_Mercancias_TransporteFerroviario_DerechosDePaso(string TipoDerechoDePaso, double KilometrajePagado)
        {
            if(this._mensajeError != "")
            {

            }
            else if(TipoDerechoDePaso == "")
            {
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteFerroviario_DerechosDePaso: El campo TipoDerechoDePaso no puede ser vacío.";
            }
            else if(!(KilometrajePagado > 0))
            {
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_TransporteFerroviario_DerechosDePaso: El campo KilometrajePagado no puede ser vacío.";
            }
            else if(this._nodoAnterior != "CartaPorte31_Mercancias_TransporteFerroviario" && this._nodoAnterior != "CartaPorte31_Mercancias_TransporteFerroviario_DerechosDePaso")
            {
                this._codigoError = 512;
                this._mensajeError = "Error de secuencia: El nodo CartaPorte31_Mercancias_TransporteFerroviario_DerechosDePaso sólo va debajo del nodo CartaPorte31_Mercancias_TransporteFerroviario o de otro CartaPorte31_Mercancias_TransporteFerroviario_DerechosDePaso.";
            }
            else
            {
                // The element is closed at once, so a following Carro call opens its car as a
                // sibling of this entry inside the rail node.
                this._xmlWrite.WriteStartElement("cartaporte31:DerechosDePaso");
                this._xmlWrite.WriteAttributeString("TipoDerechoDePaso", TipoDerechoDePaso);
                this._xmlWrite.WriteAttributeString("KilometrajePagado", KilometrajePagado.ToString());
                this._xmlWrite.WriteEndElement();

                // Keeping this name lets further DerechosDePaso entries, or the first Carro, pass
                // their sequence checks.
                this._nodoAnterior = "CartaPorte31_Mercancias_TransporteFerroviario_DerechosDePaso";
            }
        }
    }
}
