/*
 * Turns a pipe-delimited text layout into calls on the agregar methods of GeneraCFDI. The text is
 * cut into nodes at each '[' and each node into fields at each '|'; the node name picks the method
 * that receives the fields, and numeric fields are parsed on the way. Nodes are handled strictly
 * in the order they appear, one call per node. A few nodes write straight into shared fields
 * (_decimales, _folio, _correo, _observacion, _agregadoNomina12), and _version40 decides how many
 * fields some nodes pass on. Errors are reported through _codigoError and _mensajeError rather
 * than thrown, and a non-empty _mensajeError halts the reading.
 */
using System;
using System.Linq;

namespace CYVEVIK
{
    public partial class GeneraCFDI
    {
        /// <summary>
        /// Reads the whole layout in one pass and returns nothing, so callers learn the outcome
        /// from _codigoError and _mensajeError. CertificadoBase64 is handed over before any node is
        /// read, so it is registered even when the layout holds no nodes. Worked layout:
        /// "[Emisor]|R|N|P" yields one node named "[Emisor]" whose fields R, N and P sit at indices
        /// 1 to 3 of the split array.
        /// </summary>
        public void LeerLayout(string TextoLayout, string CertificadoBase64)
        {
            // An error left by an earlier step makes the whole call a no-op, the certificate step
            // included, so this method never overwrites the first recorded message.
            if (_mensajeError != "") { return; }

            // Runs before the layout text is touched; if it records an error, the check at the top
            // of the loop ends the method before the first node is handled.
            agregarCertificadoBase64(CertificadoBase64);

            // Every '&' in the text becomes a space before any splitting, so no field handed to
            // the callees contains an ampersand; a name written "A&B" arrives as "A B". The
            // pattern is a single literal character, so Regex treats it as itself.
            TextoLayout = System.Text.RegularExpressions.Regex.Replace(TextoLayout, "&", " ");

            // '[' marks the start of each node and is consumed by the split, which is why
            // NodoInicial puts it back below. Any text before the first '[' becomes element 0,
            // which is empty when the text starts with '['. A '[' inside a field value also starts
            // a new element, so the rest of that value is read as a separate node.
            string[] arrNodos = TextoLayout.Split('[');

            // Each segment is handled on its own; nothing is carried between iterations except the
            // class fields that the cases and the called methods write.
            for (int x = 0; x < arrNodos.Length; x++)
            {
                // Checked before every node, so an error set during the previous node by a callee,
                // by the default case or by anything else stops the loop here. The default case
                // relies on this check, since it records its error without returning.
                if (_mensajeError != "") { return; }

                // Trim removes the line break that ends each node's line before the '|' split, so
                // the node name is element 0 and data fields start at index 1. Example:
                // "Emisor]|R|N|P\r\n" becomes ["Emisor]", "R", "N", "P"]. Empty fields are kept,
                // so "a||b" gives an empty string at index 1, which is what the Carta Porte cases
                // test for when they fall back to a default.
                var arrDatosNodo = arrNodos[x].Trim().Split('|');

                // A fixed three-character sequence is removed from the node name only for the
                // emptiness test below. It matters for the segment before the first '[' when the
                // text begins with that sequence: the segment becomes empty and is skipped.
                // NodoInicial is built from the unstripped field, so names used in the switch keep
                // the sequence if they contain it.
                var sDatoInicial = arrDatosNodo[0].Replace("ï»¿", "").Trim();

                // Skips blank segments, such as the empty element 0 when the text begins with '['
                // and segments made only of whitespace; these never reach the switch, so they
                // cannot trigger the unknown-node error.
                if (sDatoInicial != "")
                {
                    // Index of the last element; for a node written with no '|' at all this is 0,
                    // so the cleanup below then applies to the node name itself.
                    var intMaxIndex = arrDatosNodo.Length - 1;

                    // Only the last element has line feeds removed, including any in its middle;
                    // after the Trim above they can only remain when embedded inside that field.
                    // Line breaks inside earlier fields reach the callees unchanged.
                    arrDatosNodo[intMaxIndex] = arrDatosNodo[intMaxIndex].Replace("\n", String.Empty);
                    // Carriage returns are removed in a second pass, so "\r\n", a lone "\n" and a
                    // lone "\r" are all cleared from the last field.
                    arrDatosNodo[intMaxIndex] = arrDatosNodo[intMaxIndex].Replace("\r", String.Empty);

                    // Restores the '[' that Split consumed, so the closing ']' must follow the
                    // name directly in the layout: "Emisor]" becomes "[Emisor]" and matches that
                    // case, while "Emisor ]" becomes "[Emisor ]" and falls to default. The string
                    // switch compares ordinally, so letter case must match exactly too.
                    var NodoInicial = "[" + arrDatosNodo[0].Trim().TrimEnd();

                    // Every case reads fields by fixed position and parses numbers with
                    // double.Parse, int.Parse or Convert, all of which can throw. The catch below
                    // turns any exception into code 504 and ends the method, and the effects of
                    // nodes already handled are left in place.
                    try
                    {
                        // Exact-match dispatch on the rebuilt name. A node needs one more element
                        // than the highest index its case reads, so a case reading
                        // arrDatosNodo[15] needs 16 elements; extra trailing fields are ignored.
                        // All case sections share the scope of the switch block in C#, which is
                        // why repeated locals carry suffixes such as 20, 30 or 31; declaring the
                        // same name in two sections would not compile.
                        switch (NodoInicial)
                        {
                            case "[Configuracion_NumDecimales]":
                                // int.Parse follows the current culture; "2.5" or an empty field
                                // throws FormatException and ends the method with code 504. Only
                                // nodes handled after this one observe the new _decimales value.
                                _decimales = int.Parse(arrDatosNodo[1]);
                                break;

                            case "[Comprobante_40]":
                                _folio = arrDatosNodo[2];
                                agregarComprobante40(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], System.Convert.ToDouble(arrDatosNodo[6]), System.Convert.ToDouble(arrDatosNodo[7]), arrDatosNodo[8], arrDatosNodo[9], System.Convert.ToDouble(arrDatosNodo[10]), arrDatosNodo[11], arrDatosNodo[12], arrDatosNodo[13], arrDatosNodo[14], arrDatosNodo[15]);
                                break;

                            case "[Comprobante_33]":
                                // Same positions as the 4.0 node minus the last field, so 15
                                // elements suffice; _folio again comes from field 2 before the
                                // call runs.
                                _folio = arrDatosNodo[2];
                                agregarComprobante33(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], System.Convert.ToDouble(arrDatosNodo[6]), System.Convert.ToDouble(arrDatosNodo[7]), arrDatosNodo[8], arrDatosNodo[9], System.Convert.ToDouble(arrDatosNodo[10]), arrDatosNodo[11], arrDatosNodo[12], arrDatosNodo[13], arrDatosNodo[14]);
                                break;

                            case "[InformacionGlobal]":
                                // Three text fields passed on unparsed; a node with fewer than
                                // four elements throws IndexOutOfRangeException and is reported as
                                // a wrong parameter count.
                                agregarInformacionGlobal(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3]);
                                break;

                            // The group node and the single related-document node are separate
                            // layout lines, each passing one raw field; their methods are called
                            // in the order the nodes appear.
                            case "[CfdiRelacionados]":
                                agregarCfdiRelacionados(arrDatosNodo[1]);

                                break;
                            case "[CfdiRelacionado]":
                                agregarCfdiRelacionado(arrDatosNodo[1]);
                                break;

                            case "[Emisor]":
                                // _version40 is read at the moment this node is reached, so
                                // whatever sets it must have run before this node. When false,
                                // only fields 1 to 3 are read and an empty fourth argument is
                                // passed, so a four-element node is accepted.
                                if (_version40)
                                    agregarEmisor(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4]);
                                else
                                    agregarEmisor(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], "");
                                break;

