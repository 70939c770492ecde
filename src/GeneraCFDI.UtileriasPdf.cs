/*
 * Builds the verification QR image for a stamped CFDI or Carta Porte, spells an amount in Spanish
 * words, copies a payroll key from parent to child DataTable rows, and finishes the comprobante
 * written into _xmlWrite by closing its nodes, inserting the nómina complement and addenda, and
 * sealing it. The QR methods read _xmlTimbrado through LeerValorXML and pass the resulting text to
 * ConvertirQrCode; the Archivo variants only save those bytes. Failures are reported through the
 * shared _codigoError and _mensajeError fields with a null or empty result, and GenerarXMLBase64
 * stops as soon as _mensajeError is not empty.
 */
using System;
using System.IO;
using System.Xml;
using System.Data;
using System.Text.RegularExpressions;
using static XSDTraductor.clsObjetos;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;
using System.Drawing.Imaging;

namespace CYVEVIK
{
    public partial class GeneraCFDI
    {
        /// <summary>
        /// Adds a Nomina_Id column to NombreTabla and fills each row with the Nomina_Id of the
        /// TablaPadre row whose ColumnaID matches, comparing both as strings. Example: a parent row
        /// with ColumnaID "7" and Nomina_Id "3" sets "3" on every child row whose ColumnaID is "7",
        /// while child rows with no match keep DBNull. The DataSet is changed in place and
        /// returned. When NombreTabla is absent nothing changes, and a second call on the same
        /// table throws because the column already exists.
        /// </summary>
        private DataSet AgregaNominaID(DataSet objDataSet, string NombreTabla, string TablaPadre, String ColumnaID)
        {
            if (objDataSet.Tables.Contains(NombreTabla))
            {
                objDataSet.Tables[NombreTabla].Columns.Add("Nomina_Id");
                // Every parent row is compared with every child row, so the cost grows with the
                // product of both row counts. A later parent with the same ColumnaID overwrites
                // the value written by an earlier one.
                for (int i = 0; i < objDataSet.Tables[TablaPadre].Rows.Count; i++)
                {
                    string valorID = objDataSet.Tables[TablaPadre].Rows[i][ColumnaID].ToString();
                    string valorNominaID = objDataSet.Tables[TablaPadre].Rows[i]["Nomina_Id"].ToString();
                    for (int j = 0; j < objDataSet.Tables[NombreTabla].Rows.Count; j++)
                    {
                        if (objDataSet.Tables[NombreTabla].Rows[j][ColumnaID].ToString() == valorID)
                            objDataSet.Tables[NombreTabla].Rows[j]["Nomina_Id"] = valorNominaID;
                    }
                }
            }
            return objDataSet;
        }

