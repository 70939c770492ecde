/*
 * Builds the payment complement of the invoice XML as a chain of calls, each writing one element
 * through the shared writer _xmlWrite and often leaving parents open for the next call. The field
 * _nodoAnterior records the kind of the last node written. Every node method except the two
 * Totales overloads checks that state against the states it may follow, closes the open elements
 * the new node must sit outside, and then opens its own. A call out of order sets _codigoError to
 * 512 and a message in _mensajeError, and once that message is non-empty every writing method
 * returns without output. For version 2.0 the chain starts with agregarPago20Totales, then for
 * each payment agregarPago20Pago, its DoctoRelacionado nodes with their document taxes, and lastly
 * the payment-level RetencionP and TrasladoP nodes.
 */
using System;
using Gma.QrCodeNet.Encoding;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Xml.Xsl;

namespace CYVEVIK {
    public partial class GeneraCFDI {

        # region COMPLEMENTO PAGOS 1.0
        /// <summary>
        /// Writes one closed pago10:DoctoRelacionado after the Pagos10 state or after another
        /// DoctoRelacionado, so several related documents end up side by side; with method PPD it
        /// adds balance attributes.
        /// </summary>
        public void agregarPago10DoctoRelacionado(string IdDocumento, string Serie, string Folio, string MonedaDR, double TipoCambioDR, string MetodoDePagoDR, int NumParcialidad, double ImpSaldoAnt, double ImpPagado, double ImpSaldoInsoluto) {
            // A pending error from any earlier call stops the chain here, so the first error code
            // and message are the ones kept and nothing more is written.
            if (_mensajeError != "") { return; }
            // Only these two states may come before; anything else is a sequence error and no XML
            // is written.
            if (_nodoAnterior != "Pagos10" && _nodoAnterior != "DoctoRelacionado") {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo Docto Relacionado de Pagos 10 sólo va debajo del nodo Pagos 10";
            } else {
                _xmlWrite.WriteStartElement("pago10:DoctoRelacionado");
                _xmlWrite.WriteAttributeString("IdDocumento", IdDocumento);
                if (!(String.IsNullOrEmpty(Serie))) { _xmlWrite.WriteAttributeString("Serie", Serie); }
                if (!(String.IsNullOrEmpty(Folio))) { _xmlWrite.WriteAttributeString("Folio", Folio); }
                _xmlWrite.WriteAttributeString("MonedaDR", MonedaDR);
                // Zero or negative exchange rates omit the attribute, and exactly 1 is written as
                // the literal "1"; any other positive rate, e.g. 17.5, goes through FormatoNumero
                // with 6.
                if (TipoCambioDR > 0) {
                    if (TipoCambioDR == 1) {
                        _xmlWrite.WriteAttributeString("TipoCambioDR", "1");
                    } else {
                        _xmlWrite.WriteAttributeString("TipoCambioDR", FormatoNumero(TipoCambioDR, 6));
                    }
                }
                _xmlWrite.WriteAttributeString("MetodoDePagoDR", MetodoDePagoDR);
                // NumParcialidad is written when positive, and always for method PPD even if zero,
                // so PPD with 0 yields NumParcialidad="0", while another method with 0 omits it.
                if (NumParcialidad > 0 || MetodoDePagoDR=="PPD") { _xmlWrite.WriteAttributeString("NumParcialidad", NumParcialidad.ToString()); }
                // With PPD, a positive previous balance goes through FormatoNumero with 2, zero is
                // written as "0" by the next line, and a negative value writes nothing; for other
                // methods the attribute never appears, e.g. PUE with 500 omits it.
                if (ImpSaldoAnt > 0 && MetodoDePagoDR=="PPD") { _xmlWrite.WriteAttributeString("ImpSaldoAnt", FormatoNumero(ImpSaldoAnt, 2)); }
                if (ImpSaldoAnt == 0 && MetodoDePagoDR == "PPD") { _xmlWrite.WriteAttributeString("ImpSaldoAnt", "0"); }
                // The paid amount does not depend on the method and appears only when greater than
                // zero.
                if (ImpPagado > 0) { _xmlWrite.WriteAttributeString("ImpPagado", FormatoNumero(ImpPagado, 2)); }
                // Outstanding balance follows the same PPD rule as ImpSaldoAnt, so a PPD document
                // paid in full (0 left) still gets "0".
                if (ImpSaldoInsoluto > 0 && MetodoDePagoDR == "PPD") { _xmlWrite.WriteAttributeString("ImpSaldoInsoluto", FormatoNumero(ImpSaldoInsoluto, 2)); }
                if (ImpSaldoInsoluto == 0 && MetodoDePagoDR == "PPD") { _xmlWrite.WriteAttributeString("ImpSaldoInsoluto", "0"); }
                // This element is closed at once, unlike the 2.0 DoctoRelacionado, so no child
                // node can be added under it.
                _xmlWrite.WriteEndElement();
                // This state lets agregarPago10Impuestos or another DoctoRelacionado come next.
                _nodoAnterior = "DoctoRelacionado";
                _agregadoComplemento = true;
            }
        }

