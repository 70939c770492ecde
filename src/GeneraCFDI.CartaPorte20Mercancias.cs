using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using CYVEVIK;

namespace CYVEVIK
{
    public partial class GeneraCFDI
    {
        #region Carta Porte 2.0 Mercancias

        #region Mercancias_Mercancia_GuiasIdentificacion

        /// <summary>
        /// Método que agrega el elemento GuiasIdentificacion a la carta porte
        /// </summary>
        /// <param name="NumeroGuiaIdentificacion">Representa el número de guía o pedimento que ampara la
        /// transportación de la mercancía.</param>
        /// <param name="DescripGuiaIdentificacion">Representa la descripción de la guía o pedimento que
        /// ampara la transportación de la mercancía.</param>
        /// <param name="PesoGuiaIdentificacion">Representa el peso en kilogramos de las mercancías amparadas por
        /// la guía / pedimento.</param>
        public void agregarCartaPorte20_Mercancias_Mercancia_GuiasIdentificacion(string NumeroGuiaIdentificacion,string DescripGuiaIdentificacion,double PesoGuiaIdentificacion)
        {
            // Once any call has stored an error, this and every later agregar call does nothing.
            // The first error code and message are kept, and nothing more is written to the XML.
            if (_mensajeError != "")
                return;

            // Required fields are compared with the empty string only, without Trim, so a value
            // made only of spaces passes. Optional fields further down are trimmed before being
            // tested.
            if (NumeroGuiaIdentificacion == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion: El campo NumeroGuiaIdentificacion no puede ser vacío.";
            }
            else if (DescripGuiaIdentificacion == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion: El campo DescripGuiaIdentificacion no puede ser vacío.";
            }
            else if (PesoGuiaIdentificacion <= 0)
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion: El campo PesoGuiaIdentificacion debe ser mayor a cero.";
            }
            else if (_nodoAnterior != "CartaPorte20_Mercancias_Mercancia" && _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_Pedimentos" && _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion" && _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_CantidadTransporta" && _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_DetalleMercancia")
            {
                // Code 512 marks a sequence error, kept distinct from 266, which is used for
                // invalid parameters.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion sólo va debajo del nodo CartaPorte20_Mercancias_Mercancia, CartaPorte20_Mercancias_Mercancia_Pedimentos, CartaPorte20_Mercancias_Mercancia_CantidadTransporta, CartaPorte20_Mercancias_Mercancia_DetalleMercancia o de otro CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion.";
            }
            else 
            { 
                // Written as a complete child of the Mercancia element the caller left open; only
                // that parent remains open afterwards.
                _xmlWrite.WriteStartElement("cartaporte20:GuiasIdentificacion");
                _xmlWrite.WriteAttributeString("NumeroGuiaIdentificacion", NumeroGuiaIdentificacion);
                _xmlWrite.WriteAttributeString("DescripGuiaIdentificacion", DescripGuiaIdentificacion);
                // double.ToString() without arguments uses the current thread culture, so the
                // decimal separator follows that culture. For example, 12.5 is written as "12,5"
                // under a culture that uses a comma.
                _xmlWrite.WriteAttributeString("PesoGuiaIdentificacion", PesoGuiaIdentificacion.ToString());
                _xmlWrite.WriteEndElement();

                // Recording this node lets another GuiasIdentificacion, a CantidadTransporta, a
                // DetalleMercancia or a transport section follow.
                _nodoAnterior = "CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion"; 
            }
        }
        #endregion

        #region Mercancias_Mercancia_CantidadTransporta

