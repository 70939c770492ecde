/*
 * Validates the OtroPago entries of a payroll node and checks a CLABE account number's control
 * digit. It reads the nomina node, namespace manager, CFDI root and version from fields of the
 * partial class. Checks do not throw or stop early: each failed rule passes an error code to
 * AgregarError, so one document can collect several errors. A small holder class keeps extra text
 * fields, all initialised to empty strings.
 */
using System;
using System.Linq;
using System.Xml;

namespace CYVEVIK
{
    public partial class GeneraCFDI
    {
        private class InformacionAdicional
        {
            public string NoProveedor;
            public string OrdenCompra;
            public string Telefono;
            public string SitioWeb;
            public string Pagare;

            public InformacionAdicional()
            {
                NoProveedor = "";
                OrdenCompra = "";
                Telefono = "";
                SitioWeb = "";
                Pagare = "";
            }
        }

        private void nom_OtrosPagos()
        {
            XmlNodeList nodosOtroPago = nodeNomina.SelectNodes("nomina12:OtrosPagos/nomina12:OtroPago", this.cfdiNS);

            foreach (XmlNode nodoOtroPago in nodosOtroPago)
            {
                // The loop goes on after a failed catalog check, so the same node can still add
                // more errors below.
                if (!catTipoOtroPago(nodoOtroPago.Attributes["TipoOtroPago"].Value))
                    AgregarError((int)SWSDKRV.GeneraCFDIOtherError.EV_Error_ElementNonExistant);

                // Type 004 needs a CompensacionSaldosAFavor child, and SaldoAFavor must be at
                // least RemanenteSalFav. For example, SaldoAFavor 100 with RemanenteSalFav 150
                // adds an error, while equal values pass.
                if (nodoOtroPago.Attributes["TipoOtroPago"].Value == "004")
                {
                    if (nodoOtroPago.SelectSingleNode("nomina12:CompensacionSaldosAFavor", this.cfdiNS) == null)
                        AgregarError((int)SWSDKRV.GeneraCFDIOtherError.EV_Error_OtrosPagosIncompletoComponent);
                    else
                    {
                        // Convert.ToDecimal parses with the current culture's number format.
                        decimal remanenteActual = Convert.ToDecimal(nodoOtroPago.SelectSingleNode("nomina12:CompensacionSaldosAFavor", this.cfdiNS).Attributes["RemanenteSalFav"].Value);
                        decimal totalSaldoFavor = Convert.ToDecimal(nodoOtroPago.SelectSingleNode("nomina12:CompensacionSaldosAFavor", this.cfdiNS).Attributes["SaldoAFavor"].Value);
                        if (totalSaldoFavor < remanenteActual)
                            AgregarError((int)SWSDKRV.GeneraCFDIOtherError.EV_Error_SaldoAFavorMenorThanRemanenteSaldoAFavor);
                    }
                }


                // Type 002 needs a SubsidioAlEmpleo child whose SubsidioCausado is not below the
                // entry's Importe. For example, Importe 500 with SubsidioCausado 400 adds an
                // error.
                if (nodoOtroPago.Attributes["TipoOtroPago"].Value == "002")
                {
                    if (nodoOtroPago.SelectSingleNode("nomina12:SubsidioAlEmpleo", this.cfdiNS) == null)
                        AgregarError((int)SWSDKRV.GeneraCFDIOtherError.EV_Error_SubsidioAlEmpleoIncompletoComponent);
                    else
                    {
                        if (Convert.ToDecimal(nodoOtroPago.SelectSingleNode("nomina12:SubsidioAlEmpleo", this.cfdiNS).Attributes["SubsidioCausado"].Value) < Convert.ToDecimal(nodoOtroPago.Attributes["Importe"].Value))
                            AgregarError((int)SWSDKRV.GeneraCFDIOtherError.EV_Error_SubsidioCausado_OtroPago);
                    }
                }

                // This check runs for every entry whatever its type, and an Importe of zero is
                // rejected as well.
                if (Convert.ToDecimal(nodoOtroPago.Attributes["Importe"].Value) <= 0)
                    AgregarError((int)SWSDKRV.GeneraCFDIOtherError.EV_Error_Rango_Importes);
            }

        }


        private void nom_CompensacionSaldosAFavorAño()
        {
            string añoCFDI;
            // Version 3.2 uses a lowercase attribute name. The first four characters of the date
            // are taken as the year.
            if (VersionCFDI == "3.2")
                añoCFDI = cfdi.Attributes["fecha"].Value.Substring(0, 4);
            else
                añoCFDI = cfdi.Attributes["Fecha"].Value.Substring(0, 4);

            // The XPath predicate picks each compensation whose Año is the same as or later than
            // the CFDI year. Any match adds a single error, so every Año must be strictly earlier.
            XmlNodeList nodosCompensacion = nodeNomina.SelectNodes("nomina12:OtrosPagos/nomina12:OtroPago/nomina12:CompensacionSaldosAFavor[@Año>=" + añoCFDI + "]", this.cfdiNS);
            if (nodosCompensacion.Count > 0)
                AgregarError((int)SWSDKRV.GeneraCFDIOtherError.EV_Error_AnioMenor_Compensacion);
        }

        private string ConsultaRFCInscrito(string rfc)
        {
            return "Inscrito";
        }

        // Verifica el dígito de control de la CLABE.
        private bool VerificarDigitoControlCLABE(string CLABE)
        {
            string strDigitoControl = "";
            // Definición de los caracteres ponderadores.
            short[] intPonderacion = new short[] { 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7, 1, 3, 7 };
            // Obtenemos el dígito de control actual, que es el último dígito de la CLABE.
            string strDigitoControlActual = CLABE.Substring(17, 1);

            // Obtenemos los 17 dígitos anteriores de la CLABE.
            string strCLABE17Digitos = CLABE.Substring(0, 17);
            // Realizamos el producto de cada uno de los dígitos del número por su correspondiente caractér ponderador y obtenemos el residuo de dividirlo entre 10 y guardamos cada operación en un arreglo de enteros.
            int[] intProductosResiduos = new int[17];
            // The weights repeat 3, 7, 1, and each product keeps only its last digit. The CLABE
            // needs at least 18 characters, and the first 17 must be digits, or Substring or
            // Convert.ToInt16 throws.
            for (int i = 0; i < 17; i++)
            {
                intProductosResiduos[i] = (intPonderacion[i] * Convert.ToInt16(strCLABE17Digitos[i].ToString())) % 10;
            }

            // If the residues sum to 53, then 53 % 10 = 3 and 10 − 3 = 7, so the digit is 7. If
            // they sum to 60, the result is 10, and the outer % 10 turns it into 0.
            strDigitoControl = ((10 - (intProductosResiduos.Sum() % 10)) % 10).ToString();

            if (strDigitoControl == strDigitoControlActual)
                return true;
            else
                return false;
        }
    }
}