        /// <summary>
        /// Opens pago10:Impuestos right after a DoctoRelacionado and leaves it open so the
        /// retention and transfer calls can nest their groups inside it; totals at or below zero
        /// are omitted.
        /// </summary>
        public void agregarPago10Impuestos(double TotalImpuestosRetenidos, double TotalImpuestosTrasladados) {

            if (_mensajeError != "") { return; }
            if (_nodoAnterior != "DoctoRelacionado") {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo Impuestos de Pagos 10 sólo va debajo del nodo Docto Relacioados";
            } else {
                _xmlWrite.WriteStartElement("pago10:Impuestos");
                if (TotalImpuestosRetenidos>0) { _xmlWrite.WriteAttributeString("TotalImpuestosRetenidos", FormatoNumero(TotalImpuestosRetenidos, 6)); }
                if (TotalImpuestosTrasladados > 0) { _xmlWrite.WriteAttributeString("TotalImpuestosTrasladados", FormatoNumero(TotalImpuestosTrasladados, 6)); }
                // The state "ImpuestosPagos" is what agregarPago10Retencion and
                // agregarPago10Traslado test to know they must open their group element.
                _nodoAnterior = "ImpuestosPagos";
                _agregadoComplemento = true;
            }

        }

        /// <summary>
        /// Adds one pago10:Retencion; the first one after Impuestos also opens the
        /// pago10:Retenciones group, which stays open so later retentions join it.
        /// </summary>
        public void agregarPago10Retencion(string Impuesto, double Importe) {

            if (_mensajeError != "") { return; }
            if (_nodoAnterior != "ImpuestosPagos" && _nodoAnterior !="PagoRetencion") {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo Impuestos de Pagos 10 sólo va debajo del nodo Docto Relacioados";
            } else {

                // Only the first retention opens the group; a repeated call finds state
                // PagoRetencion and writes straight into the open group.
                if (_nodoAnterior == "ImpuestosPagos") {
                    _xmlWrite.WriteStartElement("pago10:Retenciones");
                }
                
                _xmlWrite.WriteStartElement("pago10:Retencion");
                _xmlWrite.WriteAttributeString("Impuesto", Impuesto);
                _xmlWrite.WriteAttributeString("Importe", FormatoNumero(Importe, 6));
                _xmlWrite.WriteEndElement();
                _nodoAnterior = "PagoRetencion";
                _agregadoComplemento = true;
            }

        }