        /// <summary>
        /// Método que agrega el elemento CantidadTransporta a la carta porte
        /// </summary>
        /// <param name="Cantidad">Representa la cantidad que se transporta; debe ser mayor a cero.</param>
        /// <param name="IDOrigen">Representa la clave asignada por el contribuyente para identificar la ubicación
        /// origen, el Identificador debe coincidir con al menos una ubicación de tipo Origen.</param>
        /// <param name="IDDestino">Representa la clave asignada por el contribuyente para identificar la
        /// ubicación destino, el Identificador debe de coincidir con al menos una ubicación de tipo Destino.</param>
        /// <param name="CvesTransporte">Representa la clave del transporte; es opcional.</param> 
        public void agregarCartaPorte20_Mercancias_Mercancia_CantidadTransporta(double Cantidad,string IDOrigen,string IDDestino,string CvesTransporte)
        {
            if (_mensajeError != "")
                return;

            // Cantidad must be strictly positive; zero or a negative amount is rejected with code
            // 266.
            if (Cantidad <= 0)
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_Mercancia_CantidadTransporta: El campo Cantidad debe ser mayor a cero.";
            }
            else if (IDOrigen == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_Mercancia_CantidadTransporta: El campo IDOrigen no puede ser vacío.";
            }
            else if (IDDestino == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_Mercancia_CantidadTransporta: El campo IDDestino no puede ser vacío.";
            }
            else if (_nodoAnterior != "CartaPorte20_Mercancias_Mercancia" && _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_Pedimentos" && _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion" && _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_CantidadTransporta" && _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_DetalleMercancia")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte_Mercancias_Mercancia_CantidadTransporta sólo va debajo del nodo CartaPorte20_Mercancias_Mercancia, CartaPorte20_Mercancias_Mercancia_Pedimentos, CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion, CartaPorte20_Mercancias_Mercancia_DetalleMercancia o de otro CartaPorte20_Mercancias_Mercancia_CantidadTransporta.";
            }
            else
            {
                _xmlWrite.WriteStartElement("cartaporte20:CantidadTransporta");
                _xmlWrite.WriteAttributeString("Cantidad", Cantidad.ToString());
                _xmlWrite.WriteAttributeString("IDOrigen", IDOrigen);
                _xmlWrite.WriteAttributeString("IDDestino", IDDestino);

                // CvesTransporte is optional. A blank or whitespace-only value omits the
                // attribute, while a non-blank value is written untrimmed.
                if (CvesTransporte.Trim() != "")
                    _xmlWrite.WriteAttributeString("CvesTransporte", CvesTransporte);

                _xmlWrite.WriteEndElement();

                _nodoAnterior = "CartaPorte20_Mercancias_Mercancia_CantidadTransporta";
            }
        }
        #endregion

        #region Mercancias_Mercancia_DetalleMercancia

        /// <summary>
        /// Método que agrega el elemento DetalleMercancia con información que indentifica los bienes o mercancias trasladados en la carta porte
        /// </summary>
        /// <param name="UnidadPeso">Representa la clave del tipo de unidad de medida para el peso de la mercancía
        /// que se traslada.</param>
        /// <param name="PesoBruto">Representa el peso bruto en kilogramos, incluye embalaje/envase.</param>
        /// <param name="PesoNeto">Representa el peso neto en kilogramos</param>
        /// <param name="PesoTara">Representa el peso tara en kilogramos, que excluye el embalaje/envase</param>
        /// <param name="NumPiezas">Representa la cantidad de piezas o items del producto</param>
        public void agregarCartaPorte20_Mercancias_Mercancia_DetalleMercancia(string UnidadPeso,double PesoBruto,double PesoNeto,double PesoTara,int NumPiezas)
        {
            if (_mensajeError != "")
                return;

            if (UnidadPeso == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_Mercancia_DetalleMercancia: El campo UnidadPeso no puede ser vacío.";
            }
            else if (PesoBruto <= 0)
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_Mercancia_DetalleMercancia: El campo PesoBruto debe ser mayor a cero.";
            }
            else if (PesoNeto <= 0)
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_Mercancia_DetalleMercancia: El campo PesoNeto debe ser mayor a cero.";
            }
            else if (PesoTara <= 0)
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_Mercancia_DetalleMercancia: El campo PesoTara debe ser mayor a cero.";
            }
            else if (_nodoAnterior != "CartaPorte20_Mercancias_Mercancia" && _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_Pedimentos" && _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion" && _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_CantidadTransporta")
            {
                // DetalleMercancia is absent from this list, so two DetalleMercancia calls in a
                // row are rejected. After one, guides, CantidadTransporta or the transport
                // sections may still follow.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte20_Mercancias_Mercancia_DetalleMercancia sólo va debajo del nodo CartaPorte20_Mercancias_Mercancia, CartaPorte20_Mercancias_Mercancia_Pedimentos, CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion o CartaPorte20_Mercancias_Mercancia_CantidadTransporta.";
            }
            else
            {
                _xmlWrite.WriteStartElement("cartaporte20:DetalleMercancia");
                // The parameter is named UnidadPeso, but the attribute written is UnidadPesoMerc.
                _xmlWrite.WriteAttributeString("UnidadPesoMerc", UnidadPeso);
                _xmlWrite.WriteAttributeString("PesoBruto", PesoBruto.ToString());
                _xmlWrite.WriteAttributeString("PesoNeto", PesoNeto.ToString());
                _xmlWrite.WriteAttributeString("PesoTara", PesoTara.ToString());

                // NumPiezas is optional: zero or a negative count omits the attribute instead of
                // raising an error.
                if (NumPiezas > 0)
                    _xmlWrite.WriteAttributeString("NumPiezas", NumPiezas.ToString());

                _xmlWrite.WriteEndElement();

                _nodoAnterior = "CartaPorte20_Mercancias_Mercancia_DetalleMercancia";
            }
        }
        #endregion

        #region Mercancias_Autotransporte

        /// <summary>
        /// Adds the Autotransporte element with the SCT permit type and number, both required. It
        /// may only follow the goods section (Mercancia or one of its children). The element is
        /// left open for its vehicle, insurance and trailer children.
        /// </summary>
        public void agregarCartaPorte20_Mercancias_Autotransporte(string PermSCT, string NumPermisoSCT)
        {
            if (_mensajeError != "")
                return;

            if (PermSCT == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_AutotransporteFederal: El campo PermSCT no puede ser vacío.";
            }
            else if (NumPermisoSCT == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_AutotransporteFederal: El campo NumPermisoSCT no puede ser vacío.";
            }
            else if(_nodoAnterior != "CartaPorte20_Mercancias_Mercancia" && _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_Pedimentos" && _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion" && _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_CantidadTransporta" && _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_DetalleMercancia")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte20_Mercancias_Autotransporte sólo va debajo del nodo CartaPorte20_Mercancias_Mercancia, CartaPorte20_Mercancias_Mercancia_Pedimentos, CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion, CartaPorte20_Mercancias_Mercancia_CantidadTransporta o CartaPorte20_Mercancias_Mercancia_DetalleMercancia.";
            }
            else
            {
                // Every value that reaches this branch is in the allowed set, so this always
                // closes the Mercancia element still open from the goods section. Autotransporte
                // then opens as its sibling instead of nesting inside the last Mercancia.
                if (_nodoAnterior == "CartaPorte20_Mercancias_Mercancia" || _nodoAnterior == "CartaPorte20_Mercancias_Mercancia_Pedimentos" || _nodoAnterior == "CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion" || _nodoAnterior == "CartaPorte20_Mercancias_Mercancia_CantidadTransporta" || _nodoAnterior == "CartaPorte20_Mercancias_Mercancia_DetalleMercancia")
                    _xmlWrite.WriteEndElement();

                // Autotransporte is deliberately left open so IdentificacionVehicular, Seguros and
                // Remolques are written as its children. A following TransporteMaritimo closes it
                // before opening its own element.
                _xmlWrite.WriteStartElement("cartaporte20:Autotransporte");
                _xmlWrite.WriteAttributeString("PermSCT", PermSCT);
                _xmlWrite.WriteAttributeString("NumPermisoSCT", NumPermisoSCT);

                _nodoAnterior = "CartaPorte20_Mercancias_Autotransporte";
            }

        }


        /// <summary>
        /// Adds IdentificacionVehicular inside the open Autotransporte element. It must come
        /// directly after Autotransporte, so only one is accepted per Autotransporte. AnioModeloVM
        /// only has to be positive; no other range is checked.
        /// </summary>
        public void agregarCartaPorte20_Mercancias_Autotransporte_IdentificacionVehicular(string ConfigVehicular, string PlacaVM, int AnioModeloVM)
        {
            if (_mensajeError != "")
                return;

            if (ConfigVehicular == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_AutotransporteFederal_IdentificacionVehicular: El campo ConfigVehicular no puede ser vacío.";
            }
            else if (PlacaVM == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_AutotransporteFederal_IdentificacionVehicular: El campo PlacaVM no puede ser vacío.";
            }
            else if (AnioModeloVM <= 0)
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_AutotransporteFederal_IdentificacionVehicular: El campo AnioModeloVM debe ser mayor a cero.";
            }
            else if (_nodoAnterior != "CartaPorte20_Mercancias_Autotransporte")
            {
                // IdentificacionVehicular must follow Autotransporte directly. Any other previous
                // node, including another IdentificacionVehicular, is rejected with 512.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte20_Mercancias_Autotransporte_IdentificacionVehicular sólo va debajo del nodo CartaPorte20_Mercancias_Autotransporte.";
            }
            else
            {
                _xmlWrite.WriteStartElement("cartaporte20:IdentificacionVehicular");
                _xmlWrite.WriteAttributeString("ConfigVehicular", ConfigVehicular);
                _xmlWrite.WriteAttributeString("PlacaVM", PlacaVM);
                _xmlWrite.WriteAttributeString("AnioModeloVM", AnioModeloVM.ToString());
                _xmlWrite.WriteEndElement();

                // After this node, only Seguros is accepted next; the sections that may follow
                // Autotransporte do not accept IdentificacionVehicular as the previous node.
                _nodoAnterior = "CartaPorte20_Mercancias_Autotransporte_IdentificacionVehicular";
            }
        }


        /// <summary>
        /// Adds Seguros inside Autotransporte, accepted only directly after
        /// IdentificacionVehicular. The civil liability insurer and policy are required. The
        /// environmental and cargo insurers and policies are optional and omitted when blank after
        /// Trim.
        /// </summary>
        public void agregarCartaPorte20_Mercancias_Autotransporte_Seguros(string AseguraRespCivil, string PolizaRespCivil, string AseguraMedAmbiente, string PolizaMedAmbiente, string AseguraCarga, string PolizaCarga, double PrimaSeguro)
        {
            if (_mensajeError != "")
                return;

            if (AseguraRespCivil == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_Autotransporte_Seguros: El campo AseguraRespCivil no puede ser vacío.";
            }
            else if (PolizaRespCivil == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_Autotransporte_Seguros: El campo PolizaRespCivil no puede ser vacío.";
            }
            else if (_nodoAnterior != "CartaPorte20_Mercancias_Autotransporte_IdentificacionVehicular")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte20_Mercancias_Autotransporte_Seguros sólo va debajo del nodo CartaPorte20_Mercancias_Autotransporte_IdentificacionVehicular.";
            }
            else
            {
                _xmlWrite.WriteStartElement("cartaporte20:Seguros");
                _xmlWrite.WriteAttributeString("AseguraRespCivil", AseguraRespCivil);
                _xmlWrite.WriteAttributeString("PolizaRespCivil", PolizaRespCivil);

                if (AseguraMedAmbiente.Trim() != "")
                    _xmlWrite.WriteAttributeString("AseguraMedAmbiente", AseguraMedAmbiente);
                if (PolizaMedAmbiente.Trim() != "")
                    _xmlWrite.WriteAttributeString("PolizaMedAmbiente", PolizaMedAmbiente);
                if (AseguraCarga.Trim() != "")
                    _xmlWrite.WriteAttributeString("AseguraCarga", AseguraCarga);
                if (PolizaCarga.Trim() != "")
                    _xmlWrite.WriteAttributeString("PolizaCarga", PolizaCarga);
                // PrimaSeguro follows a different rule from the other optional numbers. A zero is
                // written as "0", and only a negative value leaves the attribute out.
                if (PrimaSeguro >= 0)
                    _xmlWrite.WriteAttributeString("PrimaSeguro", PrimaSeguro.ToString());

                _xmlWrite.WriteEndElement();

                _nodoAnterior = "CartaPorte20_Mercancias_Autotransporte_Seguros";
            }
        }


        /// <summary>
        /// Adds the Remolques container with one or two Remolque children, accepted only directly
        /// after Seguros. Trailer 1 needs both subtype and plate; trailer 2 must have both or
        /// neither.
        /// </summary>
        public void agregarCartaPorte20_Mercancias_Autotransporte_Remolques(string Remolque1_SubTipoRem, string Remolque1_Placa, string Remolque2_SubTipoRem, string Remolque2_Placa)
        {
            if (_mensajeError != "")
                return;

            if (Remolque1_SubTipoRem == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_Autotransporte_Remolques: El campo Remolque1_SubTipoRem no puede ser vacío.";
            }
            else if (Remolque1_Placa == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_Autotransporte_Remolques: El campo Remolque1_Placa no puede ser vacío.";
            }
            else
            {
                // Trailer 2 is validated as a pair: each field becomes required once the other is
                // given. For example, a subtype with an empty plate fails with code 266.
                if (Remolque2_SubTipoRem != "")
                {
                    if (Remolque2_Placa == "")
                    {
                        _codigoError = 266;
                        _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_Autotransporte_Remolques: El campo Remolque2_Placa no puede ser vacío.";
                        // Returning here skips the sequence check, so a trailer pairing error is
                        // not replaced by a 512 message.
                        return;
                    }
                }

                if (Remolque2_Placa != "")
                {
                    if (Remolque2_SubTipoRem == "")
                    {
                        _codigoError = 266;
                        _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_Autotransporte_Remolques: El campo Remolque2_SubTipoRem no puede ser vacío.";
                        return;
                    }
                }

                // The sequence check runs only after every parameter and pairing check has passed,
                // keeping 266 ahead of 512 as in the other methods.
                if (_nodoAnterior != "CartaPorte20_Mercancias_Autotransporte_Seguros")
                {
                    _codigoError = 512;
                    _mensajeError = "Error de secuencia: El nodo CartaPorte20_Mercancias_Autotransporte_Remolques sólo va debajo del nodo CartaPorte20_Mercancias_Autotransporte_Seguros.";
                }
                else
                {
                    _xmlWrite.WriteStartElement("cartaporte20:Remolques");

                    // Both trailer 1 fields are non-empty by now, so this Remolque is always
                    // written; only the second one is conditional.
                    if (Remolque1_SubTipoRem != "" && Remolque1_Placa != "")
                    {
                        _xmlWrite.WriteStartElement("cartaporte20:Remolque");
                        _xmlWrite.WriteAttributeString("SubTipoRem", Remolque1_SubTipoRem);
                        _xmlWrite.WriteAttributeString("Placa", Remolque1_Placa);
                        _xmlWrite.WriteEndElement();
                    }

                    if (Remolque2_SubTipoRem != "" && Remolque2_Placa != "")
                    {
                        _xmlWrite.WriteStartElement("cartaporte20:Remolque");
                        _xmlWrite.WriteAttributeString("SubTipoRem", Remolque2_SubTipoRem);
                        _xmlWrite.WriteAttributeString("Placa", Remolque2_Placa);
                        _xmlWrite.WriteEndElement();
                    }

                    // Remolques is opened and closed within this call, so the element still open
                    // afterwards is Autotransporte.
                    _xmlWrite.WriteEndElement();
                    _nodoAnterior = "CartaPorte20_Mercancias_Autotransporte_Remolques";
                }
            }
        }

        #endregion

        #region Mercancias_TransporteMaritimo
		
		/// <summary>
        /// Método que agrega el elemento TransporteMaritimo a la carta porte
        /// </summary>
        /// <param name="PermSCT">Atributo opcional para representar el tipo de los permisos vigentes autorizados en los Tratados 
        /// de Libre Comercio para realizar servicios en la modalidad de transporte marítimo de cabotaje o de navegación interior.</param>
        /// <param name="NumPermisoSCT">Atributo opcional para representar el número de Permiso SCT vigente  autorizado en los Tratados 
        /// de Libre Comercio para realizar servicios en la modalidad de transporte marítimo de cabotaje.</param>
        /// <param name="NombreAseg">Atributo opcional para expresar el nombre de la aseguradora que cubre la responsabilidad civil 
        /// del buque con cargo al Operador del Transporte Marítimo.</param>
        /// <param name="NumPolizaSeguro">Atributo opcional para expresar el número de póliza del seguro que cubre la responsabilidad civil 
        /// del buque con cargo al Operador del Transporte Marítimo.</param>
        /// <param name="TipoEmbarcacion">Atributo requerido para representar la clave de tipo de Embarcación.</param>
        /// <param name="Matricula">Atributo requerido para representar la matrícula de la Embarcación.</param>
        /// <param name="NumeroOMI">Atributo requerido para representar el número de identificación de la OMI (por sus siglas en ingles,  
        /// International Maritime Organization-IMO) de la Embarcación.</param>
        /// <param name="AnioEmbarcacion">Atributo opcional para representar el año en que fue construido un embarcación.</param>
        /// <param name="NombreEmbarc">Atributo opcional para representar el nombre de la Embarcación de conformidad con el Registro Público  
        /// Marítimo Nacional.</param>
        /// <param name="NacionalidadEmbarc">Atributo requerido para representar la clave de Pais. El valor debe ser una clave del catálogo  
        /// Catálogo de paises c_Pais publicado en el sitio del SAT.</param>
        /// <param name="UnidadesDeArqBruto">Atributo requerido para representar la diferencia que existe entre el tonelaje de registro bruto  
        /// de la embarcación (TRB), el tonelaje calculado de los espacios que dan cabida a los pasajeros, tripulación y servicios y los espacios 
        /// utilizados para alojar el equipo del motor, otros locales ocupados por la maquinaria, cámara de cabotaje, espacios reservados para 
        /// realizar maniobras, caseta de mando y en general los destinados a fines distintos al transporte de bienes y mercancías, de acuerdo 
        /// con lo que establece el convenio internacional de Arqueo. Expresado en Tonelaje Neto de Arqueo.</param>
        /// <param name="TipoCarga">Atributo requerido para representar la clave de tipo de Carga.</param>
        /// <param name="NumCertITC">Atributo requerido para representar el número de certificado internacional de protección vigente expedido 
        /// por la autoridad competente del Estado Ribereño que avale la seguridad de la Embarcación y su dotación.</param>
        /// <param name="Eslora">Atributo opcional para representar la Eslora de acuerdo al Registro Público Marítimo Nacional en metros.</param>
        /// <param name="Manga">Atributo opcional para representar la manga de acuerdo al Registro Público Marítimo Nacional en metros.</param>
        /// <param name="Calado">Atributo opcional para representar el calado de acuerdo al Registro Público Marítimo Nacional en metros.</param>
        /// <param name="LineaNaviera">Atributo opcional para representar el nombre de la línea naviera que realiza la operación de transporte.</param>
        /// <param name="NombreAgenteNaviero">Atributo requerido para expresar el nombre del Agente Naviero que representa a la línea naviera 
        /// durante el viaje.</param>
        /// <param name="NumAutorizacionNaviero">Atributo requerido para representar el número de autorización otorgada al Agente Naviero.</param>
        /// <param name="NumViaje">Atributo opcional para representar el número de viaje.</param>
        /// <param name="NumConocEmbarc">Atributo opcional para representar el Número de Conocimiento de Embarque.</param>
        public void agregarCartaPorte20_Mercancias_TransporteMaritimo(string PermSCT, string NumPermisoSCT, string NombreAseg, string NumPolizaSeguro, string TipoEmbarcacion, string Matricula, string NumeroOMI, int AnioEmbarcacion, string NombreEmbarc, string NacionalidadEmbarc, double UnidadesDeArqBruto, string TipoCarga, string NumCertITC, double Eslora, double Manga, double Calado, string LineaNaviera, string NombreAgenteNaviero, string NumAutorizacionNaviero, string NumViaje, string NumConocEmbarc)
        {
            if (_mensajeError != "")
                return;


            // Only the attributes the documentation marks as required are validated here. Optional
            // ones are tested below, either with Trim or by being positive, and never raise an
            // error.
            if (TipoEmbarcacion == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_TransporteMaritimo: El campo TipoEmbarcacion no puede ser vacío.";
            }
            else if (Matricula == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_TransporteMaritimo: El campo Matricula no puede ser vacío.";
            }
            else if (NumeroOMI == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_TransporteMaritimo: El campo NumeroOMI no puede ser vacío.";
            }
            else if (NacionalidadEmbarc == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_TransporteMaritimo: El campo NacionalidadEmbarc no puede ser vacío.";
            }
            else if (UnidadesDeArqBruto <= 0)
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_TransporteMaritimo: El campo UnidadesDeArqBruto debe ser mayor a cero.";
            }
            else if (TipoCarga == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_TransporteMaritimo: El campo TipoCarga no puede ser vacío.";
            }
            else if (NumCertITC == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_TransporteMaritimo: El campo NumCertITC no puede ser vacío.";
            }
            else if (NombreAgenteNaviero == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_TransporteMaritimo: El campo NombreAgenteNaviero no puede ser vacío.";
            }
            else if (NumAutorizacionNaviero == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_TransporteMaritimo: El campo NumAutorizacionNaviero no puede ser vacío.";
            }
            else if (_nodoAnterior != "CartaPorte20_Mercancias_Mercancia" && _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_Pedimentos" && _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion" && _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_CantidadTransporta" && _nodoAnterior != "CartaPorte20_Mercancias_Mercancia_DetalleMercancia" && _nodoAnterior != "CartaPorte20_Mercancias_Autotransporte" && _nodoAnterior != "CartaPorte20_Mercancias_Autotransporte_IdentificacionVehicular" && _nodoAnterior != "CartaPorte20_Mercancias_Autotransporte_Seguros" && _nodoAnterior != "CartaPorte20_Mercancias_Autotransporte_Remolques")
            {
                // TransporteMaritimo is accepted directly after the goods section or after any
                // Autotransporte node. A shipment may therefore carry maritime data with or
                // without road transport data.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte20_Mercancias_TransporteMaritimo sólo va debajo del nodo CartaPorte20_Mercancias_Mercancia, CartaPorte20_Mercancias_Mercancia_Pedimentos, CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion, CartaPorte20_Mercancias_Mercancia_CantidadTransporta, CartaPorte20_Mercancias_Mercancia_DetalleMercancia, CartaPorte20_Mercancias_Autotransporte, CartaPorte20_Mercancias_Autotransporte_IdentificacionVehicular, CartaPorte20_Mercancias_Autotransporte_Seguros o CartaPorte20_Mercancias_Autotransporte_Remolques.";
            }
            else
            {
                // Besides its ancestors, the writer holds one open element here. It is Mercancia
                // when the previous node came from the goods section, or Autotransporte when the
                // previous node was Autotransporte or one of its children, since those children
                // close themselves. A single WriteEndElement therefore closes whichever applies,
                // and TransporteMaritimo becomes its sibling.
                if (_nodoAnterior == "CartaPorte20_Mercancias_Mercancia" || _nodoAnterior == "CartaPorte20_Mercancias_Mercancia_Pedimentos" || _nodoAnterior == "CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion" || _nodoAnterior == "CartaPorte20_Mercancias_Mercancia_CantidadTransporta" || _nodoAnterior == "CartaPorte20_Mercancias_Mercancia_DetalleMercancia" || _nodoAnterior == "CartaPorte20_Mercancias_Autotransporte" || _nodoAnterior == "CartaPorte20_Mercancias_Autotransporte_IdentificacionVehicular" || _nodoAnterior == "CartaPorte20_Mercancias_Autotransporte_Seguros" || _nodoAnterior == "CartaPorte20_Mercancias_Autotransporte_Remolques")
                {
                    _xmlWrite.WriteEndElement();
                }

                // This method never closes TransporteMaritimo, so the Contenedor elements added
                // afterwards nest inside it.
                _xmlWrite.WriteStartElement("cartaporte20:TransporteMaritimo");

                //Opcionales
                if (PermSCT.Trim() != "")
                    _xmlWrite.WriteAttributeString("PermSCT", PermSCT);
                if (NumPermisoSCT.Trim() != "")
                    _xmlWrite.WriteAttributeString("NumPermisoSCT", NumPermisoSCT);
                if (NombreAseg.Trim() != "")
                    _xmlWrite.WriteAttributeString("NombreAseg", NombreAseg);
                if (NumPolizaSeguro.Trim() != "")
                    _xmlWrite.WriteAttributeString("NumPolizaSeguro", NumPolizaSeguro);

                _xmlWrite.WriteAttributeString("TipoEmbarcacion", TipoEmbarcacion);
                _xmlWrite.WriteAttributeString("Matricula", Matricula);
                _xmlWrite.WriteAttributeString("NumeroOMI", NumeroOMI);

                //Opcionales
                if (AnioEmbarcacion > 0)
                    _xmlWrite.WriteAttributeString("AnioEmbarcacion", AnioEmbarcacion.ToString());
                if (NombreEmbarc.Trim() != "")
                    _xmlWrite.WriteAttributeString("NombreEmbarc", NombreEmbarc);

                _xmlWrite.WriteAttributeString("NacionalidadEmbarc", NacionalidadEmbarc);
                _xmlWrite.WriteAttributeString("UnidadesDeArqBruto", UnidadesDeArqBruto.ToString());
                _xmlWrite.WriteAttributeString("TipoCarga", TipoCarga.ToString());
                _xmlWrite.WriteAttributeString("NumCertITC", NumCertITC.ToString());

                //Opcionales
                if (Eslora > 0)
                    _xmlWrite.WriteAttributeString("Eslora", Eslora.ToString());
                // Eslora, Manga and Calado are each written only when greater than zero, so
                // passing 0 leaves the attribute out. AnioEmbarcacion above follows the same rule.
                if (Manga > 0)
                    _xmlWrite.WriteAttributeString("Manga", Manga.ToString());
                if (Calado > 0)
                    _xmlWrite.WriteAttributeString("Calado", Calado.ToString());
                if (LineaNaviera.Trim() != "")
                    _xmlWrite.WriteAttributeString("LineaNaviera", LineaNaviera);

                _xmlWrite.WriteAttributeString("NombreAgenteNaviero", NombreAgenteNaviero);
                _xmlWrite.WriteAttributeString("NumAutorizacionNaviero", NumAutorizacionNaviero);

                //Opcionales
                if (NumViaje.Trim() != "")
                    _xmlWrite.WriteAttributeString("NumViaje", NumViaje);
                if (NumConocEmbarc.Trim() != "")
                    _xmlWrite.WriteAttributeString("NumConocEmbarc", NumConocEmbarc);

                // _nodoAnterior moves to TransporteMaritimo while its element stays open, which is
                // the state Contenedor checks for.
                _nodoAnterior = "CartaPorte20_Mercancias_TransporteMaritimo";
            }
        }


        /// <summary>
        /// Adds a Contenedor inside the open TransporteMaritimo element. It may follow
        /// TransporteMaritimo or another Contenedor, so any number of containers can be added in a
        /// row. The registration and type are required; NumPrecinto is omitted when blank after
        /// Trim.
        /// </summary>
        public void agregarCartaPorte20_Mercancias_TransporteMaritimo_Contenedor(string MatriculaContenedor, string TipoContenedor, string NumPrecinto)
        {
            if (_mensajeError != "")
                return;

            if (MatriculaContenedor == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_TransporteMaritimo_Contenedor: El campo MatriculaContenedor no puede ser vacío.";
            }
            else if (TipoContenedor == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte20_Mercancias_TransporteMaritimo_Contenedor: El campo TipoContenedor no puede ser vacío.";
            }
            else if (_nodoAnterior != "CartaPorte20_Mercancias_TransporteMaritimo" && _nodoAnterior != "CartaPorte20_Mercancias_TransporteMaritimo_Contenedor")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte20_Mercancias_TransporteMaritimo_Contenedor sólo va debajo del nodo CartaPorte20_Mercancias_TransporteMaritimo o de otro CartaPorte20_Mercancias_TransporteMaritimo_Contenedor.";
            }
            else
            {

                _xmlWrite.WriteStartElement("cartaporte20:Contenedor");
                _xmlWrite.WriteAttributeString("MatriculaContenedor", MatriculaContenedor);
                _xmlWrite.WriteAttributeString("TipoContenedor", TipoContenedor);

                if (NumPrecinto.Trim() != "")
                    _xmlWrite.WriteAttributeString("NumPrecinto", NumPrecinto);

                _xmlWrite.WriteEndElement();

                // Recording Contenedor allows another container to follow in the same
                // TransporteMaritimo.
                _nodoAnterior = "CartaPorte20_Mercancias_TransporteMaritimo_Contenedor";
            }
        }
		
        #endregion
        #endregion

    }
}
