using System;
using System.Text;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.Schema;
using System.Xml.Xsl.Runtime;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Web.Services;
using System.Web.Services.Description;
using System.Security.Cryptography.X509Certificates;
using System.Drawing.Imaging;
using System.Linq;
using CrystalDecisions.Shared;
using XSDTraductor;

namespace CYVEVIK
{
    public partial class GeneraCFDI
    {
        public string ObtenerB64(string nombre_archivo)
        {
            // Both a missing file and a read failure return an empty string, the same as an empty
            // file.
            if (!File.Exists(nombre_archivo)) return "";
            byte[] imageArray;
            try
            {
                imageArray = System.IO.File.ReadAllBytes(nombre_archivo);
            }
            catch
            {
                return "";
            }
            return Convert.ToBase64String(imageArray);
        }

        #region Addenda

        private String QuitarAddenda(String cadena_xml)
        {
            try
            {
                // The greedy pattern runs from the first Addenda opening tag to the last closing
                // tag, and the match also takes in the trailing </cfdi:Comprobante>. That is why
                // the next line appends the closing tag again. With no match, Value is empty and
                // string.Replace throws on an empty search string. The catch then returns the
                // input unchanged, while _Addenda is left empty.
                _Addenda = Regex.Match(cadena_xml, "<(cfdi:)?Addenda>(.|\\s)*</(cfdi:)?Addenda>\\s*</cfdi:Comprobante>", RegexOptions.IgnoreCase).Value;
                String sinAddenda = cadena_xml.Replace(_Addenda, "") + "</cfdi:Comprobante>";
                // Unprefixed Addenda tags are rewritten with the cfdi prefix. _Addenda still ends
                // with </cfdi:Comprobante>, so PegarAddenda restores the closing tag by replacing
                // it with this text.
                _Addenda = _Addenda.Replace("<Addenda>", "<cfdi:Addenda>");
                _Addenda = _Addenda.Replace("</Addenda>", "</cfdi:Addenda>");
                return sinAddenda;
            }
            catch
            {
                return cadena_xml;
            }
        }

        private String PegarAddenda(String b64)
        {
            if (b64 == null) return null;
            // FromBase64String throws on malformed input. The bytes are decoded as UTF-8.
            String xml = Encoding.UTF8.GetString(Convert.FromBase64String(b64));

            if (String.IsNullOrEmpty(_Addenda))
                return xml;
            else
                return xml.Replace("</cfdi:Comprobante>", _Addenda);
        }

        private void AgregarAddenda(String addenda)
        {
            // The text is pasted verbatim in place of the closing root tag by PegarAddenda. It
            // must carry its own </cfdi:Comprobante> at the end.
            _Addenda = addenda;
        }

        #endregion

        #region Información adicional de hoteles

        private void ConfiguraTablaHoteles()
        {
            // Any previous table and its rows are discarded.
            dtbHoteles = new DataTable("Hoteles");
            dtbHoteles.Columns.Add("Folio");
            dtbHoteles.Columns.Add("Huesped");
            dtbHoteles.Columns.Add("Llegada");
            dtbHoteles.Columns.Add("Salida");
            dtbHoteles.Columns.Add("TipoHabitacion");
            dtbHoteles.Columns.Add("Personas");
            dtbHoteles.Columns.Add("Noches");
            dtbHoteles.Columns.Add("NoHabitacion");
        }

        /// <summary>
        /// ConfiguraTablaHoteles must run first. The columns are untyped, so every value is stored
        /// as given, as text.
        /// </summary>
        private void AgregarInfoAdicionalHotel(String Folio, String Huesped, String Llegada, String Salida, String TipoHabitacion, String Personas, String Noches, String NoHabitacion)
        {
            DataRow dtrHotel = dtbHoteles.NewRow();

            dtrHotel["Folio"] = Folio;
            dtrHotel["Huesped"] = Huesped;
            dtrHotel["Llegada"] = Llegada;
            dtrHotel["Salida"] = Salida;
            dtrHotel["TipoHabitacion"] = TipoHabitacion;
            dtrHotel["Personas"] = Personas;
            dtrHotel["Noches"] = Noches;
            dtrHotel["NoHabitacion"] = NoHabitacion;

            dtbHoteles.Rows.Add(dtrHotel);
        }

        #endregion

        #region Catálogos del SAT y validaciones adicionales

        private void AgregarError(Int32 id)
        {
            // Errors are recorded by id only. The second argument is always null here.
            Esquema.Errores.Agregar(id, null);
        }

        private bool RegexValido(string valor, string patron)
        {
            // The pattern is wrapped as ^pattern$ without a group. A top-level alternation such as
            // a|b would anchor only its first and last branches. Keep alternatives inside
            // parentheses, as the patterns here do.
            return Regex.IsMatch(valor, "^" + patron + "$");
        }

