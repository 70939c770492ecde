/*
 * Builds parts of a CFDI XML document through one shared writer, one method call per element:
 * payment complement 2.0 nodes, the fuel account statement complement 1.2 and the third-party
 * concept complement. Each method first returns if an earlier call has stored an error message, so
 * the first failure sticks and later calls write nothing. Call order is enforced through
 * _nodoAnterior, which names the last node written. Each method checks it against the nodes
 * allowed to come before it and sets code 512 on a mismatch; otherwise it closes as many elements
 * as that node left open, then opens its own. Parent elements stay open for their children while
 * leaf tax elements are closed at once, so callers must add nodes top-down in document order.
 */
namespace CYVEVIK
{
    #region Using Directives

    using System;
    using System.Net.Security;
    using System.Xml.Serialization;
    using System.Security.Cryptography.X509Certificates;
    using Gma.QrCodeNet.Encoding;
    using Gma.QrCodeNet.Encoding.Windows.Render;
    using System.Xml.Schema;
    using System.Xml.Xsl;
    using System.Security.Cryptography;
    using System.Web.Services.Protocols;

    #endregion

    public partial class GeneraCFDI
    {
        #region Métodos Complemento de Pagos 2.0

        /// <summary>
        /// Writes a pago20:Pago element and leaves it open so related documents and payment taxes
        /// can nest inside it. How many end tags come first depends on what the previous call left
        /// open. After a DoctoRelacionado it closes that document and the previous Pago (2). After
        /// a document tax it also closes the tax list and ImpuestosDR (4). After a payment-level
        /// tax it closes the tax list, ImpuestosP and the previous Pago (3). After Pagos20 nothing
        /// is closed, so the first Pago nests directly under it. Parameters are not validated.
        /// </summary>
        public void agregarPago20Pago(string FechaPago, string FormaDePagoP, string MonedaP, double TipoCambioP, string Monto, string NumOperacion,
                                 string RfcEmisorCtaOrd, string NomBancoOrdExt, string CtaOrdenante, string RfcEmisorCtaBen, string CtaBeneficiario,
                                 string TipoCadPago, string CertPago, string CadPago, string SelloPago)
        {
            // Sticky error: once any earlier call has stored a message, this call and every later
            // node call do nothing.
            if (_mensajeError != "") return;
            if (
                _nodoAnterior != "Pagos20" &&
                _nodoAnterior != "Pagos20DoctoRelacionado" &&
                _nodoAnterior != "Pagos20RetencionDoctoRelacionado" &&
                _nodoAnterior != "Pagos20TrasladoDoctoRelacionado" &&
                _nodoAnterior != "Pagos20RetencionP" &&
                _nodoAnterior != "Pagos20TrasladoP")
            {
                // 512 is the code that every sequence check in this file uses; the writer is left
                // untouched, so the caller sees the message and no partial element.
                _codigoError = 512;
                _mensajeError =
                    "Error de secuencia: El nodo Pagos20Pago sólo va debajo del nodo Pagos20, Pagos20DoctoRelacionado, Pagos20RetencionDoctoRelacionado, Pagos20TrasladoDoctoRelacionado, Pagos20RetencionP o Pagos20TrasladoP";
                return;
            }
            if(_nodoAnterior == "Pagos20DoctoRelacionado")
            {
                // Closes the open DoctoRelacionado and then the previous Pago, so the new Pago
                // becomes that Pago's sibling.
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
            }
            if(_nodoAnterior =="Pagos20RetencionDoctoRelacionado")
            {
                // Closes RetencionesDR, ImpuestosDR, DoctoRelacionado and the previous Pago, in
                // that order; the RetencionDR itself was already closed when it was written.
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
            }
            if(_nodoAnterior == "Pagos20TrasladoDoctoRelacionado")
            {
                // Same four levels as the retention case, with TrasladosDR as the innermost open
                // list.
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
            }
            if(_nodoAnterior == "Pagos20RetencionP")
            {
                // Closes RetencionesP, ImpuestosP and the previous Pago; each RetencionP leaf was
                // closed as it was written.
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
            }
            if(_nodoAnterior == "Pagos20TrasladoP")
            {
                // Closes TrasladosP, ImpuestosP and the previous Pago.
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
            }
            _xmlWrite.WriteStartElement("pago20:Pago");
            _xmlWrite.WriteAttributeString("FechaPago", FechaPago);
            _xmlWrite.WriteAttributeString("FormaDePagoP", FormaDePagoP);
            _xmlWrite.WriteAttributeString("MonedaP", MonedaP);
            // TipoCambioP is written only when the rate is positive. A currency other than MXN
            // gets the rate passed through FormatoNumero with 6. MXN always gets the literal "1"
            // whatever rate was passed. For example, 17.25 with "USD" goes through FormatoNumero,
            // but 17.25 with "MXN" writes "1". A rate of 0 or below omits the attribute in both
            // cases.
            if(TipoCambioP > 0 && MonedaP != "MXN")
            {
                _xmlWrite.WriteAttributeString("TipoCambioP",FormatoNumero(TipoCambioP,6));
            }
            if(TipoCambioP > 0 && MonedaP=="MXN")
            {
                _xmlWrite.WriteAttributeString("TipoCambioP","1");
            }
            // Monto is always written as the caller formatted it; the optional attributes below
            // are written only when non-null and non-empty.
            _xmlWrite.WriteAttributeString("Monto", Monto);
            if (!string.IsNullOrEmpty(NumOperacion))
                _xmlWrite.WriteAttributeString("NumOperacion",NumOperacion);
            if (!string.IsNullOrEmpty(RfcEmisorCtaOrd))
                _xmlWrite.WriteAttributeString("RfcEmisorCtaOrd", RfcEmisorCtaOrd);
            if (!string.IsNullOrEmpty(NomBancoOrdExt))
                _xmlWrite.WriteAttributeString("NomBancoOrdExt", NomBancoOrdExt);
            if (!string.IsNullOrEmpty(CtaOrdenante))
                _xmlWrite.WriteAttributeString("CtaOrdenante", CtaOrdenante);
            if (!string.IsNullOrEmpty(RfcEmisorCtaBen))
                _xmlWrite.WriteAttributeString("RfcEmisorCtaBen", RfcEmisorCtaBen);
            if (!string.IsNullOrEmpty(CtaBeneficiario))
                _xmlWrite.WriteAttributeString("CtaBeneficiario", CtaBeneficiario);
            if (!string.IsNullOrEmpty(TipoCadPago))
                _xmlWrite.WriteAttributeString("TipoCadPago", TipoCadPago);
            if (!string.IsNullOrEmpty(CertPago))
                _xmlWrite.WriteAttributeString("CertPago", CertPago);
            if (!string.IsNullOrEmpty(CadPago))
                _xmlWrite.WriteAttributeString("CadPago", CadPago);
            if (!string.IsNullOrEmpty(SelloPago))
                _xmlWrite.WriteAttributeString("SelloPago", SelloPago);
            // Tells the next call that one Pago is open to nest into or close, and flags that
            // complement content has been written.
            _nodoAnterior = "Pagos20Pago";
            _agregadoComplemento = true;
        }

