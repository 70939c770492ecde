/*
 * Builds an in-memory model of XSD schemas and uses it to check XML documents and single attribute
 * values, collecting Spanish error messages in a list. XSDAdmin.AgregarEsquema loads a schema from
 * a file path, an embedded resource or a download, parses it recursively into TipoEsquema,
 * TipoNodo and TipoAtributo objects, and for main schemas flattens the root tree into ListaNodos
 * and ListaAtributos. ValidarXml then walks a document, matching each node to that model by prefix
 * and name, and checks occurrence counts and attribute values; schemas named in xsi:schemaLocation
 * are loaded during the walk. AdminErrores turns numeric error codes into text read from an
 * embedded MensajesError.xml. GenerarAutoClaseEsquema separately writes C# classes for schema
 * files through XmlSchemaImporter and CodeDom.
 */
using System;
using System.Collections.Generic;
using System.Collections; 
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Text.RegularExpressions;
using System.Net;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using System.CodeDom;
using System.CodeDom.Compiler;
using Microsoft.CSharp;

namespace XSDTraductor
{
    /// <summary>
    /// Holds no state of its own; it only groups the nested classes below.
    /// </summary>
    public class clsObjetos
    {
        /// <summary>
        /// Loads XML files and builds positional XPath strings for elements and attributes.
        /// </summary>
        public class clsLectorXML
        {
            public clsLectorXML()
            {
            }

            /// <summary>
            /// Any load failure is printed to the console and the new, still empty document is
            /// returned anyway, so callers must check DocumentElement for null instead of catching
            /// an exception.
            /// </summary>
            public XmlDocument LeerXml(string archivoXml)
            {
                XmlDocument doc = new XmlDocument();
                try
                {
                    doc.Load(archivoXml);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
                return doc;
            }
            private static string FindXPath(XmlNode node)
            {
                StringBuilder builder = new StringBuilder();
                while (node != null)
                {
                    switch (node.NodeType)
                    {
                        case XmlNodeType.Attribute:
                            builder.Insert(0, "/@" + node.Name);
                            // Attributes are not children in the DOM, so the climb continues from
                            // the owner element rather than ParentNode.
                            node = ((XmlAttribute)node).OwnerElement;
                            break;
                        case XmlNodeType.Element:
                            string index = FindElementIndex((XmlElement)node);
                            builder.Insert(0, "/" + node.Name + index);
                            node = node.ParentNode;
                            break;
                        // Reaching the document node means the full path is already in the
                        // builder.
                        case XmlNodeType.Document:
                            return builder.ToString();
                        default:
                            throw new ArgumentException("Only elements and attributes are supported");
                    }
                }
                throw new ArgumentException("Node was not in a document");
            }
            /// <summary>
            /// Gives the 1-based position among sibling elements with the same name, ignoring other
            /// names and non-element nodes. Example: children b, c, b give the second b the index
            /// "[2]", because c is not counted. The root element gets no index, since a document
            /// has only one.
            /// </summary>
            private static string FindElementIndex(XmlElement element)
            {
                XmlNode parentNode = element.ParentNode;
                if (parentNode is XmlDocument)
                {
                    return "";
                }
                XmlElement parent = (XmlElement)parentNode;
                int index = 1;
                foreach (XmlNode candidate in parent.ChildNodes)
                {
                    if (candidate is XmlElement && candidate.Name == element.Name)
                    {
                        if (candidate == element)
                        {
                            return "[" + index.ToString() + "]";
                        }
                        index++;
                    }
                }
                // Reached only if the element is not among its own parent's children.
                throw new ArgumentException("Couldn't find element within parent");
            }
        }
        /// <summary>
        /// Central registry: AgregarEsquema fills the lists below, and the validation and lookup
        /// methods read them.
        /// </summary>
        public class XSDAdmin
        {
            /// <summary>
            /// Every node from the root trees of main schemas, in depth-first order, filled by
            /// cargarNodosYAtributos and searched by both BuscarNodo overloads.
            /// </summary>
            public List<TipoNodo> ListaNodos;
            /// <summary>
            /// Attributes of the nodes in ListaNodos, searched by exact Xpath in BuscarAtributo.
            /// </summary>
            public List<TipoAtributo> ListaAtributos;
            /// <summary>
            /// Every schema read so far, imported ones included. BuscarEsquema resolves prefixes
            /// here, and each schema gets this same list object as its EsquemasImportados.
            /// </summary>
            public List<TipoEsquema> EsquemasCompartidos;
            public List<TipoNamespace> ListaNameSpaces;
            /// <summary>
            /// Collects the messages produced by validation; calls keep appending, and nothing here
            /// clears it.
            /// </summary>
            public AdminErrores Errores;

            /// <summary>
            /// One manager shared by all schemas and by validation. It is created from the name
            /// table of the first schema document read, or of the validated document if no schema
            /// came first. A prefix is registered only on its first appearance, so a later schema
            /// cannot remap it.
            /// </summary>
            private XmlNamespaceManager nsMan;
            

            public XSDAdmin()
            {
                EsquemasCompartidos = new List<TipoEsquema>();
                ListaNodos = new List<TipoNodo>();
                ListaAtributos = new List<TipoAtributo>();
                ListaNameSpaces = new List<TipoNamespace>();
                Errores = new AdminErrores();
            }

            /// <summary>
            /// The URI is first tried as an existing file path. Otherwise it is split on
            /// whitespace, and only when it has one or two parts is the part with an extension used
            /// as the location. That location is then tried as a bare file name in the working
            /// directory, then as an embedded resource, then downloaded. Three or more parts load
            /// nothing, leaving the document empty.
            /// </summary>
            public void AgregarEsquema(string URI, bool esquemaPrincipal = true, string prefijoDef = null)
            {
                XmlDocument xsdDoc = new XmlDocument();
                TipoEsquema Esquema = new TipoEsquema();
                 
                // A prefix passed in (from an xsi:schemaLocation pair) takes priority; otherwise
                // LeerXmlDocumentElement derives one from targetNamespace.
                if (prefijoDef != null) Esquema.Prefijo = prefijoDef;
                Esquema.Localizacion = URI;
                if (System.IO.File.Exists(URI))
                {
                    xsdDoc.Load(URI);
                    Esquema.Localizacion = URI;
                }
                else
                {
                    string[] URIs =
                        Regex.Replace(URI, @"\s+", " ")
                         .Trim()
                         .Split(' ');
                    if (URIs.Length <= 2)
                    {
                        URI = URIs.Where(ns => !string.IsNullOrEmpty(ns) && System.IO.Path.GetExtension(ns) != "").FirstOrDefault();
                        if (System.IO.File.Exists(System.IO.Path.GetFileName(URI)))
                        {
                            xsdDoc.Load(System.IO.Path.GetFileName(URI));
                            Esquema.Localizacion = URI;
                        }
                        else
                        {
                            // Any exception on the resource path, including no resource matching
                            // the name, falls through to the download.
                            try
                            {
                                xsdDoc.Load(ObtenerRecursoIncrustado(System.IO.Path.GetFileName(URI)));
                                Esquema.Localizacion = URI;
                            }
                            catch (Exception)
                            {
                                // The file is saved under its bare name in the working directory,
                                // replacing any file with that name, and loaded from there. In
                                // this branch Localizacion keeps the string assigned before URI
                                // was narrowed.
                                WebClient Client = new WebClient();
                                Client.DownloadFile(URI, System.IO.Path.GetFileName(URI));
                                xsdDoc.Load(Path.GetFileName(URI));
                            }
                        }
                    }
                }
                
                            
                // Only a loaded document is parsed; for an empty one Nombre stays null and Prefijo
                // stays as passed in.
                if (xsdDoc.DocumentElement != null)
                {
                    // Nombre is only the file name, and together with the prefix it is used to
                    // detect a schema already in the shared list.
                    Esquema.Nombre = Path.GetFileName(URI);
                    LeerXmlDocumentElement(xsdDoc.DocumentElement, Esquema);
                }
                if (Esquema.Prefijo != null)
                {
                    // The schema is added only when neither its prefix nor the same prefix and
                    // name pair is already present. LeerXmlDocumentElement has normally registered
                    // it already, so this covers schemas that were not parsed.
                    if((BuscarEsquema(Esquema.Prefijo) == null) &&
                       (EsquemasCompartidos.Where(esq => esq.Prefijo == Esquema.Prefijo && esq.Nombre == Esquema.Nombre).FirstOrDefault() == null))          
                        EsquemasCompartidos.Add(Esquema);
                    // Only main schemas feed the flat node and attribute lists; imports are read
                    // with esquemaPrincipal false and only supply named types. A schema without a
                    // prefix feeds nothing.
                    if (esquemaPrincipal) cargarNodosYAtributos(Esquema.NodoRaiz);
                }
            }

