/*
 * Rewrites a CFDI XML string so that namespace declarations and schema locations written on a
 * complement element are moved up to the cfdi:Comprobante opening tag. It works only on text,
 * using IndexOf, Substring and Replace, and never parses the XML. There are two passes, run in
 * order: one for the first child of cfdi:Complemento and one for the first child of
 * cfdi:ComplementoConcepto. Each pass reads the root opening tag and makes sure the cfdi namespace
 * and an xsi:schemaLocation match the _version40 flag. For a known prefix it then adds that
 * prefix's namespace and its namespace/xsd pair, writes the tag back, and strips the
 * schemaLocation and the prefix's xmlns from the complement block. The second pass reads the root
 * tag again, so it sees what the first pass added.
 */
using System;
using System.Xml.Xsl;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Xml.Serialization;

namespace CYVEVIK
{
    public partial class GeneraCFDI
    {
        #region Correccion de XML con dobles atributos
        /// <summary>
        /// Takes the whole serialized comprobante and returns the rewritten text. Each region acts
        /// only when its container tag is found, so a document with neither container comes back
        /// unchanged. All matching is exact and case-sensitive, so the cfdi prefix must be used
        /// literally. Both container opening tags must also be written without attributes, because
        /// their search strings include the closing bracket.
        /// </summary>
        private string CorreccionXMLEsquemasComplementosComprobante(string xml)
        {
            #region Complemento
            // Because the search text ends with ">", an opening tag that carries attributes or
            // whitespace before the bracket is not found and this whole region is skipped. Only
            // the first occurrence in the document is used.
            int indexInicioComplemento = xml.IndexOf("<cfdi:Complemento>");
            if (indexInicioComplemento > -1)
            {
                // Adding 19, the length of "</cfdi:Complemento>", moves the end past the closing
                // tag, so the slice covers the whole element with both tags. Example: an opening
                // tag at 500 and a closing tag at 900 give an end of 919 and a slice of 419
                // characters.
                int indexFinComplemento = xml.IndexOf("</cfdi:Complemento>", indexInicioComplemento) + 19;
                // This slice is kept unedited because it is the search key for the final Replace
                // that swaps in the cleaned block. All edits go to the complementoC copy.
                string complementoComprobante = xml.Substring(indexInicioComplemento, (indexFinComplemento - indexInicioComplemento));
                string complementoC = complementoComprobante;
                // "<cfdi:Complemento><" is 19 characters long, so the index lands on the first
                // letter of the first child's prefix. The code expects that child to follow the
                // container's opening tag directly, with no whitespace or comment between them.
                int indexStartCF = complementoC.IndexOf("<cfdi:Complemento><") + 19;
                // The prefix runs from that letter up to the next colon, which ends the prefix in
                // a name such as "pago20:Pagos".
                int indexEndCF = complementoC.IndexOf(":", indexStartCF);
                // For "<cfdi:Complemento><pago20:Pagos Version=..." this gives "pago20". That
                // value selects the switch case and names the xmlns attribute removed later. Only
                // the first child is examined, so a second complement in the same container gets
                // no handling here.
                string complemento = complementoC.Substring(indexStartCF, (indexEndCF - indexStartCF));
                // The root tag is located separately from the complement, so the two edits below
                // touch different parts of the document.
                int indexInicioComprobante = xml.IndexOf("<cfdi:Comprobante");
                // The search for ">" starts after the 17 characters of "<cfdi:Comprobante", and
                // the +1 keeps the bracket. xmlComprobante is therefore the root opening tag with
                // all of its attributes.
                int indexFinComprobante = xml.IndexOf(">", indexInicioComprobante + 17) + 1;
                // The original tag text is kept as the key for writing the edited copy back into
                // xml. xmlC receives every change.
                string xmlComprobante = xml.Substring(indexInicioComprobante, (indexFinComprobante - indexInicioComprobante));
                // Because xmlC holds only the opening tag, each Replace on "<cfdi:Comprobante" or
                // "xmlns:cfdi" below edits that one tag and nothing else in the document.
                string xmlC = xmlComprobante;
                //Validar
                if (_version40)
                {
                    // The check looks for the exact declaration, so it fails both when the cfdi
                    // namespace is absent and when it is declared with another URI.
                    int indexSchema = xmlC.IndexOf("xmlns:cfdi=\"http://www.sat.gob.mx/cfd/4\"");
                    if (indexSchema == -1)
                    {
                        // Inserting right after the element name puts the new attribute first in
                        // the tag. In every branch this leaves the text "xmlns:cfdi" in the tag,
                        // which the switch later uses as its insertion point.
                        xmlC = xmlC.Replace("<cfdi:Comprobante", "<cfdi:Comprobante xmlns:cfdi=\"http://www.sat.gob.mx/cfd/4\"");
                    }
                    // Any existing xsi:schemaLocation attribute counts, whatever its contents. A
                    // present attribute is kept and extended by the switch rather than replaced.
                    int indexSchema40 = xmlC.IndexOf("xsi:schemaLocation=\"");
                    if (indexSchema40 == -1)
                    {
                        // When none exists, a schemaLocation holding only the 4.0 namespace/xsd
                        // pair is created, so the extraction below always finds an attribute.
                        xmlC = xmlC.Replace("<cfdi:Comprobante", "<cfdi:Comprobante xsi:schemaLocation=\"http://www.sat.gob.mx/cfd/4 http://www.sat.gob.mx/sitio_internet/cfd/4/cfdv40.xsd\"");
                    }
                }
                else
                {
                    // Without _version40 the same two checks run against the cfd/3 namespace and
                    // the cfdv33 schema.
                    int indexSchema = xmlC.IndexOf("xmlns:cfdi=\"http://www.sat.gob.mx/cfd/3\"");
                    if (indexSchema == -1)
                    {
                        // The 3.3 namespace is added in front of the existing attributes, just as
                        // in the 4.0 branch.
                        xmlC = xmlC.Replace("<cfdi:Comprobante", "<cfdi:Comprobante xmlns:cfdi=\"http://www.sat.gob.mx/cfd/3\"");
                    }
                    int indexSchema33 = xmlC.IndexOf("xsi:schemaLocation=\"");
                    // As with 4.0, an existing schemaLocation of any content blocks this
                    // insertion.
                    if (indexSchema33 == -1)
                    {
                        // This inserts the 3.3 pair as a new attribute at the start of the tag.
                        xmlC = xmlC.Replace("<cfdi:Comprobante", "<cfdi:Comprobante xsi:schemaLocation=\"http://www.sat.gob.mx/cfd/3 http://www.sat.gob.mx/sitio_internet/cfd/3/cfdv33.xsd\"");
                    }
                }
                //FIN
                int indexSL = xmlC.IndexOf("xsi:schemaLocation=\"");
                // "xsi:schemaLocation=\"" is 20 characters long, so the search for the closing
                // quote starts at the first character of the value, and the +1 includes that
                // quote. Example: an attribute starting at 40 searches from 60; a closing quote at
                // 150 gives an end of 151, and the slice is the full 111-character attribute.
                int endSL = xmlC.IndexOf("\"", indexSL + 20) + 1;
                // The extracted text includes the attribute name and both quotes, so it can be
                // swapped whole at the end.
                string xsiSchemaLocation = xmlC.Substring(indexSL, endSL - indexSL);
                // xsiSchemaLocation keeps the original attribute text as the replacement key,
                // while schemaLocation builds up the additions.
                string schemaLocation = xsiSchemaLocation;
                // Each known prefix runs three independent steps, and each step acts only when its
                // text is missing. First it adds xmlns:prefix just before xmlns:cfdi, then it
                // prepends the xsd URL, then it prepends the namespace URI. Both values are
                // inserted directly after the opening quote, so the namespace ends up in front of
                // its xsd, the pair order that xsi:schemaLocation uses.
                switch (complemento)
                {
                    case "pago10":
                        // The declaration is only added when the exact prefix-plus-URI text is
                        // missing, so running this method twice on the same document does not
                        // duplicate it.
                        if (xmlC.IndexOf("xmlns:pago10=\"http://www.sat.gob.mx/Pagos\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:pago10=\"http://www.sat.gob.mx/Pagos\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/Pagos/Pagos10.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/Pagos/Pagos10.xsd ");
                        // This test runs after the xsd was prepended. It still finds nothing
                        // there, because the xsd URL continues with "sitio_internet" after the
                        // host and so does not contain the namespace URI.
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/Pagos") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/Pagos ");
                        break;
                    // pago20 uses the Pagos20 namespace and xsd with the same three steps,
                    // independent of the pago10 case.
                    case "pago20":
                        if (xmlC.IndexOf("xmlns:pago20=\"http://www.sat.gob.mx/Pagos20\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:pago20=\"http://www.sat.gob.mx/Pagos20\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/Pagos/Pagos20.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/Pagos/Pagos20.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/Pagos20") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/Pagos20 ");
                        break;
                    // cce11 and cce20 each declare their own ComercioExterior namespace and xsd.
                    // The prefix must match exactly, so each version reaches only its own case.
                    case "cce11":
                        if (xmlC.IndexOf("xmlns:cce11=\"http://www.sat.gob.mx/ComercioExterior11\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:cce11=\"http://www.sat.gob.mx/ComercioExterior11\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/ComercioExterior11/ComercioExterior11.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/ComercioExterior11/ComercioExterior11.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/ComercioExterior11") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/ComercioExterior11 ");
                        break;
                    case "cce20":
                        if (xmlC.IndexOf("xmlns:cce20=\"http://www.sat.gob.mx/ComercioExterior20\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:cce20=\"http://www.sat.gob.mx/ComercioExterior20\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/ComercioExterior20/ComercioExterior20.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/ComercioExterior20/ComercioExterior20.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/ComercioExterior20") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/ComercioExterior20 ");
                        break;
                    // detallista, valesdedespensa, donat, notariospublicos and aerolineas below
                    // all follow the same add-if-missing pattern with their own namespace and xsd.
                    case "detallista":
                        if (xmlC.IndexOf("xmlns:detallista=\"http://www.sat.gob.mx/detallista\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:detallista=\"http://www.sat.gob.mx/detallista\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/detallista/detallista.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/detallista/detallista.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/detallista") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/detallista ");
                        break;
                    case "valesdedespensa":
                        if (xmlC.IndexOf("xmlns:valesdedespensa=\"http://www.sat.gob.mx/valesdedespensa\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:valesdedespensa=\"http://www.sat.gob.mx/valesdedespensa\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/valesdedespensa/valesdedespensa.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/valesdedespensa/valesdedespensa.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/valesdedespensa") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/valesdedespensa ");
                        break;
                    case "donat":
                        if (xmlC.IndexOf("xmlns:donat=\"http://www.sat.gob.mx/donat\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:donat=\"http://www.sat.gob.mx/donat\" xmlns:cfdi");
                        // The donat xsd file is donat11.xsd even though the prefix and namespace
                        // have no version suffix. Each case's strings are written out by hand and
                        // cannot be derived from the prefix.
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/donat/donat11.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/donat/donat11.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/donat") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/donat ");
                        break;
                    case "notariospublicos":
                        if (xmlC.IndexOf("xmlns:notariospublicos=\"http://www.sat.gob.mx/notariospublicos\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:notariospublicos=\"http://www.sat.gob.mx/notariospublicos\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/notariospublicos/notariospublicos.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/notariospublicos/notariospublicos.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/notariospublicos") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/notariospublicos ");
                        break;
                    case "aerolineas":
                        if (xmlC.IndexOf("xmlns:aerolineas=\"http://www.sat.gob.mx/aerolineas\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:aerolineas=\"http://www.sat.gob.mx/aerolineas\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/aerolineas/aerolineas.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/aerolineas/aerolineas.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/aerolineas") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/aerolineas ");
                        break;
                    // The nomina12 xsd lives under the "nomina" folder while its namespace ends in
                    // "nomina12". This is another case where the paths differ from the prefix
                    // text.
                    case "nomina12":
                        if (xmlC.IndexOf("xmlns:nomina12=\"http://www.sat.gob.mx/nomina12\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:nomina12=\"http://www.sat.gob.mx/nomina12\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/nomina/nomina12.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/nomina/nomina12.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/nomina12") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/nomina12 ");
                        break;
                    // ecc11 and ecc12 share the EstadoDeCuentaCombustible xsd folder but use
                    // separate namespaces and files.
                    case "ecc11":
                        if (xmlC.IndexOf("xmlns:ecc11=\"http://www.sat.gob.mx/EstadoDeCuentaCombustible11\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:ecc11=\"http://www.sat.gob.mx/EstadoDeCuentaCombustible11\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/EstadoDeCuentaCombustible/ecc11.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/EstadoDeCuentaCombustible/ecc11.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/EstadoDeCuentaCombustible11") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/EstadoDeCuentaCombustible11 ");
                        break;
                    case "ecc12":
                        if (xmlC.IndexOf("xmlns:ecc12=\"http://www.sat.gob.mx/EstadoDeCuentaCombustible12\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:ecc12=\"http://www.sat.gob.mx/EstadoDeCuentaCombustible12\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/EstadoDeCuentaCombustible/ecc12.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/EstadoDeCuentaCombustible/ecc12.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/EstadoDeCuentaCombustible12") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/EstadoDeCuentaCombustible12 ");
                        break;
                    // implocal and ine follow the same pattern; the ine xsd file is ine11.xsd.
                    case "implocal":
                        if (xmlC.IndexOf("xmlns:implocal=\"http://www.sat.gob.mx/implocal\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:implocal=\"http://www.sat.gob.mx/implocal\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/implocal/implocal.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/implocal/implocal.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/implocal") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/implocal ");
                        break;
                    case "ine":
                        if (xmlC.IndexOf("xmlns:ine=\"http://www.sat.gob.mx/ine\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:ine=\"http://www.sat.gob.mx/ine\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/ine/ine11.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/ine/ine11.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/ine") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/ine ");
                        break;
                    // Both this case and the next declare the prefix consumodecombustibles11 with
                    // the ConsumoDeCombustibles11 namespace. Their xsd paths differ only in the
                    // casing of the folder name.
                    case "consumodecombustibles":
                        if (xmlC.IndexOf("xmlns:consumodecombustibles11=\"http://www.sat.gob.mx/ConsumoDeCombustibles11\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:consumodecombustibles11=\"http://www.sat.gob.mx/ConsumoDeCombustibles11\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/ConsumoDeCombustibles/consumodeCombustibles11.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/ConsumoDeCombustibles/consumodeCombustibles11.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/ConsumoDeCombustibles11") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/ConsumoDeCombustibles11 ");
                        break;
                    case "consumodecombustibles11":
                        if (xmlC.IndexOf("xmlns:consumodecombustibles11=\"http://www.sat.gob.mx/ConsumoDeCombustibles11\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:consumodecombustibles11=\"http://www.sat.gob.mx/ConsumoDeCombustibles11\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/consumodecombustibles/consumodeCombustibles11.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/consumodecombustibles/consumodeCombustibles11.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/ConsumoDeCombustibles11") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/ConsumoDeCombustibles11 ");
                        break;
                    // divisas, tpe, spei, vehiculousado, terceros and iedu follow. tpe maps to the
                    // TuristaPasajeroExtranjero namespace and terceros to terceros11.xsd.
                    case "divisas":
                        if (xmlC.IndexOf("xmlns:divisas=\"http://www.sat.gob.mx/divisas\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:divisas=\"http://www.sat.gob.mx/divisas\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/divisas/divisas.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/divisas/divisas.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/divisas") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/divisas ");
                        break;
                    case "tpe":
                        if (xmlC.IndexOf("xmlns:tpe=\"http://www.sat.gob.mx/TuristaPasajeroExtranjero\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:tpe=\"http://www.sat.gob.mx/TuristaPasajeroExtranjero\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/TuristaPasajeroExtranjero/TuristaPasajeroExtranjero.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/TuristaPasajeroExtranjero/TuristaPasajeroExtranjero.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/TuristaPasajeroExtranjero") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/TuristaPasajeroExtranjero ");
                        break;
                    case "spei":
                        if (xmlC.IndexOf("xmlns:spei=\"http://www.sat.gob.mx/spei\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:spei=\"http://www.sat.gob.mx/spei\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/spei/spei.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/spei/spei.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/spei") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/spei ");
                        break;
                    case "vehiculousado":
                        if (xmlC.IndexOf("xmlns:vehiculousado=\"http://www.sat.gob.mx/vehiculousado\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:vehiculousado=\"http://www.sat.gob.mx/vehiculousado\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/vehiculousado/vehiculousado.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/vehiculousado/vehiculousado.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/vehiculousado") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/vehiculousado ");
                        break;
                    case "terceros":
                        if (xmlC.IndexOf("xmlns:terceros=\"http://www.sat.gob.mx/terceros\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:terceros=\"http://www.sat.gob.mx/terceros\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/terceros/terceros11.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/terceros/terceros11.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/terceros") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/terceros ");
                        break;
                    case "iedu":
                        if (xmlC.IndexOf("xmlns:iedu=\"http://www.sat.gob.mx/iedu\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:iedu=\"http://www.sat.gob.mx/iedu\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/iedu/iedu.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/iedu/iedu.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/iedu") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/iedu ");
                        break;
                    // The prefix leyendasFisc maps to the namespace leyendasFiscales. The presence
                    // check compares the full prefix="uri" text, not just the prefix.
                    case "leyendasFisc":
                        if (xmlC.IndexOf("xmlns:leyendasFisc=\"http://www.sat.gob.mx/leyendasFiscales\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:leyendasFisc=\"http://www.sat.gob.mx/leyendasFiscales\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/leyendasFiscales/leyendasFisc.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/leyendasFiscales/leyendasFisc.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/leyendasFiscales") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/leyendasFiscales ");
                        break;
                    // The registrofiscal namespace has its xsd under the cfdiregistrofiscal folder
                    // and file name.
                    case "registrofiscal":
                        if (xmlC.IndexOf("xmlns:registrofiscal=\"http://www.sat.gob.mx/registrofiscal\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:registrofiscal=\"http://www.sat.gob.mx/registrofiscal\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/cfdiregistrofiscal/cfdiregistrofiscal.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/cfdiregistrofiscal/cfdiregistrofiscal.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/registrofiscal") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/registrofiscal ");
                        break;
                    // cartaporte, cartaporte20, cartaporte30 and cartaporte31 are separate cases
                    // with their own namespace and xsd under the CartaPorte folder. An exact
                    // string match sends each version only to its own case.
                    case "cartaporte":
                        if (xmlC.IndexOf("xmlns:cartaporte=\"http://www.sat.gob.mx/CartaPorte\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:cartaporte=\"http://www.sat.gob.mx/CartaPorte\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/CartaPorte/CartaPorte.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/CartaPorte/CartaPorte.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/CartaPorte") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/CartaPorte ");
                        break;
                    case "cartaporte20":
                        if (xmlC.IndexOf("xmlns:cartaporte20=\"http://www.sat.gob.mx/CartaPorte20\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:cartaporte20=\"http://www.sat.gob.mx/CartaPorte20\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/CartaPorte/CartaPorte20.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/CartaPorte/CartaPorte20.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/CartaPorte20") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/CartaPorte20 ");
                        break;
                    case "cartaporte30":
                        if (xmlC.IndexOf("xmlns:cartaporte30=\"http://www.sat.gob.mx/CartaPorte30\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:cartaporte30=\"http://www.sat.gob.mx/CartaPorte30\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/CartaPorte/CartaPorte30.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/CartaPorte/CartaPorte30.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/CartaPorte30") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/CartaPorte30 ");
                        break;
                    case "cartaporte31":
                        if (xmlC.IndexOf("xmlns:cartaporte31=\"http://www.sat.gob.mx/CartaPorte31\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:cartaporte31=\"http://www.sat.gob.mx/CartaPorte31\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/CartaPorte/CartaPorte31.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/CartaPorte/CartaPorte31.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/CartaPorte31") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/CartaPorte31 ");
                        break;
                    // The prefix servicioparcial maps to the servicioparcialconstruccion namespace
                    // and xsd.
                    case "servicioparcial":
                        if (xmlC.IndexOf("xmlns:servicioparcial=\"http://www.sat.gob.mx/servicioparcialconstruccion\"") == -1) xmlC = xmlC.Replace("xmlns:cfdi", "xmlns:servicioparcial=\"http://www.sat.gob.mx/servicioparcialconstruccion\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/servicioparcialconstruccion/servicioparcialconstruccion.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/servicioparcialconstruccion/servicioparcialconstruccion.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/servicioparcialconstruccion") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/servicioparcialconstruccion ");
                        break;
                    // Any other prefix, including a known one written with different casing, adds
                    // nothing, so the tag keeps only the changes made by the version block.
                    default:
                        break;
                }
                // This swaps the original attribute text for the extended one inside the tag copy.
                // When the switch added nothing, the text is replaced with itself.
                xmlC = xmlC.Replace(xsiSchemaLocation, schemaLocation);
                // The rebuilt opening tag is written back by replacing the original tag text. The
                // complement lies outside that tag, so complementoComprobante still appears word
                // for word in xml, which the Replace at the end of this region depends on.
                xml = xml.Replace(xmlComprobante, xmlC);
                // Once the root carries the locations, the complement's own xsi:schemaLocation is
                // removed. Only the first one in the block is located.
                int indexSLCF = complementoC.IndexOf("xsi:schemaLocation=\"");
                if (indexSLCF > -1)
                {
                    // This uses the same +20 and +1 arithmetic as the root attribute, so the slice
                    // runs from the attribute name through its closing quote.
                    int endSLCF = complementoC.IndexOf("\"", indexSLCF + 20) + 1;
                    string slCF = complementoC.Substring(indexSLCF, endSLCF - indexSLCF);
                    // Replace removes every identical copy of that attribute in the block. The
                    // space that stood before it is left in place.
                    complementoC = complementoC.Replace(slCF, "");
                }
                // The search text is built from the child's prefix, so only that prefix's
                // declaration is removed. Other xmlns attributes in the block stay.
                int indexCompTerm = complementoC.IndexOf("xmlns:" + complemento);
                if (indexCompTerm > -1)
                {
                    // The first search from the attribute start finds the opening quote, and the
                    // +1 moves past it. The second search then finds the closing quote.
                    int endCompTerm = complementoC.IndexOf("\"", indexCompTerm) + 1;
                    endCompTerm = complementoC.IndexOf("\"", endCompTerm) + 1;
                    string declaracionXmlns = complementoC.Substring(indexCompTerm, endCompTerm - indexCompTerm);
                    // Removing the declaration leaves the prefix bound only by the one now on the
                    // root tag.
                    complementoC = complementoC.Replace(declaracionXmlns, "");
                }
                // The stripped block replaces the original block text in the document, which
                // completes the first region.
                xml = xml.Replace(complementoComprobante, complementoC);
            }
            #endregion

            #region ComplementoConcepto
            // The index variable is reused for the second region, which works on xml as already
            // changed by the first. Only the first ComplementoConcepto in the document is
            // processed.
            indexInicioComplemento = xml.IndexOf("<cfdi:ComplementoConcepto>");
            if (indexInicioComplemento > -1)
            {
                // 27 is the length of "</cfdi:ComplementoConcepto>", so the slice includes the
                // closing tag. The container's opening tag must carry no attributes to be found at
                // all.
                int indexEndCF2 = xml.IndexOf("</cfdi:ComplementoConcepto>", indexInicioComplemento) + 27;
                // As in the first region, the unedited slice is the key for the final Replace.
                string complementoConceptoOriginal = xml.Substring(indexInicioComplemento, (indexEndCF2 - indexInicioComplemento));
                string complementoConcepto = complementoConceptoOriginal;
                // "<cfdi:ComplementoConcepto><" is also 27 characters long, so the index lands on
                // the child's prefix. The child must follow the container directly.
                int IndexStartConcepto = complementoConcepto.IndexOf("<cfdi:ComplementoConcepto><") + 27;
                int indexEndConcepto = complementoConcepto.IndexOf(":", IndexStartConcepto);
                // For "<cfdi:ComplementoConcepto><iedu:instEducativas ..." the prefix is "iedu".
                string nodoConcepto = complementoConcepto.Substring(IndexStartConcepto, (indexEndConcepto - IndexStartConcepto));

                // The root opening tag is read again from the updated xml. The presence checks
                // therefore see namespaces and locations added by the first region and do not add
                // them a second time.
                int indexstartcomp = xml.IndexOf("<cfdi:Comprobante");
                // This uses the same 17-character offset and ">" search as the first region, so
                // the slice is the full opening tag.
                int indexEndComp = xml.IndexOf(">", indexstartcomp + 17) + 1;
                string comprobante = xml.Substring(indexstartcomp, (indexEndComp - indexstartcomp));
                // xmlCC is the working copy and comprobante is the replacement key.
                string xmlCC = comprobante;
                //Validar
                if (_version40)
                {
                    // The same version checks as the first region run again. They normally find
                    // what the first region inserted and do nothing, but they still apply when no
                    // cfdi:Complemento was present.
                    int indexSchema = xmlCC.IndexOf("xmlns:cfdi=\"http://www.sat.gob.mx/cfd/4\"");
                    if (indexSchema == -1)
                    {
                        xmlCC = xmlCC.Replace("<cfdi:Comprobante", "<cfdi:Comprobante xmlns:cfdi=\"http://www.sat.gob.mx/cfd/4\"");
                    }
                    // Any existing schemaLocation, including one built by the first region, stops
                    // this insertion.
                    int indexSchema40 = xmlCC.IndexOf("xsi:schemaLocation=\"");
                    if (indexSchema40 == -1)
                    {
                        xmlCC = xmlCC.Replace("<cfdi:Comprobante", "<cfdi:Comprobante xsi:schemaLocation=\"http://www.sat.gob.mx/cfd/4 http://www.sat.gob.mx/sitio_internet/cfd/4/cfdv40.xsd\"");
                    }
                }
                else
                {
                    // This is the 3.3 branch of the repeated version check.
                    int indexSchema = xmlCC.IndexOf("xmlns:cfdi=\"http://www.sat.gob.mx/cfd/3\"");
                    if (indexSchema == -1)
                    {
                        xmlCC = xmlCC.Replace("<cfdi:Comprobante", "<cfdi:Comprobante xmlns:cfdi=\"http://www.sat.gob.mx/cfd/3\"");
                    }
                    // Under 3.3 as well, an existing schemaLocation blocks a second one.
                    int indexSchema33 = xmlCC.IndexOf("xsi:schemaLocation=\"");
                    if (indexSchema33 == -1)
                    {
                        xmlCC = xmlCC.Replace("<cfdi:Comprobante", "<cfdi:Comprobante xsi:schemaLocation=\"http://www.sat.gob.mx/cfd/3 http://www.sat.gob.mx/sitio_internet/cfd/3/cfdv33.xsd\"");
                    }
                }
                //FIN

                //Ciclo para todos los complementos atributos
                int indexSchemaLocation = xmlCC.IndexOf("xsi:schemaLocation=\"");
                // The attribute is extracted with the same 20-character offset, so the text now
                // includes any pairs the first region prepended.
                int endSchemaLocation = xmlCC.IndexOf("\"", indexSchemaLocation + 20) + 1;
                string xsiSchemaLocation = xmlCC.Substring(indexSchemaLocation, endSchemaLocation - indexSchemaLocation);
                string schemaLocation = xsiSchemaLocation;

                // Only four prefixes are handled at concept level: iedu, terceros, vehiculousado
                // and ventavehiculos. Each case uses the same three add-if-missing steps as the
                // first region.
                switch (nodoConcepto)
                {
                    case "iedu":
                        // If the first region already declared iedu on the root, this check finds
                        // it and nothing is duplicated.
                        if (xmlCC.IndexOf("xmlns:iedu=\"http://www.sat.gob.mx/iedu\"") == -1) xmlCC = xmlCC.Replace("xmlns:cfdi", "xmlns:iedu=\"http://www.sat.gob.mx/iedu\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/iedu/iedu.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/iedu/iedu.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/iedu") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/iedu ");
                        break;
                    case "terceros":
                        if (xmlCC.IndexOf("xmlns:terceros=\"http://www.sat.gob.mx/terceros\"") == -1) xmlCC = xmlCC.Replace("xmlns:cfdi", "xmlns:terceros=\"http://www.sat.gob.mx/terceros\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/terceros/terceros11.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/terceros/terceros11.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/terceros") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/terceros ");
                        break;
                    case "vehiculousado":
                        if (xmlCC.IndexOf("xmlns:vehiculousado=\"http://www.sat.gob.mx/vehiculousado\"") == -1) xmlCC = xmlCC.Replace("xmlns:cfdi", "xmlns:vehiculousado=\"http://www.sat.gob.mx/vehiculousado\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/vehiculousado/vehiculousado.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/vehiculousado/vehiculousado.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/vehiculousado") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/vehiculousado ");
                        break;
                    // ventavehiculos appears only in this concept-level switch, and its xsd is
                    // ventavehiculos11.xsd.
                    case "ventavehiculos":
                        if (xmlCC.IndexOf("xmlns:ventavehiculos=\"http://www.sat.gob.mx/ventavehiculos\"") == -1) xmlCC = xmlCC.Replace("xmlns:cfdi", "xmlns:ventavehiculos=\"http://www.sat.gob.mx/ventavehiculos\" xmlns:cfdi");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/sitio_internet/cfd/ventavehiculos/ventavehiculos11.xsd") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/sitio_internet/cfd/ventavehiculos/ventavehiculos11.xsd ");
                        if (schemaLocation.IndexOf("http://www.sat.gob.mx/ventavehiculos") == -1) schemaLocation = schemaLocation.Replace("xsi:schemaLocation=\"", "xsi:schemaLocation=\"http://www.sat.gob.mx/ventavehiculos ");
                        break;
                    // Any other prefix leaves the root tag as the version block left it.
                    default:
                        break;
                }
                // This replaces the original schemaLocation text with the extended one inside the
                // tag copy.
                xmlCC = xmlCC.Replace(xsiSchemaLocation, schemaLocation);
                // The rebuilt root tag goes back into the document. The concept block is outside
                // it, so complementoConceptoOriginal remains findable.
                xml = xml.Replace(comprobante, xmlCC);
                // As in the first region, the block's own schemaLocation is cut out, from the
                // attribute name through its closing quote.
                int indexSchemaLocationComp = complementoConcepto.IndexOf("xsi:schemaLocation=\"");
                if (indexSchemaLocationComp > -1)
                {
                    int endSchemaLocationComp = complementoConcepto.IndexOf("\"", indexSchemaLocationComp + 20) + 1;
                    string schemaLocationComp = complementoConcepto.Substring(indexSchemaLocationComp, endSchemaLocationComp - indexSchemaLocationComp);
                    complementoConcepto = complementoConcepto.Replace(schemaLocationComp, "");
                }
                // The declaration for the concept prefix is found by the same "xmlns:" plus prefix
                // text.
                int indexCompTermC = complementoConcepto.IndexOf("xmlns:" + nodoConcepto);
                if (indexCompTermC > -1)
                {
                    // The two quote searches bracket the URI, and the +1 steps keep the closing
                    // quote inside the slice.
                    int endCompTermC = complementoConcepto.IndexOf("\"", indexCompTermC) + 1;
                    endCompTermC = complementoConcepto.IndexOf("\"", endCompTermC) + 1;
                    string declaracionXmlns = complementoConcepto.Substring(indexCompTermC, endCompTermC - indexCompTermC);
                    // Removing the declaration leaves the root tag as the place where the prefix
                    // is declared.
                    complementoConcepto = complementoConcepto.Replace(declaracionXmlns, "");
                }
                // Replace swaps every identical copy of the original block text. Later
                // ComplementoConcepto blocks with different contents keep their own declarations.
                xml = xml.Replace(complementoConceptoOriginal, complementoConcepto);
            }
            #endregion

            // The parameter was reassigned at each write-back, so the returned string carries both
            // regions' edits, or the input text when neither container was found.
            return xml;
        }
        #endregion
    }
}