        /// <summary>
        /// Writes a pago20:DoctoRelacionado inside the current Pago and leaves it open for its tax
        /// nodes. After a Pago nothing is closed. After another DoctoRelacionado it closes that one
        /// (1 end tag). After a document retention or transfer it closes the tax list, ImpuestosDR
        /// and the previous document (3). In every case the Pago stays open, so consecutive
        /// documents are siblings.
        /// </summary>
        public void agregarPago20DoctoRelacionado(string IdDocumento, string Serie, string Folio, string MonedaDR, double EquivalenciaDR, int NumParcialidad,
            string ImpSaldoAnt, string ImpPagado, string ImpSaldoInsoluto, string ObjetoImpDR)
        {
            if (_mensajeError != "") return;
            if (
                _nodoAnterior != "Pagos20Pago" &&
                _nodoAnterior != "Pagos20DoctoRelacionado" &&
                _nodoAnterior!="Pagos20RetencionDoctoRelacionado" &&
                _nodoAnterior != "Pagos20TrasladoDoctoRelacionado")
            {
                _codigoError = 512;
                _mensajeError =
                    "Error de secuencia: El nodo Pagos20DoctoRelacionado sólo va debajo del nodo Pagos20Pago, Pagos20DoctoRelacionado, Pagos20RetencionDoctoRelacionado o Pagos20TrasladoDoctoRelacionado";
                return;
            }
            if(_nodoAnterior == "Pagos20DoctoRelacionado")
            {
                // Closes the previous document, which had no taxes.
                _xmlWrite.WriteEndElement();
            }
            if(_nodoAnterior =="Pagos20RetencionDoctoRelacionado")
            {
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
            }
            if(_nodoAnterior == "Pagos20TrasladoDoctoRelacionado")
            {
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
            }
            _xmlWrite.WriteStartElement("pago20:DoctoRelacionado");
            _xmlWrite.WriteAttributeString("IdDocumento",IdDocumento);
            if (!string.IsNullOrEmpty(Serie))
                _xmlWrite.WriteAttributeString("Serie",Serie);
            if (!string.IsNullOrEmpty(Folio))
                _xmlWrite.WriteAttributeString("Folio",Folio);
            _xmlWrite.WriteAttributeString("MonedaDR", MonedaDR);
            // EquivalenciaDR is written with the default ToString, which follows the current
            // culture. It is omitted for negative values, so -1 leaves it out while 0 writes "0".
            if (EquivalenciaDR >= 0)
                _xmlWrite.WriteAttributeString("EquivalenciaDR", EquivalenciaDR.ToString());
            // NumParcialidad is always written, including 0; the three amount strings and
            // ObjetoImpDR go out unchanged.
            _xmlWrite.WriteAttributeString("NumParcialidad", NumParcialidad.ToString());
            _xmlWrite.WriteAttributeString("ImpSaldoAnt", ImpSaldoAnt);
            _xmlWrite.WriteAttributeString("ImpPagado", ImpPagado);
            _xmlWrite.WriteAttributeString("ImpSaldoInsoluto", ImpSaldoInsoluto);
            _xmlWrite.WriteAttributeString("ObjetoImpDR", ObjetoImpDR);
            _nodoAnterior = "Pagos20DoctoRelacionado";
            _agregadoComplemento = true;
        }