        /// <summary>
        /// Adds one pago10:Traslado. Transfers may start right after Impuestos or after retentions,
        /// but no retention can follow a transfer, because agregarPago10Retencion does not accept
        /// the PagoTraslado state.
        /// </summary>
        public void agregarPago10Traslado(string Impuesto, string TipoFactor, double TasaOCuota, double Importe) {

            if (_mensajeError != "") { return; }
            if (_nodoAnterior != "ImpuestosPagos" && _nodoAnterior != "PagoRetencion" && _nodoAnterior !="PagoTraslado") {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo Retenciones de Pagos 10 sólo va debajo del nodo Impuestos";
            } else {

                // Coming from retentions, the open Retenciones group is closed first so Traslados
                // becomes its sibling inside Impuestos rather than its child.
                if (_nodoAnterior == "PagoRetencion") {
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteStartElement("pago10:Traslados");
                }

                // Coming straight from Impuestos there is no group to close; later transfers
                // (state PagoTraslado) reuse the open Traslados group.
                if (_nodoAnterior == "ImpuestosPagos") {
                    _xmlWrite.WriteStartElement("pago10:Traslados");
                }
                
                _xmlWrite.WriteStartElement("pago10:Traslado");
                _xmlWrite.WriteAttributeString("Impuesto", Impuesto);
                _xmlWrite.WriteAttributeString("TipoFactor", TipoFactor);
                _xmlWrite.WriteAttributeString("TasaOCuota", FormatoNumero(TasaOCuota, 6));
                _xmlWrite.WriteAttributeString("Importe", FormatoNumero(Importe, 6));
                _xmlWrite.WriteEndElement();
                _nodoAnterior = "PagoTraslado";
                _agregadoComplemento = true;
            }

        }
        # endregion
        # region COMPLEMENTO PAGOS 2.0. SÓLO NODOS COMUNES A 1.0 Y 2.0
        /// <summary>
        /// Starts the 2.0 payment complement, or adds another Totales to it, from numeric totals
        /// where a negative value means the attribute is absent; the counter and flags set here are
        /// shared with the string overload below.
        /// </summary>
        public void agregarPago20Totales(double TotalRetencionesIVA, double TotalRetencionesISR, double TotalRetencionesIEPS, double TotalTrasladosBaseIVA16, double TotalTrasladosImpuestoIVA16, double TotalTrasladosBaseIVA8, double TotalTrasladosImpuestoIVA8, double TotalTrasladosBaseIVA0, double TotalTrasladosImpuestoIVA0, double TotalTrasladosBaseIVAExento, double MontoTotalPagos) {

            if (_mensajeError != "") { return; }
            // _nodosPagos20Agregados counts calls to either Totales overload; only a count of 1
            // opens pago20:Pagos below, so later calls write Totales without a new Pagos element.
            _nodosPagos20Agregados += 1;
            _accesoCierreNodosPagos20 = true;
            // The flag is read before each closing helper and again afterwards, so
            // cfdi:Complemento is opened only when it is still false after those helpers have run.
            if (!(_agregadoComplemento)) { CerrarNodosComplemento(); }
            if (_agregadoComplemento) { CerrarNodosComprobante(); }
            // Opening cfdi:Complemento here goes together with raising the flag, which records
            // that the complement element is open.
            if (!(_agregadoComplemento)) {
                _xmlWrite.WriteStartElement("cfdi:Complemento");
                _agregadoComplemento = true;
            }
            // The namespace and schema location are written as ordinary attributes on
            // pago20:Pagos, once, on the first Totales call.
            if (_nodosPagos20Agregados == 1) {
                _xmlWrite.WriteStartElement("pago20:Pagos");
                _xmlWrite.WriteAttributeString("Version", "2.0");
                _xmlWrite.WriteAttributeString("xmlns:pago20", "http://www.sat.gob.mx/Pagos20");
                _xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/Pagos20 http://www.sat.gob.mx/sitio_internet/cfd/Pagos/Pagos20.xsd");
            }
            _xmlWrite.WriteStartElement("pago20:Totales");
            // Each total uses >= 0 as its presence test, so 0 is written as "0" and a negative
            // number such as -1 leaves the attribute out. Values go through double.ToString(),
            // which follows the current culture, unlike the FormatoNumero calls elsewhere.
            if (TotalRetencionesIVA >= 0) { _xmlWrite.WriteAttributeString("TotalRetencionesIVA", TotalRetencionesIVA.ToString()); }
            if (TotalRetencionesISR >= 0) { _xmlWrite.WriteAttributeString("TotalRetencionesISR", TotalRetencionesISR.ToString()); }
            if (TotalRetencionesIEPS >= 0) { _xmlWrite.WriteAttributeString("TotalRetencionesIEPS", TotalRetencionesIEPS.ToString()); }
            if (TotalTrasladosBaseIVA16 >= 0) { _xmlWrite.WriteAttributeString("TotalTrasladosBaseIVA16", TotalTrasladosBaseIVA16.ToString()); }
            if (TotalTrasladosImpuestoIVA16 >= 0) { _xmlWrite.WriteAttributeString("TotalTrasladosImpuestoIVA16", TotalTrasladosImpuestoIVA16.ToString()); }
            if (TotalTrasladosBaseIVA8 >= 0) { _xmlWrite.WriteAttributeString("TotalTrasladosBaseIVA8", TotalTrasladosBaseIVA8.ToString()); }
            if (TotalTrasladosImpuestoIVA8 >= 0) { _xmlWrite.WriteAttributeString("TotalTrasladosImpuestoIVA8", TotalTrasladosImpuestoIVA8.ToString()); }
            if (TotalTrasladosBaseIVA0 >= 0) { _xmlWrite.WriteAttributeString("TotalTrasladosBaseIVA0", TotalTrasladosBaseIVA0.ToString()); }
            if (TotalTrasladosImpuestoIVA0 >= 0) { _xmlWrite.WriteAttributeString("TotalTrasladosImpuestoIVA0", TotalTrasladosImpuestoIVA0.ToString()); }
            if (TotalTrasladosBaseIVAExento >= 0) { _xmlWrite.WriteAttributeString("TotalTrasladosBaseIVAExento", TotalTrasladosBaseIVAExento.ToString()); }
            // MontoTotalPagos has no presence test and is written for any value, negatives
            // included.
            _xmlWrite.WriteAttributeString("MontoTotalPagos", MontoTotalPagos.ToString());
            // Totales is closed at once; the state Pagos20 lets agregarPago20Pago open the first
            // payment as its sibling under Pagos.
            _xmlWrite.WriteEndElement();
            _nodoAnterior = "Pagos20";
            _agregadoComplemento = true;

        }
        # endregion
        # region COMPLEMENTO PAGOS 2.0
        /// <summary>
        /// Opens one pago20:Pago and leaves it open for its DoctoRelacionado nodes; first it closes
        /// whatever the previous payment still has open, judged by the state that payment left.
        /// </summary>
        public void agregarPago20Pago(string FechaPago, string FormaDePagoP, string MonedaP, double TipoCambioP, double Monto, string NumOperacion, string RfcEmisorCtaOrd, string NomBancoOrdExt, string CtaOrdenante, string RfcEmisorCtaBen, string CtaBeneficiario, string TipoCadPago, string CertPago, string CadPago, string SelloPago) {

            if (_mensajeError != "") { return; }
            if (_nodoAnterior != "Pagos20" && _nodoAnterior != "Pagos20DoctoRelacionado" && _nodoAnterior != "Pagos20RetencionDoctoRelacionado" && _nodoAnterior != "Pagos20TrasladoDoctoRelacionado" && _nodoAnterior != "Pagos20RetencionP" && _nodoAnterior != "Pagos20TrasladoP") {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo Pagos20Pago sólo va debajo del nodo Pagos20, Pagos20DoctoRelacionado, Pagos20RetencionDoctoRelacionado, Pagos20TrasladoDoctoRelacionado, Pagos20RetencionP o Pagos20TrasladoP";
            } else {
                // After a DoctoRelacionado without taxes, two ends close that document and the
                // previous Pago.
                if (_nodoAnterior == "Pagos20DoctoRelacionado") {
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                }
                // After a document-level retention, four ends close RetencionesDR, ImpuestosDR,
                // DoctoRelacionado and Pago; each RetencionDR was already closed by its own
                // method.
                if (_nodoAnterior == "Pagos20RetencionDoctoRelacionado") {
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                }
                // Transfers leave the same depth open: TrasladosDR, ImpuestosDR, DoctoRelacionado
                // and Pago.
                if (_nodoAnterior == "Pagos20TrasladoDoctoRelacionado") {
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                }
                // After payment-level taxes, the DoctoRelacionado was already closed when
                // ImpuestosP opened, so three ends close RetencionesP, ImpuestosP and Pago.
                if (_nodoAnterior == "Pagos20RetencionP") {
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                }
                // Three ends for the transfer case: TrasladosP, ImpuestosP and Pago. From state
                // Pagos20 nothing is closed, because Totales already ended itself.
                if (_nodoAnterior == "Pagos20TrasladoP") {
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                }
                _xmlWrite.WriteStartElement("pago20:Pago");
                _xmlWrite.WriteAttributeString("FechaPago", FechaPago);
                _xmlWrite.WriteAttributeString("FormaDePagoP", FormaDePagoP);
                _xmlWrite.WriteAttributeString("MonedaP", MonedaP);
                // The exchange rate is written only when positive: for MXN it is forced to "1"
                // whatever was passed, e.g. 18.2 with MXN still writes "1", and for other
                // currencies it goes through FormatoNumero with 6.
                if (TipoCambioP > 0 && MonedaP != "MXN") { _xmlWrite.WriteAttributeString("TipoCambioP", FormatoNumero(TipoCambioP,6)); }
                if (TipoCambioP > 0 && MonedaP == "MXN") { _xmlWrite.WriteAttributeString("TipoCambioP", "1"); }
                
                // Monto is always written, via double.ToString() under the current culture.
                _xmlWrite.WriteAttributeString("Monto", Monto.ToString());
                // The bank and payment-chain attributes are optional; null or empty strings omit
                // them.
                if (!(String.IsNullOrEmpty(NumOperacion))) { _xmlWrite.WriteAttributeString("NumOperacion", NumOperacion); }
                if (!(String.IsNullOrEmpty(RfcEmisorCtaOrd))) { _xmlWrite.WriteAttributeString("RfcEmisorCtaOrd", RfcEmisorCtaOrd); }
                if (!(String.IsNullOrEmpty(NomBancoOrdExt))) { _xmlWrite.WriteAttributeString("NomBancoOrdExt", NomBancoOrdExt); }
                if (!(String.IsNullOrEmpty(CtaOrdenante))) { _xmlWrite.WriteAttributeString("CtaOrdenante", CtaOrdenante); }
                if (!(String.IsNullOrEmpty(RfcEmisorCtaBen))) { _xmlWrite.WriteAttributeString("RfcEmisorCtaBen", RfcEmisorCtaBen); }
                if (!(String.IsNullOrEmpty(CtaBeneficiario))) { _xmlWrite.WriteAttributeString("CtaBeneficiario", CtaBeneficiario); }
                if (!(String.IsNullOrEmpty(TipoCadPago))) { _xmlWrite.WriteAttributeString("TipoCadPago", TipoCadPago); }
                if (!(String.IsNullOrEmpty(CertPago))) { _xmlWrite.WriteAttributeString("CertPago", CertPago); }
                if (!(String.IsNullOrEmpty(CadPago))) { _xmlWrite.WriteAttributeString("CadPago", CadPago); }
                if (!(String.IsNullOrEmpty(SelloPago))) { _xmlWrite.WriteAttributeString("SelloPago", SelloPago); }
                _nodoAnterior = "Pagos20Pago";
                _agregadoComplemento = true;
            }
        }

