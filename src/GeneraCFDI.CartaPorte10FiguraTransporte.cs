using System;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Resources;
using CrystalDecisions.CrystalReports.Engine;
using System.Runtime.InteropServices;
using System.Data.SqlClient;

namespace CYVEVIK
{
    /// <summary>
    /// Summary description for GeneraCFDI.
    /// </summary>
    public partial class GeneraCFDI
    {
        /// <summary>
        /// Nodo opcional. Consta de 4 atributos.
        /// Expresa la clave del vehículo ferroviario que conforma el tren, alfanumérica, máximo 8 caracteres, se usará la lista C-15 Tipos de carro.
        /// Expresa la matrícula del vehículo ferroviario que conforma el tren, alfanumérica, máximo 10 caracteres.
        /// Expresa la guía del vehículo ferroviario que conforma el tren, alfanumérica, máximo 20 caracteres.
        /// Expresa las toneladas netas del vehículo ferroviario que conforma el tren, decimal, mínimo 0.001 máximo 9999999999.999.
        /// </summary>
        /// <param name="TipoCarro"></param>
        /// <param name="MatriculaCarro"></param>
        /// <param name="GuiaCarro"></param>
        /// <param name="ToneladasNetasCarro"></param>
        public void agregarCartaPorte_Mercancias_TransporteFerroviario_Carro(string TipoCarro, string MatriculaCarro, string GuiaCarro, double ToneladasNetasCarro)
        {
            // Every builder method starts with this guard. Once any call has set _mensajeError,
            // each later call returns without writing, so the first error recorded is the one the
            // caller sees.
            if (_mensajeError != "") return;

            // The checks run in order and stop at the first failure. Code 266 marks a bad
            // parameter and 512 marks a node added in the wrong place. A null string is not equal
            // to "", so it is not caught by these emptiness checks.
            if (TipoCarro == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_TransporteFerroviario_Carro: El campo TipoCarro no puede ser vacío.";
            }
            else if (MatriculaCarro == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_TransporteFerroviario_Carro: El campo MatriculaCarro no puede ser vacío.";
            }
            else if (GuiaCarro == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_TransporteFerroviario_Carro: El campo GuiaCarro no puede ser vacío.";
            }
            else if (!(ToneladasNetasCarro > 0))
            {
                // The test is written as !(x > 0), so NaN is rejected as well as zero and
                // negatives, because NaN > 0 is false.
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_TransporteFerroviario_Carro: El campo ToneladasNetasCarro debe ser mayor a cero.";
            }
            else if (_nodoAnterior != "CartaPorte_Mercancias_TransporteFerroviario" && _nodoAnterior != "CartaPorte_Mercancias_TransporteFerroviario_DerechosDePaso" && _nodoAnterior != "CartaPorte_Mercancias_TransporteFerroviario_Carro" && _nodoAnterior != "CartaPorte_Mercancias_TransporteFerroviario_Carro_Contenedor")
            {
                // Carro may follow the TransporteFerroviario node, its DerechosDePaso, or a
                // previous Carro or Contenedor.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte_Mercancias_TransporteFerroviario_Carro sólo va debajo del nodo CartaPorte_Mercancias_TransporteFerroviario, CartaPorte_Mercancias_TransporteFerroviario_DerechosDePaso, CartaPorte_Mercancias_TransporteFerroviario_Carro o CartaPorte_Mercancias_TransporteFerroviario_Carro_Contenedor.";
            }
            else
            {
                // A Contenedor writes and closes its own element, so after a Carro or a Contenedor
                // the open element is still the previous Carro. It is closed here so that
                // consecutive carros come out as siblings, not nested inside one another.
                if (_nodoAnterior == "CartaPorte_Mercancias_TransporteFerroviario_Carro" || _nodoAnterior == "CartaPorte_Mercancias_TransporteFerroviario_Carro_Contenedor") _xmlWrite.WriteEndElement();
                _xmlWrite.WriteStartElement("cartaporte:Carro");
                _xmlWrite.WriteAttributeString("TipoCarro", TipoCarro);
                _xmlWrite.WriteAttributeString("MatriculaCarro", MatriculaCarro);
                _xmlWrite.WriteAttributeString("GuiaCarro", GuiaCarro);
                _xmlWrite.WriteAttributeString("ToneladasNetasCarro", ToneladasNetasCarro.ToString());

                // The new Carro is left open so Contenedor nodes can be written inside it. The
                // next Carro, or FiguraTransporte, closes it.
                _nodoAnterior = "CartaPorte_Mercancias_TransporteFerroviario_Carro";
            }
        }

        /// <summary>
        /// Nodo opcional.
        /// Expresa el tipo de contenedor que transporta el vehículo ferroviario que conforma el tren, alfanumérico, máximo 3 caracteres, se usará la lista ContenedorFerroviario.txt.
        /// Expresa el peso del contenedor vacío, decimal, mínimo 0.001 máximo 9999999999.999.
        /// Expresa el peso neto de la mercancía en kilogramos, decimal, mínimo 0.001 máximo 9999999999.999.
        /// </summary>
        /// <param name="TipoContenedor"></param>
        /// <param name="PesoContenedorVacio"></param>
        /// <param name="PesoNetoMercancia"></param>
        public void agregarCartaPorte_Mercancias_TransporteFerroviario_Carro_Contenedor(string TipoContenedor, double PesoContenedorVacio, double PesoNetoMercancia)
        {
            // Same first-error guard as the other builder methods.
            if (_mensajeError != "") return;

            if (TipoContenedor == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_TransporteFerroviario_Carro_Contenedor: El campo TipoContenedor no puede ser vacío.";
            }
            else if (!(PesoContenedorVacio > 0))
            {
                // As with ToneladasNetasCarro, NaN, zero and negative weights are all rejected.
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_TransporteFerroviario_Carro_Contenedor: El campo PesoContenedorVacio debe ser mayor a cero.";
            }
            else if (!(PesoNetoMercancia > 0))
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_Mercancias_TransporteFerroviario_Carro_Contenedor: El campo PesoNetoMercancia debe ser mayor a cero.";
            }
            else if (_nodoAnterior != "CartaPorte_Mercancias_TransporteFerroviario_Carro" && _nodoAnterior != "CartaPorte_Mercancias_TransporteFerroviario_Carro_Contenedor")
            {
                // A Contenedor is only valid while a Carro is open, which means right after a
                // Carro or another Contenedor.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte_Mercancias_TransporteFerroviario_Carro_Contenedor sólo va debajo del nodo CartaPorte_Mercancias_TransporteFerroviario_Carro o CartaPorte_Mercancias_TransporteFerroviario_Carro_Contenedor.";
            }
            else
            {
                // Contenedor has no children and is opened and closed in this call. _nodoAnterior
                // set to Contenedor therefore still means the enclosing Carro is open. Several
                // Contenedor calls in a row add siblings to the same Carro.
                _xmlWrite.WriteStartElement("cartaporte:Contenedor");
                _xmlWrite.WriteAttributeString("TipoContenedor", TipoContenedor);
                _xmlWrite.WriteAttributeString("PesoContenedorVacio", PesoContenedorVacio.ToString());
                _xmlWrite.WriteAttributeString("PesoNetoMercancia", PesoNetoMercancia.ToString());
                _xmlWrite.WriteEndElement();

                _nodoAnterior = "CartaPorte_Mercancias_TransporteFerroviario_Carro_Contenedor";
            }
        }