        /// <summary>
        /// Copies the input from its current position to its end into a new array, reading 16 KB at
        /// a time until Read returns 0. The input is neither rewound nor closed.
        /// </summary>
        static byte[] ReadFully(Stream input)
        {
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Returns the QR image as JPEG bytes from ConvertirQrCode, or null with error 500 when
        /// there is no TimbreFiscalDigital element. The version check is a plain substring search
        /// over the whole XML, so any element with Version="4.0" or Version="3.3" selects the full
        /// verification URL; otherwise the short query is built from lowercase attribute names.
        /// Parse failures here, such as a missing Total or a Sello shorter than eight characters,
        /// are not caught.
        /// </summary>
        public byte[] GenerarQrCode()
        {
            if (_xmlTimbrado.Contains("<tfd:TimbreFiscalDigital"))
            {
                if (_xmlTimbrado.Contains("Version=\"4.0\"") || _xmlTimbrado.Contains("Version=\"3.3\""))
                {
                    string RFC_emisor_X_Obtener = LeerValorXML(_xmlTimbrado, "Rfc", "Emisor");
                    string RFC_receptor_X_Obtener = LeerValorXML(_xmlTimbrado, "Rfc", "Receptor");
                    double dblTotal = double.Parse(LeerValorXML(_xmlTimbrado, "Total", "Comprobante"));
                    string UUID = LeerValorXML(_xmlTimbrado, "UUID", "TimbreFiscalDigital");


                    string sello = LeerValorXML(_xmlTimbrado, "Sello", "Comprobante");
                    // Only the last 8 characters of the seal go into the fe parameter.
                    string selloUltimos8 = sello.Substring(sello.Length - 8, 8);

                    // The total always gets exactly six decimals and is left-padded with zeros to
                    // 17 characters. For example, 5200 becomes "5200.000000" and then
                    // "0000005200.000000".
                    string totalQr = FormatoNumeroDigitos(dblTotal, 6).Trim();
                    totalQr = totalQr.Trim().PadLeft(17, '0');

                    string url = "https://verificacfdi.facturaelectronica.sat.gob.mx/default.aspx?id=" + UUID + "&fe=" + selloUltimos8 + "&re=" + RFC_emisor_X_Obtener + "&rr=" + RFC_receptor_X_Obtener + "&tt=" + totalQr;
                    return ConvertirQrCode(url);
                }
                else
                {
                    // Older comprobantes are read through the lowercase rfc, total and sello
                    // attributes; the UUID still comes from the timbre.
                    string RFC_emisor_X_Obtener = LeerValorXML(_xmlTimbrado, "rfc", "Emisor");
                    string RFC_receptor_X_Obtener = LeerValorXML(_xmlTimbrado, "rfc", "Receptor");
                    double dblTotal = double.Parse(LeerValorXML(_xmlTimbrado, "total", "Comprobante"));
                    string UUID = LeerValorXML(_xmlTimbrado, "UUID", "TimbreFiscalDigital");


                    string sello = LeerValorXML(_xmlTimbrado, "sello", "Comprobante");
                    string selloUltimos8 = sello.Substring(sello.Length - 8, 8);

                    string totalQr = FormatoNumeroDigitos(dblTotal, 6).Trim();
                    totalQr = totalQr.Trim().PadLeft(17, '0');

                    // This form encodes only a query string, with no host, and orders the fields
                    // re, rr, tt, id.
                    string cadenaQr = "?re=" + RFC_emisor_X_Obtener + "&rr=" + RFC_receptor_X_Obtener + "&tt=" + totalQr + "&id=" + UUID;
                    return ConvertirQrCode(cadenaQr);
                }

            }
            else
            {
                _codigoError = 500;
                _mensajeError = "El XML no está timbrado";
                return null;
            }
        }

        /// <summary>
        /// Builds the Carta Porte verification URL from IdCCP, the FechaHoraSalidaLlegada read from
        /// Ubicacion and the FechaTimbrado of the timbre. It needs both a TimbreFiscalDigital and a
        /// CartaPorte element with the cartaporte30 or cartaporte31 prefix. A missing timbre or any
        /// other prefix returns null with error 500 and a message naming which part is missing.
        /// </summary>
        public byte[] GenerarQrCodeCartaPorte()
        {
            if (_xmlTimbrado.Contains("<tfd:TimbreFiscalDigital"))
            {
                if (_xmlTimbrado.Contains("<cartaporte30:CartaPorte") || _xmlTimbrado.Contains("<cartaporte31:CartaPorte"))
                {
                    string IdCCP = LeerValorXML(_xmlTimbrado, "IdCCP", "CartaPorte");
                    string FechaOrig = LeerValorXML(_xmlTimbrado, "FechaHoraSalidaLlegada", "Ubicacion");
                    string FechaTimb = LeerValorXML(_xmlTimbrado, "FechaTimbrado", "TimbreFiscalDigital");

                    string url = "https://verificacfdi.facturaelectronica.sat.gob.mx/verificaccp/default.aspx?IdCCP=" + IdCCP + "&FechaOrig=" + FechaOrig + "&FechaTimb=" + FechaTimb;
                    return ConvertirQrCode(url);
                }
                else
                {
                    _codigoError = 500;
                    _mensajeError = "El XML no contiene el Complemento Carta Porte 3.0 o 3.1";
                    return null;
                }
            }
            else
            {
                _codigoError = 500;
                _mensajeError = "El XML no está timbrado";
                return null;
            }
        }

        /// <summary>
        /// Encodes strQrCode at error-correction level H into a fixed 400-pixel image with no quiet
        /// zone, dark modules black on white, and saves it as JPEG. Any exception from encoding or
        /// rendering gives null, error 500 and the exception text in _mensajeError.
        /// </summary>
        public byte[] ConvertirQrCode(string strQrCode)
        {
            try
            {
                QrEncoder qr = new QrEncoder(ErrorCorrectionLevel.H);
                QrCode code = new QrCode();
                ISizeCalculation size = new FixedCodeSize(400, QuietZoneModules.Zero);
                System.Drawing.Color BackColor = System.Drawing.Color.Black;
                System.Drawing.Color ForeColor = System.Drawing.Color.White;
                code = qr.Encode(strQrCode);

                GraphicsRenderer render = new GraphicsRenderer(size, System.Drawing.Brushes.Black, System.Drawing.Brushes.White);

                MemoryStream ms = new MemoryStream();
                render.WriteToStream(code.Matrix, ImageFormat.Jpeg, ms);
                return ms.ToArray();
            }
            catch (System.Exception ex)
            {
                _codigoError = 500;
                _mensajeError = "Error al generar el QrCode: " + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Saves the GenerarQrCode image to ArchivoQrCode, replacing an existing file. When
        /// generation fails nothing is written and the reason stays in _mensajeError.
        /// </summary>
        public void GenerarQrCodeArchivo(string ArchivoQrCode)
        {
            byte[] Imagen = GenerarQrCode();
            if (Imagen != null)
                File.WriteAllBytes(ArchivoQrCode, Imagen);
        }

        /// <summary>
        /// Works like GenerarQrCodeArchivo, but for the Carta Porte image; on failure no file is
        /// written.
        /// </summary>
        public void GenerarQrCodeCartaPorteArchivo(string ArchivoQrCode)
        {
            byte[] Imagen = GenerarQrCodeCartaPorte();
            if (Imagen != null)
            {
                File.WriteAllBytes(ArchivoQrCode, Imagen);
            }
        }

        /// <summary>
        /// Builds a custom pattern with digitos zeros after the point and formats with the current
        /// culture. For example, 6 gives "{0:0.000000}", so 1234.5 becomes "1234.500000" and
        /// 0.1234567 rounds to "0.123457".
        /// </summary>
        private string FormatoNumeroDigitos(double numero, int digitos)
        {
            string adicional = "";
            for (int i = 0; i < digitos; i++)
            {
                adicional += "0";
            }
            return string.Format("{0:0." + adicional + "}", numero);
        }

        /// <summary>
        /// Spells the integer part of Importe in Spanish capitals, then appends Moneda and the
        /// cents as two digits over 100, all in parentheses. The integer part is split into four
        /// three-digit groups (thousands of millions, millions, thousands, units), and each group
        /// is spelled from the Centena, Decena and Unidad tables followed by its Seccion word.
        /// Example: 21.05 with "MXN" gives "(VEINTIUNO MXN 05/100)", and amounts below 1 give CERO.
        /// An exception yields an empty string and a message, without setting _codigoError.
        /// </summary>
        public string NumeroALetras(double Importe, string Moneda)
        {
            try
            {
                // Unidad is shifted by one, so Unidad[n + 1] holds the word for n. Unidad[1] is
                // the empty word for zero and index 30 holds 29.
                string[] Unidad = new string[31];
                Unidad[1] = "";
                Unidad[2] = "UN";
                Unidad[3] = "DOS";
                Unidad[4] = "TRES";
                Unidad[5] = "CUATRO";
                Unidad[6] = "CINCO";
                Unidad[7] = "SEIS";
                Unidad[8] = "SIETE";
                Unidad[9] = "OCHO";
                Unidad[10] = "NUEVE";
                Unidad[11] = "DIEZ";
                Unidad[12] = "ONCE";
                Unidad[13] = "DOCE";
                Unidad[14] = "TRECE";
                Unidad[15] = "CATORCE";
                Unidad[16] = "QUINCE";
                Unidad[17] = "DIECISEIS";
                Unidad[18] = "DIECISIETE";
                Unidad[19] = "DIECIOCHO";
                Unidad[20] = "DIECINUEVE";
                Unidad[21] = "VEINTE";
                Unidad[22] = "VEINTIUN";
                Unidad[23] = "VEINTIDOS";
                Unidad[24] = "VEINTITRES";
                Unidad[25] = "VEINTICUATRO";
                Unidad[26] = "VEINTICINCO";
                Unidad[27] = "VEINTISEIS";
                Unidad[28] = "VEINTISIETE";
                Unidad[29] = "VEINTIOCHO";
                Unidad[30] = "VEINTINUEVE";

                // Decena is read only for 30 to 99; values below 30 come whole from Unidad, so the
                // first two entries are never chosen.
                string[] Decena = new string[10];
                Decena[1] = " ";
                Decena[2] = " ";
                Decena[3] = "TREINTA";
                Decena[4] = "CUARENTA";
                Decena[5] = "CINCUENTA";
                Decena[6] = "SESENTA";
                Decena[7] = "SETENTA";
                Decena[8] = "OCHENTA";
                Decena[9] = "NOVENTA";
                string[] Centena = new string[10];

                // CIEN turns into CIENTO through the "TO" added below whenever tens or units
                // follow it.
                Centena[1] = "CIEN";
                Centena[2] = "DOSCIENTOS";
                Centena[3] = "TRESCIENTOS";
                Centena[4] = "CUATROCIENTOS";
                Centena[5] = "QUINIENTOS";
                Centena[6] = "SEISCIENTOS";
                Centena[7] = "SETECIENTOS";
                Centena[8] = "OCHOCIENTOS";
                Centena[9] = "NOVECIENTOS";

                // Each group adds its word here: group 1 (thousands of millions) and group 3
                // (thousands) add MIL, and group 4 adds nothing. Group 2 adds MILLON, and its
                // plural ending is appended later.
                string[] Seccion = new string[5];
                Seccion[1] = " MIL ";
                Seccion[2] = " MILLON";
                Seccion[3] = " MIL ";
                Seccion[4] = "";

                string Centavos = null;
                string Entero = null;
                double Decimales = 0;
                double Resto = 0;
                int NroSeccion = 0;
                int C = 0;
                int d = 0;
                int u = 0;
                int x = 0;

                double[] Seccion2 = new double[5];




                // Cents come from the two-decimal rounded text: 1234.567 gives "1234.57" and so
                // 57.
                Centavos = string.Format("{0:0.00}", Importe);
                Centavos = Centavos.Substring(Centavos.IndexOf(".") + 1, 2);
                Decimales = double.Parse(Centavos);

                Entero = "";
                Resto = Importe;
                if (Resto == 0)
                {
                    Entero = "Cero";
                }
                if ((Math.Truncate(Importe) != 0))
                {
                    NroSeccion = 4;
                    while (NroSeccion > 0)
                    {
                        // Groups are split off from the right. For 1234.56 the units group is
                        // 234.56, and the int casts below drop its fraction. Resto then becomes 1,
                        // the thousands group is 1, and the two upper groups stay 0.
                        Seccion2[NroSeccion] = Resto - (int)(Resto / 1000) * 1000;
                        Resto = (Resto - Seccion2[NroSeccion]) / 1000;
                        NroSeccion -= 1;
                    }
                    NroSeccion = 1;
                    while (NroSeccion <= 4)
                    {
                        if (Seccion2[NroSeccion] > 0)
                        {
                            // C is the hundreds digit, d the last two digits, x the tens digit and
                            // u the units digit. For example, 234 gives C 2, d 34, x 3 and u 4,
                            // which is spelled DOSCIENTOS TREINTA Y CUATRO.
                            C = (int)(Seccion2[NroSeccion] / 100);
                            d = ((int)Seccion2[NroSeccion] - C * 100);
                            u = d - (d / 10) * 10;
                            x = (d / 10);

                            if (C > 0)
                            {
                                Entero = Entero + Centena[C];
                                if (C == 1 & d > 0)
                                {
                                    Entero = Entero + "TO";
                                }
                                Entero = Entero + " ";
                            }
                            if (d < 30)
                            {
                                Entero = Entero + Unidad[d + 1];
                            }
                            else
                            {
                                Entero = Entero + Decena[x];
                                if (u > 0)
                                {
                                    Entero = Entero + " Y " + Unidad[u + 1];
                                }
                            }
                            // Only in the units group does a final 1 read UNO instead of UN, so 21
                            // gives VEINTIUNO and 1 gives UNO. 11 keeps ONCE because its tens
                            // digit is 1.
                            if (NroSeccion == 4 & u == 1 & !(x == 1))
                            {
                                Entero = Entero + "O";
                            }
                            Entero = Entero + Seccion[NroSeccion];
                            // A millions group of exactly 1 gives MILLON, and any other value
                            // gives MILLONES. When the millions group is 0 but the thousands of
                            // millions group is not, the branch below still writes MILLONES, so
                            // 1000000000 reads UN MIL MILLONES.
                            if (NroSeccion == 2)
                            {
                                if (Seccion2[NroSeccion] == 1)
                                {
                                    Entero = Entero + " ";
                                }
                                else
                                {
                                    Entero = Entero + "ES ";
                                }
                            }
                        }
                        else if (NroSeccion == 2 && Seccion2[1] > 0)
                            Entero = Entero + "MILLONES ";
                        NroSeccion += 1;
                    }
                }
                else
                {
                    Entero = "CERO";
                }
                // Decimales is written with two digits, so 5 cents shows as 05.
                return "(" + Entero + " " + Moneda + " " + string.Format("{0:00}", Decimales) + "/100)";
            }
            catch
            {
                _mensajeError = "El importe total tiene una cantidad demasiado largo";
                return "";
            }
        }

        /// <summary>
        /// Finishes the comprobante written so far into _xmlWrite and _memory and loads it as an
        /// XmlDocument. It then adds the nómina 1.2 complement when one was added and builds the
        /// cadena original and the seal, passing llaveBase64 and clave_llave to GenerarSello. On
        /// success _xml holds the sealed text. Errors leave their message in _mensajeError, and a
        /// failed seal empties _xml.
        /// </summary>
        public void GenerarXMLBase64(string llaveBase64, string clave_llave)
        {
            if (_mensajeError != "")
                return;
            // With a complement already written, the Pagos 1.0 closing flag is cleared before
            // CerrarNodosComprobante runs, and one more end element is written; otherwise
            // CerrarNodosComplemento does the closing.
            if (_agregadoComplemento)
            {
                _accesoCierreNodosPagos10 = false;
                CerrarNodosComprobante();
                _xmlWrite.WriteEndElement();
            }
            else
                CerrarNodosComplemento();

            if (_mensajeError != "")
                return;

            // Hotel rows are only kept as text in _infoAdicional, with the DataTable's
            // DocumentElement wrapper renamed to cfdi:InfoAdicional; they are not written to
            // _xmlWrite here.
            if (dtbHoteles != null && dtbHoteles.Rows.Count > 0)
            {
                using (StringWriter swriter = new StringWriter())
                {
                    dtbHoteles.WriteXml(swriter);
                    _infoAdicional = swriter.ToString();
                    _infoAdicional = _infoAdicional.Replace("<DocumentElement>", "<cfdi:InfoAdicional>");
                    _infoAdicional = _infoAdicional.Replace("</DocumentElement>", "</cfdi:InfoAdicional>");
                }
            }
            // Each NombreNomina row becomes an InfoNomina element with a Descripcion attribute
            // inside cfdi:Addenda/DalneBex, written after the complement.
            if (dtbNombreNomina != null)
            {
                if (dtbNombreNomina.Rows.Count > 0)
                {
                    _xmlWrite.WriteStartElement("cfdi:Addenda");
                    _xmlWrite.WriteStartElement("DalneBex");
                    for (int i = 0; i < dtbNombreNomina.Rows.Count; i++)
                    {
                        _xmlWrite.WriteStartElement("InfoNomina");
                        _xmlWrite.WriteAttributeString("Descripcion", dtbNombreNomina.Rows[i]["NombreNomina"].ToString());
                        _xmlWrite.WriteEndElement();
                    }
                    _xmlWrite.WriteEndElement();
                    _xmlWrite.WriteEndElement();
                }
            }

            // Closes the root element. The writer is flushed before _memory is rewound, so the
            // load reads the complete document.
            _xmlWrite.WriteEndElement();
            _xmlWrite.Flush();

            _memory.Seek(0, SeekOrigin.Begin);

            XmlDocument xmlFactura = new XmlDocument();
            try
            {
                // Written output that is not well-formed XML fails here with code 507.
                xmlFactura.Load(_memory);
            }
            catch (Exception ex)
            {

                _mensajeError = "Error al generar el XML:" + ex.Message;
                _codigoError = 507;
                return;
            }

            // Schema errors already gathered stop the method with only the first message, before
            // the nómina is inserted.
            if (_agregadoNomina12 || Esquema.Errores.Mensajes.Count > 0)
            {
                if (Esquema.Errores.Mensajes.Count > 0)
                {
                    _mensajeError = Esquema.Errores.Mensajes[0];
                    return;
                }
                else
                {
                    // GenerarXML returns the nómina elements as text, which is parsed into a
                    // fragment so they join the loaded document.
                    XmlDocumentFragment xfrag = xmlFactura.CreateDocumentFragment();
                    xfrag.InnerXml = GenerarXML();

                    // The nómina goes after any complement already inside the first
                    // cfdi:Complemento. Without one, a new cfdi:Complemento in the root's
                    // namespace is placed before the first cfdi:Addenda. When there is no addenda,
                    // InsertBefore gets a null reference and appends the node at the end.
                    if (_agregadoComplemento)
                        xmlFactura.GetElementsByTagName("cfdi:Complemento")[0].AppendChild(xfrag);
                    else
                    {
                        XmlNode nodo = xmlFactura.CreateNode(XmlNodeType.Element, "cfdi:Complemento", xmlFactura.DocumentElement.NamespaceURI);
                        nodo.AppendChild(xfrag);
                        XmlNode cfdiImpuestos = xmlFactura.GetElementsByTagName("cfdi:Impuestos")[0];
                        xmlFactura.DocumentElement.InsertBefore(nodo, xmlFactura.GetElementsByTagName("cfdi:Addenda")[0]);
                    }

                    // Errors that appear after the insertion are all joined, one per line, under
                    // code 50, and the method still continues.
                    if (Esquema.Errores.Mensajes.Count > 0)
                    {
                        _codigoError = 50;
                        foreach (string err in Esquema.Errores.Mensajes)
                            _mensajeError = _mensajeError + err + Environment.NewLine;
                    }
                }
            }
            _xml = xmlFactura.InnerXml;

            // Messages from the new XSDAdmin are appended to _mensajeError, and sealing is
            // skipped, so _xml keeps the unsealed text.
            XSDAdmin oXSDAdmin = new XSDAdmin();
            if (oXSDAdmin.Errores.Mensajes.Count > 0)
            {
                foreach (string err in oXSDAdmin.Errores.Mensajes)
                    _mensajeError = _mensajeError + err + "\n";
            }
            else
            {
                // The _Addenda text is placed just before the closing Comprobante tag, and empty
                // self-closed nómina containers are removed from the text.
                _xml = _xml.Replace("</cfdi:Comprobante>", _Addenda + "</cfdi:Comprobante>");
                _xml = _xml.Replace("<nomina12:OtrosPagos />", "");
                _xml = _xml.Replace("<nomina12:Incapacidades />", "");
                _xml = _xml.Replace("<nomina12:Deducciones />", "");
                _xml = _xml.Replace("<nomina12:Percepciones />", "");
                _xml = CorreccionXMLEsquemasComplementosComprobante(_xml);
                _memory.Seek(0, SeekOrigin.Begin);
                // The cadena original is built from xmlFactura, not from the edited _xml string.
                // An empty result ends the method without a seal.
                GenerarCO(xmlFactura.DocumentElement);
                if (_cadenaOriginal == "")
                    return;

                _xml = Regex.Replace(_xml, "", "");
                if (_mensajeError != "")
                    return;
                // The seal is written into the Sello attribute of _xml through remplazaValorXML
                // only when GenerarSello leaves no message; any message empties _xml.
                GenerarSello(llaveBase64, clave_llave);
                if (_mensajeError == "")
                    _xml = remplazaValorXML(_xml, "Sello", "", _sello);
                else
                    _xml = "";
            }
        }
    }
}