        /// <summary>
        /// Opens pago20:DoctoRelacionado inside the current Pago and leaves it open so tax nodes
        /// can nest; a preceding document of the same Pago is closed first.
        /// </summary>
        public void agregarPago20DoctoRelacionado(string IdDocumento, string Serie, string Folio, string MonedaDR, double EquivalenciaDR, int NumParcialidad, double ImpSaldoAnt, double ImpPagado, double ImpSaldoInsoluto, string ObjetoImpDR) {

            if (_mensajeError != "") { return; }
            if (_nodoAnterior != "Pagos20Pago" && _nodoAnterior != "Pagos20DoctoRelacionado" && _nodoAnterior != "Pagos20RetencionDoctoRelacionado" && _nodoAnterior != "Pagos20TrasladoDoctoRelacionado") {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo Pagos20DoctoRelacionado sólo va debajo del nodo Pagos20Pago, Pagos20DoctoRelacionado, Pagos20RetencionDoctoRelacionado o Pagos20TrasladoDoctoRelacionado";
            } else {
                // Closing depth depends on what the previous document left open: just itself, or
                // itself with its ImpuestosDR and the RetencionesDR or TrasladosDR group (three
                // ends); the Pago stays open.
                if (_nodoAnterior == "Pagos20DoctoRelacionado") {
                    _xmlWrite.WriteEndElement();
                }
                if (_nodoAnterior == "Pagos20RetencionDoctoRelacionado") {
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                }
                if (_nodoAnterior == "Pagos20TrasladoDoctoRelacionado") {
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                }
                _xmlWrite.WriteStartElement("pago20:DoctoRelacionado");
                _xmlWrite.WriteAttributeString("IdDocumento", IdDocumento);
                if (!(String.IsNullOrEmpty(Serie))) { _xmlWrite.WriteAttributeString("Serie", Serie); }
                if (!(String.IsNullOrEmpty(Folio))) { _xmlWrite.WriteAttributeString("Folio", Folio); }
                _xmlWrite.WriteAttributeString("MonedaDR", MonedaDR);
                // EquivalenciaDR uses >= 0 as its presence test, so a negative value omits it
                // while 0 is written.
                if (EquivalenciaDR >= 0) { _xmlWrite.WriteAttributeString("EquivalenciaDR", EquivalenciaDR.ToString()); }
                // Unlike version 1.0, the installment number and the three balances are written on
                // every call, zero and negative values included.
                _xmlWrite.WriteAttributeString("NumParcialidad", NumParcialidad.ToString());
                _xmlWrite.WriteAttributeString("ImpSaldoAnt", ImpSaldoAnt.ToString());
                _xmlWrite.WriteAttributeString("ImpPagado", ImpPagado.ToString());
                _xmlWrite.WriteAttributeString("ImpSaldoInsoluto", ImpSaldoInsoluto.ToString());
                _xmlWrite.WriteAttributeString("ObjetoImpDR", ObjetoImpDR);
                _nodoAnterior = "Pagos20DoctoRelacionado";
                _agregadoComplemento = true;
            }
        }