            //las listas de nodos y atributos no se cargarán directamente en la lectura, se hará en cascada para mayor control de nodos propios
            private void cargarNodosYAtributos(TipoNodo nodo)
            {
                // Adds in pre-order: the node and its attributes first, then its children in
                // order. Leaf children are added inline, and children with their own children
                // recurse. Example: root R with leaf A and child B holding C gives R, A, B, C.
                ListaAtributos.AddRange(nodo.Atributos);
                ListaNodos.Add(nodo);

                foreach (TipoNodo nd in nodo.NodosHijo)
                {
                    if(nd.NodosHijo.Count > 0) cargarNodosYAtributos(nd);
                    else
                    {
                        ListaAtributos.AddRange(nd.Atributos);
                        ListaNodos.Add(nd);
                    }
                }
            }

            

            /// <summary>
            /// Reads the xs:schema element: namespace declarations and target namespace first, then
            /// the schema is registered, then top-level declarations, and finally the root element.
            /// </summary>
            private void LeerXmlDocumentElement(XmlElement element, TipoEsquema esquema)
            {
                XmlNode RootElement = null;

                foreach (XmlAttribute att in element.Attributes)
                {
                    switch (att.Name)
                    {
                        // Both form defaults are read and ignored.
                        case "elementFormDefault":
                            break;
                        case "attributeFormDefault":
                            break;
                        case "targetNamespace":
                            esquema.TargetNamespace = att.Value;
                            break;
                        default:
                            // Only prefixed declarations match; a default xmlns without a prefix
                            // is not recorded.
                            if (att.Name.Contains("xmlns:"))
                            {
                                TipoNamespace tns = new TipoNamespace();
                                tns.Namespace = att.Value;
                                tns.Prefijo = att.Name.Replace("xmlns:", "");
                                esquema.Namespaces.Add(tns);
                                // Since element is the document element, its parent is the
                                // XmlDocument whose name table is reused.
                                if (nsMan == null)
                                    nsMan = new XmlNamespaceManager(((XmlDocument)element.ParentNode).NameTable);
                                if (string.IsNullOrEmpty(nsMan.LookupNamespace(tns.Prefijo)))
                                    nsMan.AddNamespace(tns.Prefijo, tns.Namespace);
                            }
                            break;
                    }
                }

                // Example: targetNamespace "urn:a" with xmlns:a="urn:a" gives prefix "a". If no
                // declared prefix maps to the target namespace, the prefix stays null.
                if (string.IsNullOrEmpty(esquema.Prefijo)) esquema.Prefijo =
                                    esquema.Namespaces.Where(ns => ns.Namespace == esquema.TargetNamespace)
                                    .Select(ns => ns.Prefijo).FirstOrDefault();
                // This is the shared list itself, not a copy, so schemas added later are visible
                // through every schema.
                esquema.EsquemasImportados = EsquemasCompartidos;
                // The schema is registered before its children are read, so BuscarEsquema can find
                // this schema's own simple types while its complex types and root element are
                // resolved.
                EsquemasCompartidos.Add(esquema);

                //Los tipos complejos se leen al final, cuando ya se conocen todos los tipos simples
                foreach (XmlNode node in element.ChildNodes.Cast<XmlNode>().OrderBy(n => n.LocalName == "complexType"))
                {
                    // OrderBy is stable and sorts false before true, so imports, simple types and
                    // elements keep document order and all complexType nodes follow them.
                    switch (node.LocalName)
                    {
                        // If there are several top-level elements, the last one wins as root.
                        case "element":
                            RootElement = node;
                            break;
                        // The import is fully read and registered before this loop continues, so
                        // its types are available to the complex types read afterwards.
                        case "import":
                            //Agrego también la referencia al esquema importado
                            AgregarEsquema(node.Attributes["schemaLocation"].Value, false);
                            break;
                        case "complexType":
                            TipoNodo complexT = new TipoNodo();
                            // The prefix is set before reading so that child nodes created from
                            // this type inherit it.
                            complexT.Prefijo = esquema.Prefijo;
                            LeerXmlComplexType(node, ref complexT);
                            esquema.TiposComplejos.Add(complexT);
                            break;
                        case "simpleType":
                            TipoAtributo simpleT = new TipoAtributo();
                            LeerXmlSimpleType(node, ref simpleT);
                            esquema.TiposSimples.Add(simpleT);
                            break;
                    }
                }

                // Read last, after all named types are listed, so references from the root tree
                // can resolve.
                if (RootElement != null)
                {
                    TipoNodo RootNodo = new TipoNodo();
                    RootNodo.Prefijo = esquema.Prefijo;

                    LeerXmlElement(RootElement, ref RootNodo);
                    esquema.NodoRaiz = RootNodo;
                }
            }

