using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using static XSDTraductor.clsObjetos;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.Xml;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Data;
using System.Xml;
using CFDI_GenCodigo;
namespace CYVEVIK
{
    /// <summary>
    /// Timbra un comprobante fiscal digital y obtiene la cadena de origen a partir de un comprobante previamente generado
    /// </summary>
    public partial class GeneraCFDI
    {
        #region Métodos y funciones para complemento Nómina v1.2
        /// <summary>
        /// Adds an HorasExtra item to the Percepcion added most recently. Items are grouped in the
        /// dictionary by that Percepcion's index in the list, so this must be called after the
        /// Percepcion it belongs to.
        /// </summary>
        public void agregarNominaPercepcionesPercepcionHorasExtra12(string Dias, string TipoHoras, string HorasExtra, string ImportePagado)
        {
            // Every builder method does nothing once any validation message exists. The first
            // error stops all later additions.
            if (Esquema.Errores.Mensajes.Count > 0) return;

            if (ListaNominaPercepcionesPercepcion.Count == 0)
            {
                Esquema.Errores.Mensajes.Add("Para agregar un elemento 'HorasExtra' primero debe agregar un elemento 'NominaPercepcionesPercepcion'.");
            }
            else
            {
                int ii = ListaNominaPercepcionesPercepcion.Count - 1;

                Esquema.validarValorAtributo(Dias, "nomina12:Nomina/nomina12:Percepciones/nomina12:Percepcion/nomina12:HorasExtra[@Dias]");
                Esquema.validarValorAtributo(TipoHoras, "nomina12:Nomina/nomina12:Percepciones/nomina12:Percepcion/nomina12:HorasExtra[@TipoHoras]");
                Esquema.validarValorAtributo(HorasExtra, "nomina12:Nomina/nomina12:Percepciones/nomina12:Percepcion/nomina12:HorasExtra[@HorasExtra]");
                Esquema.validarValorAtributo(ImportePagado, "nomina12:Nomina/nomina12:Percepciones/nomina12:Percepcion/nomina12:HorasExtra[@ImportePagado]");

                // The conversions below run only when validation reported nothing. A value that
                // Convert or Enum.Parse rejects would otherwise throw.
                if (Esquema.Errores.Mensajes.Count > 0) return;

                // The list for a Percepcion is created the first time an HorasExtra is added to
                // it. Later calls append to the same list.
                if (!DiccionarioNominaPercepcionesPercepcionHorasExtra.ContainsKey(ii)) DiccionarioNominaPercepcionesPercepcionHorasExtra.Add(ii, new List<NominaPercepcionesPercepcionHorasExtra>());

                List<NominaPercepcionesPercepcionHorasExtra> listaHorasExtra = DiccionarioNominaPercepcionesPercepcionHorasExtra[ii];

                NominaPercepcionesPercepcionHorasExtra horasExtra = new NominaPercepcionesPercepcionHorasExtra();
                horasExtra.Dias = Convert.ToInt16(Dias);
                // The catalog value is matched to an enum member named "Item" followed by the
                // value, ignoring case. An unknown value makes Enum.Parse throw.
                horasExtra.TipoHoras = (c_TipoHoras)Enum.Parse(typeof(c_TipoHoras), "Item" + TipoHoras, true);
                horasExtra.HorasExtra = Convert.ToInt16(HorasExtra);
                horasExtra.ImportePagado = Convert.ToDecimal(ImportePagado);
                listaHorasExtra.Add(horasExtra);
            }
        }

        /// <summary>
        /// Replaces any JubilacionPensionRetiro already set on Percepciones. Nomina.Percepciones
        /// must exist first.
        /// </summary>
        public void agregarNominaPercepcionesJubilacionPensionRetiro12(string TotalUnaExhibicion, string TotalParcialidad, string MontoDiario,
                                                                       string IngresoAcumulable, string IngresoNoAcumulable)
        {
            if (Esquema.Errores.Mensajes.Count > 0) return;

            if (Nomina.Percepciones == null)
            {
                Esquema.Errores.Mensajes.Add("Antes de agregar un elemento 'JubilacionPensionRetiro' primero debe agregar un elemento 'Nomina.Percepciones'.");
            }
            else
            {
                Esquema.validarValorAtributo(TotalUnaExhibicion, "nomina12:Nomina/nomina12:Percepciones/nomina12:JubilacionPensionRetiro[@TotalUnaExhibicion]");
                Esquema.validarValorAtributo(TotalParcialidad, "nomina12:Nomina/nomina12:Percepciones/nomina12:JubilacionPensionRetiro[@TotalParcialidad]");
                Esquema.validarValorAtributo(MontoDiario, "nomina12:Nomina/nomina12:Percepciones/nomina12:JubilacionPensionRetiro[@MontoDiario]");
                Esquema.validarValorAtributo(IngresoAcumulable, "nomina12:Nomina/nomina12:Percepciones/nomina12:JubilacionPensionRetiro[@IngresoAcumulable]");
                Esquema.validarValorAtributo(IngresoNoAcumulable, "nomina12:Nomina/nomina12:Percepciones/nomina12:JubilacionPensionRetiro[@IngresoNoAcumulable]");
                if (Esquema.Errores.Mensajes.Count > 0) return;

                Nomina.Percepciones.JubilacionPensionRetiro = new NominaPercepcionesJubilacionPensionRetiro();
                // An empty string leaves the amount unset, and its Specified flag false marks it
                // as absent. The same applies to TotalParcialidad and MontoDiario.
                if (!string.IsNullOrEmpty(TotalUnaExhibicion)) Nomina.Percepciones.JubilacionPensionRetiro.TotalUnaExhibicion = (string.IsNullOrEmpty(TotalUnaExhibicion) ? 0 : Convert.ToDecimal(TotalUnaExhibicion));
                Nomina.Percepciones.JubilacionPensionRetiro.TotalUnaExhibicionSpecified = !string.IsNullOrEmpty(TotalUnaExhibicion);
                if (!string.IsNullOrEmpty(TotalParcialidad)) Nomina.Percepciones.JubilacionPensionRetiro.TotalParcialidad = (string.IsNullOrEmpty(TotalParcialidad) ? 0 : Convert.ToDecimal(TotalParcialidad));
                Nomina.Percepciones.JubilacionPensionRetiro.TotalParcialidadSpecified = !string.IsNullOrEmpty(TotalParcialidad);
                if (!string.IsNullOrEmpty(MontoDiario)) Nomina.Percepciones.JubilacionPensionRetiro.MontoDiario = (string.IsNullOrEmpty(MontoDiario) ? 0 : Convert.ToDecimal(MontoDiario));
                Nomina.Percepciones.JubilacionPensionRetiro.MontoDiarioSpecified = !string.IsNullOrEmpty(MontoDiario);
                // IngresoAcumulable and IngresoNoAcumulable are always converted, so they cannot
                // be empty here.
                Nomina.Percepciones.JubilacionPensionRetiro.IngresoAcumulable = Convert.ToDecimal(IngresoAcumulable);
                Nomina.Percepciones.JubilacionPensionRetiro.IngresoNoAcumulable = Convert.ToDecimal(IngresoNoAcumulable);
            }
        }