        private void CargarCatalogos()
        {
            // The catalogs load once per instance. A second load would throw in Dictionary.Add on
            // the duplicate keys.
            if (ListaCatalogos.Count > 0) return;

            Assembly ensamblado;
            ensamblado = System.Reflection.Assembly.GetExecutingAssembly();

            string catalogosPath;

            // The resource prefix is the assembly's simple name, the part of FullName before the
            // first comma, followed by ".Xmls". For an assembly named Foo, the bank catalog is
            // read from Foo.Xmls.c_Banco.xml. A missing resource yields a null stream and Load
            // fails.
            catalogosPath = ensamblado.FullName.Split(',')[0];
            catalogosPath += ".Xmls";

            // The error-message document is loaded but not registered in ListaCatalogos, so
            // buscarClaveCatalogo cannot look it up.
            MensajesErrorXml.Load(ensamblado.GetManifestResourceStream( catalogosPath + ".MensajesErrorNom12.xml"));
            BancoXml.Load(ensamblado.GetManifestResourceStream(catalogosPath + ".c_Banco.xml"));
            CodigoPostalXml.Load(ensamblado.GetManifestResourceStream(catalogosPath + ".c_CodigoPostal.xml"));
            EstadoXml.Load(ensamblado.GetManifestResourceStream(catalogosPath + ".c_Estado.xml"));
            OrigenRecursoXml.Load(ensamblado.GetManifestResourceStream(catalogosPath + ".c_OrigenRecurso.xml"));
            PaisXml.Load(ensamblado.GetManifestResourceStream(catalogosPath + ".c_Pais.xml"));
            PeriodicidadPagoXml.Load(ensamblado.GetManifestResourceStream(catalogosPath + ".c_PeriodicidadPago.xml"));
            RegimenFiscalXml.Load(ensamblado.GetManifestResourceStream(catalogosPath + ".c_RegimenFiscal.xml"));
            RiesgoPuestoXml.Load(ensamblado.GetManifestResourceStream(catalogosPath + ".c_RiesgoPuesto.xml"));
            TipoContratoXml.Load(ensamblado.GetManifestResourceStream(catalogosPath + ".c_TipoContrato.xml"));
            TipoDeduccionXml.Load(ensamblado.GetManifestResourceStream(catalogosPath + ".c_TipoDeduccion.xml"));
            TipoHorasXml.Load(ensamblado.GetManifestResourceStream(catalogosPath + ".c_TipoHoras.xml"));
            TipoIncapacidadXml.Load(ensamblado.GetManifestResourceStream(catalogosPath + ".c_TipoIncapacidad.xml"));
            TipoJornadaXml.Load(ensamblado.GetManifestResourceStream(catalogosPath + ".c_TipoJornada.xml"));
            TipoNominaXml.Load(ensamblado.GetManifestResourceStream(catalogosPath + ".c_TipoNomina.xml"));
            TipoOtroPagoXml.Load(ensamblado.GetManifestResourceStream(catalogosPath + ".c_TipoOtroPago.xml"));
            TipoPercepcionXml.Load(ensamblado.GetManifestResourceStream(catalogosPath + ".c_TipoPercepcion.xml"));
            TipoRegimenXml.Load(ensamblado.GetManifestResourceStream(catalogosPath + ".c_TipoRegimen.xml"));

            ListaCatalogos.Add("c_Banco", BancoXml);
            ListaCatalogos.Add("c_CodigoPostal", CodigoPostalXml);
            ListaCatalogos.Add("c_Estado", EstadoXml);
            ListaCatalogos.Add("c_OrigenRecurso", OrigenRecursoXml);
            ListaCatalogos.Add("c_Pais", PaisXml);
            ListaCatalogos.Add("c_PeriodicidadPago", PeriodicidadPagoXml);
            ListaCatalogos.Add("c_RegimenFiscal", RegimenFiscalXml);
            ListaCatalogos.Add("c_RiesgoPuesto", RiesgoPuestoXml);
            ListaCatalogos.Add("c_TipoContrato", TipoContratoXml);
            ListaCatalogos.Add("c_TipoDeduccion", TipoDeduccionXml);
            ListaCatalogos.Add("c_TipoHoras", TipoHorasXml);
            ListaCatalogos.Add("c_TipoIncapacidad", TipoIncapacidadXml);
            ListaCatalogos.Add("c_TipoJornada", TipoJornadaXml);
            ListaCatalogos.Add("c_TipoNomina", TipoNominaXml);
            ListaCatalogos.Add("c_TipoOtroPago", TipoOtroPagoXml);
            ListaCatalogos.Add("c_TipoPercepcion", TipoPercepcionXml);
            ListaCatalogos.Add("c_TipoRegimen", TipoRegimenXml);


        }

        /// <summary>
        /// This is a reverse lookup: it finds the item whose value attribute equals the description
        /// and returns its key. It returns empty when the catalog name is unknown or nothing
        /// matches.
        /// </summary>
        public string buscarClaveCatalogo(string tipoCatologo, string descripcionElemento)
        {
            string claveElementoCatalogo = "";

            if (ListaCatalogos.Count == 0) CargarCatalogos();

            if (ListaCatalogos.ContainsKey(tipoCatologo)) claveElementoCatalogo = buscarValorXml(ListaCatalogos[tipoCatologo].DocumentElement, "key", "value", descripcionElemento);

            return claveElementoCatalogo;
        }

        /// <summary>
        /// This overload and the one below differ only in their parameter lists. A call with
        /// exactly four strings, as in buscarClaveCatalogo, binds here because C# prefers a match
        /// that needs no default arguments. Calls with three or five strings bind to the other
        /// overload. Adding or removing one argument therefore silently changes which attribute is
        /// matched and which is returned.
        /// </summary>
        private string buscarValorXml(XmlElement xml, string atribRegresar, string atribBuscarNom, string atribBuscarVal)
        {
            foreach (XmlNode nodo in xml.SelectNodes("item"))
            {
                // The attribute to return is read without a null check. A matching item lacking it
                // throws.
                if (AtributoIgual(nodo, atribBuscarNom, atribBuscarVal)) return nodo.Attributes[atribRegresar].Value;
            }
            return "";
        }

        private static bool AtributoIgual(XmlNode nodo, string nombre, string valor)
        {
            XmlAttribute atributo = nodo.Attributes[nombre];
            // A null search value is compared as an empty string. Comparison is exact and
            // case-sensitive.
            return atributo != null && atributo.Value == (valor ?? "");
        }

