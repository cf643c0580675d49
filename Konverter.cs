/*
 * Checks an EAD finding-aid XML document for a titleproper element and for a collection or class
 * level, and builds a repaired copy when either is missing. ConvertFromFaustToArchiveNRW resets
 * the shared xDocCorrected field, runs CheckIfEADCorrect, and returns the input or that field. The
 * check must therefore run before the field is read. The check strips namespace declarations by
 * converting between XDocument and XmlDocument, then scans a detached XElement copy. It adds the
 * missing pieces through AddElementToDocument or by moving did elements into new c01 and c02
 * wrappers. The other helpers percent-encode link text and pull a number out of a signature.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Text.RegularExpressions;

namespace METS
{
    public class Konverter
    {
        private XDocument xDoc;
        public XDocument XDocument { get { return xDoc; } set { xDoc = value; } }
        /// <summary>
        /// Repaired document written by CheckIfEADCorrect; it is only filled with content after a
        /// check that returned false.
        /// </summary>
        private XDocument xDocCorrected;

        /// <summary>
        /// Re-parses the serialized text, so the returned element is an independent copy and edits
        /// to it never reach xDoc.
        /// </summary>
        public XElement XDocumentToXElement(XDocument xDoc)
        {
            return XElement.Parse(xDoc.ToString());
        }
        public XDocument ToXDocument(XmlDocument xmlDocument)
        {
            using (var nodereader = new XmlNodeReader(xmlDocument))
            {
                // Skips any prolog nodes such as the XML declaration, so loading starts at the
                // root element.
                nodereader.MoveToContent();
                return XDocument.Load(nodereader);
            }
        }

        public XDocument ConvertFromFaustToArchiveNRW(XDocument xDocFromFaust, XmlDocument xmlFileExt)
        {
            // If the check returns true, the input is returned unchanged. If it returns false, the
            // caller gets the copy built by the check, whose namespace declarations have been
            // stripped.
            XDocument xDocNew = new XDocument();
            xDocCorrected = new XDocument();
            if (CheckIfEADCorrect(xDocFromFaust, xmlFileExt))
            {
                xDocNew = xDocFromFaust;
            }
            else
            {
                xDocNew = xDocCorrected;
            }

            return xDocNew;
        }




        public XNamespace GetNameSpaces(XDocument xDoc,XmlDocument xmlDoc)
        {
            XNamespace ns;
            // After RemoveNS the default namespace is normally empty. A prefixed ead declaration
            // can survive, so if the root text uses "ead:" the namespace bound to that prefix is
            // taken, falling back to the empty default.
            if (xDoc.Root.GetDefaultNamespace().ToString() == string.Empty && xDoc.Root.ToString().Contains("ead:"))
            {
                ns = xDoc.Root.GetNamespaceOfPrefix("ead") ?? xDoc.Root.GetDefaultNamespace();
            }
            else
            {
                ns = xDoc.Root.GetDefaultNamespace();
            }

            XPathNavigator nav = xmlDoc.CreateNavigator();
            XmlNamespaceManager nsMgr = new XmlNamespaceManager(nav.NameTable);
            nsMgr.AddNamespace(ns.NamespaceName, ns.NamespaceName);
            return ns;
        }

        public XmlDocument RemoveNS(XmlDocument doc)
        {
            string xml = doc.OuterXml;
            // The character class matches only colons and the letters x, s and d, so xmlns= and
            // xmlns:xsd= are removed while other prefixed declarations stay. The value is matched
            // lazily up to the next quote.
            string xmlNoNs = Regex.Replace(xml,
            @"xmlns[:xsd]*="".*?""", "");
            XmlDocument xdocNoNs = new XmlDocument();
            xdocNoNs.LoadXml(xmlNoNs);
            return xdocNoNs;
        }
        public XmlDocument ToXmlDocument(XDocument xDocument)
        {
            var xmlDocument = new XmlDocument();
            // CreateReader yields no declaration node, so it is rebuilt from xDocument.Declaration
            // and put in front of the first child.
            using (var reader = xDocument.CreateReader())
            {
                xmlDocument.Load(reader);
            }

            XDeclaration declaration = xDocument.Declaration;
            if (declaration != null)
            {
                XmlDeclaration xmldecl;
                xmldecl = xmlDocument.CreateXmlDeclaration(declaration.Version, declaration.Encoding, declaration.Standalone);

                xmlDocument.InsertBefore(xmldecl, xmlDocument.FirstChild);
            }
            return xmlDocument;
        }
        public bool CheckIfEADCorrect(XDocument xDocToCheck, XmlDocument xDoc)
        {
            Dictionary<string, string> lst = new Dictionary<string, string>();

            bool blCorrect = true;
            // The round trip reassigns the parameter, so the caller's document is never modified;
            // the title fix below is applied to this copy.
            XmlDocument xDocNoNS = RemoveNS(ToXmlDocument(xDocToCheck));
            xDocToCheck = ToXDocument(xDocNoNS);
            // xConvert is a separate copy, so a titleproper added to xDocToCheck later does not
            // appear in it; the re-parse before the c01 repair accounts for that.
            XElement xConvert = XDocumentToXElement(xDocToCheck);
            XNamespace ns = GetNameSpaces(xDocToCheck, xDoc);
            IEnumerable<XElement> list = from el in xConvert.DescendantsAndSelf()
                           select el;
            // Each key is set once no matter how often it occurs. titleproper means a titleproper
            // exists, c02 means some level is file, and c01 means some level is class or
            // collection.
            foreach (XElement el in list)
            {

                if (el.Name == ns + "titleproper")
                {
                    if (!lst.ContainsKey("titleproper"))
                    {
                        lst.Add("titleproper", "true");
                    }
                }
                if (el.Attribute("level") != null)
                {
                    // Level values are compared in upper case, so "File" and "FILE" both count;
                    // other values such as "series" set nothing.
                    if (el.Attribute("level").Value.ToUpper() == "FILE")
                    {
                        if (!lst.ContainsKey("c02"))
                        {
                            lst.Add("c02", "true");
                        }

                    }
                    if (el.Attribute("level").Value.ToUpper() == "CLASS" || el.Attribute("level").Value.ToUpper() == "COLLECTION")
                    {
                        if (!lst.ContainsKey("c01"))
                        {
                            lst.Add("c01", "true");
                        }

                    }
                }
            }

            if (!lst.ContainsKey("titleproper"))
            {
                blCorrect = false;

                // Finds each archdesc's did/unittitle text, using "" when there is no unittitle.
                // Only the first result is used, because of the break below.
                var leList = from el in xConvert.DescendantsAndSelf()
                                      where el.Name == ns + "archdesc"
                                      select new
                                      {
                                          Title = el.Element(ns + "did").Element(ns + "unittitle") != null ? 
                                             el.Element(ns + "did").Element(ns + "unittitle").Value : ""
                                      };
                if (leList.Count() > 0)
                {
                    foreach (var item in leList)
                    {
                        // The expanded name string "{namespace}titleproper" is turned back into an
                        // XName by the XElement constructor. First requires at least one titlestmt
                        // in the document.
                        AddElementToDocument((ns + "titleproper").ToString(), item.Title, xDocToCheck, new List<Entry>(), xDocToCheck.Descendants(ns + "titlestmt").First());
                        break;
                    }

                }
                else
                { 
                    AddElementToDocument((ns + "titleproper").ToString(), "Dummytitle", xDocToCheck, new List<Entry>(), xDocToCheck.Descendants(ns + "titlestmt").First());
                }
                // If c01 is also missing, this value is replaced below by a document that includes
                // the title fix through the re-parse at 184.
                xDocCorrected = xDocToCheck;
            }
            if (!lst.ContainsKey("c01"))
            {
                blCorrect = false;
                XElement xElemCollection = new XElement(ns + "c01");
                XAttribute xattrLvl = new XAttribute("level", "collection");
                xElemCollection.Add(xattrLvl);
                xConvert = XDocumentToXElement(xDocToCheck);
                // ToList takes a snapshot because the loop removes did elements from the tree, and
                // that would break lazy iteration over Descendants.
                List<XElement> leList = xConvert.Descendants(ns + "did").ToList();
                XElement xDidlist = new XElement(ns + "did");
                foreach (XElement xDid in leList)
                {
                    if (xDid.Element(ns + "unitid") != null)
                    {
                        // When no file level exists, each did with a unitid gets its own new c02
                        // level="file" wrapper. Otherwise the did goes straight into c01.
                        if (!lst.ContainsKey("c02"))
                        {
                            XElement xElemC02 = new XElement(ns + "c02");
                            XAttribute xattrC02 = new XAttribute("level", "file");
                            xElemC02.Add(xattrC02);
                            // Adding an element that still has a parent adds a clone, so the
                            // Remove that follows deletes the original from xConvert and the did
                            // ends up moved.
                            xElemC02.Add(xDid);
                            xElemCollection.Add(xElemC02);
                            xDid.Remove();
                        }
                        else
                        {
                            xElemCollection.Add(xDid);
                            xDid.Remove();
                        }
                    }
                    else
                    {
                        // A did without a unitid but with a unittitle is not removed. The last
                        // such did is cloned as the first child of c01.
                        if (xDid.Element(ns + "unittitle") != null)
                        {
                            xDidlist = xDid;
                        }
                    }
                }
                // xDidlist starts as an empty did, so if no title-only did is found, an empty did
                // leads the new collection.
                if (xDidlist != null)
                {
                    xElemCollection.AddFirst(xDidlist);
                }
                // archdesc must be a direct child of the root element. A dsc is created under it
                // if it is absent, and then the collection is appended.
                XElement xDsc = xConvert.Element(ns + "archdesc").Element(ns + "dsc");
                if (xDsc == null)
                {
                    xDsc = new XElement(ns + "dsc");
                    xConvert.Element(ns + "archdesc").Add(xDsc);
                }
                xDsc.Add(xElemCollection);
                xDocCorrected = XDocument.Parse(xConvert.ToString());
            }
            return blCorrect;
        }

        /// <summary>
        /// Ermittlet ob strSignatur einem nummerierten Nachlass angehoert. Falls ja, wird die Ziffer nach dem Unterstrich
        /// als String zurueckgegeben (leer, wenn sie keine Zahl ist). Falls nein wird der String urspruenglich zurueckgegeben.
        /// </summary>
        /// <param name="strSignatur">Signatur zu testen.</param>
        /// <param name="clsFile">Klasse eporieren zB Batchverarbeitung.</param>
        /// <returns></returns>
        public string CheckIfNumeric(string strSignatur, FileValues clsFile)
        {
            string numberAsString = string.Empty;
            // The number is extracted only in batch mode. For example, "NL_007" gives split[1] =
            // "007", which parses, and is returned as "7". "NL_A1" gives "".
            if (strSignatur.Contains("_") && clsFile.Batch == true)
            {
                
                string strParsed = "";
                string[] split = new string[5];
                split = strSignatur.Split(new char[] { '_' });
                strParsed = split[1];
                if (IsInt(strParsed))
                {
                    int? nbr = 0;
                    // Round-tripping through int normalizes the text, dropping leading zeros and a
                    // plus sign.
                    nbr = Convert.ToInt32(strParsed);
                    numberAsString = nbr.ToString();
                }
            }
            else
            {
                numberAsString = strSignatur;
            }
            return numberAsString;
        }

        public string ReplaceLinkValue(string sString)
        {
            string outputString;
            // Each listed character is replaced by its UTF-8 percent encoding, so "Akte Müller"
            // becomes "Akte%20M%C3%BCller". Other characters, including '%', are left as they are.
            string[] searchString = { "ä", "ö", "ü", "ß", "Ä", "Ö", "Ü", "ÿ", " " };
            Dictionary<string, string> objDict = new Dictionary<string, string>();
            try
            {
                objDict.Add("ü", "%C3%BC");
                objDict.Add("Ü", "%C3%9C");
                objDict.Add("ä", "%C3%A4");
                objDict.Add("Ä", "%C3%84");
                objDict.Add("ö", "%C3%B6");
                objDict.Add("Ö", "%C3%96");
                objDict.Add("ß", "%C3%9F");
                objDict.Add("ÿ", "%C3%BF");
                objDict.Add(" ", "%20");

                outputString = "";
                string outStr = "";
                outStr = sString;

                if (outStr == outputString || outputString == string.Empty)
                {
                    foreach (string s in searchString)
                    {
                        if (outStr.Contains(s) && objDict.ContainsKey(s))
                        {
                            outStr = outStr.Replace(s, objDict[s]);
                        }
                    }
                    outputString = outStr;
                }
            }
            catch (Exception)
            {
                outputString = sString;
            }
            return outputString;
        }

        /// <summary>
        /// strName may be an expanded "{namespace}local" name. A null parent adds the element at
        /// document level, where an XDocument accepts only one root element. The same document
        /// instance is returned.
        /// </summary>
        public XDocument AddElementToDocument(string strName, string strValue, XDocument xDocToModify, List<Entry> lsAttribute, XElement xElemParent)
        {
            XElement xElement = new XElement(strName, strValue);
            if (lsAttribute.Count > 0)
            {
                AddAttributeToElement(xElement, lsAttribute);
            }
            if (xElemParent == null)
            {
                xDocToModify.Add(xElement);
            }
            else
            {
                xElemParent.Add(xElement);
            }
            return xDocToModify;
        }

        public bool IsInt(string s)
        {
            int num = 0;
            return int.TryParse(s, out num);
        }

        /// <summary>
        /// Each entry adds a new attribute or overwrites an existing one, so when keys repeat, the
        /// last value wins.
        /// </summary>
        private XElement AddAttributeToElement(XElement xElemToModify, List<Entry> lsAttribute)
        {
            foreach (Entry entry in lsAttribute)
            {
                if (xElemToModify.Attribute(entry.Key.ToString()) == null)
                {
                    XAttribute xAttribute = new XAttribute(entry.Key.ToString(), entry.Value.ToString());
                    xElemToModify.Add(xAttribute);
                }
                else
                {
                    xElemToModify.SetAttributeValue(entry.Key.ToString(), entry.Value.ToString());
                }
            }
            return xElemToModify;
        }
    }
}