        /// <summary>
        /// Replaces any SeparacionIndemnizacion already set. All five values are required and
        /// converted without an empty check.
        /// </summary>
        public void agregarNominaPercepcionesSeparacionIndemnizacion12(string TotalPagado, string NumAñosServicio, string UltimoSueldoMensOrd, 
                                                                       string IngresoAcumulable, string IngresoNoAcumulable)
        {
            if (Esquema.Errores.Mensajes.Count > 0) return;

            if (Nomina.Percepciones == null)
            {
                Esquema.Errores.Mensajes.Add("Antes de agregar un elemento 'SeparacionIndemnizacion' primero debe agregar un elemento 'Nomina.Percepciones'.");
            }
            else
            {
                Esquema.validarValorAtributo(TotalPagado, "nomina12:Nomina/nomina12:Percepciones/nomina12:SeparacionIndemnizacion[@TotalPagado]");
                Esquema.validarValorAtributo(NumAñosServicio, "nomina12:Nomina/nomina12:Percepciones/nomina12:SeparacionIndemnizacion[@NumAñosServicio]");
                Esquema.validarValorAtributo(UltimoSueldoMensOrd, "nomina12:Nomina/nomina12:Percepciones/nomina12:SeparacionIndemnizacion[@UltimoSueldoMensOrd]");
                Esquema.validarValorAtributo(IngresoAcumulable, "nomina12:Nomina/nomina12:Percepciones/nomina12:SeparacionIndemnizacion[@IngresoAcumulable]");
                Esquema.validarValorAtributo(IngresoNoAcumulable, "nomina12:Nomina/nomina12:Percepciones/nomina12:SeparacionIndemnizacion[@IngresoNoAcumulable]");
                if (Esquema.Errores.Mensajes.Count > 0) return;

                Nomina.Percepciones.SeparacionIndemnizacion = new NominaPercepcionesSeparacionIndemnizacion();
                Nomina.Percepciones.SeparacionIndemnizacion.TotalPagado = Convert.ToDecimal(TotalPagado);
                Nomina.Percepciones.SeparacionIndemnizacion.NumAñosServicio = Convert.ToInt16(NumAñosServicio);
                Nomina.Percepciones.SeparacionIndemnizacion.UltimoSueldoMensOrd = Convert.ToDecimal(UltimoSueldoMensOrd);
                Nomina.Percepciones.SeparacionIndemnizacion.IngresoAcumulable = Convert.ToDecimal(IngresoAcumulable);
                Nomina.Percepciones.SeparacionIndemnizacion.IngresoNoAcumulable = Convert.ToDecimal(IngresoNoAcumulable);
            }
        }

        /// <summary>
        /// Each call creates a new Deducciones object, so totals set by an earlier call are lost.
        /// It has no precondition, unlike Deduccion.
        /// </summary>
        public void agregarNominaDeducciones12(string TotalOtrasDeducciones, string TotalImpuestosRetenidos)
        {
            if (Esquema.Errores.Mensajes.Count > 0) return;

            Esquema.validarValorAtributo(TotalOtrasDeducciones, "nomina12:Nomina/nomina12:Deducciones[@TotalOtrasDeducciones]");
            Esquema.validarValorAtributo(TotalImpuestosRetenidos, "nomina12:Nomina/nomina12:Deducciones[@TotalImpuestosRetenidos]");
            if (Esquema.Errores.Mensajes.Count > 0) return;

            Nomina.Deducciones = new NominaDeducciones();
            // Optional totals follow the pattern value plus Specified flag. An empty string means
            // the attribute is absent.
            if (!string.IsNullOrEmpty(TotalOtrasDeducciones)) Nomina.Deducciones.TotalOtrasDeducciones = (string.IsNullOrEmpty(TotalOtrasDeducciones) ? 0 : Convert.ToDecimal(TotalOtrasDeducciones));
            Nomina.Deducciones.TotalOtrasDeduccionesSpecified = !string.IsNullOrEmpty(TotalOtrasDeducciones);
            if (!string.IsNullOrEmpty(TotalImpuestosRetenidos)) Nomina.Deducciones.TotalImpuestosRetenidos = (string.IsNullOrEmpty(TotalImpuestosRetenidos) ? 0 : Convert.ToDecimal(TotalImpuestosRetenidos));
            Nomina.Deducciones.TotalImpuestosRetenidosSpecified = !string.IsNullOrEmpty(TotalImpuestosRetenidos);
        }