        private string buscarValorXml(XmlElement xml, string nombre, string valor, string nombre2 = "", string valor2 = "")
        {
            // The second filter applies only when both its name and its value are non-empty. For
            // example, catEstado with a null pais matches the key in any country.
            bool Busca2 = !string.IsNullOrEmpty(nombre2) && !string.IsNullOrEmpty(valor2);

            foreach (XmlNode nodo in xml.SelectNodes("item"))
            {
                if (!AtributoIgual(nodo, nombre, valor)) continue;
                if (Busca2 && !AtributoIgual(nodo, nombre2, valor2)) continue;
                // The value attribute is returned, not the key. The cat* helpers treat an empty
                // result as not found, so an item whose value is empty counts as absent.
                return nodo.Attributes["value"].Value;
            }
            return "";
        }

        private Boolean catBanco(string valor)
        {
            // This is true only when an item with this key exists and has a non-empty value.
            var ValorBuscado = buscarValorXml(BancoXml.DocumentElement, "key", valor);
            if (string.IsNullOrEmpty(ValorBuscado)) return false; else return true;
        }

        private Boolean catEstado(string valor, string pais)
        {
            var ValorBuscado = buscarValorXml(EstadoXml.DocumentElement, "key", valor, "pais", pais);
            if (string.IsNullOrEmpty(ValorBuscado)) return false; else return true;
        }

        private Boolean catTipoJornada(string valor)
        {
            var ValorBuscado = buscarValorXml(TipoJornadaXml.DocumentElement, "key", valor);
            if (string.IsNullOrEmpty(ValorBuscado)) return false; else return true;
        }

        private Boolean catTipoPercepcion(string valor)
        {
            var ValorBuscado = buscarValorXml(TipoPercepcionXml.DocumentElement, "key", valor);
            if (string.IsNullOrEmpty(ValorBuscado)) return false; else return true;
        }

        private Boolean catTipoDeduccion(string valor)
        {
            var ValorBuscado = buscarValorXml(TipoDeduccionXml.DocumentElement, "key", valor);
            if (string.IsNullOrEmpty(ValorBuscado)) return false; else return true;
        }

        private Boolean catCodigoPostal(string valor)
        {
            var ValorBuscado = buscarValorXml(CodigoPostalXml.DocumentElement, "key", valor);
            if (string.IsNullOrEmpty(ValorBuscado)) return false; else return true;
        }

        private Boolean catOrigenRecurso(string valor)
        {
            var ValorBuscado = buscarValorXml(OrigenRecursoXml.DocumentElement, "key", valor);
            if (string.IsNullOrEmpty(ValorBuscado)) return false; else return true;
        }

        private Boolean catPeriodicidadPago(string valor)
        {
            var ValorBuscado = buscarValorXml(PeriodicidadPagoXml.DocumentElement, "key", valor);
            if (string.IsNullOrEmpty(ValorBuscado)) return false; else return true;
        }

        private Boolean catTipoRegimen(string valor)
        {
            var ValorBuscado = buscarValorXml(TipoRegimenXml.DocumentElement, "key", valor);
            if (string.IsNullOrEmpty(ValorBuscado)) return false; else return true;
        }

        private Boolean catRegimenFiscal(string valor)
        {
            var ValorBuscado = buscarValorXml(RegimenFiscalXml.DocumentElement, "key", valor);
            if (string.IsNullOrEmpty(ValorBuscado)) return false; else return true;
        }

        private Boolean catRegimenFiscalPerFisica(string valor)
        {
            // The key must exist and be flagged fisica="si". catRegimenFiscalPerMoral does the
            // same with moral="si".
            var ValorBuscado = buscarValorXml(RegimenFiscalXml.DocumentElement, "key", valor, "fisica", "si");
            if (string.IsNullOrEmpty(ValorBuscado)) return false; else return true;
        }

        private Boolean catRegimenFiscalPerMoral(string valor)
        {
            var ValorBuscado = buscarValorXml(RegimenFiscalXml.DocumentElement, "key", valor, "moral", "si");
            if (string.IsNullOrEmpty(ValorBuscado)) return false; else return true;
        }

        private Boolean catRiesgoPuesto(string valor)
        {
            var ValorBuscado = buscarValorXml(RiesgoPuestoXml.DocumentElement, "key", valor);
            if (string.IsNullOrEmpty(ValorBuscado)) return false; else return true;
        }

        private Boolean catTipoContrato(string valor)
        {
            var ValorBuscado = buscarValorXml(TipoContratoXml.DocumentElement, "key", valor);
            if (string.IsNullOrEmpty(ValorBuscado)) return false; else return true;
        }

        private Boolean catTipoHoras(string valor)
        {
            var ValorBuscado = buscarValorXml(TipoHorasXml.DocumentElement, "key", valor);
            if (string.IsNullOrEmpty(ValorBuscado)) return false; else return true;
        }

        private Boolean catTipoIncapacidad(string valor)
        {
            var ValorBuscado = buscarValorXml(TipoIncapacidadXml.DocumentElement, "key", valor);
            if (string.IsNullOrEmpty(ValorBuscado)) return false; else return true;
        }

        private Boolean catTipoNomina(string valor)
        {
            var ValorBuscado = buscarValorXml(TipoNominaXml.DocumentElement, "key", valor);
            if (string.IsNullOrEmpty(ValorBuscado)) return false; else return true;
        }

        private Boolean catTipoOtroPago(string valor)
        {
            var ValorBuscado = buscarValorXml(TipoOtroPagoXml.DocumentElement, "key", valor);
            if (string.IsNullOrEmpty(ValorBuscado)) return false; else return true;
        }
                
