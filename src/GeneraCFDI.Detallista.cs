/*
 * Writes the RegistroFiscal, detallista and PorCuentadeTerceros complement sections of a CFDI XML
 * document through the shared writer _xmlWrite. Every public method first checks the shared error
 * state. It then validates its arguments against fixed value lists or length rules. On failure it
 * stores a code in _codigoError and a text in _mensajeError and returns without writing, and that
 * makes every later call a no-op. Boolean _agregado* flags enforce the call order: detallista
 * first, then requestForPaymentIdentification, then additionalInformation, then buyer, then the
 * remaining detallista parts. A call made out of order returns silently without setting an error.
 * Some methods leave their element open so that later calls write children inside it.
 */
using System;
using System.Xml.Schema;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Web.Services;
using System.Web;
using Gma.QrCodeNet;
using Gma.QrCodeNet.Encoding.Windows;
using Gma.QrCodeNet.Encoding.Windows.Render;
using System.Runtime.CompilerServices;

namespace CYVEVIK
{
    public partial class GeneraCFDI
    {
        #region Complementos RegistroFiscal, Detallista y PorCuentaTerceros

        /// <summary>
        /// Agrega CFDIRegistroFiscal
        /// </summary>
        public void agregarRegistroFiscal(string version, string folio)
        {
            // A non-empty _mensajeError means an earlier call failed. Returning here keeps that
            // first error and stops any partial XML from being appended.
            if (_mensajeError != "") return;
            // Only the exact string "1.0" is accepted; for example, "1" or " 1.0" sets error 252.
            if (version != "1.0")
            {
                _codigoError = 252;
                _mensajeError = "Parámetros incorrectos Nodo CFDIRegistroFiscal: La Versión debe ser 1.0";
                return;
            }
            if (folio == "")
            {
                _codigoError = 252;
                _mensajeError = "Parámetros incorrectos Nodo CFDIRegistroFiscal: El campo Folio no puede quedar vacío.";
                return;
            }

            #region Valida Folio
            // This test is always true here, because an empty folio has already returned above. It
            // only scopes the format check.
            if (folio != "")
            {
                string ExpFolio = @"[0-9]{16}";
                Regex reFolio = new Regex(ExpFolio);
                // Regex.IsMatch searches the folio for the sixteen-digit pattern [0-9]{16}. If no
                // match is found, the code records error 252 with the format message.
                if (!reFolio.IsMatch(folio))
                {
                    _codigoError = 252;
                    _mensajeError = "Parámetros incorrectos Nodo CFDIRegistroFiscal: El campo Folio tiene un formato no válido";
                    return;
                }
            }
            #endregion

            // Which closing routine runs depends on whether a cfdi:Complemento element is already
            // open. Both are called before the new complement element is started, so it lands at
            // the right nesting depth.
            if (!_agregadoComplemento) CerrarNodosComplemento();
            else CerrarNodosComprobante();
            // cfdi:Complemento is opened at most once. The flag lets later complements, such as
            // detallista or another RegistroFiscal, reuse the same open container.
            if (!_agregadoComplemento)
            {
                _xmlWrite.WriteStartElement("cfdi:Complemento");
                _agregadoComplemento = true;
            }
            // The registrofiscal namespace and its schemaLocation are declared on the element
            // itself. The element is closed at once because it has no children.
            _xmlWrite.WriteStartElement("registrofiscal:CFDIRegistroFiscal");
            _xmlWrite.WriteAttributeString("xmlns:registrofiscal", "http://www.sat.gob.mx/registrofiscal");
            _xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/registrofiscal http://www.sat.gob.mx/sitio_internet/cfd/cfdiregistrofiscal/cfdiregistrofiscal.xsd");
            _xmlWrite.WriteAttributeString("Version", version);
            _xmlWrite.WriteAttributeString("Folio", folio);
            _xmlWrite.WriteEndElement();
        }