        /// <summary>
        /// Adds one pago20:RetencionDR under the current DoctoRelacionado. The first retention of a
        /// document opens ImpuestosDR and RetencionesDR and leaves both open. Later retentions nest
        /// in the same RetencionesDR, because nothing is closed before them. Each RetencionDR is
        /// closed at once. A retention is not accepted after a transfer, so for each document
        /// retentions must be added before transfers.
        /// </summary>
        public void agregarPago20RetencionDoctoRelacionado(string BaseDR, string ImpuestoDR, string TipoFactorDR, double TasaOCuotaDR,
            string ImporteDR)
        {
            if (_mensajeError != "") return;
            if (
                _nodoAnterior != "Pagos20DoctoRelacionado" &&
                _nodoAnterior != "Pagos20RetencionDoctoRelacionado"
                )
            {
                _codigoError = 512;
                _mensajeError =
                    "Error de secuencia: El nodo Pagos20RetencionDoctoRelacionado sólo va debajo del nodo Pagos20DoctoRelacionado o de otro Pagos20RetencionDoctoRelacionado";
                return;
            }
            // Opens the wrapper pair only for the first retention; whichever call comes next is
            // responsible for closing them.
            if (_nodoAnterior == "Pagos20DoctoRelacionado")
            {
                _xmlWrite.WriteStartElement("pago20:ImpuestosDR");
                _xmlWrite.WriteStartElement("pago20:RetencionesDR");
            }
            
            _xmlWrite.WriteStartElement("pago20:RetencionDR");
            _xmlWrite.WriteAttributeString("BaseDR",BaseDR);
            _xmlWrite.WriteAttributeString("ImpuestoDR",ImpuestoDR);
            _xmlWrite.WriteAttributeString("TipoFactorDR",TipoFactorDR);
            // Rate and amount are written only for the factor types "Tasa" and "Cuota". Any other
            // value, such as "Exento", leaves a RetencionDR with only base, tax and factor.
            if(TipoFactorDR == "Tasa" || TipoFactorDR =="Cuota")
            {
                _xmlWrite.WriteAttributeString("TasaOCuotaDR",FormatoNumero(TasaOCuotaDR,6));
                _xmlWrite.WriteAttributeString("ImporteDR",ImporteDR);
            }
            // Closed immediately, so only _nodoAnterior tells later calls that RetencionesDR and
            // ImpuestosDR are still open.
            _xmlWrite.WriteEndElement();
            _nodoAnterior = "Pagos20RetencionDoctoRelacionado";
            _agregadoComplemento = true;
        }

        /// <summary>
        /// Adds one pago20:TrasladoDR and opens the TrasladosDR list the first time. From a
        /// DoctoRelacionado it opens ImpuestosDR and TrasladosDR. From a retention it closes
        /// RetencionesDR and opens TrasladosDR inside the same ImpuestosDR. After another transfer
        /// it nests directly in the open list. The TrasladoDR itself is closed immediately.
        /// </summary>
        public void agregarPago20TrasladoDoctoRelacionado(string BaseDR, string ImpuestoDR, string TipoFactorDR, double TasaOCuotaDR, string ImporteDR)
        {
            if (_mensajeError != "") return;
            if (
                _nodoAnterior != "Pagos20DoctoRelacionado" &&
                _nodoAnterior != "Pagos20RetencionDoctoRelacionado" &&
                _nodoAnterior != "Pagos20TrasladoDoctoRelacionado")
            {
                _codigoError = 512;
                _mensajeError =
                    "Error de secuencia: El nodo Pagos20RetencionDoctoRelacionado sólo va debajo del nodo Pagos20DoctoRelacionado, Pagos20RetencionDoctoRelacionado o de otro Pagos20TrasladoDoctoRelacionado";
                return;
            }
            // Ends RetencionesDR so the transfers list becomes its sibling within the ImpuestosDR
            // opened by the first retention.
            if (_nodoAnterior == "Pagos20RetencionDoctoRelacionado")
            {
                _xmlWrite.WriteEndElement();
            }
            // No retentions were added for this document, so the tax wrapper is opened here.
            if (_nodoAnterior == "Pagos20DoctoRelacionado")
            {
                _xmlWrite.WriteStartElement("pago20:ImpuestosDR");
                _xmlWrite.WriteStartElement("pago20:TrasladosDR");
            }
            if(_nodoAnterior == "Pagos20RetencionDoctoRelacionado")
            {
                _xmlWrite.WriteStartElement("pago20:TrasladosDR");
            }
            _xmlWrite.WriteStartElement("pago20:TrasladoDR");
            _xmlWrite.WriteAttributeString("BaseDR", BaseDR);
            _xmlWrite.WriteAttributeString("ImpuestoDR", ImpuestoDR);
            _xmlWrite.WriteAttributeString("TipoFactorDR", TipoFactorDR);
            // With a factor other than "Exento", the rate is written when it is 0 or above. The
            // amount is written only when IsValidNumber accepts it and it parses to 0 or above. A
            // rate of -1, or an amount IsValidNumber rejects, omits just that attribute.
            if(TipoFactorDR != "Exento")
            {
                if (TasaOCuotaDR >= 0)
                    _xmlWrite.WriteAttributeString("TasaOCuotaDR", FormatoNumero(TasaOCuotaDR, 6));
                if (IsValidNumber(ImporteDR))
                {
                    if (double.Parse(ImporteDR) >= 0)
                    {
                        _xmlWrite.WriteAttributeString("ImporteDR", ImporteDR);
                    }
                }
            }
            _xmlWrite.WriteEndElement();

            _nodoAnterior = "Pagos20TrasladoDoctoRelacionado";
            _agregadoComplemento = true;
        }