        public bool ValidacionesAdicionales(XmlElement xmlDoc)
        {
            // All working state lives in instance members and is overwritten on each call. One
            // instance should therefore validate one document at a time.
            cfdi = xmlDoc;

            cfdiNS = new XmlNamespaceManager(xmlDoc.OwnerDocument.NameTable);
            // The root element's own prefix is registered, so the cfdi: paths below resolve only
            // when the root is written with the prefix cfdi itself.
            cfdiNS.AddNamespace(cfdi.Prefix, cfdi.NamespaceURI);
            cfdiNS.AddNamespace("nomina12", "http://www.sat.gob.mx/nomina12");

            // These totals are reset because the members keep values from the previous document.
            decTotalPercepciones = 0;
            decTotalOtrosPagos = 0;
            decTotalDeducciones = 0;
            decTotal = 0;
            decSubTotal = 0;
            decDescuento = 0;

            decTotalSueldos = 0;
            decTotalSeparacionIndemnizacion = 0;
            decTotalJubilacionPensionRetiro = 0;
            decTotalGravado = 0;
            decTotalExento = 0;

            nodeEmi = xmlDoc.SelectSingleNode("cfdi:Emisor", cfdiNS);
            nodeRec = xmlDoc.SelectSingleNode("cfdi:Receptor", cfdiNS);
            nodeComple = xmlDoc.SelectSingleNode("cfdi:Complemento", cfdiNS);

            

            // This is the only path that returns false. Every other check only records an error
            // and still returns true. Callers must read Esquema.Errores to know whether the
            // document passed.
            if (nodeComple == null)
            {
                AgregarError(56);
                return false;
            }

            nodosNomina = nodeComple.SelectNodes("nomina12:Nomina", cfdiNS);

            // Order matters here. nodosNomina must be set before the totals are summed. The
            // version must be read before leer_TotalesCFDI, which reads total and subTotal only
            // for 3.2. Catalogs must be loaded before any cat* lookup.
            leer_VersionCFDI();

            leer_TotalesCFDI();

            CargarCatalogos();

            // Only the exact strings 3.2 and 3.3 run comprobante checks. Any other version runs
            // only the nómina checks below.
            if (VersionCFDI == "3.2")
            {
                cfdi_32_fecha();
                cfdi_32_metodoDePago();
                cfdi_32_noCertificado();
                cfdi_32_Moneda();
                cfdi_32_subTotal();
                cfdi_32_descuento();
                cfdi_32_total();
                cfdi_32_tipoDeComprobante();
                cfdi_32_AtributosNulos();
                cfdi_32_EmisorRFC();
                cfdi_32_EmisorDomExpe();
                cfdi_32_EmisorRegimen();
                cfdi_32_ReceptorRFC();
                cfdi_32_ReceptorDom();
                cfdi_32_Conceptos();
                cfdi_32_Impuestos();
            }

            if (VersionCFDI == "3.3")
            {
                cfdi_33_Moneda();
                cfdi_33_FormaPago();
                cfdi_33_TipoDeComprobante();
                cfdi_33_EmisorRFC();
                cfdi_33_ReceptorRFC();
                cfdi_33_Conceptos();
                cfdi_33_Impuestos();
            }
            
            // The per-node members are set before each round of nom_ checks, which read them
            // instead of taking parameters.
            for (int i = 0; i < nodosNomina.Count; i++)
            {
                
                nodeNomina = nodosNomina.Item(i);
                nodeNomEmi = nodeNomina.SelectSingleNode("nomina12:Emisor", cfdiNS);
                nodeNomRec = nodeNomina.SelectSingleNode("nomina12:Receptor", cfdiNS);
                nodeNomPer = nodeNomina.SelectSingleNode("nomina12:Percepciones", cfdiNS);

                nom_Nomina();
                nom_TipoNomina();
                nom_FechaPago();
                nom_TotalPercepciones();
                nom_TotalDeducciones();
                nom_TotalOtrosPagos();

                // The nómina Emisor is optional, so its checks run only when it is present. The
                // Receptor checks run unconditionally.
                if (nodeNomEmi != null)
                {
                    nom_EmisorRFC();
                    nom_EmisorCurp();
                    nom_EmisorRegistroPatronal();
                    nom_EmisorEntidadSNCF();
                    nom_EmisorOrigenRecurso();
                    nom_EmisorMontoRecursoPropio();
                }

                nom_ReceptorTipoContrato();
                nom_ReceptorTipoJornada();
                nom_ReceptorFechaInicioRelLaboral();
                nom_ReceptorAntigüedad();
                nom_ReceptorTipoRegimen();
                nom_ReceptorRiesgoPuesto();
                nom_ReceptorPeriodicidadPago();
                nom_ReceptorBanco();
                nom_ReceptorCuentaBancaria();
                nom_ReceptorClaveEntFed();
                nom_ReceptorSubContratacion();

                nom_LeerTotalesPercepciones();
                nom_PercepcionesTotalSueldos();
                nom_PercepcionesTotalSeparacionIndemnizacion();
                nom_PercepcionesTotalJubilacionPensionRetiro();
                nom_PercepcionesTotalGravado();
                nom_PercepcionesTotalExento();

                nom_PercepcionesAccionesOTitulos();
                nom_PercepcionesHorasExtra();
                nom_PercepcionesIncapacidades();

                nom_DeduccionesTotalImpuestosRetenidos();
                nom_DeduccionesIncapacidades();

                nom_OtrosPagos();

                nom_CompensacionSaldosAFavorAño();
            }
                
            return true; 
        }