        /// <summary>
        /// Opens the detallista:detallista element and leaves it open, so the later agregar* calls
        /// in this section write their children inside it. type and contentVersion are optional: an
        /// empty string skips both their check and their attribute. documentStructureVersion must
        /// be "AMC8.1", and documentStatus must be one of four fixed values. Every failure uses
        /// error code 253.
        /// </summary>
        public void agregarDetallista(string type, string contentVersion, string documentStructureVersion, string documentStatus)
        {
            if (_mensajeError != "") return;
            // An empty type passes. Any other value must equal "SimpleInvoiceType" exactly, so a
            // value of "  " fails with error 253.
            if (type != "")
            {
                if (type != "SimpleInvoiceType")
                {
                    _codigoError = 253;
                    _mensajeError = "Parámetros incorrectos Nodo detallista: El campo Type debe ser 'SimpleInvoiceType'.";
                    return;
                }
            }
            if (contentVersion != "")
            {
                if (contentVersion != "1.3.1")
                {
                    _codigoError = 253;
                    _mensajeError = "Parámetros incorrectos Nodo detallista: El campo Content Version debe ser '1.3.1'.";
                    return;
                }
            }
            if (documentStructureVersion != "AMC8.1")
            {
                _codigoError = 253;
                _mensajeError = "Parámetros incorrectos Nodo detallista: El campo Document Structure Version debe ser 'AMC8.1'.";
                return;
            }
            if (documentStatus != "ORIGINAL" && documentStatus != "COPY" && documentStatus != "REEMPLAZA" && documentStatus != "DELETE")
            {
                _codigoError = 253;
                _mensajeError = "Parámetros incorrectos Nodo detallista: El campo Document estatus debe ser: 'ORIGINAL', 'COPY', 'REEMPLAZA' o 'DELETE'.";
                return;
            }

            // The Complemento handling is the same as in agregarRegistroFiscal: close the earlier
            // open nodes, then open cfdi:Complemento if it is not open yet.
            if (!_agregadoComplemento) CerrarNodosComplemento();
            else CerrarNodosComprobante();
            if (!_agregadoComplemento)
            {
                _xmlWrite.WriteStartElement("cfdi:Complemento");
                _agregadoComplemento = true;
            }
            _xmlWrite.WriteStartElement("detallista:detallista");
            _xmlWrite.WriteAttributeString("xmlns:detallista", "http://www.sat.gob.mx/detallista");
            _xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/detallista http://www.sat.gob.mx/sitio_internet/cfd/detallista/detallista.xsd");
            // The emission tests use Trim(), but whitespace-only values never get this far,
            // because validation already required the exact allowed text.
            if (type.Trim() != "") _xmlWrite.WriteAttributeString("type", type);
            if (contentVersion.Trim() != "") _xmlWrite.WriteAttributeString("contentVersion", contentVersion);
            _xmlWrite.WriteAttributeString("documentStructureVersion", documentStructureVersion);
            _xmlWrite.WriteAttributeString("documentStatus", documentStatus);

            // _agregadoDetallista enables every later detallista method. No WriteEndElement is
            // issued here, so the element stays open for them.
            _agregadoDetallista = true;
            // _nodoAnterior records "detallista" as the last node written; other code in the class
            // can read it to decide what to close.
            _nodoAnterior = "detallista";
        }

        /// <summary>
        /// Writes requestForPaymentIdentification/entityType with one of eight fixed document-type
        /// tokens. It runs only after agregarDetallista, and only once: the second call returns
        /// silently. Setting _agregadoRequestForPaymentId unlocks specialInstruction,
        /// orderIdentification and additionalInformation.
        /// </summary>
        public void agregarRequestForPaymentIdentification(string valor)
        {
            if (_mensajeError != "") return;
            if (!_agregadoDetallista) return;
            if (_agregadoRequestForPaymentId) return;
            if (valor != "INVOICE" && valor != "DEBIT_NOTE" && valor != "CREDIT_NOTE" && valor != "LEASE_RECEIPT" && valor != "HONORARY_RECEIPT" && valor != "PARTIAL_INVOICE" && valor != "TRANSPORT_DOCUMENT" && valor != "AUTO_INVOICE")
            {
                _codigoError = 254;
                _mensajeError = "Parámetros incorrectos Nodo requestForPaymentIdentification: El valor debe ser: 'INVOICE', 'DEBIT_NOTE', 'CREDIT_NOTE', 'LEASE_RECEIPT', 'HONORARY_RECEIPT', 'PARTIAL_INVOICE', 'TRANSPORT_DOCUMENT' o 'AUTO_INVOICE'";
                return;
            }

            _xmlWrite.WriteStartElement("detallista:requestForPaymentIdentification");
            _xmlWrite.WriteStartElement("detallista:entityType");
            // WriteNmToken writes the value as an XML name token. The writer throws if the text
            // contains characters not allowed in a token, but all eight accepted values are plain
            // letters and underscores.
            _xmlWrite.WriteNmToken(valor);
            _xmlWrite.WriteEndElement();
            _xmlWrite.WriteEndElement();

            _agregadoRequestForPaymentId = true;
        }

        /// <summary>
        /// Writes one specialInstruction element with a code attribute and a text child. The method
        /// has no once-only flag, so repeated calls add more instructions. It requires
        /// requestForPaymentIdentification to have been written. An empty text sets error 255.
        /// </summary>
        public void agregarSpecialInstruction(string code, string text)
        {
            if (_mensajeError != "") return;
            if (!_agregadoDetallista) return;
            if (!_agregadoRequestForPaymentId) return;
            if (code != "AAB" && code != "DUT" && code != "PUR" && code != "ZZZ")
            {
                _codigoError = 255;
                _mensajeError = "Parámetros incorrectos Nodo specialInstruction: El campo Code debe ser 'AAB', 'DUT', 'PUR' o 'ZZZ'.";
                return;
            }
            if (text == "")
            {
                _codigoError = 255;
                _mensajeError = "Parámetros incorrectos Nodo specialInstruction: El campo Text no puede quedar vacío.";
                return;
            }

            _xmlWrite.WriteStartElement("detallista:specialInstruction");
            _xmlWrite.WriteAttributeString("code", code);
            _xmlWrite.WriteStartElement("detallista:text");
            _xmlWrite.WriteString(text);
            _xmlWrite.WriteEndElement();
            _xmlWrite.WriteEndElement();
        }