        /// <summary>
        /// Adds one payment-level pago20:RetencionP to the current Pago. Coming from document-level
        /// content, it first closes back to the Pago. That takes one end tag after a
        /// DoctoRelacionado without taxes, and three after a document tax (list, ImpuestosDR,
        /// DoctoRelacionado). It then opens ImpuestosP and RetencionesP; a following RetencionP
        /// nests in the same list. The leaf is closed at once.
        /// </summary>
        public void agregarPago20RetencionP(string ImpuestoP, string ImporteP)
        {
            if (_mensajeError != "") return;
            if (
                _nodoAnterior != "Pagos20DoctoRelacionado" &&
                _nodoAnterior != "Pagos20RetencionDoctoRelacionado" && 
                _nodoAnterior != "Pagos20TrasladoDoctoRelacionado"&&
                _nodoAnterior != "Pagos20RetencionP")
            {
                _codigoError = 512;
                _mensajeError =
                    "Error de secuencia: El nodo Pagos20RetencionP sólo va debajo del nodo Pagos20DoctoRelacionado, Pagos20RetencionDoctoRelacionado, Pagos20TrasladoDoctoRelacionado o de otro Pagos20RetencionP";
                return;
            }
            if(_nodoAnterior == "Pagos20DoctoRelacionado")
            {
                // Closes a DoctoRelacionado that had no tax nodes.
                _xmlWrite.WriteEndElement();
            }
            if(_nodoAnterior == "Pagos20RetencionDoctoRelacionado")
            {
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
            }
            if(_nodoAnterior == "Pagos20TrasladoDoctoRelacionado")
            {
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
            }
            // The wrapper pair is opened only when arriving from document level; after another
            // RetencionP both are still open.
            if (_nodoAnterior == "Pagos20DoctoRelacionado" ||
                _nodoAnterior == "Pagos20RetencionDoctoRelacionado" ||
                _nodoAnterior=="Pagos20TrasladoDoctoRelacionado")
            {
                _xmlWrite.WriteStartElement("pago20:ImpuestosP");
                _xmlWrite.WriteStartElement("pago20:RetencionesP");
            }
            _xmlWrite.WriteStartElement("pago20:RetencionP");
            _xmlWrite.WriteAttributeString("ImpuestoP",ImpuestoP);
            // ImporteP is written unchanged and unchecked.
            _xmlWrite.WriteAttributeString("ImporteP",ImporteP);
            _xmlWrite.WriteEndElement();
            _nodoAnterior = "Pagos20RetencionP";
            _agregadoComplemento = true;
        }

        /// <summary>
        /// Adds one pago20:TrasladoP. Closing from document level works as in
        /// agregarPago20RetencionP. After a RetencionP only RetencionesP is closed, so TrasladosP
        /// joins the same ImpuestosP. After another TrasladoP nothing is closed. TrasladoP may
        /// follow RetencionP but not the reverse, so payment retentions must be added before
        /// payment transfers.
        /// </summary>
        public void agregarPago20TrasladoP(string BaseP, string ImpuestoP, string TipoFactorP, double TasaOCuotaP, string ImporteP)
        {
            if (_mensajeError != "") return;
            if (_nodoAnterior != "Pagos20DoctoRelacionado" &&
                _nodoAnterior != "Pagos20RetencionDoctoRelacionado" &&
                _nodoAnterior != "Pagos20TrasladoDoctoRelacionado" &&
                _nodoAnterior != "Pagos20RetencionP"&&
                _nodoAnterior != "Pagos20TrasladoP")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo Pagos20TrasladoP sólo va debajo del nodo Pagos20DoctoRelacionado, Pagos20RetencionDoctoRelacionado, Pagos20TrasladoDoctoRelacionado, Pagos20RetencionP o de otro Pagos20TrasladoP";
                return;
            }
            if(_nodoAnterior == "Pagos20DoctoRelacionado")
            {
                _xmlWrite.WriteEndElement();
            }
            if(_nodoAnterior == "Pagos20RetencionDoctoRelacionado")
            {
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
            }
            if(_nodoAnterior == "Pagos20TrasladoDoctoRelacionado")
            {
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
            }
            if (_nodoAnterior == "Pagos20RetencionP")
            {
                // Ends RetencionesP only; ImpuestosP stays open to hold the transfers list.
                _xmlWrite.WriteEndElement();
            }
            if(_nodoAnterior == "Pagos20DoctoRelacionado" ||
                _nodoAnterior == "Pagos20RetencionDoctoRelacionado" ||
                _nodoAnterior =="Pagos20TrasladoDoctoRelacionado")
            {
                _xmlWrite.WriteStartElement("pago20:ImpuestosP");
                _xmlWrite.WriteStartElement("pago20:TrasladosP");
            }
            if(_nodoAnterior=="Pagos20RetencionP")
            {
                // Opens only the list, inside the ImpuestosP left open by the retentions.
                _xmlWrite.WriteStartElement("pago20:TrasladosP");
            }
            _xmlWrite.WriteStartElement("pago20:TrasladoP");
            _xmlWrite.WriteAttributeString("BaseP", BaseP);
            _xmlWrite.WriteAttributeString("ImpuestoP", ImpuestoP);
            _xmlWrite.WriteAttributeString("TipoFactorP", TipoFactorP);
            // Same attribute rules as the document-level transfer. "Exento" writes no rate or
            // amount. Otherwise each is written only when non-negative, and the amount must also
            // be accepted by IsValidNumber.
            if(TipoFactorP != "Exento")
            {
                if (TasaOCuotaP >= 0)
                    _xmlWrite.WriteAttributeString("TasaOCuotaP", FormatoNumero(TasaOCuotaP, 6));
                if (IsValidNumber(ImporteP))
                {
                    if (double.Parse(ImporteP) >= 0)
                        _xmlWrite.WriteAttributeString("ImporteP", ImporteP);
                }
            }
            _xmlWrite.WriteEndElement();