        /// <summary>
        /// Adds one pago20:RetencionDR to the current document; the first one opens ImpuestosDR and
        /// RetencionesDR, which stay open for more retentions or for transfers.
        /// </summary>
        public void agregarPago20RetencionDoctoRelacionado(double BaseDR, string ImpuestoDR, string TipoFactorDR, double TasaOCuotaDR, double ImporteDR) {

            if (_mensajeError != "") { return; }
            if (_nodoAnterior != "Pagos20DoctoRelacionado" && _nodoAnterior != "Pagos20RetencionDoctoRelacionado") {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo Pagos20RetencionDoctoRelacionado sólo va debajo del nodo Pagos20DoctoRelacionado o de otro Pagos20RetencionDoctoRelacionado";
            } else {
                if (_nodoAnterior == "Pagos20DoctoRelacionado") {
                    _xmlWrite.WriteStartElement("pago20:ImpuestosDR");
                    _xmlWrite.WriteStartElement("pago20:RetencionesDR");
                }
                _xmlWrite.WriteStartElement("pago20:RetencionDR");
                _xmlWrite.WriteAttributeString("BaseDR", BaseDR.ToString());
                _xmlWrite.WriteAttributeString("ImpuestoDR", ImpuestoDR);
                _xmlWrite.WriteAttributeString("TipoFactorDR", TipoFactorDR);
                // Rate and amount appear only for the exact, case-sensitive factors "Tasa" or
                // "Cuota"; any other factor, e.g. "Exento", writes just BaseDR, ImpuestoDR and
                // TipoFactorDR.
                if (TipoFactorDR=="Tasa" || TipoFactorDR == "Cuota") {
                    _xmlWrite.WriteAttributeString("TasaOCuotaDR", FormatoNumero(TasaOCuotaDR, 6));
                    _xmlWrite.WriteAttributeString("ImporteDR", ImporteDR.ToString());
                }

                // RetencionDR closes itself, so the state Pagos20RetencionDoctoRelacionado means
                // RetencionesDR, ImpuestosDR and DoctoRelacionado are still open, which is why
                // later calls end three elements.
                _xmlWrite.WriteEndElement();
                _nodoAnterior = "Pagos20RetencionDoctoRelacionado";
                _agregadoComplemento = true;
            }
        }