        /// <summary>
        /// Writes orderIdentification holding the purchase number and an optional reference date.
        /// It requires requestForPaymentIdentification and is accepted only once. type must be
        /// "ON", and numeroCompra must not be empty. Failures set error 256.
        /// </summary>
        public void agregarOrderIdentification(string type, string numeroCompra, string referenceDate)
        {
            if (_mensajeError != "") return;
            if (!_agregadoDetallista) return;
            if (!_agregadoRequestForPaymentId) return;
            if (_agregadoOrderIdentification) return;
            if (type != "ON")
            {
                _codigoError = 256;
                _mensajeError = "Parámetros incorrectos Nodo orderIdentification: El campo Type debe ser 'ON'.";
                return;
            }
            // The zero DateTime only serves as the initial value. It is written only when
            // referenceDate is non-empty, and in that case it is replaced by the parsed value
            // first.
            DateTime dtReferenceDate = new DateTime();
            if (numeroCompra == "")
            {
                _codigoError = 256;
                _mensajeError = "Parámetros incorrectos Nodo orderIdentification: El campo Número de Compra no puede quedar vacío.";
                return;
            }
            // DateTime.Parse reads the text using the current culture's formats. Any exception it
            // throws is caught and turned into error 256 instead of being thrown to the caller.
            if (referenceDate != "")
            {
                try
                {
                    dtReferenceDate = DateTime.Parse(referenceDate);
                }
                catch
                {
                    _codigoError = 256;
                    _mensajeError = "Parámetros incorrectos Nodo orderIdentification: El campo Reference Date tiene un formato no válido.";
                    return;
                }
            }

            _xmlWrite.WriteStartElement("detallista:orderIdentification");
            _xmlWrite.WriteStartElement("detallista:referenceIdentification");
            _xmlWrite.WriteAttributeString("type", type);
            _xmlWrite.WriteString(numeroCompra);
            _xmlWrite.WriteEndElement();
            // ReferenceDate is written only for a non-blank input, so an empty referenceDate
            // leaves out the element instead of writing the default date.
            if (referenceDate.Trim() != "")
            {
                _xmlWrite.WriteStartElement("detallista:ReferenceDate");
                // The format "yyyy-MM-ddK" keeps the date part only. K adds nothing for a parsed
                // value of unspecified kind, "Z" for UTC, and an offset such as "-06:00" for local
                // time.
                _xmlWrite.WriteNmToken(dtReferenceDate.ToString("yyyy-MM-ddK"));
                _xmlWrite.WriteEndElement();
            }
            _xmlWrite.WriteEndElement();
            _agregadoOrderIdentification = true;
        }

        /// <summary>
        /// Writes AdditionalInformation with one referenceIdentification of a given type. It is
        /// accepted once, after requestForPaymentIdentification. The type must be one of eight
        /// fixed codes, and numeroRef must not be empty. Failures set error 257. Its flag unlocks
        /// agregarDeliveryNote and agregarBuyer.
        /// </summary>
        public void agregarAdditionalInformation(string type, string numeroRef)
        {
            if (_mensajeError != "") return;
            if (!_agregadoDetallista) return;
            if (!_agregadoRequestForPaymentId) return;
            if (_agregadoAdditionalInformation) return;
            if (type != "AAE" && type != "CK" && type != "ACE" && type != "ATZ" && type != "DQ" && type != "IV" && type != "ON" && type != "AWR")
            {
                _codigoError = 257;
                _mensajeError = "Parámetros incorrectos Nodo AdditionalInformation: El campo Type debe ser 'AAE', 'CK', 'ACE', 'ATZ', 'DQ', 'IV', 'ON' o 'AWR'.";
                return;
            }
            if (numeroRef == "")
            {
                _codigoError = 257;
                _mensajeError = "Parámetros incorrectos Nodo AdditionalInformation: El campo Número de Referencia no puede quedar vacío.";
                return;
            }

            _xmlWrite.WriteStartElement("detallista:AdditionalInformation");
            _xmlWrite.WriteStartElement("detallista:referenceIdentification");
            _xmlWrite.WriteAttributeString("type", type);
            _xmlWrite.WriteString(numeroRef);
            _xmlWrite.WriteEndElement();
            _xmlWrite.WriteEndElement();
            _agregadoAdditionalInformation = true;
        }

        /// <summary>
        /// Writes a DeliveryNote with the folio and an optional reference date. It can be called
        /// repeatedly, but only after agregarAdditionalInformation. An empty folio or an
        /// unparseable date sets error 258.
        /// </summary>
        public void agregarDeliveryNote(string folio, string referenceDate)
        {
            if (_mensajeError != "") return;
            if (!_agregadoDetallista) return;
            if (!_agregadoAdditionalInformation) return;
            // As in agregarOrderIdentification, this default date is replaced by the parsed value
            // before it can be written.
            DateTime dtReferenceDate = new DateTime();
            if (folio == "")
            {
                _codigoError = 258;
                _mensajeError = "Parámetros incorrectos Nodo DeliveryNote: El campo Número de Folio no puede quedar vacío.";
                return;
            }
            if (referenceDate != "")
            {
                try
                {
                    dtReferenceDate = DateTime.Parse(referenceDate);
                }
                catch
                {
                    _codigoError = 258;
                    _mensajeError = "Parámetros incorrectos Nodo DeliveryNote: El campo Reference Date tiene un formato no válido.";
                    return;
                }
            }

            _xmlWrite.WriteStartElement("detallista:DeliveryNote");
            _xmlWrite.WriteStartElement("detallista:referenceIdentification");
            // WriteValue writes the folio as element text, escaping it as needed; no token check
            // is applied here.
            _xmlWrite.WriteValue(folio);
            _xmlWrite.WriteEndElement();
            if (referenceDate.Trim() != "")
            {
                _xmlWrite.WriteStartElement("detallista:ReferenceDate");
                // The date uses the same "yyyy-MM-ddK" format as orderIdentification, but it is
                // written with WriteValue instead of WriteNmToken.
                _xmlWrite.WriteValue(dtReferenceDate.ToString("yyyy-MM-ddK"));
                _xmlWrite.WriteEndElement();
            }
            _xmlWrite.WriteEndElement();
        }