            _nodoAnterior = "Pagos20TrasladoP";
            _agregadoComplemento = true;
        }

        #endregion

        #region Complemento Estado de Cuenta de Combustibles 1.2
        /// <summary>
        /// Validates its arguments, then opens the ecc12:EstadoDeCuentaCombustible element and
        /// leaves it open for its concepts. Each failed check stores code 269 and a message and
        /// writes nothing. Checks run in order and only the first failure is reported: the
        /// operation type must be exactly "Tarjeta", the account number non-empty and at most 50
        /// characters, and subtotal and total non-zero. A null account number passes the == "" test
        /// and then throws on Length.
        /// </summary>
        public void agregarEstadoCuentaCombustible12(string tipoOperacion, string numeroCuenta, double subTotal, double total)
        {
            if (_mensajeError != "") return;

            if (tipoOperacion != "Tarjeta")
            {
                _codigoError = 269;
                _mensajeError = "Parámetros incorrectos Nodo  EstadoDeCuentaCombustible: El campo Tipo Operación debe ser 'Tarjeta'.";
            }
            else if (numeroCuenta == "")
            {
                _codigoError = 269;
                _mensajeError = "Parámetros incorrectos Nodo  EstadoDeCuentaCombustible: El campo Número de Cuenta no puede quedar vacío.";
            }
            else if (numeroCuenta.Length > 50)
            {
                _codigoError = 269;
                _mensajeError = "Parámetros incorrectos Nodo  EstadoDeCuentaCombustible: El campo Número de Cuenta debe tener una longitud máxima de 50 caracteres.";
            }
            else if (subTotal == 0)
            {
                _codigoError = 269;
                _mensajeError = "Parámetros incorrectos Nodo  EstadoDeCuentaCombustible: El campo SubTotal no puede ser 0.";
            }
            else if (total == 0)
            {
                _codigoError = 269;
                _mensajeError = "Parámetros incorrectos Nodo  EstadoDeCuentaCombustible: El campo Total no puede ser 0.";
            }
            else
            {
                // Prepares the writer through one of two helpers chosen by _agregadoComplemento.
                // The second test reads the flag again after the first helper has run, so the two
                // tests are separate rather than an if/else.
                if(!_agregadoComplemento)
                    CerrarNodosComplemento();

                if(_agregadoComplemento)
                    CerrarNodosComprobante();

                // Opens cfdi:Complemento only if nothing has set the flag yet, so later
                // complements share a single Complemento element.
                if (!_agregadoComplemento)
                {
                    _xmlWrite.WriteStartElement("cfdi:Complemento");
                    _agregadoComplemento = true;
                }

                _xmlWrite.WriteStartElement("ecc12:EstadoDeCuentaCombustible");
                // Namespace declaration and schema location are written as ordinary attributes on
                // this element.
                _xmlWrite.WriteAttributeString("xmlns:ecc12", "http://www.sat.gob.mx/EstadoDeCuentaCombustible12");
                _xmlWrite.WriteAttributeString("xsi:schemaLocation",
                    "http://www.sat.gob.mx/EstadoDeCuentaCombustible12 http://www.sat.gob.mx/sitio_internet/cfd/EstadoDeCuentaCombustible/ecc12.xsd");
                _xmlWrite.WriteAttributeString("Version", "1.2");
                _xmlWrite.WriteAttributeString("TipoOperacion", tipoOperacion);
                _xmlWrite.WriteAttributeString("NumeroDeCuenta", numeroCuenta);
                // Only exact zero was rejected above; the sign is not checked before these amounts
                // go through FormatoNumero with 2.
                _xmlWrite.WriteAttributeString("SubTotal",FormatoNumero(subTotal,2));
                _xmlWrite.WriteAttributeString("Total",FormatoNumero(total,2));

                // Lets agregarConceptoEstadoCuentaCombustible know it must open the Conceptos
                // list.
                _nodoAnterior = "EstadoDeCuentaCombustibles";
            }
        }