        private void leer_VersionCFDI()
        {
            // Attribute lookup is case-sensitive. Lowercase version belongs to 3.2 and Version to
            // 3.3. If both are present, the second read wins.
            if (cfdi.Attributes["version"] != null)
            {
                VersionCFDI = cfdi.Attributes["version"].Value;
                if ((VersionCFDI != "3.2")) AgregarError(135);
            }
            if (cfdi.Attributes["Version"] != null)
            {
                VersionCFDI = cfdi.Attributes["Version"].Value;
                if ((VersionCFDI != "3.3")) AgregarError(135);
            }
        }

        private void leer_TotalesCFDI()
        {
            decTotalPercepciones = 0;
            decTotalOtrosPagos = 0;
            decTotalDeducciones = 0;
            decDescuento = 0;
            decTotal = 0.00M;
            decSubTotal = 0.00M;

            // Each total is summed over all Nomina nodes, and nodes without the attribute are
            // skipped. For example, nodes with TotalPercepciones 1000.00 and 500.50 give 1500.50.
            // Convert.ToDecimal parses with the current thread culture.
            decTotalPercepciones = nodosNomina.Cast<XmlNode>().Where(nom => nom.Attributes["TotalPercepciones"] != null).Select(nom => Convert.ToDecimal(nom.Attributes["TotalPercepciones"].Value)).Sum();
            decTotalOtrosPagos = nodosNomina.Cast<XmlNode>().Where(nom => nom.Attributes["TotalOtrosPagos"] != null).Select(nom => Convert.ToDecimal(nom.Attributes["TotalOtrosPagos"].Value)).Sum();
            decTotalDeducciones = nodosNomina.Cast<XmlNode>().Where(nom => nom.Attributes["TotalDeducciones"] != null).Select(nom => Convert.ToDecimal(nom.Attributes["TotalDeducciones"].Value)).Sum();

            if (VersionCFDI == "3.2")
            {
                // For 3.3 these stay at zero, and no 3.3 check reads them.
                decTotal = Convert.ToDecimal(cfdi.Attributes["total"].Value);
                decSubTotal = Convert.ToDecimal(cfdi.Attributes["subTotal"].Value);
                if (cfdi.Attributes["descuento"] != null) decDescuento = Convert.ToDecimal(cfdi.Attributes["descuento"].Value);
            }
        }

        #region CFDI32
        private void cfdi_32_fecha()
        {
            /*
             * 1- Revisa que la estructura de la fecha emisión del comprobante se apegue al formato establecido en el SAT. POS
             * Estructura que es valida"AAAA-MM-DDThh:mm:ss" 
             */

            if (!RegexValido(cfdi.Attributes["fecha"].Value, "(20[1-9][0-9])-(0[1-9]|1[0-2])-(0[1-9]|[12][0-9]|3[01])T(([01][0-9]|2[0-3]):[0-5][0-9]:[0-5][0-9])")) AgregarError(1);
        }

        private void cfdi_32_metodoDePago()
        {
            /* 
             *(Rechazable) --metodoDePago
             * 2- Comprueba que el método de pago (forma en la que se realiza el pago) 
             * corresponda a los catálogos del SAT, que en este caso es "NA"
             */

            if (cfdi.Attributes["metodoDePago"].Value != "NA") AgregarError(2);
        }

        private void cfdi_32_noCertificado()
        {
            /* 
             *(Rechazable) --noCertificado
             * 3-Verifica que el número de serie del certificado de sello digital tenga 20 posiciones
             */
            if (!RegexValido(cfdi.Attributes["noCertificado"].Value, "[0-9]{20}")) AgregarError(3);
        }

        private void cfdi_32_Moneda()
        {
            if (cfdi.Attributes["Moneda"] == null)
            {
                AgregarError(4);
            }
            else if (cfdi.Attributes["Moneda"].Value != "MXN")
            {
                AgregarError(4);
            }
        }

        /// <summary>
        /// Decimal equality ignores scale, so a subTotal of 1500.5 equals percepciones 1000.00 plus
        /// otros pagos 500.50.
        /// </summary>
        private void cfdi_32_subTotal()
        {
            /*
            * (Rechazable) --subTotal
            * 4-Revisa que el subtotal de los conceptos, sea igual a la suma de las percepciones y las otras percepciones
            */
            if (decSubTotal != (decTotalPercepciones + decTotalOtrosPagos)) AgregarError(6);
        }

        private void cfdi_32_descuento()
        {
            /*
            * (Rechazable) --descuento
            * 5-  Verifica que el cálculo de descuento, sea igual a la suma de las deducciones, en caso de que existan, caso contrario, no 
            * debe de existir nodo o deberá de ser 0.00
            */
            XmlNodeList nodosDeduccion = nodeComple.SelectNodes(@"nomina12:Nomina/nomina12:Deducciones/nomina12:Deduccion", cfdiNS);

            if (nodosDeduccion.Count > 0)
            {
                if (cfdi.Attributes["descuento"] == null) AgregarError(7);
                // When deductions exist but descuento is absent, decDescuento is zero, so error 7
                // can be recorded twice for one document.
                if (decDescuento != decTotalDeducciones) AgregarError(7);
            }
            else
            {
                // Without Deduccion nodes, descuento is optional. If present, it must still equal
                // the summed TotalDeducciones attributes.
                if ((cfdi.Attributes["descuento"] != null) && (decDescuento != decTotalDeducciones)) AgregarError(7);
            }
        }