        /// <summary>
        /// Adds one pago20:TrasladoDR; transfers follow retentions inside the same ImpuestosDR, but
        /// no retention may follow a transfer, since agregarPago20RetencionDoctoRelacionado rejects
        /// that state.
        /// </summary>
        public void agregarPago20TrasladoDoctoRelacionado(double BaseDR, string ImpuestoDR, string TipoFactorDR, double TasaOCuotaDR, double ImporteDR) {

            if (_mensajeError != "") { return; }
            if (_nodoAnterior != "Pagos20DoctoRelacionado" && _nodoAnterior != "Pagos20RetencionDoctoRelacionado" && _nodoAnterior != "Pagos20TrasladoDoctoRelacionado") {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo Pagos20RetencionDoctoRelacionado sólo va debajo del nodo Pagos20DoctoRelacionado, Pagos20RetencionDoctoRelacionado o de otro Pagos20TrasladoDoctoRelacionado";
            } else {
                // From retentions, RetencionesDR is closed here and TrasladosDR is opened further
                // down; this close must run before that open so both groups are siblings in
                // ImpuestosDR.
                if (_nodoAnterior == "Pagos20RetencionDoctoRelacionado") {
                    _xmlWrite.WriteEndElement();
                }
                // From a bare document both ImpuestosDR and TrasladosDR are opened; after a
                // previous transfer nothing opens and the new one joins the open group.
                if (_nodoAnterior == "Pagos20DoctoRelacionado") {
                    _xmlWrite.WriteStartElement("pago20:ImpuestosDR");
                    _xmlWrite.WriteStartElement("pago20:TrasladosDR");
                }
                if (_nodoAnterior == "Pagos20RetencionDoctoRelacionado") {
                    _xmlWrite.WriteStartElement("pago20:TrasladosDR");
                }
                
                _xmlWrite.WriteStartElement("pago20:TrasladoDR");
                _xmlWrite.WriteAttributeString("BaseDR", BaseDR.ToString());
                _xmlWrite.WriteAttributeString("ImpuestoDR", ImpuestoDR);
                _xmlWrite.WriteAttributeString("TipoFactorDR", TipoFactorDR);
                // For any factor other than the exact "Exento", rate and amount are each written
                // when >= 0, so a negative value omits just that attribute; "Exento" writes
                // neither.
                if (TipoFactorDR!="Exento") {
                    if (TasaOCuotaDR >= 0) { _xmlWrite.WriteAttributeString("TasaOCuotaDR", FormatoNumero(TasaOCuotaDR, 6)); }
                    if (ImporteDR >= 0) {_xmlWrite.WriteAttributeString("ImporteDR", ImporteDR.ToString());}
                }
                _xmlWrite.WriteEndElement();
                _nodoAnterior = "Pagos20TrasladoDoctoRelacionado";
                _agregadoComplemento = true;
            }
        }

        /// <summary>
        /// Adds one payment-level pago20:RetencionP. The first one closes the last document of the
        /// Pago and opens ImpuestosP and RetencionesP directly in the Pago, so no further
        /// DoctoRelacionado can follow in this Pago.
        /// </summary>
        public void agregarPago20RetencionP(string ImpuestoP, double ImporteP) {

            if (_mensajeError != "") { return; }
            if (_nodoAnterior != "Pagos20DoctoRelacionado" && _nodoAnterior != "Pagos20RetencionDoctoRelacionado" && _nodoAnterior != "Pagos20TrasladoDoctoRelacionado" && _nodoAnterior != "Pagos20RetencionP") {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo Pagos20RetencionP sólo va debajo del nodo Pagos20DoctoRelacionado, Pagos20RetencionDoctoRelacionado, Pagos20TrasladoDoctoRelacionado o de otro Pagos20RetencionP";
            } else {

                // One end for a bare document, three when its ImpuestosDR group is open; the Pago
                // itself stays open.
                if (_nodoAnterior == "Pagos20DoctoRelacionado") {
                    _xmlWrite.WriteEndElement();
                }
                if (_nodoAnterior == "Pagos20RetencionDoctoRelacionado") {
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                }
                if (_nodoAnterior == "Pagos20TrasladoDoctoRelacionado") {
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                }

                // The group elements are opened only on the first RetencionP; state
                // Pagos20RetencionP skips them and adds a sibling.
                if (_nodoAnterior == "Pagos20DoctoRelacionado" || _nodoAnterior == "Pagos20RetencionDoctoRelacionado" || _nodoAnterior == "Pagos20TrasladoDoctoRelacionado") {
                    _xmlWrite.WriteStartElement("pago20:ImpuestosP");
                    _xmlWrite.WriteStartElement("pago20:RetencionesP");
                }

                _xmlWrite.WriteStartElement("pago20:RetencionP");
                _xmlWrite.WriteAttributeString("ImpuestoP", ImpuestoP);
                // ImporteP is always written, via double.ToString().
                _xmlWrite.WriteAttributeString("ImporteP", ImporteP.ToString());
                _xmlWrite.WriteEndElement();
                _nodoAnterior = "Pagos20RetencionP";
                _agregadoComplemento = true;
            }
        }