        /// <summary>
        /// Writes the buyer element with its GLN and an optional contact name nested as
        /// contactInformation/personOrDepartmentName/text. It is accepted once, after
        /// additionalInformation. Its flag unlocks seller, shipTo, InvoiceCreator, Customs,
        /// currency and paymentTerms.
        /// </summary>
        public void agregarBuyer(string gln, string personOrDepartment)
        {
            if (_mensajeError != "") return;
            if (!_agregadoDetallista) return;
            if (!_agregadoAdditionalInformation) return;
            if (_agregadoBuyer) return;
            if (gln == "")
            {
                _codigoError = 259;
                _mensajeError = "Parámetros incorrectos Nodo  buyer: El campo GLN no puede quedar vacío.";
                return;
            }
            // Only the length is checked, not the character content. For example, "1234567890123"
            // passes, while a 12-character value sets error 259.
            if (gln != "")
            {
                if (gln.Length != 13)
                {
                    _codigoError = 259;
                    _mensajeError = "Parámetros incorrectos Nodo buyer: El campo GLN debe tener una longitud de 13 caracteres.";
                    return;
                }
            }

            _xmlWrite.WriteStartElement("detallista:buyer");
            _xmlWrite.WriteStartElement("detallista:gln");
            _xmlWrite.WriteValue(gln);
            _xmlWrite.WriteEndElement();
            // The three contact elements are written only when personOrDepartment has
            // non-whitespace text. Otherwise buyer holds just the gln element.
            if (personOrDepartment.Trim() != "")
            {
                _xmlWrite.WriteStartElement("detallista:contactInformation");
                _xmlWrite.WriteStartElement("detallista:personOrDepartmentName");
                _xmlWrite.WriteStartElement("detallista:text");
                _xmlWrite.WriteValue(personOrDepartment);
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
            }
            _xmlWrite.WriteEndElement();
            _agregadoBuyer = true;
        }

        /// <summary>
        /// Writes seller with its GLN and an alternatePartyIdentification whose type attribute
        /// names how the supplier code is to be read. It runs only after buyer. It has no once-only
        /// flag, so every successful call adds another seller element. Failures set error 260.
        /// </summary>
        public void agregarSeller(string gln, string type, string codProveedor)
        {
            if (_mensajeError != "") return;
            if (!_agregadoDetallista) return;
            if (!_agregadoBuyer) return;
            if (gln == "")
            {
                _codigoError = 260;
                _mensajeError = "Parámetros incorrectos Nodo  seller: El campo GLN no puede quedar vacío.";
                return;
            }
            if (gln != "")
            {
                if (gln.Length != 13)
                {
                    _codigoError = 260;
                    _mensajeError = "Parámetros incorrectos Nodo seller: El campo GLN debe tener una longitud de 13 caracteres.";
                    return;
                }
            }
            // Only the two exact identifier-type strings tested here are accepted; any other type
            // sets error 260 before the empty-code check runs.
            if (type != "SELLER_ASSIGNED_IDENTIFIER_FOR_A_PARTY" && type != "IEPS_REFERENCE")
            {
                _codigoError = 260;
                _mensajeError = "Parámetros incorrectos Nodo  seller: El campo Type debe ser 'SELLER_ASIGNED_IDENTIFIER_FOR_A_PARTY' o 'IEPS_REFERENCE'.";
                return;
            }
            if (codProveedor == "")
            {
                _codigoError = 260;
                _mensajeError = "Parámetros incorrectos Nodo  seller: El campo Código de Proveedor no puede quedar vacío.";
                return;
            }

            _xmlWrite.WriteStartElement("detallista:seller");
            _xmlWrite.WriteStartElement("detallista:gln");
            _xmlWrite.WriteValue(gln);
            _xmlWrite.WriteEndElement();
            _xmlWrite.WriteStartElement("detallista:alternatePartyIdentification");
            _xmlWrite.WriteAttributeString("type", type);
            _xmlWrite.WriteValue(codProveedor);
            _xmlWrite.WriteEndElement();
            _xmlWrite.WriteEndElement();
        }

