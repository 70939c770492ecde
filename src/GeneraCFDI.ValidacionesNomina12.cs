/*
 * Validates the nomina12 payroll complement of a CFDI document already loaded into the class. Each
 * private method reads the shared nodes nodeNomina, nodeNomEmi, nodeNomRec and nodeNomPer through
 * the namespace manager cfdiNS, and checks attributes against catalog lookups (the cat* methods),
 * RegexValido patterns, recomputed totals and, for RFCs, the ConsultaRFCInscrito lookup. A failed
 * rule does not stop validation; it passes a numeric code to AgregarError, so one document can
 * collect several codes, sometimes the same one twice. nom_LeerTotalesPercepciones copies the
 * Percepciones totals into class fields that the later TotalSueldos, TotalSeparacionIndemnizacion,
 * TotalJubilacionPensionRetiro, TotalGravado and TotalExento checks compare against, so it has to
 * run before them. Attributes read without a null check are expected to be present, because
 * reading Value on a missing one throws NullReferenceException.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Linq.Expressions;
using System.Data;
using System.Data.Sql;
using System.Drawing.Imaging;
using System.Globalization;
using System.Xml;
using Gma.QrCodeNet.Encoding;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Text.RegularExpressions;
using System.Net.Sockets;

namespace CYVEVIK
{
    public partial class GeneraCFDI
    {
        #region nomina

        /// <summary>
        /// TipoNomina must be in the catalog (58). A value of "O" needs a PeriodicidadPago that
        /// RegexValido matches against 0[1-9], such as "04" (59). A value of "E" needs exactly "99"
        /// (60). TipoNomina and PeriodicidadPago are read without null checks.
        /// </summary>
        private void nom_TipoNomina()
        {
            int PIdNumeroError = 27;
            XmlAttribute attTipoNomina = nodeNomina.Attributes["TipoNomina"];
            if (!catTipoNomina(attTipoNomina.Value))
                AgregarError(58);
            if (attTipoNomina.Value == "O" && !RegexValido(nodeNomRec.Attributes["PeriodicidadPago"].Value, "0[1-9]"))
                AgregarError(59);
            if (attTipoNomina.Value == "E" && nodeNomRec.Attributes["PeriodicidadPago"].Value != "99")
                AgregarError(60);
        }

        /// <summary>
        /// Compares the two dates as strings with String.Compare. This puts them in date order only
        /// while both share the same fixed-width, year-first layout: "2017-01-31" as the start and
        /// "2017-01-15" as the end records error 61, and equal dates pass.
        /// </summary>
        private void nom_FechaPago()
        {
            int PIdNumeroError = 28;
            if (String.Compare(nodeNomina.Attributes["FechaInicialPago"].Value, nodeNomina.Attributes["FechaFinalPago"].Value) > 0)
                AgregarError(61);
        }

        /// <summary>
        /// When a Percepciones node exists, its subtotals must add up to the TotalPercepciones
        /// attribute of the Nomina node, with each absent subtotal counting as 0. For example,
        /// TotalSueldos 1000 plus TotalSeparacionIndemnizacion 500 requires TotalPercepciones 1500.
        /// Without Percepciones, the TotalPercepciones attribute must be absent (62).
        /// </summary>
        private void nom_TotalPercepciones()
        {
            int PIdNumeroError = 29;
            XmlNode NodoValor = (nodeNomina.SelectSingleNode("nomina12:Percepciones", cfdiNS));
            if (NodoValor != null)
            {
                // These locals shadow the class fields of the same names, so this method does not
                // change the fields read by the Percepciones checks further down.
                decimal decTotalSueldos = 0;
                decimal decTotalSeparacionIndemnizacion = 0;
                decimal decTotalJubilacionPensionRetiro = 0;
                decimal decTotalPercepciones = 0;
                if (NodoValor.Attributes["TotalSueldos"] != null)
                    decTotalSueldos = Convert.ToDecimal(NodoValor.Attributes["TotalSueldos"].Value);
                if (NodoValor.Attributes["TotalSeparacionIndemnizacion"] != null)
                    decTotalSeparacionIndemnizacion = Convert.ToDecimal(NodoValor.Attributes["TotalSeparacionIndemnizacion"].Value);
                if (NodoValor.Attributes["TotalJubilacionPensionRetiro"] != null)
                    decTotalJubilacionPensionRetiro = Convert.ToDecimal(NodoValor.Attributes["TotalJubilacionPensionRetiro"].Value);
                // A missing TotalPercepciones records error 63 and then stays 0 in the comparison
                // below. Error 63 is therefore recorded a second time unless the subtotals also
                // sum to 0.
                if (nodeNomina.Attributes["TotalPercepciones"] != null)
                    decTotalPercepciones = Convert.ToDecimal(nodeNomina.Attributes["TotalPercepciones"].Value);
                else
                    AgregarError(63);
                if (decTotalPercepciones != (decTotalSueldos + decTotalSeparacionIndemnizacion + decTotalJubilacionPensionRetiro))
                    AgregarError(63);
            }
            else
            {
                if (nodeNomina.Attributes["TotalPercepciones"] != null)
                    AgregarError(62);
            }
        }

        /// <summary>
        /// Same pattern for deductions. With a Deducciones node, TotalOtrasDeducciones plus
        /// TotalImpuestosRetenidos (absent ones count as 0) must equal the Nomina TotalDeducciones,
        /// so 300 + 150 needs 450. A missing TotalDeducciones is treated as 0 after recording error
        /// 65. Without Deducciones, a TotalDeducciones attribute gives error 64.
        /// </summary>
        private void nom_TotalDeducciones()
        {
            int PIdNumeroError = 30;
            XmlNode NodoValor = (nodeNomina.SelectSingleNode("nomina12:Deducciones", cfdiNS));
            if (NodoValor != null)
            {
                decimal decTotalOtrasDeducciones = 0;
                decimal decTotalImpuestosRetenidos = 0;
                decimal decTotalDeducciones = 0;
                if (NodoValor.Attributes["TotalOtrasDeducciones"] != null)
                    decTotalOtrasDeducciones = Convert.ToDecimal(NodoValor.Attributes["TotalOtrasDeducciones"].Value);
                if (NodoValor.Attributes["TotalImpuestosRetenidos"] != null)
                    decTotalImpuestosRetenidos = Convert.ToDecimal(NodoValor.Attributes["TotalImpuestosRetenidos"].Value);
                if (nodeNomina.Attributes["TotalDeducciones"] != null)
                    decTotalDeducciones = Convert.ToDecimal(nodeNomina.Attributes["TotalDeducciones"].Value);
                else
                    AgregarError(65);
                if (decTotalDeducciones != (decTotalOtrasDeducciones + decTotalImpuestosRetenidos))
                    AgregarError(65);
            }
            else
            {
                if (nodeNomina.Attributes["TotalDeducciones"] != null)
                    AgregarError(64);
            }
        }

        /// <summary>
        /// Sums Importe over every OtroPago child and compares the result with TotalOtrosPagos on
        /// the Nomina node. The check runs only when OtrosPagos exists.
        /// </summary>
        private void nom_TotalOtrosPagos()
        {
            int PIdNumeroError = 31;
            XmlNode nodeOtrosPagos = nodeNomina.SelectSingleNode("nomina12:OtrosPagos", cfdiNS);
            if (nodeOtrosPagos != null)
            {
                // This local shadows the class field decTotalOtrosPagos that
                // nom_EmisorMontoRecursoPropio reads, so the sum computed here does not reach that
                // check.
                decimal decTotalOtrosPagos = 0;
                decimal decTotalOtrosPagosAtributo = 0;
                foreach (XmlNode node in nodeOtrosPagos.SelectNodes("nomina12:OtroPago", cfdiNS))
                {
                    decTotalOtrosPagos += Convert.ToDecimal(node.Attributes["Importe"].Value);
                }
                // An absent TotalOtrosPagos stays 0, so it passes only when the Importe values sum
                // to 0. OtroPago amounts of 100.50 and 20, for example, need TotalOtrosPagos
                // 120.50.
                if (nodeNomina.Attributes["TotalOtrosPagos"] != null)
                    decTotalOtrosPagosAtributo = Convert.ToDecimal(nodeNomina.Attributes["TotalOtrosPagos"].Value);
                if (decTotalOtrosPagosAtributo != decTotalOtrosPagos)
                    AgregarError(66);
            }
        }

        /// <summary>
        /// RfcPatronOrigen is optional. When it is given, the text returned by ConsultaRFCInscrito
        /// must contain "Inscrito" as a substring, otherwise error 67 is recorded.
        /// </summary>
        private void nom_EmisorRFC()
        {
            int PIdNumeroError = 32;
            if (nodeNomEmi.Attributes["RfcPatronOrigen"] != null)
            {
                string RespuestaConsultaEmisor = ConsultaRFCInscrito(nodeNomEmi.Attributes["RfcPatronOrigen"].Value);
                if (!RespuestaConsultaEmisor.Contains("Inscrito"))
                    AgregarError(67);
            }
        }

        /// <summary>
        /// Pairs the presence of Curp on the Emisor node with the length of RfcEmisor. Curp
        /// together with a 12-character RFC is an error, and so is no Curp with a 13-character RFC.
        /// Version "3.2" reports codes 18 and 19, version "3.3" reports 41 and 42, and any other
        /// VersionCFDI skips both checks.
        /// </summary>
        private void nom_EmisorCurp()
        {
            int PIdNumeroError = 33;
            if (VersionCFDI == "3.2")
            {
                if (nodeNomEmi.Attributes["Curp"] != null)
                {
                    if (RfcEmisor.Length == 12)
                        AgregarError(18);
                }
                else
                {
                    if (RfcEmisor.Length == 13)
                        AgregarError(19);
                }
            }
            if (VersionCFDI == "3.3")
            {
                if (nodeNomEmi.Attributes["Curp"] != null)
                {
                    if (RfcEmisor.Length == 12)
                        AgregarError(41);
                }
                else
                {
                    if (RfcEmisor.Length == 13)
                        AgregarError(42);
                }
            }

        }

        /// <summary>
        /// A TipoContrato matching 0[1-8] requires RegistroPatronal (68), and any other value
        /// forbids it (69); for example, "09" with RegistroPatronal gives 69. TipoContrato is read
        /// without a null check.
        /// </summary>
        private void nom_EmisorRegistroPatronal()
        {
            int PIdNumeroError = 34;
            if (RegexValido(nodeNomRec.Attributes["TipoContrato"].Value, "0[1-8]"))
            {
                if (nodeNomEmi.Attributes["RegistroPatronal"] == null)
                    AgregarError(68);
            }
            else
            {
                if (nodeNomEmi.Attributes["RegistroPatronal"] != null)
                    AgregarError(69);
            }
            // This test uses the attribute as actually present, not the TipoContrato result above.
            // A forbidden RegistroPatronal therefore also triggers the five receptor checks, and
            // each missing attribute adds its own code from 70 to 74.
            if (nodeNomEmi.Attributes["RegistroPatronal"] != null)
            {
                if (nodeNomRec.Attributes["NumSeguridadSocial"] == null)
                    AgregarError(70);
                if (nodeNomRec.Attributes["FechaInicioRelLaboral"] == null)
                    AgregarError(71);
                if (nodeNomRec.Attributes["Antigüedad"] == null)
                    AgregarError(72);
                if (nodeNomRec.Attributes["RiesgoPuesto"] == null)
                    AgregarError(73);
                if (nodeNomRec.Attributes["SalarioDiarioIntegrado"] == null)
                    AgregarError(74);
            }
        }

        /// <summary>
        /// Driven by the text in leyendaRfcEmisor. When it contains "EntidadSCNF", the EntidadSNCF
        /// child is required (75); when it is non-null and lacks that text, the child is forbidden
        /// (76). A null leyendaRfcEmisor skips both rules.
        /// </summary>
        private void nom_EmisorEntidadSNCF()
        {
            int PIdNumeroError = 35;
            if (leyendaRfcEmisor != null)
                if (leyendaRfcEmisor.Contains("EntidadSCNF"))
                    if (nodeNomEmi.SelectSingleNode("nomina12:EntidadSNCF", cfdiNS) == null)
                        AgregarError(75);
            if (leyendaRfcEmisor != null && !leyendaRfcEmisor.Contains("EntidadSCNF"))
                if (nodeNomEmi.SelectSingleNode("nomina12:EntidadSNCF", cfdiNS) != null)
                    AgregarError(76);
        }

        /// <summary>
        /// When EntidadSNCF exists, its OrigenRecurso is read without a null check and must be in
        /// the catalog. MontoRecursoPropio is required exactly when OrigenRecurso is "IM" (78) and
        /// forbidden for any other value (79).
        /// </summary>
        private void nom_EmisorOrigenRecurso()
        {
            int PIdNumeroError = 36;
            XmlNode nodeEntidadSNCF = nodeNomEmi.SelectSingleNode("nomina12:EntidadSNCF", cfdiNS);
            if (nodeEntidadSNCF != null)
            {
                XmlAttribute attOrigenRecurso = nodeEntidadSNCF.Attributes["OrigenRecurso"];
                //OrigenRecurso debe de ser un valor del catCFDI:t_OrigenRecurso. c_OrigenRecurso
                if (!catOrigenRecurso(attOrigenRecurso.Value))
                    AgregarError(77);
                if (attOrigenRecurso.Value == "IM" && nodeEntidadSNCF.Attributes["MontoRecursoPropio"] == null)
                    AgregarError(78);
                if (attOrigenRecurso.Value != "IM" && nodeEntidadSNCF.Attributes["MontoRecursoPropio"] != null)
                    AgregarError(79);
            }
        }

        /// <summary>
        /// MontoRecursoPropio must be strictly less than the class fields decTotalOtrosPagos plus
        /// decTotalPercepciones. With 1000 + 200, a value of 1200 records error 80 while 1199.99
        /// passes. No method in this document assigns those two fields, so their values come from
        /// whatever ran before this call.
        /// </summary>
        private void nom_EmisorMontoRecursoPropio()
        {
            int PIdNumeroError = 37;
            decimal decMontoRecursoPropio = 0;
            XmlNode nodeEntidadSNCF = nodeNomEmi.SelectSingleNode("nomina12:EntidadSNCF", cfdiNS);
            if (nodeEntidadSNCF != null)
            {
                XmlAttribute attMontoRecursoPropio = nodeEntidadSNCF.Attributes["MontoRecursoPropio"];
                if (attMontoRecursoPropio != null)
                {
                    decMontoRecursoPropio = Convert.ToDecimal(attMontoRecursoPropio.Value);
                    if (decMontoRecursoPropio >= (decTotalOtrosPagos + decTotalPercepciones))
                        AgregarError(80);
                }
            }
        }

        /// <summary>
        /// TipoContrato is required and must be in the catalog (81).
        /// </summary>
        private void nom_ReceptorTipoContrato()
        {
            int PIdNumeroError = 38;
            if (!catTipoContrato(nodeNomRec.Attributes["TipoContrato"].Value))
                AgregarError(81);
        }

        /// <summary>
        /// TipoJornada is optional; only a present value is checked against the catalog.
        /// </summary>
        private void nom_ReceptorTipoJornada()
        {
            int PIdNumeroError = 39;
            if (nodeNomRec.Attributes["TipoJornada"] != null)
            {
                if (!catTipoJornada(nodeNomRec.Attributes["TipoJornada"].Value))
                {
                    AgregarError(82);
                }
            }
        }

        /// <summary>
        /// FechaInicioRelLaboral, when present, must not be later than FechaFinalPago. It uses the
        /// same text comparison as nom_FechaPago, so the same date passes.
        /// </summary>
        private void nom_ReceptorFechaInicioRelLaboral()
        {
            int PIdNumeroError = 40;
            if (nodeNomRec.Attributes["FechaInicioRelLaboral"] != null)
                if (String.Compare(nodeNomRec.Attributes["FechaInicioRelLaboral"].Value, nodeNomina.Attributes["FechaFinalPago"].Value) > 0)
                    AgregarError(83);
        }

        /// <summary>
        /// Checks Antigüedad against the span from FechaInicioRelLaboral to FechaFinalPago, written
        /// either in weeks or as a years/months/days duration. When FechaInicioRelLaboral is
        /// absent, the start falls back to DateTime.MinValue.
        /// </summary>
        private void nom_ReceptorAntigüedad()
        {
            int PIdNumeroError = 41;
            if (nodeNomRec.Attributes["Antigüedad"] != null)
            {
                DateTime datFechaInicioRelLaboral;
                if (nodeNomRec.Attributes["FechaInicioRelLaboral"] != null)
                    datFechaInicioRelLaboral = Convert.ToDateTime(nodeNomRec.Attributes["FechaInicioRelLaboral"].Value);
                else
                {
                    datFechaInicioRelLaboral = DateTime.MinValue;
                }
                DateTime datFechaFinalPago = Convert.ToDateTime(nodeNomina.Attributes["FechaFinalPago"].Value);
                // Removes every "P", leaving values such as "2W" or "1Y2M3D" for the two branches
                // below.
                string strAntiguedad = nodeNomRec.Attributes["Antigüedad"].Value.Replace("P", "");
                if (RegexValido(strAntiguedad, "[1-9][0-9]{0,3}W"))
                {
                    // Days are counted inclusively. A start of 2017-01-01 and an end of 2017-01-14
                    // give 13 + 1 = 14 days, and floor(14 / 7) = 2. So "P2W" passes and "P3W"
                    // records error 84; fewer weeks than the span also pass.
                    double dblTotalDias = (datFechaFinalPago - datFechaInicioRelLaboral).TotalDays + 1;
                    if (Convert.ToDouble(strAntiguedad.Replace("W", "")) > Math.Floor(dblTotalDias / 7))
                        AgregarError(84);
                }
                else
                {
                    int intDias = 0;
                    int intMeses = 0;
                    int intAños = 0;
                    // Each regex pulls out one component. A component that is missing or does not
                    // match leaves its count at 0.
                    string strDias = Regex.Match(strAntiguedad, @"([1-9]|[12][0-9]|3[01])D").Value.Replace("D", "");
                    string strMeses = Regex.Match(strAntiguedad, @"([1-9]|1[012])M").Value.Replace("M", "");
                    string strAños = Regex.Match(strAntiguedad, @"[1-9][0-9]?Y").Value.Replace("Y", "");
                    if (!String.IsNullOrEmpty(strDias))
                        intDias = Convert.ToInt16(strDias);
                    if (!String.IsNullOrEmpty(strMeses))
                        intMeses = Convert.ToInt16(strMeses);
                    if (!String.IsNullOrEmpty(strAños))
                        intAños = Convert.ToInt16(strAños);
                    // The duration must land exactly on FechaFinalPago, counting the start day,
                    // hence the one day subtracted. A start of 2015-03-10 with "P1Y2M3D" gives
                    // 2016-03-10, then 2016-05-10, then 2016-05-12. With no D part, "P1Y" from
                    // 2016-01-01 must end on 2016-12-31.
                    DateTime datFechaCalculada = datFechaInicioRelLaboral.AddYears(intAños).AddMonths(intMeses).AddDays(intDias - 1);
                    if (datFechaCalculada != datFechaFinalPago)
                        AgregarError(85);
                }
            }
        }

        /// <summary>
        /// TipoRegimen must be in the catalog (86) and agree with TipoContrato. Contracts matching
        /// 0[1-8] need a regime matching 0[2-4] (87), and contracts matching 09 or 10 to 99 need
        /// one matching 0[5-9] or 10 to 99 (88). For example, TipoContrato "02" with TipoRegimen
        /// "09" records 87. Both attributes are read without a null check.
        /// </summary>
        private void nom_ReceptorTipoRegimen()
        {
            int PIdNumeroError = 42;
            XmlAttribute attTipoRegimen = nodeNomRec.Attributes["TipoRegimen"];
            if (!catTipoRegimen(attTipoRegimen.Value))
                AgregarError(86);
            if (RegexValido(nodeNomRec.Attributes["TipoContrato"].Value, "0[1-8]") && !RegexValido(attTipoRegimen.Value, "0[2-4]"))
                AgregarError(87);
            if (RegexValido(nodeNomRec.Attributes["TipoContrato"].Value, "09|[1-9][0-9]") && !RegexValido(attTipoRegimen.Value, "0[5-9]|[1-9][0-9]"))
                AgregarError(88);
        }

        /// <summary>
        /// RiesgoPuesto is optional and is checked against the catalog only when present.
        /// </summary>
        private void nom_ReceptorRiesgoPuesto()
        {
            int PIdNumeroError = 43;
            if (nodeNomRec.Attributes["RiesgoPuesto"] != null)
                if (!catRiesgoPuesto(nodeNomRec.Attributes["RiesgoPuesto"].Value))
                    AgregarError(89);
        }

        /// <summary>
        /// PeriodicidadPago is required and must be in the catalog. The extra constraints tied to
        /// TipoNomina are applied in nom_TipoNomina.
        /// </summary>
        private void nom_ReceptorPeriodicidadPago()
        {
            int PIdNumeroError = 44;
            if (!catPeriodicidadPago(nodeNomRec.Attributes["PeriodicidadPago"].Value))
                AgregarError(90);
        }

        /// <summary>
        /// Banco is optional; a present code must be in the catalog.
        /// </summary>
        private void nom_ReceptorBanco()
        {
            int PIdNumeroError = 45;
            if (nodeNomRec.Attributes["Banco"] != null)
            {
                if (!catBanco(nodeNomRec.Attributes["Banco"].Value))
                    AgregarError(91);
            }
        }

        /// <summary>
        /// Classifies CuentaBancaria by length alone: 10, 11, 16 or 18 characters are accepted, and
        /// any other length records 92. An 18-character value is handled as a CLABE, so Banco must
        /// be absent (93) and VerificarDigitoControlCLABE must accept it (94). The other three
        /// lengths require Banco (95).
        /// </summary>
        private void nom_ReceptorCuentaBancaria()
        {
            int PIdNumeroError = 46;
            XmlAttribute attCuentaBancaria = nodeNomRec.Attributes["CuentaBancaria"];
            if (attCuentaBancaria != null)
            {
                int intCLABELenght = attCuentaBancaria.Value.Length;
                if (intCLABELenght != 10 && intCLABELenght != 11 && intCLABELenght != 16 && intCLABELenght != 18)
                    AgregarError(92); //La cuenta bancaria debe ser CLABE, debito, tarjeta de credito o número de monedero
                else
                {
                    if (intCLABELenght == 18)
                    {
                        if (nodeNomRec.Attributes["Banco"] != null) //Si el numero de cuenta es CLABE, el atributo Banco no se debe especificar
                            AgregarError(93);
                        if (!VerificarDigitoControlCLABE(attCuentaBancaria.Value))
                            AgregarError(94);
                    }
                    else
                        if (nodeNomRec.Attributes["Banco"] == null) //Debe especificarse un banco
                            AgregarError(95);
                }
            }
        }

        /// <summary>
        /// ClaveEntFed is required and must be a state in the catalog for the country code "MEX".
        /// </summary>
        private void nom_ReceptorClaveEntFed()
        {
            int PIdNumeroError = 47;
            if (!catEstado(nodeNomRec.Attributes["ClaveEntFed"].Value, "MEX"))
                AgregarError(96);
        }

        /// <summary>
        /// When leyendaRfcEmisor contains "Subcontratacion", at least one SubContratacion child is
        /// required (20). Each child's RfcLabora goes to ConsultaRFCInscrito, one lookup per child,
        /// and the reply must contain "Inscrito" (97). The PorcentajeTiempo values must add to
        /// exactly 100 as decimals (98): 33.33 + 33.33 + 33.34 passes, while 33.33 three times
        /// gives 99.99 and fails.
        /// </summary>
        private void nom_ReceptorSubContratacion()
        {
            int PIdNumeroError = 48;
            XmlNodeList nodeListSubContratacion = nodeNomRec.SelectNodes("nomina12:SubContratacion", cfdiNS);
            if (leyendaRfcEmisor != null && leyendaRfcEmisor.Contains("Subcontratacion"))
                if (nodeListSubContratacion.Count == 0)
                    AgregarError(20);
            if (nodeListSubContratacion.Count > 0)
            {
                decimal decPorcentajeTiempoTotal = 0;
                foreach (XmlNode nodeSub in nodeListSubContratacion)
                {
                    string RespuestaConsulta = ConsultaRFCInscrito(nodeSub.Attributes["RfcLabora"].Value);
                    if (!RespuestaConsulta.Contains("Inscrito"))
                        AgregarError(97);
                    decPorcentajeTiempoTotal += Convert.ToDecimal(nodeSub.Attributes["PorcentajeTiempo"].Value);
                }
                if (decPorcentajeTiempoTotal != 100)
                    AgregarError(98);
            }
        }

        /// <summary>
        /// Loads TotalSueldos, TotalSeparacionIndemnizacion, TotalJubilacionPensionRetiro,
        /// TotalGravado and TotalExento from Percepciones into class fields shared with the later
        /// Percepciones checks. It then checks that the three subtotals equal TotalGravado plus
        /// TotalExento (99). An absent optional subtotal leaves its field with the value it already
        /// held, and TotalGravado and TotalExento are read without a null check.
        /// </summary>
        private void nom_LeerTotalesPercepciones()
        {
            int PIdNumeroError = 49;
            if (nodeNomPer != null)
            {
                if (nodeNomPer.Attributes["TotalSueldos"] != null)
                    decTotalSueldos = Convert.ToDecimal(nodeNomPer.Attributes["TotalSueldos"].Value);
                if (nodeNomPer.Attributes["TotalSeparacionIndemnizacion"] != null)
                    decTotalSeparacionIndemnizacion = Convert.ToDecimal(nodeNomPer.Attributes["TotalSeparacionIndemnizacion"].Value);
                if (nodeNomPer.Attributes["TotalJubilacionPensionRetiro"] != null)
                    decTotalJubilacionPensionRetiro = Convert.ToDecimal(nodeNomPer.Attributes["TotalJubilacionPensionRetiro"].Value);
                decTotalGravado = Convert.ToDecimal(nodeNomPer.Attributes["TotalGravado"].Value);
                decTotalExento = Convert.ToDecimal(nodeNomPer.Attributes["TotalExento"].Value);
                if ((decTotalSueldos + decTotalSeparacionIndemnizacion + decTotalJubilacionPensionRetiro) != (decTotalGravado + decTotalExento))
                    AgregarError(99);
                string strTipoPercepcion = "";
                decimal decImporteGravado, decImporteExento;
                // For each Percepcion, ImporteGravado plus ImporteExento must not be 0 (105), and
                // TipoPercepcion must be in the catalog (106).
                foreach (XmlNode nodePer in nodeNomPer.SelectNodes("nomina12:Percepcion", cfdiNS))
                {
                    strTipoPercepcion = nodePer.Attributes["TipoPercepcion"].Value;
                    decImporteGravado = Convert.ToDecimal(nodePer.Attributes["ImporteGravado"].Value);
                    decImporteExento = Convert.ToDecimal(nodePer.Attributes["ImporteExento"].Value);
                    if (decImporteGravado + decImporteExento == 0)
                        AgregarError(105);
                    if (!catTipoPercepcion(strTipoPercepcion))
                        AgregarError(106);
                }
            }
        }

        /// <summary>
        /// TotalSueldos covers every Percepcion whose TipoPercepcion is none of 022, 023, 025, 039
        /// or 044. The first three go to nom_PercepcionesTotalSeparacionIndemnizacion, and 039 and
        /// 044 go to nom_PercepcionesTotalJubilacionPensionRetiro. The sum of ImporteGravado plus
        /// ImporteExento must equal the decTotalSueldos field loaded by
        /// nom_LeerTotalesPercepciones; types 001 at 1000 + 200 and 019 at 300 + 0 require 1500.
        /// </summary>
        private void nom_PercepcionesTotalSueldos()
        {
            int PIdNumeroError = 50;
            if (nodeNomPer == null)
                return;
            string strXpathTotalSueldos = "[@TipoPercepcion != '022' and @TipoPercepcion != '023' and @TipoPercepcion != '025' and @TipoPercepcion != '039' and  @TipoPercepcion != '044']";
            XmlNodeList nodeListPercepciones = nodeNomPer.SelectNodes("nomina12:Percepcion" + strXpathTotalSueldos, cfdiNS);
            if (nodeListPercepciones.Count > 0)
            {
                decimal sumaSueldos =
                    nodeListPercepciones.
                    Cast<XmlNode>().
                    Select(node => (decimal.Parse(node.Attributes["ImporteGravado"].Value, CultureInfo.InvariantCulture)) +
                                (decimal.Parse(node.Attributes["ImporteExento"].Value, CultureInfo.InvariantCulture))).
                    Sum();
                if (decTotalSueldos != sumaSueldos)
                    AgregarError(100);
                // The attribute itself is checked as well, because the field keeps any earlier
                // value when TotalSueldos is absent.
                if (nodeNomPer.Attributes["TotalSueldos"] == null)
                    AgregarError(107);
            }
        }

        /// <summary>
        /// Sums types 022, 023 and 025 and compares the result with the
        /// decTotalSeparacionIndemnizacion field (101). With at least one such Percepcion, both the
        /// TotalSeparacionIndemnizacion attribute and the SeparacionIndemnizacion child are
        /// required. Each missing one records 108, so if both are missing the code is recorded
        /// twice. Nothing is checked when no such Percepcion exists.
        /// </summary>
        private void nom_PercepcionesTotalSeparacionIndemnizacion()
        {
            int PIdNumeroError = 51;
            if (nodeNomPer == null)
                return;
            string strXpathTotalSeparacionIndemnizacion = "[@TipoPercepcion = '022' or @TipoPercepcion = '023' or @TipoPercepcion = '025']";
            XmlNodeList nodeListPercepciones = nodeNomPer.SelectNodes("nomina12:Percepcion" + strXpathTotalSeparacionIndemnizacion, cfdiNS);
            XmlNode nodeSepInd = nodeNomPer.SelectSingleNode("nomina12:SeparacionIndemnizacion", cfdiNS);
            if (nodeListPercepciones.Count > 0)
            {
                decimal sumaSeparacionIndemnizacion =
                    nodeListPercepciones.
                    Cast<XmlNode>().
                    Select(node => (decimal.Parse(node.Attributes["ImporteGravado"].Value, CultureInfo.InvariantCulture)) +
                                (decimal.Parse(node.Attributes["ImporteExento"].Value, CultureInfo.InvariantCulture))).
                    Sum();
                if (decTotalSeparacionIndemnizacion != sumaSeparacionIndemnizacion)
                    AgregarError(101);
                if (nodeNomPer.Attributes["TotalSeparacionIndemnizacion"] == null)
                    AgregarError(108);
                if (nodeSepInd == null)
                    AgregarError(108);
            }
        }

        /// <summary>
        /// Sums types 039 and 044 against decTotalJubilacionPensionRetiro (102). It also requires
        /// the TotalJubilacionPensionRetiro attribute and the JubilacionPensionRetiro child, and
        /// each missing one records 109. Nothing is checked when neither type occurs.
        /// </summary>
        private void nom_PercepcionesTotalJubilacionPensionRetiro()
        {
            int PIdNumeroError = 52;
            string strXpathTotalJubiPenRet = "[@TipoPercepcion = '039' or @TipoPercepcion = '044']";
            if (nodeNomPer == null)
                return;
            XmlNodeList nodeListPercepciones = nodeNomPer.SelectNodes("nomina12:Percepcion" + strXpathTotalJubiPenRet, cfdiNS);
            XmlNode nodeJubiPenRet = nodeNomPer.SelectSingleNode("nomina12:JubilacionPensionRetiro", cfdiNS);
            if (nodeListPercepciones.Count > 0)
            {
                decimal sumaJubilacionPensionRetiro =
                    nodeListPercepciones.
                    Cast<XmlNode>().
                    Select(node => (decimal.Parse(node.Attributes["ImporteGravado"].Value, CultureInfo.InvariantCulture)) +
                                (decimal.Parse(node.Attributes["ImporteExento"].Value, CultureInfo.InvariantCulture))).
                    Sum();
                if (decTotalJubilacionPensionRetiro != sumaJubilacionPensionRetiro)
                    AgregarError(102);
                if (nodeNomPer.Attributes["TotalJubilacionPensionRetiro"] == null)
                    AgregarError(109);
                if (nodeJubiPenRet == null)
                    AgregarError(109);
                XmlNodeList nodeLstJp = nodeNomPer.SelectNodes("nomina12:Percepcion[@TipoPercepcion = '039']", cfdiNS);
                XmlNodeList nodeLstPens = nodeNomPer.SelectNodes("nomina12:Percepcion[@TipoPercepcion = '044']", cfdiNS);
                //Si existen percepciones de Jubilacion y Pensión a la vez, invalidará el CFDI33314
                if (nodeLstJp.Count > 0 && nodeLstPens.Count > 0)
                    AgregarError(135);
                if (nodeJubiPenRet != null)
                {
                    //si existe nomina12:Percepcion[@TipoPercepcion = '039'] (1)
                    if (nodeLstJp.Count > 0)
                    {
                        // For type 039, the child must carry TotalUnaExhibicion and have neither
                        // TotalParcialidad nor MontoDiario. Any deviation records both 110 and
                        // 119.
                        if (!(nodeJubiPenRet.Attributes["TotalUnaExhibicion"] != null && nodeJubiPenRet.Attributes["TotalParcialidad"] == null)
                            || nodeJubiPenRet.Attributes["MontoDiario"] != null)
                        {
                            AgregarError(110);
                            AgregarError(119);
                        }
                    }
                    if (nodeLstPens.Count > 0)
                    {
                        // For type 044 the rule is reversed: TotalParcialidad and MontoDiario are
                        // required and TotalUnaExhibicion must be absent, otherwise 111 and 120
                        // are recorded. When both types appear, 135 is recorded and both blocks
                        // can add their codes as well.
                        if (!(nodeJubiPenRet.Attributes["TotalUnaExhibicion"] == null && nodeJubiPenRet.Attributes["TotalParcialidad"] != null)
                            || nodeJubiPenRet.Attributes["MontoDiario"] == null)
                        {
                            AgregarError(111);
                            AgregarError(120);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sums ImporteGravado over every Percepcion and compares the result with the
        /// decTotalGravado field (103). With no Percepcion elements the sum is 0.
        /// </summary>
        private void nom_PercepcionesTotalGravado()
        {
            int PIdNumeroError = 53;
            if (nodeNomPer == null)
                return;
            var nodeListPercepciones = nodeNomPer.SelectNodes("nomina12:Percepcion", cfdiNS);
            decimal sumaGravado =
                nodeListPercepciones.
                    Cast<XmlNode>().
                    Select(per => (decimal.Parse(per.Attributes["ImporteGravado"].Value, CultureInfo.InvariantCulture))).
                    Sum();
            if (decTotalGravado != sumaGravado)
                AgregarError(103);
        }

        /// <summary>
        /// Applies the same rule to ImporteExento against decTotalExento (104).
        /// </summary>
        private void nom_PercepcionesTotalExento()
        {
            int PIdNumeroError = 54;
            if (nodeNomPer == null)
                return;
            var nodeListPercepciones = nodeNomPer.SelectNodes("nomina12:Percepcion", cfdiNS);
            decimal sumaExento =
                nodeListPercepciones.
                    Cast<XmlNode>().
                    Select(per => (decimal.Parse(per.Attributes["ImporteExento"].Value, CultureInfo.InvariantCulture))).
                    Sum();
            if (decTotalExento != sumaExento)
                AgregarError(104);
        }

        /// <summary>
        /// Ties type 045 to the AccionesOTitulos child in both directions. A 045 Percepcion without
        /// the child records 112, and an AccionesOTitulos under any other type records 113. The
        /// count checks and the per-node loops overlap, so a lone 045 without the child records 112
        /// twice.
        /// </summary>
        private void nom_PercepcionesAccionesOTitulos()
        {
            int PIdNumeroError = 55;
            string strXpathPercepcionAccionesOTitulos = "[@TipoPercepcion = '045']";
            if (nodeNomPer == null)
                return;
            var nodeListAccionesOTitulosDePercepcion = nodeNomPer.SelectNodes("nomina12:Percepcion/nomina12:AccionesOTitulos", cfdiNS);
            var nodeListPercepciones = nodeNomPer.SelectNodes("nomina12:Percepcion" + strXpathPercepcionAccionesOTitulos, cfdiNS);
            if (nodeListAccionesOTitulosDePercepcion.Count == 0 && nodeListPercepciones.Count > 0)
                AgregarError(112);
            if (nodeListAccionesOTitulosDePercepcion.Count > 0 && nodeListPercepciones.Count == 0)
                AgregarError(113);
            foreach (XmlNode nodePer in nodeListPercepciones)
            {
                if (nodePer.SelectSingleNode("nomina12:AccionesOTitulos", cfdiNS) == null)
                    AgregarError(112);
            }
            foreach (XmlNode nodeAOT in nodeListAccionesOTitulosDePercepcion)
            {
                if (nodeAOT.ParentNode.Attributes["TipoPercepcion"].Value != "045")
                    AgregarError(113);
            }
        }

        /// <summary>
        /// Applies the same two-way pairing to type 019 and HorasExtra (114 and 115), with the same
        /// possible duplicate codes. Each HorasExtra also needs a TipoHoras that is in the catalog
        /// (118).
        /// </summary>
        private void nom_PercepcionesHorasExtra()
        {
            int PIdNumeroError = 56;
            string strXpathPercepcionHorasExtra = "[@TipoPercepcion = '019']";
            if (nodeNomPer == null)
                return;
            var nodeListHorasExtraDePercepcion = nodeNomPer.SelectNodes("nomina12:Percepcion/nomina12:HorasExtra", cfdiNS);
            var nodeListPercepciones = nodeNomPer.SelectNodes("nomina12:Percepcion" + strXpathPercepcionHorasExtra, cfdiNS);
            if (nodeListHorasExtraDePercepcion.Count == 0 && nodeListPercepciones.Count > 0)
                AgregarError(114);
            if (nodeListHorasExtraDePercepcion.Count > 0 && nodeListPercepciones.Count == 0)
                AgregarError(115);
            foreach (XmlNode nodePer in nodeListPercepciones)
            {
                if (nodePer.SelectSingleNode("nomina12:HorasExtra", cfdiNS) == null)
                    AgregarError(114);
            }
            foreach (XmlNode nodeHE in nodeListHorasExtraDePercepcion)
            {
                if (nodeHE.ParentNode.Attributes["TipoPercepcion"].Value != "019")
                    AgregarError(115);
                if (!catTipoHoras(nodeHE.Attributes["TipoHoras"].Value))
                    AgregarError(118);
            }
        }

        /// <summary>
        /// Type 014 Percepciones require at least one Incapacidad under Nomina/Incapacidades (116).
        /// Their ImporteGravado plus ImporteExento must equal the sum of ImporteMonetario over the
        /// Incapacidad elements that have that attribute (117). For example, one 014 at 500 + 0
        /// with Incapacidad amounts of 300 and 200 passes, and an Incapacidad without
        /// ImporteMonetario adds nothing.
        /// </summary>
        private void nom_PercepcionesIncapacidades()
        {
            int PIdNumeroError = 57;
            if (nodeNomPer == null)
                return;
            string strXpathPercepcionIncapacidad = "[@TipoPercepcion = '014']";
            var nodeListIncapacidadOfNomina = nodeNomina.SelectNodes("nomina12:Incapacidades/nomina12:Incapacidad", cfdiNS);
            var nodeListPercepciones = nodeNomPer.SelectNodes("nomina12:Percepcion" + strXpathPercepcionIncapacidad, cfdiNS);
            if (nodeListPercepciones.Count > 0)
            {
                if (nodeListIncapacidadOfNomina.Count == 0)
                    AgregarError(116);
                else
                {
                    decimal decTotalIncapacidad =
                        nodeListPercepciones.
                            Cast<XmlNode>().
                            Select(per => (decimal.Parse(per.Attributes["ImporteGravado"].Value, CultureInfo.InvariantCulture)) +
                                        (decimal.Parse(per.Attributes["ImporteExento"].Value, CultureInfo.InvariantCulture))).
                            Sum();
                    decimal sumaIncapacidades =
                        nodeListIncapacidadOfNomina.
                            Cast<XmlNode>().
                            Where(inca => inca.Attributes["ImporteMonetario"] != null).
                            Select(inca => (decimal.Parse(inca.Attributes["ImporteMonetario"].Value, CultureInfo.InvariantCulture))).
                            Sum();
                    if (decTotalIncapacidad != sumaIncapacidades)
                        AgregarError(117);
                }
            }
        }

        /// <summary>
        /// Type 002 deductions drive TotalImpuestosRetenidos. If any exist, the attribute must be
        /// present on Deducciones and equal their Importe sum, and either failure records 121. If
        /// none exist, the attribute must be absent (122). Two 002 deductions of 120 and 30 need
        /// TotalImpuestosRetenidos 150.
        /// </summary>
        private void nom_DeduccionesTotalImpuestosRetenidos()
        {
            int PIdNumeroError = 58;//TotalImpuestosRetenidos invalido
            string strXpathDeduccionTotalImpuestosRetenidos = "[@TipoDeduccion = '002']";
            XmlNode nodeDeducciones = nodeNomina.SelectSingleNode("nomina12:Deducciones", cfdiNS);
            if (nodeDeducciones == null)
                return;
            var nodeListDeducciones = nodeDeducciones.SelectNodes("nomina12:Deduccion" + strXpathDeduccionTotalImpuestosRetenidos, cfdiNS);
            if (nodeListDeducciones.Count > 0)
            {
                decimal decTotalImpuestosRetenidos =
                    nodeListDeducciones.
                    Cast<XmlNode>().
                    Select(ded => (decimal.Parse(ded.Attributes["Importe"].Value, CultureInfo.InvariantCulture))).
                    Sum();
                if (nodeDeducciones.Attributes["TotalImpuestosRetenidos"] == null)
                    AgregarError(121);
                else
                {
                    if (Convert.ToDecimal(nodeDeducciones.Attributes["TotalImpuestosRetenidos"].Value) != decTotalImpuestosRetenidos)
                        AgregarError(121);
                }
            }
            else
            {
                if (nodeDeducciones.Attributes["TotalImpuestosRetenidos"] != null)
                    AgregarError(122);
            }
        }

        /// <summary>
        /// Applies the same rule to every other TipoDeduccion against TotalOtrasDeducciones, and
        /// all of its failures pass code 0 to AgregarError. A missing attribute is treated as 0
        /// after the first report, so it records code 0 twice unless the sum is also 0.
        /// </summary>
        private void nom_DeduccionesTotalOtrasDeducciones()
        {
            int PIdNumeroError = 59; //TotalOtrasDeducciones invalido
            string strXpathDeduccionTotalOtrasDeducciones = "[@TipoDeduccion != '002']";
            XmlNode nodeDeducciones = nodeNomina.SelectSingleNode("nomina12:Deducciones", cfdiNS);
            if (nodeDeducciones == null)
                return;
            var nodeListDeducciones = nodeDeducciones.SelectNodes("nomina12:Deduccion" + strXpathDeduccionTotalOtrasDeducciones, cfdiNS);
            if (nodeListDeducciones.Count > 0)
            {
                decimal sumaOtrasDeducciones =
                    nodeListDeducciones.
                        Cast<XmlNode>().
                        Select(ded => (decimal.Parse(ded.Attributes["Importe"].Value, CultureInfo.InvariantCulture))).
                        Sum();
                decimal decTotalOtrasDeducciones = 0;
                if (nodeDeducciones.Attributes["TotalOtrasDeducciones"] != null)
                    decTotalOtrasDeducciones = Convert.ToDecimal(nodeDeducciones.Attributes["TotalOtrasDeducciones"].Value);
                else
                    AgregarError(0);
                if (decTotalOtrasDeducciones != sumaOtrasDeducciones)
                    AgregarError(0);
            }
            else
            {
                if (nodeDeducciones.Attributes["TotalOtrasDeducciones"] != null)
                    AgregarError(0);
            }
        }

        /// <summary>
        /// Every Deduccion needs a TipoDeduccion that is in the catalog (123) and an Importe above
        /// 0 (126).
        /// </summary>
        private void nom_DeduccionesIncapacidades()
        {
            int PIdNumeroError = 60;
            XmlNodeList nodeListDeducciones = nodeNomina.SelectNodes("nomina12:Deducciones/nomina12:Deduccion", cfdiNS);
            foreach (XmlNode nodeDeduccion in nodeListDeducciones)
            {
                if (!catTipoDeduccion(nodeDeduccion.Attributes["TipoDeduccion"].Value))
                    AgregarError(123);
                if (Convert.ToDecimal(nodeDeduccion.Attributes["Importe"].Value) <= 0)
                    AgregarError(126);
            }
            XmlNodeList nodeListIncapacidades = nodeNomina.SelectNodes("nomina12:Incapacidades/nomina12:Incapacidad", cfdiNS);
            // Reuses the variable for the type 006 deductions only. These require at least one
            // Incapacidad (124), and the Incapacidad ImporteMonetario values, skipping absent
            // ones, must sum to the 006 Importe total (125). TipoIncapacidad is checked against
            // the catalog (134) only on this path, that is, when a 006 deduction exists.
            nodeListDeducciones = nodeNomina.SelectNodes("nomina12:Deducciones/nomina12:Deduccion[@TipoDeduccion='006']", cfdiNS);
            if (nodeListDeducciones.Count > 0)
            {
                if (nodeListIncapacidades.Count == 0)
                    AgregarError(124);
                else
                {
                    decimal decIncapacidad = 0;
                    foreach (XmlNode nodeInc in nodeListIncapacidades)
                    {
                        if (!catTipoIncapacidad(nodeInc.Attributes["TipoIncapacidad"].Value))
                            AgregarError(134);
                        if (nodeInc.Attributes["ImporteMonetario"] != null)
                            decIncapacidad += Convert.ToDecimal(nodeInc.Attributes["ImporteMonetario"].Value);
                    }
                    decimal decDeduccion =
                        nodeListDeducciones.
                        Cast<XmlNode>().
                        Select(ded => (decimal.Parse(ded.Attributes["Importe"].Value, CultureInfo.InvariantCulture))).
                        Sum();
                    if (decIncapacidad != decDeduccion)
                        AgregarError(125);
                }
            }
        }

        #endregion
    }
}