        /// <summary>
        /// Nodo obligatorio. nos 7 atributos condicionales. Expresa la clave de la figura de transporte, se usará la lista C-14 Figuras de transporte.
        /// </summary>
        /// <param name="CveTransporte"></param>
        public void agregarCartaPorte_FiguraTransporte(string CveTransporte)
        {
            // Same first-error guard as the other builder methods.
            if (_mensajeError != "") return;

            if (CveTransporte == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte_FiguraTransporte: El campo CveTransporte no puede ser vacío.";
            }
            else if (_nodoAnterior != "CartaPorte_Mercancias" && _nodoAnterior != "CartaPorte_Mercancias_TransporteAereo" &&
                _nodoAnterior != "CartaPorte_Mercancias_Mercancia" && _nodoAnterior != "CartaPorte_Mercancias_Mercancia_CantidadTransporta" && _nodoAnterior != "CartaPorte_Mercancias_Mercancia_DetalleMercancia" &&
                _nodoAnterior != "CartaPorte_Mercancias_AutotransporteFederal" && _nodoAnterior != "CartaPorte_Mercancias_AutotransporteFederal_IdentificacionVehicular" && _nodoAnterior != "CartaPorte_Mercancias_AutotransporteFederal_Remolques" &&
                _nodoAnterior != "CartaPorte_Mercancias_TransporteMaritimo" && _nodoAnterior != "CartaPorte_Mercancias_TransporteMaritimo_Contenedor" && _nodoAnterior != "CartaPorte_Mercancias_TransporteFerroviario" &&
                _nodoAnterior != "CartaPorte_Mercancias_TransporteFerroviario_DerechosDePaso" && _nodoAnterior != "CartaPorte_Mercancias_TransporteFerroviario_Carro" && _nodoAnterior != "CartaPorte_Mercancias_TransporteFerroviario_Carro_Contenedor")
            {
                // FiguraTransporte may follow any node that can end the Mercancias section. The
                // error message lists the same names as the condition, so the two must be kept in
                // step.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte_FiguraTransporte sólo va debajo del nodo CartaPorte_Mercancias, CartaPorte_Mercancias_TransporteAereo, CartaPorte_Mercancias_Mercancia, CartaPorte_Mercancias_Mercancia_CantidadTransporta, CartaPorte_Mercancias_Mercancia_DetalleMercancia, ";
                _mensajeError += "CartaPorte_Mercancias_AutotransporteFederal, CartaPorte_Mercancias_AutotransporteFederal_IdentificacionVehicular, CartaPorte_Mercancias_AutotransporteFederal_Remolques, CartaPorte_Mercancias_TransporteMaritimo, CartaPorte_Mercancias_TransporteMaritimo_Contenedor, ";
                _mensajeError += "CartaPorte_Mercancias_TransporteFerroviario, CartaPorte_Mercancias_TransporteFerroviario_DerechosDePaso, CartaPorte_Mercancias_TransporteFerroviario_Carro o CartaPorte_Mercancias_TransporteFerroviario_Carro_Contenedor.";
            }
            else
            {
                // How many elements to close depends on how deep the previous node left the
                // writer. After Mercancias or TransporteAereo it closes one. After the Mercancia,
                // Autotransporte, Maritimo, TransporteFerroviario and DerechosDePaso nodes it
                // closes two. After Carro or Contenedor it closes three. The three sets of names
                // don't overlap, so at most one of the blocks below runs.
                if (_nodoAnterior == "CartaPorte_Mercancias" || _nodoAnterior == "CartaPorte_Mercancias_TransporteAereo")
                {
                    // After Mercancias or TransporteAereo, only one open element needs closing.
                    _xmlWrite.WriteEndElement();
                }
                //Este paso se repite en cada nodo. Asi que se ponen totos juntos.
                if (!(_nodoAnterior != "CartaPorte_Mercancias_Mercancia" && _nodoAnterior != "CartaPorte_Mercancias_Mercancia_CantidadTransporta" && _nodoAnterior != "CartaPorte_Mercancias_Mercancia_DetalleMercancia" &&
                    _nodoAnterior != "CartaPorte_Mercancias_AutotransporteFederal" && _nodoAnterior != "CartaPorte_Mercancias_AutotransporteFederal_IdentificacionVehicular" && _nodoAnterior != "CartaPorte_Mercancias_AutotransporteFederal_Remolques" &&
                    _nodoAnterior != "CartaPorte_Mercancias_TransporteMaritimo" && _nodoAnterior != "CartaPorte_Mercancias_TransporteMaritimo_Contenedor" && _nodoAnterior != "CartaPorte_Mercancias_TransporteFerroviario") || 
                    _nodoAnterior == "CartaPorte_Mercancias_TransporteFerroviario_DerechosDePaso")
                {
                    // The condition above is true when the previous node is Mercancia,
                    // CantidadTransporta, DetalleMercancia, any AutotransporteFederal or
                    // TransporteMaritimo node, TransporteFerroviario or DerechosDePaso. Two open
                    // elements are closed in that case.
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                }
                if(_nodoAnterior == "CartaPorte_Mercancias_TransporteFerroviario_Carro" || _nodoAnterior == "CartaPorte_Mercancias_TransporteFerroviario_Carro_Contenedor")
                {
                    // This closes one more level than the block above. A Carro stays open inside
                    // TransporteFerroviario, and a Contenedor closes itself while leaving its
                    // Carro open. So after either one, the writer is one level deeper than right
                    // after TransporteFerroviario.
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                }

                // FiguraTransporte is left open. Operador, Propietario, Arrendatario and
                // Notificado are written inside it.
                _xmlWrite.WriteStartElement("cartaporte:FiguraTransporte");
                _xmlWrite.WriteAttributeString("CveTransporte", CveTransporte);

                _nodoAnterior = "CartaPorte_FiguraTransporte";
            }
        }