        private void cfdi_32_total()
        {
            /*
            * (Rechazable) --total
            * 6- Identifica que la expresión corresponda a un importe sin comas, de 1 a 18 enteros y hasta 2 decimales
            * 7- Verifica que el importe del atributo Total de este comprobante, 
            * corresponda a la suma del total de percepciones (sueldos o conceptos gravados y exentos), el total de otros pagos y 
            * la resta del total de deducciones
            */
            if (!RegexValido(cfdi.Attributes["total"].Value, "[0-9]{1,18}(.[0-9]{1,2})?")) AgregarError(8); //1-18 enteros y 2 decimales
            // Worked example: percepciones 1000.00 plus otros pagos 200.00 minus deducciones
            // 150.00 requires a total of 1050.00.
            if (decTotal != (decTotalPercepciones + decTotalOtrosPagos - decTotalDeducciones)) AgregarError(9);
        }

        private void cfdi_32_tipoDeComprobante()
        {
            /*
            * (Rechazable) --tipoDeComprobante
            * 8- Revisa que el atributo tipoDeComprobante corresponda a el valor "egreso".
            */
            if (cfdi.Attributes["tipoDeComprobante"].Value != "egreso") AgregarError(10);
        }

        private void cfdi_32_LugarExpedicion()
        {
            /*
            * 9-Revisa que la expresión corresponda a un código postal válido.
            */
            XmlAttribute lExpedicion = cfdi.Attributes["LugarExpedicion"];

            if (!RegexValido(lExpedicion.Value, "[0-9]{5}")) AgregarError(11); //Cinco posiciones numéricas
            if (!catCodigoPostal(lExpedicion.Value)) AgregarError(11);
            
        }

        private void cfdi_32_AtributosNulos()
        {
            /*
            * (Rechazable) --Atributos Nulos
            * 10- Verifica que los campos opcionales de la estructura del comprobante que sean empleados
            * en esta nomina 1.2 correspondan a el valor NULL.
            * NO COMPRUEBA: lugarExpedicion, cfdi:Emisor/cfdi:ExpedidoEn
            */
            
            if (cfdi.Attributes["motivoDescuento"] != null) AgregarError(12);
            // Only the exact string "1" is accepted, so a TipoCambio of 1.00 is reported.
            if (cfdi.Attributes["TipoCambio"] != null && cfdi.Attributes["TipoCambio"].Value != "1") AgregarError(5);
            if (cfdi.Attributes["NumCtaPago"] != null) AgregarError(13);
            if (cfdi.Attributes["condicionesDePago"] != null) AgregarError(14);
            if (cfdi.Attributes["SerieFolioFiscalOrig"] != null) AgregarError(15);
            if (cfdi.Attributes["FechaFolioFiscalOrig"] != null) AgregarError(16);
            if (cfdi.Attributes["MontoFolioFiscalOrig"] != null) AgregarError(17);
        }

        private void cfdi_32_EmisorRFC()
        {
            /*
            * 11- Consulta el Registro Federal de Contribuyentes del emisor en la lista de RFC publicada por el SAT.
            */
            
            RfcEmisor = nodeEmi.Attributes["rfc"].Value;

            // The emisor's legend is kept, but no error is recorded from it, unlike the receptor.
            leyendaRfcEmisor = ConsultaRFCInscrito(RfcEmisor);
        }

        private void cfdi_32_EmisorDomExpe()
        {
            /*
             * 13- (Rechazable) Comprueba que el nodo Emisor no posea los campos opcionales: DomicilioFiscal y ExpedidoEn.
             */
            if (cfdi.SelectSingleNode(@"cfdi:Emisor/cfdi:DomicilioFiscal", cfdiNS) != null) AgregarError(21);
            if (cfdi.SelectSingleNode(@"cfdi:Emisor/cfdi:ExpedidoEn", cfdiNS) != null) AgregarError(22);
        }

        private void cfdi_32_EmisorRegimen()
        {
            /*
             * 15- (Rechazable) Revisa que el atributo Regimen del nodo RegimenFiscal del nodo Emisor contenga un RegimenFiscal válido
             * en los catálogos de nominas
             */
            XmlNodeList lstNodos;

            lstNodos = nodeEmi.SelectNodes("cfdi:RegimenFiscal", cfdiNS);
            //El nodo emisor debe de incluir uno y sólo un régimen Fiscal
            if (lstNodos.Count != 1) AgregarError(23);
            // With no RegimenFiscal nodes there is nothing to check further. With several, only
            // the first is checked.
            if (lstNodos.Count == 0) return;
            if (!catRegimenFiscal(lstNodos[0].Attributes["Regimen"].Value)) AgregarError(24);
            // RFC length selects the régimen rule: 12 characters are checked as persona moral and
            // 13 as persona física. Any other length skips both checks.
            if (RfcEmisor.Length == 12)
            {
                if (!catRegimenFiscalPerMoral(lstNodos[0].Attributes["Regimen"].Value)) AgregarError(25);
            }
            if (RfcEmisor.Length == 13)
            {
                if (!catRegimenFiscalPerFisica(lstNodos[0].Attributes["Regimen"].Value)) AgregarError(26);
            }
        }

        private void cfdi_32_ReceptorRFC()
        {
            /*
             * 16- Revisa que el Registro Federal de Contribuyentes tenga 13 caracteres y que aparezca 
             * como inscrito en la lista de RFC publicada por el SAT.
             */

            RfcReceptor = nodeRec.Attributes["rfc"].Value;
            if (RfcReceptor.Length != 13) AgregarError(27);

            leyendaRfcReceptor = ConsultaRFCInscrito(RfcReceptor);
            // This is a case-sensitive substring test on the text returned by ConsultaRFCInscrito.
            if(!leyendaRfcReceptor.Contains("Inscrito")) AgregarError(28);
        }