        /// <summary>
        /// Deducciones must exist first. Each Deduccion goes into ListaNominaDeduccionesDeduccion,
        /// not into the Deducciones object itself.
        /// </summary>
        public void agregarNominaDeduccionesDeduccion12(string TipoDeduccion, string Clave, string Concepto, string Importe)
        {
            if (Esquema.Errores.Mensajes.Count > 0) return;

            if (Nomina.Deducciones == null)
            {
                Esquema.Errores.Mensajes.Add("Antes de agregar un elemento 'Deduccion' primero debe agregar un elemento 'Nomina.Deducciones'.");
            }
            else
            {
                Esquema.validarValorAtributo(TipoDeduccion, "nomina12:Nomina/nomina12:Deducciones/nomina12:Deduccion[@TipoDeduccion]");
                Esquema.validarValorAtributo(Clave, "nomina12:Nomina/nomina12:Deducciones/nomina12:Deduccion[@Clave]");
                Esquema.validarValorAtributo(Concepto, "nomina12:Nomina/nomina12:Deducciones/nomina12:Deduccion[@Concepto]");
                Esquema.validarValorAtributo(Importe, "nomina12:Nomina/nomina12:Deducciones/nomina12:Deduccion[@Importe]");
                if (Esquema.Errores.Mensajes.Count > 0) return;

                NominaDeduccionesDeduccion deduccion = new NominaDeduccionesDeduccion();
                deduccion.TipoDeduccion = (c_TipoDeduccion)Enum.Parse(typeof(c_TipoDeduccion), "Item" + TipoDeduccion, true);
                deduccion.Clave = Clave;
                deduccion.Concepto = Concepto;
                deduccion.Importe = Convert.ToDecimal(Importe);

                ListaNominaDeduccionesDeduccion.Add(deduccion);
            }
        }

        /// <summary>
        /// No parent element is required. Each call appends a new OtroPago, which becomes the
        /// target of later SubsidioAlEmpleo or CompensacionSaldosAFavor calls.
        /// </summary>
        public void agregarNominaOtrosPagosOtroPago12(string TipoOtroPago, string Clave, string Concepto, string Importe)
        {
            if (Esquema.Errores.Mensajes.Count > 0) return;

            Esquema.validarValorAtributo(TipoOtroPago, "nomina12:Nomina/nomina12:OtrosPagos/nomina12:OtroPago[@TipoOtroPago]");
            Esquema.validarValorAtributo(Clave, "nomina12:Nomina/nomina12:OtrosPagos/nomina12:OtroPago[@Clave]");
            Esquema.validarValorAtributo(Concepto, "nomina12:Nomina/nomina12:OtrosPagos/nomina12:OtroPago[@Concepto]");
            Esquema.validarValorAtributo(Importe, "nomina12:Nomina/nomina12:OtrosPagos/nomina12:OtroPago[@Importe]");
            if (Esquema.Errores.Mensajes.Count > 0) return;

            List<NominaOtroPago> lpo = ListaNominaOtroPago;

            NominaOtroPago po = new NominaOtroPago();
            po.TipoOtroPago = (c_TipoOtroPago)Enum.Parse(typeof(c_TipoOtroPago), "Item" + TipoOtroPago, true);
            po.Clave = Clave;
            po.Concepto = Concepto;
            po.Importe = Convert.ToDecimal(Importe);

            lpo.Add(po);
        }

        public void agregarNominaOtrosPagosOtroPagoSubsidioAlEmpleo12(string SubsidioCausado)
        {
            if (Esquema.Errores.Mensajes.Count > 0) return;

            if (ListaNominaOtroPago.Count == 0)
            {
                Esquema.Errores.Mensajes.Add("Para agregar un elemento 'SubsidioAlEmpleo' primero debe agregar un elemento 'NominaOtroPago'.");
            }
            else
            {
                Esquema.validarValorAtributo(SubsidioCausado, "nomina12:Nomina/nomina12:OtrosPagos/nomina12:OtroPago/nomina12:SubsidioAlEmpleo[@SubsidioCausado]");
                if (Esquema.Errores.Mensajes.Count > 0) return;

                // Attaches to the last OtroPago only and replaces any SubsidioAlEmpleo it already
                // had.
                ListaNominaOtroPago[ListaNominaOtroPago.Count - 1].SubsidioAlEmpleo = new NominaOtroPagoSubsidioAlEmpleo()
                {
                    SubsidioCausado = Convert.ToDecimal(SubsidioCausado)
                };
            }
        }

