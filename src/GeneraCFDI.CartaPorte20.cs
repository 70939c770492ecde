/*
 * Builds the Carta Porte complement of a CFDI XML document by writing elements through the shared
 * writer _xmlWrite, one public method per node, which the caller must invoke in document order.
 * Each method returns at once if _mensajeError already holds text, so the first failure stops
 * every later write and leaves its code and message in _codigoError and _mensajeError. Each method
 * checks its required values (code 266) before it checks that _nodoAnterior names an allowed
 * predecessor (code 512). On success it closes any elements its predecessor left open where that
 * applies, writes its own element, and stores its own name in _nodoAnterior. The next call judges
 * both sequence and nesting depth from that stored name.
 */
using System;
using System.Xml.XPath;
using System.Xml.Xsl;



namespace CYVEVIK
{
    public partial class GeneraCFDI
    {
        /// <summary>
        /// Writes a Contenedor element that closes itself, inside whatever element is open after
        /// the Carro step. Because it leaves nothing open, several containers can follow one
        /// another, which is why a previous Contenedor is also accepted. For example, a
        /// PesoContenedorVacio of 0 gives code 266, while 1200.5 passes and is written with the
        /// default double.ToString.
        /// </summary>
        public void agregarCartaPorte30_Mercancias_TransporteFerroviario_Carro_Contenedor(
            string TipoContenedor,
            double PesoContenedorVacio,
            double PesoNetoMercancia)

        {
            // A message left by any earlier call blocks this one, so nothing is written after the
            // first error and the original error is kept rather than overwritten.
            if (_mensajeError != "") return;

            // Required strings are compared to "" without trimming, so a value made only of spaces
            // passes and is written as given; null also passes, because null is not equal to "".
            if (TipoContenedor == "") // VR: Requerido
            {
                // Code 266 marks a bad parameter. The checks run in order, so only the first
                // failing field is reported, and _nodoAnterior stays unchanged so the sequence
                // state is not disturbed.
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteFerroviario_Carro_Contenedor: El campo TipoContenedor no puede ser vacío.";
            }

            else if (PesoContenedorVacio <= 0) // VR: Requerido
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteFerroviario_Carro_Contenedor: El campo PesoContenedorVacio debe ser mayor a cero.";
            }

            else if (PesoNetoMercancia <= 0) // VR: Requerido
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_TransporteFerroviario_Carro_Contenedor: El campo PesoNetoMercancia debe ser mayor a cero.";
            }