        /// <summary>
        /// Validates one fuel statement line and writes it as an open
        /// ecc12:ConceptoEstadoDeCuentaCombustible, storing code 270 on the first failed check. The
        /// checks run in this order: identifier non-empty, date parseable, RFC accepted by
        /// rfcValido, station key 1 to 10 characters, quantity non-zero, fuel name 1 to 300
        /// characters, operation folio 1 to 50 characters, and unit value and amount non-zero.
        /// Station key, fuel name and folio throw on null instead of reporting 270. Only after all
        /// checks pass is the call order checked.
        /// </summary>
        public void agregarConceptoEstadoCuentaCombustible(string identificador, string fecha, string rfc, string claveEstacion, double cantidad,
            string tipoCombustible, string unidad, string nombreCombustible, string folioOperacion, double valorUnitario, double importe)
        {
            if (_mensajeError != "") return;

            if (identificador == "")
            {
                _codigoError = 270;
                _mensajeError = "Parámetros incorrectos Nodo ConceptoEstadoDeCuentaCombustible: El campo Identificador no puede quedar vacío.";
            }
            else
            {
                DateTime dateValue;
                dateValue = new DateTime();
                // DateTime.Parse follows the current culture. Any parse exception becomes a 270
                // error, and the early return stops the method before it writes with the default
                // date.
                try
                {
                    dateValue = DateTime.Parse(fecha);
                }
                catch
                {
                    _codigoError = 270;
                    _mensajeError = "Parámetros incorrectos Nodo ConceptoEstadoDeCuentaCombustible: El campo Fecha tiene un formato no válido.";
                    return;
                }
                if (!rfcValido(rfc))
                {
                    _codigoError = 270;
                    _mensajeError = "Parámetros incorrectos Nodo ConceptoEstadoDeCuentaCombustible: El campo RFC tiene un formato no válido.";
                }
                else if (claveEstacion.Length < 1 || claveEstacion.Length > 10)
                {
                    _codigoError = 270;
                    _mensajeError = "Parámetros incorrectos Nodo ConceptoEstadoDeCuentaCombustible: El campo Clave Estación debe tener una longitud de entre 1 y 10 caracteres..";
                }
                else if (cantidad == 0)
                {
                    _codigoError = 270;
                    _mensajeError = "Parámetros incorrectos Nodo ConceptoEstadoDeCuentaCombustible: El campo Cantidad no puede ser 0.";
                }
                else if (nombreCombustible == "")
                {
                    _codigoError = 270;
                    _mensajeError = "Parámetros incorrectos Nodo ConceptoEstadoDeCuentaCombustible: El campo Nombre Combustible no puede quedar vacío.";
                }
                else if (nombreCombustible.Length > 300)
                {
                    _codigoError = 270;
                    _mensajeError = "Parámetros incorrectos Nodo ConceptoEstadoDeCuentaCombustible: El campo Nombre Combustible no puede tener más de 300 caracteres.";
                }
                else if (folioOperacion.Length < 1 || folioOperacion.Length > 50)
                {
                    _codigoError = 270;
                    _mensajeError = "Parámetros incorrectos Nodo ConceptoEstadoDeCuentaCombustible: El campo Folio Operación debe tener una longitud de entre 1 y 50 caracteres.";
                }
                else if (valorUnitario == 0)
                {
                    _codigoError = 270;
                    _mensajeError = "Parámetros incorrectos Nodo ConceptoEstadoDeCuentaCombustible: El campo Valor Unitario no puede ser 0.";
                }
                else if (importe == 0)
                {
                    _codigoError = 270;
                    _mensajeError = "Parámetros incorrectos Nodo ConceptoEstadoDeCuentaCombustible: El campo Importe no puede ser 0.";
                }
                else
                {
                    // A concept may follow the statement itself, another concept, or a concept's
                    // transfer.
                    if(_nodoAnterior != "EstadoDeCuentaCombustibles" && _nodoAnterior != "ConceptoECC" && _nodoAnterior != "TrasladoECC")
                    {
                        _codigoError = 512;
                        _mensajeError = 
                            "Error de secuencia: El nodo Concepto CC sólo va debajo del nodo Estado de cuenta combustibles";
                    }
                    else
                    {
                    	if(_nodoAnterior == "EstadoDeCuentaCombustibles")
                    	{
                    	  // The first concept opens the Conceptos list, which stays open for all
                    	  // later concepts.
                    	  _xmlWrite.WriteStartElement("ecc12:Conceptos");
                    	}
                    	if(_nodoAnterior == "TrasladoECC")
                    	{
                    		// Closes the Traslados list and the previous concept, so the new
                    		// concept is its sibling inside Conceptos.
                    		_xmlWrite.WriteEndElement();
                    		_xmlWrite.WriteEndElement();
                    	}
                    	if(_nodoAnterior == "ConceptoECC")
                    	{
                    		// The previous concept had no transfers, so only the concept itself is
                    		// closed.
                    		_xmlWrite.WriteEndElement();
                    	}
                        _xmlWrite.WriteStartElement("ecc12:ConceptoEstadoDeCuentaCombustible");
                        _xmlWrite.WriteAttributeString("Identificador", identificador);
                        // Format "s" writes the parsed value as yyyy-MM-ddTHH:mm:ss, with no
                        // offset and no fractional seconds.
                        _xmlWrite.WriteAttributeString("Fecha", dateValue.ToString("s"));
                        _xmlWrite.WriteAttributeString("Rfc", rfc);
                        _xmlWrite.WriteAttributeString("ClaveEstacion", claveEstacion);
                        // Cantidad and ValorUnitario pass 3 to FormatoNumero, while Importe passes
                        // 2.
                        _xmlWrite.WriteAttributeString("Cantidad",FormatoNumero(cantidad, 3));
                        _xmlWrite.WriteAttributeString("TipoCombustible", tipoCombustible);
                        // Unidad is omitted when it is blank after trimming, but a non-blank value
                        // is written untrimmed; a null unit throws on Trim.
                        if (unidad.Trim() != "")
                            _xmlWrite.WriteAttributeString("Unidad", unidad);
                        _xmlWrite.WriteAttributeString("NombreCombustible", nombreCombustible);
                        _xmlWrite.WriteAttributeString("FolioOperacion", folioOperacion);
                        _xmlWrite.WriteAttributeString("ValorUnitario",FormatoNumero(valorUnitario, 3));
                        _xmlWrite.WriteAttributeString("Importe",FormatoNumero(importe, 2));

                        // The concept element stays open so transfers can nest in it or the next
                        // concept can close it.
                        _nodoAnterior = "ConceptoECC";
                    }
                }
            }
        }