                            case "[Receptor]":
                                // In 4.0 mode eight elements are needed (fields 1 to 7); otherwise
                                // six suffice and the last two arguments are passed as empty
                                // strings.
                                if (_version40)
                                    agregarReceptor(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7]);
                                else
                                    agregarReceptor(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], "", "");

                                // Exactly seven elements can only reach this point when _version40
                                // is false, because the 4.0 call above already throws below eight
                                // elements; then field 6, ignored by that call, is kept in
                                // _correo. With eight or more elements _correo is left unchanged.
                                if (arrDatosNodo.Length == 7)
                                    _correo = arrDatosNodo[6];
                                break;

                            case "[Concepto]":
                                // The 4.0 form passes field 10 as the last argument and needs 11
                                // elements; the other form passes an empty string and needs 10.
                                // Fields 3, 7, 8 and 9 are parsed as double with no empty-field
                                // default, so an empty quantity or amount throws FormatException
                                // and stops the layout with code 504.
                                if (_version40)
                                    agregarConcepto(arrDatosNodo[1], arrDatosNodo[2], double.Parse(arrDatosNodo[3]), arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], double.Parse(arrDatosNodo[7]), double.Parse(arrDatosNodo[8]), double.Parse(arrDatosNodo[9]), arrDatosNodo[10]);
                                else
                                    agregarConcepto(arrDatosNodo[1], arrDatosNodo[2], double.Parse(arrDatosNodo[3]), arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], double.Parse(arrDatosNodo[7]), double.Parse(arrDatosNodo[8]), double.Parse(arrDatosNodo[9]), "");
                                break;

                            case "[Concepto_InformacionAduanera]":
                                // One raw field per node; repeated nodes call the method once
                                // each, in layout order.
                                agregarInformacionAduanera(arrDatosNodo[1]);
                                break;

                            case "[Concepto_ImpuestoTraslado]":
                                // Fields 1, 4 and 5 are parsed as double and fields 2 and 3 stay
                                // text. No empty-field default applies here, so an empty numeric
                                // field throws rather than passing 0.
                                agregarImpuestoConceptoTraslado(double.Parse(arrDatosNodo[1]), arrDatosNodo[2], arrDatosNodo[3], double.Parse(arrDatosNodo[4]), double.Parse(arrDatosNodo[5]));
                                break;

                            case "[Concepto_ImpuestoRetencion]":
                                // Same positions and parsing as the transfer node above, routed to
                                // the retention method.
                                agregarImpuestoConceptoRetenido(double.Parse(arrDatosNodo[1]), arrDatosNodo[2], arrDatosNodo[3], double.Parse(arrDatosNodo[4]), double.Parse(arrDatosNodo[5]));
                                break;

                            case "[ACuentaTerceros]":
                                // Four text fields, none parsed, so any content including empty
                                // strings is passed on as written.
                                agregarACuentaTerceros(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4]);
                                break;

                            case "[CuentaPredial]":
                                agregarCuentaPredial(arrDatosNodo[1]);
                                break;

                            case "[Impuestos]":
                                // Only fields 1 and 2 are read, both as double; the two trailing
                                // false arguments are fixed and cannot be set from the layout.
                                agregarImpuestos(double.Parse(arrDatosNodo[1]), double.Parse(arrDatosNodo[2]), false, false);
                                break;

                            case "[Impuestos_Traslado]":
                                // Outside 4.0 mode the fifth numeric argument is fixed at 0 and
                                // field 5 is never read, so four data fields suffice; in 4.0 mode
                                // field 5 must exist and parse as a number.
                                if (_version40)
                                    agregarTraslado(arrDatosNodo[1], arrDatosNodo[2], double.Parse(arrDatosNodo[3]), double.Parse(arrDatosNodo[4]), double.Parse(arrDatosNodo[5]));
                                else
                                    agregarTraslado(arrDatosNodo[1], arrDatosNodo[2], double.Parse(arrDatosNodo[3]), double.Parse(arrDatosNodo[4]), 0);
                                break;

                            case "[Impuestos_Retenido]":
                                // Field 1 stays text and field 2 is parsed as double; an empty
                                // amount throws.
                                agregarRetencion(arrDatosNodo[1], double.Parse(arrDatosNodo[2]));
                                break;

                            case "[Observacion]":
                                // Observation nodes accumulate rather than replace: the first is
                                // stored as written and each later one is appended after a line
                                // feed, so nodes "A" then "B" leave "A\nB". The first branch is
                                // taken only while _observacion equals the empty string.
                                if (_observacion == "")
                                    _observacion = arrDatosNodo[1];
                                else
                                    _observacion = _observacion + "\n" + arrDatosNodo[1];
                                break;

                            case "[Impuestos_locales]":
                                // The version argument is a fixed literal; only the two amounts
                                // come from the layout, both parsed as double.
                                agregarImpuestosLocales("1.0", double.Parse(arrDatosNodo[1]), double.Parse(arrDatosNodo[2]));
                                break;

                            case "[Traslado_local]":
                                // The local transfer and local retention nodes share one shape: a
                                // text field followed by two doubles.
                                agregarTrasladosLocales(arrDatosNodo[1], double.Parse(arrDatosNodo[2]), double.Parse(arrDatosNodo[3]));
                                break;

                            case "[Retencion_local]":
                                agregarRetencionesLocales(arrDatosNodo[1], double.Parse(arrDatosNodo[2]), double.Parse(arrDatosNodo[3]));
                                break;

                            // Complemento Pago 1.0
                            case "[Pago10]":
                                // Needs 16 elements; fields 4 and 5 are parsed as double and the
                                // other thirteen fields pass through as text, empty ones included.
                                agregarPago10(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], double.Parse(arrDatosNodo[4]), double.Parse(arrDatosNodo[5]), arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10], arrDatosNodo[11], arrDatosNodo[12], arrDatosNodo[13], arrDatosNodo[14], arrDatosNodo[15]);
                                break;

                            case "[Pago10_DoctoRelacionado]":
                                // Field 7 goes through int.Parse, so a value such as "1.0" throws
                                // FormatException; fields 5, 8, 9 and 10 are doubles, and the node
                                // needs 11 elements.
                                agregarPago10DoctoRelacionado(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], double.Parse(arrDatosNodo[5]), arrDatosNodo[6], int.Parse(arrDatosNodo[7]), double.Parse(arrDatosNodo[8]), double.Parse(arrDatosNodo[9]), double.Parse(arrDatosNodo[10]));
                                break;

                            case "[Pago10_Impuestos]":
                                // Both fields are parsed as double with no empty-field default.
                                agregarPago10Impuestos(double.Parse(arrDatosNodo[1]), double.Parse(arrDatosNodo[2]));
                                break;

                            case "[Pago10_Retencion]":
                                agregarPago10Retencion(arrDatosNodo[1], double.Parse(arrDatosNodo[2]));
                                break;

                            case "[Pago10_Traslado]":
                                agregarPago10Traslado(arrDatosNodo[1], arrDatosNodo[2], double.Parse(arrDatosNodo[3]), double.Parse(arrDatosNodo[4]));
                                break;

                            // Complemento Pago 2.0 con decimales

                            case "[Pago20]":
                                // All eleven totals are parsed as double here; the string overload
                                // is reached only through [Pago20_S], so the node name alone
                                // selects numeric or text handling. On this path "1500.10" in
                                // field 1 arrives as the double 1500.1.
                                agregarPago20Totales(double.Parse(arrDatosNodo[1]), double.Parse(arrDatosNodo[2]), double.Parse(arrDatosNodo[3]), double.Parse(arrDatosNodo[4]), double.Parse(arrDatosNodo[5]),
                                    double.Parse(arrDatosNodo[6]), double.Parse(arrDatosNodo[7]), double.Parse(arrDatosNodo[8]), double.Parse(arrDatosNodo[9]), double.Parse(arrDatosNodo[10]), double.Parse(arrDatosNodo[11]));
                                break;

                            case "[Pago20_Pago]":
                                // Same positions as [Pago20_Pago_S]; field 5 is parsed as double
                                // here but kept as text there, while field 4 is parsed in both.
                                agregarPago20Pago(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], double.Parse(arrDatosNodo[4]), double.Parse(arrDatosNodo[5]), arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10], arrDatosNodo[11], arrDatosNodo[12], arrDatosNodo[13], arrDatosNodo[14], arrDatosNodo[15]);
                                break;

                            case "[Pago20_DoctoRelacionado]":
                                // Field 6 is an int and fields 5, 7, 8 and 9 are doubles, with
                                // field 10 kept as text; the node needs 11 elements.
                                agregarPago20DoctoRelacionado(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], double.Parse(arrDatosNodo[5]), int.Parse(arrDatosNodo[6]),
                                    double.Parse(arrDatosNodo[7]), double.Parse(arrDatosNodo[8]), double.Parse(arrDatosNodo[9]), arrDatosNodo[10]);
                                break;

                            case "[Pago20_RetencionDoctoRelacionado]":
                                // Fields 1, 4 and 5 are doubles here; the _S counterpart keeps
                                // fields 1 and 5 as text and parses only field 4.
                                agregarPago20RetencionDoctoRelacionado(double.Parse(arrDatosNodo[1]), arrDatosNodo[2], arrDatosNodo[3], double.Parse(arrDatosNodo[4]), double.Parse(arrDatosNodo[5]));
                                break;

                            case "[Pago20_TrasladoDoctoRelacionado]":
                                // Same positions and parsing as the retention node above, routed
                                // to the transfer method.
                                agregarPago20TrasladoDoctoRelacionado(double.Parse(arrDatosNodo[1]), arrDatosNodo[2], arrDatosNodo[3], double.Parse(arrDatosNodo[4]), double.Parse(arrDatosNodo[5]));
                                break;

                            case "[Pago20_RetencionPago]":
                                // Payment-level retention: a text field then a double; the _S form
                                // passes both as text.
                                agregarPago20RetencionP(arrDatosNodo[1], double.Parse(arrDatosNodo[2]));
                                break;

                            case "[Pago20_TrasladoPago]":
                                agregarPago20TrasladoP(double.Parse(arrDatosNodo[1]), arrDatosNodo[2], arrDatosNodo[3], double.Parse(arrDatosNodo[4]), double.Parse(arrDatosNodo[5]));
                                break;

                            // Complemento Pago 2.0 con importes como cadena

                            case "[Pago20_S]":
                                // Hands all eleven totals over as the layout's own text, so the
                                // string overload receives them untouched; "1500.10" arrives with
                                // its trailing zero, which a double holds no trace of. Nothing is
                                // parsed here, so an amount that is not a number is not rejected
                                // at this point.
                                agregarPago20Totales(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10], arrDatosNodo[11]);
                                break;

                            case "[Pago20_Pago_S]":
                                // Field 4 is still parsed as double in this text variant; field 5
                                // is the one amount that differs from [Pago20_Pago], passing
                                // through as text.
                                agregarPago20Pago(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], double.Parse(arrDatosNodo[4]), arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10], arrDatosNodo[11], arrDatosNodo[12], arrDatosNodo[13], arrDatosNodo[14], arrDatosNodo[15]);
                                break;

                            case "[Pago20_DoctoRelacionado_S]":
                                // Fields 5 and 6 are still parsed (double and int); fields 7 to 9,
                                // parsed in the numeric variant, pass through as text here.
                                agregarPago20DoctoRelacionado(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], double.Parse(arrDatosNodo[5]), int.Parse(arrDatosNodo[6]),
                                    arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10]);
                                break;

                            case "[Pago20_RetencionDoctoRelacionado_S]":
                                agregarPago20RetencionDoctoRelacionado(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], double.Parse(arrDatosNodo[4]), arrDatosNodo[5]);
                                break;

                            case "[Pago20_TrasladoDoctoRelacionado_S]":
                                agregarPago20TrasladoDoctoRelacionado(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], double.Parse(arrDatosNodo[4]), arrDatosNodo[5]);
                                break;

                            case "[Pago20_RetencionPago_S]":
                                // Both fields pass as text, so even the amount is not parsed.
                                agregarPago20RetencionP(arrDatosNodo[1], arrDatosNodo[2]);
                                break;

                            case "[Pago20_TrasladoPago_S]":
                                // Field 4 is parsed as double; fields 1 and 5 stay text, matching
                                // the document-level transfer node in its _S form.
                                agregarPago20TrasladoP(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], double.Parse(arrDatosNodo[4]), arrDatosNodo[5]);
                                break;

                            // Complemento Donatarias 1.1
                            case "[Donatarias11]":
                                // The version argument is a fixed literal; only three text fields
                                // come from the layout.
                                agregarDonatarias("1.1", arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3]);
                                break;

                            //Complemento Divisas 1.0
                            case "[Divisas10]":
                                // Only one field is read; the version argument is a fixed literal.
                                agregarDivisas("1.0", arrDatosNodo[1]);
                                break;


                            // Complemento Detallista 1.3
                            case "[Detallista]":
                                // Each Detallista node maps to one method and is called once per
                                // node in layout order; among these cases only
                                // [Detallista_Currency] parses a number.
                                agregarDetallista(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4]);
                                break;

                            case "[Detallista_RequestForPaymentIdentification]":
                                agregarRequestForPaymentIdentification(arrDatosNodo[1]);

                                break;
                            case "[Detallista_SpecialInstruction]":
                                agregarSpecialInstruction(arrDatosNodo[1], arrDatosNodo[2]);

                                break;
                            case "[Detallista_OrderIdentification]":
                                agregarOrderIdentification(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3]);
                                break;
                            case "[Detallista_AdditionalInformation]":
                                agregarAdditionalInformation(arrDatosNodo[1], arrDatosNodo[2]);
                                break;
                            case "[Detallista_DeliveryNote]":
                                agregarDeliveryNote(arrDatosNodo[1], arrDatosNodo[2]);
                                break;
                            case "[Detallista_Buyer]":
                                agregarBuyer(arrDatosNodo[1], arrDatosNodo[2]);
                                break;
                            case "[Detallista_Seller]":
                                agregarSeller(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3]);
                                break;
                            case "[Detallista_ShipTo]":
                                agregarShipTo(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5]);
                                break;
                            case "[Detallista_InvoiceCreator]":
                                // Seven text fields passed in order without parsing.
                                agregarInvoiceCreator(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7]);
                                break;
                            case "[Detallista_Customs]":
                                agregarCustoms(arrDatosNodo[1]);

                                break;
                            case "[Detallista_Currency]":
                                // Field 3 is parsed as double with no empty default; fields 1 and
                                // 2 stay text.
                                agregarCurrency(arrDatosNodo[1], arrDatosNodo[2], double.Parse(arrDatosNodo[3]));
                                break;
                            case "[Detallista_PaymentTerms]":
                                agregarPaymentTerms(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7]);
                                break;



                            //COMPLEMENTO consumo de Combustible
                            case "[ConsumoCombustible]":
                                // Fields 3 and 4 are doubles; an empty value throws, since this
                                // block applies no defaults.
                                agregarConsumoCombustibles(arrDatosNodo[1], arrDatosNodo[2], double.Parse(arrDatosNodo[3]), double.Parse(arrDatosNodo[4]));
                                break;

                            case "[ConsumoCombustible_Concepto]":
                                // Fields 6, 9 and 10 are doubles and the rest text, so an
                                // 11-element node is the minimum.
                                agregarConceptoConsumoCombustibles(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3],
                                                                                     arrDatosNodo[4], arrDatosNodo[5], double.Parse(arrDatosNodo[6]),
                                                                                     arrDatosNodo[7], arrDatosNodo[8],
                                                                                     double.Parse(arrDatosNodo[9]), double.Parse(arrDatosNodo[10]));
                                break;

                            case "[ConsumoCombustible_Determinado]":
                                // A text field followed by two doubles.
                                agregarDeterminado(arrDatosNodo[1], double.Parse(arrDatosNodo[2]), double.Parse(arrDatosNodo[3]));
                                break;

                            //COMPLEMENTO ESTADO CUENTA COMBUSTIBLE

                            case "[EstadoDeCuentaCombustible]":
                                agregarEstadoCuentaCombustible12(arrDatosNodo[1], arrDatosNodo[2], double.Parse(arrDatosNodo[3])
                                                                                   , double.Parse(arrDatosNodo[4]));
                                break;

                            case "[EstadoDeCuentaCombustible_Concepto]":
                                // Needs 12 elements; fields 5, 10 and 11 are doubles and the rest
                                // text.
                                agregarConceptoEstadoCuentaCombustible(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], double.Parse(arrDatosNodo[5]),
                                                                                     arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9],
                                                                                     double.Parse(arrDatosNodo[10]), double.Parse(arrDatosNodo[11]));
                                break;

                            case "[EstadoDeCuentaCombustible_Traslado]":
                                agregarTrasladoEstadoCuentaCombustible(arrDatosNodo[1], double.Parse(arrDatosNodo[2]), double.Parse(arrDatosNodo[3]));
                                break;

                            // Complento vales de despensa
                            case "[ValesDeDespensa]":
                                // Field 4 is the only numeric field and is parsed as double.
                                agregarValesDespensa(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], double.Parse(arrDatosNodo[4]));
                                break;

                            case "[ValesDeDespensa_Concepto]":
                                // Seven fields, only the last parsed as double.
                                agregarConceptoValesDespensa(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3],
                                                             arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], double.Parse(arrDatosNodo[7]));
                                break;

                            // Complemento Venta de Vehiculo
                            case "[VentaVehiculos11]":
                                // Five text fields with no parsing, so empty values pass through.
                                agregarConceptoVehiculoNuevo(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5]);
                                break;
                            
                            //ComplementoAerolineas
                            case "[Aerolineas10]":
                                // Single numeric field; an empty field throws FormatException.
                                agregarAerolineas(double.Parse(arrDatosNodo[1]));
                                break;
                            
                            case "[Aerolineas10_OtrosCargos]":
                                agregarOtrosCargos(double.Parse(arrDatosNodo[1]));
                                break;
                            
                            case "[Aerolineas10_Cargo]":
                                // A text field then a double; several charges are written as
                                // several nodes, each one call.
                                agregarCargo(arrDatosNodo[1], double.Parse(arrDatosNodo[2]));
                                break;

                            // Complemento Nómina 1.2
                            case "[Nomina12]":
                                // The version argument is a fixed literal; eight text fields
                                // follow. _codigoError is read right after the call, so the flag
                                // is set and the schema registered only when it is 0 then;
                                // otherwise both are skipped and the loop stops at its next check
                                // if a message was recorded.
                                agregarNomina12("1.2", arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8]);
                                if(_codigoError == 0)
                                {
                                    _agregadoNomina12 = true;
                                    // Repeating the [Nomina12] node repeats this registration call
                                    // with the same fixed literal.
                                    Esquema.AgregarEsquema("http://www.sat.gob.mx/nomina12 http://www.sat.gob.mx/sitio_internet/cfd/nomina/nomina12.xsd", true, null);
                                }
                                break;

                            case "[Nomina12_Emisor]":
                                // In the Nomina12 cases that trim, only the last field read is
                                // trimmed, removing spaces and tabs that the line-break cleanup
                                // leaves; Deduccion, Subsidio, Compensacion and Incapacidad pass
                                // their fields as written.
                                agregarNominaEmisor12(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3].Trim());
                                break;

                            case "[Nomina12_EntidadSNCF]":
                                agregarNominaEmisorEntidadSNCF12(arrDatosNodo[1], arrDatosNodo[2].Trim());
                                break;

                            case "[Nomina12_Receptor]":
                                // Reads fields 1 to 18, so the node needs 19 elements; all are
                                // passed as text.
                                agregarNominaReceptor12(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10], arrDatosNodo[11], arrDatosNodo[12], arrDatosNodo[13], arrDatosNodo[14], arrDatosNodo[15], arrDatosNodo[16], arrDatosNodo[17], arrDatosNodo[18].Trim());
                                break;

                            case "[Nomina12_Subcontratacion]":
                                agregarNominaReceptorSubContratacion12(arrDatosNodo[1], arrDatosNodo[2].Trim());
                                break;

                            case "[Nomina12_Percepciones]":
                                // Five text fields with the fifth trimmed; the single-perception
                                // node below has the same shape.
                                agregarNominaPercepciones12(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5].Trim());
                                break;

                            case "[Nomina12_Percepcion]":
                                agregarNominaPercepcionesPercepcion12(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5].Trim());
                                break;
                            case "[Nomina12_AccionesOTitulos]":
                                agregarNominaPercepcionesPercepcionAccionesOTitulos12(arrDatosNodo[1], arrDatosNodo[2].Trim());
                                break;
                            case "[Nomina12_HorasExtra]":
                                // Four text fields with the fourth trimmed.
                                agregarNominaPercepcionesPercepcionHorasExtra12(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4].Trim());
                                break;

                            case "[Nomina12_Jubilacion]":
                                agregarNominaPercepcionesJubilacionPensionRetiro12(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5].Trim());
                                break;

                            case "[Nomina12_Indemnizacion]":
                                agregarNominaPercepcionesSeparacionIndemnizacion12(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5].Trim());
                                break;

                            case "[Nomina12_Deducciones]":
                                agregarNominaDeducciones12(arrDatosNodo[1], arrDatosNodo[2].Trim());
                                break;

                            case "[Nomina12_Deduccion]":
                                // No trim here, so trailing spaces in field 4 are passed on.
                                agregarNominaDeduccionesDeduccion12(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4]);
                                break;

                            case "[Nomina12_OtroPago]":
                                agregarNominaOtrosPagosOtroPago12(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4].Trim());
                                break;

                            case "[Nomina12_Subsidio]":
                                // Single field passed as text without trimming.
                                agregarNominaOtrosPagosOtroPagoSubsidioAlEmpleo12(arrDatosNodo[1]);
                                break;

                            case "[Nomina12_Compensacion]":
                                // Three text fields, none trimmed.
                                agregarNominaOtrosPagosOtroPagoCompensacionSaldosAFavor12(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3]);
                                break;

                            case "[Nomina12_Incapacidad]":
                                agregarNominaIncapacidadesIncapacidad12(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3]);
                                break;

                            case "[Nomina12_Descripcion]":
                                // This node is read whether or not a [Nomina12] node came first,
                                // since the case does not consult _agregadoNomina12.
                                AgregaInfoNomina(arrDatosNodo[1]);
                                break;

                            //Complemento IEDU
                            case "[IEDU10]":
                                // Five text fields, none parsed.
                                agregarIEDU(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5]);
                                break;

                            //Complemento INE
                            case "[INE11]":
                                // Three text fields, none parsed.
                                agregarIne11(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3]);
                                break;

                            case "[INE11_Entidad]":
                                agregarEntidad(arrDatosNodo[1], arrDatosNodo[2]);
                                // Field 3 is parsed twice: int.Parse decides whether to call and
                                // Convert.ToInt32 supplies the value, so "0" skips the accounting
                                // call and "123" passes 123. An empty field 3 throws
                                // FormatException after agregarEntidad has already run, so the
                                // entity stays added while the method ends with code 504.
                                if (int.Parse(arrDatosNodo[3]) != 0)
                                {
                                    agregarIneContabilidad(System.Convert.ToInt32(arrDatosNodo[3]));
                                }
                                break;

                            case "[NotariosPublicos10]":
                                agregarNotariosPublicos(arrDatosNodo[1]);
                                break;

                            case "[NotariosPublicos10_Inmueble]":
                                // Field 9 goes through int.Parse and the other ten fields stay
                                // text, so the node needs 12 elements.
                                agregarDescInmueble(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], int.Parse(arrDatosNodo[9]), arrDatosNodo[10], arrDatosNodo[11]);
                                break;

                            case "[NotariosPublicos10_DatosOperacion]":
                                // Field 1 is an int, fields 3 to 5 are doubles and field 2 stays
                                // text.
                                agregarDatosOperacion(int.Parse(arrDatosNodo[1]), arrDatosNodo[2], double.Parse(arrDatosNodo[3]), double.Parse(arrDatosNodo[4]), double.Parse(arrDatosNodo[5]));
                                break;

                            case "[NotariosPublicos10_DatosNotario]":
                                // Fields 2 and 3 are ints; a decimal point in either throws
                                // FormatException.
                                agregarDatosNotario(arrDatosNodo[1], int.Parse(arrDatosNodo[2]), int.Parse(arrDatosNodo[3]), arrDatosNodo[4]);
                                break;

                            case "[NotariosPublicos10_DatosUnEnajenante]":
                                agregarDatosUnEnajenante(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5]);
                                break;

                            case "[NotariosPublicos10_DatosEnajenanteCopSC]":
                                // Only field 6 is numeric (double); the acquirer counterpart below
                                // has the same six-field shape.
                                agregarDatosEnajenanteCopSC(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], double.Parse(arrDatosNodo[6]));
                                break;

                            case "[NotariosPublicos10_DatosEnajenante_CoproSocConyugalE]":
                                agregarDatosEnajenante(arrDatosNodo[1]);
                                break;

                            case "[NotariosPublicos10_DatosUnAdquiriente]":
                                agregarDatosUnAdquiriente(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5]);
                                break;

                            case "[NotariosPublicos10_DatosAdquirienteCopSC]":
                                // Same shape and parsing as the seller's joint-ownership node
                                // above.
                                agregarDatosAdquirienteCopSC(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], double.Parse(arrDatosNodo[6]));
                                break;

                            case "[NotariosPublicos10_DatosAdquiriente_CoproSocConyugalE]":
                                agregarDatosAdquiriente(arrDatosNodo[1]);
                                break;

                            //Complemento Leyendas fiscales 1.0
                            case "[LeyendasFiscales10]":
                                agregarLeyendasFiscales(arrDatosNodo[1]);
                                break;

                            case "[LeyendaFiscal]":
                                // Three text fields per legend; several legends are several nodes,
                                // each one call.
                                agregarLeyenda(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3]);
                                break;

                            // Complemento Comercio Exterior 1.1
                            case "[ComercioExt11]":
                                // Needs 12 elements; fields 1 to 9 stay text and the last two are
                                // doubles.
                                agregarComercioExterior11(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], double.Parse(arrDatosNodo[10]), double.Parse(arrDatosNodo[11]));

                                break;
                            case "[ComercioExt11_Emisor]":
                                // Eleven text fields with no parsing.
                                agregarComercioExterior11Emisor(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10], arrDatosNodo[11]);
                                break;

                            case "[ComercioExt11_Receptor]":
                                agregarComercioExterior11Receptor(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10], arrDatosNodo[11]);
                                break;

                            case "[ComercioExt11_Destinatario]":
                                // Twelve text fields, so 13 elements are needed.
                                agregarComercioExterior11Destinatario(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10], arrDatosNodo[11], arrDatosNodo[12]);
                                break;

                            case "[ComercioExt11_Propietario]":
                                agregarComercioExterior11Propietario(arrDatosNodo[1], arrDatosNodo[2]);
                                break;

                            case "[ComercioExt11_Mercancia]":
                                // Fields 3, 5 and 6 are doubles; fields 1, 2 and 4 stay text.
                                agregarComercioExterior11Mercancia(arrDatosNodo[1], arrDatosNodo[2], double.Parse(arrDatosNodo[3]), arrDatosNodo[4], double.Parse(arrDatosNodo[5]), double.Parse(arrDatosNodo[6]));
                                break;

                            case "[ComercioExt11_DescripcionesEspecificas]":
                                agregarComercioExterior11MercanciaDescripcionesEspeciales(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4]);
                                break;

                            // Complemento Comercio Exterior 2.0
                            case "[ComercioExt20]":
                                // Seven text fields precede the two doubles, two fewer than the
                                // 1.1 node, so 10 elements suffice.
                                agregarComercioExterior20(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], double.Parse(arrDatosNodo[8]), double.Parse(arrDatosNodo[9]));

                                break;
                            case "[ComercioExt20_Emisor]":
                                agregarComercioExterior20Emisor(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10], arrDatosNodo[11]);
                                break;

                            case "[ComercioExt20_Receptor]":
                                agregarComercioExterior20Receptor(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10], arrDatosNodo[11]);
                                break;

                            case "[ComercioExt20_Destinatario]":
                                agregarComercioExterior20Destinatario(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10], arrDatosNodo[11], arrDatosNodo[12]);
                                break;

                            case "[ComercioExt20_Propietario]":
                                agregarComercioExterior20Propietario(arrDatosNodo[1], arrDatosNodo[2]);
                                break;

                            case "[ComercioExt20_Mercancia]":
                                // Same positions and parsing as the 1.1 merchandise node, routed
                                // to the 2.0 method.
                                agregarComercioExterior20Mercancia(arrDatosNodo[1], arrDatosNodo[2], double.Parse(arrDatosNodo[3]), arrDatosNodo[4], double.Parse(arrDatosNodo[5]), double.Parse(arrDatosNodo[6]));
                                break;

                            case "[ComercioExt20_DescripcionesEspecificas]":
                                agregarComercioExterior20MercanciaDescripcionesEspeciales(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4]);
                                break;

                            //Complemento Por Cuenta de Terceros
                            case "[PorCuentadeTerceros]":
                                agregarPorCuentaDeTerceros(arrDatosNodo[1], arrDatosNodo[2]);
                                break;

                            case "[PorCuentadeTerceros_InformacionFiscalTercero]":
                                // Ten text fields, so 11 elements are needed.
                                agregarPorCuentaDeTerceros_InformacionFiscalTercero(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10]);
                                break;

                            case "[PorCuentadeTerceros_InformacionAduanera]":
                                agregarPorCuentaDeTerceros_InformacionAduanera(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3]);
                                break;

                            case "[PorCuentadeTerceros_Parte]":
                                // Fields 1, 5 and 6 are doubles and fields 2 to 4 stay text.
                                agregarPorCuentaDeTerceros_Parte(double.Parse(arrDatosNodo[1]), arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], double.Parse(arrDatosNodo[5]), double.Parse(arrDatosNodo[6]));
                                break;

                            case "[PorCuentadeTerceros_Parte_InformacionAduanera]":
                                // This node and [PorCuentadeTerceros_InformacionAduanera] call the
                                // same method with the same three fields, so the node name by
                                // itself does not change what is called.
                                agregarPorCuentaDeTerceros_InformacionAduanera(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3]);
                                break;

                            case "[PorCuentadeTerceros_CuentaPredial]":
                                agregarPorCuentaDeTeceros_CuentaPredial(arrDatosNodo[1]);
                                break;

                            case "[PorCuentadeTerceros_Traslado]":
                                // A text field then two doubles; the retention node below takes a
                                // text field and one double.
                                agregarPorCuentaDeTerceros_Traslado(arrDatosNodo[1], double.Parse(arrDatosNodo[2]), double.Parse(arrDatosNodo[3]));
                                break;

                            case "[PorCuentadeTerceros_Retencion]":
                                agregarPorCuentaDeTerceros_Retencion(arrDatosNodo[1], double.Parse(arrDatosNodo[2]));
                                break;

                            // Complemento Carta Porte
                            
                            case "[CartaPorte]":
                                // Carta Porte numbers are optional: an empty string keeps the
                                // default 0 instead of being parsed, so "" and "0" reach the
                                // callee alike. Only the exact empty string is defaulted; a field
                                // of spaces is still parsed and throws FormatException.
                                double TranspInternacService = 0;
                                if(arrDatosNodo[4] != "")
                                    TranspInternacService = double.Parse(arrDatosNodo[4]);
                                
                                agregarCartaPorte(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], TranspInternacService);
                                break;

                            case "[CartaPorte_Ubicacion]":
                                // Field 2 is the only optional number; field 1 passes as text.
                                double DistanciaRecorrida = 0;
                                if(arrDatosNodo[2] != "")
                                    DistanciaRecorrida = double.Parse(arrDatosNodo[2]);
                                
                                agregarCartaPorte_Ubicacion(arrDatosNodo[1], DistanciaRecorrida);
                                break;

                            case "[CartaPorte_Ubicacion_Origen]":
                                // Nine text fields; the destination node below has the same shape.
                                agregarCartaPorte_Ubicacion_Origen(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9]);
                                break;

                            case "[CartaPorte_Ubicacion_Destino]":
                                agregarCartaPorte_Ubicacion_Destino(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9]);
                                break;

                            case "[CartaPorte_Ubicacion_Domicilio]":
                                // Ten text fields for the address.
                                agregarCartaPorte_Ubicacion_Domicilio(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10]);
                                break;

                            case "[CartaPorte_Mercancias]":
                                // Fields 1, 3, 4 and 5 default independently when empty while
                                // field 2 stays text; field 4 is an int, so "3.0" throws while ""
                                // gives 0.
                                double PesoBrutoTotal = 0;
                                if(arrDatosNodo[1] != "")
                                    PesoBrutoTotal = double.Parse(arrDatosNodo[1]);
                                
                                double PesoNetoTotal = 0;
                                if(arrDatosNodo[3] != "")
                                    PesoNetoTotal = double.Parse(arrDatosNodo[3]);
                                
                                int NumTotalMercancias = 0;
                                if(arrDatosNodo[4] != "")
                                    NumTotalMercancias = int.Parse(arrDatosNodo[4]);
                                
                                double PesoBrutoTotalMercancias = 0;
                                if(arrDatosNodo[5] != "")
                                    PesoBrutoTotalMercancias = double.Parse(arrDatosNodo[5]);
                                
                                agregarCartaPorte_Mercancias(PesoBrutoTotal, arrDatosNodo[2], PesoNetoTotal, NumTotalMercancias, PesoBrutoTotalMercancias);
                                break;

                            case "[CartaPorte_Mercancias_Mercancia]":
                                // Needs 17 elements. The value and the IVA rate default to 0 when
                                // empty.
                                double ValorMercancia = 0;
                                if(arrDatosNodo[4] != "")
                                    ValorMercancia = double.Parse(arrDatosNodo[4]);
                                
                                double ValorTasaIVA = 0;
                                if(arrDatosNodo[12] != "")
                                    ValorTasaIVA = double.Parse(arrDatosNodo[12]);
                                
                                // An empty IEPS rate gives -1 while "0" gives 0, so the callee can
                                // tell the two apart, unlike the IVA rate above where both give 0.
                                double ValorTasaIEPS = -1;
                                if(arrDatosNodo[13] != "")
                                    ValorTasaIEPS = double.Parse(arrDatosNodo[13]);
                                
                                agregarCartaPorte_Mercancias_Mercancia(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], ValorMercancia, arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10], arrDatosNodo[11], ValorTasaIVA, ValorTasaIEPS, arrDatosNodo[14], arrDatosNodo[15], arrDatosNodo[16]);
                                break;

                            case "[CartaPorte_Mercancias_Mercancia_CantidadTransporta]":
                                // Quantity defaults to 0 when empty; fields 2 to 4 stay text.
                                double CantidadTransportada = 0;
                                if(arrDatosNodo[1] != "")
                                    CantidadTransportada = double.Parse(arrDatosNodo[1]);
                                
                                agregarCartaPorte_Mercancias_Mercancia_CantidadTransporta(CantidadTransportada, arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4]);
                                break;
                            
                            case "[CartaPorte_Mercancias_Mercancia_DetalleMercancia]":
                                // Three weights default to 0.0 and the piece count to 0 when
                                // empty; field 1 stays text.
                                double PesoBruto = 0;
                                if(arrDatosNodo[2] != "")
                                    PesoBruto = double.Parse(arrDatosNodo[2]);
                                
                                double PesoNeto = 0;
                                if(arrDatosNodo[3] != "")
                                    PesoNeto = double.Parse(arrDatosNodo[3]);
                                
                                double PesoTara = 0;
                                if(arrDatosNodo[4] != "")
                                    PesoTara = double.Parse(arrDatosNodo[4]);
                                
                                int NumPiezas = 0;
                                if(arrDatosNodo[5] != "")
                                    NumPiezas = int.Parse(arrDatosNodo[5]);
                                
                                agregarCartaPorte_Mercancias_Mercancia_DetalleMercancia(arrDatosNodo[1], PesoBruto, PesoNeto, PesoTara, NumPiezas);
                                break;
                                
                            case "[CartaPorte_Mercancias_AutotransporteFederal]":
                                // Four text fields.
                                agregarCartaPorte_Mercancias_AutotransporteFederal(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4]);
                                break;

                            case "[CartaPorte_Mercancias_AutotransporteFederal_IdentificacionVehicular]":
                                // Model year is parsed as int; an empty field gives 0.
                                int AnioModeloVM = 0;
                                if(arrDatosNodo[3] != "")
                                    AnioModeloVM = int.Parse(arrDatosNodo[3]);
                                    
                                agregarCartaPorte_Mercancias_AutotransporteFederal_IdentificacionVehicular(arrDatosNodo[1], arrDatosNodo[2], AnioModeloVM);
                                break;

                            case "[CartaPorte_Mercancias_AutotransporteFederal_Remolques]":
                                agregarCartaPorte_Mercancias_AutotransporteFederal_Remolques(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4]);
                                break;

                            case "[CartaPorte_Mercancias_TransporteMaritimo]":
                                // Needs 22 elements. Field 8 (int) and fields 11, 14, 15 and 16
                                // (double) default to 0 when empty; fields 12 and 13 pass through
                                // as text between them.
                                int PermSCT = 0;
                                if(arrDatosNodo[8] != "")
                                    PermSCT = int.Parse(arrDatosNodo[8]);
                                
                                double TotalDistRec = 0;
                                if(arrDatosNodo[11] != "")
                                    TotalDistRec = double.Parse(arrDatosNodo[11]);
                                
                                double DiasForzososDemora = 0;
                                if(arrDatosNodo[14] != "")
                                    DiasForzososDemora = double.Parse(arrDatosNodo[14]);
                                
                                double NumCamasDisp = 0;
                                if(arrDatosNodo[15] != "")
                                    NumCamasDisp = double.Parse(arrDatosNodo[15]);
                                
                                double PesoSegHelicoptero = 0;
                                if(arrDatosNodo[16] != "")
                                    PesoSegHelicoptero = double.Parse(arrDatosNodo[16]);
                                
                                agregarCartaPorte_Mercancias_TransporteMaritimo(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], PermSCT, arrDatosNodo[9], arrDatosNodo[10], TotalDistRec, arrDatosNodo[12], arrDatosNodo[13], DiasForzososDemora, NumCamasDisp, PesoSegHelicoptero, arrDatosNodo[17], arrDatosNodo[18], arrDatosNodo[19], arrDatosNodo[20], arrDatosNodo[21]);
                                break;

                            case "[CartaPorte_Mercancias_TransporteMaritimo_Contenedor]":
                                // Three text fields per container.
                                agregarCartaPorte_Mercancias_TransporteMaritimo_Contenedor(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3]);
                                break;

                            case "[CartaPorte_Mercancias_TransporteAereo]":
                                // Sixteen text fields with no parsing, so every position accepts
                                // any content.
                                agregarCartaPorte_Mercancias_TransporteAereo(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10], arrDatosNodo[11], arrDatosNodo[12], arrDatosNodo[13], arrDatosNodo[14], arrDatosNodo[15], arrDatosNodo[16]);
                                break;

                            case "[CartaPorte_Mercancias_TransporteFerroviario]":
                                agregarCartaPorte_Mercancias_TransporteFerroviario(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4]);
                                break;

                            case "[CartaPorte_Mercancias_TransporteFerroviario_DerechosDePaso]":
                                double DerechoPaso = 0;
                                // The right-of-way value in field 2 defaults to 0 when empty.
                                if(arrDatosNodo[2] != "")
                                    DerechoPaso = double.Parse(arrDatosNodo[2]);
                                
                                agregarCartaPorte_Mercancias_TransporteFerroviario_DerechosDePaso(arrDatosNodo[1], DerechoPaso);
                                break;

                            case "[CartaPorte_Mercancias_TransporteFerroviario_Carro]":
                                double PesoCarroVacio = 0;
                                // Empty-car weight in field 4 defaults to 0; fields 1 to 3 stay
                                // text.
                                if(arrDatosNodo[4] != "")
                                    PesoCarroVacio = double.Parse(arrDatosNodo[4]);

                                agregarCartaPorte_Mercancias_TransporteFerroviario_Carro(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], PesoCarroVacio);
                                break;

                            case "[CartaPorte_Mercancias_TransporteFerroviario_Carro_Contenedor]":
                                double PesoContenedorVacio = 0;
                                // Both weights default to 0 when empty; field 1 stays text.
                                if(arrDatosNodo[2] != "")
                                    PesoContenedorVacio = double.Parse(arrDatosNodo[2]);
                                
                                double PesoNetoMercancia = 0;
                                if(arrDatosNodo[3] != "")
                                    PesoNetoMercancia = double.Parse(arrDatosNodo[3]);
                                
                                agregarCartaPorte_Mercancias_TransporteFerroviario_Carro_Contenedor(arrDatosNodo[1], PesoContenedorVacio, PesoNetoMercancia);
                                break;

                            case "[CartaPorte_FiguraTransporte]":
                                agregarCartaPorte_FiguraTransporte(arrDatosNodo[1]);
                                break;
                            
                            case "[CartaPorte_FiguraTransporte_OtroGrupoOperadores]":
                                // Reads no fields, so the node may be the name alone; any fields
                                // written after it are ignored.
                                agregarCartaPorte_FiguraTransporte_OtroGrupoOperadores();
                                break;

                            case "[CartaPorte_FiguraTransporte_Operador]":
                                // Fifteen text fields; the owner, lessee and notified-party nodes
                                // below take fourteen each.
                                agregarCartaPorte_FiguraTransporte_Operador(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10], arrDatosNodo[11], arrDatosNodo[12], arrDatosNodo[13], arrDatosNodo[14], arrDatosNodo[15]);
                                break;

                            case "[CartaPorte_FiguraTransporte_Propietario]":
                                agregarCartaPorte_FiguraTransporte_Propietario(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10], arrDatosNodo[11], arrDatosNodo[12], arrDatosNodo[13], arrDatosNodo[14]);
                                break;

                            case "[CartaPorte_FiguraTransporte_Arrendatario]":
                                agregarCartaPorte_FiguraTransporte_Arrendatario(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10], arrDatosNodo[11], arrDatosNodo[12], arrDatosNodo[13], arrDatosNodo[14]);
                                break;

                            case "[CartaPorte_FiguraTransporte_Notificado]":
                                agregarCartaPorte_FiguraTransporte_Notificado(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10], arrDatosNodo[11], arrDatosNodo[12], arrDatosNodo[13], arrDatosNodo[14]);
                                break;


                            // Complemento Carta Porte 3.1

                            case "[CartaPorte31]":
                                double TranspInternacService31 = 0;
                                // TranspInternacService31 is read from field 5, not field 4 as in
                                // the unversioned [CartaPorte] node; an empty field gives 0.
                                if(arrDatosNodo[5] != "")
                                {
                                    TranspInternacService31 = double.Parse(arrDatosNodo[5]);
                                }

                                // null, not an empty array, is passed when field 9 is empty;
                                // otherwise the field is split on commas without trimming, so
                                // "A,B" gives ["A", "B"] while "A, B" gives ["A", " B"].
                                string[] RegimenesAduaneros31 = null;
                                string auxReg31 = arrDatosNodo[9];
                                if(auxReg31 != "")
                                {
                                    RegimenesAduaneros31 = arrDatosNodo[9].Split(',');
                                }

                                agregarCartaPorte31(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], TranspInternacService31, arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], RegimenesAduaneros31);
                                break;

                            case "[CartaPorte31_Ubicacion]":
                                // Distance is field 12 and defaults to 0; fields 1 to 11 pass
                                // through as text.
                                double DistanciaRecorrida31 = 0;
                                if(arrDatosNodo[12] != "")
                                {
                                    DistanciaRecorrida31 = double.Parse(arrDatosNodo[12]);
                                }

                                agregarCartaPorte31_Ubicacion(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10], arrDatosNodo[11], DistanciaRecorrida31);
                                break;

                            case "[CartaPorte31_Ubicacion_Domicilio]":
                                agregarCartaPorte31_Ubicacion_Domicilio(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10]);
                                break;

                            case "[CartaPorte31_Mercancias]":
                                // Four optional numbers default to 0 while fields 2 and 6 stay
                                // text; field 6 is read by the 3.1 and 3.0 forms but not by 2.0.
                                double PesoBrutoTotal31 = 0;
                                if(arrDatosNodo[1] != "")
                                {
                                    PesoBrutoTotal31 = double.Parse(arrDatosNodo[1]);
                                }

                                double PesoNetoTotal31 = 0;
                                if(arrDatosNodo[3] != "")
                                {
                                    PesoNetoTotal31 = double.Parse(arrDatosNodo[3]);
                                }

                                int NumTotalMercancias31 = 0;
                                if(arrDatosNodo[4] != "")
                                {
                                    NumTotalMercancias31 = int.Parse(arrDatosNodo[4]);
                                }

                                double CargoPorTasacion31 = 0;
                                if(arrDatosNodo[5] != "")
                                {
                                    CargoPorTasacion31 = double.Parse(arrDatosNodo[5]);
                                }

                                agregarCartaPorte31_Mercancias(PesoBrutoTotal31, arrDatosNodo[2], PesoNetoTotal31, NumTotalMercancias31, CargoPorTasacion31, arrDatosNodo[6]);
                                break;

                            case "[CartaPorte31_Mercancias_Mercancia]":
                                double ValorMercancia31 = 0;
                                if(arrDatosNodo[4] != "")
                                {
                                    ValorMercancia31 = double.Parse(arrDatosNodo[4]);
                                }

                                double ValorTasaIVA31 = 0;
                                if(arrDatosNodo[12] != "")
                                {
                                    ValorTasaIVA31 = double.Parse(arrDatosNodo[12]);
                                }

                                // -1 again marks an empty IEPS rate, distinct from an explicit
                                // "0".
                                double ValorTasaIEPS31 = -1;
                                if(arrDatosNodo[13] != "")
                                {
                                    ValorTasaIEPS31 = double.Parse(arrDatosNodo[13]);
                                }

                                // Fields 14 to 38 are passed as text in order and every one must
                                // exist, so the node needs 39 elements even when the trailing
                                // fields are empty; a shorter node is reported as a wrong
                                // parameter count with code 504.
                                agregarCartaPorte31_Mercancias_Mercancia(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], ValorMercancia31, arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10], arrDatosNodo[11], ValorTasaIVA31, ValorTasaIEPS31, arrDatosNodo[14], arrDatosNodo[15], arrDatosNodo[16], arrDatosNodo[17], arrDatosNodo[18], arrDatosNodo[19], arrDatosNodo[20], arrDatosNodo[21], arrDatosNodo[22], arrDatosNodo[23], arrDatosNodo[24], arrDatosNodo[25], arrDatosNodo[26], arrDatosNodo[27], arrDatosNodo[28], arrDatosNodo[29], arrDatosNodo[30], arrDatosNodo[31], arrDatosNodo[32], arrDatosNodo[33], arrDatosNodo[34], arrDatosNodo[35], arrDatosNodo[36], arrDatosNodo[37], arrDatosNodo[38]);
                                break;

                            case "[CartaPorte31_Mercancias_Mercancia_DocumentacionAduanera]":
                                // Four text fields per customs document.
                                agregarCartaPorte31_Mercancias_Mercancia_DocumentacionAduanera(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4]);
                                break;

                            case "[CartaPorte31_Mercancias_Mercancia_GuiasIdentificacion]":
                                // Weight in field 3 defaults to 0; fields 1 and 2 stay text.
                                double PesoGuiaIdentificacion31 = 0;
                                if(arrDatosNodo[3] != "")
                                {
                                    PesoGuiaIdentificacion31 = double.Parse(arrDatosNodo[3]);
                                }

                                agregarCartaPorte31_Mercancias_Mercancia_GuiasIdentificacion(arrDatosNodo[1], arrDatosNodo[2], PesoGuiaIdentificacion31);
                                break;

                            case "[CartaPorte31_Mercancias_Mercancia_CantidadTransporta]":
                                double CantidadTransportada31 = 0;
                                if(arrDatosNodo[1] != "")
                                {
                                    CantidadTransportada31 = double.Parse(arrDatosNodo[1]);
                                }

                                // Quantity defaults to 0 when empty; fields 2 to 4 stay text.
                                agregarCartaPorte31_Mercancias_Mercancia_CantidadTransporta(CantidadTransportada31, arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4]);
                                break;

                            case "[CartaPorte31_Mercancias_Mercancia_DetalleMercancia]":
                                double PesoBruto31 = 0;
                                if(arrDatosNodo[2] != "")
                                {
                                    PesoBruto31 = double.Parse(arrDatosNodo[2]);
                                }

                                double PesoNeto31 = 0;
                                if(arrDatosNodo[3] != "")
                                {
                                    PesoNeto31 = double.Parse(arrDatosNodo[3]);
                                }

                                double PesoTara31 = 0;
                                if(arrDatosNodo[4] != "")
                                {
                                    PesoTara31 = double.Parse(arrDatosNodo[4]);
                                }

                                int NumPiezas31 = 0;
                                if(arrDatosNodo[5] != "")
                                {
                                    NumPiezas31 = int.Parse(arrDatosNodo[5]);
                                }
                                // Weights default to 0.0 and the piece count to 0; field 1 stays
                                // text.
                                agregarCartaPorte31_Mercancias_Mercancia_DetalleMercancia(arrDatosNodo[1], PesoBruto31, PesoNeto31, PesoTara31, NumPiezas31);
                                break;

                            case "[CartaPorte31_Mercancias_Autotransporte]":
                                agregarCartaPorte31_Mercancias_Autotransporte(arrDatosNodo[1], arrDatosNodo[2]);
                                break;

                            case "[CartaPorte31_Mercancias_Autotransporte_IdentificacionVehicular]":
                                // Model year (int) and gross vehicle weight (double) default to 0
                                // when empty; the 3.1 and 3.0 identification nodes read field 4,
                                // the 2.0 one does not.
                                int AnioModeloVM31 = 0;
                                if(arrDatosNodo[3] != "")
                                {
                                    AnioModeloVM31 = int.Parse(arrDatosNodo[3]);
                                }
                                
                                double PesoBrutoVehicular31 = 0;
                                if(arrDatosNodo[4] != "")
                                {
                                    PesoBrutoVehicular31 = double.Parse(arrDatosNodo[4]);
                                }

                                agregarCartaPorte31_Mercancias_Autotransporte_IdentificacionVehicular(arrDatosNodo[1], arrDatosNodo[2], AnioModeloVM31, PesoBrutoVehicular31);
                                break;

                            case "[CartaPorte31_Mercancias_Autotransporte_Seguros]":
                                // The insurance amount is field 7 and defaults to 0; the six text
                                // fields before it pass through unparsed.
                                double ImporteSeguro31 = 0;
                                if(arrDatosNodo[7] != "")
                                {
                                    ImporteSeguro31 = double.Parse(arrDatosNodo[7]);
                                }

                                agregarCartaPorte31_Mercancias_Autotransporte_Seguros(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], ImporteSeguro31);
                                break;

                            case "[CartaPorte31_Mercancias_Autotransporte_Remolques]":
                                agregarCartaPorte31_Mercancias_Autotransporte_Remolques(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4]);
                                break;

                            case "[CartaPorte31_Mercancias_TransporteMaritimo]":
                                // Field 8 (int) and fields 11 and 13 to 16 (double) default when
                                // empty, with field 12 kept as text; the node needs 23 elements,
                                // the same positions as the 3.0 maritime node.
                                int PermSCT31 = 0;
                                if(arrDatosNodo[8] != "")
                                {
                                    PermSCT31 = int.Parse(arrDatosNodo[8]);
                                }

                                double TotalDistRec31 = 0;
                                if(arrDatosNodo[11] != "")
                                {
                                    TotalDistRec31 = double.Parse(arrDatosNodo[11]);
                                }

                                double TonTeus31 = 0;
                                if(arrDatosNodo[13] != "")
                                {
                                    TonTeus31 = double.Parse(arrDatosNodo[13]);
                                }

                                double DiasForzososDemora31 = 0;
                                if(arrDatosNodo[14] != "")
                                {
                                    DiasForzososDemora31 = double.Parse(arrDatosNodo[14]);
                                }

                                double NumCamasDisp31 = 0;
                                if(arrDatosNodo[15] != "")
                                {
                                    NumCamasDisp31 = double.Parse(arrDatosNodo[15]);
                                }

                                double PesoSegHelicoptero31 = 0;
                                if(arrDatosNodo[16] != "")
                                {
                                    PesoSegHelicoptero31 = double.Parse(arrDatosNodo[16]);
                                }

                                agregarCartaPorte31_Mercancias_TransporteMaritimo(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], PermSCT31, arrDatosNodo[9], arrDatosNodo[10], TotalDistRec31, arrDatosNodo[12], TonTeus31, DiasForzososDemora31, NumCamasDisp31, PesoSegHelicoptero31, arrDatosNodo[17], arrDatosNodo[18], arrDatosNodo[19], arrDatosNodo[20], arrDatosNodo[21], arrDatosNodo[22]);
                                break;

                            case "[CartaPorte31_Mercancias_TransporteMaritimo_Contenedor]":
                                // Six text fields, against three in the 2.0 and unversioned
                                // container nodes.
                                agregarCartaPorte31_Mercancias_TransporteMaritimo_Contenedor(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6]);
                                break;

                            case "[CartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP]":
                                agregarCartaPorte31_Mercancias_TransporteMaritimo_RemolquesCCP(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4]);
                                break;

                            case "[CartaPorte31_Mercancias_TransporteAereo]":
                                // Twelve text fields with no parsing.
                                agregarCartaPorte31_Mercancias_TransporteAereo(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10], arrDatosNodo[11], arrDatosNodo[12]);
                                break;

                            case "[CartaPorte31_Mercancias_TransporteFerroviario]":
                                agregarCartaPorte31_Mercancias_TransporteFerroviario(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4]);
                                break;
                            
                            case "[CartaPorte31_Mercancias_TransporteFerroviario_DerechosDePaso]":
                                double DerechoPaso31 = 0;
                                // Right-of-way value defaults to 0 when empty.
                                if(arrDatosNodo[2] != "")
                                {
                                    DerechoPaso31 = double.Parse(arrDatosNodo[2]);
                                }
                                agregarCartaPorte31_Mercancias_TransporteFerroviario_DerechosDePaso(arrDatosNodo[1], DerechoPaso31);
                                break;

                            case "[CartaPorte31_Mercancias_TransporteFerroviario_Carro]":
                                double PesoCarroVacio31 = 0;
                                if(arrDatosNodo[4] != "")
                                {
                                    PesoCarroVacio31 = double.Parse(arrDatosNodo[4]);
                                }
                                agregarCartaPorte31_Mercancias_TransporteFerroviario_Carro(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], PesoCarroVacio31);
                                break;

                            case "[CartaPorte31_Mercancias_TransporteFerroviario_Carro_Contenedor]":
                                double PesoContenedorVacio31 = 0;
                                if(arrDatosNodo[2] != "")
                                {
                                    PesoContenedorVacio31 = double.Parse(arrDatosNodo[2]);
                                }

                                double PesoNetoMercancia31 = 0;
                                if(arrDatosNodo[3] != "")
                                {
                                    PesoNetoMercancia31 = double.Parse(arrDatosNodo[3]);
                                }
                                
                                agregarCartaPorte31_Mercancias_TransporteFerroviario_Carro_Contenedor(arrDatosNodo[1], PesoContenedorVacio31, PesoNetoMercancia31);
                                break;

                            case "[CartaPorte31_TiposFigura]":
                                // Six text fields; the transport-part and address sub-nodes follow
                                // as separate nodes.
                                agregarCartaPorte31_TiposFigura(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6]);
                                break;
                            
                            case "[CartaPorte31_TiposFigura_ParteTransporte]":
                                agregarCartaPorte31_TiposFigura_ParteTransporte(arrDatosNodo[1]);
                                break;
                            
                            case "[CartaPorte31_TiposFigura_Domicilio]":
                                agregarCartaPorte31_TiposFigura_Domicilio(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10]);
                                break;

                            // Complemento Carta Porte 3.0
                            case "[CartaPorte30]":
                                double TranspInternacService30 = 0;
                                // 3.0 reads TranspInternacService30 from field 5 as 3.1 does, but
                                // passes field 9 as plain text instead of splitting it into an
                                // array.
                                if(arrDatosNodo[5] != "")
                                    TranspInternacService30 = double.Parse(arrDatosNodo[5]);
                                
                                agregarCartaPorte30(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], TranspInternacService30, arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9]);
                                break;

                            case "[CartaPorte30_Ubicacion]":
                                double DistanciaRecorrida30 = 0;
                                // Distance in field 12, same position as in 3.1.
                                if(arrDatosNodo[12] != "")
                                    DistanciaRecorrida30 = double.Parse(arrDatosNodo[12]);
                                
                                agregarCartaPorte30_Ubicacion(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10], arrDatosNodo[11], DistanciaRecorrida30);
                                break;

                            case "[CartaPorte30_Ubicacion_Domicilio]":
                                agregarCartaPorte30_Ubicacion_Domicilio(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10]);
                                break;

                            case "[CartaPorte30_Mercancias]":
                                double PesoBrutoTotal30 = 0;
                                if(arrDatosNodo[1] != "")
                                    PesoBrutoTotal30 = double.Parse(arrDatosNodo[1]);
                                
                                double PesoNetoTotal30 = 0;
                                if(arrDatosNodo[3] != "")
                                    PesoNetoTotal30 = double.Parse(arrDatosNodo[3]);
                                
                                int NumTotalMercancias30 = 0;
                                if(arrDatosNodo[4] != "")
                                    NumTotalMercancias30 = int.Parse(arrDatosNodo[4]);
                                
                                // Field 5 here feeds CargoPorTasacion30, while the unversioned
                                // [CartaPorte_Mercancias] node reads PesoBrutoTotalMercancias from
                                // the same position.
                                double CargoPorTasacion30 = 0;
                                if(arrDatosNodo[5] != "")
                                    CargoPorTasacion30 = double.Parse(arrDatosNodo[5]);
                                
                                agregarCartaPorte30_Mercancias(PesoBrutoTotal30, arrDatosNodo[2], PesoNetoTotal30, NumTotalMercancias30, CargoPorTasacion30, arrDatosNodo[6]);
                                break;

                            case "[CartaPorte30_Mercancias_Mercancia]":
                                double ValorMercancia30 = 0;
                                if(arrDatosNodo[4] != "")
                                    ValorMercancia30 = double.Parse(arrDatosNodo[4]);
                                
                                double ValorTasaIVA30 = 0;
                                if(arrDatosNodo[12] != "")
                                    ValorTasaIVA30 = double.Parse(arrDatosNodo[12]);
                                
                                // -1 marks an empty IEPS rate, as in every Carta Porte form here.
                                double ValorTasaIEPS30 = -1;
                                if(arrDatosNodo[13] != "")
                                    ValorTasaIEPS30 = double.Parse(arrDatosNodo[13]);
                                
                                // Like 3.1, every index up to 38 is read, so 39 elements are
                                // needed.
                                agregarCartaPorte30_Mercancias_Mercancia(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], ValorMercancia30, arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10], arrDatosNodo[11], ValorTasaIVA30, ValorTasaIEPS30, arrDatosNodo[14], arrDatosNodo[15], arrDatosNodo[16], arrDatosNodo[17], arrDatosNodo[18], arrDatosNodo[19], arrDatosNodo[20], arrDatosNodo[21], arrDatosNodo[22], arrDatosNodo[23], arrDatosNodo[24], arrDatosNodo[25], arrDatosNodo[26], arrDatosNodo[27], arrDatosNodo[28], arrDatosNodo[29], arrDatosNodo[30], arrDatosNodo[31], arrDatosNodo[32], arrDatosNodo[33], arrDatosNodo[34], arrDatosNodo[35], arrDatosNodo[36], arrDatosNodo[37], arrDatosNodo[38]);
                                break;

                            case "[CartaPorte30_Mercancias_Mercancia_DocumentacionAduanera]":
                                agregarCartaPorte30_Mercancias_Mercancia_DocumentacionAduanera(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4]);
                                break;

                            case "[CartaPorte30_Mercancias_Mercancia_GuiasIdentificacion]":
                                double PesoGuiaIdentificacion30 = 0;
                                if(arrDatosNodo[3] != "")
                                    PesoGuiaIdentificacion30 = double.Parse(arrDatosNodo[3]);
                                
                                agregarCartaPorte30_Mercancias_Mercancia_GuiasIdentificacion(arrDatosNodo[1], arrDatosNodo[2], PesoGuiaIdentificacion30);
                                break;

                            case "[CartaPorte30_Mercancias_Mercancia_CantidadTransporta]":
                                double CantidadTransportada30 = 0;
                                if(arrDatosNodo[1] != "")
                                    CantidadTransportada30 = double.Parse(arrDatosNodo[1]);
                                
                                agregarCartaPorte30_Mercancias_Mercancia_CantidadTransporta(CantidadTransportada30, arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4]);
                                break;

                            case "[CartaPorte30_Mercancias_Mercancia_DetalleMercancia]":
                                double PesoBruto30 = 0;
                                if(arrDatosNodo[2] != "")
                                    PesoBruto30 = double.Parse(arrDatosNodo[2]);
                                
                                double PesoNeto30 = 0;
                                if(arrDatosNodo[3] != "")
                                    PesoNeto30 = double.Parse(arrDatosNodo[3]);
                                
                                double PesoTara30 = 0;
                                if(arrDatosNodo[4] != "")
                                    PesoTara30 = double.Parse(arrDatosNodo[4]);
                                
                                int NumPiezas30 = 0;
                                if(arrDatosNodo[5] != "")
                                    NumPiezas30 = int.Parse(arrDatosNodo[5]);
                                
                                agregarCartaPorte30_Mercancias_Mercancia_DetalleMercancia(arrDatosNodo[1], PesoBruto30, PesoNeto30, PesoTara30, NumPiezas30);
                                break;

                            case "[CartaPorte30_Mercancias_Autotransporte]":
                                agregarCartaPorte30_Mercancias_Autotransporte(arrDatosNodo[1], arrDatosNodo[2]);
                                break;

                            case "[CartaPorte30_Mercancias_Autotransporte_IdentificacionVehicular]":
                                int AnioModeloVM30 = 0;
                                if(arrDatosNodo[3] != "")
                                    AnioModeloVM30 = int.Parse(arrDatosNodo[3]);
                                
                                double PesoBrutoVehicular30 = 0;
                                if(arrDatosNodo[4] != "")
                                    PesoBrutoVehicular30 = double.Parse(arrDatosNodo[4]);

                                agregarCartaPorte30_Mercancias_Autotransporte_IdentificacionVehicular(arrDatosNodo[1], arrDatosNodo[2], AnioModeloVM30, PesoBrutoVehicular30);
                                break;

                            case "[CartaPorte30_Mercancias_Autotransporte_Seguros]":
                                double ImporteSeguro30 = 0;
                                if(arrDatosNodo[7] != "")
                                    ImporteSeguro30 = double.Parse(arrDatosNodo[7]);

                                agregarCartaPorte30_Mercancias_Autotransporte_Seguros(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], ImporteSeguro30);
                                break;

                            case "[CartaPorte30_Mercancias_Autotransporte_Remolques]":
                                agregarCartaPorte30_Mercancias_Autotransporte_Remolques(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4]);
                                break;

                            case "[CartaPorte30_Mercancias_TransporteMaritimo]":
                                int PermSCT30 = 0;
                                if(arrDatosNodo[8] != "")
                                    PermSCT30 = int.Parse(arrDatosNodo[8]);
                                
                                double TotalDistRec30 = 0;
                                if(arrDatosNodo[11] != "")
                                    TotalDistRec30 = double.Parse(arrDatosNodo[11]);

                                // TonTeus30 comes from field 13, while the 2.0 node keeps field 13
                                // as text and reads TonTeus20 from field 14, so a maritime line
                                // cannot move between these two forms unchanged.
                                double TonTeus30 = 0;
                                if(arrDatosNodo[13] != "")
                                    TonTeus30 = double.Parse(arrDatosNodo[13]);

                                double DiasForzososDemora30 = 0;
                                if(arrDatosNodo[14] != "")
                                    DiasForzososDemora30 = double.Parse(arrDatosNodo[14]);

                                double NumCamasDisp30 = 0;
                                if(arrDatosNodo[15] != "")
                                    NumCamasDisp30 = double.Parse(arrDatosNodo[15]);
                                
                                double PesoSegHelicoptero30 = 0;
                                if(arrDatosNodo[16] != "")
                                    PesoSegHelicoptero30 = double.Parse(arrDatosNodo[16]);
                                
                                agregarCartaPorte30_Mercancias_TransporteMaritimo(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], PermSCT30, arrDatosNodo[9], arrDatosNodo[10], TotalDistRec30, arrDatosNodo[12], TonTeus30, DiasForzososDemora30, NumCamasDisp30, PesoSegHelicoptero30, arrDatosNodo[17], arrDatosNodo[18], arrDatosNodo[19], arrDatosNodo[20], arrDatosNodo[21], arrDatosNodo[22]);
                                break;

                            case "[CartaPorte30_Mercancias_TransporteMaritimo_Contenedor]":
                                agregarCartaPorte30_Mercancias_TransporteMaritimo_Contenedor(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6]);
                                break;

                            case "[CartaPorte30_Mercancias_TransporteMaritimo_RemolquesCCP]":
                                agregarCartaPorte30_Mercancias_TransporteMaritimo_RemolquesCCP(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4]);
                                break;

                            case "[CartaPorte30_Mercancias_TransporteAereo]":
                                agregarCartaPorte30_Mercancias_TransporteAereo(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10], arrDatosNodo[11], arrDatosNodo[12]);
                                break;

                            case "[CartaPorte30_Mercancias_TransporteFerroviario]":
                                agregarCartaPorte30_Mercancias_TransporteFerroviario(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4]);
                                break;

                            case "[CartaPorte30_Mercancias_TransporteFerroviario_DerechosDePaso]":
                                double DerechoPaso30 = 0;
                                if(arrDatosNodo[2] != "")
                                    DerechoPaso30 = double.Parse(arrDatosNodo[2]);
                                
                                agregarCartaPorte30_Mercancias_TransporteFerroviario_DerechosDePaso(arrDatosNodo[1], DerechoPaso30);
                                break;

                            case "[CartaPorte30_Mercancias_TransporteFerroviario_Carro]":
                                double PesoCarroVacio30 = 0;
                                if(arrDatosNodo[4] != "")
                                    PesoCarroVacio30 = double.Parse(arrDatosNodo[4]);

                                agregarCartaPorte30_Mercancias_TransporteFerroviario_Carro(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], PesoCarroVacio30);
                                break;

                            case "[CartaPorte30_Mercancias_TransporteFerroviario_Carro_Contenedor]":
                                double PesoContenedorVacio30 = 0;
                                if(arrDatosNodo[2] != "")
                                    PesoContenedorVacio30 = double.Parse(arrDatosNodo[2]);
                                
                                double PesoNetoMercancia30 = 0;
                                if(arrDatosNodo[3] != "")
                                    PesoNetoMercancia30 = double.Parse(arrDatosNodo[3]);
                                
                                agregarCartaPorte30_Mercancias_TransporteFerroviario_Carro_Contenedor(arrDatosNodo[1], PesoContenedorVacio30, PesoNetoMercancia30);
                                break;

                            case "[CartaPorte30_TiposFigura]":
                                agregarCartaPorte30_TiposFigura(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6]);
                                break;
                            
                            case "[CartaPorte30_TiposFigura_ParteTransporte]":
                                agregarCartaPorte30_TiposFigura_ParteTransporte(arrDatosNodo[1]);
                                break;
                            
                            case "[CartaPorte30_TiposFigura_Domicilio]":
                                agregarCartaPorte30_TiposFigura_Domicilio(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10]);
                                break;

                            // Complemento Carta Porte 2.0

                            case "[CartaPorte20]":
                                double TranspInternacService20 = 0;
                                // 2.0 passes only four text fields plus the value from field 5;
                                // fields 6 and beyond are ignored.
                                if(arrDatosNodo[5] != "")
                                    TranspInternacService20 = double.Parse(arrDatosNodo[5]);
                                
                                agregarCartaPorte20(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], TranspInternacService20);
                                break;

                            case "[CartaPorte20_Ubicacion]":
                                double DistanciaRecorrida20 = 0;
                                if(arrDatosNodo[12] != "")
                                    DistanciaRecorrida20 = double.Parse(arrDatosNodo[12]);

                                agregarCartaPorte20_Ubicacion(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10], arrDatosNodo[11], DistanciaRecorrida20);
                                break;

                            case "[CartaPorte20_Ubicacion_Domicilio]":
                                agregarCartaPorte20_Ubicacion_Domicilio(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10]);
                                break;
                                
                            case "[CartaPorte20_Mercancias]":
                                double PesoBrutoTotal20 = 0;
                                if(arrDatosNodo[1] != "")
                                    PesoBrutoTotal20 = double.Parse(arrDatosNodo[1]);
                                
                                double PesoNetoTotal20 = 0;
                                if(arrDatosNodo[3] != "")
                                    PesoNetoTotal20 = double.Parse(arrDatosNodo[3]);

                                int NumTotalMercancias20 = 0;
                                if(arrDatosNodo[4] != "")
                                    NumTotalMercancias20 = int.Parse(arrDatosNodo[4]);
                                
                                // The 2.0 form passes no field 6; a sixth field is ignored.
                                double CargoPorTasacion20 = 0;
                                if(arrDatosNodo[5] != "")
                                    CargoPorTasacion20 = double.Parse(arrDatosNodo[5]);

                                agregarCartaPorte20_Mercancias(PesoBrutoTotal20, arrDatosNodo[2], PesoNetoTotal20, NumTotalMercancias20, CargoPorTasacion20);
                                break;

                            case "[CartaPorte20_Mercancias_Mercancia]":
                                double ValorMercancia20 = 0;
                                if(arrDatosNodo[4] != "")
                                    ValorMercancia20 = double.Parse(arrDatosNodo[4]);
                                
                                double ValorTasaIVA20 = 0;
                                if(arrDatosNodo[12] != "")
                                    ValorTasaIVA20 = double.Parse(arrDatosNodo[12]);
                                
                                double ValorTasaIEPS20 = -1;
                                if(arrDatosNodo[13] != "")
                                    ValorTasaIEPS20 = double.Parse(arrDatosNodo[13]);
                                
                                agregarCartaPorte20_Mercancias_Mercancia(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], ValorMercancia20, arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10], arrDatosNodo[11], ValorTasaIVA20, ValorTasaIEPS20, arrDatosNodo[14], arrDatosNodo[15], arrDatosNodo[16]);
                                break;

                            case "[CartaPorte20_Mercancias_Mercancia_Pedimentos]":
                                // Pedimentos nodes are read only in the 2.0 form; 3.0 and 3.1 take
                                // DocumentacionAduanera nodes with four fields instead.
                                agregarCartaPorte20_Mercancias_Mercancia_Pedimentos(arrDatosNodo[1]);
                                break;

                            case "[CartaPorte20_Mercancias_Mercancia_GuiasIdentificacion]":
                                double PesoGuiaIdentificacion20 = 0;
                                if(arrDatosNodo[3] != "")
                                    PesoGuiaIdentificacion20 = double.Parse(arrDatosNodo[3]);
                                
                                agregarCartaPorte20_Mercancias_Mercancia_GuiasIdentificacion(arrDatosNodo[1], arrDatosNodo[2], PesoGuiaIdentificacion20);
                                break;

                            case "[CartaPorte20_Mercancias_Mercancia_CantidadTransporta]":
                                double CantidadTransportada20 = 0;
                                if(arrDatosNodo[1] != "")
                                    CantidadTransportada20 = double.Parse(arrDatosNodo[1]);
                                
                                agregarCartaPorte20_Mercancias_Mercancia_CantidadTransporta(CantidadTransportada20, arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4]);
                                break;

                            case "[CartaPorte20_Mercancias_Mercancia_DetalleMercancia]":
                                double PesoBruto20 = 0;
                                if(arrDatosNodo[2] != "")
                                    PesoBruto20 = double.Parse(arrDatosNodo[2]);
                                
                                double PesoNeto20 = 0;
                                if(arrDatosNodo[3] != "")
                                    PesoNeto20 = double.Parse(arrDatosNodo[3]);
                                
                                double PesoTara20 = 0;
                                if(arrDatosNodo[4] != "")
                                    PesoTara20 = double.Parse(arrDatosNodo[4]);

                                int NumPiezas20 = 0;
                                if(arrDatosNodo[5] != "")
                                    NumPiezas20 = int.Parse(arrDatosNodo[5]);
                                
                                agregarCartaPorte20_Mercancias_Mercancia_DetalleMercancia(arrDatosNodo[1], PesoBruto20, PesoNeto20, PesoTara20, NumPiezas20);
                                break;

                            case "[CartaPorte20_Mercancias_Autotransporte]":
                                agregarCartaPorte20_Mercancias_Autotransporte(arrDatosNodo[1], arrDatosNodo[2]);
                                break;

                            case "[CartaPorte20_Mercancias_Autotransporte_IdentificacionVehicular]":
                                // 2.0 passes only the model year; no gross vehicle weight is read.
                                int AnioModeloVM20 = 0;
                                if(arrDatosNodo[3] != "")
                                    AnioModeloVM20 = int.Parse(arrDatosNodo[3]);
                                    
                                agregarCartaPorte20_Mercancias_Autotransporte_IdentificacionVehicular(arrDatosNodo[1], arrDatosNodo[2], AnioModeloVM20);
                                break;

                            case "[CartaPorte20_Mercancias_Autotransporte_Seguros]":
                                double ImporteSeguro20 = 0;
                                if(arrDatosNodo[7] != "")
                                    ImporteSeguro20 = double.Parse(arrDatosNodo[7]);
                                
                                agregarCartaPorte20_Mercancias_Autotransporte_Seguros(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], ImporteSeguro20);
                                break;

                            case "[CartaPorte20_Mercancias_Autotransporte_Remolques]":
                                agregarCartaPorte20_Mercancias_Autotransporte_Remolques(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4]);
                                break;

                            case "[CartaPorte20_Mercancias_TransporteMaritimo]":
                                int PermSCT20 = 0;
                                if(arrDatosNodo[8] != "")
                                    PermSCT20 = int.Parse(arrDatosNodo[8]);
                                
                                double TotalDistRec20 = 0;
                                if(arrDatosNodo[11] != "")
                                    TotalDistRec20 = double.Parse(arrDatosNodo[11]);

                                double TonTeus20 = 0;
                                // TonTeus20 comes from field 14 and field 13 passes as text; the
                                // node needs 22 elements.
                                if(arrDatosNodo[14] != "")
                                    TonTeus20 = double.Parse(arrDatosNodo[14]);

                                double DiasForzososDemora20 = 0;
                                if(arrDatosNodo[15] != "")
                                    DiasForzososDemora20 = double.Parse(arrDatosNodo[15]);

                                double NumCamasDisp20 = 0;
                                if(arrDatosNodo[16] != "")
                                    NumCamasDisp20 = double.Parse(arrDatosNodo[16]);
                                
                                agregarCartaPorte20_Mercancias_TransporteMaritimo(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], PermSCT20, arrDatosNodo[9], arrDatosNodo[10], TotalDistRec20, arrDatosNodo[12], arrDatosNodo[13], TonTeus20, DiasForzososDemora20, NumCamasDisp20, arrDatosNodo[17], arrDatosNodo[18], arrDatosNodo[19], arrDatosNodo[20], arrDatosNodo[21]);
                                break;

                            case "[CartaPorte20_Mercancias_TransporteMaritimo_Contenedor]":
                                // Three text fields per container.
                                agregarCartaPorte20_Mercancias_TransporteMaritimo_Contenedor(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3]);
                                break;

                            case "[CartaPorte20_Mercancias_TransporteAereo]":
                                agregarCartaPorte20_Mercancias_TransporteAereo(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10], arrDatosNodo[11], arrDatosNodo[12]);
                                break;

                            case "[CartaPorte20_Mercancias_TransporteFerroviario]":
                                agregarCartaPorte20_Mercancias_TransporteFerroviario(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4]);
                                break;

                            case "[CartaPorte20_Mercancias_TransporteFerroviario_DerechosDePaso]":
                                double DerechoPaso20 = 0;
                                if(arrDatosNodo[2] != "")
                                    DerechoPaso20 = double.Parse(arrDatosNodo[2]);
                                
                                agregarCartaPorte20_Mercancias_TransporteFerroviario_DerechosDePaso(arrDatosNodo[1], DerechoPaso20);
                                break;

                            case "[CartaPorte20_Mercancias_TransporteFerroviario_Carro]":
                                double PesoCarroVacio20 = 0;
                                if(arrDatosNodo[4] != "")
                                    PesoCarroVacio20 = double.Parse(arrDatosNodo[4]);

                                agregarCartaPorte20_Mercancias_TransporteFerroviario_Carro(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], PesoCarroVacio20);
                                break;

                            case "[CartaPorte20_Mercancias_TransporteFerroviario_Carro_Contenedor]":
                                double PesoContenedorVacio20 = 0;
                                if(arrDatosNodo[2] != "")
                                    PesoContenedorVacio20 = double.Parse(arrDatosNodo[2]);
                                
                                double PesoNetoMercancia20 = 0;
                                if(arrDatosNodo[3] != "")
                                    PesoNetoMercancia20 = double.Parse(arrDatosNodo[3]);
                                
                                agregarCartaPorte20_Mercancias_TransporteFerroviario_Carro_Contenedor(arrDatosNodo[1], PesoContenedorVacio20, PesoNetoMercancia20);
                                break;
                                
                            case "[CartaPorte20_TiposFigura]":
                                agregarCartaPorte20_TiposFigura(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6]);
                                break;
                            
                            case "[CartaPorte20_TiposFigura_ParteTransporte]":
                                agregarCartaPorte20_TiposFigura_ParteTransporte(arrDatosNodo[1]);
                                break;
                            
                            case "[CartaPorte20_TiposFigura_Domicilio]":
                                agregarCartaPorte20_TiposFigura_Domicilio(arrDatosNodo[1], arrDatosNodo[2], arrDatosNodo[3], arrDatosNodo[4], arrDatosNodo[5], arrDatosNodo[6], arrDatosNodo[7], arrDatosNodo[8], arrDatosNodo[9], arrDatosNodo[10]);
                                break;
                            
                            // Complemento Hoteles
                            case "[Dato_Adicional_Hoteles]":
                                // The hotel table setup runs whenever dtbHoteles is null as a
                                // hotel node arrives, before the row is added; later hotel nodes
                                // skip it while dtbHoteles is non-null.
                                if (dtbHoteles == null)
                                { ConfiguraTablaHoteles(); }
                                // Eight text fields, so nine elements are needed.
                                AgregarInfoAdicionalHotel
                                    (arrDatosNodo[1],
                                     arrDatosNodo[2],
                                     arrDatosNodo[3],
                                     arrDatosNodo[4],
                                     arrDatosNodo[5],
                                     arrDatosNodo[6],
                                     arrDatosNodo[7],
                                     arrDatosNodo[8]);
                                break;

                            default:
                                // An unrecognised name, including a known name with other case or
                                // spacing, records code 500 without returning; the loop's check on
                                // _mensajeError then ends processing before the next node.
                                // "[emisor]" lands here because matching is exact.
                                _codigoError = 500;
                                _mensajeError = "Opción de LayOut " + NodoInicial + " no válida";
                                break;

                        } //Fin de switch.
                    }
                    catch(Exception e)
                    {
                        // Exceptions are told apart by their Spanish message text, so the two
                        // specific branches apply only when the runtime reports messages in
                        // Spanish; otherwise the generic branch reports the raw message. An index
                        // past the end of arrDatosNodo raises this one, for example [Emisor]
                        // written with only two data fields.
                        if(e.Message.Contains("Índice fuera de los límites de la matriz"))
                        {
                            _codigoError = 504;
                            _mensajeError = "Ocurrió un error al leer el Layout en el nodo '" + NodoInicial + "': El número de parámetros en este nodo es incorrecto.";
                            // Returns at once instead of relying on the loop check, so no later
                            // node is read.
                            return;
                        }

                        // FormatException from double.Parse, int.Parse or Convert matches this
                        // text: "abc" or an empty string in a numeric field without a default, or
                        // "1.5" given to int.Parse.
                        if(e.Message.Contains("La cadena de entrada no tiene el formato correcto"))
                        {
                            _codigoError = 504;
                            _mensajeError = "Ocurrió un error al leer el Layout en el nodo '" + NodoInicial + "': Alguno de los parámetros de este nodo no cumple con el tipo de datos correcto. Por ejemplo, esto puede suceder cuando se envía un dato de tipo Cadena (String) cuando se está esperando recibir un dato de tipo Numérico (Int, Double, etc).";
                            return;
                        }

                        // Any other exception, including ones raised inside the agregar methods or
                        // an OverflowException from int.Parse on a value beyond the int range, is
                        // reported with its own message against the current node. All three
                        // branches use code 504, so only the message text tells them apart.
                        _codigoError = 504;
                        _mensajeError = "Ocurrió un error al leer el Layout en el nodo '" + NodoInicial + "': " + e.Message;
                        return;
                    }
                }

            } //Fin del FOR

        } // Fin de LeerLayout

    }//*** FIN *** DE *** PROGRAMA ***
}