        private void cfdi_32_ReceptorDom()
        {
            /*
             * 18- (Rechazable) Comprueba que el nodo Receptor no posea el campo opcional Domicilio.
             */
            if (nodeRec.SelectSingleNode(@"cfdi:Domicilio", cfdiNS) != null) AgregarError(29);
        }

        private void cfdi_32_Conceptos()
        {
            /*
             * (Rechazable) --Conceptos
             * 19- Verifica que el nodo Conceptos contenga sólo un hijo Concepto
             * 20- Verifica que el nodo Concepto, no contengan nodos añadidos
             * 21- Verifica que el nodo Concepto, no contengan el atributo opctional noIdentificacion
             * 22- Verifica el atributo Cantidad sea equivalente a 1
             * 23- Verifica el atributo Unidad sea equivalente a equivalente a ACT (Actividad)
             * 24- Verifica que la descripción del Concepto este indicada como Pago de nómina
             * 25- Verifica  que el Total de Percepciones (sueldos o conceptos gravados y exentos) más el Total de Otros Pagos sea igual al atributo ValorUnitario del nodo Concepto
             * 26- Verifica  que el Total de Percepciones (sueldos o conceptos gravados y exentos) más el Total de Otros Pagos sea igual al atributo Importe del nodo Concepto
             */
            XmlNode nodeConc;

            nodeConc = cfdi.SelectSingleNode(@"cfdi:Conceptos", cfdiNS);
            // ChildNodes counts every child node, including comments and any preserved whitespace.
            // Conceptos is assumed to exist.
            if (nodeConc.ChildNodes.Count != 1) AgregarError(30);
            XmlNode nodeCon = nodeConc.FirstChild;
            if (nodeCon.ChildNodes.Count > 0) AgregarError(30);
            if (nodeCon.Attributes["noIdentificacion"] != null) AgregarError(31);
            if (nodeCon.Attributes["cantidad"].Value != "1") AgregarError(32);
            if (nodeCon.Attributes["unidad"].Value != "ACT") AgregarError(33);
            // The comparison is ordinal, so the accented letter must be in the same Unicode form
            // as this literal.
            if (nodeCon.Attributes["descripcion"].Value != "Pago de nómina") AgregarError(34);
            if (Convert.ToDecimal(nodeCon.Attributes["valorUnitario"].Value) != decTotalPercepciones + decTotalOtrosPagos) AgregarError(35);
            if (Convert.ToDecimal(nodeCon.Attributes["importe"].Value) != decTotalPercepciones + decTotalOtrosPagos) AgregarError(36);
        }

        private void cfdi_32_Impuestos()
        {
            /*
             * 32- Verifica que el nodo Impuestos no contenga hijos
             * 33- Verifica que no existan atributos en el nodo impuestos
             */

            XmlNode nodeImpuestos;
            nodeImpuestos = cfdi.SelectSingleNode(@"cfdi:Impuestos", cfdiNS);
            
            // For 3.2, an Impuestos node is required but must be empty. For 3.3, it must be
            // absent.
            if (nodeImpuestos == null)
                AgregarError(37);
            else
            {
                if (nodeImpuestos.ChildNodes.Count > 0) AgregarError(37);
                if (nodeImpuestos.Attributes.Count > 0) AgregarError(37);
            }
        }

        #endregion

        #region CFDI33
        private void cfdi_33_Moneda()
        {
            /*
            * (Rechazable) --Moneda
            * Verifica que la expresión cadena corresponda al valor que el SAT tiene registrado, que para este caso seria "MXN".
            */

            if (cfdi.Attributes["Moneda"].Value != "MXN") AgregarError(38);
        }

        /// <summary>
        /// With the null-conditional read, a missing FormaPago compares as null and is reported
        /// like a wrong value.
        /// </summary>
        private void cfdi_33_FormaPago()
        {
            /*
             * (Rechazable) --FormaPago
             * Verifica que la expresión cadena corresponda al valor 99 (Por definir), 
             * Según articulo 27 del CFF, "Descripcion: En los casos en que no se conozca la forma de pago, por ejemplo, en el caso 
             * de pago en parcialidades o cuando la misma aun no se conoce, se debe señalar la clave 99, por definir."
             */
            
            if (cfdi.Attributes["FormaPago"]?.Value !=  "99") AgregarError(39);
        }

        private void cfdi_33_TipoDeComprobante()
        {
            /*
            * (Rechazable) --tipoDeComprobante
            * Revisa que el atributo tipoDeComprobante corresponda con el valor indicado "N"
            */
            if (cfdi.Attributes["TipoDeComprobante"].Value != "N") AgregarError(40);
        }

        private void cfdi_33_EmisorRFC()
        {
            /*
            * (Rechazable) --Emisor
            * 2- Consulta el Registro Federal de Contribuyentes del emisor en la lista de RFC publicada por el SAT.
            */
            
            RfcEmisor = nodeEmi.Attributes["Rfc"].Value;

            leyendaRfcEmisor = ConsultaRFCInscrito(RfcEmisor);
        }

        private void cfdi_33_ReceptorRFC()
        {
            /*
            * (Rechazable) --Receptor
            * 5- Revisa que el Registro Federal de Contribuyentes tenga 13 caracteres y que aparezca 
            * como inscrito en la lista de RFC publicada por el SAT.
            */

            RfcReceptor = nodeRec.Attributes["Rfc"].Value;
            if (RfcReceptor.Length != 13) AgregarError(43);
            
            leyendaRfcReceptor = ConsultaRFCInscrito(RfcReceptor);
            if (!leyendaRfcReceptor.Contains("Inscrito")) AgregarError(44);
        }