        public void agregarNominaOtrosPagosOtroPagoCompensacionSaldosAFavor12(string SaldoAFavor, string Año, string RemanenteSalFav)
        {
            if (Esquema.Errores.Mensajes.Count > 0) return;

            if (ListaNominaOtroPago.Count == 0)
            {
                Esquema.Errores.Mensajes.Add("Para agregar un elemento 'CompensacionSaldosAFavor' primero debe agregar un elemento 'NominaOtroPago'.");
            }
            else
            {
                Esquema.validarValorAtributo(SaldoAFavor, "nomina12:Nomina/nomina12:OtrosPagos/nomina12:OtroPago/nomina12:CompensacionSaldosAFavor[@SaldoAFavor]");
                Esquema.validarValorAtributo(Año, "nomina12:Nomina/nomina12:OtrosPagos/nomina12:OtroPago/nomina12:CompensacionSaldosAFavor[@Año]");
                Esquema.validarValorAtributo(RemanenteSalFav, "nomina12:Nomina/nomina12:OtrosPagos/nomina12:OtroPago/nomina12:CompensacionSaldosAFavor[@RemanenteSalFav]");
                if (Esquema.Errores.Mensajes.Count > 0) return;

                // Attaches to the last OtroPago only. All three values are required, and Año is
                // stored as Int16.
                ListaNominaOtroPago[ListaNominaOtroPago.Count - 1].CompensacionSaldosAFavor = new NominaOtroPagoCompensacionSaldosAFavor()
                {
                    SaldoAFavor = Convert.ToDecimal(SaldoAFavor),
                    Año = Convert.ToInt16(Año),
                    RemanenteSalFav = Convert.ToDecimal(RemanenteSalFav)
                };
            }
        }

        public void agregarNominaIncapacidadesIncapacidad12(string DiasIncapacidad, string TipoIncapacidad, string ImporteMonetario)
        {
            if (Esquema.Errores.Mensajes.Count > 0) return;

            Esquema.validarValorAtributo(DiasIncapacidad, "nomina12:Nomina/nomina12:Incapacidades/nomina12:Incapacidad[@DiasIncapacidad]");
            Esquema.validarValorAtributo(TipoIncapacidad, "nomina12:Nomina/nomina12:Incapacidades/nomina12:Incapacidad[@TipoIncapacidad]");
            Esquema.validarValorAtributo(ImporteMonetario, "nomina12:Nomina/nomina12:Incapacidades/nomina12:Incapacidad[@ImporteMonetario]");
            if (Esquema.Errores.Mensajes.Count > 0) return;

            NominaIncapacidad incapacidad = new NominaIncapacidad();
            incapacidad.DiasIncapacidad = Convert.ToInt16(DiasIncapacidad);
            incapacidad.TipoIncapacidad = (c_TipoIncapacidad)Enum.Parse(typeof(c_TipoIncapacidad), "Item" + TipoIncapacidad, true);
            // ImporteMonetario is optional. When it is empty the value is 0 and it is flagged as
            // absent.
            incapacidad.ImporteMonetario = string.IsNullOrEmpty(ImporteMonetario) ? 0 : Convert.ToDecimal(ImporteMonetario);
            incapacidad.ImporteMonetarioSpecified = !string.IsNullOrEmpty(ImporteMonetario);

            ListaNominaIncapacidad.Add(incapacidad);
        }

        /// <summary>
        /// Returns an ISO 8601 style duration between the start date and the end date, counting
        /// both ends. If Antiguedad contains "W" the result is whole weeks, otherwise years, months
        /// and days. Empty inputs give "". If a date cannot be parsed, the Antiguedad that was
        /// passed in is returned unchanged.
        /// </summary>
        public string CalcularAntiguedad(string FechaInicioRelLab, string FechaFinPago, string Antiguedad)
        {
            if (string.IsNullOrEmpty(Antiguedad) || string.IsNullOrEmpty(FechaInicioRelLab) || string.IsNullOrEmpty(FechaFinPago)) return "";

            try
            {
                string a = "P";
                DateTime fini = DateTime.Parse(FechaInicioRelLab);
                DateTime ffin = DateTime.Parse(FechaFinPago);
                if (Antiguedad.Contains("W"))
                {
                    // The +1 counts both the first and the last day. For example, 2020-01-01 to
                    // 2020-01-14 is 13 days, plus 1 is 14, and 14 / 7 gives "P2W". Leftover days
                    // below a full week are dropped.
                    double d1 = (ffin - fini).TotalDays + 1;
                    double dias = Math.Floor(d1 / 7);
                    a = a + dias.ToString() + "W";
                }
                else
                {
                    // Moving the end one day later makes the end date count as a worked day. For
                    // example, 2020-01-15 to 2021-03-20 is measured to 2021-03-21 and gives
                    // "P1Y2M6D".
                    ffin = ffin.AddDays(1);

                    int a1 = ffin.Year - fini.Year;
                    // The year difference is one too high when the anniversary has not yet been
                    // reached. For example, 2020-03-20 to 2021-03-11 gives 0 years, not 1.
                    if (fini.AddYears(a1) > ffin) a1--;
                    fini = fini.AddYears(a1);
                    int m1 = ffin.Month - fini.Month;
                    if (m1 == 0)
                    {
                        // Reached only when the year was stepped back, so the same month number
                        // means almost a full year. In the 2020-03-20 to 2021-03-11 case, m1
                        // becomes -1 and then 11, and the result is "P11M19D".
                        if (fini.Year < ffin.Year)
                        {
                            if (ffin <= fini)
                            {
                                m1 = 12;
                                if (a1 > 0)
                                {
                                    a1--;
                                    fini = fini.AddYears(-1);
                                }
                            }
                            else m1--;
                        }
                    }

                    // A negative month difference wraps around the year. For example, a start in
                    // November and an end in February gives -9 + 12 = 3.
                    if (m1 < 0) m1 += 12;
                    // Months are counted only when the day of the month has been reached. If
                    // adding them would pass the end date, one month is removed.
                    if (fini.AddMonths(m1) > ffin) m1--;
                    fini = fini.AddMonths(m1);

                    // A whole number of years with no leftover months is written as one fewer year
                    // plus 12 months. For example, 2020-01-15 to 2021-01-20 gives "P12M6D", not
                    // "P1Y6D".
                    if (a1 > 0 && m1 == 0)
                    {
                        a1--;
                        m1 = 12;
                    }

                    // After whole years and months are removed, fewer than 31 days remain, so the
                    // Int16 conversion cannot overflow.
                    int d1 = Convert.ToInt16((ffin - fini).Days);

                    // Zero years and zero months are left out. Days are always written, even when
                    // they are 0.
                    if (a1 > 0) a += a1.ToString() + "Y";
                    if (m1 > 0) a += m1.ToString() + "M";
                    a = a + d1.ToString() + "D";
                }

                Antiguedad = a;
            }
            catch { }

            // On a parse error the empty catch leaves Antiguedad as it was passed in.
            return Antiguedad;
        }
        #endregion

