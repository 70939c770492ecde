/*
 * Streams the cartaporte31 Ubicaciones and Mercancias sections into the shared XML writer
 * _xmlWrite, one element per call. Each method first does nothing if _mensajeError already holds a
 * message. It then validates its arguments (code 266) and checks that _nodoAnterior names an
 * allowed predecessor (code 512). Only then does it close any elements the previous call left
 * open, write its own element and record its own name in _nodoAnterior. The expected order is:
 * Ubicacion calls, each optionally followed by one Domicilio; then Mercancias; then Mercancia
 * calls, each followed by any of its child nodes; then Autotransporte. Ubicacion, Mercancias,
 * Mercancia and Autotransporte leave their elements open for later calls to close, while Domicilio
 * and the four Mercancia child nodes close their own elements.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Data.SqlClient;
using System.Xml.Xsl;
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using System.Security.Cryptography.Xml;
using System.Xml.Schema;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using Gma.QrCodeNet.Encoding.Windows.Render;
using Gma.QrCodeNet.Encoding;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using System.Drawing.Printing;
using System.Web.Services;
using System.Security.Cryptography;
namespace CYVEVIK
{//1
    public partial class GeneraCFDI

    {//2

        /// <summary>
        /// Writes one Ubicacion element and leaves it open, so a following Domicilio call nests
        /// inside it; the next Ubicacion or the Mercancias call closes it. Required strings are
        /// compared exactly with "", so a value made only of spaces passes and is written as given.
        /// Optional strings are trimmed only for the emptiness test and are written untrimmed when
        /// they have content. Every optional string is dereferenced by Trim, so passing null for
        /// any of them throws NullReferenceException instead of setting an error code.
        /// </summary>
        public void agregarCartaPorte31_Ubicacion(String TipoUbicacion, String IDUbicacion, String RFCRemitenteDestinatario, String NombreRemitenteDestinatario,
                                                  String NumRegIdTrib, String ResidenciaFiscal, String NumEstacion, String NombreEstacion, String NavegacionTrafico,
                                                  String FechaHoraSalidaLlegada, String TipoEstacion, Double DistanciaRecorrida)
        {//9


            // Once any builder method has stored a message, this call and every later one do
            // nothing. The first failure is therefore the one reported, and the writer keeps
            // whatever elements were open at that moment.
            if (this._mensajeError != "")
                return;

            if (TipoUbicacion == "")
            {//10
                // Code 266 marks a bad argument. Argument checks run before the sequence check, so
                // a call that is both out of order and missing a field reports 266. In either case
                // nothing is written and _nodoAnterior keeps its old value.
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Ubicacion: El campo TipoUbicacion no puede ser vacío.";
                return;
            }//10

            if (RFCRemitenteDestinatario == "")
            {//11
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Ubicacion: El campo RFCRemitenteDestinatario no puede ser vacío.";
                return;
            }//11

            if (FechaHoraSalidaLlegada == "")
            {//11
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Ubicacion: El campo FechaHoraSalidaLlegada no puede ser vacío.";
                return;
            }//11


            // Allowed predecessors are the CartaPorte31 node for the first location, or a previous
            // location with or without its address. Code 512 marks a call made in the wrong order.
            if (this._nodoAnterior != "CartaPorte31" && this._nodoAnterior != "CartaPorte31_Ubicacion" && this._nodoAnterior != "CartaPorte31_Ubicacion_Domicilio")
            {//12 
                this._codigoError = 512;
                this._mensajeError = "Error de secuencia: El nodo CartaPorte31_Ubicacion sólo va debajo del nodo CartaPorte31, CartaPorte31_Ubicacion_Domicilio o de otro CartaPorte31_Ubicacion.";
                return;
            }//12

            // Only the first location opens the Ubicaciones wrapper; later locations reuse it. For
            // three locations, the wrapper is opened once and holds three Ubicacion children.
            if (this._nodoAnterior == "CartaPorte31")
                this._xmlWrite.WriteStartElement("cartaporte31:Ubicaciones");

            // The element still open here is always the previous Ubicacion, because Domicilio
            // closes its own element before returning. One WriteEndElement therefore ends the
            // previous location, and the new one starts as its sibling.
            if (this._nodoAnterior == "CartaPorte31_Ubicacion" || this._nodoAnterior == "CartaPorte31_Ubicacion_Domicilio")
                this._xmlWrite.WriteEndElement();


            this._xmlWrite.WriteStartElement("cartaporte31:Ubicacion");

            this._xmlWrite.WriteAttributeString("TipoUbicacion", TipoUbicacion);

            // A whitespace-only value such as "  " counts as empty and the attribute is omitted.
            // Any other value is written unchanged, including its leading or trailing spaces.
            if (IDUbicacion.Trim() != "")
                this._xmlWrite.WriteAttributeString("IDUbicacion", IDUbicacion);

            this._xmlWrite.WriteAttributeString("RFCRemitenteDestinatario", RFCRemitenteDestinatario);

            if (NombreRemitenteDestinatario.Trim() != "")
                this._xmlWrite.WriteAttributeString("NombreRemitenteDestinatario", NombreRemitenteDestinatario);

            if (NumRegIdTrib.Trim() != "")
                this._xmlWrite.WriteAttributeString("NumRegIdTrib", NumRegIdTrib);

            if (ResidenciaFiscal.Trim() != "")
                this._xmlWrite.WriteAttributeString("ResidenciaFiscal", ResidenciaFiscal);

            if (NumEstacion.Trim() != "")
                this._xmlWrite.WriteAttributeString("NumEstacion", NumEstacion);

            if (NombreEstacion.Trim() != "")
                this._xmlWrite.WriteAttributeString("NombreEstacion", NombreEstacion);

            if (NavegacionTrafico.Trim() != "")
                this._xmlWrite.WriteAttributeString("NavegacionTrafico", NavegacionTrafico);

            // The date-time string is written exactly as received, with no parsing or format
            // check, so its format is the caller's responsibility.
            this._xmlWrite.WriteAttributeString("FechaHoraSalidaLlegada", FechaHoraSalidaLlegada);

            if (TipoEstacion.Trim() != "")
                this._xmlWrite.WriteAttributeString("TipoEstacion", TipoEstacion);

            // A distance of zero or less omits the attribute without an error. Convert.ToString on
            // a double uses the current thread culture, so 12.5 is written as "12,5" under a
            // culture whose decimal separator is a comma.
            if (DistanciaRecorrida > 0)
                this._xmlWrite.WriteAttributeString("DistanciaRecorrida", Convert.ToString(DistanciaRecorrida));

            // The Ubicacion element stays open; the next call reads this state to decide whether
            // to close it.
            this._nodoAnterior = "CartaPorte31_Ubicacion";

        }//9


        /// <summary>
        /// Writes a self-closed Domicilio element inside the open Ubicacion. It accepts only
        /// CartaPorte31_Ubicacion as predecessor and then records CartaPorte31_Ubicacion_Domicilio.
        /// A second address for the same location is therefore rejected with 512.
        /// </summary>
        public void agregarCartaPorte31_Ubicacion_Domicilio(String Calle, String NumeroExterior, String NumeroInterior, String Colonia,
                                                                String Localidad, String Referencia, String Municipio, String Estado, String Pais,
                                                                String CodigoPostal)
        {//17


            if (this._mensajeError != "")
                return;

            // Estado, Pais and CodigoPostal are required and compared exactly with "", so
            // whitespace-only values pass. The other seven strings are optional and go through
            // Trim, which throws on null.
            if (Estado == "")
            {//18
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Ubicacion_Domicilio: El campo Estado no puede ser vacío.";
                return;
            }//18

            if (Pais == "")
            {//19
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Ubicacion_Domicilio: El campo Pais no puede ser vacío.";
                return;
            }//19

            if (CodigoPostal == "")
            {//21
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Ubicacion_Domicilio: El campo CodigoPostal no puede ser vacío.";
                return;
            }//21

            if (this._nodoAnterior != "CartaPorte31_Ubicacion")
            {//22
                this._codigoError = 512;
                this._mensajeError = "Error de secuencia: El nodo CartaPorte31_Ubicacion_Domicilio sólo va debajo del nodo CartaPorte31_Ubicacion.";
                return;
            }//22

            // Attribute order comes from the sequence of writes below, not from argument order:
            // the optional street data first, then Estado, Pais and CodigoPostal.
            this._xmlWrite.WriteStartElement("cartaporte31:Domicilio");

            if (Calle.Trim() != "")
                this._xmlWrite.WriteAttributeString("Calle", Calle);

            if (NumeroExterior.Trim() != "")
                this._xmlWrite.WriteAttributeString("NumeroExterior", NumeroExterior);

            if (NumeroInterior.Trim() != "")
                this._xmlWrite.WriteAttributeString("NumeroInterior", NumeroInterior);

            if (Colonia.Trim() != "")
                this._xmlWrite.WriteAttributeString("Colonia", Colonia);

            if (Localidad.Trim() != "")
                this._xmlWrite.WriteAttributeString("Localidad", Localidad);


            if (Referencia.Trim() != "")
                this._xmlWrite.WriteAttributeString("Referencia", Referencia);

            if (Municipio.Trim() != "")
                this._xmlWrite.WriteAttributeString("Municipio", Municipio);

            this._xmlWrite.WriteAttributeString("Estado", Estado);

            this._xmlWrite.WriteAttributeString("Pais", Pais);

            this._xmlWrite.WriteAttributeString("CodigoPostal", CodigoPostal);

            // After this close, the open element is again the Ubicacion, which the next Ubicacion
            // or Mercancias call ends.
            this._xmlWrite.WriteEndElement();

            this._nodoAnterior = "CartaPorte31_Ubicacion_Domicilio";
        }//17


        /// <summary>
        /// Closes the location section and opens the Mercancias element, leaving it open for
        /// Mercancia children and for Autotransporte. Because it can only follow a location, at
        /// least one Ubicacion must have been written first.
        /// </summary>
        public void agregarCartaPorte31_Mercancias(Double PesoBrutoTotal, String UnidadPeso, Double PesoNetoTotal, Int32 NumTotalMercancias, Double CargoPorTasacion,
                                                    String LogisticaInversaRecoleccionDevolucion)
        {//24


            if (this._mensajeError != "")
                return;

            // NumTotalMercancias must be positive. It is not compared with the number of Mercancia
            // elements written later.
            if (NumTotalMercancias <= 0)
            {//25
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias: El campo NumTotalMercancias debe ser mayor a cero.";
                return;
            }//25

            if (this._nodoAnterior != "CartaPorte31_Ubicacion" && this._nodoAnterior != "CartaPorte31_Ubicacion_Domicilio")
            {//35 
                this._codigoError = 512;
                this._mensajeError = "Error de secuencia: El nodo CartaPorte31_Mercancias sólo va debajo del nodo CartaPorte31_Ubicacion o CartaPorte31_Ubicacion_Domicilio.";
                return;
            }//35

            // Given the sequence check above, this branch runs on every call that gets this far.
            // Two ends are needed: the first closes the last Ubicacion (its Domicilio is already
            // closed), and the second closes the Ubicaciones wrapper. Mercancias thus becomes a
            // sibling of Ubicaciones.
            if (this._nodoAnterior == "CartaPorte31_Ubicacion" || this._nodoAnterior == "CartaPorte31_Ubicacion_Domicilio")
            {//26

                this._xmlWrite.WriteEndElement();

                this._xmlWrite.WriteEndElement();
            }//26

            this._xmlWrite.WriteStartElement("cartaporte31:Mercancias");

            // The two weights and the charge are each omitted when zero or negative. For example,
            // PesoNetoTotal 0 leaves its attribute out, while PesoBrutoTotal 1500 writes "1500".
            if (PesoBrutoTotal > 0)
                this._xmlWrite.WriteAttributeString("PesoBrutoTotal", Convert.ToString(PesoBrutoTotal));

            if (UnidadPeso.Trim() != "")
                this._xmlWrite.WriteAttributeString("UnidadPeso", UnidadPeso);

            if (PesoNetoTotal > 0)
                this._xmlWrite.WriteAttributeString("PesoNetoTotal", Convert.ToString(PesoNetoTotal));

            // This test always holds here, because the earlier check already returned for values
            // of zero or less.
            if (NumTotalMercancias > 0)
                this._xmlWrite.WriteAttributeString("NumTotalMercancias", Convert.ToString(NumTotalMercancias));

            if (CargoPorTasacion > 0)
                this._xmlWrite.WriteAttributeString("CargoPorTasacion", Convert.ToString(CargoPorTasacion));

            // Unlike the other optional strings, this one is not trimmed, so a value made only of
            // spaces is written as an attribute.
            if (LogisticaInversaRecoleccionDevolucion != "")
                this._xmlWrite.WriteAttributeString("LogisticaInversaRecoleccionDevolucion", LogisticaInversaRecoleccionDevolucion);

            // Mercancias stays open. The first Mercancia call sees this state and opens its
            // element directly inside it without closing anything.
            this._nodoAnterior = "CartaPorte31_Mercancias";

        }//24


        /// <summary>
        /// Writes one Mercancia element and leaves it open, so the DetalleMercancia,
        /// CantidadTransporta, DocumentacionAduanera and GuiasIdentificacion calls can add children
        /// to it. The required checks cover BienesTransp, Descripcion, Cantidad, ClaveUnidad and
        /// PesoEnKg. Every other string is optional and is dereferenced by Trim, so null for any of
        /// them throws.
        /// </summary>
        public void agregarCartaPorte31_Mercancias_Mercancia(String BienesTransp, String ClaveSTCC, String Descripcion, Double Cantidad, String ClaveUnidad,
                                                            String Unidad, String Dimensiones, String MaterialPeligroso, String CveMaterialPeligroso,
                                                            String Embalaje, String DescripEmbalaje, Double PesoEnKg, Double ValorMercancia,
                                                            String Moneda, String FraccionArancelaria, String UUIDComercioExt, String SectorCOFEPRIS,
                                                            String NombreIngredienteActivo, String NomQuimico, String DenominacionGenericaProd,
                                                            String DenominacionDistintivaProd, String Fabricante, String FechaCaducidad, String LoteMedicamento,
                                                            String FormaFarmaceutica, String CondicionesEspTransp, String RegistroSanitarioFolioAutorizacion,
                                                            String PermisoImportacion, String FolioImpoVUCEM, String NumCAS, String RazonSocialEmpImp,
                                                            String NumRegSanPlagCOFEPRIS, String DatosFabricante, String DatosFormulador, String DatosMaquilador,
                                                            String UsoAutorizado, String TipoMateria, String DescripcionMateria)
        {//31


            if (this._mensajeError != "")
                return;

            if (BienesTransp == "")
            {//32
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_Mercancia: El campo BienesTransp no puede ser vacío.";
                return;
            }//32

            if (Descripcion == "")
            {//33
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_Mercancia: El campo Descripcion no puede ser vacío.";
                return;
            }//33

            // Cantidad and, below, PesoEnKg must be strictly positive; 0.0 is rejected with code
            // 266.
            if (Cantidad <= 0)
            {//34
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_Mercancia: El campo Cantidad debe ser mayor a cero.";
                return;
            }//34

            if (ClaveUnidad == "")
            {//39
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_Mercancia: El campo ClaveUnidad no puede ser vacío.";
                return;
            }//39

            if (PesoEnKg <= 0)
            {//40
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_Mercancia: El campo PesoEnKg debe ser mayor a cero.";
                return;
            }//40

            // Allowed predecessors are the Mercancias container for the first good, or the
            // previous good or any of its child nodes for each later one.
            if (this._nodoAnterior != "CartaPorte31_Mercancias" && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia"
                && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera" && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion"
                && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_CantidadTransporta"
                && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_DetalleMercancia")
            {//41
                this._codigoError = 512;
                this._mensajeError = "Error de secuencia: El nodo CartaPorte31_Mercancias_Mercancia sólo va debajo del nodo CartaPorte31_Mercancias, CartaPorte31_Mercancias_Mercancia, CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera, CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion, CartaPorte31_Mercancias_Mercancia_CantidadTransporta o CartaPorte31_Mercancias_Mercancia_DetalleMercancia.";
                return;
            }//41

            // When the state names the previous good or one of its children, the open element is
            // that Mercancia, because all four child methods close their own elements. Ending it
            // makes the new Mercancia its sibling. After Mercancias nothing is closed, so the
            // first good nests inside the container.
            if (this._nodoAnterior == "CartaPorte31_Mercancias_Mercancia" || this._nodoAnterior == "CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera"
                || this._nodoAnterior == "CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion"
                || this._nodoAnterior == "CartaPorte31_Mercancias_Mercancia_DetalleMercancia" || this._nodoAnterior == "CartaPorte31_Mercancias_Mercancia_CantidadTransporta")
                this._xmlWrite.WriteEndElement();

            this._xmlWrite.WriteStartElement("cartaporte31:Mercancia");

            this._xmlWrite.WriteAttributeString("BienesTransp", BienesTransp);

            if (ClaveSTCC.Trim() != "")
                this._xmlWrite.WriteAttributeString("ClaveSTCC", ClaveSTCC);

            // Descripcion was checked non-empty above, so this attribute is written on every call
            // that reaches here.
            if (Descripcion != "")
                this._xmlWrite.WriteAttributeString("Descripcion", Descripcion);

            // Cantidad and ClaveUnidad are written without a test because both were validated
            // above.
            this._xmlWrite.WriteAttributeString("Cantidad", Convert.ToString(Cantidad));

            this._xmlWrite.WriteAttributeString("ClaveUnidad", ClaveUnidad);

            if (Unidad.Trim() != "")
                this._xmlWrite.WriteAttributeString("Unidad", Unidad);

            if (Dimensiones.Trim() != "")
                this._xmlWrite.WriteAttributeString("Dimensiones", Dimensiones);

            if (MaterialPeligroso.Trim() != "")
                this._xmlWrite.WriteAttributeString("MaterialPeligroso", MaterialPeligroso);

            if (CveMaterialPeligroso.Trim() != "")
                this._xmlWrite.WriteAttributeString("CveMaterialPeligroso", CveMaterialPeligroso);

            if (Embalaje.Trim() != "")
                this._xmlWrite.WriteAttributeString("Embalaje", Embalaje);

            if (DescripEmbalaje.Trim() != "")
                this._xmlWrite.WriteAttributeString("DescripEmbalaje", DescripEmbalaje);

            // Attribute order is fixed by the write sequence: material and packaging data, then
            // the health and chemical fields, then PesoEnKg, value, currency and customs fields,
            // and last TipoMateria and DescripcionMateria.
            if (SectorCOFEPRIS.Trim() != "")
                this._xmlWrite.WriteAttributeString("SectorCOFEPRIS", SectorCOFEPRIS);

            if (NombreIngredienteActivo.Trim() != "")
                this._xmlWrite.WriteAttributeString("NombreIngredienteActivo", NombreIngredienteActivo);

            if (NomQuimico.Trim() != "")
                this._xmlWrite.WriteAttributeString("NomQuimico", NomQuimico);

            if (DenominacionGenericaProd.Trim() != "")
                this._xmlWrite.WriteAttributeString("DenominacionGenericaProd", DenominacionGenericaProd);

            if (DenominacionDistintivaProd.Trim() != "")
                this._xmlWrite.WriteAttributeString("DenominacionDistintivaProd", DenominacionDistintivaProd);

            if (Fabricante.Trim() != "")
                this._xmlWrite.WriteAttributeString("Fabricante", Fabricante);

            if (FechaCaducidad.Trim() != "")
                this._xmlWrite.WriteAttributeString("FechaCaducidad", FechaCaducidad);

            if (LoteMedicamento.Trim() != "")
                this._xmlWrite.WriteAttributeString("LoteMedicamento", LoteMedicamento);

            if (FormaFarmaceutica.Trim() != "")
                this._xmlWrite.WriteAttributeString("FormaFarmaceutica", FormaFarmaceutica);

            if (CondicionesEspTransp.Trim() != "")
                this._xmlWrite.WriteAttributeString("CondicionesEspTransp", CondicionesEspTransp);

            if (RegistroSanitarioFolioAutorizacion.Trim() != "")
                this._xmlWrite.WriteAttributeString("RegistroSanitarioFolioAutorizacion", RegistroSanitarioFolioAutorizacion);

            if (PermisoImportacion.Trim() != "")
                this._xmlWrite.WriteAttributeString("PermisoImportacion", PermisoImportacion);

            if (FolioImpoVUCEM.Trim() != "")
                this._xmlWrite.WriteAttributeString("FolioImpoVUCEM", FolioImpoVUCEM);

            if (NumCAS.Trim() != "")
                this._xmlWrite.WriteAttributeString("NumCAS", NumCAS);

            if (RazonSocialEmpImp.Trim() != "")
                this._xmlWrite.WriteAttributeString("RazonSocialEmpImp", RazonSocialEmpImp);

            if (NumRegSanPlagCOFEPRIS.Trim() != "")
                this._xmlWrite.WriteAttributeString("NumRegSanPlagCOFEPRIS", NumRegSanPlagCOFEPRIS);

            if (DatosFabricante.Trim() != "")
                this._xmlWrite.WriteAttributeString("DatosFabricante", DatosFabricante);

            if (DatosFormulador.Trim() != "")
                this._xmlWrite.WriteAttributeString("DatosFormulador", DatosFormulador);

            if (DatosMaquilador.Trim() != "")
                this._xmlWrite.WriteAttributeString("DatosMaquilador", DatosMaquilador);

            if (UsoAutorizado.Trim() != "")
                this._xmlWrite.WriteAttributeString("UsoAutorizado", UsoAutorizado);

            // PesoEnKg is written without a test; the check above guarantees it is greater than
            // zero.
            this._xmlWrite.WriteAttributeString("PesoEnKg", Convert.ToString(PesoEnKg));

            // This test is >= 0, unlike the weight tests, so a value of 0 is written as "0". Only
            // a negative number, such as -1, leaves the attribute out.
            if (ValorMercancia >= 0)
                this._xmlWrite.WriteAttributeString("ValorMercancia", Convert.ToString(ValorMercancia));

            if (Moneda.Trim() != "")
                this._xmlWrite.WriteAttributeString("Moneda", Moneda);

            if (FraccionArancelaria.Trim() != "")
                this._xmlWrite.WriteAttributeString("FraccionArancelaria", FraccionArancelaria);

            if (UUIDComercioExt.Trim() != "")
                this._xmlWrite.WriteAttributeString("UUIDComercioExt", UUIDComercioExt);

            if (TipoMateria.Trim() != "")
                this._xmlWrite.WriteAttributeString("TipoMateria", TipoMateria);

            if (DescripcionMateria.Trim() != "")
                this._xmlWrite.WriteAttributeString("DescripcionMateria", DescripcionMateria);

            // The Mercancia stays open. Its children and the next Mercancia or Autotransporte call
            // rely on this state to know a good is open.
            this._nodoAnterior = "CartaPorte31_Mercancias_Mercancia";
        }//31


        /// <summary>
        /// Writes a self-closed DetalleMercancia inside the open Mercancia, and the UnidadPeso
        /// argument is written under the attribute name UnidadPesoMerc. Its own state name is not
        /// among its allowed predecessors, so two DetalleMercancia calls in a row fail with 512.
        /// One may still follow after another child node.
        /// </summary>
        public void agregarCartaPorte31_Mercancias_Mercancia_DetalleMercancia(String UnidadPeso, Double PesoBruto, Double PesoNeto, Double PesoTara, Int32 NumPiezas)
        {//42


            if (this._mensajeError != "")
                return;

            if (UnidadPeso == "")
            {//43
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_Mercancia_DetalleMercancia: El campo UnidadPeso no puede ser vacío.";
                return;
            }//43

            // PesoBruto, PesoNeto and PesoTara must each be strictly positive. No relation among
            // them is checked: 10, 12 and 2 are accepted as given.
            if (PesoBruto <= 0)
            {//44
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_Mercancia_DetalleMercancia: El campo PesoBruto debe ser mayor a cero.";
                return;
            }//44

            if (PesoNeto <= 0)
            {//45
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_Mercancia_DetalleMercancia: El campo PesoNeto debe ser mayor a cero.";
                return;
            }//45

            if (PesoTara <= 0)
            {//46
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_Mercancia_DetalleMercancia: El campo PesoTara debe ser mayor a cero.";
                return;
            }//46

            // Accepts the open good or one of its other children, but not the Mercancias
            // container, so DetalleMercancia cannot come before the first Mercancia.
            if (this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia" && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera" && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion" && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_CantidadTransporta")
            {//47
                this._codigoError = 512;
                this._mensajeError = "Error de secuencia: El nodo CartaPorte31_Mercancias_Mercancia_DetalleMercancia sólo va debajo del nodo CartaPorte31_Mercancias_Mercancia, CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera, CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion o CartaPorte31_Mercancias_Mercancia_CantidadTransporta.";
                return;
            }//47

            this._xmlWrite.WriteStartElement("cartaporte31:DetalleMercancia");

            this._xmlWrite.WriteAttributeString("UnidadPesoMerc", UnidadPeso);

            this._xmlWrite.WriteAttributeString("PesoBruto", Convert.ToString(PesoBruto));

            this._xmlWrite.WriteAttributeString("PesoNeto", Convert.ToString(PesoNeto));

            this._xmlWrite.WriteAttributeString("PesoTara", Convert.ToString(PesoTara));

            // A piece count of zero or less omits the attribute instead of raising an error.
            if (NumPiezas > 0)
                this._xmlWrite.WriteAttributeString("NumPiezas", Convert.ToString(NumPiezas));


            // Closing here keeps the Mercancia as the open element, which the predecessor logic of
            // the following calls depends on.
            this._xmlWrite.WriteEndElement();

            this._nodoAnterior = "CartaPorte31_Mercancias_Mercancia_DetalleMercancia";
        }//42

        /// <summary>
        /// Writes a self-closed CantidadTransporta inside the open Mercancia and may repeat.
        /// IDOrigen and IDDestino are written as given; they are not compared with the IDUbicacion
        /// values written earlier.
        /// </summary>
        public void agregarCartaPorte31_Mercancias_Mercancia_CantidadTransporta(Double Cantidad, String IDOrigen, String IDDestino, String CvesTransporte)
        {//53

            if (this._mensajeError != "")
                return;

            if (Cantidad <= 0)
            {//54
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_Mercancia_CantidadTransporta: El campo Cantidad debe ser mayor a cero.";
                return;
            }//54

            // IDOrigen and IDDestino reject only an exact empty string; a value of spaces passes
            // and is written.
            if (IDOrigen == "")
            {//56
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_Mercancia_CantidadTransporta: El campo IDOrigen no puede ser vacío.";
                return;
            }//56

            if (IDDestino == "")
            {//57
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_Mercancia_CantidadTransporta: El campo IDDestino no puede ser vacío.";
                return;
            }//57

            if (this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia" && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera"
                && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion"
                && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_CantidadTransporta"
                && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_DetalleMercancia")
            {//58
                this._codigoError = 512;
                this._mensajeError = "Error de secuencia: El nodo CartaPorte_Mercancias_Mercancia_CantidadTransporta sólo va debajo del nodo CartaPorte31_Mercancias_Mercancia, CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera, CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion, CartaPorte31_Mercancias_Mercancia_DetalleMercancia o de otro CartaPorte31_Mercancias_Mercancia_CantidadTransporta.";
                return;
            }//58

            this._xmlWrite.WriteStartElement("cartaporte31:CantidadTransporta");

            this._xmlWrite.WriteAttributeString("Cantidad", Convert.ToString(Cantidad));

            this._xmlWrite.WriteAttributeString("IDOrigen", IDOrigen);

            this._xmlWrite.WriteAttributeString("IDDestino", IDDestino);

            // CvesTransporte is the only optional field here; it is omitted when blank, and a null
            // value makes Trim throw.
            if (CvesTransporte.Trim() != "")
                this._xmlWrite.WriteAttributeString("CvesTransporte", CvesTransporte);

            // Closing its own element leaves the Mercancia open for further children or the next
            // good.
            this._xmlWrite.WriteEndElement();

            this._nodoAnterior = "CartaPorte31_Mercancias_Mercancia_CantidadTransporta";
        }//53


        /// <summary>
        /// Writes a self-closed DocumentacionAduanera inside the open Mercancia and may repeat.
        /// TipoDocumento is the only required field and is written first, even though NumPedimento
        /// is the first argument.
        /// </summary>
        public void agregarCartaPorte31_Mercancias_Mercancia_DocumentacionAduanera(String NumPedimento, String TipoDocumento, String IdentDocAduanero, String RFCImpo)
        {//50

            if (this._mensajeError != "")
                return;

            if (TipoDocumento == "")
            {//51
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera: El campo TipoDocumento no puede ser vacío.";
                return;
            }//51

            if (this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia" && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera" && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion"
                && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_CantidadTransporta" && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_DetalleMercancia")
            {//52
                this._codigoError = 512;
                this._mensajeError = "Error de secuencia: El nodo CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera sólo va debajo del nodo CartaPorte31_Mercancias_Mercancia, CartaPorte31_Mercancias_Mercancia_CantidadTransporta, CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion, CartaPorte31_Mercancias_Mercancia_DetalleMercancia o de otro CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera.";
                return;
            }//52

            this._xmlWrite.WriteStartElement("cartaporte31:DocumentacionAduanera");

            this._xmlWrite.WriteAttributeString("TipoDocumento", TipoDocumento);

            // NumPedimento, IdentDocAduanero and RFCImpo are each omitted when blank or
            // whitespace-only.
            if (NumPedimento.Trim() != "")
                this._xmlWrite.WriteAttributeString("NumPedimento", NumPedimento);

            if (IdentDocAduanero.Trim() != "")
                this._xmlWrite.WriteAttributeString("IdentDocAduanero", IdentDocAduanero);

            if (RFCImpo.Trim() != "")
                this._xmlWrite.WriteAttributeString("RFCImpo", RFCImpo);

            // Closing its own element leaves the Mercancia as the open element for the following
            // calls.
            this._xmlWrite.WriteEndElement();

            this._nodoAnterior = "CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera";
        }//50


        /// <summary>
        /// Writes a self-closed GuiasIdentificacion inside the open Mercancia and may repeat. All
        /// three fields are required and are written without further tests.
        /// </summary>
        public void agregarCartaPorte31_Mercancias_Mercancia_GuiasIdentificacion(String NumeroGuiaIdentificacion, String DescripGuiaIdentificacion, Double PesoGuiaIdentificacion)
        {//48


            if (this._mensajeError != "")
                return;

            if (NumeroGuiaIdentificacion == "")
            {//59
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion: El campo NumeroGuiaIdentificacion no puede ser vacío.";
                return;
            }//59

            if (DescripGuiaIdentificacion == "")
            {//60
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion: El campo DescripGuiaIdentificacion no puede ser vacío.";
                return;
            }//60

            // The guide weight must be strictly positive; 0 is rejected with code 266.
            if (PesoGuiaIdentificacion <= 0)
            {//61
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion: El campo PesoGuiaIdentificacion debe ser mayor a cero.";
                return;
            }//61

            if (this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia" && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera"
                && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion" && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_CantidadTransporta"
                && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_DetalleMercancia")
            {//49
                this._codigoError = 512;
                this._mensajeError = "Error de secuencia: El nodo CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion sólo va debajo del nodo CartaPorte31_Mercancias_Mercancia, CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera, CartaPorte31_Mercancias_Mercancia_CantidadTransporta, CartaPorte31_Mercancias_Mercancia_DetalleMercancia o de otro CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion.";
                return;
            }//49

            this._xmlWrite.WriteStartElement("cartaporte31:GuiasIdentificacion");

            this._xmlWrite.WriteAttributeString("NumeroGuiaIdentificacion", NumeroGuiaIdentificacion);

            this._xmlWrite.WriteAttributeString("DescripGuiaIdentificacion", DescripGuiaIdentificacion);

            this._xmlWrite.WriteAttributeString("PesoGuiaIdentificacion", Convert.ToString(PesoGuiaIdentificacion));

            // Closing its own element leaves the Mercancia open, which the next call's sequence
            // check expects.
            this._xmlWrite.WriteEndElement();

            this._nodoAnterior = "CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion";
        }//48


        /// <summary>
        /// Ends the open Mercancia and opens Autotransporte inside Mercancias, leaving both open.
        /// It must follow at least one Mercancia; calling it right after Mercancias fails with 512.
        /// </summary>
        public void agregarCartaPorte31_Mercancias_Autotransporte(String PermSCT, String NumPermisoSCT)
        {//62

            if (this._mensajeError != "")
                return;

            // The argument error texts name the node
            // CartaPorte31_Mercancias_AutotransporteFederal, while the sequence text names
            // CartaPorte31_Mercancias_Autotransporte. Callers matching on message text see both
            // forms.
            if (PermSCT == "")
            {//66
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_AutotransporteFederal: El campo PermSCT no puede ser vacío.";
                return;
            }//66

            if (NumPermisoSCT == "")
            {//67
                this._codigoError = 266;
                this._mensajeError = "Parámetros incorrectos Nodo CartaPorte31_Mercancias_AutotransporteFederal: El campo NumPermisoSCT no puede ser vacío.";
                return;
            }//67

            if (this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia" && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera" && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion"
                && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_CantidadTransporta" && this._nodoAnterior != "CartaPorte31_Mercancias_Mercancia_DetalleMercancia")
            {//68

                this._codigoError = 512;
                this._mensajeError = "Error de secuencia: El nodo CartaPorte31_Mercancias_Autotransporte sólo va debajo del nodo CartaPorte31_Mercancias_Mercancia, CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera, CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion, CartaPorte31_Mercancias_Mercancia_CantidadTransporta o CartaPorte31_Mercancias_Mercancia_DetalleMercancia.";
                return;
            }//68

            // Given the check above, this branch runs on every call that gets this far. One end
            // closes the Mercancia, whose children are already closed, and Mercancias remains the
            // parent of the new element.
            if (this._nodoAnterior == "CartaPorte31_Mercancias_Mercancia" || this._nodoAnterior == "CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera" || this._nodoAnterior == "CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion"
                || this._nodoAnterior == "CartaPorte31_Mercancias_Mercancia_CantidadTransporta" || this._nodoAnterior == "CartaPorte31_Mercancias_Mercancia_DetalleMercancia")
                this._xmlWrite.WriteEndElement();

            this._xmlWrite.WriteStartElement("cartaporte31:Autotransporte");

            this._xmlWrite.WriteAttributeString("PermSCT", PermSCT);

            this._xmlWrite.WriteAttributeString("NumPermisoSCT", NumPermisoSCT);

            // Autotransporte and Mercancias are both still open after this call; closing them is
            // left to later calls that read this state.
            this._nodoAnterior = "CartaPorte31_Mercancias_Autotransporte";
        }//62
    }//2
}//1