        /// <summary>
        /// Validates and writes one closed ecc12:Traslado under the current concept, storing code
        /// 271 on bad input. Impuesto must be exactly "IVA" or "IEPS", the rate non-zero and at
        /// most 1, and the amount non-zero. The rate is a fraction: 0.16 passes, while 16 is
        /// rejected with a message explaining the form. The first transfer of a concept opens
        /// ecc12:Traslados, which stays open until the next concept closes it.
        /// </summary>
        public void agregarTrasladoEstadoCuentaCombustible(string impuesto, double tasaCuota, double importe)
        {
            if (_mensajeError != "") return;

            if (impuesto != "IVA" && impuesto != "IEPS")
            {
                _codigoError = 271;
                _mensajeError = "Parámetros incorrectos Nodo TrasladoEstadoDeCuentaCombustible: El campo Impuesto debe ser 'IVA' o 'IEPS'.";
            }
            else if (tasaCuota == 0)
            {
                _codigoError = 271;
                _mensajeError = "Parámetros incorrectos Nodo TrasladoEstadoDeCuentaCombustible: El campo Tasa O Cuota no puede ser 0.";
            }
            else if (tasaCuota > 1)
            {
                _codigoError = 271;
                _mensajeError = "Parámetros incorrectos Nodo TrasladoEstadoDeCuentaCombustible: El campo Tasa O Cuota debe expresarse como decimales, por ejemplo 16%, debe expresarse como 0.16 y no como 16.00.";
            } 
            else if (importe == 0)
            {
                _codigoError = 271;

                _mensajeError = "Parámetros incorrectos Nodo TrasladoEstadoDeCuentaCombustible: El campo Importe no puede ser 0.";
            }
            else
            {
                if (_nodoAnterior != "ConceptoECC" && _nodoAnterior != "TrasladoECC")
                {
                    _codigoError = 512;
                    _mensajeError =
                        "Error de secuencia: El nodo TrasladoEstadoDeCuentaCombustible sólo va debajo del nodo ConceptoEstadoDeCuentaCombustible u otro TrasladoEstadoDeCuentaCombustible";
                }
                else
                {
                    // Only the first transfer after a concept opens the list; later transfers
                    // share it.
                    if(_nodoAnterior=="ConceptoECC")
                    {
                    	_xmlWrite.WriteStartElement("ecc12:Traslados");
                    }
                    _xmlWrite.WriteStartElement("ecc12:Traslado");
                    _xmlWrite.WriteAttributeString("Impuesto", impuesto);
                    // The rate passes 6 to FormatoNumero and the amount passes 2.
                    _xmlWrite.WriteAttributeString("TasaOCuota", FormatoNumero(tasaCuota, 6));
                    _xmlWrite.WriteAttributeString("Importe",FormatoNumero(importe, 2));
                    _xmlWrite.WriteEndElement();
                    // Records that Traslados is open, which is why the next concept closes two
                    // elements.
                    _nodoAnterior = "TrasladoECC";
                }
            }
        }
        #endregion
        #region Agregar Complemento Por Cuenta de Terceros

