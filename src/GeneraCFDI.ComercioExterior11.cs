/*
 * Builds the INE and Comercio Exterior 1.1 complement parts of a CFDI document by writing elements
 * and attributes straight to the shared writer _xmlWrite. Each public method returns at once if
 * _mensajeError is already non-empty, so the first failure sticks: later calls do nothing and the
 * caller reads _codigoError and _mensajeError instead of catching an exception. Most methods check
 * _nodoAnterior, a string naming the last node written, against a list of allowed predecessors
 * before writing, and set it afterwards; this is how calls are forced into an order. Some elements
 * are left open so that later calls can nest children in them, and they are closed by the next
 * sibling call or by a Domicilio call. Catalog and code lists are checked before anything is
 * written, so a rejected call usually leaves the document untouched.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Web.Services.Protocols;
using System.Drawing.Imaging;
using System.Diagnostics.Eventing.Reader;
using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

using System.Web.Services;


using System.Text.RegularExpressions;



using System.Xml.Serialization;
using System.Xml.Schema;


using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using CYVEVIK.Properties;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;

using System.Security.Policy;

namespace CYVEVIK
{
    public partial class GeneraCFDI
    {
        /// <summary>
        /// Writes one ine:Entidad element and leaves it open so that agregarIneContabilidad can
        /// nest Contabilidad children inside it; a later Entidad call closes it.
        /// </summary>
        public void agregarEntidad(string claveEntidad, string ambito)
        {
            // Sticky error guard: once any call has failed, this and every later call is a no-op.
            if (_mensajeError != "") return;
            // Valid keys are stored between pipes so that the lookup below can wrap the input in
            // pipes and find only whole entries.
            var claveEntidadR = "|AGU|BCN|BCS|CAM|CHP|CHH|COA|COL|CR1|CR2|CR3|CR4|CR5|DIF|DUR|GUA|GRO|HID|JAL|MEX|MIC|MOR|NAC|NAY|NLE|OAX|PUE|QUE|ROO|SLP|SIN|SON|TAB|TAM|TLA|VER|YUC|ZAC|";
            // _ineTipoComite is set by earlier INE calls; under this committee type no Entidad may
            // appear at all, so this test comes before the key is checked.
            if(_ineTipoComite == "Ejecutivo Nacional")
            {
                _codigoError = 267;
                _mensajeError = "No debe existir ningun elemento Entidad si el tipo de comité es Ejecutivo Nacional";
                return;
            }

            // Example: "JAL" becomes "|JAL|" and is found, while "JA" becomes "|JA|" and is not;
            // an empty key becomes "||" and is rejected, so the key is effectively required.
            if (!claveEntidadR.Contains("|" + claveEntidad + "|"))
            {
                _codigoError = 267;
                _mensajeError = "Parámetros incorrectos Nodo  Entidad: El campo Clave Entidad solo acepta los valores: AGU,BCN,BCS,CAM,CHP,CHH,COA,COL,CR1,CR2,CR3,CR4,CR5,DIF,DUR,GUA,GRO,HID,JAL,MEX,MIC,MOR,NAC,NAY,NLE,OAX,PUE,QUE,ROO,SLP,SIN,SON,TAB,TAM,TLA,VER,YUC,ZAC";
                return;
            }
            // Ámbito is optional; it is allowed only when the process type is not "Ordinario", and
            // then it must be exactly "Local" or "Federal" (case-sensitive).
            if (ambito != "")
            {
                if (_ineTipoProceso != "Ordinario")
                {
                    if(ambito != "Local" && ambito != "Federal")
                    {
                        _codigoError = 267;
                        _mensajeError = "Parámetros incorrectos Nodo Entidad: El campo Ámbito debe ser '" + "Local' o 'Federal'.";
                        return;
                    }
                } else
                {
                    _codigoError = 267;
                    _mensajeError = "Parámetros incorrectos Nodo Entidad: El atributo Ámbito no se debe registrar para los procesos de tipo Ordinario.";
                    return;
                }
            }

            // "INE11" is the state left by the INE node itself; the other two states mean an
            // Entidad is still open from an earlier call.
            if (_nodoAnterior != "INE11" && _nodoAnterior != "IneEntidad" && _nodoAnterior != "IneContabilidad")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo Entidad sólo va debajo del nodo INE 11, otro nodo IneEntidad o IneContabilidad";
            }
            else
            {
                // Contabilidad elements close themselves, so in both states the open element here
                // is the previous Entidad; without this the new Entidad would nest inside the old
                // one.
                if (_nodoAnterior == "IneEntidad" || _nodoAnterior == "IneContabilidad")
                {
                    _xmlWrite.WriteEndElement();
                }
                // Left open on purpose; _nodoAnterior = "IneEntidad" lets Contabilidad or another
                // Entidad follow.
                _xmlWrite.WriteStartElement("ine:Entidad");
                _xmlWrite.WriteAttributeString("ClaveEntidad", claveEntidad);
                if (ambito.Trim() !="") _xmlWrite.WriteAttributeString("Ambito", ambito);

                _nodoAnterior = "IneEntidad";
            }
        }

        /// <summary>
        /// Appends one ine:Contabilidad child to the currently open Entidad; it may be repeated for
        /// several ids.
        /// </summary>
        public void agregarIneContabilidad(int idContabilidad)
        {
            if (_mensajeError != "") return;
            // Only zero is rejected; any other int, including a negative one, is written as given.
            if(idContabilidad == 0)
            {
                _codigoError = 268;
                _mensajeError = "Parámetros incorrectos Nodo  Contabilidad: El campo IdContabilidad no puede ser 0.";
            }
            else if (_nodoAnterior != "IneEntidad" && _nodoAnterior != "IneContabilidad")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo INE Contabilidad sólo va debajo del nodo INE Entidad u otro nodo Ine Contabilidad";

            }
            else
            {
                // Opened and closed at once, so the enclosing Entidad stays the open element for
                // further Contabilidad or Entidad calls.
                _xmlWrite.WriteStartElement("ine:Contabilidad");
                _xmlWrite.WriteAttributeString("IdContabilidad", idContabilidad.ToString());
                _xmlWrite.WriteEndElement();
                _nodoAnterior = "IneContabilidad";
            }

        }

        /// <summary>
        /// Validates the comprobante-level currency data and every Comercio Exterior header field,
        /// then opens cfdi:Complemento if needed and writes cce11:ComercioExterior, which is left
        /// open for the Emisor, Receptor, Propietario, Destinatario and Mercancia calls.
        /// </summary>
        public void agregarComercioExterior11(string MotivoTraslado, string tipoOperacion, string clavePedimento, string certificadoOrigen, string numCertificadoOrigen, string numExportadorConfiable,
            string incoterm, string subdivision, string observaciones, double tipoCambioUsd, double totalUsd)
        {
            // The currency catalog resource is split on _separadores into exact codes; this runs
            // even when an earlier error makes the method return on the next line.
            string[] sMonedas = Properties.Resources.c_Moneda.Split(_separadores, StringSplitOptions.RemoveEmptyEntries);

            if (_mensajeError != "") return;

            // Both "A" and "2" get past this first check, but the check further down accepts only
            // "2", so "A" still ends in error 272 with a different message.
            if (tipoOperacion != "A" && tipoOperacion != "2")
            {
                _codigoError = 272;
                _mensajeError = "Parámetros incorrectos Nodo ComercioExterior: El campo Tipo de Operación debe ser 'A' ó '2'.";

            }
            else if (!sMonedas.Contains(_moneda))
            {
                // _moneda is compared with the catalog entries by exact string equality, so case
                // or padding differences fail.
                _codigoError = 201;
                _mensajeError = "Parámetros incorrectos Nodo Comprobante: El campo Moneda es obligatorio cuando existe el complemento ComercioExterior y debe existir en el catálogo del SAT.";

            }
            else if (_tipoCambio == "" || _tipoCambio == null)
            {
                // Tipo de cambio is held as a string on the comprobante; both null and empty count
                // as missing.
                _codigoError = 201;
                _mensajeError = "Parámetros incorrectos Nodo Comprobante: El campo Tipo de Cambio es obligatorio cuando existe el complemento ComercioExterior.";
            }
            else
            {
                if (MotivoTraslado != "")
                {
                    // Same pipe-delimited whole-entry lookup as in agregarEntidad; for example
                    // "01" passes and "1" does not.
                    string motivosTrasladoValidos = "|01|02|03|04|05|99|";

                    if (!motivosTrasladoValidos.Contains("|" + MotivoTraslado + "|"))
                    {
                        _codigoError = 272;
                        _mensajeError = "Parámetros incorrectos Nodo ComercioExterior: El Motivo Traslado debe ser 01, 02, 03, 04, 05  ó 99.";
                        return;
                    }

                }

                // Only reachable with "A" or "2"; this rejects "A", so TipoOperacion is always
                // written as "2".
                if (tipoOperacion != "2")
                {
                    _codigoError = 272;
                    _mensajeError = "Parámetros incorrectos Nodo ComercioExterior: El Tipo de Operación debe ser 2.";
                    return;
                }

                if (clavePedimento != "")
                {
                    // When given, the pedimento key must be exactly "A1"; an empty value skips the
                    // check and the attribute is left out.
                    if (clavePedimento != "A1")
                    {
                        _codigoError = 272;
                        _mensajeError = "Parámetros incorrectos Nodo ComercioExterior: El campo Clave De Pedimento debe ser 'A1'.";
                        return;
                    }
                }

                if (certificadoOrigen != "")
                {
                    if (certificadoOrigen != "0" && certificadoOrigen != "1")
                    {
                        _codigoError = 272;
                        _mensajeError = "Parámetros incorrectos Nodo ComercioExterior: El campo Certificado Origen debe ser '0' ó '1'.";
                        return;
                    }
                }
                if (numCertificadoOrigen != "")
                {
                   
                
                    // Two alternatives: a hyphenated 8-4-4-4-12 hex form, or 6 to 40 characters
                    // from the bracketed class. The pattern has no anchors, so IsMatch succeeds if
                    // any substring fits; "AB" fails, while "XX-ABCDEF" passes on its "ABCDEF"
                    // part.
                    string patron = @"[a-f0-9A-F]{8}-[a-f0-9A-F]{4}-[a-f0-9A-F]{4}-[a-f0-9A-F]{4}-[a-f0-9A-F]{12}" + "|" + @"[A-Za-z0-9,#,+,%,(&) ]{6,40}";
                    Regex regExp = new Regex(patron);
                    if (!regExp.IsMatch(numCertificadoOrigen))
                    {
                        _codigoError = 272;
                        _mensajeError = "Parámetros incorrectos Nodo ComercioExterior: El campo Número de Certificado de Origen no es válido.";
                        return;
                    }
                }

                if (numExportadorConfiable != "")
                {
                    // Only the upper limit is tested; the lower limit of 1 is covered by the
                    // empty-string check above.
                    if (numExportadorConfiable.Length > 50)
                    {
                        _codigoError = 272;
                        _mensajeError = "Parámetros incorrectos Nodo ComercioExterior: El campo Número Exportador Confiable debe tener una longitud de entre 1 y 50 caracteres.";
                        return;
                    }

                }

                if (incoterm != "")
                {
                    // Incoterm codes are matched exactly and are case-sensitive, so "fob" is
                    // rejected.
                    string incotermsValidos = "|CFR|CIF|CPT|CIP|DAF|DAP|DAT|DES|DEQ|DDU|DDP|EXW|FCA|FAS|FOB|";

                    if (!incotermsValidos.Contains("|" + incoterm + "|"))
                    {
                        _codigoError = 272;
                        _mensajeError = "Los valores permitidos para el campo Incoterm son: CFR,CIF,CPT,CIP,DAF,DAP,DAT,DES,DEQ,DDU,DDP,EXW,FCA,FAS,FOB";
                        return;
                    }

                }

                if (subdivision != "")
                {
                    if (subdivision != "0" && subdivision != "1")
                    {
                        _codigoError = 272;
                        _mensajeError = "Parámetros incorrectos Nodo ComercioExterior: El campo Subdivisión debe ser '0' ó '1'.";
                        return;
                    }

                }

                if (observaciones != "")
                {
                    // The length is counted before trimming, so surrounding spaces count toward
                    // the 300 limit.
                    if (observaciones.Length > 300)
                    {
                        _codigoError = 272;
                        _mensajeError = "El campo Observaciones debe tener una longitud de entr 1 y 300 caracteres.";
                        return;
                    }

                }

                // All validation is done before this point, so nothing is written for a rejected
                // call. Which of the two closing helpers runs depends on _agregadoComplemento at
                // that moment.
                if (!_agregadoComplemento)
                    CerrarNodosComplemento();

                if (_agregadoComplemento)
                    CerrarNodosComprobante();


                // cfdi:Complemento is opened at most once per document; setting the flag makes any
                // later complement go into the same element.
                if (!_agregadoComplemento)
                {
                    _xmlWrite.WriteStartElement("cfdi:Complemento");
                    _agregadoComplemento = true;
                }

                _xmlWrite.WriteStartElement("cce11:ComercioExterior");

                // The cce11 namespace and schema location are written as attributes on this
                // element, so the prefix is declared where it is first used.
                _xmlWrite.WriteAttributeString("xmlns:cce11", "http://www.sat.gob.mx/ComercioExterior11");
                _xmlWrite.WriteAttributeString("xsi:schemaLocation", "http://www.sat.gob.mx/ComercioExterior11 http://www.sat.gob.mx/sitio_internet/cfd/ComercioExterior11/ComercioExterior11.xsd");
                _xmlWrite.WriteAttributeString("Version", "1.1");

                // The checks above test against "" while the writes test Trim(), so a
                // whitespace-only value that passed validation (for example in
                // NumeroExportadorConfiable) is left out instead of written.
                if (MotivoTraslado != "")  _xmlWrite.WriteAttributeString("MotivoTraslado",MotivoTraslado);
                _xmlWrite.WriteAttributeString("TipoOperacion",tipoOperacion);
                if (clavePedimento.Trim() != "")  _xmlWrite.WriteAttributeString("ClaveDePedimento",clavePedimento);
                if (certificadoOrigen.Trim() != "") _xmlWrite.WriteAttributeString("CertificadoOrigen",certificadoOrigen);
                if (numCertificadoOrigen.Trim() != "") _xmlWrite.WriteAttributeString("NumCertificadoOrigen",numCertificadoOrigen);
                if (numExportadorConfiable.Trim() != "") _xmlWrite.WriteAttributeString("NumeroExportadorConfiable",numExportadorConfiable);
                if (incoterm.Trim() != "") _xmlWrite.WriteAttributeString("Incoterm",incoterm);
                if (subdivision.Trim() != "") _xmlWrite.WriteAttributeString("Subdivision",subdivision);
                if (observaciones.Trim() != "") _xmlWrite.WriteAttributeString("Observaciones",observaciones);
                // A value of zero means "not given" and leaves the attribute out; the two amounts
                // are passed to FormatoNumero with 6 and 2 respectively.
                if (tipoCambioUsd != 0) _xmlWrite.WriteAttributeString("TipoCambioUSD",FormatoNumero(tipoCambioUsd, 6));
                if (totalUsd != 0) _xmlWrite.WriteAttributeString("TotalUSD",FormatoNumero(totalUsd, 2));

                // The ComercioExterior element stays open; this state is what the Emisor,
                // Propietario, Receptor, Destinatario and Mercancia calls accept as their first
                // predecessor.
                _nodoAnterior = "ComercioExt11";
            }
        }

        /// <summary>
        /// Writes a complete cce11:Emisor with its Domicilio and closes both, leaving _nodoAnterior
        /// at "ComercioExt11_Emisor".
        /// </summary>
        public void agregarComercioExterior11Emisor(string curp, string calle, string noExterior, string noInterior, string colonia, string localidad, string referencia, string municipio, string estado, string pais, string codigoPostal)
        {
            if (_mensajeError != "") return;

            if (curp != "") {
                if (!curpValida(curp) ) {
                    _codigoError = 272;
                    _mensajeError = "Parámetros incorrectos Nodo cce:Emisor: La CURP no es válida.";
                    return;
                }
            }
            // "ComercioExt11_Emisor" is not in this list, so a second full Emisor call in a row
            // fails with error 512.
            if (_nodoAnterior != "ComercioExt11" && _nodoAnterior != "ComercioExt11_Receptor" && _nodoAnterior != "ComercioExt11_Destinatario" && _nodoAnterior != "ComercioExt11_Propietario")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo ComercioExt11_Emisor sólo va debajo del nodo ComercioExt11, ComercioExt11_Receptor, ComercioExt11_Destinatario o ComercioExt11_Propietario.";

            }
            else
            {
                // Emisor is opened before the street is validated, so a bad calle sets error 273
                // with this element still open; the sticky error then stops all further writing.
                _xmlWrite.WriteStartElement("cce11:Emisor");
               
                if (curp.Trim() != "")  _xmlWrite.WriteAttributeString("Curp",curp);
               
                _nodoAnterior = "ComercioExt11_Emisor";

                //******************* Dentro de Emisor ******************

              

                if (_mensajeError != "") return;

                // Calle is required in the domicile; its length is counted untrimmed, so a single
                // space passes.
                if (calle.Length < 1 || calle.Length > 100)
                {
                    _codigoError = 273;
                    _mensajeError = "Parámetros incorrectos Nodo ComercioExterior:Emisor:Domicilio: El campo Calle debe tener una longitud de entre 1 y 100 caracteres.";

                }
                else
                {
                    _xmlWrite.WriteStartElement("cce11:Domicilio");

                    _xmlWrite.WriteAttributeString("Calle",calle);
                    
                    if (noExterior.Trim() != "") _xmlWrite.WriteAttributeString("NumeroExterior",noExterior);
                    if (noInterior.Trim() != "") _xmlWrite.WriteAttributeString("NumeroInterior",noInterior);
                    if (colonia.Trim() != "") _xmlWrite.WriteAttributeString("Colonia",colonia);
                    if (localidad.Trim() != "") _xmlWrite.WriteAttributeString("Localidad",localidad);
                    if (referencia.Trim() != "") _xmlWrite.WriteAttributeString("Referencia",referencia);
                    if (municipio.Trim() != "") _xmlWrite.WriteAttributeString("Municipio",municipio);
                    // Estado, Pais and CodigoPostal are always written, even when empty.
                    _xmlWrite.WriteAttributeString("Estado",estado);
                    _xmlWrite.WriteAttributeString("Pais",pais);
                    _xmlWrite.WriteAttributeString("CodigoPostal",codigoPostal);

                    // First end closes Domicilio, the second closes Emisor.
                    _xmlWrite.WriteEndElement();

                    _xmlWrite.WriteEndElement();

                    _nodoAnterior = "ComercioExt11_Emisor";
                }
            }

        }
        /// <summary>
        /// Opens cce11:Emisor without any domicile and without checking _nodoAnterior; the element
        /// stays open until agregarComercioExterior11Domicilio closes it.
        /// </summary>
        public void agregarComercioExterior11Emisor(string curp)
        {
            if (_mensajeError != "") return;

            if (curp != "") {
                if (!curpValida(curp) ) {
                    _codigoError = 272;
                    _mensajeError = "Parámetros incorrectos Nodo cce:Emisor: La CURP no es válida.";
                    return;
                }
            }
           
            // Unlike the full overload, this is written regardless of the previous node, so
            // correct ordering is up to the caller.
            _xmlWrite.WriteStartElement("cce11:Emisor");
            
            if (curp.Trim() != "")  _xmlWrite.WriteAttributeString("Curp",curp);
            
            _nodoAnterior = "ComercioExt11_Emisor";
        }

        /// <summary>
        /// Writes a cce11:Domicilio into the Emisor or Receptor opened by one of the
        /// single-argument overloads, then closes that parent too; calling it with no such parent
        /// open would close whatever element happens to be open instead.
        /// </summary>
        public void agregarComercioExterior11Domicilio(string calle, string noExterior, string noInterior, string colonia, string localidad, string referencia, string municipio, string estado, string pais, string codigoPostal)
        {
            if (_mensajeError != "") return;

            // On a bad street the method returns before writing, so the parent element stays open.
            if (calle.Length < 1 || calle.Length > 100)
            {
                _codigoError = 273;
                _mensajeError = "Parámetros incorrectos Nodo ComercioExterior:Domicilio: El campo Calle debe tener una longitud de entre 1 y 100 caracteres.";
                return;
            }

            _xmlWrite.WriteStartElement("cce11:Domicilio");

            _xmlWrite.WriteAttributeString("Calle",calle);
           
            if (noExterior.Trim() != "") _xmlWrite.WriteAttributeString("NumeroExterior",noExterior);
            if (noInterior.Trim() != "") _xmlWrite.WriteAttributeString("NumeroInterior",noInterior);
            if (colonia.Trim() != "") _xmlWrite.WriteAttributeString("Colonia",colonia);
            if (localidad.Trim() != "") _xmlWrite.WriteAttributeString("Localidad",localidad);
            if (referencia.Trim() != "") _xmlWrite.WriteAttributeString("Referencia",referencia);
            if (municipio.Trim() != "") _xmlWrite.WriteAttributeString("Municipio",municipio);
            _xmlWrite.WriteAttributeString("Estado",estado);
            _xmlWrite.WriteAttributeString("Pais",pais);
            _xmlWrite.WriteAttributeString("CodigoPostal",codigoPostal);
            _xmlWrite.WriteEndElement();
            _xmlWrite.WriteEndElement(); //cierra el Emisor o Receptor; _nodoAnterior queda el suyo
        }

        /// <summary>
        /// Writes a self-closing cce11:Propietario; it may be repeated and may appear anywhere
        /// among the header nodes.
        /// </summary>
        public void agregarComercioExterior11Propietario(string NumRegIdTrib, string ResidenciaFiscal)
        {
            if (_mensajeError != "") return;


            // Blank means empty after trimming; the 40-character limit below is measured on the
            // untrimmed value.
            if (NumRegIdTrib.Trim() == "")
            {
                _codigoError = 272;
                _mensajeError = "Parámetros incorrectos Nodo cce:Propietario: El NumRegIdTrib no puede ser vacío.";
                return;
            }

            if (NumRegIdTrib.Length > 40)
            {
                _codigoError = 272;
                _mensajeError = "Parámetros incorrectos Nodo cce:Propietario: El NumRegIdTrib es mayor a 40 caracteres.";
                return;
            }


            if (ResidenciaFiscal.Trim() == "")
            {
                _codigoError = 272;
                _mensajeError = "Parámetros incorrectos Nodo cce:Propietario: El ResidenciaFiscal no puede ser vacío.";
                return;
            }

            // This list includes the Propietario state itself, which is what allows several owners
            // in a row.
            if (_nodoAnterior != "ComercioExt11" && _nodoAnterior != "ComercioExt11_Emisor" && _nodoAnterior != "ComercioExt11_Receptor" && _nodoAnterior != "ComercioExt11_Destinatario" && _nodoAnterior != "ComercioExt11_Propietario")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo ComercioExt11_Propietario sólo va debajo del nodo ComercioExt11, ComercioExt11_Emisor, ComercioExt11_Receptor, ComercioExt11_Destinatario o ComercioExt11_Propietario.";

            }
            else
            {
                // Closed immediately, so the ComercioExterior element remains the open parent for
                // following calls.
                _xmlWrite.WriteStartElement("cce11:Propietario");

                _xmlWrite.WriteAttributeString("NumRegIdTrib",NumRegIdTrib);
                _xmlWrite.WriteAttributeString("ResidenciaFiscal",ResidenciaFiscal);

                _xmlWrite.WriteEndElement();

                _nodoAnterior = "ComercioExt11_Propietario";
            }
        }

        /// <summary>
        /// Writes a complete cce11:Receptor with its Domicilio and closes both, leaving
        /// _nodoAnterior at "ComercioExt11_Receptor".
        /// </summary>
        public void agregarComercioExterior11Receptor(string numRegIdTrib, string calle, string noExterior, string noInterior, string colonia, string localidad, string referencia, string municipio, string estado, string pais, string codigoPostal)
        {
            if (_mensajeError != "") return;

            // The inner if has no braces and is the body of the outer one, so the 6–40 length rule
            // applies only when a value is given.
            if(numRegIdTrib != "")
            if(numRegIdTrib.Length < 6 || numRegIdTrib.Length > 40)
            {
                _codigoError = 272;
                _mensajeError = "Parámetros incorrectos Nodo cce:Receptor: El campo NumRegIdTrib debe tener una longitud de entre 6 y 40 caracteres.";
                return;
            }
            // "ComercioExt11_Receptor" is absent from this list, so only one Receptor can be
            // written in a row.
            if (_nodoAnterior != "ComercioExt11" && _nodoAnterior != "ComercioExt11_Emisor" && _nodoAnterior != "ComercioExt11_Destinatario" && _nodoAnterior != "ComercioExt11_Propietario")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo ComercioExt11_Receptor sólo va debajo del nodo ComercioExt11, ComercioExt11_Emisor, ComercioExt11_Destinatario o ComercioExt11_Propietario.";

            }  else
            {
                // Opened before the street is checked, so a bad calle returns with Receptor still
                // open and error 273 set.
                _xmlWrite.WriteStartElement("cce11:Receptor");
                if (numRegIdTrib != "") _xmlWrite.WriteAttributeString("NumRegIdTrib",numRegIdTrib);
                _nodoAnterior = "ComercioExt11_Receptor";

                //******************* Dentro de Receptor ******************

                if (_mensajeError != "") return;

                if (calle.Length < 1 || calle.Length > 100)
                {
                    _codigoError = 273;
                    _mensajeError = "Parámetros incorrectos Nodo ComercioExterior:Receptor:Domicilio: El campo Calle debe tener una longitud de entre 1 y 100 caracteres.";
                    return;
                }

                _xmlWrite.WriteStartElement("cce11:Domicilio");

                _xmlWrite.WriteAttributeString("Calle",calle);
                
                if (noExterior.Trim() != "") _xmlWrite.WriteAttributeString("NumeroExterior",noExterior);
                if (noInterior.Trim() != "") _xmlWrite.WriteAttributeString("NumeroInterior",noInterior);
                if (colonia.Trim() != "") _xmlWrite.WriteAttributeString("Colonia",colonia);
                if (localidad.Trim() != "") _xmlWrite.WriteAttributeString("Localidad",localidad);
                if (referencia.Trim() != "") _xmlWrite.WriteAttributeString("Referencia",referencia);
                if (municipio.Trim() != "") _xmlWrite.WriteAttributeString("Municipio",municipio);
                _xmlWrite.WriteAttributeString("Estado",estado);
                _xmlWrite.WriteAttributeString("Pais",pais);
                _xmlWrite.WriteAttributeString("CodigoPostal",codigoPostal);

                _xmlWrite.WriteEndElement();

                // Closes Receptor after Domicilio, returning the writer to the ComercioExterior
                // level.
                _xmlWrite.WriteEndElement();

                _nodoAnterior = "ComercioExt11_Receptor";
            }
        }
        /// <summary>
        /// Opens cce11:Receptor with no validation and no sequence check and leaves it open for
        /// agregarComercioExterior11Domicilio to close.
        /// </summary>
        public void agregarComercioExterior11Receptor(string numRegIdTrib)
        {
            if (_mensajeError != "") return;


            _xmlWrite.WriteStartElement("cce11:Receptor");
            if (numRegIdTrib != "") _xmlWrite.WriteAttributeString("NumRegIdTrib",numRegIdTrib);
            
            _nodoAnterior = "ComercioExt11_Receptor";

        }

        /// <summary>
        /// Writes a complete cce11:Destinatario with its Domicilio; several Destinatario calls in a
        /// row are allowed.
        /// </summary>
        public void agregarComercioExterior11Destinatario(string numRegIdTrib, string nombre, string calle, string noExterior, string noInterior, string colonia, string localidad, string referencia, string municipio, string estado, string pais, string codigoPostal)
        {
            if (_mensajeError != "") return;

            // Braceless nested if: the 6–40 length check runs only when the id is non-empty.
            if (numRegIdTrib != "")
            if(numRegIdTrib.Length < 6 || numRegIdTrib.Length > 40){
                _codigoError = 272;
                _mensajeError = "Parámetros incorrectos Nodo cce:Destinatario: El campo NumRegIdTrib debe tener una longitud de entre 6 y 40 caracteres.";
                return;
            }

            // Only the upper limit is checked; an empty name skips the check and the attribute is
            // left out.
            if (nombre != "")
            {
                if (nombre.Length > 300)
                {
                    _codigoError = 272;
                    _mensajeError = "Parámetros incorrectos Nodo cce:Destinatario: El campo Nombre debe tener una longitud de entre 1 y 300 caracteres.";
                    return;
                }
            }
            // The Destinatario state is in this list, which is what permits several recipients in
            // a row.
            if (_nodoAnterior != "ComercioExt11" && _nodoAnterior != "ComercioExt11_Emisor" && _nodoAnterior != "ComercioExt11_Receptor" && _nodoAnterior != "ComercioExt11_Propietario" && _nodoAnterior != "ComercioExt11_Destinatario")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo ComercioExt11_Destinatario sólo va debajo del nodo ComercioExt11, ComercioExt11_Emisor, ComercioExt11_Receptor, ComercioExt11_Propietario u otro ComercioExt11_Destinatario.";

            }
            else
            {
                // The tax id and name are written only when non-blank after trimming.
                _xmlWrite.WriteStartElement("cce11:Destinatario");

                if (numRegIdTrib.Trim() != "") _xmlWrite.WriteAttributeString("NumRegIdTrib",numRegIdTrib);
                if (nombre.Trim() != "") _xmlWrite.WriteAttributeString("Nombre",nombre);

                //******************* Dentro de Destinatario ******************

              

                if (calle.Length < 1 || calle.Length > 100)
                {
                    // Destinatario is already open here; on a bad street the error is set, the
                    // element stays open and _nodoAnterior keeps its earlier value.
                    _codigoError = 273;
                    _mensajeError = "Parámetros incorrectos Nodo ComercioExterior:Destinatario:Domicilio: El campo Calle debe tener una longitud de entre 1 y 100 caracteres.";
                }
                else
                {
                    // The domicile follows the same attribute rules as the Emisor and Receptor
                    // ones: the optional parts are written only when non-blank, and Estado, Pais
                    // and CodigoPostal are always written.
                    _xmlWrite.WriteStartElement("cce11:Domicilio");

                    _xmlWrite.WriteAttributeString("Calle",calle);
                    
                    if (noExterior.Trim() != "") {
                        _xmlWrite.WriteAttributeString("NumeroExterior",noExterior);
                    }
                    if (noInterior.Trim() != "") {
                        _xmlWrite.WriteAttributeString("NumeroInterior",noInterior);
                    }
                    if (colonia.Trim() != "") {
                        _xmlWrite.WriteAttributeString("Colonia",colonia);
                    }
                    if (localidad.Trim() != "") {
                        _xmlWrite.WriteAttributeString("Localidad",localidad);
                    }
                    if (referencia.Trim() != "") {
                        _xmlWrite.WriteAttributeString("Referencia",referencia);
                    }
                    if (municipio.Trim() != "")  _xmlWrite.WriteAttributeString("Municipio",municipio);
                    _xmlWrite.WriteAttributeString("Estado",estado);
                    _xmlWrite.WriteAttributeString("Pais",pais);
                    _xmlWrite.WriteAttributeString("CodigoPostal",codigoPostal);

                    _xmlWrite.WriteEndElement();

                    // Closes Destinatario after Domicilio, so the next call starts again at the
                    // ComercioExterior level.
                    _xmlWrite.WriteEndElement();

                    _nodoAnterior = "ComercioExt11_Destinatario";
                }
            }
        }

        /// <summary>
        /// Writes one cce11:Mercancia. It opens the cce11:Mercancias wrapper on the first call,
        /// closes the previous Mercancia on later calls, and leaves the new one open for
        /// DescripcionesEspecificas children.
        /// </summary>
        public void agregarComercioExterior11Mercancia(string noIdentificacion, string fraccionArancelaria, double cantidadAduana, string unidadAduana, double valorUnitarioAduana, double valorDolares)
        {
            if (_mensajeError != "") return;
            // Tariff fractions are matched exactly against the split resource catalog, the same
            // way as currencies.
            string[] sFrac = CYVEVIK.Properties.Resources.c_FraccionArancelaria.Split(_separadores, StringSplitOptions.RemoveEmptyEntries);

            // NoIdentificacion is required; its length is counted untrimmed, and the error message
            // quotes the value that was given.
            if (noIdentificacion.Length  < 1 || noIdentificacion.Length > 100)
            {
                _codigoError = 274;
                _mensajeError = "Parámetros incorrectos Nodo ComercioExterior:Mercancia: El campo Número de identificación " + noIdentificacion + " debe tener una longitud de entre 1 y 100 caracteres.";
            }
            else if (valorDolares == 0)
            {
                // ValorDolares is required and cannot be zero; unlike the other branches this one
                // returns explicitly, though the effect is the same.
                _codigoError = 274;
                _mensajeError = "Parámetros incorrectos Nodo ComercioExterior:Mercancia: El campo Valor Dolares no puede ser 0.";
                return;
            }
            else if (fraccionArancelaria.Trim() != "" && !sFrac.Contains(fraccionArancelaria))
            {
                // A blank fraction skips the lookup and the attribute is left out, but a non-blank
                // one is looked up untrimmed, so padding causes a miss.
                _codigoError = 274;
                _mensajeError = "Parámetros incorrectos Nodo ComercioExterior:Mercancia: El campo Fracción Arancelaria debe existir en el catálogo del SAT.";
            }
            
            else if (_nodoAnterior != "ComercioExt11" && _nodoAnterior != "ComercioExt11_Emisor" && _nodoAnterior != "ComercioExt11_Receptor" 
                && _nodoAnterior != "ComercioExt11_Destinatario" && _nodoAnterior != "ComercioExt11_Propietario" && _nodoAnterior != "ComercioExt11_Mercancia" && _nodoAnterior != "ComercioExt11_DescripcionesEspecificas")
            {
                // The Emisor state is accepted here even though the message does not list it.
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo ComercioExt11_Mercancia sólo va debajo del nodo ComercioExt11, ComercioExt11_Receptor, ComercioExt11_Destinatario, ComercioExt11_Propietario, ComercioExt11_Mercancia o ComercioExt11_DescripcionesEspecificas.";

            }
            else
            {
                // Any header state means no Mercancia has been written yet, so the Mercancias
                // wrapper is opened here. Example: after a Destinatario, the first call opens
                // Mercancias and then Mercancia.
                if (_nodoAnterior == "ComercioExt11" || _nodoAnterior == "ComercioExt11_Emisor" || _nodoAnterior == "ComercioExt11_Receptor" || _nodoAnterior == "ComercioExt11_Destinatario" || _nodoAnterior == "ComercioExt11_Propietario")
                    _xmlWrite.WriteStartElement("cce11:Mercancias");

                // DescripcionesEspecificas close themselves, so the open element in either state
                // is the previous Mercancia. Example: on the second call this closes the first
                // Mercancia, and the new one is written as a sibling inside the same Mercancias.
                // This method never closes Mercancias itself.
                if (_nodoAnterior == "ComercioExt11_Mercancia" || _nodoAnterior == "ComercioExt11_DescripcionesEspecificas")
                    _xmlWrite.WriteEndElement();

                // Left open on purpose so that DescripcionesEspecificas can nest in it.
                _xmlWrite.WriteStartElement("cce11:Mercancia");
                _xmlWrite.WriteAttributeString("NoIdentificacion",noIdentificacion);

                if (fraccionArancelaria.Trim() != "") _xmlWrite.WriteAttributeString("FraccionArancelaria",fraccionArancelaria);
                // Zero leaves CantidadAduana and ValorUnitarioAduana out; ValorDolares is always
                // written, since zero was rejected above. The three amounts are passed to
                // FormatoNumero with 3, 2 and 2.
                if (cantidadAduana != 0) _xmlWrite.WriteAttributeString("CantidadAduana",FormatoNumero(cantidadAduana, 3));
                if (unidadAduana.Trim() != "") _xmlWrite.WriteAttributeString("UnidadAduana",unidadAduana);
                if (valorUnitarioAduana != 0) _xmlWrite.WriteAttributeString("ValorUnitarioAduana",FormatoNumero(valorUnitarioAduana, 2));
                _xmlWrite.WriteAttributeString("ValorDolares",FormatoNumero(valorDolares, 2));

                _nodoAnterior = "ComercioExt11_Mercancia";
            }
        }
        /// <summary>
        /// Appends a self-closing cce11:DescripcionesEspecificas inside the open Mercancia; it may
        /// be repeated.
        /// </summary>
        public void agregarComercioExterior11MercanciaDescripcionesEspeciales(string marca, string modelo, string subModelo, string numeroSerie)
        {
            if (_mensajeError != "") return;

            // Marca is required, 1 to 35 characters counted untrimmed; this check runs before the
            // sequence check, so a bad marca reports error 274 even when the order is also wrong.
            if (marca.Length < 1 || marca.Length > 35)
            {
                _codigoError = 274;
                _mensajeError = "Parámetros incorrectos Nodo cce:DescripcionesEspecificas: El campo Marca debe tener una longitud de entre 1 y 35 caracteres.";
            }
            else if (_nodoAnterior != "ComercioExt11_Mercancia" && _nodoAnterior != "ComercioExt11_DescripcionesEspecificas")
            {
                _codigoError = 512;
                _mensajeError = "Error de secuencia: El nodo ComercioExt11_DescripcionesEspecificas sólo va debajo del nodo ComercioExt11_Mercancia o ComercioExt11_DescripcionesEspecificas";
                return;

            }
            else
            {
                // Closed immediately so that the enclosing Mercancia stays open for more
                // descriptions or for the next Mercancia call to close.
                _xmlWrite.WriteStartElement("cce11:DescripcionesEspecificas");
                _xmlWrite.WriteAttributeString("Marca", marca);
                if (modelo.Trim() != "") _xmlWrite.WriteAttributeString("Modelo", modelo);
                if (subModelo.Trim() != "") _xmlWrite.WriteAttributeString("SubModelo", subModelo);
                if (numeroSerie.Trim() != "") _xmlWrite.WriteAttributeString("NumeroSerie", numeroSerie);
                _xmlWrite.WriteEndElement();

                // This state tells agregarComercioExterior11Mercancia that the open element is a
                // Mercancia that must be ended first.
                _nodoAnterior = "ComercioExt11_DescripcionesEspecificas";
            }
        }

    }
}