        /// <summary>
        /// Writes shipTo. The method requires at least one of its five inputs to be non-empty,
        /// checked with exact empty-string tests. A non-empty GLN must be 13 characters long.
        /// Failures reuse error code 253.
        /// </summary>
        public void agregarShipTo(string gln, string name, string streetAddressOne, string city, string postalCode)
        {
            if (_mensajeError != "") return;
            if (!_agregadoDetallista) return;
            if (!_agregadoBuyer) return;
            if (gln == "" && name == "" && streetAddressOne == "" && city == "" && postalCode == "")
            {
                _codigoError = 253;
                _mensajeError = "Parámetros incorrectos Nodo shipTo: Todos los parámetros están vacíos.";
                return;
            }
            if (gln != "")
            {
                if (gln.Length != 13)
                {
                    _codigoError = 253;
                    _mensajeError = "Parámetros incorrectos Nodo shipTo: El campo GLN debe tener una longitud de 13 caracteres.";
                    return;
                }
            }

            _xmlWrite.WriteStartElement("detallista:shipTo");
            if (gln.Trim() != "")
            {
                _xmlWrite.WriteStartElement("detallista:gln");
                _xmlWrite.WriteValue(gln);
                _xmlWrite.WriteEndElement();
            }
            // nameAndAddress is written only when at least one of its four parts is non-blank.
            // Each part then gets its own child element, so blank parts are left out instead of
            // written empty.
            if (name.Trim() != "" || streetAddressOne.Trim() != "" || city.Trim() != "" || postalCode.Trim() != "")
            {
                _xmlWrite.WriteStartElement("detallista:nameAndAddress");
                if (name.Trim() != "")
                {
                    _xmlWrite.WriteStartElement("detallista:name");
                    _xmlWrite.WriteValue(name);
                    _xmlWrite.WriteEndElement();
                }
                if (streetAddressOne.Trim() != "")
                {
                    _xmlWrite.WriteStartElement("detallista:streetAddressOne");
                    _xmlWrite.WriteValue(streetAddressOne);
                    _xmlWrite.WriteEndElement();
                }
                if (city.Trim() != "")
                {
                    _xmlWrite.WriteStartElement("detallista:city");
                    _xmlWrite.WriteValue(city);
                    _xmlWrite.WriteEndElement();
                }
                if (postalCode.Trim() != "")
                {
                    _xmlWrite.WriteStartElement("detallista:postalCode");
                    _xmlWrite.WriteValue(postalCode);
                    _xmlWrite.WriteEndElement();
                }
                _xmlWrite.WriteEndElement();
            }
            _xmlWrite.WriteEndElement();
        }

        /// <summary>
        /// Writes InvoiceCreator, with the same shape as shipTo plus an optional
        /// alternatePartyIdentification. At least one input must be non-empty, and a non-empty GLN
        /// must be 13 characters long. Failures reuse error code 253.
        /// </summary>
        public void agregarInvoiceCreator(string gln, string type, string idSecundariaEmisor, string name, string streetAddressOne, string city, string postalCode)
        {
            if (_mensajeError != "") return;
            if (!_agregadoDetallista) return;
            if (!_agregadoBuyer) return;

            #region Valida Datos
            if (gln == "" && type == "" && idSecundariaEmisor == "" && name == "" && streetAddressOne == "" && city == "" && postalCode == "")
            {
                _codigoError = 253;
                _mensajeError = "Parámetros incorrectos Nodo InvoiceCreator: Todos los parámetros están vacíos.";
                return;
            }

            if (gln != "")
            {
                if (gln.Length != 13)
                {
                    _codigoError = 253;
                    _mensajeError = "Parámetros incorrectos Nodo InvoiceCreator: El campo GLN debe tener una longitud de 13 caracteres.";
                    return;
                }
            }
            // type and idSecundariaEmisor work as a pair. If either is supplied, type must be "VA"
            // or "IA" and the identifier must be non-empty. For example, type "VA" with an empty
            // identifier sets error 253.
            if (type != "" || idSecundariaEmisor != "")
            {
                if (type != "VA" && type != "IA")
                {
                    _codigoError = 253;
                    _mensajeError = "Parámetros incorrectos Nodo InvoiceCreator: El campo Type debe ser 'VA' o 'IA'.";
                    return;
                }
                if (idSecundariaEmisor == "")
                {
                    _codigoError = 253;
                    _mensajeError = "Parámetros incorrectos Nodo InvoiceCreator: El campo Identificación Secundaria del Emisor no puede quedar vacío.";
                    return;
                }
            }
            #endregion


            _xmlWrite.WriteStartElement("detallista:InvoiceCreator");
            if (gln.Trim() != "")
            {
                _xmlWrite.WriteStartElement("detallista:gln");
                _xmlWrite.WriteValue(gln);
                _xmlWrite.WriteEndElement();
            }
            // Emission is keyed on type alone. The validation above guarantees that a non-empty
            // type always comes with a non-empty identifier.
            if (type.Trim() != "")
            {
                _xmlWrite.WriteStartElement("detallista:alternatePartyIdentification");
                _xmlWrite.WriteAttributeString("type", type);
                _xmlWrite.WriteValue(idSecundariaEmisor);
                _xmlWrite.WriteEndElement();
            }
            if (name.Trim() != "" || streetAddressOne.Trim() != "" || city.Trim() != "" || postalCode.Trim() != "")
            {
                _xmlWrite.WriteStartElement("detallista:nameAndAddress");
                if (name.Trim() != "")
                {
                    _xmlWrite.WriteStartElement("detallista:name");
                    _xmlWrite.WriteValue(name);
                    _xmlWrite.WriteEndElement();
                }
                if (streetAddressOne.Trim() != "")
                {
                    _xmlWrite.WriteStartElement("detallista:streetAddressOne");
                    _xmlWrite.WriteValue(streetAddressOne);
                    _xmlWrite.WriteEndElement();
                }
                if (city.Trim() != "")
                {
                    _xmlWrite.WriteStartElement("detallista:city");
                    _xmlWrite.WriteValue(city);
                    _xmlWrite.WriteEndElement();
                }
                if (postalCode.Trim() != "")
                {
                    _xmlWrite.WriteStartElement("detallista:postalCode");
                    _xmlWrite.WriteValue(postalCode);
                    _xmlWrite.WriteEndElement();
                }
                _xmlWrite.WriteEndElement();
            }
            _xmlWrite.WriteEndElement();
        }