            /// <summary>
            /// Fills a node from an xs:element: name, occurrence bounds and type, then its Xpath,
            /// any named type's content, and any inline complex type. Example Xpath: root "Raiz"
            /// with prefix "p" gives "p:Raiz", and its child "Hijo" gives "p:Raiz/p:Hijo".
            /// </summary>
            private void LeerXmlElement(XmlNode node, ref TipoNodo nodo)
            {
                // Nodes that are not elements are ignored without error.
                if (node.LocalName != "element") return;

                string sType = null;
                foreach (XmlAttribute att in node.Attributes)
                {
                    switch (att.LocalName)
                    {
                        case "name":
                            nodo.Nombre = att.Value;
                            break;
                        case "type":
                            sType = att.Value;
                            break;
                        // Bounds stay strings: the defaults are "1", and maxOccurs can be
                        // "unbounded".
                        case "minOccurs":
                            nodo.OcurrenciasMin = att.Value;
                            break;
                        case "maxOccurs":
                            nodo.OcurrenciasMax = att.Value;
                            break;
                    }
                }

                // Padre must be set before this call, which LeerXmlSequence and LeerXmlChoice do,
                // so the parent's path becomes the prefix.
                if (nodo.Padre != null) nodo.Xpath = nodo.Padre.Xpath + "/" + nodo.Prefijo + ":" + nodo.Nombre;
                else nodo.Xpath = nodo.Prefijo + ":" + nodo.Nombre;
                // Applied after Xpath is set, because AsignarTipoDefinido prefixes this node's
                // Xpath onto the members it copies.
                if (sType != null) AsignarTipoDefinido(sType, ref nodo);

                foreach (XmlNode cn in node.ChildNodes)
                {
                    if (cn.LocalName == "annotation")
                    {
                        // InnerText joins all text inside the annotation into one string.
                        nodo.Anotaciones.Add(cn.InnerText);
                    }

                    if (cn.LocalName == "complexType")
                    {
                        LeerXmlComplexType(cn, ref nodo);
                    }
                }
            }

            /// <summary>
            /// Serves both named top-level types and inline types under an element. The name
            /// attribute replaces Nombre only when present, so an anonymous inline type keeps the
            /// element's name.
            /// </summary>
            private void LeerXmlComplexType(XmlNode node, ref TipoNodo nodo)
            {
                if (node.LocalName != "complexType") return;
                nodo.Nombre = (node.Attributes["name"] != null) ? node.Attributes["name"].Value : nodo.Nombre;

                foreach (XmlNode cn in node.ChildNodes)
                {
                    switch (cn.LocalName)
                    {
                        case "annotation":
                            nodo.Anotaciones.Add(cn.InnerText);
                            break;
                        case "sequence":
                            LeerXmlSequence(cn, ref nodo);
                            break;
                        case "choice":
                            LeerXmlChoice(cn, ref nodo);
                            break;
                        case "attribute":
                            // One TipoAtributo per attribute declaration. A named type is resolved
                            // at once, use="required" sets Requerido, and fixed and default go to
                            // ValorFijo and Valor.
                            TipoAtributo attrib = new TipoAtributo();
                            foreach (XmlAttribute att in cn.Attributes)
                            {
                                switch (att.Name)
                                {
                                    case "name":
                                        attrib.Nombre = att.Value;
                                        break;
                                    case "type":
                                        AsignarTipoDefinido(att.Value, ref attrib);
                                        break;
                                    case "use":
                                        attrib.Requerido = (att.Value == "required");
                                        break;
                                    case "fixed":
                                        attrib.ValorFijo = att.Value;
                                        break;
                                    case "default":
                                        attrib.Valor = att.Value;
                                        break;
                                   
                                }
                            }
                            // An inline simpleType adds its restriction facets directly onto this
                            // attribute.
                            foreach (XmlNode cn2 in cn.ChildNodes)
                            {
                                if (cn2.LocalName == "annotation")
                                {
                                    attrib.Anotaciones.Add(cn2.InnerText);
                                }

                                if (cn2.LocalName == "simpleType")
                                {
                                    LeerXmlSimpleType(cn2, ref attrib);
                                }
                            }
                            // Example: node Xpath "p:Raiz" and attribute "Total" give
                            // "p:Raiz[@Total]". Inside a named complex type the node has no Xpath
                            // yet, so the path is "[@Total]" and AsignarTipoDefinido later adds
                            // the using element's path.
                            attrib.Padre = nodo;
                            if (nodo.Padre != null) attrib.Xpath = nodo.Xpath + "[@" + attrib.Nombre + "]";
                            else attrib.Xpath = nodo.Xpath + "[@" + attrib.Nombre + "]";
                            nodo.Atributos.Add(attrib);
                            break;
                    }
                }
            }

            /// <summary>
            /// The name is set only when present, so an inline simpleType keeps the attribute's own
            /// name.
            /// </summary>
            private void LeerXmlSimpleType(XmlNode node, ref TipoAtributo atrib)
            {
                if (node.LocalName != "simpleType") return;
                if (node.Attributes["name"] != null) atrib.Nombre = node.Attributes["name"].Value;

                foreach (XmlNode cn in node.ChildNodes)
                {
                    switch (cn.LocalName)
                    {
                        case "annotation":
                            atrib.Anotaciones.Add(cn.InnerText);
                            break;
                        case "restriction":
                            LeerXmlRestriction(cn, ref atrib);
                            break;
                    }
                }
            }

            /// <summary>
            /// Copies restriction facets onto the attribute; facets not listed in the switch are
            /// ignored. Base stays "xs:string" when the restriction has none.
            /// </summary>
            private void LeerXmlRestriction(XmlNode attNode, ref TipoAtributo atrib)
            {
                if (attNode.LocalName != "restriction") return;

                if (attNode.Attributes["base"] != null) atrib.Base = attNode.Attributes["base"].Value;

                foreach (XmlNode cn in attNode.ChildNodes)
                {
                    switch (cn.LocalName)
                    {
                        // Inclusive bounds are kept as text and parsed later according to Base.
                        case "minInclusive":
                            atrib.ValorMin = cn.Attributes["value"].Value;
                            break;
                        case "maxInclusive":
                            atrib.ValorMax = cn.Attributes["value"].Value;
                            break;
                        case "pattern":
                            atrib.Patrones.Add(cn.Attributes["value"].Value);
                            break;
                        case "fractionDigits":
                            // These facets go through int.Parse, so a non-numeric value throws
                            // FormatException.
                            atrib.DigitosFracc = int.Parse(cn.Attributes["value"].Value);
                            break;
                        case "minLength":
                            atrib.TamañoMin = int.Parse(cn.Attributes["value"].Value);
                            break;
                        case "maxLength":
                            atrib.TamañoMax = int.Parse(cn.Attributes["value"].Value);
                            break;
                        // A fixed length sets both limits, for example 5 gives 5 to 5.
                        case "length":
                            atrib.TamañoMin = int.Parse(cn.Attributes["value"].Value);
                            atrib.TamañoMax = int.Parse(cn.Attributes["value"].Value);
                            break;
                        case "enumeration":
                            atrib.ValoresPermitidos.Add(cn.Attributes["value"].Value);
                            break;
                    }
                }
                // Integer types that carry patterns are reclassified as strings, and the patterns
                // then carry the check.
                if (atrib.Patrones.Count > 0 && atrib.Base == "xs:integer") atrib.Base = "xs:string";
            }

            /// <summary>
            /// Each child element becomes a child node with this node's prefix and this node as
            /// Padre. A nested sequence is flattened into the same parent rather than creating a
            /// level.
            /// </summary>
            private void LeerXmlSequence(XmlNode node, ref TipoNodo nodo)
            {
                if (node.LocalName != "sequence") return;

                foreach (XmlNode cn in node.ChildNodes)
                {
                    if (cn.LocalName == "element")
                    {
                        TipoNodo nd = new TipoNodo();
                        nd.Prefijo = nodo.Prefijo;
                        nd.Padre = nodo;
                        LeerXmlElement(cn, ref nd);
                         nodo.NodosHijo.Add(nd);
                    }
                    if (cn.LocalName == "sequence")
                    {
                        LeerXmlSequence(cn, ref nodo);
                    }
                }
            }