        /// <summary>
        /// Se expresa el otro grupo de operadores al que esté adscrito el operador en caso de que aplique.
        /// </summary>
        public void agregarCartaPorte_FiguraTransporte_OtroGrupoOperadores()
        {
            // Same first-error guard as the other builder methods.
            if (_mensajeError != "") return;

            if (_nodoAnterior != "CartaPorte_FiguraTransporte_Operador")
            {
                // A new operator group can only start right after an Operador, while the
                // Operadores wrapper is still open.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo agregarCartaPorte_FiguraTransporte_OtroGrupoOperadores sólo va debajo del nodo CartaPorte_FiguraTransporte_Operador.";
            }
            else if (_nodoAnterior == "CartaPorte_FiguraTransporte_Operador")
            {
                // Closes the current Operadores group and opens a new one. Operators added next go
                // into this second group, and at least one Operador must follow before
                // Propietario, Arrendatario or Notificado.
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteStartElement("cartaporte:Operadores");

                // This marker value is kept exactly as written here because Operador, Propietario,
                // Arrendatario and Notificado compare against this same string. Changing it means
                // changing every one of those comparisons.
                _nodoAnterior = "agregarCartaPorte_FiguraTransporte_OtroGrupoOperadores";
            }
        }

        /// <summary>
        /// Nodo obligatorio. Este nodo sólo se usa para el método agregarCartaPorte_FiguraTransporte_Operador
        /// Expresa el RFC quien une a dos partes para hacer una declaración, el cliente o el proveedor, secuencia alfanumérica de 12 o 13 posiciones. sin guión ni espacio
        /// Expresa el número de licencia federal, secuencia alfanumérica de 5 a 20 posiciones. sin guión ni espacios em blanco, dividido en dos partes. Puede estar dividido en la primera etapa en dos guiones, uno detrás de la D y el segundo antes de la Vigencia.
        /// Nombre completo del Operador, secuencia alfanumérica de 3 a 254 caracteres, cadena ASCII del 32 al 126, representando caracteres alfa (números), incluye espacios en blanco.
        /// Expresa el número de identificación fiscal del operador, secuencia alfanumérica de 3 a 40 caracteres, cadena ASCII del 32 al 126, representando caracteres alfa (números), incluye espacios en blanco, sólo cuando el residente sea partícipe.
        /// Expresa la residencia fiscal del operador, sólo cuando el residente sea partícipe, se usará la lista C-1 Claves de países.
        /// Opcional. Datos referentes al domicilio del Operador.
        /// Expresa el nombre de la calle donde se ubica el operador, secuencia alfanumérica de 1 a 200 caracteres, cadena ASCII del 32 al 126, representando caracteres digitales (letras), incluye espacios en blanco.
        /// Expresa el número exterior del Operador, secuencia alfanumérica de 1 a 55 caracteres, cadena ASCII del 32 al 126, representando caracteres alfa (números), incluye espacios en blanco.
        /// Expresa el número interior de la Operación, secuencia alfanumérica de 1 a 55 caracteres, cadena ASCII del 32 al 126, representando caracteres alfa (números), incluye espacios en blanco.
        /// Expresa la colonia donde se ubica el operador, se usará la lista C-19 Colonias.
        /// Expresa la localidad donde se ubica el operador, se usará la lista C-20 Localidades.
        /// Expresa alguna referencia para la localización del operador, secuencia alfanumérica de 1 a 200 caracteres, cadena ASCII del 32 al 126, representando caracteres alfa (números), incluye espacios en blanco.
        /// Expresa el municipio o delegación donde se ubica el operador, se usará la lista C-18 Municipios.
        /// Expresa la entidad federativa donde se ubica el operador, se usará la lista C-18 Estados.
        /// Expresa el país donde se ubica el operador, se usará la lista C-1 Claves de países.
        /// Expresa el código postal donde se ubica el operador, se usará la lista C-17 Códigos postales.
        /// </summary>
        /// <param name="RFCOperador"></param>
        /// <param name="NumLicencia"></param>
        /// <param name="NombreOperador"></param>
        /// <param name="NumRegIdTribOperador"></param>
        /// <param name="ResidenciaFiscalOperador"></param>
        /// <param name="Calle"></param>
        /// <param name="NumeroExterior"></param>
        /// <param name="NumeroInterior"></param>
        /// <param name="Colonia"></param>
        /// <param name="Localidad"></param>
        /// <param name="Referencia"></param>
        /// <param name="Municipio"></param>
        /// <param name="Estado"></param>
        /// <param name="Pais"></param>
        /// <param name="CodigoPostal"></param>
        public void agregarCartaPorte_FiguraTransporte_Operador(string RFCOperador, string NumLicencia, string NombreOperador, string NumRegIdTribOperador,
            string ResidenciaFiscalOperador, string Calle, string NumeroExterior, string NumeroInterior, string Colonia, string Localidad, string Referencia,
            string Municipio, string Estado, string Pais, string CodigoPostal)
        {
            // The identity strings are always trimmed, so passing null for any of them throws
            // NullReferenceException. The address strings are trimmed only when Calle is
            // non-empty.
            if (_mensajeError != "") return;

            // The address is checked only when Calle is given. An empty Calle means no Domicilio
            // is written and every other address field is ignored. A Calle of only spaces is not
            // "" and still produces a Domicilio.
            if (Calle != "")
            {
                if (Calle == "")
                {
                    _codigoError = 266;
                    _mensajeError = "Parámetros incorrectos Nodo CartaPorte_FiguraTransporte_Operador: El campo Calle no puede ser vacío.";
                    return;
                }
                // Estado, Pais and CodigoPostal are written below without a blank check, so they
                // are required here once an address is given. Each failure returns at once with
                // code 266.
                if (Estado == "")
                {
                    _codigoError = 266;
                    _mensajeError = "Parámetros incorrectos Nodo CartaPorte_FiguraTransporte_Operador: El campo Estado no puede ser vacío.";
                    return;
                }
                if (Pais == "")
                {
                    _codigoError = 266;
                    _mensajeError = "Parámetros incorrectos Nodo CartaPorte_FiguraTransporte_Operador: El campo Pais no puede ser vacío.";
                    return;
                }
                if (CodigoPostal == "")
                {
                    _codigoError = 266;
                    _mensajeError = "Parámetros incorrectos Nodo CartaPorte_FiguraTransporte_Operador: El campo CodigoPostal no puede ser vacío.";
                    return;
                }
            }

            // Operador is valid directly under FiguraTransporte, after another Operador, or right
            // after a new group is opened.
            if (_nodoAnterior != "CartaPorte_FiguraTransporte" && _nodoAnterior != "CartaPorte_FiguraTransporte_Operador" && _nodoAnterior != "agregarCartaPorte_FiguraTransporte_OtroGrupoOperadores")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte_FiguraTransporte_Operador sólo va debajo del nodo CartaPorte_FiguraTransporte, CartaPorte_FiguraTransporte_Operador o agregarCartaPorte_FiguraTransporte_OtroGrupoOperadores.";
            }
            else
            {
                // The Operadores wrapper is opened only for the first operator right after
                // FiguraTransporte. Later Operador calls, and the first one after
                // OtroGrupoOperadores, write into the wrapper that is already open.
                if (_nodoAnterior == "CartaPorte_FiguraTransporte")
                    _xmlWrite.WriteStartElement("cartaporte:Operadores");
                _xmlWrite.WriteStartElement("cartaporte:Operador");
                // Optional attributes are left out when empty or whitespace only. When present,
                // the untrimmed value is written, so any surrounding spaces reach the XML.
                if(RFCOperador.Trim() != "")
                    _xmlWrite.WriteAttributeString("RFCOperador", RFCOperador);
                if (NumLicencia.Trim() != "")
                    _xmlWrite.WriteAttributeString("NumLicencia", NumLicencia);
                if (NombreOperador.Trim() != "")
                    _xmlWrite.WriteAttributeString("NombreOperador", NombreOperador);
                if (NumRegIdTribOperador.Trim() != "")
                    _xmlWrite.WriteAttributeString("NumRegIdTribOperador", NumRegIdTribOperador);
                if (ResidenciaFiscalOperador.Trim() != "")
                    _xmlWrite.WriteAttributeString("ResidenciaFiscalOperador", ResidenciaFiscalOperador);

                // Domicilio is a child of Operador, so it has to be written and closed before
                // Operador closes.
                if (Calle != "")
                {
                    _xmlWrite.WriteStartElement("cartaporte:Domicilio");
                    _xmlWrite.WriteAttributeString("Calle", Calle);
                    if (NumeroExterior.Trim() != "")
                        _xmlWrite.WriteAttributeString("NumeroExterior", NumeroExterior);
                    if (NumeroInterior.Trim() != "")
                        _xmlWrite.WriteAttributeString("NumeroInterior", NumeroInterior);
                    if (Colonia.Trim() != "")
                        _xmlWrite.WriteAttributeString("Colonia", Colonia);
                    if (Localidad.Trim() != "")
                        _xmlWrite.WriteAttributeString("Localidad", Localidad);
                    if (Referencia.Trim() != "")
                        _xmlWrite.WriteAttributeString("Referencia", Referencia);
                    if (Municipio.Trim() != "")
                        _xmlWrite.WriteAttributeString("Municipio", Municipio);
                    // These three were checked above and are always written when there is an
                    // address.
                    _xmlWrite.WriteAttributeString("Estado", Estado);
                    _xmlWrite.WriteAttributeString("Pais", Pais);
                    _xmlWrite.WriteAttributeString("CodigoPostal", CodigoPostal);
                    _xmlWrite.WriteEndElement();
                }
                // This closes Operador but leaves Operadores open. Another Operador can then join
                // the same group, and a following Propietario, Arrendatario or Notificado closes
                // the wrapper.
                _xmlWrite.WriteEndElement();

                _nodoAnterior = "CartaPorte_FiguraTransporte_Operador";
            }
        }

        /// <summary>
        /// Nodo opcional. 9 atributos. Este nodo sólo se usa para el método agregarCartaPorte_FiguraTransporte
        /// Expresa el RFC quien une a dos partes para hacer una declaración, el cliente o el proveedor, secuencia alfanumérica de 12 o 13 posiciones. sin guión ni espacio
        /// Nombre completo del propietario del auto transporte, secuencia alfanumérica de 3 a 254 caracteres, cadena ASCII del 32 al 126, representando caracteres alfa (números, incluye espacios en blanco.
        /// Expresa el número de identificación fiscal del propietario, secuencia alfanumérica de 3 a 40 caracteres, cadena ASCII del 32 al 126, representando caracteres alfa (números), incluye espacios en blanco, sólo cuando el residente sea partícipe.
        /// Expresa la residencia fiscal del propietario, sólo cuando el residente sea partícipe, se usará la lista C-1 Claves de países.
        /// Opcional. Datos referentes al domicilio del propietario.
        /// Expresa el nombre de la calle donde se ubica el propietario, secuencia alfanumérica de 1 a 200 caracteres, cadena ASCII del 32 al 126, representando caracteres digitales (letras), incluye espacios en blanco.
        /// Expresa el número exterior del propietario, secuencia alfanumérica de 1 a 55 caracteres, cadena ASCII del 32 al 126, representando caracteres alfa (números), incluye espacios en blanco.
        /// Expresa el número interior del propietario, secuencia alfanumérica de 1 a 55 caracteres, cadena ASCII del 32 al 126, representando caracteres alfa (números), incluye espacios en blanco.
        /// Expresa la colonia donde se ubica el propietario, se usará la lista C-19 Colonias.
        /// Expresa la localidad donde se ubica el propietario, se usará la lista C-20 Localidades.
        /// Expresa alguna referencia para la localización del propietario, secuencia alfanumérica de 1 a 200 caracteres, cadena ASCII del 32 al 126, representando caracteres alfa (números), incluye espacios en blanco.
        /// Expresa el municipio o delegación donde se ubica el propietario, se usará la lista C-18 Municipios.
        /// Expresa la entidad federativa donde se ubica el propietario, se usará la lista C-18 Estados.
        /// Expresa el país donde se ubica el propietario, se usará la lista C-1 Claves de países.
        /// Expresa el código postal donde se ubica el propietario, se usará la lista C-17 Códigos postales.
        /// </summary>
        /// <param name="RFCPropietario"></param>
        /// <param name="NombrePropietario"></param>
        /// <param name="NumRegIdTribPropietario"></param>
        /// <param name="ResidenciaFiscalPropietario"></param>
        /// <param name="Calle"></param>
        /// <param name="NumeroExterior"></param>
        /// <param name="NumeroInterior"></param>
        /// <param name="Colonia"></param>
        /// <param name="Localidad"></param>
        /// <param name="Referencia"></param>
        /// <param name="Municipio"></param>
        /// <param name="Estado"></param>
        /// <param name="Pais"></param>
        /// <param name="CodigoPostal"></param>
        public void agregarCartaPorte_FiguraTransporte_Propietario(string RFCPropietario, string NombrePropietario, string NumRegIdTribPropietario,
            string ResidenciaFiscalPropietario, string Calle, string NumeroExterior, string NumeroInterior, string Colonia, string Localidad, string Referencia,
            string Municipio, string Estado, string Pais, string CodigoPostal)
        {
            // Same first-error guard and null rule as agregarCartaPorte_FiguraTransporte_Operador.
            if (_mensajeError != "") return;

            // Same address rule as for Operador. A blank Calle skips Domicilio, and a given Calle
            // requires Estado, Pais and CodigoPostal.
            if (Calle != "")
            {
                if (Calle == "")
                {
                    _codigoError = 266;
                    _mensajeError = "Parámetros incorrectos Nodo CartaPorte_FiguraTransporte_Propietario: El campo Calle no puede ser vacío.";
                    return;
                }
                if (Estado == "")
                {
                    _codigoError = 266;
                    _mensajeError = "Parámetros incorrectos Nodo CartaPorte_FiguraTransporte_Propietario: El campo Estado no puede ser vacío.";
                    return;
                }
                if (Pais == "")
                {
                    _codigoError = 266;
                    _mensajeError = "Parámetros incorrectos Nodo CartaPorte_FiguraTransporte_Propietario: El campo Pais no puede ser vacío.";
                    return;
                }
                if (CodigoPostal == "")
                {
                    _codigoError = 266;
                    _mensajeError = "Parámetros incorrectos Nodo CartaPorte_FiguraTransporte_Propietario: El campo CodigoPostal no puede ser vacío.";
                    return;
                }
            }

            // Allowed after FiguraTransporte, an Operador or another Propietario. It is rejected
            // after Arrendatario or Notificado, which fixes the order as operators, then
            // propietarios, then arrendatarios, then notificados.
            if (_nodoAnterior != "CartaPorte_FiguraTransporte" && _nodoAnterior != "CartaPorte_FiguraTransporte_Operador" && _nodoAnterior != "CartaPorte_FiguraTransporte_Propietario")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte_FiguraTransporte_Propietario sólo va debajo del nodo CartaPorte_FiguraTransporte, CartaPorte_FiguraTransporte_Operador o CartaPorte_FiguraTransporte_Propietario.";

                // This hint covers the case where a new Operadores group was opened and left
                // empty. The previous node is then the marker set by
                // agregarCartaPorte_FiguraTransporte_OtroGrupoOperadores instead of an Operador.
                if (_nodoAnterior == "agregarCartaPorte_FiguraTransporte_OtroGrupoOperadores")
                {
                    _mensajeError += " Antes de este nodo se agregó el nodo agregarCartaPorte_FiguraTransporte_OtroGrupoOperadores y enseguida de éste no se agregó el nodo CartaPorte_FiguraTransporte_Operador.";
                }
            }
            else
            {
                // The Operadores wrapper is still open only when the previous node was an
                // Operador. Propietario closes its own element, so nothing needs closing after
                // another Propietario or directly after FiguraTransporte.
                if (_nodoAnterior == "CartaPorte_FiguraTransporte_Operador")
                {
                    _xmlWrite.WriteEndElement();
                }
                _xmlWrite.WriteStartElement("cartaporte:Propietario");
                // Blank values are left out, and non-blank values are written untrimmed.
                if (RFCPropietario.Trim() != "")
                    _xmlWrite.WriteAttributeString("RFCPropietario", RFCPropietario);
                if (NombrePropietario.Trim() != "")
                    _xmlWrite.WriteAttributeString("NombrePropietario", NombrePropietario);
                if (NumRegIdTribPropietario.Trim() != "")
                    _xmlWrite.WriteAttributeString("NumRegIdTribPropietario", NumRegIdTribPropietario);
                if (ResidenciaFiscalPropietario.Trim() != "")
                    _xmlWrite.WriteAttributeString("ResidenciaFiscalPropietario", ResidenciaFiscalPropietario);

                if (Calle != "")
                {
                    _xmlWrite.WriteStartElement("cartaporte:Domicilio");
                    _xmlWrite.WriteAttributeString("Calle", Calle);
                    if (NumeroExterior.Trim() != "")
                        _xmlWrite.WriteAttributeString("NumeroExterior", NumeroExterior);
                    if (NumeroInterior.Trim() != "")
                        _xmlWrite.WriteAttributeString("NumeroInterior", NumeroInterior);
                    if (Colonia.Trim() != "")
                        _xmlWrite.WriteAttributeString("Colonia", Colonia);
                    if (Localidad.Trim() != "")
                        _xmlWrite.WriteAttributeString("Localidad", Localidad);
                    if (Referencia.Trim() != "")
                        _xmlWrite.WriteAttributeString("Referencia", Referencia);
                    if (Municipio.Trim() != "")
                        _xmlWrite.WriteAttributeString("Municipio", Municipio);
                    _xmlWrite.WriteAttributeString("Estado", Estado);
                    _xmlWrite.WriteAttributeString("Pais", Pais);
                    _xmlWrite.WriteAttributeString("CodigoPostal", CodigoPostal);
                    _xmlWrite.WriteEndElement();
                }
                // Propietario is closed here while FiguraTransporte stays open.
                _xmlWrite.WriteEndElement();

                _nodoAnterior = "CartaPorte_FiguraTransporte_Propietario";
            }
        }

        /// <summary>
        /// Nodo opcional. 9 atributos. Este nodo sólo se usa para el método agregarCartaPorte_FiguraTransporte
        /// Expresa el RFC quien une a dos partes para hacer una declaración, el cliente o el proveedor, secuencia alfanumérica de 12 o 13 posiciones. sin guión ni espacio
        /// Nombre completo del arrendatario del auto transporte, secuencia alfanumérica de 3 a 254 caracteres, cadena ASCII del 32 al 126, representando caracteres alfa (números, incluye espacios en blanco.
        /// Expresa el número de identificación fiscal del arrendatario, secuencia alfanumérica de 3 a 40 caracteres, cadena ASCII del 32 al 126, representando caracteres alfa (números), incluye espacios en blanco, sólo cuando el residente sea partícipe.
        /// Expresa la residencia fiscal del arrendatario, sólo cuando el residente sea partícipe, se usará la lista C-1 Claves de países.
        /// Opcional. Datos referentes al domicilio del arrendatario.
        /// Expresa el nombre de la calle donde se ubica el arrendatario, secuencia alfanumérica de 1 a 200 caracteres, cadena ASCII del 32 al 126, representando caracteres digitales (letras), incluye espacios en blanco.
        /// Expresa el número exterior del arrendatario, secuencia alfanumérica de 1 a 55 caracteres, cadena ASCII del 32 al 126, representando caracteres alfa (números), incluye espacios en blanco.
        /// Expresa el número interior del arrendatario, secuencia alfanumérica de 1 a 55 caracteres, cadena ASCII del 32 al 126, representando caracteres alfa (números), incluye espacios en blanco.
        /// Expresa la colonia donde se ubica el arrendatario, se usará la lista C-19 Colonias.
        /// Expresa la localidad donde se ubica el arrendatario, se usará la lista C-20 Localidades.
        /// Expresa alguna referencia para la localización del arrendatario, secuencia alfanumérica de 1 a 200 caracteres, cadena ASCII del 32 al 126, representando caracteres alfa (números), incluye espacios en blanco.
        /// Expresa el municipio o delegación donde se ubica el arrendatario, se usará la lista C-18 Municipios.
        /// Expresa la entidad federativa donde se ubica el arrendatario, se usará la lista C-18 Estados.
        /// Expresa el país donde se ubica el arrendatario, se usará la lista C-1 Claves de países.
        /// Expresa el código postal donde se ubica el arrendatario, se usará la lista C-17 Códigos postales.
        /// </summary>
        /// <param name="RFCArrendatario"></param>
        /// <param name="NombreArrendatario"></param>
        /// <param name="NumRegIdTribArrendatario"></param>
        /// <param name="ResidenciaFiscalArrendatario"></param>
        /// <param name="Calle"></param>
        /// <param name="NumeroExterior"></param>
        /// <param name="NumeroInterior"></param>
        /// <param name="Colonia"></param>
        /// <param name="Localidad"></param>
        /// <param name="Referencia"></param>
        /// <param name="Municipio"></param>
        /// <param name="Estado"></param>
        /// <param name="Pais"></param>
        /// <param name="CodigoPostal"></param>
        public void agregarCartaPorte_FiguraTransporte_Arrendatario(string RFCArrendatario, string NombreArrendatario, string NumRegIdTribArrendatario,
            string ResidenciaFiscalArrendatario, string Calle, string NumeroExterior, string NumeroInterior, string Colonia, string Localidad, string Referencia,
            string Municipio, string Estado, string Pais, string CodigoPostal)
        {
            // Same first-error guard and null rule as agregarCartaPorte_FiguraTransporte_Operador.
            if (_mensajeError != "") return;

            // Same address rule as for Operador and Propietario.
            if (Calle != "")
            {
                if (Calle == "")
                {
                    _codigoError = 266;
                    _mensajeError = "Parámetros incorrectos Nodo CartaPorte_FiguraTransporte_Arrendatario: El campo Calle no puede ser vacío.";
                    return;
                }
                if (Estado == "")
                {
                    _codigoError = 266;
                    _mensajeError = "Parámetros incorrectos Nodo CartaPorte_FiguraTransporte_Arrendatario: El campo Estado no puede ser vacío.";
                    return;
                }
                if (Pais == "")
                {
                    _codigoError = 266;
                    _mensajeError = "Parámetros incorrectos Nodo CartaPorte_FiguraTransporte_Arrendatario: El campo Pais no puede ser vacío.";
                    return;
                }
                if (CodigoPostal == "")
                {
                    _codigoError = 266;
                    _mensajeError = "Parámetros incorrectos Nodo CartaPorte_FiguraTransporte_Arrendatario: El campo CodigoPostal no puede ser vacío.";
                    return;
                }
            }

            // Allowed after FiguraTransporte, Operador, Propietario or another Arrendatario. It is
            // rejected after Notificado.
            if (_nodoAnterior != "CartaPorte_FiguraTransporte" && _nodoAnterior != "CartaPorte_FiguraTransporte_Operador" && _nodoAnterior != "CartaPorte_FiguraTransporte_Propietario" && _nodoAnterior != "CartaPorte_FiguraTransporte_Arrendatario")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte_FiguraTransporte_Arrendatario sólo va debajo del nodo CartaPorte_FiguraTransporte, CartaPorte_FiguraTransporte_Operador, CartaPorte_FiguraTransporte_Propietario o CartaPorte_FiguraTransporte_Arrendatario.";

                if (_nodoAnterior == "agregarCartaPorte_FiguraTransporte_OtroGrupoOperadores")
                {
                    _mensajeError += " Antes de este nodo se agregó el nodo agregarCartaPorte_FiguraTransporte_OtroGrupoOperadores y enseguida de éste no se agregó el nodo CartaPorte_FiguraTransporte_Operador.";
                }
            }
            else
            {
                // Only an Operador leaves the Operadores wrapper open. Propietario and
                // Arrendatario close their own elements.
                if (_nodoAnterior == "CartaPorte_FiguraTransporte_Operador")
                {
                    _xmlWrite.WriteEndElement();
                }
                _xmlWrite.WriteStartElement("cartaporte:Arrendatario");
                if (RFCArrendatario.Trim() != "")
                    _xmlWrite.WriteAttributeString("RFCArrendatario", RFCArrendatario);
                if (NombreArrendatario.Trim() != "")
                    _xmlWrite.WriteAttributeString("NombreArrendatario", NombreArrendatario);
                if (NumRegIdTribArrendatario.Trim() != "")
                    _xmlWrite.WriteAttributeString("NumRegIdTribArrendatario", NumRegIdTribArrendatario);
                if (ResidenciaFiscalArrendatario.Trim() != "")
                    _xmlWrite.WriteAttributeString("ResidenciaFiscalArrendatario", ResidenciaFiscalArrendatario);

                if (Calle != "")
                {
                    _xmlWrite.WriteStartElement("cartaporte:Domicilio");
                    _xmlWrite.WriteAttributeString("Calle", Calle);
                    if (NumeroExterior.Trim() != "")
                        _xmlWrite.WriteAttributeString("NumeroExterior", NumeroExterior);
                    if (NumeroInterior.Trim() != "")
                        _xmlWrite.WriteAttributeString("NumeroInterior", NumeroInterior);
                    if (Colonia.Trim() != "")
                        _xmlWrite.WriteAttributeString("Colonia", Colonia);
                    if (Localidad.Trim() != "")
                        _xmlWrite.WriteAttributeString("Localidad", Localidad);
                    if (Referencia.Trim() != "")
                        _xmlWrite.WriteAttributeString("Referencia", Referencia);
                    if (Municipio.Trim() != "")
                        _xmlWrite.WriteAttributeString("Municipio", Municipio);
                    _xmlWrite.WriteAttributeString("Estado", Estado);
                    _xmlWrite.WriteAttributeString("Pais", Pais);
                    _xmlWrite.WriteAttributeString("CodigoPostal", CodigoPostal);
                    _xmlWrite.WriteEndElement();
                }
                _xmlWrite.WriteEndElement();

                _nodoAnterior = "CartaPorte_FiguraTransporte_Arrendatario";
            }
        }

        /// <summary>
        /// Nodo opcional. 9 atributos. Este nodo sólo se usa para el método agregarCartaPorte_FiguraTransporte
        /// Expresa el RFC quien une a dos partes para hacer una declaración, el cliente o el proveedor, secuencia alfanumérica de 12 o 13 posiciones. sin guión ni espacio
        /// Nombre completo del notificado, secuencia alfanumérica de 3 a 254 caracteres, cadena ASCII del 32 al 126, representando caracteres alfa (números, incluye espacios en blanco.
        /// Expresa el número de identificación fiscal del notificado, secuencia alfanumérica de 3 a 40 caracteres, cadena ASCII del 32 al 126, representando caracteres alfa (números), incluye espacios en blanco, sólo cuando el residente sea partícipe.
        /// Expresa la residencia fiscal del notificado, sólo cuando el residente sea partícipe, se usará la lista C-1 Claves de países.
        /// Opcional. Datos referentes al domicilio del notificado.
        /// Expresa el nombre de la calle donde se ubica el notificado, secuencia alfanumérica de 1 a 200 caracteres, cadena ASCII del 32 al 126, representando caracteres digitales (letras), incluye espacios en blanco.
        /// Expresa el número exterior del notificado, secuencia alfanumérica de 1 a 55 caracteres, cadena ASCII del 32 al 126, representando caracteres alfa (números), incluye espacios en blanco.
        /// Expresa el número interior del notificado, secuencia alfanumérica de 1 a 55 caracteres, cadena ASCII del 32 al 126, representando caracteres alfa (números), incluye espacios en blanco.
        /// Expresa la colonia donde se ubica el notificado, se usará la lista C-19 Colonias.
        /// Expresa la localidad donde se ubica el notificado, se usará la lista C-20 Localidades.
        /// Expresa alguna referencia para la localización del notificado, secuencia alfanumérica de 1 a 200 caracteres, cadena ASCII del 32 al 126, representando caracteres alfa (números), incluye espacios en blanco.
        /// Expresa el municipio o delegación donde se ubica el notificado, se usará la lista C-18 Municipios.
        /// Expresa la entidad federativa donde se ubica el notificado, se usará la lista C-18 Estados.
        /// Expresa el país donde se ubica el notificado, se usará la lista C-1 Claves de países.
        /// Expresa el código postal donde se ubica el notificado, se usará la lista C-17 Códigos postales.
        /// </summary>
        /// <param name="RFCNotificado"></param>
        /// <param name="NombreNotificado"></param>
        /// <param name="NumRegIdTribNotificado"></param>
        /// <param name="ResidenciaFiscalNotificado"></param>
        /// <param name="Calle"></param>
        /// <param name="NumeroExterior"></param>
        /// <param name="NumeroInterior"></param>
        /// <param name="Colonia"></param>
        /// <param name="Localidad"></param>
        /// <param name="Referencia"></param>
        /// <param name="Municipio"></param>
        /// <param name="Estado"></param>
        /// <param name="Pais"></param>
        /// <param name="CodigoPostal"></param>
        public void agregarCartaPorte_FiguraTransporte_Notificado(string RFCNotificado, string NombreNotificado, string NumRegIdTribNotificado,
            string ResidenciaFiscalNotificado, string Calle, string NumeroExterior, string NumeroInterior, string Colonia, string Localidad, string Referencia,
            string Municipio, string Estado, string Pais, string CodigoPostal)
        {
            // Same first-error guard and null rule as agregarCartaPorte_FiguraTransporte_Operador.
            if (_mensajeError != "") return;

            // Same address rule as for the other figures.
            if (Calle != "")
            {
                if (Calle == "")
                {
                    _codigoError = 266;
                    _mensajeError = "Parámetros incorrectos Nodo CartaPorte_FiguraTransporte_Notificado: El campo Calle no puede ser vacío.";
                    return;
                }
                if (Estado == "")
                {
                    _codigoError = 266;
                    _mensajeError = "Parámetros incorrectos Nodo CartaPorte_FiguraTransporte_Notificado: El campo Estado no puede ser vacío.";
                    return;
                }
                if (Pais == "")
                {
                    _codigoError = 266;
                    _mensajeError = "Parámetros incorrectos Nodo CartaPorte_FiguraTransporte_Notificado: El campo Pais no puede ser vacío.";
                    return;
                }
                if (CodigoPostal == "")
                {
                    _codigoError = 266;
                    _mensajeError = "Parámetros incorrectos Nodo CartaPorte_FiguraTransporte_Notificado: El campo CodigoPostal no puede ser vacío.";
                    return;
                }
            }

            // Notificado may follow any earlier figure or another Notificado, so it is the last
            // group in the sequence.
            if (_nodoAnterior != "CartaPorte_FiguraTransporte" && _nodoAnterior != "CartaPorte_FiguraTransporte_Operador" && _nodoAnterior != "CartaPorte_FiguraTransporte_Propietario" &&
                    _nodoAnterior != "CartaPorte_FiguraTransporte_Arrendatario" && _nodoAnterior != "CartaPorte_FiguraTransporte_Notificado")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte_FiguraTransporte_Notificado sólo va debajo del nodo CartaPorte_FiguraTransporte, CartaPorte_FiguraTransporte_Operador, CartaPorte_FiguraTransporte_Propietario, CartaPorte_FiguraTransporte_Arrendatario o CartaPorte_FiguraTransporte_Notificado.";

                if (_nodoAnterior == "agregarCartaPorte_FiguraTransporte_OtroGrupoOperadores")
                {
                    _mensajeError += " Antes de este nodo se agregó el nodo agregarCartaPorte_FiguraTransporte_OtroGrupoOperadores y enseguida de éste no se agregó el nodo CartaPorte_FiguraTransporte_Operador.";
                }
            }
            else
            {
                // Only an Operador leaves the Operadores wrapper open and needs it closed first.
                if (_nodoAnterior == "CartaPorte_FiguraTransporte_Operador")
                {
                    _xmlWrite.WriteEndElement();
                }
                _xmlWrite.WriteStartElement("cartaporte:Notificado");
                if (RFCNotificado.Trim() != "")
                    _xmlWrite.WriteAttributeString("RFCNotificado", RFCNotificado);
                if (NombreNotificado.Trim() != "")
                    _xmlWrite.WriteAttributeString("NombreNotificado", NombreNotificado);
                if (NumRegIdTribNotificado.Trim() != "")
                    _xmlWrite.WriteAttributeString("NumRegIdTribNotificado", NumRegIdTribNotificado);
                if (ResidenciaFiscalNotificado.Trim() != "")
                    _xmlWrite.WriteAttributeString("ResidenciaFiscalNotificado", ResidenciaFiscalNotificado);

                if (Calle != "")
                {
                    _xmlWrite.WriteStartElement("cartaporte:Domicilio");
                    _xmlWrite.WriteAttributeString("Calle", Calle);
                    if (NumeroExterior.Trim() != "")
                        _xmlWrite.WriteAttributeString("NumeroExterior", NumeroExterior);
                    if (NumeroInterior.Trim() != "")
                        _xmlWrite.WriteAttributeString("NumeroInterior", NumeroInterior);
                    if (Colonia.Trim() != "")
                        _xmlWrite.WriteAttributeString("Colonia", Colonia);
                    if (Localidad.Trim() != "")
                        _xmlWrite.WriteAttributeString("Localidad", Localidad);
                    if (Referencia.Trim() != "")
                        _xmlWrite.WriteAttributeString("Referencia", Referencia);
                    if (Municipio.Trim() != "")
                        _xmlWrite.WriteAttributeString("Municipio", Municipio);
                    _xmlWrite.WriteAttributeString("Estado", Estado);
                    _xmlWrite.WriteAttributeString("Pais", Pais);
                    _xmlWrite.WriteAttributeString("CodigoPostal", CodigoPostal);
                    _xmlWrite.WriteEndElement();
                }
                _xmlWrite.WriteEndElement();

                _nodoAnterior = "CartaPorte_FiguraTransporte_Notificado";
            }
        }

        /// <summary>
        /// Este el nodo de Carta porte 3.1
        ///Nodo requerido para expresar la información del complemento de Carta Porte.
        /// </summary>
        /// <param name="TranspInternac">Atributo requerido. Expresa si se trata de transporte internacional.</param>
        /// <param name="EntradaSalidaMerc">Atributo opcional. Identifica que el transporte de mercancias ingresará o saldrá del país, sólo cuando el campo TranspInternac contenga la opción Sí. Clave proporcionada por el catálogo del SAT que se encuentra en el Artículo 10,11 de la ley del impuesto general de exportación.</param>
        /// <param name="PaisOrigenDestino">Atributo opcional. Identifica el país de origen o destino, sólo cuando el campo TranspInternac contenga la opción Sí. Clave proporcionada por el catálogo del SAT c_Pais.</param>
        /// <param name="ViaEntradaSalida">Atributo opcional. Identifica la vía de entrada o salida por la cuál ingresa o se retira del país el transporte de mercancías, sólo cuando el campo TranspInternac contenga la opción Sí. Clave proporcionada por el catálogo del SAT c_ViaEntradaSalida.</param>
        /// <param name="TotalDistRec">Atributo opcional. Expresa la distancia total a recorrer en Kilómetros por parte de todos los traslados realizados en los distintos medios de transporte configurados. Decimal posición fija a 3 decimales dónde el precio es mayor a 0.000.</param>
        /// <param name="RegistroISTMO">Atributo opcional. Identifica si el transporte es por medio del ferrocarril interoceánico del istmo de Tehuantepec. Sí o No.</param>
        /// <param name="UbicacionPoloOrigen">Atributo opcional. Identifica el lugar de origen donde inicia la transportación con programa de promoción sectorial de Istmo de Tehuantepec. REgistrar la ubicación del polo origen como se indica en la columna POLO_ORIGEN del programa de promoción sectorial Istmo de Tehuantepec vigente.</param>
        /// <param name="UbicacionPoloDestino">Atributo opcional. Registrar la ubicación del polo destino del programa de promoción sectorial Istmo de Tehuantepec vigente.</param>
        /// <param name="regimenesAduaneros">Es obligatorio expresar el régimen aduanero de las mercancias que ampara el documento
        /// Expresa la clave con la que se identifica régimen aduanero de mercancías (importación, exportación, importación o exportación temporal, depósito fiscal, etc.), se debe usar el catálogo del SAT c_RegimenAduanero.</param>
        public void agregarCartaPorte31(string TranspInternac, string EntradaSalidaMerc, string PaisOrigenDestino, string ViaEntradaSalida,
            double TotalDistRec, string RegistroISTMO, string UbicacionPoloOrigen, string UbicacionPoloDestino, string[] regimenesAduaneros)
        {
            // When an earlier error is set, this branch is empty. Nothing is written, and the
            // earlier code and message are kept.
            if (_mensajeError != "")
            {
            }
            else if (TranspInternac == "")
            {
                // TranspInternac is the only attribute checked for emptiness here. Every other
                // string parameter must still be non-null, because each one is trimmed below.
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte31: El campo TranspInternac no puede ser vacío.";
            }
            else
            {
                // The flag is tested three times rather than once with if/else, so each test sees
                // the flag as the call before it left it.
                if (!_agregadoComplemento)
                {
                    CerrarNodosComplemento();
                }
                if (_agregadoComplemento)
                {
                    CerrarNodosComprobante();
                }
                if (!_agregadoComplemento)
                {
                    // cfdi:Complemento is opened only once, guarded by _agregadoComplemento. A
                    // later call writes its CartaPorte into the Complemento that is already open.
                    _xmlWrite.WriteStartElement("cfdi:Complemento");
                    _agregadoComplemento = true;
                }
                _xmlWrite.WriteStartElement("cartaporte31:CartaPorte");
                // The cartaporte31 prefix is declared on this element so that it and the
                // RegimenesAduaneros children below resolve to the CartaPorte31 namespace.
                _xmlWrite.WriteAttributeString("xmlns:cartaporte31", "http://www.sat.gob.mx/CartaPorte31");
                _xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/CartaPorte31 http://www.sat.gob.mx/sitio_internet/cfd/CartaPorte/CartaPorte31.xsd");
                _xmlWrite.WriteAttributeString("Version", "3.1");
                // A GUID string is 36 characters, hex digits in groups separated by hyphens.
                // Substring(3) drops the first three characters and "CCC" takes their place,
                // keeping the length at 36. For example, 1f3a9b2c-... becomes CCCA9B2C-... once
                // ToUpper runs.
                string idCarta = System.Guid.NewGuid().ToString();
                idCarta = "CCC" + idCarta.Substring(3);
                idCarta = idCarta.ToUpper();
                _xmlWrite.WriteAttributeString("IdCCP", idCarta);
                _xmlWrite.WriteAttributeString("TranspInternac", TranspInternac);
                if (EntradaSalidaMerc.Trim() != "")
                {
                    _xmlWrite.WriteAttributeString("EntradaSalidaMerc", EntradaSalidaMerc);
                }
                if (PaisOrigenDestino.Trim() != "")
                {
                    _xmlWrite.WriteAttributeString("PaisOrigenDestino", PaisOrigenDestino);
                }
                if (ViaEntradaSalida.Trim() != "")
                {
                    _xmlWrite.WriteAttributeString("ViaEntradaSalida", ViaEntradaSalida);
                }
                // TotalDistRec is written only when greater than zero. Zero, negative values and
                // NaN all leave the attribute out.
                if (TotalDistRec > 0)
                {
                    _xmlWrite.WriteAttributeString("TotalDistRec", TotalDistRec.ToString());
                }
                if (RegistroISTMO.Trim() != "")
                {
                    _xmlWrite.WriteAttributeString("RegistroISTMO", RegistroISTMO);
                }
                if (UbicacionPoloOrigen.Trim() != "")
                {
                    _xmlWrite.WriteAttributeString("UbicacionPoloOrigen", UbicacionPoloOrigen);
                }
                if (UbicacionPoloDestino.Trim() != "")
                {
                    _xmlWrite.WriteAttributeString("UbicacionPoloDestino", UbicacionPoloDestino);
                }

                // A null or empty array writes no RegimenesAduaneros wrapper. Otherwise every
                // entry, including an empty string, becomes its own RegimenAduaneroCCP element.
                if (regimenesAduaneros != null && regimenesAduaneros.Length > 0)
                {
                    _xmlWrite.WriteStartElement("cartaporte31:RegimenesAduaneros");
                    foreach (string ra in regimenesAduaneros)
                    {
                        _xmlWrite.WriteStartElement("cartaporte31:RegimenAduaneroCCP");
                        _xmlWrite.WriteAttributeString("RegimenAduanero", ra);
                        _xmlWrite.WriteEndElement();
                    }
                    _xmlWrite.WriteEndElement();
                }

                // The CartaPorte element is left open for the nodes that follow.
                _nodoAnterior = "CartaPorte31";
            }
        }
    }
}