        #region Propiedades
        /// <summary>
        /// Obtiene o establece el objeto de datos que se convertirá a PDF
        /// </summary>
        public DataSet ObjDataSetPDF
        {
            get { return _objDataSetPDF; }
            set { _objDataSetPDF = value; }
        }
        /// <summary>
        /// Si se genera o timbra el comprobante y existe un error, esta propiedad puede ser consultada para obtener el número del error
        /// </summary>
        public int CodigoError
        {
            get { return _codigoError; }
        }
        /// <summary>
        /// Retorna el mensaje de error
        /// </summary>
        public string MensajeError
        {
            get { return _mensajeError; }
        }
        /// <summary>
        /// Obtiene o establece el documento XML a timbrar
        /// </summary>
        public string Xml
        {
            get { return _xml; }
            // Setting the input XML also overwrites the stamped XML, so XmlTimbrado returns the
            // input until it is replaced.
            set { _xml = value;_xmlTimbrado = value; }
        }
        /// <summary>
        /// Obtiene el XML timbrado
        /// </summary>
        public string XmlTimbrado
        {
            get { return _xmlTimbrado; }
        }
        /// <summary>
        /// Obtiene o establece el número de decimales que tendrá el CFDI, de 2 a 6
        /// </summary>
        public int Decimales
        {
            get { return this._decimales; }
            set
            {
                // Values outside 2 to 6 are ignored without an error, and the previous number of
                // decimals is kept.
                if (value >= 2 && value <= 6) { this._decimales = value; }
            }
        }
        /// <summary>
        /// Obtiene o establece la cadena original del CFDI de tipo nómina
        /// </summary>
        public string CadenaOriginal
        {
            get { return _cadenaOriginal; }
            set { _cadenaOriginal = value; }
        }
        /// <summary>
        /// Obtiene la cadena del timbre fiscal, aplica para todos los CFDI
        /// </summary>
        public string CadenaTimbre
        {
            get { return _cadenaTimbre; }
        }
        /// <summary>
        /// Obtiene el sello digital representado como una cadena
        /// </summary>
        public string SelloEmisor
        {
            get { return _sello; }
        }
        /// <summary>
        /// Obtiene los valores estructurados para activar el protocolo de cancelación
        /// </summary>
        public WSGeneraCFDI.StructCancel structCancelacion
        {
            get { return _cancelacion; }
        }
        /// <summary>
        /// Obtiene la serie del comprobante
        /// </summary>
        public string Serie
        {
            get { return _serie; }
        }
        /// <summary>
        /// Obtiene el folio del comprobante
        /// </summary>
        public string Folio
        {
            get { return _folio; }
        }
        /// <summary>
        /// Obtiene la fecha de emisión del comprobante
        /// </summary>
        public string FechaEmision
        {
            get { return _fechaEmision; }
        }
        /// <summary>
        /// Obtiene el UUID timbrado
        /// </summary>
        public string UUID
        {
            get { return _uuid; }
        }        
        /// <summary>
        /// Obtiene la fecha de timbrado asignado por el PAC a partir del timbre fiscal digital
        /// </summary>
        public string FechaTimbrado
        {
            get { return _fechaTimbrado; }
        }
        /// <summary>
        /// Obtiene el número de certificado del proveedor de certificación de comprobantes fiscales, a partir del timbre fiscal digital
        /// </summary>
        public string NoCertificadoPac
        {
            get { return _noCertificadoPac; }
        }
        /// <summary>
        /// Obtiene el número de certificado del emisor, se obtiene de manera directa del comprobante timbrado
        /// </summary>
        public string NoCertificado
        {
            get { return _noCert; }
        }
        /// <summary>
        /// Obtiene la cadena en Base 64 del certificado del emisor, se obtiene de manera directa del comprobante timbrado
        /// </summary>
        public string Certificado
        {
            get { return _base64Cert; }
        }
        /// <summary>
        /// Obtiene el número de sello digital del emisor, calculado por el propio emisor y atributo obligatorio del comprobante
        /// </summary>
        public string SelloCfdi
        {
            // Returns the same field as SelloEmisor.
            get { return _sello; }
        }
        /// <summary>
        /// Obtiene el número de sello digital del SAT, calculado por el PAC y atributo obligatorio del timbre fiscal digital
        /// </summary>
        public string SelloSat
        {
            get { return _selloSat; }
        }
        /// <summary>
        /// Obtiene el correo electrónico asignado
        /// </summary>
        public string Correo
        {
            get { return _correo; }
        }
        /// <summary>
        /// Indica si se agregó el complemento de Nómina 1.2 al comprobante
        /// </summary>
        public bool EsNomina
        {
            get { return _agregadoNomina12; }
        }
        /// <summary>
        /// Obtiene el nombre del receptor del comprobante
        /// </summary>
        public string NombreReceptor
        {
            get { return _nombreEmpleado; }
        }
        /// <summary>
        /// Establece el usuario asignado para usar Paypal
        /// </summary>
        public string UsuarioPayPal
        {
            get { return _usuarioPayPal; }
            set { _usuarioPayPal = value; }
        }
        /// <summary>
        /// Obtiene el texto de la información adicional obtenida del comprobante timbrado
        /// </summary>
        public string InfoAdicional
        {
            get { return _infoAdicional; }
        }
        /// <summary>
        /// Obtiene o establece la ruta del archivo XSLT, se usa en los comprobantes de tipo nomina
        /// </summary>
        public string RutaXslt
        {
            get { return _rutaXslt; }
            set { _rutaXslt = value; }
        }
        /// <summary>
        /// Obtiene o establece valores opcionales del comprobante
        /// </summary>
        public string Observacion
        {
            get { return _observacion; }
            set { _observacion = value; }
        }
        /// <summary>
        /// Obtiene o establece los valores del layout en el pdf
        /// </summary>
        public bool Candado
        {
            get { return _candado; }
            set { _candado = value; }
        }
        /// <summary>
        /// Asigna la cadena del certificado del emisor en Base 64, obligatorio antes de generar el comprobante
        /// </summary>
        /// <param name="certificadoBase64">Cadena en Base 64</param>
        public void agregarCertificadoBase64(string certificadoBase64)
        {
            // Only the empty string is rejected here. A null value goes on to validation.
            if (certificadoBase64 == "")
            {
                _codigoError = 110;
                _mensajeError = "Faltan parámetros en el Certificado: No se ha agregado el certificado";
            }
            else
            {
                validaCertificado(certificadoBase64);

                // Any error message present at this point clears the certificate, including one
                // left by an earlier call. A later agregarComprobante call then fails with code
                // 311.
                if (_mensajeError != "")
                { _base64Cert = ""; }
            }
        }
        /// <summary>
        /// Agrega la ruta del certificado del emisor en formato .cer, obligatorio antes de generar el comprobante
        /// </summary>
        /// <param name="rutaCer">Ruta del certificado del emisor</param>
        public void agregarCertificado(string rutaCer)
        {
            // Error codes: 511 if the file does not exist, 503 if reading fails. Otherwise the
            // bytes are Base64-encoded and validated the same way as agregarCertificadoBase64.
            if (!File.Exists(rutaCer))
            {
                _codigoError = 511;
                _mensajeError = "La ruta del certificado no existe";
                return;
            }

            string cerBtye64;
            try
            {
                byte[] cer = File.ReadAllBytes(rutaCer);
                cerBtye64 = Convert.ToBase64String(cer);
            }
            catch (Exception ex)
            {
                _codigoError = 503;
                _mensajeError = "Error al leer el certificado: " + ex.Message;
                return;
            }
            agregarCertificadoBase64(cerBtye64);
        }
        /// <summary>
        /// Agrega el nodo de comprobante en el nuevo estándar 4.0
        /// </summary>
        /// <param name="Serie">Serie usada en el comprobante</param>
        /// <param name="Folio">Folio usado en el comprobante</param>
        /// <param name="Fecha">Fecha de emisión en formato AAAA-MM-DDThh:mm:ss</param>
        /// <param name="FormaDePago">Texto descriptivo de la forma de pago o clave de la forma de pago</param>
        /// <param name="CondicionesDePago">Texto descriptivo de las condiciones de pago</param>
        /// <param name="SubTotal">Subtotal del comprobante sin descuento</param>
        /// <param name="Descuento">Descuento del comprobante</param>
        /// <param name="Moneda">Descripción o clave del tipo de moneda utilizada como divisa en el comprobante</param>
        /// <param name="TipoCambio">Solamente requerida si el tipo de moneda es diferente a MXN, el valor descriptivo debe indicar la cantidad de pesos por unidad en el campo de moneda</param>
        /// <param name="Total">Total del comprobante incluyendo descuento</param>
        /// <param name="TipoDeComprobante">"I", "E", "P", "N"</param>
        /// <param name="MetodoPago">PUE, PPD</param>
        /// <param name="LugarExpedicion">Código postal del domicilio del emisor</param>
        /// <param name="Confirmacion">Utilizada en el estándar de pagos v2.0</param>
        public void agregarComprobante40(string Serie, string Folio, string Fecha, string FormaDePago, string CondicionesDePago,
                                            double SubTotal, double Descuento, string Moneda, string TipoCambio, double Total,
                                            string TipoDeComprobante, string MetodoPago, string LugarExpedicion, string Confirmacion, string Exportacion)
        {
            // Does nothing if an earlier step already recorded an error. A certificate must have
            // been added successfully first.
            if (_mensajeError != "") return;

            if (_base64Cert == "")
            {
                _codigoError = 311;
                _mensajeError = "Debe agregar un certificado válido para continuar: " + _mensajeError;
                return;
            }

            _serie = Serie;
            _folio = Folio;
            _fechaEmision = Fecha;
            _moneda = Moneda;
            _tipoCambio = TipoCambio;
            // Set only by the 4.0 builder. agregarComprobante33 does not clear it.
            _version40 = true;

            // Each call starts a new stream and writer, so anything written by an earlier
            // comprobante on this instance is no longer referenced.
            _memory = new MemoryStream();
            // UTF8Encoding(false) writes no byte order mark. The XML declaration is written by
            // hand on the next lines.
            _xmlWrite = new XmlTextWriter(_memory, new UTF8Encoding(false));
            _xmlWrite.Formatting = Formatting.Indented;
            _xmlWrite.WriteProcessingInstruction("xml", "version= '1.0' encoding= 'UTF-8'");
            // The Comprobante start tag is left open so that the nodes added by later calls become
            // its children.
            _xmlWrite.WriteStartElement("cfdi:Comprobante"); // Primer nodo
            _xmlWrite.WriteAttributeString("xmlns:cfdi", "http://www.sat.gob.mx/cfd/4");
            _xmlWrite.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
            _xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/cfd/4 http://www.sat.gob.mx/sitio_internet/cfd/4/cfdv40.xsd");
            _xmlWrite.WriteAttributeString("Version", "4.0");
            if (!string.IsNullOrEmpty(Serie)) _xmlWrite.WriteAttributeString("Serie", Serie);
            if (!string.IsNullOrEmpty(Folio)) _xmlWrite.WriteAttributeString("Folio", Folio);
            _xmlWrite.WriteAttributeString("Fecha", Fecha);
            // Sello is written empty at this point. The certificate attributes come from the
            // values set when the certificate was added.
            _xmlWrite.WriteAttributeString("Sello", "");
            if (!string.IsNullOrEmpty(FormaDePago)) _xmlWrite.WriteAttributeString("FormaPago", FormaDePago);
            _xmlWrite.WriteAttributeString("NoCertificado", _noCert);
            _xmlWrite.WriteAttributeString("Certificado", _base64Cert);
            if (!string.IsNullOrEmpty(CondicionesDePago)) _xmlWrite.WriteAttributeString("CondicionesDePago", CondicionesDePago);
            // Payment comprobantes ("P") always carry a SubTotal and Total of "0", whatever values
            // are passed in.
            if (TipoDeComprobante == "P")
                _xmlWrite.WriteAttributeString("SubTotal", "0");
            else if (TipoDeComprobante == "T" && Moneda == "XXX")
                _xmlWrite.WriteAttributeString("SubTotal", SubTotal.ToString());
            else
            {
                // MXN, USD and EUR amounts always use 2 decimals. Any other currency uses
                // Decimales (2 to 6).
                if (Moneda == "MXN" || Moneda == "USD" || Moneda == "EUR")
                    _xmlWrite.WriteAttributeString("SubTotal", FormatoNumero(SubTotal, 2));
                else
                    _xmlWrite.WriteAttributeString("SubTotal", FormatoNumero(SubTotal, this._decimales));
            }
            // A discount of exactly 0 leaves out the Descuento attribute.
            if (Descuento != 0)
            {
                if (Moneda == "MXN" || Moneda == "USD" || Moneda == "EUR")
                    _xmlWrite.WriteAttributeString("Descuento", FormatoNumero(Descuento, 2));
                else
                    _xmlWrite.WriteAttributeString("Descuento", FormatoNumero(Descuento, this._decimales));
            }
            _xmlWrite.WriteAttributeString("Moneda", Moneda);
            // TipoCambio is written exactly as given, with no formatting.
            if (!string.IsNullOrEmpty(TipoCambio)) _xmlWrite.WriteAttributeString("TipoCambio", TipoCambio);
            if (TipoDeComprobante == "P")
                _xmlWrite.WriteAttributeString("Total", "0");
            else if (TipoDeComprobante == "T" && Moneda == "XXX")
                _xmlWrite.WriteAttributeString("Total", Total.ToString());
            else
            {
                if (Moneda == "MXN" || Moneda == "USD" || Moneda == "EUR")
                    _xmlWrite.WriteAttributeString("Total", FormatoNumero(Total, 2));
                else
                    _xmlWrite.WriteAttributeString("Total", FormatoNumero(Total, this._decimales));
            }
            _xmlWrite.WriteAttributeString("TipoDeComprobante", TipoDeComprobante);
            // Exportacion is written even when it is empty. This attribute exists only in the 4.0
            // builder.
            _xmlWrite.WriteAttributeString("Exportacion", Exportacion);
            if (!string.IsNullOrEmpty(MetodoPago)) _xmlWrite.WriteAttributeString("MetodoPago", MetodoPago);
            _xmlWrite.WriteAttributeString("LugarExpedicion", LugarExpedicion);
            if (!string.IsNullOrEmpty(Confirmacion)) _xmlWrite.WriteAttributeString("Confirmacion", Confirmacion);

            // Records Comprobante as the last node opened, for the calls that add the following
            // nodes.
            _nodoAnterior = "Comprobante";
        }