        private void cfdi_33_Conceptos()
        {
            /*
             * (Rechazable) --Conceptos
             * 7- Verifica que el nodo Conceptos contenga sólo un hijo Concepto
             * 8- Verifica que el nodo Concepto, no contengan nodos añadidos
             * 9- Verifica que el nodo Concepto, contenga la llave del elemento del catalogo
             * 10- Verifica el atributo Cantidad sea equivalente a 1
             * 11- Verifica el atributo ClaveUnidad sea equivalente a ACT (Actividad) y que no exista el atributo Unidad
             * 12- Verifica que la descripción del Concepto este indicada como Pago de nómina
             * 13- Verifica que el Total de Percepciones (sueldos o conceptos gravados y exentos) más el Total de Otros Pagos sea igual al atributo ValorUnitario del nodo Concepto
             * 14- Verifica que el Total de Percepciones (sueldos o conceptos gravados y exentos) más el Total de Otros Pagos sea igual al atributo Importe del nodo Concepto
             * 15- Verifica que el atributo Descuento del nodo Concepto sea igual al Total de Deducciones
             */
            XmlNode nodeConc = cfdi.SelectSingleNode(@"cfdi:Conceptos", cfdiNS);
            // Unlike 3.2, only more than one child is reported. An empty Conceptos leaves
            // FirstChild null.
            if (nodeConc.ChildNodes.Count > 1) AgregarError(45);
            XmlNode nodeCon = nodeConc.FirstChild;
            //Comprueba que el nodo concepto no tenga nodos hijos
            if (nodeCon.ChildNodes.Count > 0) AgregarError(45);
            // The key must match this literal exactly. A missing attribute is reported the same
            // way as a wrong one.
            if (nodeCon.Attributes["ClaveProdServ"] == null || nodeCon.Attributes["ClaveProdServ"].Value != "84111505") AgregarError(46);
            if (nodeCon.Attributes["NoIdentificacion"] != null) AgregarError(47);
            if (nodeCon.Attributes["Cantidad"].Value != "1") AgregarError(48);
            if (nodeCon.Attributes["ClaveUnidad"] == null || nodeCon.Attributes["ClaveUnidad"].Value != "ACT") AgregarError(49);
            if (nodeCon.Attributes["Unidad"] != null) AgregarError(50);
            if (nodeCon.Attributes["Descripcion"].Value != "Pago de nómina") AgregarError(51);
            if (Convert.ToDecimal(nodeCon.Attributes["ValorUnitario"].Value) != decTotalPercepciones + decTotalOtrosPagos) AgregarError(52);
            if (Convert.ToDecimal(nodeCon.Attributes["Importe"].Value) != decTotalPercepciones + decTotalOtrosPagos) AgregarError(53);
            // Descuento may be omitted only while total deductions are not above zero. Deductions
            // of 150.00 require Descuento 150.00.
            if (nodeCon.Attributes["Descuento"] != null)
            {
                if (Convert.ToDecimal(nodeCon.Attributes["Descuento"].Value) != decTotalDeducciones) AgregarError(54);
            }
            else
            {
                if (decTotalDeducciones > 0.00M) AgregarError(54);
            }
        }

        private void cfdi_33_Impuestos()
        {
            /*
             * (Rechazable) --Impuestos, si es un comprobante que no aplican impuestos, no debe contener Complemento Concepto de Impuestos Locales.
             * 16- Verifica que el nodo Impuestos, no venga.
             */

            if (cfdi.SelectSingleNode(@"cfdi:Impuestos", cfdiNS) != null) AgregarError(55);

        }

        #endregion

        #region Nominas12
        private void nom_Nomina()
        {
            /*
             * NOMINA 1.2
             * 1- Verifica que el atributo Version corresponda con el valor establecido 1.2
             * 2- Verifica que exista al menos uno de los atributos TotalPercepciones y TotalOtrosPagos
             */
            if (nodeNomina.Attributes["Version"] != null) {
                // A missing Version and a value other than 1.2 are reported with the same error.
                if (nodeNomina.Attributes["Version"].Value != "1.2") AgregarError(135);
            }
            else AgregarError(135);

            // At least one of the two totals must be present on each Nomina node.
            if (nodeNomina.Attributes["TotalPercepciones"] == null && nodeNomina.Attributes["TotalOtrosPagos"] == null) AgregarError(57);

            // A document with a single Nomina node skips the cross-node rules.
            if (nodosNomina.Count > 1) //Cuando son varios, no pueden repetir fechas de pago y deben ser del mismo receptor
            {
                // Each count includes the current node, so a value above 1 means another node
                // shares the date. Because every node in the loop runs this check, each duplicate
                // records its own error. Every node needs both date attributes.
                int nominasMismaFechaInicial = nodosNomina.Cast<XmlNode>().Where(nod => nod != null && nod.Attributes["FechaInicialPago"].Value == nodeNomina.Attributes["FechaInicialPago"].Value).Count();
                int nominasMismaFechaFinal = nodosNomina.Cast<XmlNode>().Where(nod => nod != null && nod.Attributes["FechaFinalPago"].Value == nodeNomina.Attributes["FechaFinalPago"].Value).Count();

                if (nominasMismaFechaInicial > 1 || nominasMismaFechaFinal > 1) AgregarError(135);

                // Every node's Receptor Curp must equal this node's Curp. Each node needs a
                // Receptor with a Curp attribute.
                if (nodosNomina.Cast<XmlNode>().Where(nod => nod != null && nod.SelectSingleNode("nomina12:Receptor", cfdiNS).Attributes["Curp"].Value == nodeNomina.SelectSingleNode("nomina12:Receptor", cfdiNS).Attributes["Curp"].Value).Count() != nodosNomina.Count)
                {
                    AgregarError(135);
                }
            }

        }
        #endregion
        #endregion
    }
}