            /// <summary>
            /// Reads choice alternatives like a sequence but marks each child Condicional, which
            /// the text report shows; occurrence checks treat them like other children.
            /// </summary>
            private void LeerXmlChoice(XmlNode node, ref TipoNodo nodo)
            {
                if (node.LocalName != "choice") return;

                List<TipoNodo> choices = new List<TipoNodo>();
                foreach (XmlNode cn in node.ChildNodes)
                {
                    if (cn.LocalName == "element")
                    {
                        TipoNodo nd = new TipoNodo();
                        nd.Condicional = true;
                        nd.Prefijo = nodo.Prefijo;
                        nd.Padre = nodo;
                        LeerXmlElement(cn, ref nd);
                         nodo.NodosHijo.Add(nd);
                    }
                }
            }

            /// <summary>
            /// A type with the literal prefix "xs" is stored as Base directly, for example
            /// "xs:decimal". Any other prefix is looked up among the shared schemas, and the simple
            /// type with that name has its facets copied. Unprefixed names, unknown prefixes or
            /// unknown type names leave the attribute unchanged. Patrones and ValoresPermitidos
            /// become the same list objects as the type's.
            /// </summary>
            private void AsignarTipoDefinido(string strType, ref TipoAtributo atrib)
            {
                string[] tType = strType.Split(':');
                if (tType.Length == 2)
                {
                    string nsType = tType[0];
                    string nombreTipo = tType[1];
                    if (nsType == "xs") { atrib.Base = strType; return; }

                    TipoEsquema esq = BuscarEsquema(nsType);
                    if (esq == null) return;
                    TipoAtributo tipo = esq.TiposSimples.Where(att => att != null && att.Nombre == nombreTipo).FirstOrDefault();
                    if (tipo == null ) return;

                    atrib.Patrones = tipo.Patrones;
                    atrib.Tipo = tipo.Nombre;
                    atrib.Base = tipo.Base;
                    atrib.Valor = tipo.Valor;
                    atrib.ValoresPermitidos = tipo.ValoresPermitidos;
                    atrib.ValorMax = tipo.ValorMax;
                    atrib.ValorMin = tipo.ValorMin;
                    atrib.DigitosFracc = tipo.DigitosFracc;
                    atrib.TamañoMin = tipo.TamañoMin;
                    atrib.TamañoMax = tipo.TamañoMax;
                    atrib.Anotaciones.AddRange(tipo.Anotaciones);
                }
            }

            /// <summary>
            /// Resolves a named complex type and copies its attributes and child nodes onto this
            /// node, then prefixes this node's Xpath and reparents them. Example: a type child read
            /// with Xpath "/p:Hijo" under element "p:Raiz" becomes "p:Raiz/p:Hijo". Only the direct
            /// copies are re-pathed and reparented here; the "xs" prefix and unresolved names leave
            /// the node untouched.
            /// </summary>
            private void AsignarTipoDefinido(string strType, ref TipoNodo nodo)
            {
                string[] tType = strType.Split(':');
                if (tType.Length == 2)
                {
                    string nsType = tType[0];
                    string nombreTipo = tType[1];
                    if (nsType == "xs") return;

                    TipoEsquema esq = BuscarEsquema(nsType);
                    if (esq == null) return;
                    TipoNodo tipo = esq.TiposComplejos.Where(nod => nod != null && nod.Nombre == nombreTipo).FirstOrDefault();
                    if (tipo == null) return;

                    nodo.Anotaciones.AddRange(tipo.Anotaciones);
                    nodo.TipoBase = tipo.Nombre;
                    foreach (TipoAtributo att in tipo.Atributos)
                        nodo.Atributos.Add(att.Copiar());
                    foreach (TipoNodo nod in tipo.NodosHijo)
                        nodo.NodosHijo.Add(nod.Copiar());
                    foreach (TipoAtributo att in nodo.Atributos)
                    {
                        att.Xpath = nodo.Xpath + att.Xpath;
                        att.Padre = nodo;
                    }
                    foreach (TipoNodo nod in nodo.NodosHijo)
                    {
                        nod.Xpath = nodo.Xpath + nod.Xpath;
                        nod.Padre = nodo;
                    }
                }
            }


            /// <summary>
            /// Builds a tab-separated report, with a header and rows for each schema whose root
            /// element has a name. Schemas that only supply types keep the empty root from the
            /// TipoEsquema constructor and are skipped.
            /// </summary>
            public string ImprimirDetallesTexto()
            {
                StringBuilder sb = new StringBuilder();
                foreach (TipoEsquema esq in EsquemasCompartidos)
                {
                    if (!string.IsNullOrEmpty(esq.NodoRaiz.Nombre))
                    {
                        
                        sb.AppendLine("ELEMENTO\tNOMBRE\tPADRE\tUSO\tTIPO BASE\tVALOR FIJO\tPATRON\tTAM MAX\tTAM MIN\tVAL MAX\tVAL MIN\tANOTACIONES");
                        sb.AppendLine(impDetNodoRecursivo(esq.NodoRaiz));
                        
                    }
                }
                return sb.ToString();
            }

            /// <summary>
            /// Writes one row for the node, one per attribute, then each child's block recursively.
            /// Node rows reuse columns: "Condicional" falls under TIPO BASE, "Sin límite" under TAM
            /// MAX, and minOccurs under TAM MIN. A node counts as required only when minOccurs is
            /// exactly "1". AppendLine on each child block adds a blank line after it.
            /// </summary>
            private string impDetNodoRecursivo(TipoNodo nodo)
            {
                StringBuilder sb = new StringBuilder("Nodo\t");
                sb.Append(nodo.Nombre); sb.Append("\t");
                sb.Append((nodo.Padre != null) ? nodo.Padre.Nombre : ""); sb.Append("\t");
                sb.Append((nodo.OcurrenciasMin == "1") ? "Requerido" : "Opcional"); sb.Append("\t");
                sb.Append((nodo.Condicional) ? "Condicional" : ""); sb.Append("\t");
                sb.Append(" \t"); sb.Append(" \t"); 
                sb.Append((nodo.OcurrenciasMax == "unbounded") ? "Sin límite" : "");
                sb.Append("\t"); sb.Append(nodo.OcurrenciasMin); sb.Append("\t");
                sb.Append(" \t"); sb.Append(" \t");
                sb.Append((nodo.Anotaciones.Count > 0) ? nodo.Anotaciones[0] : "");
                sb.AppendLine();
                foreach (TipoAtributo att in nodo.Atributos)
                {

                    sb.Append("Atributo\t");
                    sb.Append(att.Nombre); sb.Append("\t");
                    sb.Append((nodo.Nombre)); sb.Append("\t");
                    sb.Append((att.Requerido) ? "Requerido" : "Opcional"); sb.Append("\t");
                    sb.Append(att.Base); sb.Append("\t");
                    sb.Append((att.ValorFijo != null) ? att.ValorFijo : ""); sb.Append("\t");
                    sb.Append((att.Patrones.Count > 0) ? att.Patrones[0] : ""); sb.Append("\t");
                    // Zero sizes are printed as empty cells, matching the validation rule that
                    // zero means no limit.
                    sb.Append((att.TamañoMax > 0) ? att.TamañoMax.ToString() : ""); sb.Append("\t");
                    sb.Append((att.TamañoMin > 0) ? att.TamañoMin.ToString() : ""); sb.Append("\t");
                    sb.Append((att.ValorMax != null) ? att.ValorMax : ""); sb.Append("\t");
                    sb.Append((att.ValorMin != null) ? att.ValorMin : ""); sb.Append("\t");
                    sb.Append((att.Anotaciones.Count > 0) ? att.Anotaciones[0] : "");
                    sb.AppendLine();

                }
                foreach (TipoNodo nd in nodo.NodosHijo)
                {
                    sb.AppendLine(impDetNodoRecursivo(nd));
                }
                return sb.ToString();
            }