        /// <summary>
        /// Adds one payment-level pago20:TrasladoP, right after the documents or after payment
        /// retentions; the Pago it belongs to stays open for the next agregarPago20Pago to close.
        /// </summary>
        public void agregarPago20TrasladoP(double BaseP, string ImpuestoP, string TipoFactorP, double TasaOCuotaP, double ImporteP) {

            if (_mensajeError != "") { return; }
            if (_nodoAnterior != "Pagos20DoctoRelacionado" && _nodoAnterior != "Pagos20RetencionDoctoRelacionado" && _nodoAnterior != "Pagos20TrasladoDoctoRelacionado" && _nodoAnterior != "Pagos20RetencionP" && _nodoAnterior != "Pagos20TrasladoP") {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo Pagos20TrasladoP sólo va debajo del nodo Pagos20DoctoRelacionado, Pagos20RetencionDoctoRelacionado, Pagos20TrasladoDoctoRelacionado, Pagos20RetencionP o de otro Pagos20TrasladoP";
            } else {
                if (_nodoAnterior == "Pagos20DoctoRelacionado") {
                    _xmlWrite.WriteEndElement();
                }
                if (_nodoAnterior == "Pagos20RetencionDoctoRelacionado") {
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                }
                if (_nodoAnterior == "Pagos20TrasladoDoctoRelacionado") {
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                }
                // From retentions only RetencionesP is closed, and the TrasladosP opened below
                // lands beside it in the still open ImpuestosP.
                if (_nodoAnterior == "Pagos20RetencionP") {
                    _xmlWrite.WriteEndElement();
                }
                // Coming from a document, both ImpuestosP and TrasladosP open; after a prior
                // TrasladoP no branch runs and the new element joins the open TrasladosP.
                if (_nodoAnterior == "Pagos20DoctoRelacionado" || _nodoAnterior == "Pagos20RetencionDoctoRelacionado" || _nodoAnterior == "Pagos20TrasladoDoctoRelacionado") {
                    _xmlWrite.WriteStartElement("pago20:ImpuestosP");
                    _xmlWrite.WriteStartElement("pago20:TrasladosP");
                }
                if (_nodoAnterior == "Pagos20RetencionP") {
                    _xmlWrite.WriteStartElement("pago20:TrasladosP");
                }
                
                _xmlWrite.WriteStartElement("pago20:TrasladoP");
                _xmlWrite.WriteAttributeString("BaseP", BaseP.ToString());
                _xmlWrite.WriteAttributeString("ImpuestoP", ImpuestoP);
                _xmlWrite.WriteAttributeString("TipoFactorP", TipoFactorP);
                // As at document level, "Exento" drops rate and amount, and for other factors each
                // is written only when >= 0.
                if (TipoFactorP != "Exento") {
                    if (TasaOCuotaP>=0) { _xmlWrite.WriteAttributeString("TasaOCuotaP", FormatoNumero(TasaOCuotaP, 6)); }
                    if (ImporteP >=0) { _xmlWrite.WriteAttributeString("ImporteP", ImporteP.ToString()); }
                }

                _xmlWrite.WriteEndElement();
                _nodoAnterior = "Pagos20TrasladoP";
                _agregadoComplemento = true;
            }
        }
        # endregion

        /// <summary>
        /// Reports whether the text parses as a double under double.TryParse with current-culture
        /// rules, discarding the parsed value; null and empty text give false.
        /// </summary>
        public bool IsValidNumber(string input) {
            return double.TryParse(input, out _);
        }