            //
            // Revisar cuales son los nodos validos anteriores para este en particular
            //
            else if (_nodoAnterior != "CartaPorte30_Mercancias_TransporteFerroviario_Carro" &&
                     _nodoAnterior != "CartaPorte30_Mercancias_TransporteFerroviario_Carro_Contenedor")
            {
                // Sequence is checked only after every parameter passes, so a call that is both
                // out of order and missing a value reports 266, not 512.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte30_Mercancias_TransporteFerroviario_Carro_Contenedor sólo va debajo del nodo CartaPorte30_Mercancias_TransporteFerroviario_Carro o CartaPorte30_Mercancias_TransporteFerroviario_Carro_Contenedor.";
            }
            // ----------------------------------------------
            // Aqui no hay errores
            //
            else
            {
                // Start, attributes and end are written together, so the writer's open depth after
                // this call is the same as before it; the TiposFigura step relies on that depth
                // when it decides how many levels to close.
                _xmlWrite.WriteStartElement("cartaporte30:Contenedor");

                _xmlWrite.WriteAttributeString("TipoContenedor", TipoContenedor);
                // The weights use the default double.ToString, so the text follows the current
                // thread culture's number format.
                _xmlWrite.WriteAttributeString("PesoContenedorVacio", PesoContenedorVacio.ToString());
                _xmlWrite.WriteAttributeString("PesoNetoMercancia", PesoNetoMercancia.ToString());

                _xmlWrite.WriteEndElement();

                //
                // Indicar que el nodo en el nodo previo agregado
                //
                _nodoAnterior = "CartaPorte30_Mercancias_TransporteFerroviario_Carro_Contenedor";
            }
        }

        /// <summary>
        /// Starts a TiposFigura entry, which may be the first figure after a Mercancias step or
        /// follow another figure. It closes a number of open elements that depends on the previous
        /// step, opens the FiguraTransporte wrapper on the first call only, and leaves the new
        /// TiposFigura element open so that PartesTransporte and Domicilio can be written inside
        /// it. For example, after a Contenedor it closes three elements, and after another
        /// TiposFigura it closes one.
        /// </summary>
        public void agregarCartaPorte30_TiposFigura(
            string TipoFigura,
            string RFCFigura,
            string NumLicencia,
            string NombreFigura,
            string NumRegIdTribFigura,
            string ResidenciaFiscalFigura)

        {
            if (_mensajeError != "") return;

            // Only TipoFigura is required; the other five values are optional and are dropped
            // below when they are blank.
            if (TipoFigura == "") // VR: Requerido
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_TiposFigura: El campo TipoFigura no puede ser vacío.";
            }

            //
            // Revisar cuales son los nodos validos anteriores para este en particular
            //
            else if (_nodoAnterior != "CartaPorte30_Mercancias" && 
                     _nodoAnterior != "CartaPorte30_Mercancias_Mercancia" &&
                     _nodoAnterior != "CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera" &&
                     _nodoAnterior != "CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion" &&
                     _nodoAnterior != "CartaPorte30_Mercancias_Mercancia_CantidadTransporta" &&
                     _nodoAnterior != "CartaPorte30_Mercancias_Mercancia_DetalleMercancia" &&
                     _nodoAnterior != "CartaPorte30_Mercancias_Autotransporte" &&
                     _nodoAnterior != "CartaPorte30_Mercancias_Autotransporte_IdentificacionVehicular" &&
                     _nodoAnterior != "CartaPorte30_Mercancias_Autotransporte_Seguros" &&
                     _nodoAnterior != "CartaPorte30_Mercancias_Autotransporte_Remolques" &&
                     _nodoAnterior != "CartaPorte30_Mercancias_TransporteMaritimo" &&
                     _nodoAnterior != "CartaPorte30_Mercancias_TransporteMaritimo_Contenedor" &&
                     _nodoAnterior != "CartaPorte30_Mercancias_TransporteMaritimo_RemolquesCCP" &&
                     _nodoAnterior != "CartaPorte30_Mercancias_TransporteAereo" &&
                     _nodoAnterior != "CartaPorte30_Mercancias_TransporteFerroviario" &&
                     _nodoAnterior != "CartaPorte30_Mercancias_TransporteFerroviario_DerechosDePaso" &&
                     _nodoAnterior != "CartaPorte30_Mercancias_TransporteFerroviario_Carro" &&
                     _nodoAnterior != "CartaPorte30_Mercancias_TransporteFerroviario_Carro_Contenedor" &&
                     _nodoAnterior != "CartaPorte30_TiposFigura" &&
                     _nodoAnterior != "CartaPorte30_TiposFigura_ParteTransporte" &&
                     _nodoAnterior != "CartaPorte30_TiposFigura_Domicilio")
            {
                // Code 512 marks a call made in the wrong order; no XML has been written for this
                // call, so the writer's depth is unchanged.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte30_TiposFigura sólo va debajo del nodo CartaPorte30_Mercancias, CartaPorte30_Mercancias_Mercancia, CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera, CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion, CartaPorte30_Mercancias_Mercancia_CantidadTransporta, CartaPorte30_Mercancias_Mercancia_DetalleMercancia, CartaPorte30_Mercancias_Autotransporte, CartaPorte30_Mercancias_Autotransporte_IdentificacionVehicular, CartaPorte30_Mercancias_Autotransporte_Seguros, CartaPorte30_Mercancias_Autotransporte_Remolques, CartaPorte30_Mercancias_TransporteMaritimo, CartaPorte30_Mercancias_TransporteMaritimo_Contenedor, CartaPorte30_Mercancias_TransporteAereo, CartaPorte30_Mercancias_TransporteFerroviario, CartaPorte30_Mercancias_TransporteFerroviario_DerechosDePaso, CartaPorte30_Mercancias_TransporteFerroviario_Carro, CartaPorte30_Mercancias_TransporteFerroviario_Carro_Contenedor, CartaPorte30_TiposFigura, CartaPorte30_TiposFigura_ParteTransporte o CartaPorte30_TiposFigura_Domicilio.";
            }
            // ----------------------------------------------
            // Aqui no hay errores
            //
            else
            {
                // After the Mercancias or TransporteAereo step, a single end element is written
                // before the figures start.
                if (_nodoAnterior == "CartaPorte30_Mercancias" ||
                    _nodoAnterior == "CartaPorte30_Mercancias_TransporteAereo")
                {
                    _xmlWrite.WriteEndElement();
                }

                // After any of these goods or transport steps, two end elements are written, one
                // more level than in the Mercancias case.
                if (_nodoAnterior == "CartaPorte30_Mercancias_Mercancia" ||
                    _nodoAnterior == "CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera" ||
                    _nodoAnterior == "CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion" ||
                    _nodoAnterior == "CartaPorte30_Mercancias_Mercancia_CantidadTransporta" ||
                    _nodoAnterior == "CartaPorte30_Mercancias_Mercancia_DetalleMercancia" ||
                    _nodoAnterior == "CartaPorte30_Mercancias_Autotransporte" ||
                    _nodoAnterior == "CartaPorte30_Mercancias_Autotransporte_IdentificacionVehicular" ||
                    _nodoAnterior == "CartaPorte30_Mercancias_Autotransporte_Seguros" ||
                    _nodoAnterior == "CartaPorte30_Mercancias_Autotransporte_Remolques" ||
                    _nodoAnterior == "CartaPorte30_Mercancias_TransporteMaritimo" ||
                    _nodoAnterior == "CartaPorte30_Mercancias_TransporteMaritimo_Contenedor" ||
                    _nodoAnterior == "CartaPorte30_Mercancias_TransporteMaritimo_RemolquesCCP" ||
                    _nodoAnterior == "CartaPorte30_Mercancias_TransporteFerroviario" ||
                    _nodoAnterior == "CartaPorte30_Mercancias_TransporteFerroviario_DerechosDePaso")
                {
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                }

                // After a rail car or its container, three end elements are written. Contenedor
                // closes itself, so the depth is the same whichever of the two came last.
                if (_nodoAnterior == "CartaPorte30_Mercancias_TransporteFerroviario_Carro" ||
                    _nodoAnterior == "CartaPorte30_Mercancias_TransporteFerroviario_Carro_Contenedor")
                {
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                }

                // A previous TiposFigura leaves only itself open, since PartesTransporte and
                // Domicilio close themselves. One end element therefore finishes it, and the new
                // TiposFigura becomes its sibling.
                if (_nodoAnterior == "CartaPorte30_TiposFigura" ||
                    _nodoAnterior == "CartaPorte30_TiposFigura_ParteTransporte" ||
                    _nodoAnterior == "CartaPorte30_TiposFigura_Domicilio")
                {
                    _xmlWrite.WriteEndElement();
                }

                // The wrapper is opened only when the flag is false. Later TiposFigura calls see
                // the flag already set and write into the same open wrapper.
                if(_agregadoFigurasTransporte == false)
                {
                    _xmlWrite.WriteStartElement("cartaporte30:FiguraTransporte");
                    _agregadoFigurasTransporte = true;
                }    
                
                // This element is deliberately left open; ParteTransporte and Domicilio write
                // inside it, and the next TiposFigura closes it in the branch above.
                _xmlWrite.WriteStartElement("cartaporte30:TiposFigura");

                _xmlWrite.WriteAttributeString("TipoFigura", TipoFigura);
                // Trim is used only to test for blank values, and the untrimmed value is what gets
                // written. A null optional argument throws NullReferenceException at Trim, after
                // the element has already been started.
                if (RFCFigura.Trim() != "") _xmlWrite.WriteAttributeString("RFCFigura", RFCFigura);
                if (NumLicencia.Trim() != "") _xmlWrite.WriteAttributeString("NumLicencia", NumLicencia);
                if (NombreFigura.Trim() != "") _xmlWrite.WriteAttributeString("NombreFigura", NombreFigura);
                if (NumRegIdTribFigura.Trim() != "") _xmlWrite.WriteAttributeString("NumRegIdTribFigura", NumRegIdTribFigura);
                if (ResidenciaFiscalFigura.Trim() != "") _xmlWrite.WriteAttributeString("ResidenciaFiscalFigura", ResidenciaFiscalFigura);
                //
                // Indicar que el nodo en el nodo previo agregado
                //
                _nodoAnterior = "CartaPorte30_TiposFigura";
            }
        }

        /// <summary>
        /// Adds one PartesTransporte child to the TiposFigura element that is still open. It is
        /// allowed only directly after a TiposFigura or another part, so several parts can be
        /// listed before a Domicilio, but none after it.
        /// </summary>
        public void agregarCartaPorte30_TiposFigura_ParteTransporte(string ParteTransporte)

        {
            if (_mensajeError != "") return;

            // An empty ParteTransporte is rejected with 266; whitespace-only text is not trimmed
            // and passes.
            if (ParteTransporte == "") // VR: Requerido
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_TiposFigura_ParteTransporte: El campo ParteTransporte no puede ser vacío.";
            }

            //
            // Revisar cuales son los nodos validos anteriores para este en particular
            //
            else if (_nodoAnterior != "CartaPorte30_TiposFigura" &&
                     _nodoAnterior != "CartaPorte30_TiposFigura_ParteTransporte")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte30_TiposFigura_ParteTransporte sólo va debajo del nodo CartaPorte30_TiposFigura o CartaPorte30_TiposFigura_ParteTransporte.";
            }
            // ----------------------------------------------
            // Aqui no hay errores
            //
            else
            {
                // The element closes itself, so the enclosing TiposFigura stays open for more
                // parts or an address.
                _xmlWrite.WriteStartElement("cartaporte30:PartesTransporte");

                _xmlWrite.WriteAttributeString("ParteTransporte", ParteTransporte);

                _xmlWrite.WriteEndElement();

                //
                // Indicar que el nodo en el nodo previo agregado
                //
                _nodoAnterior = "CartaPorte30_TiposFigura_ParteTransporte";
            }
        }

        /// <summary>
        /// Adds the address of the figure currently open. It is accepted only after a TiposFigura
        /// or a ParteTransporte, so a second Domicilio for the same figure is rejected with 512.
        /// The only step that can follow it is a new TiposFigura.
        /// </summary>
        public void agregarCartaPorte30_TiposFigura_Domicilio(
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
            if (_mensajeError != "") return;

            // Estado, Pais and CodigoPostal are checked in that order. If both Estado and Pais are
            // empty, only the Estado message is reported.
            if ( Estado == "") // VR: Requerido
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_TiposFigura_Domicilio: El campo Estado no puede ser vacío.";
            }

            else if (Pais == "") // VR: Requerido
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_TiposFigura_Domicilio: El campo Pais no puede ser vacío.";
            }

            else if (CodigoPostal == "") // VR: Requerido
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_TiposFigura_Domicilio: El campo CodigoPostal no puede ser vacío.";
            }
            //
            // Revisar cuales son los nodos validos anteriores para este en particular
            //
            else if (_nodoAnterior != "CartaPorte30_TiposFigura" &&
                     _nodoAnterior != "CartaPorte30_TiposFigura_ParteTransporte")
            {
                 // The sequence check comes after the three required fields, so a missing field is
                 // reported even when the call is also out of order.
                 _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte30_TiposFigura_Domicilio sólo va debajo del nodo CartaPorte30_TiposFigura o CartaPorte30_TiposFigura_ParteTransporte.";
            }
            // ----------------------------------------------
            // Aqui no hay errores
            //
            else
            {
                // Domicilio closes itself below, leaving the parent TiposFigura open for the next
                // figure to close.
                _xmlWrite.WriteStartElement("cartaporte30:Domicilio");

                // Each address part before Estado is optional and omitted when blank after
                // trimming. Estado, Pais and CodigoPostal are always written because they were
                // validated as non-empty.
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

                //
                // Indicar que el nodo en el nodo previo agregado
                //
                _nodoAnterior = "CartaPorte30_TiposFigura_Domicilio";
            }
        }

        /// <summary>
        /// Opens the CartaPorte complement root and leaves it open for the Ubicacion steps that
        /// follow. Before that it runs a close routine chosen by _agregadoComplemento, and it opens
        /// cfdi:Complemento when the flag is still false. It does not check _nodoAnterior, so it
        /// can be called whatever the previous step was, as long as no error is pending.
        /// </summary>
        public void agregarCartaPorte20(
            string TranspInternac,
            string EntradaSalidaMerc,
            string PaisOrigenDestino,
            string ViaEntradaSalida,
            double TotalDistRec)

        {
            if (_mensajeError != "") return;

            // Only TranspInternac is validated; the other values are optional and are filtered
            // when the attributes are written.
            if (TranspInternac == "") // VR: Requerido
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20: El campo TranspInternac no puede ser vacío.";
            }

            else
            {
                //
                // Si es el primer complemento, se escribe el nodo donde van los complementos
                //
                if (!_agregadoComplemento) CerrarNodosComplemento();

                // The flag is read again after the call on the line above, so which close routine
                // runs here depends on its value at this point.
                if (_agregadoComplemento) CerrarNodosComprobante();

                // cfdi:Complemento is opened only when the flag is false, and the flag is then set
                // so that later complements are written into the same open element.
                if (!_agregadoComplemento)
                {
                    _xmlWrite.WriteStartElement("cfdi:Complemento");

                    _agregadoComplemento = true;
                }

                // CartaPorte is left open. The Ubicaciones, Ubicacion and Mercancias elements
                // written by the later steps become its children.
                _xmlWrite.WriteStartElement("cartaporte20:CartaPorte");

                // The namespace declaration and schemaLocation are written as plain attributes on
                // this element, and Version is fixed at 2.0, whatever the caller passes.
                _xmlWrite.WriteAttributeString("xmlns:cartaporte20", "http://www.sat.gob.mx/CartaPorte20");
                _xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/CartaPorte20 http://www.sat.gob.mx/sitio_internet/cfd/CartaPorte/CartaPorte20.xsd");
                _xmlWrite.WriteAttributeString("Version", "2.0");

                _xmlWrite.WriteAttributeString("TranspInternac", TranspInternac);
                if (EntradaSalidaMerc.Trim() != "") _xmlWrite.WriteAttributeString("EntradaSalidaMerc", EntradaSalidaMerc);
                if (PaisOrigenDestino.Trim() != "") _xmlWrite.WriteAttributeString("PaisOrigenDestino", PaisOrigenDestino);
                if (ViaEntradaSalida.Trim() != "") _xmlWrite.WriteAttributeString("ViaEntradaSalida", ViaEntradaSalida);
                // TotalDistRec is omitted when it is zero or negative. For example, 0 writes
                // nothing, and 125.5 is written through the default ToString.
                if (TotalDistRec > 0) _xmlWrite.WriteAttributeString("TotalDistRec", TotalDistRec.ToString());

                //
                // Indicar que el nodo en el nodo previo agregado
                //
                _nodoAnterior = "CartaPorte20";
            }
        }

        /// <summary>
        /// Writes a Ubicacion and leaves it open so that a Domicilio can follow as its child. The
        /// first location after the root also opens the Ubicaciones wrapper. Each later location
        /// first closes the previous Ubicacion, so the sequence CartaPorte20, Ubicacion, Domicilio,
        /// Ubicacion yields two sibling locations under a single wrapper.
        /// </summary>
        public void agregarCartaPorte20_Ubicacion(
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
            if (_mensajeError != "") return;

            // TipoUbicacion, RFCRemitenteDestinatario and FechaHoraSalidaLlegada are required, and
            // they are checked in that order.
            if (TipoUbicacion == "") // VR: Requerido
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Ubicacion: El campo TipoUbicacion no puede ser vacío.";
            }

            else if (RFCRemitenteDestinatario == "") // VR: Requerido
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Ubicacion: El campo RFCRemitenteDestinatario no puede ser vacío.";
            }

            else if (FechaHoraSalidaLlegada == "") // VR: Requerido
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Ubicacion: El campo FechaHoraSalidaLlegada no puede ser vacío.";
            }

            //
            // Revisar cuales son los nodos validos anteriores para este en particular
            //
            else if (_nodoAnterior != "CartaPorte20" &&
                     _nodoAnterior != "CartaPorte20_Ubicacion" &&
                     _nodoAnterior != "CartaPorte20_Ubicacion_Domicilio")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte20_Ubicacion sólo va debajo del nodo CartaPorte20, CartaPorte20_Ubicacion_Domicilio o de otro CartaPorte20_Ubicacion.";
            }

            // ----------------------------------------------
            // Aqui no hay errores
            //
            else
            {
                // Only the first location sees CartaPorte20 as its predecessor, so the Ubicaciones
                // wrapper is opened exactly once per CartaPorte.
                if (_nodoAnterior == "CartaPorte20")
                {
                    _xmlWrite.WriteStartElement("cartaporte20:Ubicaciones");
                }

                // Domicilio closes itself, so in both cases only the previous Ubicacion is still
                // open, and one end element is enough.
                if (_nodoAnterior == "CartaPorte20_Ubicacion" ||
                    _nodoAnterior == "CartaPorte20_Ubicacion_Domicilio")
                {
                    _xmlWrite.WriteEndElement();
                }

                // Left open; it is closed by the next Ubicacion, or together with Ubicaciones by
                // the Mercancias step.
                _xmlWrite.WriteStartElement("cartaporte20:Ubicacion");

                _xmlWrite.WriteAttributeString("TipoUbicacion", TipoUbicacion);
                // Attributes are written in schema order; required ones are written without a
                // test, and optional ones only when not blank after trimming.
                if (IDUbicacion.Trim() != "") _xmlWrite.WriteAttributeString("IDUbicacion", IDUbicacion);
                _xmlWrite.WriteAttributeString("RFCRemitenteDestinatario", RFCRemitenteDestinatario);
                if (NombreRemitenteDestinatario.Trim() != "") _xmlWrite.WriteAttributeString("NombreRemitenteDestinatario", NombreRemitenteDestinatario);
                if (NumRegIdTrib.Trim() != "") _xmlWrite.WriteAttributeString("NumRegIdTrib", NumRegIdTrib);
                if (ResidenciaFiscal.Trim() != "") _xmlWrite.WriteAttributeString("ResidenciaFiscal", ResidenciaFiscal);
                if (NumEstacion.Trim() != "") _xmlWrite.WriteAttributeString("NumEstacion", NumEstacion);
                if (NombreEstacion.Trim() != "") _xmlWrite.WriteAttributeString("NombreEstacion", NombreEstacion);
                if (NavegacionTrafico.Trim() != "") _xmlWrite.WriteAttributeString("NavegacionTrafico", NavegacionTrafico); 
                _xmlWrite.WriteAttributeString("FechaHoraSalidaLlegada", FechaHoraSalidaLlegada);
                if (TipoEstacion.Trim() != "") _xmlWrite.WriteAttributeString("TipoEstacion", TipoEstacion); 
                // DistanciaRecorrida is omitted unless it is above zero, so 0 and negative
                // distances are dropped without an error.
                if (DistanciaRecorrida > 0) _xmlWrite.WriteAttributeString("DistanciaRecorrida", DistanciaRecorrida.ToString());

                //
                // Indicar que el nodo en el nodo previo agregado
                //
                _nodoAnterior = "CartaPorte20_Ubicacion";
            }
        }

        /// <summary>
        /// Writes the address of the open Ubicacion. It is accepted only immediately after a
        /// Ubicacion, so each location can have at most one address, and the element closes itself
        /// so that the Ubicacion stays open.
        /// </summary>
        public void agregarCartaPorte20_Ubicacion_Domicilio(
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
            if (_mensajeError != "") return;

            // Estado, Pais and CodigoPostal are required and are tested in that order; the
            // remaining address fields are optional.
            if (Estado == "") // VR: Requerido
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Ubicacion_Domicilio: El campo Estado no puede ser vacío.";
            }

            else if (Pais == "") // VR: Requerido
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Ubicacion_Domicilio: El campo Pais no puede ser vacío.";
            }

            else if (CodigoPostal == "") // VR: Requerido
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Ubicacion_Domicilio: El campo CodigoPostal no puede ser vacío.";
            }

            //
            // Revisar cuales son los nodos validos anteriores para este en particular
            //
            else if (_nodoAnterior != "CartaPorte20_Ubicacion")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte20_Ubicacion_Domicilio sólo va debajo del nodo CartaPorte20_Ubicacion.";
            }

            // ----------------------------------------------
            // Aqui no hay errores
            //
            else
            {
                // Written as a child of the Ubicacion left open by the previous step.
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

                //
                // Indicar que el nodo en el nodo previo agregado
                //
                _nodoAnterior = "CartaPorte20_Ubicacion_Domicilio";
            }
        }

        /// <summary>
        /// Opens the Mercancias element after the last location and leaves it open for the
        /// Mercancia steps. It must follow a Ubicacion or its Domicilio, so at least one location
        /// is needed before any goods.
        /// </summary>
        public void agregarCartaPorte20_Mercancias(
            double PesoBrutoTotal,
            string UnidadPeso,
            double PesoNetoTotal,
            int NumTotalMercancias,
            double CargoPorTasacion)

        {
            if (_mensajeError != "") return;

            // Zero or a negative count is rejected here with 266, and this is the only value in
            // this method that is validated.
            if (NumTotalMercancias <= 0) // VR: Requerido
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias: El campo NumTotalMercancias debe ser mayor a cero.";
            }

            //
            // Revisar cuales son los nodos validos anteriores para este en particular
            //
            else if (_nodoAnterior != "CartaPorte20_Ubicacion" &&
                     _nodoAnterior != "CartaPorte20_Ubicacion_Domicilio")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte20_Mercancias sólo va debajo del nodo CartaPorte20_Ubicacion o CartaPorte20_Ubicacion_Domicilio.";
            }

            // ----------------------------------------------
            // Aqui no hay errores
            //
            else
            {
                // The sequence check above guarantees this condition, so two end elements are
                // always written: the open Ubicacion and then the Ubicaciones wrapper. Mercancias
                // therefore lands as a sibling of Ubicaciones inside CartaPorte.
                if (_nodoAnterior == "CartaPorte20_Ubicacion" ||
                    _nodoAnterior == "CartaPorte20_Ubicacion_Domicilio")
                {
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                }

                // Left open so that each Mercancia is written as its child.
                _xmlWrite.WriteStartElement("cartaporte20:Mercancias");

                // Each numeric attribute is omitted when it is zero or less. PesoBrutoTotal 0
                // writes nothing, and 850.25 is written through the default ToString.
                if (PesoBrutoTotal > 0) _xmlWrite.WriteAttributeString("PesoBrutoTotal", PesoBrutoTotal.ToString());
                if (UnidadPeso.Trim() != "") _xmlWrite.WriteAttributeString("UnidadPeso", UnidadPeso);
                if (PesoNetoTotal > 0) _xmlWrite.WriteAttributeString("PesoNetoTotal", PesoNetoTotal.ToString());
                // The check at the top already forces NumTotalMercancias above zero, so this
                // attribute is always written.
                if (NumTotalMercancias > 0) _xmlWrite.WriteAttributeString("NumTotalMercancias", NumTotalMercancias.ToString());
                if (CargoPorTasacion > 0) _xmlWrite.WriteAttributeString("CargoPorTasacion", CargoPorTasacion.ToString());

                //
                // Indicar que el nodo en el nodo previo agregado
                //
                _nodoAnterior = "CartaPorte20_Mercancias";
            }
        }

        /// <summary>
        /// Writes a Mercancia and leaves it open for child elements such as Pedimentos. The first
        /// item after Mercancias nests directly inside it, and each later item first closes the
        /// previous one. BienesTransp, Descripcion, Cantidad, ClaveUnidad and PesoEnKg are
        /// required, in that order.
        /// </summary>
        public void agregarCartaPorte20_Mercancias_Mercancia(
            string BienesTransp,
            string ClaveSTCC,
            string Descripcion,
            double Cantidad,
            string ClaveUnidad,
            string Unidad,
            string Dimensiones,
            string MaterialPeligroso,
            string CveMaterialPeligroso,
            string Embalaje,
            string DescripEmbalaje,
            double PesoEnKg,
            double ValorMercancia,
            string Moneda,
            string FraccionArancelaria,
            string UUIDComercioExt)

        {
            if (_mensajeError != "") return;

            // Text fields are tested against "" only, while numbers must be above zero; Cantidad 0
            // or PesoEnKg -1 each give 266.
            if (BienesTransp == "") // VR: Requerido
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_Mercancia: El campo BienesTransp no puede ser vacío.";
            }

            else if (Descripcion == "") // VR: Requerido
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_Mercancia: El campo Descripcion no puede ser vacío.";
            }

            else if (Cantidad <= 0) // VR: Requerido
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_Mercancia: El campo Cantidad debe ser mayor a cero.";
            }

            else if (ClaveUnidad == "") // VR: Requerido
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_Mercancia: El campo ClaveUnidad no puede ser vacío.";
            }

            else if (PesoEnKg <= 0) // VR: Requerido
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_Mercancia: El campo PesoEnKg debe ser mayor a cero.";
            }

            //
            // Revisar cuales son los nodos validos anteriores para este en particular
            //
            else if (_nodoAnterior != "CartaPorte20_Mercancias" &&
                     _nodoAnterior != "CartaPorte20_Mercancias_Mercancia" &&
                     _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_Pedimentos" &&
                     _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion" &&
                     _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_CantidadTransporta" &&
                     _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_DetalleMercancia")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte20_Mercancias_Mercancia sólo va debajo del nodo CartaPorte20_Mercancias, CartaPorte20_Mercancias_Mercancia, CartaPorte20_Mercancias_Mercancia_Pedimentos, CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion, CartaPorte20_Mercancias_Mercancia_CantidadTransporta o CartaPorte20_Mercancias_Mercancia_DetalleMercancia.";
            }

            // ----------------------------------------------
            // Aqui no hay errores
            //
            else
            {
                // When the previous step was an item or one of its children, the previous
                // Mercancia is still open and gets closed here. After Mercancias nothing is
                // closed, so the first item nests inside Mercancias.
                if (_nodoAnterior == "CartaPorte20_Mercancias_Mercancia" ||
                    _nodoAnterior == "CartaPorte20_Mercancias_Mercancia_Pedimentos" ||
                    _nodoAnterior == "CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion" ||
                    _nodoAnterior == "CartaPorte20_Mercancias_Mercancia_DetalleMercancia" ||
                    _nodoAnterior == "CartaPorte20_Mercancias_Mercancia_CantidadTransporta") _xmlWrite.WriteEndElement();

                // Left open; Pedimentos and other children are written inside it until the next
                // item closes it.
                _xmlWrite.WriteStartElement("cartaporte20:Mercancia");

                _xmlWrite.WriteAttributeString("BienesTransp", BienesTransp);
                if (ClaveSTCC.Trim() != "") _xmlWrite.WriteAttributeString("ClaveSTCC", ClaveSTCC);
                _xmlWrite.WriteAttributeString("Descripcion", Descripcion);
                _xmlWrite.WriteAttributeString("Cantidad", Cantidad.ToString());
                _xmlWrite.WriteAttributeString("ClaveUnidad", ClaveUnidad);
                if (Unidad.Trim() != "") _xmlWrite.WriteAttributeString("Unidad", Unidad);
                if (Dimensiones.Trim() != "") _xmlWrite.WriteAttributeString("Dimensiones", Dimensiones);
                if (MaterialPeligroso.Trim() != "") _xmlWrite.WriteAttributeString("MaterialPeligroso", MaterialPeligroso);
                if (CveMaterialPeligroso.Trim() != "") _xmlWrite.WriteAttributeString("CveMaterialPeligroso", CveMaterialPeligroso);
                if (Embalaje.Trim() != "") _xmlWrite.WriteAttributeString("Embalaje", Embalaje);
                if (DescripEmbalaje.Trim() != "") _xmlWrite.WriteAttributeString("DescripEmbalaje", DescripEmbalaje);
                // PesoEnKg and Cantidad are always written because validation already required
                // them to be above zero.
                _xmlWrite.WriteAttributeString("PesoEnKg", PesoEnKg.ToString());
                // Here zero passes, so ValorMercancia 0 is written as "0", and only a negative
                // value such as -1 leaves the attribute out.
                if (ValorMercancia >= 0) _xmlWrite.WriteAttributeString("ValorMercancia", ValorMercancia.ToString());
                if (Moneda.Trim() != "") _xmlWrite.WriteAttributeString("Moneda", Moneda);
                if (FraccionArancelaria.Trim() != "") _xmlWrite.WriteAttributeString("FraccionArancelaria", FraccionArancelaria);
                if (UUIDComercioExt.Trim() != "") _xmlWrite.WriteAttributeString("UUIDComercioExt", UUIDComercioExt);

                //
                // Indicar que el nodo en el nodo previo agregado
                //
                _nodoAnterior = "CartaPorte20_Mercancias_Mercancia";
            }

        }

        /// <summary>
        /// Adds a Pedimentos child to the Mercancia that is still open. The element closes itself,
        /// so several pedimentos can follow one another under the same item.
        /// </summary>
        public void agregarCartaPorte20_Mercancias_Mercancia_Pedimentos(string Pedimento)

        {
            if (_mensajeError != "") return;

            // An empty Pedimento is rejected with 266 before the sequence is checked.
            if (Pedimento == "") // VR: Requerido
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_Mercancia_Pedimentos: El campo Pedimento no puede ser vacío.";
            }

            //
            // Revisar cuales son los nodos validos anteriores para este en particular
            //
            else if (_nodoAnterior != "CartaPorte20_Mercancias_Mercancia" &&
                     _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_Pedimentos" &&
                     _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion" &&
                     _nodoAnterior != "CartaPorte_Mercancias_Mercancia_CantidadTransporta" &&
                     _nodoAnterior != "CartaPorte_Mercancias_Mercancia_DetalleMercancia")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte20_Mercancias_Mercancia_Pedimentos sólo va debajo del nodo CartaPorte20_Mercancias_Mercancia, CartaPorte_Mercancias_Mercancia_CantidadTransporta, CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion, CartaPorte_Mercancias_Mercancia_DetalleMercancia o de otro CartaPorte20_Mercancias_Mercancia_Pedimentos.";
            }

            // ----------------------------------------------
            // Aqui no hay errores
            //
            else
            {
                // Start, attribute and end are written together, so the enclosing Mercancia
                // remains open for the next item to close.
                _xmlWrite.WriteStartElement("cartaporte20:Pedimentos");

                _xmlWrite.WriteAttributeString("Pedimento", Pedimento);

                _xmlWrite.WriteEndElement();

                //
                // Indicar que el nodo en el nodo previo agregado
                //
                _nodoAnterior = "CartaPorte20_Mercancias_Mercancia_Pedimentos";
            }
        }
    }
}