            /// <summary>
            /// Does nothing for a null document; findings go to Errores.Mensajes. The shared
            /// namespace manager is created here only if no schema was read first.
            /// </summary>
            public void ValidarXml(XmlDocument xmlDoc)
            {
                if (xmlDoc == null) return;
                int ini = Environment.TickCount;

                if (nsMan == null) nsMan = new XmlNamespaceManager(xmlDoc.NameTable);
                ValidarNodoDescendente(xmlDoc);
                
                int fin = Environment.TickCount;
                int tiempo = fin - ini;
            }

            /// <summary>
            /// Checks the attributes of parentNode when it matches a modeled, prefixed node, then
            /// handles each child. Unmatched children trigger loading of their xsi:schemaLocation
            /// schemas or a "no schema" message. Matched children get occurrence checks, and the
            /// walk recurses into every child except those counted as absent. The first call passes
            /// the document node itself.
            /// </summary>
            private void ValidarNodoDescendente(XmlNode parentNode)
            {
                TipoNodo nodo = BuscarNodo(parentNode, parentNode.LocalName);
                if (nodo != null && !string.IsNullOrEmpty(parentNode.Prefix))
                {
                    validarNodo(parentNode, nodo);
                }

                foreach (XmlNode node in parentNode.ChildNodes)
                {
                    nodo = BuscarNodo(node, node.LocalName); 
                    // The child is handled as unknown when no model node matches it or its prefix
                    // differs from the model's.
                    if (nodo == null || node.Prefix != nodo.Prefijo)
                    {
                        TipoEsquema Esquema =  BuscarEsquema(node.Prefix) ;
                        string schemaLocations = null;
                        if(node.Attributes != null)
                            schemaLocations  = node.Attributes
                            .Cast<XmlAttribute>()
                            .Where(att => node.Attributes != null && att != null && att.Value != null && att.Name == "xsi:schemaLocation").Select(att => att.Value)
                            .FirstOrDefault();

                        // Schemas are loaded only when no schema is known for the child's prefix,
                        // and before recursing, so the recursive call can already match the child
                        // against the new nodes. XML declarations, comments and text nodes never
                        // produce the "no schema" message.
                        if (Esquema == null && !string.IsNullOrEmpty(schemaLocations)) 
                            importarEsquemasDeSchemaLocation(node, schemaLocations);
                        else if(node.Name != "xml" && node.Name != "#comment" && node.NodeType != XmlNodeType.Text) 
                            Errores.Mensajes.Add("No se encontró un esquema para el nodo " + node.Name);
                        ValidarNodoDescendente(node);
                    }
                    else
                    {
                        // Counts same-named children of the parent through the shared manager; a
                        // prefix unknown to that manager makes SelectNodes throw.
                        int cntHermanos = parentNode.SelectNodes(node.Name, nsMan).Count;
                        if (cntHermanos == 0)
                        {
                            if (nodo.OcurrenciasMin != "0")
                            {
                                Errores.Agregar(1, nodo);
                            }
                            continue;
                        }
                        // Each duplicate child reports separately: two siblings where maxOccurs is
                        // "1" add two messages. The root, which has no Padre, is exempt.
                        if (cntHermanos > 1 && nodo.OcurrenciasMax == "1" && nodo.Padre != null)
                        {
                            Errores.Agregar(2, nodo);
                        }
                        ValidarNodoDescendente(node);    
                    }
                }
             }

            /// <summary>
            /// Reads xsi:schemaLocation as namespace and location pairs, for example "urn:a a.xsd
            /// urn:b b.xsd" gives two AgregarEsquema calls. Each pair's prefix comes from an xmlns:
            /// attribute on the same node whose value equals that namespace. If none is found the
            /// prefix is null, and AgregarEsquema derives one from the schema.
            /// </summary>
            private void importarEsquemasDeSchemaLocation(XmlNode node, string schemaLocation)
            {
                IEnumerable<XmlAttribute> atts = node.Attributes
                    .Cast<XmlAttribute>()
                    .Where(att => att.Name.StartsWith("xmlns:")); 
                string[] partesSchemaLocation =
                        Regex.Replace(schemaLocation, @"\s+", " ")
                             .Trim()
                             .Split(' ');
                string ns = "";
                string schema = "";
                string prefijo = "";
                for (int i = 0; i < partesSchemaLocation.Length; i = i+2)
                {
                    ns = partesSchemaLocation[i]; schema = partesSchemaLocation[i + 1];
                     prefijo = atts.Where(att => att.Value == ns)
                        .Select(att => att.Name.Replace("xmlns:", "")).FirstOrDefault();
                    // Loaded as a main schema, so its nodes join the flat lists used by
                    // BuscarNodo.
                    AgregarEsquema(schema, true, prefijo);
                }
            }


            /// <summary>
            /// Returns the stream of the first manifest resource whose name ends with the given
            /// text, or null when none does. The match is a plain suffix, so "a.xsd" matches both
            /// "Esquemas.a.xsd" and "xa.xsd".
            /// </summary>
            private System.IO.Stream ObtenerRecursoIncrustado(string nombreRecurso)
            {
                System.IO.Stream recurso = null;
                string[] recursos;

                Assembly asm = Assembly.GetExecutingAssembly();
                recursos = asm.GetManifestResourceNames();

                foreach (string r in recursos)
                {
                    if (r.EndsWith(nombreRecurso))
                    {
                        recurso = asm.GetManifestResourceStream(r);
                        break;
                    }
                }
                return recurso;
            }

            /// <summary>
            /// Checks each modeled attribute against the given element; undeclared attributes on
            /// the element are not examined.
            /// </summary>
            private void validarNodo(XmlNode node, TipoNodo nodo)
            {         
                foreach (TipoAtributo atrib in nodo.Atributos)
                {
                    validarNodoAtributo(node, atrib); 
                }
            }

            /// <summary>
            /// List-based variant of the occurrence checks. An empty list reports code 1 only when
            /// both the node and its Padre have a minOccurs other than "0", so Padre must not be
            /// null there. More than one match with maxOccurs "1" reports code 2, and every match
            /// then has its attributes checked.
            /// </summary>
            private void validarNodos(XmlNodeList nodeList, TipoNodo nodo)
            {
                int cntNodeList = nodeList.Count;

                if (cntNodeList == 0)
                {
                    if (nodo.OcurrenciasMin != "0")
                    {
                        if(nodo.Padre.OcurrenciasMin!= "0") Errores.Agregar(1, nodo);
                    }
                }
                else
                {
                    if (cntNodeList > 1 && nodo.OcurrenciasMax == "1") 
                    {
                        Errores.Agregar(2, nodo);
                    }
                    foreach (XmlNode node in nodeList)
                    {
                        foreach (TipoAtributo atrib in nodo.Atributos)
                        {
                            validarNodoAtributo(node, atrib);
                        }
                    }
                }
            }