        /// <summary>
        /// String version of agregarPago20Totales with the same opening steps; each total is kept
        /// as the caller's exact text instead of being reformatted.
        /// </summary>
        public void agregarPago20Totales(string TotalRetencionesIVA, string TotalRetencionesISR, string TotalRetencionesIEPS, string TotalTrasladosBaseIVA16, string TotalTrasladosImpuestoIVA16, string TotalTrasladosBaseIVA8, string TotalTrasladosImpuestoIVA8, string TotalTrasladosBaseIVA0, string TotalTrasladosImpuestoIVA0, string TotalTrasladosBaseIVAExento, string MontoTotalPagos) {

            if (_mensajeError != "") { return; }
            // The counter is shared with the numeric overload, so only whichever Totales call
            // comes first opens pago20:Pagos.
            _nodosPagos20Agregados += 1;
            _accesoCierreNodosPagos20 = true;
            if (!(_agregadoComplemento)) { CerrarNodosComplemento(); }
            if (_agregadoComplemento) { CerrarNodosComprobante(); }
            if (!(_agregadoComplemento)) {
                _xmlWrite.WriteStartElement("cfdi:Complemento");
                _agregadoComplemento = true;
            }
            if (_nodosPagos20Agregados == 1) {
                _xmlWrite.WriteStartElement("pago20:Pagos");
                _xmlWrite.WriteAttributeString("Version", "2.0");
                _xmlWrite.WriteAttributeString("xmlns:pago20", "http://www.sat.gob.mx/Pagos20");
                _xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/Pagos20 http://www.sat.gob.mx/sitio_internet/cfd/Pagos/Pagos20.xsd");
            }
            _xmlWrite.WriteStartElement("pago20:Totales");

            // A total is written only if it parses as a number that is >= 0, and then as the
            // original string: "0.00" stays "0.00", while "-1", an empty string or non-numeric
            // text leave it out.
            if (IsValidNumber(TotalRetencionesIVA)) {
                if (double.Parse(TotalRetencionesIVA) >= 0) { _xmlWrite.WriteAttributeString("TotalRetencionesIVA", TotalRetencionesIVA); }
            }
            if (IsValidNumber(TotalRetencionesISR))
            {
                if (double.Parse(TotalRetencionesISR) >= 0) { _xmlWrite.WriteAttributeString("TotalRetencionesISR", TotalRetencionesISR); }
            }
            if (IsValidNumber(TotalRetencionesIEPS))
            {
                if (double.Parse(TotalRetencionesIEPS) >= 0) { _xmlWrite.WriteAttributeString("TotalRetencionesIEPS", TotalRetencionesIEPS); }
            }
            if (IsValidNumber(TotalTrasladosBaseIVA16))
            {
                if (double.Parse(TotalTrasladosBaseIVA16) >= 0) { _xmlWrite.WriteAttributeString("TotalTrasladosBaseIVA16", TotalTrasladosBaseIVA16); }
            }
            if (IsValidNumber(TotalTrasladosImpuestoIVA16))
            {
                if (double.Parse(TotalTrasladosImpuestoIVA16) >= 0) { _xmlWrite.WriteAttributeString("TotalTrasladosImpuestoIVA16", TotalTrasladosImpuestoIVA16); }
            }
            if (IsValidNumber(TotalTrasladosBaseIVA8))
            {
                if (double.Parse(TotalTrasladosBaseIVA8) >= 0) { _xmlWrite.WriteAttributeString("TotalTrasladosBaseIVA8", TotalTrasladosBaseIVA8); }
            }
            if (IsValidNumber(TotalTrasladosImpuestoIVA8))
            {
                if (double.Parse(TotalTrasladosImpuestoIVA8) >= 0) { _xmlWrite.WriteAttributeString("TotalTrasladosImpuestoIVA8", TotalTrasladosImpuestoIVA8); }
            }
            if (IsValidNumber(TotalTrasladosBaseIVA0))
            {
                if (double.Parse(TotalTrasladosBaseIVA0) >= 0) { _xmlWrite.WriteAttributeString("TotalTrasladosBaseIVA0", TotalTrasladosBaseIVA0); }
            }
            if (IsValidNumber(TotalTrasladosImpuestoIVA0))
            {
                if (double.Parse(TotalTrasladosImpuestoIVA0) >= 0) { _xmlWrite.WriteAttributeString("TotalTrasladosImpuestoIVA0", TotalTrasladosImpuestoIVA0); }
            }
            if (IsValidNumber(TotalTrasladosBaseIVAExento))
            {
                if (double.Parse(TotalTrasladosBaseIVAExento) >= 0) { _xmlWrite.WriteAttributeString("TotalTrasladosBaseIVAExento", TotalTrasladosBaseIVAExento); }
            }
            // MontoTotalPagos is written as given, with no parse or range test.
            _xmlWrite.WriteAttributeString("MontoTotalPagos", MontoTotalPagos.ToString());
            _xmlWrite.WriteEndElement();
            _nodoAnterior = "Pagos20";
            _agregadoComplemento = true;

        }
        
    }
}