        /// <summary>
        /// Opens terceros:PorCuentadeTerceros inside the current concept's
        /// cfdi:ComplementoConcepto. An empty RFC gives code 266. Any previous node other than a
        /// concept, its tax transfer or retention, customs information or property account gives
        /// 512. After a concept tax node, two open elements are closed first. ComplementoConcepto
        /// is opened only while _agregadoComplementoConcepto is false, and this method never clears
        /// that flag. The element stays open for InformacionFiscalTercero.
        /// </summary>
        public void agregarPorCuentaDeTerceros(string rfc, string nombre)
        {
            if (_mensajeError != "") return;
            if (rfc == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo PorCuentadeTerceros: El campo rfc no puede ser vacío.";
            }
            else if (_nodoAnterior != "Concepto" && _nodoAnterior != "ImpuestoConceptoTraslado" 
                && _nodoAnterior != "ImpuestoConceptoRetencion" && _nodoAnterior != "InformacionAduanera" && _nodoAnterior != "CuentaPredial")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo PorCuentadeTerceros sólo va debajo del nodo Concepto, ImpuestoConceptoTraslado, ImpuestoConceptoRetencion o cuenta predial";
            }
            else
            {
                if (_nodoAnterior == "ImpuestoConceptoTraslado" || _nodoAnterior == "ImpuestoConceptoRetencion")
                {
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                }

                // Opens the per-concept complement wrapper once and records it, so a later call
                // within the same concept does not open a second wrapper.
                if (!_agregadoComplementoConcepto)
                {
                    _xmlWrite.WriteStartElement("cfdi:ComplementoConcepto");
                    _agregadoComplementoConcepto = true;
                }
                _xmlWrite.WriteStartElement("terceros:PorCuentadeTerceros");
                _xmlWrite.WriteAttributeString("xmlns:terceros", "http://www.sat.gob.mx/terceros");
                _xmlWrite.WriteAttributeString("xsi:schemaLocation",
                    "http://www.sat.gob.mx/terceros http://www.sat.gob.mx/sitio_internet/cfd/terceros/terceros11.xsd");
                // The version is fixed at "1.1", and the namespace and schema location are written
                // as plain attributes.
                _xmlWrite.WriteAttributeString("version", "1.1");
                _xmlWrite.WriteAttributeString("rfc",rfc);
                // nombre is optional and is omitted only when exactly empty.
                if (nombre != "")
                {
                    _xmlWrite.WriteAttributeString("nombre",nombre);
                }
                _nodoAnterior = "PorCuentadeTerceros";
                // The flag records that this complement was used; this method only sets it.
                _agregadoPorCuentadeTerceros = true;
            }
        }

        /// <summary>
        /// Writes a closed terceros:InformacionFiscalTercero inside the open PorCuentadeTerceros.
        /// calle, municipio, estado, pais and codigoPostal must be non-empty. They are checked in
        /// that order, and the first empty one gets code 266. Other address parts are written only
        /// when not empty. Fields are checked before call order, so an empty field is reported even
        /// when the call is also out of sequence.
        /// </summary>
        public void agregarPorCuentaDeTerceros_InformacionFiscalTercero(string calle, string noExterior, string noInterior, string colonia, string localidad, string referencia, string municipio, string estado, string pais, string codigoPostal)
        {
            if (_mensajeError != "") return;
            if (calle == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo PorCuentadeTerceros:InformacionFiscalTercero: El campo calle no puede ser vacío.";
            }
            else if (municipio == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo PorCuentadeTerceros:InformacionFiscalTercero: El campo municipio no puede ser vacío.";
            }
            else if (estado == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo PorCuentadeTerceros:InformacionFiscalTercero: El campo estado no puede ser vacío.";
            }
            else if (pais == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo PorCuentadeTerceros:InformacionFiscalTercero: El campo pais no puede ser vacío.";
            }
            else if (codigoPostal == "")
            {
                _codigoError = 266;
                _mensajeError = "Parámetros incorrectos Nodo PorCuentadeTerceros:InformacionFiscalTercero: El campo codigoPostal no puede ser vacío.";
            }
            else if (_nodoAnterior != "PorCuentadeTerceros")
            {
                // Reached when the previous node is anything but the exact string
                // "PorCuentadeTerceros".
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo PorCuentadeTerceros:InformacionFiscalTercero sólo va debajo del nodo PorCuentadeTerceros";
            }
            else
            {
                _xmlWrite.WriteStartElement("terceros:InformacionFiscalTercero");
                _xmlWrite.WriteAttributeString("calle",calle);
                if(noExterior != "")
                {
                    _xmlWrite.WriteAttributeString("noExterior",noExterior);
                }
                if(noInterior != "")
                {
                    _xmlWrite.WriteAttributeString("noInterior",noInterior);
                }
                if(colonia !="")
                {
                    _xmlWrite.WriteAttributeString("colonia",colonia);
                }
                if(localidad !="")
                {
                    _xmlWrite.WriteAttributeString("localidad",localidad);
                }
                if(referencia != "")
                {
                    _xmlWrite.WriteAttributeString("referencia",referencia);
                }
                _xmlWrite.WriteAttributeString("municipio",municipio);
                _xmlWrite.WriteAttributeString("estado",estado);
                _xmlWrite.WriteAttributeString("pais",pais);
                _xmlWrite.WriteAttributeString("codigoPostal",codigoPostal);

                // Closed at once; the PorCuentadeTerceros element around it stays open.
                _xmlWrite.WriteEndElement();
                // This name differs from "PorCuentadeTerceros" by one letter's case, so a second
                // call right after this one fails the sequence check with 512.
                _nodoAnterior = "PorCuentaDeTerceros_InformacionFiscalTercero";
            }
        }
        #endregion

    }
}