            private void validarNodoAtributo(XmlNode node, TipoAtributo atrib)
            { 
                // The lookup uses the modeled name as given, so a prefixed attribute must be
                // modeled with its prefix to be found.
                XmlAttribute xmlAtrib = node.Attributes[atrib.Nombre];
                if (xmlAtrib == null)
                {
                    // A missing attribute is reported only when required; optional missing
                    // attributes skip all value checks.
                    if (atrib.Requerido) 
                    {
                        Errores.Agregar(3, atrib, "");
                    }
                }
                else
                {
                    string valor = xmlAtrib.Value;
                    // Each check below reports on its own, so one value can add several messages.
                    // Codes used: 4 fixed, 5 enumeration, 6 type, 7 pattern, 8 fraction digits,
                    // and 9 and 10 for both range and length limits.
                    if (atrib.ValorFijo != null && valor != atrib.ValorFijo)
                    {
                        Errores.Agregar(4, atrib, atrib.ValorFijo);
                    }
                    if (atrib.ValoresPermitidos.Count > 0)
                    {
                        if (atrib.ValoresPermitidos.Where(val => val == valor).FirstOrDefault() == null)
                        {
                            Errores.Agregar(5, atrib);
                        }
                    }

                    // Bases not named in the switch, such as "xs:integer", pass the type check.
                    // Numeric and date parsing follow the current culture.
                    if (atrib.Base != "xs:string")
                    {
                        bool bOk = true;
                        switch (atrib.Base) {
                            case "xs:boolean":
                                bool bValor;
                                // bool.TryParse takes "true" or "false" in any case, and "1" and
                                // "0" are also accepted as XSD allows.
                                bOk = bool.TryParse(valor, out bValor) || valor == "1" || valor == "0";
                                break;
                            case "xs:int":
                                int iValor;
                                bOk = int.TryParse(valor, out iValor);
                                if (bOk)
                                {
                                    // A bound that cannot be parsed as int makes int.Parse throw
                                    // here rather than report an error.
                                    if (atrib.ValorMin != null && iValor < int.Parse(atrib.ValorMin)) Errores.Agregar(9, atrib, atrib.ValorMin);
                                    if (atrib.ValorMax != null && iValor > int.Parse(atrib.ValorMax)) Errores.Agregar(10, atrib, atrib.ValorMax);
                                }
                                break;
                            case "xs:decimal":
                                Double dValor;
                                bOk = Double.TryParse(valor, out dValor);
                                if (bOk)
                                {
                                    if (atrib.ValorMin != null && dValor < Double.Parse(atrib.ValorMin)) Errores.Agregar(9, atrib, atrib.ValorMin);
                                    if (atrib.ValorMax != null && dValor > Double.Parse(atrib.ValorMax)) Errores.Agregar(10, atrib, atrib.ValorMax);
                                }
                                break;
                            case "xs:date":
                            case "xs:time":
                            case "xs:dateTime":
                                DateTime dtValor;
                                bOk = DateTime.TryParse(valor, out dtValor);
                                if (bOk)
                                {
                                    if (atrib.ValorMin != null && dtValor < DateTime.Parse(atrib.ValorMin)) Errores.Agregar(9, atrib, atrib.ValorMin);
                                    if (atrib.ValorMax != null && dtValor > DateTime.Parse(atrib.ValorMax)) Errores.Agregar(10, atrib, atrib.ValorMax);
                                }
                                break;
                        }
                        if (!bOk) Errores.Agregar(6, atrib, atrib.Base);


                    }
                    foreach (string pat in atrib.Patrones)
                    {
                        // XSD patterns must match the whole value while Regex.IsMatch finds
                        // substrings, hence the anchors. Example: pattern "[0-9]{3}" rejects
                        // "1234" only because of them.
                        if (!Regex.IsMatch(valor, "^(?:" + pat + ")$"))
                        {
                            Errores.Agregar(7, atrib, pat);
                        }
                    }
                    if (atrib.DigitosFracc > 0)
                    {
                        // Trailing zeros do not count. With 2 digits allowed, "10.500" trims to
                        // "5" and passes, while "10.125" keeps 3 digits and reports code 8. Values
                        // without a dot always pass.
                        if (valor.Contains(".") && valor.Split('.').Last().TrimEnd('0').Length > atrib.DigitosFracc)
                        {
                            Errores.Agregar(8, atrib, atrib.DigitosFracc.ToString());

                        };
                    }
                    // Length limits reuse codes 9 and 10, passing the size instead of a bound;
                    // zero means no limit.
                    if (atrib.TamañoMin > 0 && valor.Length < atrib.TamañoMin)
                    {
                        Errores.Agregar(9, atrib, atrib.TamañoMin.ToString());
                    }
                    if (atrib.TamañoMax > 0 && valor.Length > atrib.TamañoMax)
                    {
                        Errores.Agregar(10, atrib, atrib.TamañoMax.ToString());
                    }
                }
            }

            public void validarValorAtributo(string valor, string xPathAtributo)
            {
                TipoAtributo atrib = BuscarAtributo(xPathAtributo);
                if (atrib == null) return;
                if (string.IsNullOrEmpty(valor))
                {
                    if (atrib.Requerido)
                    {
                        Errores.Agregar(3, atrib, "");
                    }
                    return;

                }

                if (atrib.ValorFijo != null && valor != atrib.ValorFijo)
                {
                    Errores.Agregar(4, atrib, atrib.ValorFijo);
                }
                if (atrib.ValoresPermitidos.Count > 0)
                {
                    if (atrib.ValoresPermitidos.Where(val => val == valor).FirstOrDefault() == null)
                    {
                        Errores.Agregar(5, atrib);
                    }
                }

                if (atrib.Base != "xs:string")
                {
                    bool bOk = true;
                    switch (atrib.Base)
                    {
                        case "xs:boolean":
                            bool bValor;
                            bOk = bool.TryParse(valor, out bValor) || valor == "1" || valor == "0";
                            break;
                        case "xs:int":
                            int iValor;
                            bOk = int.TryParse(valor, out iValor);
                            if (bOk)
                            {
                                if (atrib.ValorMin != null && iValor < int.Parse(atrib.ValorMin)) Errores.Agregar(9, atrib, atrib.ValorMin);
                                if (atrib.ValorMax != null && iValor > int.Parse(atrib.ValorMax)) Errores.Agregar(10, atrib, atrib.ValorMax);
                            }
                            break;
                        case "xs:decimal":
                            Double dValor;
                            bOk = Double.TryParse(valor, out dValor);
                            if (bOk)
                            {
                                if (atrib.ValorMin != null && dValor < Double.Parse(atrib.ValorMin)) Errores.Agregar(9, atrib, atrib.ValorMin);
                                if (atrib.ValorMax != null && dValor > Double.Parse(atrib.ValorMax)) Errores.Agregar(10, atrib, atrib.ValorMax);
                            }
                            break;
                        case "xs:date":
                        case "xs:time":
                        case "xs:dateTime":
                            DateTime dtValor;
                            bOk = DateTime.TryParse(valor, out dtValor);
                            if (bOk)
                            {
                                if (atrib.ValorMin != null && dtValor < DateTime.Parse(atrib.ValorMin)) Errores.Agregar(9, atrib, atrib.ValorMin);
                                if (atrib.ValorMax != null && dtValor > DateTime.Parse(atrib.ValorMax)) Errores.Agregar(10, atrib, atrib.ValorMax);
                            }
                            break;
                    }
                    if (!bOk) Errores.Agregar(6, atrib, atrib.Base);
                }
                foreach (string pat in atrib.Patrones)
                {
                    if (!Regex.IsMatch(valor, "^(?:" + pat + ")$"))
                    {
                        Errores.Agregar(7, atrib, pat);
                    }
                }
                if (atrib.DigitosFracc > 0)
                {
                    if (valor.Contains(".") && valor.Split('.').Last().TrimEnd('0').Length > atrib.DigitosFracc)
                    {
                        Errores.Agregar(8, atrib, atrib.DigitosFracc.ToString());
                    }
                }
                if (atrib.TamañoMin > 0 && valor.Length < atrib.TamañoMin)
                {
                    Errores.Agregar(9, atrib, atrib.TamañoMin.ToString());
                }
                if (atrib.TamañoMax > 0 && valor.Length > atrib.TamañoMax)
                {
                    Errores.Agregar(10, atrib, atrib.TamañoMax.ToString());
                }
            }