        /// <summary>
        /// Writes Customs with a single GLN. An empty gln is not an error: the method writes
        /// nothing and returns normally.
        /// </summary>
        public void agregarCustoms(string gln)
        {
            if (_mensajeError != "") return;
            if (!_agregadoDetallista) return;
            if (!_agregadoBuyer) return;

            #region Valida Datos
            // A non-empty GLN must be exactly 13 characters long; otherwise error 253 is set.
            if (gln != "")
            {
                if (gln.Length != 13)
                {
                    _codigoError = 253;
                    _mensajeError = "Parámetros incorrectos Nodo Customs: El campo GLN debe tener una longitud de 13 caracteres.";
                    return;
                }
            }
            #endregion

            if (gln.Trim() != "")
            {
                _xmlWrite.WriteStartElement("detallista:Customs");
                _xmlWrite.WriteStartElement("detallista:gln");
                _xmlWrite.WriteValue(gln);
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes the currency element with its ISO code attribute, its currency function token and
        /// an optional exchange rate. The ISO code must be MXN, XEU or USD, and the function must
        /// be one of three fixed values. Failures set error 261. The method runs only after buyer.
        /// </summary>
        public void agregarCurrency(string currencyIsoCode, string funcionDivisa, double tasaCambio)
        {
            if (_mensajeError != "") return;
            if (!_agregadoDetallista) return;
            if (!_agregadoBuyer) return;
            if (currencyIsoCode != "MXN" && currencyIsoCode != "XEU" && currencyIsoCode != "USD")
            {
                _codigoError = 261;
                _mensajeError = "Parámetros incorrectos Nodo  currency: El campo Currency ISO Code debe ser 'MXN', 'XEU' o 'USD'.";
                return;
            }
            if (funcionDivisa != "BILLING_CURRENCY" && funcionDivisa != "PRICE_CURRENCY" && funcionDivisa != "PAYMENT_CURRENCY")
            {
                _codigoError = 261;
                _mensajeError = "Parámetros incorrectos Nodo  currency: El campo Función Divisa debe ser 'BILLING_CURRENCY', 'PRICE_CURRENCY' o 'PAYMENT_CURRENCY'.";
                return;
            }

            _xmlWrite.WriteStartElement("detallista:currency");
            _xmlWrite.WriteAttributeString("currencyISOCode", currencyIsoCode);
            _xmlWrite.WriteStartElement("detallista:currencyFunction");
            _xmlWrite.WriteNmToken(funcionDivisa);
            _xmlWrite.WriteEndElement();
            // A rate of exactly 0 leaves out rateOfChange. Any other value, negatives included, is
            // written after formatting by FormatoNumero with the instance's _decimales setting.
            if (tasaCambio != 0)
            {
                _xmlWrite.WriteStartElement("detallista:rateOfChange");
                _xmlWrite.WriteValue(FormatoNumero(tasaCambio, _decimales));
                _xmlWrite.WriteEndElement();
            }
            _xmlWrite.WriteEndElement();
        }

        /// <summary>
        /// Writes paymentTerms. Each input is optional, but at least one must be non-empty. Every
        /// non-empty value is checked against its allowed list or length range. Failures set error
        /// 262. The time-period fields and the discount fields are each validated as a pair.
        /// </summary>
        public void agregarPaymentTerms(string paymentTermsEvent, string paymentTermsRelationTime, string netPaymentTermsType, string timePeriod, string numPeriodos, string discountType, string percentage)
        {
            if (_mensajeError != "") return;
            if (!_agregadoDetallista) return;
            if (!_agregadoBuyer) return;
            if (paymentTermsEvent == "" && paymentTermsRelationTime == "" && netPaymentTermsType == "" && timePeriod == "" && numPeriodos == "" && discountType == "" && percentage == "")
            {
                _codigoError = 262;
                _mensajeError = "Parámetros incorrectos Nodo  paymentTerms: Todos los atributos están vacíos.";
                return;
            }

            #region Valida Atributos
            if (paymentTermsEvent != "")
            {
                if (paymentTermsEvent != "DATE_OF_INVOICE" && paymentTermsEvent != "EFFECTIVE_DATE")
                {
                    _codigoError = 262;
                    _mensajeError = "Parámetros incorrectos Nodo  paymentTerms: El campo Payment Terms Event debe ser 'DATE_OF_INVOICE' o 'EFFECTIVE_DATE'.";
                    return;
                }
            }
            if (paymentTermsRelationTime != "")
            {
                if (paymentTermsRelationTime != "REFERENCE_AFTER")
                {
                    _codigoError = 262;
                    _mensajeError = "Parámetros incorrectos Nodo  paymentTerms: El campo Payment Terms Relation Time debe ser 'REFERENCE_AFTER'.";
                    return;
                }
            }
            if (netPaymentTermsType != "")
            {
                if (netPaymentTermsType != "BASIC_NET" && netPaymentTermsType != "END_OF_MONTH" && netPaymentTermsType != "BASIC_DISCOUNT_OFFERED")
                {
                    _codigoError = 262;
                    _mensajeError = "Parámetros incorrectos Nodo  paymentTerms:El campo Net Payment Terms Type debe ser 'BASIC_NET', 'END_OF_MONTH' o 'BASIC_DISCOUNT_OFFERED'.";
                    return;
                }
            }
            // Supplying either timePeriod or numPeriodos triggers both checks. timePeriod must
            // then be "DAYS", and numPeriodos must be 1 to 5 characters long; for example, "30"
            // passes and "123456" fails. Only the length is checked, not the digits.
            if (timePeriod != "" || numPeriodos != "")
            {
                if (timePeriod != "DAYS")
                {
                    _codigoError = 262;
                    _mensajeError = "Parámetros incorrectos Nodo  paymentTerms: El campo Time Period debe ser 'DAYS'.";
                    return;
                }
                if (numPeriodos.Length < 1 || numPeriodos.Length > 5)
                {
                    _codigoError = 262;
                    _mensajeError = "Parámetros incorrectos Nodo  paymentTerms: El campo Número de Periodos (value) debe tener una longitud de entre 1 y 5 caracteres.";
                    return;
                }
            }
            // The discount pair follows the same rule. discountType must be one of the two allowed
            // values, and percentage must be 1 to 5 characters long, so "10.00" passes.
            if (discountType != "" || percentage != "")
            {
                if (discountType != "ALLOWANCE_BY_PAYMENT_ON_TIME" && discountType != "SANCTION")
                {
                    _codigoError = 262;
                    _mensajeError = "Parámetros incorrectos Nodo  paymentTerms: El campo Discount Type debe ser 'ALLOWANCE_BY_PAYMENT_ON_TIME' o 'SANCTION'.";
                    return;
                }
                if (percentage.Length < 1 || percentage.Length > 5)
                {
                    _codigoError = 262;
                    _mensajeError = "Parámetros incorrectos Nodo  paymentTerms: El campo Percentage debe tener una longitud de entre 1 y 5 caracteres.";
                    return;
                }
            }
            #endregion

            _xmlWrite.WriteStartElement("detallista:paymentTerms");
            if (paymentTermsEvent.Trim() != "") _xmlWrite.WriteAttributeString("paymentTermsEvent", paymentTermsEvent);
            if (paymentTermsRelationTime.Trim() != "") _xmlWrite.WriteAttributeString("PaymentTermsRelationTime", paymentTermsRelationTime);
            // paymentTimePeriod is nested inside netPayment. The time-period values are therefore
            // written only when netPaymentTermsType is also given, even when they passed
            // validation.
            if (netPaymentTermsType.Trim() != "")
            {
                _xmlWrite.WriteStartElement("detallista:netPayment");
                _xmlWrite.WriteAttributeString("netPaymentTermsType", netPaymentTermsType);
                if (timePeriod.Trim() != "")
                {
                    _xmlWrite.WriteStartElement("detallista:paymentTimePeriod");
                    _xmlWrite.WriteStartElement("detallista:timePeriodDue");
                    _xmlWrite.WriteAttributeString("timePeriod", timePeriod);
                    _xmlWrite.WriteStartElement("detallista:value");
                    _xmlWrite.WriteValue(numPeriodos);
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                }
                _xmlWrite.WriteEndElement();
            }
            if (discountType.Trim() != "")
            {
                _xmlWrite.WriteStartElement("detallista:discountPayment");
                _xmlWrite.WriteAttributeString("discountType", discountType);
                _xmlWrite.WriteStartElement("detallista:percentage");
                // The percentage is written as a name token. Digits and a decimal point are
                // allowed token characters, but a space or a sign would make the writer throw.
                _xmlWrite.WriteNmToken(percentage);
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
            }
            _xmlWrite.WriteEndElement();
        }

        #region Otros Registros

        #region PorCuentadeTerceros

        /// <summary>
        /// Opens terceros:PorCuentadeTerceros inside cfdi:ComplementoConcepto and leaves it open
        /// for the tercero detail and retention calls. The method works once per instance, because
        /// _agregadoTerceros is never cleared in this section. The version must be "1.1", and the
        /// RFC must pass rfcValido. Failures set error 232.
        /// </summary>
        public void agregarPorCuentaTerceros(string version, string rfc, string nombre)
        {
            if (_mensajeError != "") return;
            if (_agregadoTerceros) return;

            if (version != "1.1")
            {
                _codigoError = 232;
                _mensajeError = "Parámetros incorrectos Nodo PorCuentadeTerceros: La versión debe ser 1.1";
                return;
            }

            if (!rfcValido(rfc))
            {
                _codigoError = 232;
                _mensajeError = "Parámetros incorrectos Nodo PorCuentadeTerceros: El RFC tiene un formato no válido.";
                return;
            }

            // When the last node written was a concept tax transfer or retention, two levels are
            // still open. The two WriteEndElement calls close them, so ComplementoConcepto is
            // opened as a sibling of those levels and not inside them.
            if (_nodoAnterior == "ImpuestoConceptoTraslado" || _nodoAnterior == "ImpuestoConceptoRetencion")
            {
                _xmlWrite.WriteEndElement();
                _xmlWrite.WriteEndElement();
            }
            // cfdi:ComplementoConcepto is opened at most once and left open. The flag prevents a
            // second container from being started.
            if (!_agregadoComplementoConcepto)
            {
                _xmlWrite.WriteStartElement("cfdi:ComplementoConcepto");
                _agregadoComplementoConcepto = true;
            }

            _xmlWrite.WriteStartElement("terceros:PorCuentadeTerceros");
            _xmlWrite.WriteAttributeString("xmlns:terceros", "http://www.sat.gob.mx/terceros");
            _xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/terceros http://www.sat.gob.mx/sitio_internet/cfd/terceros/terceros11.xsd");
            _xmlWrite.WriteAttributeString("version", version);
            _xmlWrite.WriteAttributeString("rfc", rfc);
            // nombre is optional. It becomes an attribute only when it has non-whitespace text,
            // while version and rfc are always written.
            if (nombre.Trim() != "") _xmlWrite.WriteAttributeString("nombre", nombre);

            _agregadoTerceros = true;
            // _agregadoIFT is cleared so that one InformacionFiscalTercero can follow this node.
            // That method sets the flag again after writing.
            _agregadoIFT = false;
            _nodoAnterior = "PCT_PorCuentadeTerceros";
        }

        /// <summary>
        /// Writes the tercero's fiscal address as a single closed element with attributes. It runs
        /// only after agregarPorCuentaTerceros, and only once. calle, municipio, estado and pais
        /// must be non-empty, and the postal code must pass CPValido. Failures set error 233.
        /// </summary>
        public void agregarInformacionFiscalTercero(string calle, string noExterior, string noInterior, string colonia, string localidad, string referencia, string municipio, string estado, string pais, string codigoPostal)
        {
            if (_mensajeError != "") return;
            if (!_agregadoTerceros) return;
            if (_agregadoIFT) return;

            if (calle == "")
            {
                _codigoError = 233;
                _mensajeError = "Parámetros incorrectos Nodo InformacionFiscalTercero: EL campo Calle no puede quedar vacío.";
                return;
            }
            if (municipio == "")
            {
                _codigoError = 233;
                _mensajeError = "Parámetros incorrectos Nodo InformacionFiscalTercero: El campo Municipio no puede quedar vacío.";
                return;
            }
            if (estado == "")
            {
                _codigoError = 233;
                _mensajeError = "Parámetros incorrectos Nodo InformacionFiscalTercero: El campo Estado no puede quedar vacío.";
                return;
            }
            if (pais == "")
            {
                _codigoError = 233;
                _mensajeError = "Parámetros incorrectos Nodo InformacionFiscalTercero:El campo País no puede quedar vacío.";
                return;
            }
            if (!CPValido(codigoPostal))
            {
                _codigoError = 233;
                _mensajeError = "Parámetros incorrectos Nodo InformacionFiscalTercero: El campo Código Postal no es válido";
                return;
            }

            _xmlWrite.WriteStartElement("terceros:InformacionFiscalTercero");
            _xmlWrite.WriteAttributeString("calle", calle);
            // The optional address parts become attributes only when they have non-whitespace
            // text. The required four and codigoPostal are always written.
            if (noExterior.Trim() != "") _xmlWrite.WriteAttributeString("noExterior", noExterior);
            if (noInterior.Trim() != "") _xmlWrite.WriteAttributeString("noInterior", noInterior);
            if (colonia.Trim() != "") _xmlWrite.WriteAttributeString("colonia", colonia);
            if (localidad.Trim() != "") _xmlWrite.WriteAttributeString("localidad", localidad);
            if (referencia.Trim() != "") _xmlWrite.WriteAttributeString("referencia", referencia);
            _xmlWrite.WriteAttributeString("municipio", municipio);
            _xmlWrite.WriteAttributeString("estado", estado);
            _xmlWrite.WriteAttributeString("pais", pais);
            _xmlWrite.WriteAttributeString("codigoPostal", codigoPostal);
            _xmlWrite.WriteEndElement();

            _agregadoIFT = true;
            _nodoAnterior = "PCT_InformacionFiscalTercero";
        }

        /// <summary>
        /// Adds one terceros:Retencion inside terceros:Impuestos/Retenciones. It can be called
        /// repeatedly after agregarPorCuentaTerceros. impuesto must be "IVA" or "ISR", and importe
        /// must be non-zero; negative amounts are accepted. Failures set error 234.
        /// </summary>
        public void agregarRetencionTerceros(string impuesto, double importe)
        {
            if (_mensajeError != "") return;
            if (!_agregadoTerceros) return;

            if (impuesto != "IVA" && impuesto != "ISR")
            {
                _codigoError = 234;
                _mensajeError = "Parámetros incorrectos Nodo terceros:Retencion: El campo Impuesto debe ser 'ISR' o 'IVA'.";
                return;
            }
            if (importe == 0)
            {
                _codigoError = 234;
                _mensajeError = "Parámetros incorrectos Nodo terceros:Retencion: El campo Importe no puede ser 0.";
                return;
            }

            // On the first retention, cerrarNodo is asked to handle "nodosImpuestosTerceros"
            // before the Impuestos and Retenciones containers are opened. Later retentions skip
            // this because the Retenciones element is already open.
            if (!_agregadoRetencionesTerceros) cerrarNodo("nodosImpuestosTerceros");
            // terceros:Impuestos and terceros:Retenciones are each opened once and left open, so
            // each later call appends another Retencion to the same list.
            if (!_agregadoImpuestosTerceros)
            {
                _xmlWrite.WriteStartElement("terceros:Impuestos");
                _agregadoImpuestosTerceros = true;
            }
            if (!_agregadoRetencionesTerceros)
            {
                _xmlWrite.WriteStartElement("terceros:Retenciones");
                _agregadoRetencionesTerceros = true;
            }

            _xmlWrite.WriteStartElement("terceros:Retencion");
            _xmlWrite.WriteAttributeString("impuesto", impuesto);
            // The amount is formatted by FormatoNumero with _decimales, the same helper and
            // setting used for the currency exchange rate.
            _xmlWrite.WriteAttributeString("importe", FormatoNumero(importe, _decimales));
            _xmlWrite.WriteEndElement();

            // _nodoAnterior is set to "PCT_ImpuestosRetenciones", so other code in the class can
            // tell that the retention containers are still open.
            _nodoAnterior = "PCT_ImpuestosRetenciones";
        }

        #endregion

        #endregion

        #endregion
    }



}