        /// <summary>
        /// Agrega el nodo de comprobante en el nuevo estándar 3.3
        /// </summary>
        /// <param name="Serie">Serie usada en el comprobante</param>
        /// <param name="Folio">Folio usado en el comprobante</param>
        /// <param name="Fecha">Fecha de emisión en formato AAAA-MM-DDThh:mm:ss</param>
        /// <param name="FormaDePago">Texto descriptivo de la forma de pago o clave de la forma de pago</param>
        /// <param name="CondicionesDePago">Texto descriptivo de las condiciones de pago</param>
        /// <param name="SubTotal">Subtotal del comprobante sin descuento</param>
        /// <param name="Descuento">Descuento del comprobante</param>
        /// <param name="Moneda">Descripción o clave del tipo de moneda utilizada como divisa en el comprobante</param>
        /// <param name="TipoCambio">Solamente requerida si el tipo de moneda es diferente a MXN, el valor descriptivo debe indicar la cantidad de pesos por unidad en el campo de moneda</param>
        /// <param name="Total">Total del comprobante incluyendo descuento</param>
        /// <param name="TipoDeComprobante">"I", "E", "P", "N"</param>
        /// <param name="MetodoPago">PUE, PPD</param>
        /// <param name="LugarExpedicion">Código postal del domicilio del emisor</param>
        /// <param name="Confirmacion">Utilizada en el estándar de pagos v2.0</param>
        public void agregarComprobante33(string Serie, string Folio, string Fecha, string FormaDePago, string CondicionesDePago,
                                            double SubTotal, double Descuento, string Moneda, string TipoCambio, double Total,
                                            string TipoDeComprobante, string MetodoPago, string LugarExpedicion, string Confirmacion)
        {
            // Same rules as agregarComprobante40, but with the cfd/3 namespace and schema, no
            // Exportacion, and without setting _version40.
            if (_mensajeError != "") return;

            if (_base64Cert == "")
            {
                _codigoError = 311;
                _mensajeError = "Debe agregar un certificado válido para continuar: " + _mensajeError;
                return;
            }

            _serie = Serie;
            _folio = Folio;
            _fechaEmision = Fecha;
            _moneda = Moneda;
            _tipoCambio = TipoCambio;

            _memory = new MemoryStream();
            _xmlWrite = new XmlTextWriter(_memory, new UTF8Encoding(false));
            _xmlWrite.Formatting = Formatting.Indented;
            _xmlWrite.WriteProcessingInstruction("xml", "version= '1.0' encoding= 'UTF-8'");
            _xmlWrite.WriteStartElement("cfdi:Comprobante"); // Primer nodo
            _xmlWrite.WriteAttributeString("xmlns:cfdi", "http://www.sat.gob.mx/cfd/3");
            _xmlWrite.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
            _xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/cfd/3 http://www.sat.gob.mx/sitio_internet/cfd/3/cfdv33.xsd");
            _xmlWrite.WriteAttributeString("Version", "3.3");
            if (!string.IsNullOrEmpty(Serie)) _xmlWrite.WriteAttributeString("Serie", Serie);
            if (!string.IsNullOrEmpty(Folio)) _xmlWrite.WriteAttributeString("Folio", Folio);
            _xmlWrite.WriteAttributeString("Fecha", Fecha);
            _xmlWrite.WriteAttributeString("Sello", "");
            if (!string.IsNullOrEmpty(FormaDePago)) _xmlWrite.WriteAttributeString("FormaPago", FormaDePago);
            _xmlWrite.WriteAttributeString("NoCertificado", _noCert);
            _xmlWrite.WriteAttributeString("Certificado", _base64Cert);
            if (!string.IsNullOrEmpty(CondicionesDePago)) _xmlWrite.WriteAttributeString("CondicionesDePago", CondicionesDePago);
            // Same amount rules as in 4.0: "P" writes "0", "T" with "XXX" is unformatted, and MXN,
            // USD and EUR use 2 decimals.
            if (TipoDeComprobante == "P")
                _xmlWrite.WriteAttributeString("SubTotal", "0");
            else if (TipoDeComprobante == "T" && Moneda == "XXX")
                _xmlWrite.WriteAttributeString("SubTotal", SubTotal.ToString());
            else
            {
                if (Moneda == "MXN" || Moneda == "USD" || Moneda == "EUR")
                    _xmlWrite.WriteAttributeString("SubTotal", FormatoNumero(SubTotal, 2));
                else
                    _xmlWrite.WriteAttributeString("SubTotal", FormatoNumero(SubTotal, this._decimales));
            }
            if (Descuento != 0)
            {
                if (Moneda == "MXN" || Moneda == "USD" || Moneda == "EUR")
                    _xmlWrite.WriteAttributeString("Descuento", FormatoNumero(Descuento, 2));
                else
                    _xmlWrite.WriteAttributeString("Descuento", FormatoNumero(Descuento, this._decimales));
            }
            _xmlWrite.WriteAttributeString("Moneda", Moneda);
            if (!string.IsNullOrEmpty(TipoCambio)) _xmlWrite.WriteAttributeString("TipoCambio", TipoCambio);
            if (TipoDeComprobante == "P")
                _xmlWrite.WriteAttributeString("Total", "0");
            else if (TipoDeComprobante == "T" && Moneda == "XXX")
                _xmlWrite.WriteAttributeString("Total", Total.ToString());
            else
            {
                if (Moneda == "MXN" || Moneda == "USD" || Moneda == "EUR")
                    _xmlWrite.WriteAttributeString("Total", FormatoNumero(Total, 2));
                else
                    _xmlWrite.WriteAttributeString("Total", FormatoNumero(Total, this._decimales));
            }
            _xmlWrite.WriteAttributeString("TipoDeComprobante", TipoDeComprobante);
            if (!string.IsNullOrEmpty(MetodoPago)) _xmlWrite.WriteAttributeString("MetodoPago", MetodoPago);
            _xmlWrite.WriteAttributeString("LugarExpedicion", LugarExpedicion);
            if (!string.IsNullOrEmpty(Confirmacion)) _xmlWrite.WriteAttributeString("Confirmacion", Confirmacion);

            _nodoAnterior = "Comprobante";
        }
        #endregion
    }
}