            /// <summary>
            /// Returns the first schema with exactly this prefix; a null prefix finds a schema
            /// whose prefix is also null.
            /// </summary>
            public TipoEsquema BuscarEsquema(string prefijo)
            {
                return EsquemasCompartidos
                .Where(esq2 => esq2 != null && esq2.Prefijo == prefijo).FirstOrDefault();
            }

            /// <summary>
            /// Exact comparison against the Xpath format built by LeerXmlElement.
            /// </summary>
            public TipoNodo BuscarNodo(string xPath)
            {
                return ListaNodos
                .Where(nod => nod != null && nod.Xpath == xPath).FirstOrDefault();
            }

            /// <summary>
            /// Matches by prefix and local name. When several model nodes share them, it builds a
            /// path of qualified names by climbing while the parent's name contains the node's
            /// prefix. That path is compared with the stored Xpaths, for example p:Hijo under
            /// p:Raiz gives "p:Raiz/p:Hijo".
            /// </summary>
            public TipoNodo BuscarNodo(XmlNode nodoABuscar, string nombre)
            {
                IEnumerable<TipoNodo> enumNodo = ListaNodos.Where(nod => nod != null && nod.Prefijo == nodoABuscar.Prefix && nod.Nombre == nombre);
                if(enumNodo.Count() > 1)
                {
                    XmlNode nd = nodoABuscar;
                    string xpath = nd.Name;
                    while (nd.ParentNode != null && nd.ParentNode.Name.Contains(nd.Prefix))
                    {
                        xpath = nd.ParentNode.Name + "/" + xpath;
                        nd = nd.ParentNode;

                    }
                    return ListaNodos.Where(nod => nod != null && nod.Xpath == xpath).FirstOrDefault();
                }
                else return enumNodo.FirstOrDefault();
            }

            /// <summary>
            /// Exact comparison, so the path must use the same prefixes as the model.
            /// </summary>
            public TipoAtributo BuscarAtributo(string xPath)
            {
                return ListaAtributos
                .Where(att => att != null && att.Xpath == xPath).FirstOrDefault();
            }
            
            /// <summary>
            /// Reads each schema file, collects them, maps every top-level element of every schema
            /// to a type, and exports the types into one CodeDom namespace. The namespace is then
            /// written as C# with declaration order kept. Problems found by XmlSchema.Read go to
            /// ValidationError, not to Errores.
            /// </summary>
            public void GenerarAutoClaseEsquema(string[] archivosEsquema, string archivoClase)
            {
                XmlSchemas Schemas = new XmlSchemas();
                XmlSchemaCollection XSCollection = new XmlSchemaCollection();

                foreach (string archivo in archivosEsquema)
                {
                    XmlSchema tempSchema = new XmlSchema();
                    using (XmlTextReader Reader = new XmlTextReader(archivo))
                    {
                        tempSchema = XmlSchema.Read(Reader, new ValidationEventHandler(ValidationError));
                        XSCollection.Add(tempSchema);
                        Schemas.Add(tempSchema);
                    }
                }
                XmlSchemaImporter Importer = new XmlSchemaImporter(Schemas);
                CodeNamespace Declarations = new CodeNamespace("CFDI_GenCodigo");
                XmlCodeExporter Exporter = new XmlCodeExporter(Declarations);

                //Here is where the types are generated into the CodeDom
                foreach (XmlSchema Sch in Schemas)
                {
                    foreach (XmlSchemaElement element in Sch.Elements.Values)
                    {
                        XmlTypeMapping Mapping = Importer.ImportTypeMapping(element.QualifiedName);
                        Exporter.ExportTypeMapping(Mapping);
                    }
                }
                CSharpCodeProvider prov = new CSharpCodeProvider();

                using (StreamWriter Writer = new StreamWriter(archivoClase))
                {

                    prov.CreateGenerator().GenerateCodeFromNamespace(Declarations, Writer, new CodeGeneratorOptions()
                    {
                        VerbatimOrder = true,
                        BracingStyle = "Block"
                    });
                }

                /*Agregar un valor vacío por defecto al inicio de las enumeraciones generadas */
                
                string fileContent = File.ReadAllText(archivoClase, new UTF8Encoding());
                // Finds each enum body whose first member is preceded by that exact generated
                // comment line. It replaces the comment with a first member Default = 0 mapped to
                // the empty XML name, so the enum's zero value serializes as an empty string.
                string pattern = @"{\s+\/\/\/ <comentarios\/>\s+\[System\.Xml\.Serialization\.XmlEnumAttribute";
                string replaceWith = "{\n\n[System.Xml.Serialization.XmlEnumAttribute(Name = \"\")]\nDefault = 0,\n\n[System.Xml.Serialization.XmlEnumAttribute";
                fileContent = Regex.Replace(fileContent, pattern, replaceWith);
                // Overwrites the generated file in place with the edited text.
                File.WriteAllText(archivoClase, fileContent);
            }

