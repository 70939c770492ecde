/*
 * Appends the cartaporte30 goods, customs, transport and insurance elements to a shared XML
 * writer, one element per call, as part of a larger partial class. Every method first returns at
 * once if _mensajeError already holds a message, so the first failure stops all later output.
 * Otherwise a method checks its arguments (code 266), then checks _nodoAnterior against the nodes
 * allowed before it (code 512). _nodoAnterior records the last node written and drives nesting:
 * Mercancia is closed by the next Mercancia or by Autotransporte, while Mercancias and
 * Autotransporte are still open when Seguros returns. The expected order is Ubicacion, optional
 * Domicilio, Mercancias, one or more Mercancia each with optional children, Autotransporte,
 * IdentificacionVehicular, then Seguros.
 */
using CrystalDecisions.Shared;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;
using System;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Xsl;

namespace CYVEVIK
{
    public partial class GeneraCFDI
    {
        /// <summary>
        /// Writes a self-closed Domicilio element inside the currently open Ubicacion. Estado, Pais
        /// and CodigoPostal are required and are compared with "" exactly, so a value made only of
        /// spaces passes. The seven other fields are optional and are dropped when empty or only
        /// whitespace. Every string argument must be non-null, because the optional ones are
        /// trimmed and Trim on null throws NullReferenceException.
        /// </summary>
        public void agregarCartaPorte30_Ubicacion_Domicilio(string Calle, string NumeroExterior, string NumeroInterior, string Colonia,
            string Localidad, string Referencia, string Municipio, string Estado, string Pais, string CodigoPostal)
        {
            // A previous error is sticky: nothing is written and the stored code and message are
            // left unchanged, so the caller sees the first failure rather than the last.
            if (_mensajeError != "") return;

            // Parameter checks run before the sequence check and stop at the first failure; with
            // Estado and Pais both empty, only the Estado message is stored.
            if (Estado == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Ubicacion_Domicilio: El campo Estado no puede ser vacío.";
            }
            else if (Pais == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Ubicacion_Domicilio: El campo Pais no puede ser vacío.";
            }
            else if (CodigoPostal == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Ubicacion_Domicilio: El campo CodigoPostal no puede ser vacío.";
            }
            else if (_nodoAnterior != "CartaPorte30_Ubicacion")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte30_Ubicacion_Domicilio sólo va debajo del nodo CartaPorte30_Ubicacion.";
            }
            else
            {
                // Domicilio is opened and closed in this same call, so it never holds children and
                // Ubicacion stays the innermost open element around it.
                _xmlWrite.WriteStartElement("cartaporte30:Domicilio");
                // Trim only decides whether the attribute is written; the value itself goes out
                // untrimmed, so " Centro " keeps its spaces.
                if (Calle.Trim() != "") _xmlWrite.WriteAttributeString("Calle", Calle);
                if (NumeroExterior.Trim() != "") _xmlWrite.WriteAttributeString("NumeroExterior", NumeroExterior);
                if (NumeroInterior.Trim() != "") _xmlWrite.WriteAttributeString("NumeroInterior", NumeroInterior);
                if (Colonia.Trim() != "") _xmlWrite.WriteAttributeString("Colonia", Colonia);
                if (Localidad.Trim() != "") _xmlWrite.WriteAttributeString("Localidad", Localidad);
                if (Referencia.Trim() != "") _xmlWrite.WriteAttributeString("Referencia", Referencia);
                if (Municipio.Trim() != "") _xmlWrite.WriteAttributeString("Municipio", Municipio);
                
                // The required attributes are written after the optional ones, and the checks
                // above guarantee they are non-empty.
                _xmlWrite.WriteAttributeString("Estado", Estado);
                _xmlWrite.WriteAttributeString("Pais", Pais);
                _xmlWrite.WriteAttributeString("CodigoPostal", CodigoPostal);
                _xmlWrite.WriteEndElement();
                // Recording Domicilio lets agregarCartaPorte30_Mercancias accept it as a
                // predecessor. A second Domicilio under the same Ubicacion fails with 512, because
                // the sequence check requires exactly Ubicacion.
                _nodoAnterior = "CartaPorte30_Ubicacion_Domicilio";
            }
        }
        /// <summary>
        /// Closes the location section and opens Mercancias, which stays open so each Mercancia
        /// written afterwards becomes its child. NumTotalMercancias must be at least 1. The two
        /// weights and CargoPorTasacion are written only when positive, so passing 0 omits them.
        /// LogisticaInversaRecoleccionDevolucion is compared with "" without trimming, so, unlike
        /// UnidadPeso, a whitespace value is written.
        /// </summary>
        public void agregarCartaPorte30_Mercancias(double PesoBrutoTotal, string UnidadPeso, double PesoNetoTotal, int NumTotalMercancias,
            double CargoPorTasacion, string LogisticaInversaRecoleccionDevolucion)
        {
            if (_mensajeError != "") return;

            // A count of 0 or a negative count fails with 266 before the sequence is considered.
            if (NumTotalMercancias <= 0)
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias: El campo NumTotalMercancias debe ser mayor a cero.";
            }
            else if (_nodoAnterior != "CartaPorte30_Ubicacion" && _nodoAnterior != "CartaPorte30_Ubicacion_Domicilio")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte30_Mercancias sólo va debajo del nodo CartaPorte30_Ubicacion o CartaPorte30_Ubicacion_Domicilio.";
            }
            else
            {
                // Both end-element calls must run before Mercancias starts; without them
                // Mercancias would be written inside Ubicacion instead of beside Ubicaciones. Each
                // accepted predecessor leaves Ubicacion and its parent open, because Domicilio
                // closes itself.
                if (_nodoAnterior == "CartaPorte30_Ubicacion" || _nodoAnterior == "CartaPorte30_Ubicacion_Domicilio")
                {
                    _xmlWrite.WriteEndElement(); // Cierre del xml:Ubicacion
                    _xmlWrite.WriteEndElement(); // Cierre del xml:Ubicaciones
                }

                // No WriteEndElement follows, so Mercancias stays open for the Mercancia calls and
                // for Autotransporte.
                _xmlWrite.WriteStartElement("cartaporte30:Mercancias");
                // A total weight of 0 or less leaves the attribute out rather than failing the
                // call.
                if (PesoBrutoTotal > 0) _xmlWrite.WriteAttributeString("PesoBrutoTotal", PesoBrutoTotal.ToString());
                if (UnidadPeso.Trim() != "") _xmlWrite.WriteAttributeString("UnidadPeso", UnidadPeso);
                if (PesoNetoTotal > 0) _xmlWrite.WriteAttributeString("PesoNetoTotal", PesoNetoTotal.ToString());
                if (NumTotalMercancias > 0) _xmlWrite.WriteAttributeString("NumTotalMercancias", NumTotalMercancias.ToString());
                if (CargoPorTasacion > 0) _xmlWrite.WriteAttributeString("CargoPorTasacion", CargoPorTasacion.ToString());
                if (LogisticaInversaRecoleccionDevolucion != "") _xmlWrite.WriteAttributeString("LogisticaInversaRecoleccionDevolucion", LogisticaInversaRecoleccionDevolucion.ToString());
                // Among the methods here, only agregarCartaPorte30_Mercancias_Mercancia accepts
                // this value; any other next call fails the sequence check with 512.
                _nodoAnterior = "CartaPorte30_Mercancias";
            }
        }
        /// <summary>
        /// Opens one Mercancia element and leaves it open, so DocumentacionAduanera,
        /// GuiasIdentificacion, CantidadTransporta and DetalleMercancia calls nest inside it.
        /// BienesTransp, Descripcion and ClaveUnidad must be non-empty, and Cantidad and PesoEnKg
        /// must be positive; the rest are optional. It may follow Mercancias, another Mercancia or
        /// any Mercancia child. In every case but the first, it closes the previous Mercancia
        /// before opening the new one.
        /// </summary>
        public void agregarCartaPorte30_Mercancias_Mercancia(string BienesTransp, string ClaveSTCC, string Descripcion,
            double Cantidad, string ClaveUnidad, string Unidad, string Dimensiones, string MaterialPeligroso, string CveMaterialPeligroso,
            string Embalaje, string DescripEmbalaje, double PesoEnKg, double ValorMercancia, string Moneda, string FraccionArancelaria,
            string UUIDComercioExt, 
            string SectorCOFEPRIS, string NombreIngredienteActivo, string NomQuimico, string DenominacionGenericaProd, string DenominacionDistintivaProd,
            string Fabricante, string FechaCaducidad, string LoteMedicamento, string FormaFarmaceutica, string CondicionesEspTransp,
            string RegistroSanitarioFolioAutorizacion, string PermisoImportacion, string FolioImpoVUCEM, string NumCAS,
            string RazonSocialEmpImp, string NumRegSanPlagCOFEPRIS, string DatosFabricante, string DatosFormulador, string DatosMaquilador,
            string UsoAutorizado, string TipoMateria, string DescripcionMateria)
        {
            if (_mensajeError != "") return;
            // The same first-failure order applies: a call with Descripcion empty and PesoEnKg 0
            // stores only the Descripcion message, with code 266.
            if (BienesTransp == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_Mercancia: El campo BienesTransp no puede ser vacío.";
            }
            else if (Descripcion == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_Mercancia: El campo Descripcion no puede ser vacío.";
            }
            else if (Cantidad <= 0)
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_Mercancia: El campo Cantidad debe ser mayor a cero.";
            }
            else if (ClaveUnidad == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_Mercancia: El campo ClaveUnidad no puede ser vacío.";
            }
            else if (PesoEnKg <= 0)
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_Mercancia: El campo PesoEnKg debe ser mayor a cero.";
            }
            else if (_nodoAnterior != "CartaPorte30_Mercancias" && _nodoAnterior != "CartaPorte30_Mercancias_Mercancia" &&
                _nodoAnterior != "CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera" && _nodoAnterior != "CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion" &&
                _nodoAnterior != "CartaPorte30_Mercancias_Mercancia_CantidadTransporta" && _nodoAnterior != "CartaPorte30_Mercancias_Mercancia_DetalleMercancia")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte30_Mercancias_Mercancia sólo va debajo del nodo CartaPorte30_Mercancias, CartaPorte30_Mercancias_Mercancia, " +
                    "CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera, CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion, " +
                    "CartaPorte30_Mercancias_Mercancia_CantidadTransporta o CartaPorte30_Mercancias_Mercancia_DetalleMercancia.";
            }
            else
            {
                // Trace: Mercancias, Mercancia A, CantidadTransporta, Mercancia B. At B the
                // previous node is CantidadTransporta, so A is closed here and B opens as its
                // sibling; CantidadTransporta was already closed by its own call. When the
                // previous node is Mercancias nothing is closed, so the first Mercancia opens
                // inside Mercancias.
                if (_nodoAnterior == "CartaPorte30_Mercancias_Mercancia" || _nodoAnterior == "CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera" || 
                    _nodoAnterior == "CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion" || _nodoAnterior == "CartaPorte30_Mercancias_Mercancia_DetalleMercancia" ||
                    _nodoAnterior == "CartaPorte30_Mercancias_Mercancia_CantidadTransporta") _xmlWrite.WriteEndElement(); // Cierre del xml:Mercancia

                // Attribute order follows the write calls, not the parameter list: the COFEPRIS
                // and related fields come before PesoEnKg, and TipoMateria and DescripcionMateria
                // come last.
                _xmlWrite.WriteStartElement("cartaporte30:Mercancia");
                _xmlWrite.WriteAttributeString("BienesTransp", BienesTransp);
                if (ClaveSTCC.Trim() != "") _xmlWrite.WriteAttributeString("ClaveSTCC", ClaveSTCC);
                
                _xmlWrite.WriteAttributeString("Descripcion", Descripcion);
                // In this branch Cantidad is known to be positive, so it is written
                // unconditionally, as are Descripcion and ClaveUnidad.
                _xmlWrite.WriteAttributeString("Cantidad", Cantidad.ToString());
                _xmlWrite.WriteAttributeString("ClaveUnidad", ClaveUnidad);
                
                if (Unidad.Trim() != "") _xmlWrite.WriteAttributeString("Unidad", Unidad);
                if (Dimensiones.Trim() != "") _xmlWrite.WriteAttributeString("Dimensiones", Dimensiones);
                if (MaterialPeligroso.Trim() != "") _xmlWrite.WriteAttributeString("MaterialPeligroso", MaterialPeligroso);
                if (CveMaterialPeligroso.Trim() != "") _xmlWrite.WriteAttributeString("CveMaterialPeligroso", CveMaterialPeligroso);
                if (Embalaje.Trim() != "") _xmlWrite.WriteAttributeString("Embalaje", Embalaje);
                if (DescripEmbalaje.Trim() != "") _xmlWrite.WriteAttributeString("DescripEmbalaje", DescripEmbalaje);
                if (SectorCOFEPRIS.Trim() != "") _xmlWrite.WriteAttributeString("SectorCOFEPRIS", SectorCOFEPRIS);
                if (NombreIngredienteActivo.Trim() != "") _xmlWrite.WriteAttributeString("NombreIngredienteActivo", NombreIngredienteActivo);
                if (NomQuimico.Trim() != "") _xmlWrite.WriteAttributeString("NomQuimico", NomQuimico);
                if (DenominacionGenericaProd.Trim() != "") _xmlWrite.WriteAttributeString("DenominacionGenericaProd", DenominacionGenericaProd);
                if (DenominacionDistintivaProd.Trim() != "") _xmlWrite.WriteAttributeString("DenominacionDistintivaProd", DenominacionDistintivaProd);
                if (Fabricante.Trim() != "") _xmlWrite.WriteAttributeString("Fabricante", Fabricante);
                if (FechaCaducidad.Trim() != "") _xmlWrite.WriteAttributeString("FechaCaducidad", FechaCaducidad);
                if (LoteMedicamento.Trim() != "") _xmlWrite.WriteAttributeString("LoteMedicamento", LoteMedicamento);
                if (FormaFarmaceutica.Trim() != "") _xmlWrite.WriteAttributeString("FormaFarmaceutica", FormaFarmaceutica);
                if (CondicionesEspTransp.Trim() != "") _xmlWrite.WriteAttributeString("CondicionesEspTransp", CondicionesEspTransp);
                if (RegistroSanitarioFolioAutorizacion.Trim() != "") _xmlWrite.WriteAttributeString("RegistroSanitarioFolioAutorizacion", RegistroSanitarioFolioAutorizacion);
                if (PermisoImportacion.Trim() != "") _xmlWrite.WriteAttributeString("PermisoImportacion", PermisoImportacion);
                if (FolioImpoVUCEM.Trim() != "") _xmlWrite.WriteAttributeString("FolioImpoVUCEM", FolioImpoVUCEM);
                if (NumCAS.Trim() != "") _xmlWrite.WriteAttributeString("NumCAS", NumCAS);
                if (RazonSocialEmpImp.Trim() != "") _xmlWrite.WriteAttributeString("RazonSocialEmpImp", RazonSocialEmpImp);
                if (NumRegSanPlagCOFEPRIS.Trim() != "") _xmlWrite.WriteAttributeString("NumRegSanPlagCOFEPRIS", NumRegSanPlagCOFEPRIS);
                if (DatosFabricante.Trim() != "") _xmlWrite.WriteAttributeString("DatosFabricante", DatosFabricante);
                if (DatosFormulador.Trim() != "") _xmlWrite.WriteAttributeString("DatosFormulador", DatosFormulador);
                if (DatosMaquilador.Trim() != "") _xmlWrite.WriteAttributeString("DatosMaquilador", DatosMaquilador);
                if (UsoAutorizado.Trim() != "") _xmlWrite.WriteAttributeString("UsoAutorizado", UsoAutorizado);
                _xmlWrite.WriteAttributeString("PesoEnKg", PesoEnKg.ToString());
                // ValorMercancia uses >= 0, unlike the weight checks: a value of 0 is written as
                // "0", and only a negative value leaves the attribute out.
                if (ValorMercancia >= 0) _xmlWrite.WriteAttributeString("ValorMercancia", ValorMercancia.ToString());
                if (Moneda.Trim() != "") _xmlWrite.WriteAttributeString("Moneda", Moneda);
                if (FraccionArancelaria.Trim() != "") _xmlWrite.WriteAttributeString("FraccionArancelaria", FraccionArancelaria);
                if (UUIDComercioExt.Trim() != "") _xmlWrite.WriteAttributeString("UUIDComercioExt", UUIDComercioExt);
                if (TipoMateria.Trim() != "") _xmlWrite.WriteAttributeString("TipoMateria", TipoMateria);
                if (DescripcionMateria.Trim() != "") _xmlWrite.WriteAttributeString("DescripcionMateria", DescripcionMateria);
                // Mercancia is left open here; the next Mercancia or Autotransporte call closes
                // it.
                _nodoAnterior = "CartaPorte30_Mercancias_Mercancia";
            }
        }
        /// <summary>
        /// Writes a self-closed DocumentacionAduanera inside the open Mercancia. Only TipoDocumento
        /// is required; NumPedimento, IdentDocAduanero and RFCImpo are written when not blank. It
        /// may directly follow Mercancia or any of its children, including another
        /// DocumentacionAduanera, so several can be added in a row.
        /// </summary>
        public void agregarCartaPorte30_Mercancias_Mercancia_DocumentacionAduanera(string NumPedimento,
            string TipoDocumento, string IdentDocAduanero, string RFCImpo)
        {
            if (_mensajeError != "") return;

            if (TipoDocumento == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera: El campo TipoDocumento no puede ser vacío.";
            }
            else if (_nodoAnterior != "CartaPorte30_Mercancias_Mercancia" && _nodoAnterior != "CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera" &&
                _nodoAnterior != "CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion" && _nodoAnterior != "CartaPorte30_Mercancias_Mercancia_CantidadTransporta" &&
                _nodoAnterior != "CartaPorte30_Mercancias_Mercancia_DetalleMercancia")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera sólo va debajo del nodo CartaPorte30_Mercancias_Mercancia, " +
                    "CartaPorte30_Mercancias_Mercancia_CantidadTransporta, CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion, " +
                    "CartaPorte30_Mercancias_Mercancia_DetalleMercancia o de otro CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera.";
            }
            else
            {
                // Opening and closing in the same call keeps the enclosing Mercancia as the
                // innermost open element, which is the element the later Mercancia and
                // Autotransporte calls close.
                _xmlWrite.WriteStartElement("cartaporte30:DocumentacionAduanera");
                _xmlWrite.WriteAttributeString("TipoDocumento", TipoDocumento);
                if (NumPedimento.Trim() != "") _xmlWrite.WriteAttributeString("NumPedimento", NumPedimento);
                if (IdentDocAduanero.Trim() != "") _xmlWrite.WriteAttributeString("IdentDocAduanero", IdentDocAduanero);
                if (RFCImpo.Trim() != "") _xmlWrite.WriteAttributeString("RFCImpo", RFCImpo);
                _xmlWrite.WriteEndElement();
                _nodoAnterior = "CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera";
            }
        }
        /// <summary>
        /// Writes a self-closed GuiasIdentificacion inside the open Mercancia. All three values are
        /// required and the weight must be strictly positive, so an empty string or a weight of 0
        /// fails with 266. It can follow Mercancia or any of its children, itself included.
        /// </summary>
        public void agregarCartaPorte30_Mercancias_Mercancia_GuiasIdentificacion(
            string NumeroGuiaIdentificacion, string DescripGuiaIdentificacion, double PesoGuiaIdentificacion)
        {
            if (_mensajeError != "") return;

            if (NumeroGuiaIdentificacion == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion: El campo NumeroGuiaIdentificacion no puede ser vacío.";
            }
            else if (DescripGuiaIdentificacion == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion: El campo DescripGuiaIdentificacion no puede ser vacío.";
            }
            else if (PesoGuiaIdentificacion <= 0)
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion: El campo PesoGuiaIdentificacion debe ser mayor a cero.";
            }
            else if (_nodoAnterior != "CartaPorte30_Mercancias_Mercancia" && _nodoAnterior != "CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera" &&
                _nodoAnterior != "CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion" && _nodoAnterior != "CartaPorte30_Mercancias_Mercancia_CantidadTransporta" &&
                _nodoAnterior != "CartaPorte30_Mercancias_Mercancia_DetalleMercancia")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion sólo va debajo del nodo CartaPorte30_Mercancias_Mercancia, " +
                    "CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera, CartaPorte30_Mercancias_Mercancia_CantidadTransporta, " +
                    "CartaPorte30_Mercancias_Mercancia_DetalleMercancia o de otro CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion.";
            }
            else
            {
                _xmlWrite.WriteStartElement("cartaporte30:GuiasIdentificacion");
                _xmlWrite.WriteAttributeString("NumeroGuiaIdentificacion", NumeroGuiaIdentificacion);
                _xmlWrite.WriteAttributeString("DescripGuiaIdentificacion", DescripGuiaIdentificacion);
                // The weight is written with double.ToString() and no fixed decimals, so 12.0 is
                // written as 12.
                _xmlWrite.WriteAttributeString("PesoGuiaIdentificacion", PesoGuiaIdentificacion.ToString());
                _xmlWrite.WriteEndElement();
                _nodoAnterior = "CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion";
            }
        }
        /// <summary>
        /// Writes a self-closed CantidadTransporta inside the open Mercancia. Cantidad must be
        /// positive, and IDOrigen and IDDestino must be non-empty; CvesTransporte is optional. The
        /// IDs are written as given, without being compared against any Ubicacion written earlier.
        /// </summary>
        public void agregarCartaPorte30_Mercancias_Mercancia_CantidadTransporta(double Cantidad,
            string IDOrigen, string IDDestino, string CvesTransporte)
        {
            if (_mensajeError != "") return;

            if (Cantidad <= 0)
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_Mercancia_CantidadTransporta: El campo Cantidad debe ser mayor a cero.";
            }
            else if (IDOrigen == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_Mercancia_CantidadTransporta: El campo IDOrigen no puede ser vacío.";
            }
            else if (IDDestino == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_Mercancia_CantidadTransporta: El campo IDDestino no puede ser vacío.";
            }
            else if (_nodoAnterior != "CartaPorte30_Mercancias_Mercancia" && _nodoAnterior != "CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera" &&
                _nodoAnterior != "CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion" && _nodoAnterior != "CartaPorte30_Mercancias_Mercancia_CantidadTransporta" &&
                _nodoAnterior != "CartaPorte30_Mercancias_Mercancia_DetalleMercancia")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte_Mercancias_Mercancia_CantidadTransporta sólo va debajo del nodo CartaPorte30_Mercancias_Mercancia, " +
                    "CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera, CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion, " +
                    "CartaPorte30_Mercancias_Mercancia_DetalleMercancia o de otro CartaPorte30_Mercancias_Mercancia_CantidadTransporta.";
            }
            else
            {
                _xmlWrite.WriteStartElement("cartaporte30:CantidadTransporta");
                _xmlWrite.WriteAttributeString("Cantidad", Cantidad.ToString());
                _xmlWrite.WriteAttributeString("IDOrigen", IDOrigen);
                _xmlWrite.WriteAttributeString("IDDestino", IDDestino);
                if (CvesTransporte.Trim() != "") _xmlWrite.WriteAttributeString("CvesTransporte", CvesTransporte);
                _xmlWrite.WriteEndElement();
                _nodoAnterior = "CartaPorte30_Mercancias_Mercancia_CantidadTransporta";
            }
        }
        /// <summary>
        /// Writes a self-closed DetalleMercancia inside the open Mercancia. UnidadPeso is required
        /// and all three weights must be positive, so a tare of 0 is rejected; NumPiezas is
        /// optional. Unlike its siblings it cannot directly follow another DetalleMercancia, but it
        /// is accepted again once a different child sits between them.
        /// </summary>
        public void agregarCartaPorte30_Mercancias_Mercancia_DetalleMercancia(string UnidadPeso,
            double PesoBruto, double PesoNeto, double PesoTara, int NumPiezas)
        {
            if (_mensajeError != "") return;

            // Checks run in the order UnidadPeso, PesoBruto, PesoNeto, PesoTara. No check relates
            // the weights to each other, so PesoBruto need not equal PesoNeto plus PesoTara.
            if (UnidadPeso == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_Mercancia_DetalleMercancia: El campo UnidadPeso no puede ser vacío.";
            }
            else if (PesoBruto <= 0)
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_Mercancia_DetalleMercancia: El campo PesoBruto debe ser mayor a cero.";
            }
            else if (PesoNeto <= 0)
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_Mercancia_DetalleMercancia: El campo PesoNeto debe ser mayor a cero.";
            }
            else if (PesoTara <= 0)
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_Mercancia_DetalleMercancia: El campo PesoTara debe ser mayor a cero.";
            }
            else if (_nodoAnterior != "CartaPorte30_Mercancias_Mercancia" && _nodoAnterior != "CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera" &&
                _nodoAnterior != "CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion" && _nodoAnterior != "CartaPorte30_Mercancias_Mercancia_CantidadTransporta")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte30_Mercancias_Mercancia_DetalleMercancia sólo va debajo del nodo CartaPorte30_Mercancias_Mercancia, " +
                    "CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera, CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion o " +
                    "CartaPorte30_Mercancias_Mercancia_CantidadTransporta.";
            }
            else
            {
                _xmlWrite.WriteStartElement("cartaporte30:DetalleMercancia");
                // The parameter UnidadPeso is written under the attribute name UnidadPesoMerc.
                _xmlWrite.WriteAttributeString("UnidadPesoMerc", UnidadPeso);
                _xmlWrite.WriteAttributeString("PesoBruto", PesoBruto.ToString());
                _xmlWrite.WriteAttributeString("PesoNeto", PesoNeto.ToString());
                _xmlWrite.WriteAttributeString("PesoTara", PesoTara.ToString());
                // NumPiezas of 0 or less omits the attribute; 3 writes NumPiezas="3".
                if (NumPiezas > 0) _xmlWrite.WriteAttributeString("NumPiezas", NumPiezas.ToString());
                _xmlWrite.WriteEndElement();
                _nodoAnterior = "CartaPorte30_Mercancias_Mercancia_DetalleMercancia";
            }
        }
        /// <summary>
        /// Closes the current Mercancia and opens Autotransporte inside the still-open Mercancias.
        /// Both PermSCT and NumPermisoSCT are required. It is accepted only after a Mercancia or
        /// one of its children, so at least one Mercancia must have been written since Mercancias.
        /// </summary>
        public void agregarCartaPorte30_Mercancias_Autotransporte(string PermSCT, string NumPermisoSCT)
        {
            if (_mensajeError != "") return;

            if (PermSCT == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_AutotransporteFederal: El campo PermSCT no puede ser vacío.";
            }
            else if (NumPermisoSCT == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_AutotransporteFederal: El campo NumPermisoSCT no puede ser vacío.";
            }
            else if (_nodoAnterior != "CartaPorte30_Mercancias_Mercancia" && _nodoAnterior != "CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera" &&
                _nodoAnterior != "CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion" && _nodoAnterior != "CartaPorte30_Mercancias_Mercancia_CantidadTransporta" &&
                _nodoAnterior != "CartaPorte30_Mercancias_Mercancia_DetalleMercancia")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte30_Mercancias_Autotransporte sólo va debajo del nodo CartaPorte30_Mercancias_Mercancia, " +
                    "CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera, CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion, " +
                    "CartaPorte30_Mercancias_Mercancia_CantidadTransporta o CartaPorte30_Mercancias_Mercancia_DetalleMercancia.";
            }
            else
            {
                // The close must run before Autotransporte opens; without it Autotransporte would
                // become a child of the last Mercancia. Every accepted predecessor leaves exactly
                // one Mercancia open, because its children close themselves.
                if (_nodoAnterior == "CartaPorte30_Mercancias_Mercancia" || _nodoAnterior == "CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera" ||
                    _nodoAnterior == "CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion" || _nodoAnterior == "CartaPorte30_Mercancias_Mercancia_CantidadTransporta" ||
                    _nodoAnterior == "CartaPorte30_Mercancias_Mercancia_DetalleMercancia")
                {
                    _xmlWrite.WriteEndElement(); // Cierre del xml:Mercancias_Mercancia
                }

                // There is no WriteEndElement here: Autotransporte stays open so
                // IdentificacionVehicular and Seguros are written inside it.
                _xmlWrite.WriteStartElement("cartaporte30:Autotransporte");
                _xmlWrite.WriteAttributeString("PermSCT", PermSCT);
                _xmlWrite.WriteAttributeString("NumPermisoSCT", NumPermisoSCT);
                _nodoAnterior = "CartaPorte30_Mercancias_Autotransporte";
            }
        }
        /// <summary>
        /// Writes a self-closed IdentificacionVehicular inside the open Autotransporte. All four
        /// values are required; AnioModeloVM only has to be above 0, so any positive int passes. It
        /// must come immediately after Autotransporte, so a second IdentificacionVehicular fails
        /// with 512.
        /// </summary>
        public void agregarCartaPorte30_Mercancias_Autotransporte_IdentificacionVehicular(
            string ConfigVehicular, string PlacaVM, int AnioModeloVM, double PesoBrutoVehicular)
        {
            if (_mensajeError != "") return;

            if (ConfigVehicular == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_AutotransporteFederal_IdentificacionVehicular: El campo ConfigVehicular no puede ser vacío.";
            }
            else if (PlacaVM == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_AutotransporteFederal_IdentificacionVehicular: El campo PlacaVM no puede ser vacío.";
            }
            else if (AnioModeloVM <= 0)
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_AutotransporteFederal_IdentificacionVehicular: El campo AnioModeloVM debe ser mayor a cero.";
            }
            else if (PesoBrutoVehicular <= 0)
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_AutotransporteFederal_IdentificacionVehicular: El campo PesoBrutoVehicular debe ser mayor a cero.";
            }
            else if (_nodoAnterior != "CartaPorte30_Mercancias_Autotransporte")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte30_Mercancias_Autotransporte_IdentificacionVehicular sólo va debajo del nodo CartaPorte30_Mercancias_Autotransporte.";
            }
            else
            {
                _xmlWrite.WriteStartElement("cartaporte30:IdentificacionVehicular");
                _xmlWrite.WriteAttributeString("ConfigVehicular", ConfigVehicular);
                // PesoBrutoVehicular is written before PlacaVM and AnioModeloVM, in a different
                // order from the parameters.
                _xmlWrite.WriteAttributeString("PesoBrutoVehicular", PesoBrutoVehicular.ToString());
                _xmlWrite.WriteAttributeString("PlacaVM", PlacaVM);
                _xmlWrite.WriteAttributeString("AnioModeloVM", AnioModeloVM.ToString());
                _xmlWrite.WriteEndElement();
                _nodoAnterior = "CartaPorte30_Mercancias_Autotransporte_IdentificacionVehicular";
            }
        }
        /// <summary>
        /// Writes a self-closed Seguros inside the open Autotransporte, and only directly after
        /// IdentificacionVehicular, so calling it twice fails the second time with 512.
        /// AseguraRespCivil and PolizaRespCivil are required. The environment and cargo insurer and
        /// policy values are optional and each is checked on its own, so an insurer can be written
        /// without its policy.
        /// </summary>
        public void agregarCartaPorte30_Mercancias_Autotransporte_Seguros(string AseguraRespCivil, string PolizaRespCivil,
            string AseguraMedAmbiente, string PolizaMedAmbiente, string AseguraCarga, string PolizaCarga, double PrimaSeguro)
        {
            if (_mensajeError != "") return;

            if (AseguraRespCivil == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_Autotransporte_Seguros: El campo AseguraRespCivil no puede ser vacío.";
            }
            else if (PolizaRespCivil == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo CartaPorte30_Mercancias_Autotransporte_Seguros: El campo PolizaRespCivil no puede ser vacío.";
            }
            else if (_nodoAnterior != "CartaPorte30_Mercancias_Autotransporte_IdentificacionVehicular")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo CartaPorte30_Mercancias_Autotransporte_Seguros sólo va debajo del nodo CartaPorte30_Mercancias_Autotransporte_IdentificacionVehicular.";
            }
            else
            {
                _xmlWrite.WriteStartElement("cartaporte30:Seguros");
                _xmlWrite.WriteAttributeString("AseguraRespCivil", AseguraRespCivil);
                _xmlWrite.WriteAttributeString("PolizaRespCivil", PolizaRespCivil);
                if (AseguraMedAmbiente.Trim() != "") _xmlWrite.WriteAttributeString("AseguraMedAmbiente", AseguraMedAmbiente);
                if (PolizaMedAmbiente.Trim() != "") _xmlWrite.WriteAttributeString("PolizaMedAmbiente", PolizaMedAmbiente);
                if (AseguraCarga.Trim() != "") _xmlWrite.WriteAttributeString("AseguraCarga", AseguraCarga);
                if (PolizaCarga.Trim() != "") _xmlWrite.WriteAttributeString("PolizaCarga", PolizaCarga);
                // PrimaSeguro follows the same rule as ValorMercancia: 0 is written, and a
                // negative value is the way to leave it out.
                if (PrimaSeguro >= 0) _xmlWrite.WriteAttributeString("PrimaSeguro", PrimaSeguro.ToString());
                _xmlWrite.WriteEndElement();
                // After Seguros, Autotransporte and Mercancias are both still open, and no method
                // in this group accepts Seguros as its predecessor.
                _nodoAnterior = "CartaPorte30_Mercancias_Autotransporte_Seguros";
            }
        }
    }
}