            /// <summary>
            /// Only prints schema reading problems to the console.
            /// </summary>
            private void ValidationError(object sender, ValidationEventArgs e)
            {
                Console.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// Models an attribute or a named simple type: constraints as text or numbers, where a size
        /// or digit count of zero means no limit.
        /// </summary>
        public class TipoAtributo
        {
            public string ID;
            public string Nombre;
            public string Valor;
            public TipoNodo Padre;
            public string Xpath;
            public string Tipo;
            public string Base;
            public bool Requerido;
            public List<string> Patrones;
            public List<string> ValoresPermitidos;
            public string ValorMax;
            public string ValorMin;
            public string ValorFijo;
            public int TamañoMin;
            public int TamañoMax;
            public int DigitosFracc;
            public List<string> Anotaciones;

            public TipoAtributo()
            {
                // Defaulting to "xs:string" makes attributes with unknown or missing types skip
                // the type check.
                Base = "xs:string";
                // Each attribute starts with an empty placeholder parent, replaced when it is
                // attached to a node.
                Padre = new TipoNodo();
                Requerido = false;
                Patrones = new List<string>();
                ValoresPermitidos = new List<string>();
                Anotaciones = new List<string>();
            }
            /// <summary>
            /// Shallow copy: Anotaciones, Patrones and ValoresPermitidos are the same list objects,
            /// so adding to one side's lists changes the other's. Callers overwrite Xpath and Padre
            /// afterwards.
            /// </summary>
            public TipoAtributo Copiar()
            {
                TipoAtributo attCopia = new TipoAtributo();
                attCopia.Anotaciones = Anotaciones;
                attCopia.DigitosFracc = DigitosFracc;
                attCopia.TamañoMin = TamañoMin;
                attCopia.TamañoMax = TamañoMax;
                attCopia.ID = ID;
                attCopia.Nombre = Nombre;
                attCopia.Padre = Padre;
                attCopia.Patrones = Patrones;
                attCopia.Tipo = Tipo;
                attCopia.Base = Base;
                attCopia.Requerido = Requerido;
                attCopia.Valor = Valor;
                attCopia.ValoresPermitidos = ValoresPermitidos;
                attCopia.ValorFijo = ValorFijo;
                attCopia.ValorMax = ValorMax;
                attCopia.ValorMin = ValorMin;
                attCopia.Xpath = Xpath;
                return attCopia;
            }
        }

        /// <summary>
        /// Models an element: its attributes, child elements, occurrence bounds and the Xpath used
        /// for lookups.
        /// </summary>
        public class TipoNodo
        {
            public string ID;
            public List<TipoAtributo> Atributos;
            public List<TipoNodo> NodosHijo;
            public string Nombre;
            public string TipoBase;
            public TipoNodo Padre;
            public string Xpath;
            public string Prefijo;
            public string OcurrenciasMax;
            public string OcurrenciasMin;
            public bool Condicional;
            public List<string> Anotaciones;

            public TipoNodo()
            {
                // Both bounds default to "1", like XSD's minOccurs and maxOccurs.
                OcurrenciasMax = "1";
                OcurrenciasMin = "1";
                Atributos = new List<TipoAtributo>();
                NodosHijo = new List<TipoNodo>();
                Anotaciones = new List<string>();
            }
            /// <summary>
            /// Shallow copy: the copy shares Atributos, NodosHijo and Anotaciones with the
            /// original, and TipoBase and ID are left unset.
            /// </summary>
            public TipoNodo Copiar()
            {
                TipoNodo nodoCopia = new TipoNodo();
                nodoCopia.Anotaciones = Anotaciones;
                nodoCopia.Atributos = Atributos;
                nodoCopia.Condicional = Condicional;
                nodoCopia.OcurrenciasMax = OcurrenciasMax;
                nodoCopia.OcurrenciasMin = OcurrenciasMin;
                nodoCopia.NodosHijo = NodosHijo;
                nodoCopia.Nombre = Nombre;
                nodoCopia.Padre = Padre;
                nodoCopia.Prefijo = Prefijo;
                nodoCopia.Xpath = Xpath;
                return nodoCopia;
            }
        }

        /// <summary>
        /// Models one read schema: its prefix, namespaces, named simple and complex types, and root
        /// element tree.
        /// </summary>
        public class TipoEsquema
        {
            public string Nombre;
            public string Prefijo;

            public string TargetNamespace;
            public string Localizacion;
            public TipoNodo NodoRaiz;
            public List<TipoNamespace> Namespaces;

            public List<TipoEsquema> EsquemasImportados;

            public List<TipoAtributo> TiposSimples;
            public List<TipoNodo> TiposComplejos;
            public AdminErrores Errores;

            public TipoEsquema()
            {
                // The empty placeholder root lets ImprimirDetallesTexto test its name even for
                // schemas without a root element.
                NodoRaiz = new TipoNodo();
                Namespaces = new List<TipoNamespace>();
                EsquemasImportados = new List<TipoEsquema>();
                TiposSimples = new List<TipoAtributo>();
                TiposComplejos = new List<TipoNodo>();
                // Each schema builds its own AdminErrores, which reloads the messages resource.
                Errores = new AdminErrores();
            }
        }

        /// <summary>
        /// One prefix and namespace pair taken from an xmlns: declaration.
        /// </summary>
        public class TipoNamespace
        {
            public string Prefijo;
            public string Namespace;
            public TipoNamespace() { }
        }

        /// <summary>
        /// Turns numeric error codes into text from a messages document embedded in the assembly.
        /// </summary>
        public class AdminErrores
        {
            public List<string> Mensajes;
            protected XmlDocument xmlMessages;
            public AdminErrores()
            {
                Mensajes = new List<string>();
                xmlMessages = new XmlDocument();
                Assembly asm = Assembly.GetExecutingAssembly();
                // FullName begins with the simple name before the first comma; for an assembly
                // named X the resource loaded is "X.Xmls.MensajesError.xml". If it is missing the
                // stream is null and loading fails, so this constructor, and XSDAdmin and
                // TipoEsquema with it, need that resource.
                string asName = asm.FullName.Split(',')[0];
                asName += ".Xmls" ;
                xmlMessages.Load(asm.GetManifestResourceStream(asName + ".MensajesError.xml"));
            }

            public void Agregar(int numTipoError, TipoNodo objeto)
            {
                // Node codes are padded to three digits: code 1 looks up id "001". An unknown id
                // adds nothing. The det text receives the node name as {0} and its Xpath as {1}.
                XmlNodeList messages = xmlMessages.SelectNodes(string.Format("/messages/message[@id='{0}']",numTipoError.ToString("000")));
                if (messages.Count != 0)
                {
                    string msg;
                    if (objeto != null) msg = messages[0].Attributes["msg"].Value + " " + string.Format(messages[0].Attributes["det"].Value, objeto.Nombre, objeto.Xpath);
                    else msg = messages[0].Attributes["msg"].Value + " " +  messages[0].Attributes["det"].Value;
                    Mensajes.Add(msg);
                }
            }

            public void Agregar(int numTipoError, TipoAtributo objeto, string valorIncorrecto = "")
            {
                // Attribute codes are not padded, so code 7 looks up id "7". The det text receives
                // the name as {0}, the Xpath as {1}, and as {2} the value callers pass: the fixed
                // value, pattern, base type or limit.
                XmlNodeList messages = xmlMessages.SelectNodes(string.Format("/messages/message[@id='{0}']",numTipoError.ToString()));
                if (messages.Count != 0)
                {
                    string msg = messages[0].Attributes["msg"].Value + " " + string.Format(messages[0].Attributes["det"].Value, objeto.Nombre, objeto.Xpath, valorIncorrecto);
                    Mensajes.Add(msg);
                }
            }
        }
        
    }
}
