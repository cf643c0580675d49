/*
 * Builds METS XML documents for folders of scanned images from a loaded template, then links them
 * back into an EAD or SAFT finding aid. LoadXML stores the template. EditXML walks a list of
 * paths: an entry that is not an existing file opens a section, and each JPG or TIF file becomes
 * entries in the enabled DEFAULT, MAX, MIN and THUMBS groups, a page div under physSequence and
 * smLink entries in structLink. EditMetadata copies finding-aid metadata, keyed by signature, into
 * header and MODS fields; SaveDoc then writes mets.xml and WriteBack records its link in the
 * finding aid. State passes through fields (counter, file ID, directory, last file ID), so EditXML
 * must follow LoadXML, and CreateFileGrp and BuildStructure depend on its loop.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Net;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;


namespace METS
{
    /// <summary>
    /// Fields keep their values between calls. EditXML resets the counters, dictFileIDs and the
    /// directory fields at its start. extInfosDict is only replaced when a finding aid is
    /// configured, and arrFID keeps whatever length it has grown to.
    /// </summary>
    public class XML
    {
        #region private

        /// <summary>
        /// Holds the prefixes mets, mods, ead, xlink and dv. It is only created inside EditXML, so
        /// EditMetadata's XPath queries rely on EditXML having run first in the same instance.
        /// </summary>
        XmlNamespaceManager manager;

        XNamespace nsMETS;
        /// <summary>
        /// Document element captured by EditXML. EditMetadata runs its relative XPath queries
        /// (metsHdr, amdSec, dmdSec) from here rather than from the document node.
        /// </summary>
        XmlNode root;
        /// <summary>
        /// Template loaded by LoadXML. EditXML assigns the same instance to xmlDocReady, so every
        /// edit made through either field changes this one document.
        /// </summary>
        XmlDocument xmlDoc;
        /// <summary>
        /// The document all new elements and attributes are created from and that SaveDoc writes.
        /// It is the same object as xmlDoc, so nodes created from it can be appended anywhere in
        /// the template.
        /// </summary>
        XmlDocument xmlDocReady;
        /// <summary>
        /// Logical div with ID "LOG", found in the template by EditXML. Section divs are appended
        /// to it or to its last child, and EditMetadata overwrites its LABEL attribute.
        /// </summary>
        XmlNode xmlLogic;

        /// <summary>
        /// Shared converter used for ReplaceLinkValue on every generated link and for
        /// CheckIfNumeric on signatures before write-back.
        /// </summary>
        Konverter KonvTool = new Konverter();
        /// <summary>
        /// Starts with one slot. CreateFileGrp grows it by one per call and stores the current file
        /// ID at index inCounter; EditXML clears its contents for each entry but never shrinks it.
        /// </summary>
        string[] arrFID = new string[1];
        bool blisNavi;
        string strImageFolder;
        /// <summary>
        /// Page ID of the form "ID_" plus a ten-digit counter. CreateFileGrp sets it, and EditXML
        /// reads it afterwards for the page div ID, the fptr FILEIDs and the xlink:to of smLinks.
        /// </summary>
        string strFID;
        /// <summary>
        /// Most recent page ID written by CreateFileGrp. BuildStructure uses it as xlink:to, and
        /// EditXML's section check treats an empty value as "no page yet in this section".
        /// </summary>
        string strLastFile;
        string strImage;
        /// <summary>
        /// Extension token found by EditXML for the current file, keeping the case it had in the
        /// file name. CreateFileGrp maps it to a MIME type.
        /// </summary>
        string strEndung;
        string[] arrImages;
        /// <summary>
        /// Path segments of curDir without empty parts; the last one is the folder name placed in
        /// generated links.
        /// </summary>
        string[] Folder;
        /// <summary>
        /// The latest list entry that was not an existing file, i.e. the directory whose images
        /// follow. It is the save target in batch mode and the source of the folder segment in
        /// links.
        /// </summary>
        string curDir;
        /// <summary>
        /// Current section name. It is set from navigation entries, from the last segment of curDir
        /// or a mapping in CreateFileGrp, or by BuildStructure. An empty value suppresses section
        /// divs and smLinks.
        /// </summary>
        string strDir;
        /// <summary>
        /// One-based page number within the current document. Only image files increment it, and
        /// batch mode resets it to 0 after each save, so IDs restart at ID_0000000001 per mets.xml.
        /// </summary>
        int inCounter;

        /// <summary>
        /// Finding-aid metadata keyed by signature, plus an "ERROR" entry carrying the read status.
        /// It stays null until a finding aid has been read.
        /// </summary>
        Dictionary<string, ExtMetaInfos> extInfosDict;
        /// <summary>
        /// Maps an image file name (only names containing "JPG") to its page ID. The first ID
        /// stored for a name wins. The final navigation pass uses it to link sections to pages.
        /// </summary>
        Dictionary<string, string> dictFileIDs;

        /// <summary>
        /// Finding aid as loaded from disk or over HTTP. Reading, write-back and the signature
        /// lists each reload it before use.
        /// </summary>
        XmlDocument xmlFileExt;
        /// <summary>
        /// Status returned by EditXML. It is set to Edit at the start and turned to OK by the first
        /// existing file, and SaveDoc, ReadMetaDataFromFile and WriteBack may overwrite it.
        /// </summary>
        ErrorTypeValue errValue;

        StreamWriter swWriter;

        /// <summary>
        /// Writes the log and checks directories. It needs its own Writer and SetValues before
        /// logging, which EditXML supplies.
        /// </summary>
        FileDll FileClass = new FileDll();
        #endregion

        #region public Properties
        /// <summary>
        /// Das StreamWriter Objekt für das Log File
        /// </summary>
        public StreamWriter Writer
        {
            get { return swWriter; }
            // Also hands the stream to FileClass, so log output from this class and from FileClass
            // goes to the same writer.
            set { swWriter = value; FileClass.Writer = value; }
        }
        public XmlDocument Doc
        {


            // Returns the template itself, not a copy, so a caller sees all edits made by EditXML.
            get { return xmlDoc; }
            set { xmlDoc = value; }
        }

        public XmlDocument WriteableDoc
        {
            // Same instance as Doc after EditXML has run; before that it is whatever the caller
            // assigned.
            get { return xmlDocReady; }
            set { xmlDocReady = value; }
        }

        public string ImageFolder
        {
            get { return strImageFolder; }
            set { strImageFolder = value; }
        }

        public Boolean isNavi
        {
            // Navigation mode, in which list entries have the form level%label%…%path. EditXML
            // derives it from the first list entry only.
            get { return blisNavi; }
            set { blisNavi = value; }
        }

        /// <summary>
        /// Steuermerker für Meldungsstufen innerhalb der DLL
        /// </summary>
        public ErrorTypeValue SetError
        {
            // Exposes the same status field that EditXML returns, so write-back results set by
            // WriteBack can be read here.
            get { return errValue; }
            set { errValue = value; }
        }


        #endregion

        #region public Function

        /// <summary>
        /// Loads into a fresh document and only then replaces xmlDoc, so a failed load leaves the
        /// previous template in place. Exceptions are rethrown, so whenever the method returns, it
        /// returns true.
        /// </summary>
        public bool LoadXML(string Vorlage)
        {
            bool blreturn = false;

            try
            {
                XmlDocument xmlDocSFileLoad = new XmlDocument();
                xmlDocSFileLoad.Load(Vorlage);
                xmlDoc = xmlDocSFileLoad;
                blreturn = true;
            }
            catch (Exception)
            {

                throw;
            }

            return blreturn;
        }

        /// <summary>
        /// Hauptinitialisierung und Methodenaufruf für die einzelnen Dateien
        /// </summary>
        /// <param name="clsFileValues">Klasse mit den Settings vom Konsolenprogramm</param>
        /// <returns></returns>
        public ErrorTypeValue EditXML(FileValues clsFileValues)
        {

            // ***************************************************
            // * Variablendeklaration                            *
            // * Ermitteln der Default-Werte aus klsFileValues   *
            // * Anlagen der Filegroup-Nodes                     *
            // ***************************************************

            string strInternetDir = clsFileValues.InternetDir;

            // Each entry is either a plain path or, in navigation mode, "level%label%…%path". The
            // loop below casts every entry to string, so non-string items would fail there.
            List<Object> Images = clsFileValues.Images;
            // Section divs get ORDER values counting up from this start value, one per section
            // opened.
            int inOrder = 2;
            int inType = 0;
            string strType = "";

            inCounter = 0;
            // Stays Edit until an existing file is processed; then it becomes OK unless a later
            // step set another value.
            errValue = ErrorTypeValue.Edit;
            dictFileIDs = new Dictionary<string, string>();
            string strCurrentFile = "";
            // True after a section was opened and before any image followed. It stops a second
            // batch save for back-to-back directory entries, and the final pass only runs when it
            // is false.
            bool blSetSec = false;
            curDir = "";
            strDir = "";
            // Counts every list entry, directories and files alike, and is compared with
            // Images.Count before the final pass.
            int inFolderCounter = 0;


            strLastFile = "";


            #region Initialisierung Variable Logfile

            // FileClass must get the settings and the writer before the first WriteLogFile call
            // below.
            FileClass.SetValues = clsFileValues;
            FileClass.Writer = Writer;

            FileClass.WriteLogFile("Edit_XML", "Beginn Verarbeitung");
            FileClass.WriteLogFile("Edit_XML", "Konfigdatei:");
            FileClass.LogSerializer(clsFileValues);

            #endregion

            xmlDocReady = xmlDoc;

            // Built on this document's name table. EditMetadata reuses it, so it has to exist
            // before metadata is edited.
            manager = new XmlNamespaceManager(xmlDocReady.NameTable);
            manager.AddNamespace("mets", "http://www.loc.gov/METS/");
            manager.AddNamespace("mods", "http://www.loc.gov/mods/v3");
            manager.AddNamespace("ead", "http://www.loc.gov/ead/ead.xsd");
            manager.AddNamespace("xlink", "http://www.w3.org/1999/xlink");
            manager.AddNamespace("dv", "http://dfg-viewer.de/");


            nsMETS = "http://www.loc.gov/METS/";



            root = xmlDocReady.DocumentElement;

            // The four file groups and structLink are looked up by USE value. Batch mode calls
            // RemoveAll on them without null checks, so the template must contain all of them.
            XmlNode FileGrpDef = root.SelectSingleNode("mets:fileSec/mets:fileGrp[@USE='DEFAULT']", manager);
            XmlNode FileGrpMax = root.SelectSingleNode("mets:fileSec/mets:fileGrp[@USE='MAX']", manager);
            XmlNode FileGrpMin = root.SelectSingleNode("mets:fileSec/mets:fileGrp[@USE='MIN']", manager);
            XmlNode FileGrpTmb = root.SelectSingleNode("mets:fileSec/mets:fileGrp[@USE='THUMBS']", manager);

            XmlNode structLink = root.SelectSingleNode("mets:structLink", manager);

            // Für Referenz
            XmlNode xmlDaoRef = root.SelectSingleNode("mets:amdSec/mets:digiprovMD/mets:mdWrap/mets:xmlData/dv:links/dv:reference", manager);
            // The reference and presentation nodes are optional; both are null-checked before OPAC
            // and Presentation are written into them.
            XmlNode xmlDaoPres = root.SelectSingleNode("mets:amdSec/mets:digiprovMD/mets:mdWrap/mets:xmlData/dv:links/dv:presentation", manager);


            // Detached placeholders. If the template has no physSequence div or no LOG div, these
            // new elements stay in use and pages or sections appended to them never reach the
            // document.
            XmlNode xmlDiv = xmlDocReady.CreateElement("mets", "div", "http://www.loc.gov/METS/");
            xmlLogic = xmlDocReady.CreateElement("mets", "div", "http://www.loc.gov/METS/");

            // Matches by the qualified name "mets:div", so the template has to use the mets prefix
            // for these elements.
            XmlNodeList xmlList = xmlDoc.GetElementsByTagName("mets:div");
            XmlNodeList xmlSeqList = xmlDoc.GetElementsByTagName("mets:structMap");


            string strMetaDir = "";
            string strSigMeta = "";

            #region Ermitteln Pfad ohne Unterordner
            // Takes the last non-empty path segment, e.g. "C:\scan\A-1\" splits to "C:", "scan",
            // "A-1", "" and yields "A-1". That segment serves as the default directory name and
            // signature for metadata.
            string[] arrMDir = clsFileValues.ImageFolder.Split(new char[] { Path.DirectorySeparatorChar });
            arrMDir = ClearEmptyElements(arrMDir);

            strMetaDir = arrMDir[arrMDir.Count() - 1];
            strSigMeta = strMetaDir;
            #endregion

            #region Mapping verarbeiten
            string strMetaMapDir = "";
            FileClass.WriteLogFile("Edit_XML", "Beginn Prüfung Mapping");

            // A mapping entry for the exact ImageFolder string replaces the directory name used
            // for metadata; strSigMeta keeps the unmapped folder name.
            strMetaMapDir = CheckIfMapped(clsFileValues.ImageFolder, clsFileValues);
            FileClass.WriteLogFile("Edit_XML", "Ende Prüfung Mapping " + strMetaMapDir);
            if (strMetaMapDir != clsFileValues.ImageFolder)
            {
                strMetaDir = strMetaMapDir;
            }

            #endregion

            #region Foreach Block
            try
            {


                #region Einlesen Aufgabencode
                // Metadata is read only when a finding aid path is set. Otherwise extInfosDict
                // keeps its previous value, null on first use.
                if (clsFileValues.EAD != "")
                {
                    FileClass.WriteLogFile("Edit_XML", "Beginn Lesen Meta");
                    extInfosDict = ReadMetaDataFromFile(clsFileValues);
                    FileClass.WriteLogFile("Edit_XML", "Ende Lesen Meta");
                }
                #endregion

                #region Zuordnung xmlSeq und xmlRoot
                foreach (XmlNode xmlNode in xmlList)
                {

                    FileClass.WriteLogFile("Edit_XML", "Ermitteln physSequence");
                    // Takes the first div with TYPE physSequence. Every div checked before it must
                    // carry a TYPE attribute, since the indexer returns null for a missing one.
                    if (xmlNode.Attributes["TYPE"].Value == "physSequence")
                    {
                        xmlDiv = xmlNode;
                        FileClass.WriteLogFile("Edit_XML", "Knoten physSequence ermittelt");
                        break;
                    }
                }

                foreach (XmlNode xmlNode in xmlList)
                {
                    FileClass.WriteLogFile("Edit_XML", "Ermitteln LOG");
                    // Same scan for the div whose ID is "LOG"; each div checked before the match
                    // must have an ID attribute.
                    if (xmlNode.Attributes["ID"].Value == "LOG")
                    {
                        xmlLogic = xmlNode;
                        FileClass.WriteLogFile("Edit_XML", "Ermitteln LOG beendet");
                        break;

                    }
                }
                #endregion

                // ***************************************************
                // * Foreach-Block über Images                       *
                // *                                                 *
                // * direkte Verarbeitung der Bilddateien            *
                // * Erzeugen der notwendigen Knotenpunkte           *
                // *                                                 *
                // ***************************************************

                #region foreach Images

                FileClass.WriteLogFile("Edit_XML", "Ermitteln Bilddateien starten");

                // ****************************
                // Navigator bestimmen
                // ****************************
                if (Images[0] != null && Images[0].ToString().Contains('%'))
                {
                    // Only the first entry decides the mode, and Images must hold at least one
                    // entry because index 0 is read unguarded.
                    isNavi = true;
                }
                else
                {
                    isNavi = false;
                }

                foreach (string strImages in Images)
                {
                    #region Ermitteln Navi
                    string[] arrImg = new string[4];
                    if (strImages.Contains("%"))
                    {

                        // Example: "1%Part A%C:\scan\VZ1" gives level 1, label "Part A" and path
                        // "C:\scan\VZ1"; the path is always the last field, however many fields
                        // there are.
                        arrImg = strImages.Split('%');
                        inType = Convert.ToInt32(arrImg[0]);
                        strType = arrImg[1];
                        strCurrentFile = arrImg[arrImg.Length - 1];

                    }
                    else
                    {
                        // Plain entries get level 0 and no label; the whole string is the path.
                        inType = 0;
                        strType = "";
                        strCurrentFile = strImages;
                    
                    }
                    #endregion
                    
                    // Only a placeholder: it is cleared here and replaced by the split of the file
                    // name in the extension search.
                    string[] arrEndung = new string[10];


                    // Fresh elements for each entry. xmlFPtr becomes the page div of this entry,
                    // so earlier pages are not touched.
                    XmlNode xmlFile = xmlDocReady.CreateElement("mets", "file", "http://www.loc.gov/METS/");
                    XmlNode xmlFLocate = xmlDocReady.CreateElement("mets", "FLocat", "http://www.loc.gov/METS/");
                    XmlNode xmlFPtr = xmlDocReady.CreateElement("mets", "div", "http://www.loc.gov/METS/");
                    // Counted before any branch, so every entry adds one whether it is a
                    // directory, an image or another file.
                    inFolderCounter = inFolderCounter + 1;
                    strFID = "";
                    strEndung = "";

                    if (arrEndung.Length > 0)
                    {
                        Array.Clear(arrEndung, 0, arrEndung.Length);

                    }

                    if (arrFID.Length > 0)
                    {
                        Array.Clear(arrFID, 0, arrFID.Length);

                    }

                    #region Initialisierung bei Batchverarbeitung

                    //
                    // bisher nur für Batch
                    // bei Navigatorverarbeitung erst nach Abschluss der Initialisierung
                    //


                    #region Wenn nicht-Jpg, dann Sektionsmerker

                    FileClass.WriteLogFile("Edit_XML", "Prüfen Datei Exists");
                    // An entry that is not an existing file is taken as a directory or section
                    // marker. This branch closes the previous section and prepares the document
                    // for the next one.
                    if (!File.Exists(strCurrentFile))
                    {
                        //
                        // Datei kann nicht gefunden werden
                        // Hier liegt die Möglichkeit der Sektionsbildung 
                        //

                        #region Abschluss von vorherigen Dateigruppe

                        //
                        // Prüfen ob ein vorheriges Verzeichnis begonnen wurde
                        //
                        if (isNavi && !strCurrentFile.ToUpper().Contains("JPG"))
                        {
                            // In navigation mode every non-JPG entry names the section directly;
                            // the whole path is used as section name.
                            strDir = strCurrentFile;

                        }

                        // An empty strDir means no section is known yet. For the first plain
                        // directory nothing is closed; CreateFileGrp sets strDir once the first
                        // image arrives.
                        if (strDir.Length > 0)
                        {
                            FileClass.WriteLogFile("Edit_XML", "Verzeichnisname gefüllt");
                            // In batch mode, once the previous section has had an image, its
                            // metadata is edited and the document saved into the previous
                            // directory. The counters are then reset so the next mets.xml starts
                            // again at page 1.
                            if (!blSetSec && clsFileValues.Batch)
                            {
                                #region Edit Metadaten
                                FileClass.WriteLogFile("Edit_XML", "Edit Metadata starten");
                                EditMetadata(xmlDocReady, clsFileValues, strDir, "");
                                FileClass.WriteLogFile("Edit_XML", "Edit Metadata beenden");
                                #endregion
                                #region Dokument schreiben
                                FileClass.WriteLogFile("Edit_XML", "SaveDoc starten");
                                SaveDoc(curDir, clsFileValues);
                                FileClass.WriteLogFile("Edit_XML", "SaveDoc beenden");
                                #endregion

                                inCounter = 0;
                                strLastFile = "";

                            }
                            FileClass.WriteLogFile("Edit_XML", "Werte füllen");
                            blSetSec = true;


                            // The section div carries strDir as both ID and LABEL, so smLinks from
                            // this section must use the same string as xlink:from.
                            XmlNode SecDiv = xmlDocReady.CreateElement("mets", "div", "http://www.loc.gov/METS/");
                            XmlAttribute SecDivId = xmlDocReady.CreateAttribute("ID");
                            SecDivId.Value = strDir;
                            XmlAttribute SecDivType = xmlDocReady.CreateAttribute("TYPE");
                            SecDivType.Value = "section";
                            XmlAttribute SecDivLabel = xmlDocReady.CreateAttribute("LABEL");
                            SecDivLabel.Value = strDir;
                            XmlAttribute SecDivLabelOrder = xmlDocReady.CreateAttribute("ORDER");
                            SecDivLabelOrder.Value = inOrder.ToString();

                            SecDiv.Attributes.Append(SecDivId);
                            SecDiv.Attributes.Append(SecDivType);
                            SecDiv.Attributes.Append(SecDivLabel);
                            SecDiv.Attributes.Append(SecDivLabelOrder);

                            if (clsFileValues.Navigation)
                            {
                                FileClass.WriteLogFile("Edit_XML", "Navigation anhängen");
                                List<Object> xmlNav = clsFileValues.Images;

                                // Finds every list entry that Expressions.Like matches against the
                                // section name, ignoring case, and keeps the lowest level among
                                // those in "%" form. The start value 99 means "no match".
                                var DivEnumerator = from lnqItem in xmlNav
                                                    where Expressions.Like(lnqItem.ToString(), strDir, RegexOptions.IgnoreCase)
                                                    select lnqItem;

                                inType = 99;
                                foreach (Object Div in DivEnumerator)
                                {

                                    if (Div.ToString().Contains("%"))
                                    {
                                        string[] arrOrderCheck = Div.ToString().Split('%');
                                        if (inType > Convert.ToInt32(arrOrderCheck[0]))
                                        {
                                            inType = Convert.ToInt32(arrOrderCheck[0]);
                                        }

                                    }
                                }

                                // Example: matching levels 2 and 3 give level 2, and the div is
                                // nested in the last child of LOG, or dropped if LOG has no child
                                // yet. Level 0 or 1, or no match (99), appends it directly under
                                // LOG.
                                if (inType > 1 && inType != 99)
                                {

                                    XmlNode xmlLastNode = xmlLogic.LastChild;
                                    if (xmlLastNode != null)
                                    {
                                        xmlLastNode.AppendChild(SecDiv);

                                    }

                                }
                                else
                                {
                                    xmlLogic.AppendChild(SecDiv);
                                }

                                FileClass.WriteLogFile("Edit_XML", "Navigation anhängen beendet");
                            }

                            if (clsFileValues.Batch)
                            {
                                FileClass.WriteLogFile("Edit_XML", "Batch Clear Set beginnen");
                                // RemoveAll drops children and attributes, so physSequence loses
                                // its pages from the saved section; its TYPE attribute is appended
                                // again further down.
                                xmlDiv.RemoveAll();
                                xmlFPtr.RemoveAll();
                                FileClass.WriteLogFile("Edit_XML", "Batch Clear Set beendet");
                            }
                            xmlDocReady = xmlDoc;
                            // Each opened section raises the ORDER given to the next one.
                            inOrder++;
                        }


                        curDir = "";
                        // This directory is where batch mode saves and where CreateFileGrp takes
                        // the folder segment of links.
                        curDir = strCurrentFile;

                        if (clsFileValues.Batch)
                        {
                            FileClass.WriteLogFile("Edit_XML", "Batch Init beginnen");
                            #region Erzeugen der notwendigen Knoten für alle Verarbeitungsvorgänge


                            // Batch mode empties the file groups and structLink for the new
                            // document. RemoveAll also strips attributes, so the USE values are
                            // rebuilt right after.
                            xmlFile.RemoveAll();
                            xmlFLocate.RemoveAll();
                            structLink.RemoveAll();

                            FileGrpDef.RemoveAll();
                            FileGrpMax.RemoveAll();
                            FileGrpMin.RemoveAll();
                            FileGrpTmb.RemoveAll();


                            CreateAttribute(FileGrpDef, FileGrp.Default);

                            CreateAttribute(FileGrpMax, FileGrp.Max);

                            CreateAttribute(FileGrpMin, FileGrp.Min);

                            CreateAttribute(FileGrpTmb, FileGrp.Thumb);

                            FileClass.WriteLogFile("Edit_XML", "Batch Init beenden");

                            #endregion
                        }

                        // A directory entry never becomes a page, so the page div prepared for it
                        // is left empty.
                        xmlFPtr.RemoveAll();



                        #region IDs vergeben
                        
                        // Each directory entry sets the DEFAULT group's ID and USE again.
                        // Appending an attribute whose name already exists replaces the old one,
                        // so no duplicates build up.
                        XmlAttribute xattFegroupID = xmlDocReady.CreateAttribute("ID");
                        xattFegroupID.Value = "mets-fgrp-00001";

                        XmlAttribute xattFegroupUSE = xmlDocReady.CreateAttribute("USE");
                        xattFegroupUSE.Value = "DEFAULT";

                        FileClass.WriteLogFile("Edit_XML", "Filegroup anhängen beginnen");
                        FileGrpDef.Attributes.Append(xattFegroupID);
                        FileGrpDef.Attributes.Append(xattFegroupUSE);
                        FileClass.WriteLogFile("Edit_XML", "Filegroup anhängen beenden");

                        // Restores the TYPE that a batch RemoveAll removed, so the physSequence
                        // lookup still matches in a later run on the same document.
                        XmlAttribute xattDivSet = xmlDocReady.CreateAttribute("TYPE");
                        xattDivSet.Value = "physSequence";

                        FileClass.WriteLogFile("Edit_XML", "xmlSeq anhängen beginnen");
                        xmlDiv.Attributes.Append(xattDivSet);
                        FileClass.WriteLogFile("Edit_XML", "xmlSeq anhängen beenden");

                        FileClass.WriteLogFile("Edit_XML", "Katalogreferenz " + clsFileValues.OPAC);

                        // The catalogue reference and presentation values from the settings are
                        // written into the optional link nodes whenever a directory entry is met.
                        if (xmlDaoRef != null)
                        {
                            xmlDaoRef.InnerText = clsFileValues.OPAC;
                        }

                        FileClass.WriteLogFile("Edit_XML", "Präsentation " + clsFileValues.Presentation);

                        if (xmlDaoPres != null)
                        {
                            xmlDaoPres.InnerText = clsFileValues.Presentation;
                        }
                        #endregion

                        #region Referenzierung von Bildformaten mit fehlenden JPG Werten Beguinn


                        // Gets the last non-empty segment of the new directory, or the whole value
                        // when it has no separator.
                        string strMetaDir_d = "";
                        if (curDir.Contains(Path.DirectorySeparatorChar))
                        {
                            string[] Folder_d = curDir.Split(new char[] { Path.DirectorySeparatorChar });
                            Folder_d = ClearEmptyElements(Folder_d);
                            strMetaDir_d = Folder_d[Folder_d.Count() - 1];
                        }
                        else
                        {
                            strMetaDir_d = curDir;
                        }

                        FileClass.WriteLogFile("Edit_XML", "checkDir :" + strMetaDir_d);
                        FileClass.WriteLogFile("Edit_XML", "Prüfung Datei: " + curDir + ";" + strMetaDir_d + ";" + strDir + ";" + strLastFile);

                        // When FileClass.ExistFiles reports false for the new directory, its
                        // folder name differs from the current section, a page exists and the mode
                        // is not navigation, BuildStructure adds one smLink from the section to
                        // the last page.
                        if (!FileClass.ExistFiles(curDir) && strMetaDir_d != strDir && strLastFile != "" && !isNavi)
                        {

                            BuildStructure(ref structLink, "", "");

                        }
                        #endregion
                    }
                    #endregion
                    #endregion
                    else
                    {
                        #region Verarbeitung mit entsprechender Endung
                        FileClass.WriteLogFile("Edit_XML", "Prüfung auf Dateiendung starten");
                        // Splits on '.' and takes the first token equal to JPG or TIF, ignoring
                        // case; e.g. "C:\VZ1\00000001.jpg" gives "jpg". Any other existing file
                        // gets no entries but still counts and still sets the status to OK.
                        arrEndung = strCurrentFile.Split('.');

                        foreach (string str in arrEndung)
                        {
                            if (str.ToUpper() == "JPG" || str.ToUpper() == "TIF")
                            {
                                strEndung = str;
                                FileClass.WriteLogFile("Edit_XML", "Dateiendung: " + strEndung);
                                break;

                            }

                        }

                        if (strEndung.ToUpper() == "JPG" || strEndung.ToUpper() == "TIF")
                        {
                            // Pages are numbered before the groups are built, so every
                            // CreateFileGrp call for this file sees the same counter.
                            inCounter = inCounter + 1;

                            FileClass.WriteLogFile("Edit_XML", "Start Verarbeitung Datei mit Endung " + strEndung);
                            #region Aufbau Inhalt



                            string strInternetUri = strInternetDir;


                            #region Aufbau File Group
                            // Each enabled group calls CreateFileGrp, which rebuilds strFID from
                            // the same counter. The groups therefore share one page ID that
                            // differs only by suffix, and strFID is ready when the page div is
                            // built below.
                            if (clsFileValues.Default)
                            {

                                CreateFileGrp(FileGrpDef, Kennzeichen.Default, strCurrentFile, strInternetUri, clsFileValues);

                            }

                            if (clsFileValues.Max)
                            {


                                CreateFileGrp(FileGrpMax, Kennzeichen.Max, strCurrentFile, strInternetUri, clsFileValues);

                            }
                            if (clsFileValues.Min)
                            {

                                CreateFileGrp(FileGrpMin, Kennzeichen.Min, strCurrentFile, strInternetUri, clsFileValues);

                            }

                            if (clsFileValues.Thumbs)
                            {

                                CreateFileGrp(FileGrpTmb, Kennzeichen.Thumb, strCurrentFile, strInternetUri, clsFileValues);

                            }
                            #endregion


                            #region Aufbau Divsset
                            if (xmlDiv != null)
                            {

                                FileClass.WriteLogFile("Edit_XML", "xmlSET gefunden. Verarbeiten");

                                // The page div gets ID strFID, ORDER inCounter and TYPE page.
                                // Example: counter 3 gives ID "ID_0000000003" and fptr FILEIDs
                                // such as "FID_0000000003_DEF", matching the file IDs written by
                                // CreateFileGrp.
                                XmlAttribute xattFpointer = xmlDocReady.CreateAttribute("ID");
                                xattFpointer.Value = strFID;

                                XmlAttribute xattorder = xmlDocReady.CreateAttribute("ORDER");
                                xattorder.Value = inCounter.ToString(); 

                                XmlAttribute xattType = xmlDocReady.CreateAttribute("TYPE");
                                xattType.Value = "page";

                                xmlFPtr.Attributes.Append(xattFpointer);
                                xmlFPtr.Attributes.Append(xattorder);
                                xmlFPtr.Attributes.Append(xattType);


                                FileClass.WriteLogFile("Edit_XML", "Start Zoomstufen");

                                if (clsFileValues.Default)
                                {
                                    FileClass.WriteLogFile("Edit_XML", "Start Zoomstufen Default");

                                    #region Neu
                                    XmlNode xmlFilDef = xmlDocReady.CreateElement("mets", "fptr", "http://www.loc.gov/METS/");
                                    XmlAttribute xattFileDef = xmlDocReady.CreateAttribute("FILEID");
                                    xattFileDef.Value = "F" + strFID + "_DEF";
                                    xmlFilDef.Attributes.Append(xattFileDef);
                                    xmlFPtr.AppendChild(xmlFilDef);
                                    #endregion
                                    FileClass.WriteLogFile("Edit_XML", "Ende Zoomstufen Default");
                                }

                                if (clsFileValues.Max)
                                {
                                    FileClass.WriteLogFile("Edit_XML", "Start Zoomstufen Max");
                                    #region Neu
                                    XmlNode xmlFptrmax = xmlDocReady.CreateElement("mets", "fptr", "http://www.loc.gov/METS/");
                                    XmlAttribute xattFileMax = xmlDocReady.CreateAttribute("FILEID");

                                    xattFileMax.Value = "F" + strFID + "_MAX";
                                    xmlFptrmax.Attributes.Append(xattFileMax);
                                    xmlFPtr.AppendChild(xmlFptrmax);
                                    #endregion
                                    
                                    FileClass.WriteLogFile("Edit_XML", "Ende Zoomstufen Max");
                                }

                                if (clsFileValues.Min)
                                {
                                    FileClass.WriteLogFile("Edit_XML", "Start Zoomstufen Min");
                                    
                                    #region Neu
                                    XmlNode xmlFPtrmin = xmlDocReady.CreateElement("mets", "fptr", "http://www.loc.gov/METS/");
                                    XmlAttribute xattFileMin = xmlDocReady.CreateAttribute("FILEID");
                                    xattFileMin.Value = "F" + strFID + "_MIN";
                                    xmlFPtrmin.Attributes.Append(xattFileMin);
                                    xmlFPtr.AppendChild(xmlFPtrmin);
                                    #endregion

                                    FileClass.WriteLogFile("Edit_XML", "Ende Zoomstufen Min");
                                }

                                if (clsFileValues.Thumbs)
                                {
                                    FileClass.WriteLogFile("Edit_XML", "Start Zoomstufen Thumbs");
                                    
                                    #region Neu
                                    XmlNode xmlFileDef = xmlDocReady.CreateElement("mets", "fptr", "http://www.loc.gov/METS/");
                                    XmlAttribute xattFileDef = xmlDocReady.CreateAttribute("FILEID");
                                    xattFileDef.Value = "F" + strFID + "_TMB";
                                    xmlFileDef.Attributes.Append(xattFileDef);
                                    xmlFPtr.AppendChild(xmlFileDef);
                                    #endregion
                                    
                                    FileClass.WriteLogFile("Edit_XML", "Ende Zoomstufen Thumbs");
                                }
                               

                                // Appended to the physSequence div found in the template, so pages
                                // appear in list order.
                                xmlDiv.AppendChild(xmlFPtr);
                            }
                            #endregion
                            #region Aufbau StructureLink

                            FileClass.WriteLogFile("Edit_XML", "Prüfung Navigation");

                            try
                            {

                                // smLinks are only written once a section name exists. In
                                // navigation mode the link comes from "LOG"; with Navigation on
                                // and plain entries it comes from the section, and a second link
                                // from "LOG" to the same page is added.
                                if (strDir != "")
                                {
                                    XmlNode smLink = xmlDocReady.CreateElement("mets", "smLink", "http://www.loc.gov/METS/");

                                    XmlAttribute FromLog = xmlDocReady.CreateAttribute("xlink", "from", "http://www.w3.org/1999/xlink");
                                    if (clsFileValues.Navigation && isNavi == false)
                                    {
                                        FromLog.Value = strDir;
                                    }
                                    else
                                    {
                                        FromLog.Value = "LOG";
                                    }

                                    XmlAttribute ToStructMap = xmlDocReady.CreateAttribute("xlink", "to", "http://www.w3.org/1999/xlink");
                                    ToStructMap.Value = strFID;


                                    FileClass.WriteLogFile("Edit_XML", "Navigation anhängen");
                                    smLink.Attributes.Append(FromLog);
                                    smLink.Attributes.Append(ToStructMap);
                                    structLink.AppendChild(smLink);

                                    if (FromLog.Value != "LOG")
                                    {
                                        XmlAttribute FromLogS = xmlDocReady.CreateAttribute("xlink", "from", "http://www.w3.org/1999/xlink");
                                        XmlAttribute ToStructMapS = xmlDocReady.CreateAttribute("xlink", "to", "http://www.w3.org/1999/xlink");
                                        FromLogS.Value = "LOG";
                                        ToStructMapS.Value = strFID;
                                        XmlNode smLinkS = xmlDocReady.CreateElement("mets", "smLink", "http://www.loc.gov/METS/");
                                        smLinkS.Attributes.Append(FromLogS);
                                        smLinkS.Attributes.Append(ToStructMapS);
                                        structLink.AppendChild(smLinkS);
                                    }

                                }
                            }
                            catch (Exception ex)
                            {
                                // Rethrown to the outer handler; any link added before the failure
                                // stays in structLink.
                                throw ex;
                            }

                            #endregion
                            #endregion
                            // An image was added, so the next directory entry may close and, in
                            // batch mode, save this section.
                            blSetSec = false;

                        }
                        #endregion

                        // Only the initial Edit value is upgraded; a status set elsewhere, such as
                        // a write-back result, is kept.
                        if (errValue == ErrorTypeValue.Edit)
                        {
                            errValue = ErrorTypeValue.OK;

                        }
                        FileClass.WriteLogFile("Edit_XML", "Errormeldung: " + errValue);

                    }

                }

                FileClass.WriteLogFile("Edit_XML", "Errormeldung: " + errValue);


                #endregion

                // ***********************************************
                // * Final Save an Ende der Verarbeitung          *
                // ***********************************************


                    // *****************************************************
                    // * Prüfung auf alle z.B. Verarbeitung beendet        * 
                    // * alle gefunden Dateien in den Ordnern angekommen   *
                    // *****************************************************

                    // *********************
                    // z.B. VZ1
                    // VZ1/00000001.jpg
                    // VZ1/00000002.jpg
                    // VZ1/00000003jpg

                    // *********************
                    // z.B. VZ2
                    // VZ2/000000004.jpg
                    // ***************************************************


                if (!blSetSec && inFolderCounter == Images.Count)
                {
                    // The closing pass runs only when the last entry was an image file and every
                    // entry was counted. A list ending in a directory entry skips the final
                    // section div, the metadata and the save.
                    FileClass.WriteLogFile("Edit_XML", "Verarbeitung abschließen beginnen");
                    #region Abschluss von vorherigen Dateigruppe

                    //
                    // Prüfen ob ein vorheriges Verzeichnis begonnen wurde
                    //

                    XmlNode SecDiv = xmlDocReady.CreateElement("mets", "div", "http://www.loc.gov/METS/");
                    // Same section div as in the loop, for the section still open at the end.
                    XmlAttribute SecDivId = xmlDocReady.CreateAttribute("ID");
                    SecDivId.Value = strDir;
                    XmlAttribute SecDivType = xmlDocReady.CreateAttribute("TYPE");
                    SecDivType.Value = "section";
                    XmlAttribute SecDivLabel = xmlDocReady.CreateAttribute("LABEL");
                    SecDivLabel.Value = strDir;
                    XmlAttribute SecDivLabelOrder = xmlDocReady.CreateAttribute("ORDER");
                    SecDivLabelOrder.Value = inOrder.ToString();

                    SecDiv.Attributes.Append(SecDivId);
                    SecDiv.Attributes.Append(SecDivType);
                    SecDiv.Attributes.Append(SecDivLabel);
                    SecDiv.Attributes.Append(SecDivLabelOrder);

                    // In navigation mode, the closing pass builds no div. Instead, for each
                    // non-JPG "%" entry it links the section to every matching JPG entry by file
                    // name. Each such name must have been stored in dictFileIDs, because the
                    // indexer throws for an unknown key.
                    if (clsFileValues.Navigation)
                    {
                        if (isNavi)
                        {
                            string strSectionName = "";
                            string[] arrCheck = new string[4];
                            string[] arrCheck2 = new string[4];
                            string[] arrTmp = new string[4];
                            string strKey = "";
                            string strSec = "";

                            foreach (Object str in clsFileValues.Images)
                            {
                                if (str.ToString().Contains('%'))
                                {
                                    arrTmp = new string[4];
                                    arrTmp = str.ToString().Split('%');
                                    strSectionName = arrTmp[arrTmp.Length - 1];
                                    arrCheck = new string[4];
                                    arrCheck2 = new string[4];
                                    if (!strSectionName.ToLower().Contains("jpg"))
                                    {
                                        strSec = "";
                                        strKey = "";

                                        var DivLinq = from lnqItem in clsFileValues.Images
                                                      where Expressions.Like(lnqItem.ToString(), strSectionName, RegexOptions.IgnoreCase) &&
                                                             Expressions.Like(lnqItem.ToString(), "jpg", RegexOptions.IgnoreCase)
                                                      select lnqItem;

                                        foreach (object linqDiv in DivLinq)
                                        {

                                            string[] strTmp = linqDiv.ToString().Split('%');
                                            strSec = strTmp[strTmp.Length - 1];
                                            // Keeps only the file name, which is the key
                                            // CreateFileGrp used in dictFileIDs.
                                            arrCheck = strSec.Split(Path.DirectorySeparatorChar);
                                            strSec = arrCheck[arrCheck.Length - 1];
                                            strKey = dictFileIDs[strSec];

                                            if (strKey != "")
                                            {
                                                // When curDir contains a separator, BuildStructure
                                                // ignores the section name and page ID passed here
                                                // and links from the last folder of curDir to the
                                                // last page instead.
                                                BuildStructure(ref structLink, strSectionName, strKey);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Plain mode appends the final section directly under LOG.
                            xmlLogic.AppendChild(SecDiv);
                        }
                    }
                    #endregion

                    #region Edit Metadaten beim Abschluss

                    // Single-folder mode edits metadata with the mapped or last folder name and
                    // saves into ImageFolder. Batch mode uses the current section name and saves
                    // into the last directory entry.
                    if (!clsFileValues.Batch)
                    {
                        FileClass.WriteLogFile("Edit_XML", "Keine Batchverarbeitung starten");
                        FileClass.WriteLogFile("Edit_XML", "Keine Batchverarbeitung Meta starten");
                        EditMetadata(xmlDocReady, clsFileValues, strMetaDir, strSigMeta);
                        FileClass.WriteLogFile("Edit_XML", "Keine Batchverarbeitung Meta beenden");
                        FileClass.WriteLogFile("Edit_XML", "Keine Batchverarbeitung SaveDoc starten");
                        SaveDoc(clsFileValues.ImageFolder, clsFileValues);
                        FileClass.WriteLogFile("Edit_XML", "Keine Batchverarbeitung SaveDoc beenden");
                        FileClass.WriteLogFile("Edit_XML", "Keine Batchverarbeitung beenden");
                    }
                    else
                    {
                        FileClass.WriteLogFile("Edit_XML", "Batchverarbeitung starten");
                        FileClass.WriteLogFile("Edit_XML", "Batchverarbeitung Meta starten");
                        EditMetadata(xmlDocReady, clsFileValues, strDir, ""); 
                        FileClass.WriteLogFile("Edit_XML", "Batchverarbeitung Meta beenden");
                        FileClass.WriteLogFile("Edit_XML", "Batchverarbeitung SaveDoc starten");
                        SaveDoc(curDir, clsFileValues);
                        FileClass.WriteLogFile("Edit_XML", "Batchverarbeitung SaveDoc beenden");
                        FileClass.WriteLogFile("Edit_XML", "Batchverarbeitung beenden");

                    }
                    FileClass.WriteLogFile("Edit_XML", "Verarbeitung abschließen beenden");
                    #endregion

                }
                FileClass.WriteLogFile("Edit_XML", "Ermitteln Bilddateien beendet");

               

                #endregion
            }
            catch (Exception)
            {
                throw;
            }
            #endregion



            // The status may still be Edit if no existing file was met, or whatever SaveDoc or
            // WriteBack set during the saves.
            return errValue;
        }




        /// <summary>
        /// Appends one smLink from strDir to strLastFile. If curDir contains a separator, strDir
        /// becomes its last folder and the arguments are not used. Otherwise both fields take the
        /// arguments, so empty arguments produce an empty link.
        /// </summary>
        private void BuildStructure(ref XmlNode structLink, string strDirPass = "", string strFile = "")
        {
            FileClass.WriteLogFile("Edit_XML", "Dateiaufbau");
            if (curDir.Contains(Path.DirectorySeparatorChar))
            {
                Folder = curDir.Split(new char[] { Path.DirectorySeparatorChar });
                Folder = ClearEmptyElements(Folder);
                strDir = Folder[Folder.Length - 1];
            }
            else
            {
                strDir = strDirPass;
                strLastFile = strFile;
            }
            FileClass.WriteLogFile("Edit_XML", "Dateiaufbau Verzeichnis: " + strDir);
            XmlNode smLink1 = xmlDocReady.CreateElement("mets", "smLink", "http://www.loc.gov/METS/");
            XmlAttribute FromLogF = xmlDocReady.CreateAttribute("xlink", "from", "http://www.w3.org/1999/xlink");
            FromLogF.Value = strDir;
            XmlAttribute ToStructMapF = xmlDocReady.CreateAttribute("xlink", "to", "http://www.w3.org/1999/xlink");
            ToStructMapF.Value = strLastFile;
            FileClass.WriteLogFile("Edit_XML", "Dateiaufbau Letzte Datei: " + strLastFile);
            smLink1.Attributes.Append(FromLogF);
            smLink1.Attributes.Append(ToStructMapF);

            structLink.AppendChild(smLink1);
        }

        

        /// <summary>
        /// Methode zur Bearbeitung des dmdSec Bereichs in der xml Datei
        /// </summary>
        /// <param name="xmlDocMeta">xmlDocument Element</param>
        /// <param name="clsFileValue">Optionswerte als FileValues Object</param>
        /// <param name="strDirName">aktuelles Dateiverzeichnis für die Metadaten-Ermittlung</param>
        /// <param name="strDirFromSig">aktuelles Signaturverzeichnis für die Metadaten-Ermittlung</param>
        /// <returns></returns>
        bool EditMetadata(XmlDocument xmlDocMeta, FileValues clsFileValue, string strDirName, string strDirFromSig = "")
        {

            // Settings that get a prefix (contact, logo, site) are written back into clsFileValue,
            // so the changed values are what later steps and later calls see.
            FileClass.WriteLogFile("EDIT_META", "Verarbeitung beginnen");
            bool blReturn = false;

            ExtMetaInfos clsExt = new ExtMetaInfos();
            Konverter clsKonv = new Konverter();
            string strSig = "";

            // Meta is reset and set again only on a lookup hit. WriteToEAD and WriteToSAFT write
            // nothing while it is false.
            clsFileValue.Meta = false;

            //
            // Prüfung ob innerhalb der Metadaten die Signatur vorhanden ist
            //
            FileClass.WriteLogFile("READ_META", "Prüfen ob Meta");
            FileClass.WriteLogFile("READ_META", strDirName);
            if (extInfosDict != null)
            {
                // The directory name is the first lookup key. On a hit, SignaturOther becomes the
                // signature folder if one was passed, else the directory name; SaveDoc later
                // removes it from paths.
                if (extInfosDict.ContainsKey(strDirName))
                {
                    clsExt = extInfosDict[strDirName];
                    clsFileValue.Meta = true;
                    
                    if (strDirFromSig == "")
                    {
                        clsFileValue.SignaturOther = strDirName;
                    }
                    else
                    {

                        clsFileValue.SignaturOther = strDirFromSig;
                    }
                    FileClass.WriteLogFile("READ_META", "Meta gefunden");
                }

                // When the first lookup yields no title, it retries with '-' turned into '/', e.g.
                // "A-12-3" becomes "A/12/3", because folder names cannot hold a slash.
                if (clsExt.Title == null)
                {
                    FileClass.WriteLogFile("READ_META", "Meta nicht gefunden, weiter");
                    strSig = "";
                    strSig = strDirName.Replace('-', '/');

                    if (extInfosDict.ContainsKey(strSig))
                    {
                        clsExt = extInfosDict[strSig];
                        clsFileValue.Meta = true;

                        if (strDirFromSig == "")
                        {
                            clsFileValue.SignaturOther = strDirName;
                        }
                        else
                        {
                            clsFileValue.SignaturOther = strDirFromSig;
                        }
                        FileClass.WriteLogFile("READ_META", "Meta weiter gefünden");
                    }
                }
            }


            try
            {

                //
                // MetsHeader
                //

                XmlNode xmlMetsHdr = xmlDoc.SelectSingleNode("mets:mets/mets:metsHdr", manager);
                // The cast assumes the template has a metsHdr; CREATEDATE gets the local time in
                // sortable form, yyyy-MM-ddTHH:mm:ss.
                XmlElement xmlMetsElement = (XmlElement)xmlMetsHdr;
                xmlMetsElement.SetAttribute("CREATEDATE", DateTime.Now.ToString("s"));

                //
                // Agent
                //

                XmlNodeList xmlnMetsAgents = xmlDoc.SelectNodes("mets:mets/mets:metsHdr/mets:agent", manager);



                FileClass.WriteLogFile("READ_META", "Werte setzen beginnen");

                XDocument xDoc = clsKonv.ToXDocument(xmlDocMeta);

                XmlNode xmlNAgentCre = root.SelectSingleNode("mets:metsHdr/mets:agent[@ROLE='CREATOR']/mets:name", manager);

                // Creator and archivist names are only written when the template has the matching
                // agent elements.
                if (xmlNAgentCre != null)
                {
                    xmlNAgentCre.InnerText = clsFileValue.Creator.Trim();
                }

                XmlNode xmlNAgentArc = root.SelectSingleNode("mets:metsHdr/mets:agent[@ROLE='ARCHIVIST']/mets:name", manager);

                if (xmlNAgentArc != null)
                {
                    xmlNAgentArc.InnerText = clsFileValue.Archivist.Trim();
                }


                XmlNode xmlNOwnerName = root.SelectSingleNode("mets:amdSec/mets:rightsMD/mets:mdWrap/mets:xmlData/dv:rights/dv:owner", manager);

                if (xmlNOwnerName != null)
                {
                    xmlNOwnerName.InnerText = clsFileValue.Owner.Trim();
                }

                XmlNode xmlNOwnerMail = root.SelectSingleNode("mets:amdSec/mets:rightsMD/mets:mdWrap/mets:xmlData/dv:rights/dv:ownerContact", manager);

                if (xmlNOwnerMail != null)
                {
                    // A contact without the "mailto:" prefix gets it prepended before being
                    // stored.
                    if (!clsFileValue.OwnerContact.Contains("mailto:"))
                    {
                        clsFileValue.OwnerContact = "mailto:" + clsFileValue.OwnerContact;
                    }
                    xmlNOwnerMail.InnerText = clsFileValue.OwnerContact.Trim();
                }

                XmlNode xmlNOwnerLogo = root.SelectSingleNode("mets:amdSec/mets:rightsMD/mets:mdWrap/mets:xmlData/dv:rights/dv:ownerLogo", manager);

                if (xmlNOwnerLogo != null)
                {
                    if (!clsFileValue.OwnerLogo.Contains("http://") && !clsFileValue.OwnerLogo.Contains("https://"))
                    {
                        clsFileValue.OwnerLogo = clsFileValue.InternetDir + "/" + clsFileValue.OwnerLogo;
                    }   
                    xmlNOwnerLogo.InnerText = string.Empty;
                    xmlNOwnerLogo.InnerText = clsFileValue.OwnerLogo.Trim();
                }

                XmlNode xmlNOwnerSite = root.SelectSingleNode("mets:amdSec/mets:rightsMD/mets:mdWrap/mets:xmlData/dv:rights/dv:ownerSiteURL", manager);

                if (xmlNOwnerSite != null)
                {
                    if (!clsFileValue.OwnerSite.Contains("http://") && !clsFileValue.OwnerSite.Contains("https://"))
                    {
                        clsFileValue.OwnerSite = "http://" + clsFileValue.OwnerSite;
                    }
                    xmlNOwnerSite.InnerText = clsFileValue.OwnerSite.Trim();
                }

                XmlNode xmlNTimeCre = root.SelectSingleNode("mets:dmdSec/mets:mdWrap[@MDTYPE='MODS']/mets:xmlData/mods:mods/mods:originInfo/mods:dateCreated", manager);

                if (xmlNTimeCre != null)
                {
                    // The finding aid's date wins over the configured creation date when metadata
                    // was found.
                    if (clsExt.CreationTime != null)
                    {
                        xmlNTimeCre.InnerText = clsExt.CreationTime.Trim();
                    }
                    else
                    {
                        xmlNTimeCre.InnerText = clsFileValue.TimeCreated.Trim();

                    }
                }

                XmlNode xmlNTitle = root.SelectSingleNode("mets:dmdSec/mets:mdWrap[@MDTYPE='MODS']/mets:xmlData/mods:mods/mods:titleInfo/mods:title", manager);

                if (xmlNTitle != null)
                {

                    // With metadata, the MODS title comes from the finding aid, and the LOG div's
                    // label takes the configured label if it is not blank, else the title. The LOG
                    // div must then have a LABEL attribute.
                    if (clsExt.Title != null)
                    {
                        xmlNTitle.InnerText = clsExt.Title;
                        if (clsFileValue.Bezeichnung.Trim() != "")
                        {
                            xmlLogic.Attributes["LABEL"].Value = clsFileValue.Bezeichnung;
                        }
                        else
                        {
                            xmlLogic.Attributes["LABEL"].Value = clsExt.Title;
                        }
                    }
                    else
                    {
                        xmlNTitle.InnerText = clsFileValue.Title.Trim();
                    }
                    

                }
                XmlNode xmlNRecordSig = root.SelectSingleNode("mets:dmdSec/mets:mdWrap[@MDTYPE='MODS']/mets:xmlData/mods:mods/mods:identifier[@type='signature']", manager);

                if (xmlNRecordSig != null)
                {
                    // The signature falls back to the configured identifier when no metadata was
                    // found.
                    if (clsExt.Signature != null)
                    {
                        xmlNRecordSig.InnerText = clsExt.Signature.Trim();
                    }
                    else
                    {
                        xmlNRecordSig.InnerText = clsFileValue.Identifier.Trim();
                    }
                }

                XmlNode xmlNRecordId = root.SelectSingleNode("mets:dmdSec/mets:mdWrap[@MDTYPE='MODS']/mets:xmlData/mods:mods/mods:recordInfo/mods:recordIdentifier", manager);

                if (xmlNRecordId != null)
                {
                    // The record identifier is chosen by the same signature check and takes the
                    // GUID, which the EAD reader fills from the parent element's id attribute.
                    if (clsExt.Signature != null)
                    {
                        xmlNRecordId.InnerText = clsExt.GUID.Trim();
                    }
                    else
                    {
                        xmlNRecordId.InnerText = clsFileValue.Guid.Trim();
                    }
                }

                XmlNode xmlNLicence = root.SelectSingleNode("mets:dmdSec/mets:mdWrap[@MDTYPE='MODS']/mets:xmlData/mods:mods/mods:accessCondition", manager);

                if (xmlNLicence != null)
                {
                    // The licence text also feeds the displayLabel, e.g. "CC0" becomes
                    // "CC0-Lizenz"; the template element must already have that attribute.
                    xmlNLicence.InnerText = clsFileValue.Licence.Trim();
                    xmlNLicence.Attributes["displayLabel"].InnerText = clsFileValue.Licence.Trim() + "-Lizenz";
                }
                FileClass.WriteLogFile("READ_META", "Werte setzen beendet");

                XmlNode xmlFind = root.SelectSingleNode("mets:dmdSec/mets:mdRef[@LOCTYPE='URL']", manager);

                #region findbuchbezahnung
                FileClass.WriteLogFile("READ_META", "Prüfen auf Findbuch");

                if (xmlFind != null)
                {
                    XmlElement xmlElemFind = (XmlElement)xmlFind;

                    // A local finding aid gets a link built from InternetDir and its file name.
                    // Example: InternetDir "base/A-1/", SignaturOther "A-1", EAD "D:\ead\find.xml"
                    // gives "base/find.xml" outside batch mode; in batch mode the folder part
                    // stays in.
                    if (!clsFileValue.EAD.ToString().Contains("http"))
                    {
                        FileClass.WriteLogFile("READ_META", "Findbuch kein Webstream");
                        
                        string strPathUni = "";

                        //
                        // Wenn IW verwendet wird, muss der Internetdir um den Verzeichnisnamen gekürzt werden
                        //
                        strPathUni = clsFileValue.InternetDir;
                        if (!clsFileValue.Batch)
                        {
                            if (!string.IsNullOrEmpty(clsFileValue.SignaturOther))
                            {
                                strPathUni = strPathUni.Replace(clsFileValue.SignaturOther.Trim() + "/", "");
                            }
                        }
                        
                        FileClass.WriteLogFile("READ_META", "Findbuch Pfad: " + strPathUni);
                        // MDTYPE is the configured file type in upper case, so EAD and SAFT
                        // finding aids are labelled differently.
                        xmlElemFind.SetAttribute("MDTYPE", clsFileValue.FileType.ToString().ToUpper());

                        //
                        // Dateiname kommt vom EAD mit
                        //
                        string[] arrPathEad = clsFileValue.EAD.Split(Path.DirectorySeparatorChar);
                        string strPathEad = arrPathEad[arrPathEad.Count() - 1];
                        FileClass.WriteLogFile("READ_META", "Findbuch Name: " + strPathEad);
                        strPathUni = strPathUni + strPathEad;

                        strPathUni = KonvTool.ReplaceLinkValue(strPathUni);
                        
                        xmlElemFind.SetAttribute("xlink:href", strPathUni);
                    }
                    else
                    {
                        FileClass.WriteLogFile("READ_META", "Findbuch Webstream URL: " + clsFileValue.EAD.Trim());
                        // A finding aid given by URL is linked as given, after ReplaceLinkValue.
                        xmlElemFind.SetAttribute("xlink:href", KonvTool.ReplaceLinkValue(clsFileValue.EAD.Trim()));
                    }
                }
                FileClass.WriteLogFile("READ_META", "Prüfen auf Findbuch beendet");
                #endregion

                blReturn = true;
            }
            catch (Exception)
            {
                blReturn = false;
                throw;
            }
            FileClass.WriteLogFile("EDIT_META", "Verarbeitung beendet");

            return blReturn;
        }

        /// <summary>
        /// Anlage der Filegroups
        /// </summary>
        /// <param name="FileGrp"></param>
        /// <param name="knValue"></param>
        /// <param name="strImages"></param>
        /// <param name="strInternetDir"></param>
        /// <param name="clsFileValues"></param>
        /// <returns></returns>
        public bool CreateFileGrp(XmlNode FileGrp, Kennzeichen knValue, string strImages, string strInternetDir, FileValues clsFileValues)
        {
            bool blreturn = false;

            FileClass.WriteLogFile("Create_FileGrp", "Filegroup Verarbeitung starten");
            XmlNode xmlNFile = xmlDocReady.CreateElement("mets", "file", "http://www.loc.gov/METS/");
            XmlNode xmlLocat = xmlDocReady.CreateElement("mets", "FLocat", "http://www.loc.gov/METS/");
            // Cleared first so it holds the new page ID only if this call gets that far.
            strLastFile = "";

            try
            {


                strFID = "";

                #region Ermittlung FileID

                XmlAttribute xmlAttributeFID = xmlNFile.OwnerDocument.CreateAttribute("ID");

                // Pads the counter to ten digits: 7 gives "ID_0000000007", 1234 gives
                // "ID_0000001234", and larger values use D10, so 12345 gives "ID_0000012345".
                switch (inCounter.ToString().Length)
                {

                    case 1:
                        strFID = "ID_000000000" + inCounter.ToString();
                        break;
                    case 2:
                        strFID = "ID_00000000" + inCounter.ToString();
                        break;
                    case 3:
                        strFID = "ID_0000000" + inCounter.ToString();
                        break;
                    case 4:
                        strFID = "ID_000000" + inCounter.ToString();
                        break;
                    default:
                        strFID = "ID_" + inCounter.ToString("D10");
                        break;
                }

                strLastFile = strFID;

                // The suffix (_DEF, _MAX, _MIN, _TMB) makes the ID unique per group while
                // EditXML's fptr FILEIDs use the same pattern.
                if (knValue == Kennzeichen.Default)
                {
                    xmlAttributeFID.Value = "F" + strFID + "_DEF";
                }
                if (knValue == Kennzeichen.Max)
                {
                    xmlAttributeFID.Value = "F" + strFID + "_MAX";
                }
                if (knValue == Kennzeichen.Min)
                {
                    xmlAttributeFID.Value = "F" + strFID + "_MIN";
                }
                if (knValue == Kennzeichen.Thumb)
                {
                    xmlAttributeFID.Value = "F" + strFID + "_TMB";
                }
                // Grows by one per call, across all groups and sections, and writes at the counter
                // index.
                Array.Resize(ref arrFID, arrFID.Length + 1);
                arrFID[inCounter] = strFID;



                xmlNFile.Attributes.Append(xmlAttributeFID);


                #endregion

                #region Ermittlung MIME-Type

                XmlAttribute xmlAttributeMIME = xmlNFile.OwnerDocument.CreateAttribute("MIMETYPE");

                // EditXML only calls this for JPG or TIF files, so one of the two MIME values
                // always applies here.
                if (strEndung.ToUpper() == "JPG")
                {
                    xmlAttributeMIME.Value = "image/jpeg";
                }

                if (strEndung.ToUpper() == "TIF")
                {
                    xmlAttributeMIME.Value = "image/tiff";
                }
                xmlNFile.Attributes.Append(xmlAttributeMIME);

                #endregion

                #region Ermittlung Size

                XmlAttribute xmlAttributeSIZE = xmlNFile.OwnerDocument.CreateAttribute("SIZE");
                // SIZE is the byte length from disk; EditXML has already checked that the file
                // exists.
                FileInfo fi = new FileInfo(strImages);
                xmlAttributeSIZE.Value = fi.Length.ToString();
                xmlNFile.Attributes.Append(xmlAttributeSIZE);

                #endregion

                #region Konkatinierung Flocat

                XmlAttribute xmlAttributeRef = xmlLocat.OwnerDocument.CreateAttribute("LOCTYPE");
                xmlAttributeRef.Value = "URL";

                XmlAttribute xmlAttributeHref = xmlLocat.OwnerDocument.CreateAttribute("xlink", "href", "http://www.w3.org/1999/xlink");

                // Needs a non-empty curDir, so a directory entry must precede the first image in
                // the list. A mapping for the exact curDir string replaces strDir, but links still
                // use the real folder name.
                Folder = curDir.Split(new char[] { Path.DirectorySeparatorChar });
                Folder = ClearEmptyElements(Folder);
                strDir = Folder[Folder.Length - 1];

                string strDirMap = "";
                strDirMap = CheckIfMapped(curDir, clsFileValues);

                if (curDir != strDirMap)
                {
                    strDir = strDirMap;
                }


                arrImages = strImages.Split(Path.DirectorySeparatorChar);
                strImage = arrImages[arrImages.Length - 1];

                if (strImage.ToUpper().Contains("JPG"))
                {
                    // Only names containing "JPG" are recorded, and the first page ID for a name
                    // is kept.
                    if (!dictFileIDs.ContainsKey(strImage))
                    {
                        dictFileIDs.Add(strImage, strLastFile);
                    }
                }
                FileClass.WriteLogFile("Create_FileGrp", "Filegroup Dateiname :" + strImage);

                string strNM = "";

                // Navigation or batch links include the folder name. Example: InternetDir "base/",
                // folder "VZ1", image "0001.jpg" gives "base/VZ1/0001.jpg" for DEFAULT and
                // "base/VZ1/thumbs/0001.jpg" for THUMBS.
                if (clsFileValues.Navigation || clsFileValues.Batch)
                {
                    switch (knValue)
                    {

                        case Kennzeichen.Default:
                            xmlAttributeHref.Value = strInternetDir + Folder[Folder.Length - 1] + "/" + strImage;
                            break;
                        case Kennzeichen.Min:
                            xmlAttributeHref.Value = strInternetDir + Folder[Folder.Length - 1] + "/min/" + strImage;
                            break;
                        case Kennzeichen.Max:
                            strNM = "";
                            // MAX keeps the path below ImageFolder. Example: ImageFolder
                            // "C:\scan", image "C:\scan\VZ1\0001.jpg", InternetDir "base" give
                            // "base//VZ1//0001.jpg", which collapses to "base/VZ1/0001.jpg".
                            strNM = strImages.Replace(clsFileValues.ImageFolder, "");
                            strNM = strNM.Replace("\\", "/");
                            strNM = strNM.Replace(strImage, "");
                            strNM = strInternetDir + "/" + strNM + "/" + strImage;
                            strNM = strNM.Replace("//", "/");
                            // Restores a scheme separator such as "http:/" that the slash collapse
                            // above shortened to one slash.
                            strNM = strNM.Replace(":/", "://");
                            xmlAttributeHref.Value = strNM;
                            break;
                        case Kennzeichen.Thumb:
                            xmlAttributeHref.Value = strInternetDir + Folder[Folder.Length - 1] + "/thumbs/" + strImage;
                            break;
                        case Kennzeichen.Download:
                            xmlAttributeHref.Value = strInternetDir + Folder[Folder.Length - 1] + "/download/" + strImage;
                            break;
                    }
                }
                else
                {
                    // Single-folder links have no folder segment; InternetDir is joined with "/"
                    // and the subfolder for the size.
                    switch (knValue)
                    {

                        case Kennzeichen.Default:
                            xmlAttributeHref.Value = strInternetDir + "/" + strImage;
                            break;
                        case Kennzeichen.Min:
                            xmlAttributeHref.Value = strInternetDir + "/min/" + strImage;
                            break;
                        case Kennzeichen.Max:
                            xmlAttributeHref.Value = strInternetDir + "/" + strImage;
                            break;
                        case Kennzeichen.Thumb:
                            xmlAttributeHref.Value = strInternetDir + "/thumbs/" + strImage;
                            break;
                        case Kennzeichen.Download:
                            xmlAttributeHref.Value = strInternetDir + "/download/" + strImage;
                            break;
                    }
                }


                xmlAttributeHref.Value = KonvTool.ReplaceLinkValue(xmlAttributeHref.Value);
                FileClass.WriteLogFile("Create_FileGrp", "Filegroup xLink: " + xmlAttributeHref.Value);

                xmlLocat.Attributes.Append(xmlAttributeRef);
                xmlLocat.Attributes.Append(xmlAttributeHref);
                xmlNFile.AppendChild(xmlLocat);

                // The file element only joins the group once all its attributes and its FLocat are
                // complete.
                FileGrp.AppendChild(xmlNFile);

                blreturn = true;

                #endregion

            }
            catch (Exception ex)
            {
                FileClass.WriteLogFile("Create_FileGrp", "Filegroup Verarbeitung abgebrochen");
                FileClass.WriteLogFile("Create_FileGrp", "Filegroup Fehlermeldung:" + Environment.NewLine + ex.Message);
                blreturn = false;
                throw;
            }

            FileClass.WriteLogFile("Create_FileGrp", "Filegroup Verarbeitung beenden");

            return blreturn;

        }


        /// <summary>
        /// Copies the element into a new XmlDocument and returns the document node, not its root
        /// element.
        /// </summary>
        public XmlNode GetXmlNode(XElement element)
        {
            using (XmlReader xmlReader = element.CreateReader())
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(xmlReader);
                return xmlDoc;
            }
        }

        /// <summary>
        /// Anlage des Fileheaders Einlagerung in das File
        /// </summary>
        /// <param name="strImageFolder">Pfad für die Abspeicherung als mets.xml obligatorisch</param>
        /// <param name="clsValue">values</param>
        /// <returns></returns>
        public bool SaveDoc(string strImageFolder, FileValues clsValue)
        {
            bool blreturn = false;
            string[] arrSig = new string[1];
            string strSigMeta;
            FileClass.WriteLogFile("Save_Doc", "Dateispeicherung starten");
            FileClass.WriteLogFile("Save_Doc", "Dateispeicherung ImageFolder: " + strImageFolder);
            string strFile = "";

            try
            {

                // Always writes "mets.xml" into the given folder, overwriting an existing one.
                strFile = Path.Combine(strImageFolder, "mets.xml");

                FileClass.WriteLogFile("Save_Doc", "Dateispeicherung Pfad: " + strFile);
                
                #region Mapping Prüfung
                
                
                xmlDocReady.Save(strFile);

                blreturn = true;

                // The folder's last segment is the directory passed to WriteBack; a mapping for
                // the exact folder string gives the signature to search, else that segment is
                // used.
                strSigMeta = "";
                Array.Clear(arrSig, 0, 0);
                arrSig = ClearEmptyElements(strImageFolder.Split(new char[] { Path.DirectorySeparatorChar }));
                strSigMeta = arrSig[arrSig.Count() - 1];

                string strMetaMapDir = "";
                FileClass.WriteLogFile("Save_Doc", "Prüfung auf Mapping mit Ordner:" + strImageFolder);

                strMetaMapDir = CheckIfMapped(strImageFolder, clsValue);
                FileClass.WriteLogFile("Save_Doc", "Prüfung auf Mapping mit Ordner beendet Rückgabe: " + strMetaMapDir);
                if (strMetaMapDir != strImageFolder)
                {
                    strSigMeta = strMetaMapDir;
                }

                #region Neuanlage des mets.xml Files im Zielverzeichnis

                FileClass.WriteLogFile("Save_Doc", "WriteBack starten");
                WriteBack(arrSig[arrSig.Count() - 1], clsValue, strSigMeta);
                FileClass.WriteLogFile("Save_Doc", "WriteBack beenden");

                #endregion

                #endregion
            }
            catch (Exception ex)
            {
                FileClass.WriteLogFile("Save_Doc", "Dateispeicherung abgebrochen Fehler: " + ex.Message);
                // A failed save or write-back leaves the status at Edit before the exception is
                // rethrown.
                SetError = ErrorTypeValue.Edit;
                throw;
            }

            FileClass.WriteLogFile("Save_Doc", "Dateispeicherung beenden");
            return blreturn;
        }

        #region Auslesen EAD

        /// <summary>
        /// Loads the finding aid, then hands it to the SAFT or EAD reader by file type. Any other
        /// type throws. On failure the status becomes FM_Error and the exception is rethrown.
        /// </summary>
        public Dictionary<string, ExtMetaInfos> ReadMetaDataFromFile(FileValues clsFileValue)
        {
            Dictionary<string, ExtMetaInfos> dictReturn = new Dictionary<string, ExtMetaInfos>();



            try
            {

                FileClass.WriteLogFile("READ_META", "Beginn initiiert");

                #region LoadXmlDoc
                FileClass.WriteLogFile("READ_META", "Lade XML initiiert");
                LoadXmlDoc(clsFileValue);
                FileClass.WriteLogFile("READ_META", "Lade XML beendet");
                #endregion

                FileClass.WriteLogFile("READ_META", "Filetyp " + clsFileValue.FileType);

                switch (clsFileValue.FileType)
                {
                    case ExportFileType.Saft:
                        FileClass.WriteLogFile("READ_META", "Verarbeitung SAFT ");
                        dictReturn = ReadFileFromSaft(xmlFileExt, clsFileValue);
                        FileClass.WriteLogFile("READ_META", "Verarbeitung SAFT beendet");
                        break;
                    case ExportFileType.EAD:
                        FileClass.WriteLogFile("READ_META", "Verarbeitung EAD ");
                        dictReturn = ReadFileFromEad(xmlFileExt, clsFileValue);
                        FileClass.WriteLogFile("READ_META", "Verarbeitung EAD beendet");
                        break;
                    default:
                        throw new System.Exception("Invalid value for ExportFileType");
                }
                FileClass.WriteLogFile("READ_META", "Verarbeitung beendet");
            }

            catch (Exception)
            {
                SetError = ErrorTypeValue.FM_Error;
                FileClass.WriteLogFile("READ_META", "Verarbeitung abgebrochen");
                throw;
            }
            finally
            {

            }

            return dictReturn;
        }

        /// <summary>
        /// A path containing "http" anywhere is fetched over HTTP. A local path that does not exist
        /// leaves an empty document instead of failing.
        /// </summary>
        private void LoadXmlDoc(FileValues clsFileValue)
        {

            xmlFileExt = new XmlDocument();

            if (!clsFileValue.EAD.Contains("http"))
            {
                if (File.Exists(clsFileValue.EAD.ToString()))
                {
                    xmlFileExt.Load(clsFileValue.EAD.ToString().Trim());
                }
            }
            else
            {
                HttpWebRequest objRequest = WebRequest.Create(clsFileValue.EAD.ToString().Trim()) as HttpWebRequest;
                using (HttpWebResponse objResponse = objRequest.GetResponse() as HttpWebResponse)
                {
                    using (Stream responseStream = objResponse.GetResponseStream())
                    {

                        xmlFileExt.Load(responseStream);
                    }
                }
            }
        }

        /// <summary>
        /// Nochmaliges lesen des EAD-Files, z.B. für die Lizenzweitergabe
        /// </summary>
        /// <param name="clsFileValue">File Values</param>
        public void ReReadMetaDataFromFile(FileValues clsFileValue)
        {
            try
            {

                // Unlike LoadXmlDoc, a missing local file throws here, because the path is loaded
                // without an existence check.
                xmlFileExt = new XmlDocument();

                if (!clsFileValue.EAD.Contains("http"))
                {
                    xmlFileExt.Load(clsFileValue.EAD.ToString().Trim());

                }
                else
                {
                    HttpWebRequest objRequest = WebRequest.Create(clsFileValue.EAD.ToString().Trim()) as HttpWebRequest;
                    using (HttpWebResponse objResponse = objRequest.GetResponse() as HttpWebResponse)
                    {
                        using (Stream responseStream = objResponse.GetResponseStream())
                        {

                            xmlFileExt.Load(responseStream);
                        }
                    }
                }
            }
            catch (Exception)
            {

                throw;
            }
            finally
            {

            }
        }

        /// <summary>
        /// Ermittlung der Meta-Informationen über LinQ aus der EAD23-File
        /// </summary>
        /// <param name="xmlFileDoc">XmlFile</param>
        /// <param name="clsFile">FileValue</param>
        /// <returns></returns>
        private Dictionary<string, ExtMetaInfos> ReadFileFromEad(XmlDocument xmlFileDoc, FileValues clsFile)
        {
            ExtMetaInfos clsExt = new ExtMetaInfos();
            Konverter clsKonv = new Konverter();
            Dictionary<string, ExtMetaInfos> dictEAD = new Dictionary<string, ExtMetaInfos>();
            FileClass.WriteLogFile("READ_EAD", "Verarbeitung gestartet");
            try
            {
                #region Einlesen EAD File
                //
                // Laden des Dokumentes in ein Netdokument
                //

                // ***************************
                // * Entfernung von Namespaces
                // * da in diesem Bereich Namespaces
                // * standardisiert werden wird dies
                // * auch entfernt, weil LINQ es noch nicht
                // * forwards unterstützt 
                // ***************************
                FileClass.WriteLogFile("READ_EAD", "Namespace entfernen");
                // Namespaces are stripped before the LINQ query. The untouched xmlFileExt is still
                // passed on so LinQEAD can work out the namespace itself.
                xmlFileDoc = clsKonv.RemoveNS(xmlFileDoc);
                FileClass.WriteLogFile("READ_EAD", "Namespace entfernen beendet");

                FileClass.WriteLogFile("READ_EAD", "XDoc erzeugen");
                XDocument xDoc = clsKonv.ToXDocument(xmlFileDoc);
                FileClass.WriteLogFile("READ_EAD", "XDoc erzeugen beendet");

                FileClass.WriteLogFile("READ_EAD", "LINQ starten");

        
                dictEAD = LinQEAD(xDoc, clsFile, xmlFileExt);


                FileClass.WriteLogFile("READ_EAD", "LINQ beendet");

                clsExt.Error = ErrorTypeValue.OK;
                #endregion
            }
            catch (Exception)
            {

                clsExt.Error = ErrorTypeValue.EAD;
                throw;
            }
            finally
            {

                // Runs in the finally block, so an "ERROR" entry with the status is added on
                // success and on failure.
                dictEAD.Add("ERROR", clsExt);
            }


            string strFileKey = dictEAD.Keys.ToString();
            FileClass.WriteLogFile("READ_EAD", "Verarbeitung beendet");
            foreach (KeyValuePair<string, ExtMetaInfos> entry in dictEAD)
            {
                FileClass.WriteLogFile("READ_EAD", entry.Key + entry.Value);
            }
            FileClass.WriteLogFile("READ_EAD", string.Join(";", new string[] { strFileKey }));
            FileClass.WriteLogFile("READ_EAD", dictEAD.Values.ToString());
            return dictEAD;
        }

        /// <summary>
        /// Ermittlung der Meta-Informationen über LinQ aus der SAFT-File
        /// </summary>
        /// <param name="xmlFileDoc">XmlFile</param>
        /// <param name="clsFile">FileValue</param>
        /// <returns></returns>
        private Dictionary<string, ExtMetaInfos> ReadFileFromSaft(XmlDocument xmlFileDoc, FileValues clsFile)
        {


            Konverter clsKonv = new Konverter();
            ExtMetaInfos clsExt = new ExtMetaInfos();
            Dictionary<string, ExtMetaInfos> dictSAFT = new Dictionary<string, ExtMetaInfos>();



            FileClass.WriteLogFile("READ_SAFT", "Verarbeitung initiiert");
            try
            {
                // The SAFT document is queried as loaded, without removing namespaces.
                dictSAFT = LinQSAFT(clsKonv.ToXDocument(xmlFileDoc), clsFile);
                clsExt.Error = ErrorTypeValue.OK;
                FileClass.WriteLogFile("READ_SAFT", "Verarbeitung beendet");
            }
            catch (Exception ex)
            {
                clsExt.Error = ErrorTypeValue.SAFT;
                FileClass.WriteLogFile("READ_SAFT", "Verarbeitung abgebrochen");
                throw ex;
            }
            finally
            {

                dictSAFT.Add("ERROR", clsExt);
            }


            return dictSAFT;
        }


        
        /// <summary>
        /// Builds entries from each node's Titel, Signatur and LZ_Text children. Each node must
        /// have a Signatur child, and the loop stops at the first signature already in the
        /// dictionary rather than skipping it.
        /// </summary>
        private Dictionary<string, ExtMetaInfos> FillValues(XmlNodeList xmlSub, Dictionary<string, ExtMetaInfos> dictSAFT)
        {
            ExtMetaInfos clsSubExtInfo;

            foreach (XmlNode xmlSN in xmlSub)
            {


                clsSubExtInfo = new ExtMetaInfos();

                //
                // xPath abfrage
                //
                XmlNode ttl = xmlSN.SelectSingleNode("Titel");
                XmlNode sig = xmlSN.SelectSingleNode("Signatur");
                XmlNode acc = xmlSN.SelectSingleNode("LZ_Text");
                
                if (ttl != null)
                {
                    clsSubExtInfo.Title = ttl.InnerText;
                }

                if (sig != null)
                {
                    clsSubExtInfo.Signature = sig.InnerText;
                }

                if (acc != null)
                {
                    clsSubExtInfo.CreationTime = acc.InnerText;
                }


                if (!dictSAFT.ContainsKey(clsSubExtInfo.Signature.ToString().Trim()))
                {
                    dictSAFT.Add(clsSubExtInfo.Signature.ToString().Trim(), clsSubExtInfo);
                }
                else
                {
                    break;
                }
            }

            return dictSAFT;
        }

       


        #endregion

        #region Hilfsfunktionen

        /// <summary>
        /// Sets the USE attribute from the group kind; Append replaces any existing USE. An unknown
        /// value throws before any log line is written.
        /// </summary>
        private void CreateAttribute(XmlNode xmlFileGrp, FileGrp flValue)
        {

            FileClass.WriteLogFile("Create_ATT", "Create Attribute beginnen " + flValue);
            XmlAttribute xmlAttr;
            switch (flValue)
            {
                case FileGrp.Default:
                    xmlAttr = xmlDocReady.CreateAttribute("USE");
                    xmlAttr.Value = "DEFAULT";
                    xmlFileGrp.Attributes.Append(xmlAttr);
                    break;
                case FileGrp.Min:
                    xmlAttr = xmlDocReady.CreateAttribute("USE");
                    xmlAttr.Value = "MIN";
                    xmlFileGrp.Attributes.Append(xmlAttr);
                    break;
                case FileGrp.Max:
                    xmlAttr = xmlDocReady.CreateAttribute("USE");
                    xmlAttr.Value = "MAX";
                    xmlFileGrp.Attributes.Append(xmlAttr);
                    break;
                case FileGrp.Thumb:
                    xmlAttr = xmlDocReady.CreateAttribute("USE");
                    xmlAttr.Value = "THUMBS";
                    xmlFileGrp.Attributes.Append(xmlAttr);
                    break;
                case FileGrp.Original:
                    xmlAttr = xmlDocReady.CreateAttribute("USE");
                    xmlAttr.Value = "ORIGINAL";
                    xmlFileGrp.Attributes.Append(xmlAttr);
                    break;
                case FileGrp.Download:
                    xmlAttr = xmlDocReady.CreateAttribute("USE");
                    xmlAttr.Value = "DOWNLOAD";
                    xmlFileGrp.Attributes.Append(xmlAttr);
                    break;
                default:
                    throw new System.Exception("Invalid value for FileGrp");


            }

            FileClass.WriteLogFile("Create_ATT", "Create Attribute beendet " + xmlAttr.Value);

        }

        #region LinQ
        /// <summary>
        /// Auswertungsroutine für SAFT II
        /// </summary>
        /// <param name="xDocExt"></param>
        /// <param name="clsFile"></param>
        /// <returns></returns>
        private Dictionary<string, ExtMetaInfos> LinQSAFT(XDocument xDocExt, FileValues clsFile)
        {
            Konverter clsKonv = new Konverter();

            ExtMetaInfos clsExt = new ExtMetaInfos();
            Dictionary<string, ExtMetaInfos> dictSAFT = new Dictionary<string, ExtMetaInfos>();

            XElement lnqRoot = clsKonv.XDocumentToXElement(xDocExt);


            //
            // Klassifizieren
            //
            List<string> Signatures = new List<string>();
            //
            //Sachakte:
            //<Titel> 
            //<Signatur>
            //<Laufzeit><LZ_Text>
            try
            {
                // Compares with names that have no namespace, so only record elements without a
                // namespace (Sachakte, Fallakte, Urkunde, Karte) are found.
                var AkteDescendants = lnqRoot.DescendantsAndSelf().Where(el => el.Name == "Sachakte" || el.Name == "Fallakte" || el.Name == "Urkunde" || el.Name == "Karte");
                var AkteArray = from el in AkteDescendants

                                select new ExtMetaInfosSubSelect
                                {
                                    // Missing Titel or Laufzeit/LZ_Text become empty strings; all
                                    // Signatur children of a record are collected.
                                    Title = el.Element("Titel") != null ? el.Element("Titel").Value : "",
                                    Signature = el.Elements("Signatur") != null ? el.Elements("Signatur").Select(x => x.Value).ToList() : Signatures,
                                    CreationTime = el.Element("Laufzeit") != null && el.Element("Laufzeit").Element("LZ_Text") != null ? el.Element("Laufzeit").Element("LZ_Text").Value : "",
                                    Guid = ""
                                };



                int intHits = AkteArray.Count();

                dictSAFT.Clear();

                foreach (ExtMetaInfosSubSelect extSubSel in AkteArray)
                {

                    clsExt = new ExtMetaInfos();

                    List<string> lstSignatures = extSubSel.Signature;
                    // One entry per signature. Records without a title are skipped, and the first
                    // record with a given signature wins. Example: two records both signed "A 1"
                    // keep only the first.
                    foreach (var strSignature in lstSignatures)
                    {
                        if (extSubSel.Title != "")
                        {
                            clsExt = new ExtMetaInfos();
                            if (!dictSAFT.ContainsKey(strSignature))
                            {
                                clsExt.Title = extSubSel.Title;
                                clsExt.Signature = strSignature;
                                clsExt.CreationTime = extSubSel.CreationTime;
                                clsExt.RelatedDoc = "";
                                clsExt.GUID = extSubSel.Guid;
                                dictSAFT.Add(strSignature, clsExt);

                            }
                        }
                    }



                }




            }
            catch (Exception ex)
            {
                throw ex;

            }

            return dictSAFT;
        }


        /// <summary>
        /// Auswertungsroutine für EAD 2002
        /// </summary>
        /// <param name="xDocExt"></param>
        /// <param name="clsFile"></param>
        /// <returns></returns>
        private Dictionary<string, ExtMetaInfos> LinQEAD(XDocument xDocExt, FileValues clsFile, XmlDocument xDoc)
        {
            Konverter clsKonv = new Konverter();


            ExtMetaInfos clsExt = new ExtMetaInfos();
            Dictionary<string, ExtMetaInfos> dictEAD = new Dictionary<string, ExtMetaInfos>();

            XElement lnqRoot = clsKonv.XDocumentToXElement(xDocExt);

            //
            // Klassifizieren
            //
            List<string> Signatures = new List<string>();

            XNamespace ns = clsKonv.GetNameSpaces(xDocExt, xDoc);

            // Selects every did element in the detected namespace, at any depth.
            var DidDescendants = lnqRoot.DescendantsAndSelf().Where(el => el.Name == ns + "did");
            var DidArray = from el in DidDescendants

                           select new ExtMetaInfosSubSelect
                           {
                               // Each did yields its unittitle, all unitid values and unitdate;
                               // the parent's id attribute becomes the GUID and the parent's
                               // unittitle the related document.
                               Title = el.Element(ns + "unittitle") != null ? el.Element(ns + "unittitle").Value : "",
                               Signature = el.Elements(ns + "unitid") != null ? el.Elements(ns + "unitid").Select(x => x.Value).ToList() : Signatures,
                               CreationTime = el.Element(ns + "unitdate") != null ? el.Element(ns + "unitdate").Value : "",
                               RecordIdentifier = el.Parent.Attribute("id") != null ? el.Parent.Attribute("id").Value : "",
                               RelatedDoc = el.Parent.Element(ns + "unittitle") != null ? el.Parent.Element(ns + "unittitle").Value : ""

                           };

            //
            // RecordIdentifier: id des übergeordneten Elementes
            //

            int intHits = DidArray.Count();

            dictEAD.Clear();

            foreach (ExtMetaInfosSubSelect extSubSel in DidArray)
            {
                clsExt = new ExtMetaInfos();
                List<string> lstSignatures = extSubSel.Signature;
                // As in LinQSAFT, titled entries are keyed per unitid, and the first occurrence of
                // a signature is kept.
                foreach (var strSignature in lstSignatures)
                {
                    if (extSubSel.Title != "")
                    {
                        clsExt = new ExtMetaInfos();
                        if (!dictEAD.ContainsKey(strSignature))
                        {
                            clsExt.Title = extSubSel.Title;
                            clsExt.Signature = strSignature;
                            clsExt.CreationTime = extSubSel.CreationTime;
                            clsExt.RelatedDoc = extSubSel.RelatedDoc;
                            clsExt.GUID = extSubSel.RecordIdentifier;
                            FileClass.WriteLogFile("READ_EAD", strSignature);
                            dictEAD.Add(strSignature, clsExt);

                        }
                    }
                }

            }




            return dictEAD;
        }
        #endregion

        private void WriteBack(string strDir, FileValues clsFile, string strSig)
        {
            FileClass.WriteLogFile("Write_Back", "Verarbeitung starten");
            FileClass.WriteLogFile("Write_Back", "Parms: " + strDir + ";" + strSig);
            FileClass.WriteLogFile("Write_Back", "FileType: " + clsFile.FileType);
            // Nothing is written when no finding aid is configured, and the status stays
            // unchanged.
            if (clsFile.EAD.ToString() != "")
            {
                try
                {

                    bool blReturn;
                    switch (clsFile.FileType)
                    {

                        case ExportFileType.Saft:
                            #region Saft
                            FileClass.WriteLogFile("Write_Back", "Verarbeitung SAFT starten");
                            // A failed search retries with '-' turned into '/'. The status records
                            // whether either attempt wrote the file.
                            blReturn = WriteToSAFT(clsFile, strDir, strSig);

                            if (!blReturn)
                            {
                                strSig = strSig.Replace('-', '/');
                                FileClass.WriteLogFile("Write_Back", "Verarbeitung SAFT mit '/' starten");
                                blReturn = WriteToSAFT(clsFile, strDir, strSig);
                            }
                            if (blReturn)
                            {
                                FileClass.WriteLogFile("Write_Back", "Verarbeitung SAFT erfolgreich");
                                SetError = ErrorTypeValue.SAFT_Written;
                            }
                            else
                            {
                                FileClass.WriteLogFile("Write_Back", "Verarbeitung SAFT fehlgeschlagen");
                                SetError = ErrorTypeValue.SAFT_Error;
                            }
                            #endregion
                            break;

                        case ExportFileType.EAD:
                            #region Ead
                            FileClass.WriteLogFile("Write_Back", "Verarbeitung EAD starten");
                            blReturn = WriteToEAD(clsFile, strDir, strSig);
                            if (!blReturn)
                            {
                                strSig = strSig.Replace('-', '/');
                                FileClass.WriteLogFile("Write_Back", "Verarbeitung EAD mit '/' starten");
                                blReturn = WriteToEAD(clsFile, strDir, strSig);
                            }

                            if (blReturn)
                            {
                                FileClass.WriteLogFile("Write_Back", "Verarbeitung EAD erfolgreich");
                                SetError = ErrorTypeValue.EAD_Written;
                            }
                            else
                            {
                                FileClass.WriteLogFile("Write_Back", "Verarbeitung EAD fehlgeschlagen");
                                SetError = ErrorTypeValue.EAD_Error;
                            }

                            break;

                        #endregion
                        default:
                            throw new System.Exception("Invalid value for ExportFileType");

                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            FileClass.WriteLogFile("Write_Back", "Verarbeitung beenden");
        }
        /// <summary>
        /// Schreibt die Daten in die EAD-Datei
        /// </summary>
        /// <param name="clsFile"></param>
        /// <param name="strDir"></param>
        /// <param name="strSig"></param>
        /// <returns></returns>
        private bool WriteToEAD(FileValues clsFile, string strDir, string strSig)
        {
            bool blReturn = false;
            XDocument xmlNew;
            int intHits = 0;
            bool found = false;
            bool done = false;

            //
            // Lesen des EAD für die spätere Bearbeitung in einem ineffektiven Verfahren
            //
            ReReadMetaDataFromFile(clsFile);

            // Works on a freshly reloaded copy, so changes from earlier write-backs are seen and
            // the file on disk is the basis.
            xmlNew = XDocument.Load(xmlFileExt.CreateNavigator().ReadSubtree());

            Konverter kon = new Konverter();

            xmlNew = kon.ConvertFromFaustToArchiveNRW(xmlNew, xmlFileExt);

            XNamespace ns = kon.GetNameSpaces(xmlNew, xmlFileExt);

            // The signature is passed through CheckIfNumeric and the directory through
            // ReplaceLinkValue before matching and link building.
            strSig = KonvTool.CheckIfNumeric(strSig, clsFile);

            strDir = KonvTool.ReplaceLinkValue(strDir);

            if (clsFile.Meta)
            {

                #region Auswertungsroutine
                // Stops after the first did with a matching unitid is written and saved, so at
                // most one record is linked per call.
                foreach (var xEl in xmlNew.Descendants())
                {


                    intHits = 0;



                    if (xEl.Name == ns + "did")
                    {
                        var lstUnitIds = xEl.Descendants(ns + "unitid").ToList();

                        intHits = lstUnitIds.Count();

                        if (intHits != 0)
                        {

                            foreach (var xUnitId in lstUnitIds)
                            {
                                XAttribute xmlAtt = xUnitId.Attribute("type");

                                // A unitid matches if it has no type attribute or its type equals
                                // the configured signature type, and its value equals the
                                // signature exactly.
                                if (xmlAtt == null || (xmlAtt != null && xmlAtt.Value == clsFile.SignatureType))
                                    if (xUnitId.Value == strSig)
                                    {
                                        #region Besonderheit Archive.NRW daogrp

                                        // The daogrp is looked for as a sibling of the did, under
                                        // the same parent.
                                        XElement xDaoGrp = xEl.Parent.Element(ns + "daogrp");
                                        XmlNode xmlDaoGrp;
                                        XmlNode xmlDaoLocNode;
                                        if (xDaoGrp == null)
                                        {
                                            #region keine daogrp vorhanden
                                            // No daogrp yet: a new one with linktype extended and
                                            // one daoloc pointing to mets.xml is created.
                                            xmlDaoGrp = xmlFileExt.CreateElement("ead:daogrp", ns.NamespaceName);
                                            XmlAttribute xmlAtLinkGrp = xmlFileExt.CreateAttribute("linktype");
                                            xmlAtLinkGrp.Value = "extended";
                                            xmlDaoGrp.Attributes.Append(xmlAtLinkGrp);
                                            xmlDaoLocNode = xmlFileExt.CreateElement("ead:daoloc", ns.NamespaceName);
                                            xmlDaoLocNode = AddAttributesDaoLoc(xmlDaoLocNode, clsFile, strDir);
                                            xmlDaoGrp.AppendChild(xmlDaoLocNode);
                                            #endregion
                                        }
                                        else
                                        {
                                            #region daogrp exakt gefunden, nur einziger Eintrag
                                            // An existing daogrp is copied into a separate
                                            // XmlDocument and removed from the tree, so the new
                                            // version can be added without duplicates.
                                            xmlDaoGrp = xElementToxNode(xDaoGrp);
                                            xEl.Parent.Elements(ns + "daogrp").Remove();
                                            xmlDaoLocNode = xmlDaoGrp["daoloc", ns.NamespaceName];
                                            #endregion
                                            if (xmlDaoLocNode == null)
                                            {
                                                #region daogrp gefunden keine daoloc-Referenzen
                                                // Created from the copy's own document, because a
                                                // node can only be appended inside the document that
                                                // made it.
                                                xmlDaoLocNode = xmlDaoGrp.OwnerDocument.CreateElement("ead:daoloc", ns.NamespaceName);
                                                xmlDaoLocNode = AddAttributesDaoLoc(xmlDaoLocNode, clsFile, strDir);
                                                xmlDaoGrp.AppendChild(xmlDaoLocNode);
                                                #endregion
                                            }
                                            else
                                            {
                                                #region daogrp gefunden mit daolocs
                                                // A daoloc missing role, href or linktype has all
                                                // its attributes replaced by the standard three.
                                                if (xmlDaoLocNode.Attributes.GetNamedItem("role") == null
                                                ||
                                                xmlDaoLocNode.Attributes.GetNamedItem("href") == null
                                                ||
                                                xmlDaoLocNode.Attributes.GetNamedItem("linktype") == null)
                                                {

                                                    xmlDaoLocNode.Attributes.RemoveAll();
                                                    xmlDaoLocNode = AddAttributesDaoLoc(xmlDaoLocNode, clsFile, strDir);
                                                }
                                                else
                                                {
                                                    // A complete daoloc is copied and updated in place:
                                                    // role mets, linktype locator, and href to mets.xml
                                                    // (with the folder in batch mode). It is then
                                                    // wrapped in a new daogrp.
                                                    XElement xDaoLoc = xmlNodeToXElement(xmlDaoLocNode.Clone());

                                                    xDaoLoc.SetAttributeValue("role", "mets");
                                                    xDaoLoc.SetAttributeValue("linktype", "locator");

                                                    if (!clsFile.Batch)
                                                    {
                                                        xDaoLoc.SetAttributeValue("href", KonvTool.ReplaceLinkValue(clsFile.InternetDir + "mets.xml"));
                                                    }
                                                    else
                                                    {
                                                        xDaoLoc.SetAttributeValue("href", KonvTool.ReplaceLinkValue(clsFile.InternetDir + strDir + "/mets.xml"));
                                                    }
                                                    XmlElement xmlNewDaoGrp = xmlFileExt.CreateElement("ead:daogrp", ns.NamespaceName);

                                                    XElement xNewDaoGrp = XElement.Parse(xmlNewDaoGrp.OuterXml);
                                                    XAttribute xLink = new XAttribute("linktype", "extended");
                                                    xNewDaoGrp.Add(xLink);

                                                    xNewDaoGrp.Add(xDaoLoc);


                                                    // A parent with level "file" takes the daogrp
                                                    // directly. Otherwise a new c02 with level file gets
                                                    // a copy of the did and the daogrp, because adding
                                                    // an element that already has a parent copies it.
                                                    // The original did is then emptied.
                                                    XElement xmlXEl = xEl.Parent;
                                                    if (xmlXEl.Attribute("level") != null && xmlXEl.Attribute("level").Value == "file")
                                                    {
                                                        xmlXEl.Add(xNewDaoGrp);
                                                    }
                                                    else
                                                    {
                                                        XElement xNew = new XElement(ns + "c02");
                                                        XAttribute xattrC02 = new XAttribute("level", "file");
                                                        xNew.Add(xattrC02);
                                                        xNew.Add(xEl);
                                                        xNew.Add(xNewDaoGrp);
                                                        xmlXEl.Add(xNew);
                                                        xEl.RemoveAll();


                                                    }

                                                    found = true;

                                                }
                                                #endregion
                                            }
                                        }
                                        // Covers the cases where the daogrp was created or
                                        // repaired above; it is parsed back into the tree and
                                        // placed by the same level rule.
                                        if (!found)
                                        {

                                            XElement xDaoGrpNew = XElement.Parse(xmlDaoGrp.OuterXml);
                                            XElement xmlItem = xEl.Parent;
                                            if (xmlItem.Attribute("level") != null && xmlItem.Attribute("level").Value == "file")
                                            {
                                                xmlItem.Add(xDaoGrpNew);
                                            }
                                            else
                                            {
                                                XElement xNew = new XElement(ns + "c02");
                                                XAttribute xattrC02 = new XAttribute("level", "file");
                                                xNew.Add(xattrC02);
                                                xNew.Add(xEl);
                                                xNew.Add(xDaoGrpNew);
                                                xmlItem.Add(xNew);
                                                xEl.RemoveAll();


                                            }
                                        }


                                        #endregion

                                        blReturn = true;

                                        // A finding aid fetched by URL is saved to ImageFolder
                                        // minus SignaturOther plus the URL's file name; a local
                                        // finding aid is overwritten in place.
                                        string strPath = clsFile.ImageFolder.Replace(clsFile.SignaturOther, "");
                                        string[] arrEAD = clsFile.EAD.Split(Path.DirectorySeparatorChar, '/');
                                        string strEAD = arrEAD[arrEAD.Count() - 1];
                                        string strPathUni = strPath + strEAD;



                                        xmlNew = ChangeHeader(xmlNew);

                                        if (clsFile.EAD.Contains("http"))
                                        {
                                            SaveDocument(xmlNew, strPathUni);
                                        }
                                        else
                                        {
                                            SaveDocument(xmlNew, clsFile.EAD.Trim());
                                        }

                                        // Signals the outer loop to stop after the inner match.
                                        done = true;
                                        break;
                                    }
                            }
                        }
                    }

                    if (done)
                    {
                        done = false;
                        break;
                    }

                }
                #endregion
            }
            return blReturn;
        }


        /// <summary>
        /// Parses the element into a new XmlDocument and returns its first child, which is the
        /// element itself since element strings carry no declaration.
        /// </summary>
        private XmlNode xElementToxNode(XElement xelem)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(xelem.ToString());
            return xDoc.FirstChild;
        }

        /// <summary>
        /// Reads the node back into LINQ to XML, so the result is detached from the XmlDocument.
        /// </summary>
        private XElement xmlNodeToXElement(XmlNode xNode)
        {
            XmlNodeReader xmlReader = new XmlNodeReader(xNode);
            return XElement.Load(xmlReader);
        }

        /// <summary>
        /// Adds role mets, linktype locator and href, all created from the node's own document.
        /// Example: InternetDir "base/", batch mode and folder "VZ1" give "base/VZ1/mets.xml";
        /// outside batch mode it is "base/mets.xml".
        /// </summary>
        private XmlNode AddAttributesDaoLoc(XmlNode xmlDaoLoc, FileValues clsFile, string strSig)
        {

            XmlAttribute xmlAtRole = xmlDaoLoc.OwnerDocument.CreateAttribute("role");
            xmlAtRole.Value = "mets";

            string strRef = string.Empty;
            XmlAttribute xmlAtLinktype = xmlDaoLoc.OwnerDocument.CreateAttribute("linktype");
            xmlAtLinktype.Value = "locator";

            XmlAttribute xmlAtRef = xmlDaoLoc.OwnerDocument.CreateAttribute("href");



            if (!clsFile.Batch)
            {
                strRef = clsFile.InternetDir + "mets.xml";
            }
            else
            {
                strRef = clsFile.InternetDir + strSig + "/mets.xml";
            }

            strRef = KonvTool.ReplaceLinkValue(strRef);

            xmlAtRef.Value = strRef;

            xmlDaoLoc.Attributes.Append(xmlAtRole);
            xmlDaoLoc.Attributes.Append(xmlAtLinktype);
            xmlDaoLoc.Attributes.Append(xmlAtRef);

            return xmlDaoLoc;
        }
        /// <summary>
        /// Schreibt die Daten in die SAFT-Datei
        /// </summary>
        /// <param name="clsFile"></param>
        /// <param name="strDir"></param>
        /// <param name="strSig"></param>
        /// <returns></returns>
        private bool WriteToSAFT(FileValues clsFile, string strDir, string strSig)
        {
            bool blReturn = false;
            bool blDone = false;
            XDocument xmlNew;

            ReReadMetaDataFromFile(clsFile);

            xmlNew = XDocument.Load(xmlFileExt.CreateNavigator().ReadSubtree());
            // The declaration is set to UTF-8 here, but ChangeHeader replaces it before saving.
            xmlNew.Declaration = new XDeclaration("1.0", "utf-8", null);

            Konverter kon = new Konverter();
            // SAFT record names are compared in the root's default namespace, unlike LinQSAFT,
            // which compares names without a namespace.
            XNamespace ns = kon.ToXDocument(xmlFileExt).Root.GetDefaultNamespace();
            XPathNavigator xpath = xmlFileExt.CreateNavigator();
            XmlNamespaceManager nsm = new XmlNamespaceManager(xpath.NameTable);
            nsm.AddNamespace(ns.NamespaceName, ns.NamespaceName);


            strDir = KonvTool.ReplaceLinkValue(strDir);

            if (clsFile.Meta)
            {

                #region Auswertungsroutine
                XmlElement root = xmlFileExt.DocumentElement;

                foreach (var xEl in xmlNew.Descendants())
                {
                    int intHits = 0;



                    if (xEl.Name == ns + "Sachakte" || xEl.Name == ns + "Fallakte" || xEl.Name == ns + "Urkunde" || xEl.Name == ns + "Karte")
                    {
                        var lstSignatures = xEl.Descendants(ns + "Signatur").ToList();

                        intHits = lstSignatures.Count();

                        if (intHits != 0)
                        {

                            foreach (var xSignature in lstSignatures)
                            {

                                // A record matches when any Signatur below it equals the signature
                                // exactly; nested records therefore also match through an inner
                                // signature.
                                if (xSignature.Value == strSig)
                                {

                                    // Removes earlier altübform elements so the record holds one
                                    // mets link. The check uses a child without a namespace, but
                                    // the removal covers all descendants of that name.
                                    XElement xRemove = xEl.Element("altübform");

                                    if (xRemove != null)
                                    {
                                        xEl.Descendants("altübform").Remove();
                                    }


                                    XmlNode xmlInner = xmlFileExt.CreateElement("altübform");
                                    XmlAttribute xAtt = xmlFileExt.CreateAttribute("Art");
                                    xAtt.Value = "mets";
                                    string strPath = string.Empty;
                                    xmlInner.Attributes.Append(xAtt);


                                    // The link points to InternetDir plus mets.xml, with the
                                    // folder in between in batch mode, after ReplaceLinkValue.
                                    if (!clsFile.Batch)
                                    {
                                        strPath = clsFile.InternetDir + "mets.xml";
                                    }
                                    else
                                    {
                                        strPath = clsFile.InternetDir + strDir + "/mets.xml";
                                    }

                                    strPath = KonvTool.ReplaceLinkValue(strPath);

                                    xmlInner.InnerText = strPath;

                                    XElement xEle = XElement.Parse(xmlInner.OuterXml);

                                    xEl.Add(xEle);

                                    blReturn = true;
                                    blDone = true;

                                    string strPath2 = clsFile.ImageFolder.Replace(clsFile.SignaturOther, "");
                                    // The target name for a URL-based finding aid is the last
                                    // '/'-separated part; the save target follows the same rule as
                                    // in WriteToEAD.
                                    string[] arrEAD = clsFile.EAD.Split('/');
                                    string strEAD = arrEAD[arrEAD.Count() - 1];
                                    string strPathUni = strPath2 + strEAD;

                                    xmlNew = ChangeHeader(xmlNew);

                                    if (clsFile.EAD.Contains("http"))
                                    {
                                        SaveDocument(xmlNew, strPathUni);
                                    }
                                    else
                                    {
                                        SaveDocument(xmlNew, clsFile.EAD.Trim());
                                    }

                                    break;
                                }
                            }
                        }
                    }
                    if (blDone)
                    {
                        blDone = false;
                        break;
                    }
                }



                #endregion
            }
            return blReturn;
        }

        /// <summary>
        /// Reloads the finding aid before dispatching by file type. Any other type throws.
        /// </summary>
        public List<string> ReadSignatures(FileValues clsFile)
        {
            ReReadMetaDataFromFile(clsFile);
            List<string> Filesig;
            switch (clsFile.FileType)
            {
                case ExportFileType.Saft:
                    Filesig = ReadAllSignaturesSAFT(clsFile);
                    break;
                case ExportFileType.EAD:
                    Filesig = ReadAllSignaturesEAD(clsFile);
                    break;
                default:
                    throw new System.Exception("Invalid value for ExportFileType");

            }
            return Filesig;
        }
        /// <summary>
        /// direkter Aufruf einer EAD-Routine, um alle Signaturen (Tektoniken) in 
        /// das angegebene File zu stellen
        /// </summary>
        /// <param name="clsFile">die Klasse FileValues mit EAD gesetzt</param>
        /// <returns></returns>
        private List<string> ReadAllSignaturesEAD(FileValues clsFile)
        {

            XDocument xmlDoc;
            List<string> Signatures = new List<string>();

            Konverter clsKonv = new Konverter();

            try
            {
                xmlDoc = XDocument.Load(xmlFileExt.CreateNavigator().ReadSubtree());
                int intHits = 0;
                string arch = string.Empty;



                XNamespace ns = clsKonv.GetNameSpaces(xmlDoc, xmlFileExt);


                foreach (var xEl in xmlDoc.Descendants())
                {
                    intHits = 0;


                    if (xEl.Name == ns + "did")
                    {
                        // A did whose parent has level "collection" is not listed; only its unitid
                        // is read.
                        if (xEl.Parent.Attribute("level") != null && xEl.Parent.Attribute("level").Value == "collection")
                        {
                            if (xEl.Element(ns + "unitid") != null)
                            {
                                arch = string.Empty;
                                arch = xEl.Element(ns + "unitid").Value;
                            }
                        }
                        else
                        {


                            // All unitid values below the did count, with or without a type
                            // matching the configured type, and duplicates are kept.
                            var lstUnitIds = xEl.Descendants(ns + "unitid").ToList();

                            intHits = lstUnitIds.Count();

                            if (intHits != 0)
                            {
                                foreach (var xUnitId in lstUnitIds)
                                {
                                    XAttribute xmlAtt = xUnitId.Attribute("type");

                                    if (xmlAtt != null)
                                    {
                                        if (clsFile.SignatureType == xmlAtt.Value)
                                        {
                                            Signatures.Add(xUnitId.Value);
                                        }
                                    }
                                    else
                                    {
                                        Signatures.Add(xUnitId.Value);
                                    }
                                }
                            }
                        }


                    }

                }



            }
            catch (Exception)
            {

                throw;
            }

            return Signatures;
        }


        /// <summary>
        /// direkter Aufruf einer SAFT-Routine, um alle Signaturen (Tektoniken) in 
        /// das angegebene File zu stellen
        /// </summary>
        /// <param name="clsFile">die Klasse FileValues mit EAD gesetzt</param>
        /// <returns></returns>
        private List<string> ReadAllSignaturesSAFT(FileValues clsFile)
        {
            XDocument xmlDoc;
            List<string> Signatures = new List<string>();

            int intHits = 0;


            Konverter clsKonv = new Konverter();

            xmlDoc = XDocument.Load(xmlFileExt.CreateNavigator().ReadSubtree());
            XNamespace ns = clsKonv.ToXDocument(xmlFileExt).Root.GetDefaultNamespace();
            XPathNavigator xpath = xmlFileExt.CreateNavigator();
            XmlNamespaceManager nsm = new XmlNamespaceManager(xpath.NameTable);
            nsm.AddNamespace(ns.NamespaceName, ns.NamespaceName);



            foreach (var xEl in xmlDoc.Descendants())
            {
                intHits = 0;



                // Every Signatur below one of the four record types is listed. With nested
                // records, an inner signature is added once for each enclosing record.
                if (xEl.Name == ns + "Sachakte" || xEl.Name == ns + "Fallakte" || xEl.Name == ns + "Urkunde" || xEl.Name == ns + "Karte")
                {
                    var lstSignatures = xEl.Descendants(ns + "Signatur").ToList();

                    intHits = lstSignatures.Count();

                    if (intHits != 0)
                    {

                        foreach (var xSignature in lstSignatures)
                        {
                            Signatures.Add(xSignature.Value);
                        }
                    }
                }

            }


            return Signatures;
        }

        /// <summary>
        /// Keeps the non-empty strings in order, e.g. "C:", "scan", "VZ1", "" becomes "C:", "scan",
        /// "VZ1". An input of only empty strings gives an empty array, so callers that take the
        /// last element need at least one segment.
        /// </summary>
        private string[] ClearEmptyElements(string[] arrString)
        {
            string[] arrNew = new string[0];
            int inCount = 0;
            string strVar;
            foreach (string strMetaArray in arrString)
            {
                strVar = strMetaArray;
                if (strMetaArray != "")
                {
                    Array.Resize(ref arrNew, arrNew.Length + 1);
                    arrNew[inCount] = strVar;
                    inCount = inCount + 1;

                }
            }

            return arrNew;
        }


        /// <summary>
        /// Returns the value of the first entry whose trimmed key equals the path exactly (case
        /// matters, the path itself is not trimmed). No match, or an empty mapped value, returns
        /// the path unchanged.
        /// </summary>
        private string CheckIfMapped(string strFileDir, FileValues clsFileValues)
        {
            string strReturn = "";
            if (clsFileValues.MappingValues != null && clsFileValues.MappingValues.Count() > 0)
            {
                
                foreach (Entry entr in clsFileValues.MappingValues)
                {
                    if (entr.Key.ToString().Trim() == strFileDir)
                    {
                        strReturn = entr.Value.ToString();
                        break;
                    }
                }
            }
            if (strReturn == "")
            {
                strReturn = strFileDir;
            }


            return strReturn;
        }


        /// <summary>
        /// direkter Aufruf einer EAD-Routine, um alle Signaturtypen(Tektoniken) in 
        /// das angegebene File zu stellen
        /// </summary>
        /// <param name="clsFile">die Klasse FileValues mit EAD gesetzt</param>
        /// <returns></returns>
        public List<string> ReadAllSignatureTypes(FileValues clsFile)
        {
            XDocument xmlDoc;
            List<string> Signatures = new List<string>();
            Konverter clsKonv = new Konverter();

            try
            {

                #region Initialisierung EAD File
                //
                // Laden des Dokumentes in ein Netdokument
                //
                LoadXmlDoc(clsFile);



                xmlDoc = XDocument.Load(xmlFileExt.CreateNavigator().ReadSubtree());
                int intHits = 0;
                string strType;



                XNamespace ns = clsKonv.ToXDocument(xmlFileExt).Root.GetDefaultNamespace();
                XPathNavigator xpath = xmlFileExt.CreateNavigator();
                XmlNamespaceManager nsm = new XmlNamespaceManager(xpath.NameTable);
                nsm.AddNamespace(ns.NamespaceName, ns.NamespaceName);



                foreach (var xEl in xmlDoc.Descendants())
                {
                    intHits = 0;



                    if (xEl.Name == ns + "did")
                    {
                        var lstUnitIds = xEl.Descendants(ns + "unitid").ToList();

                        intHits = lstUnitIds.Count();

                        if (intHits != 0)
                        {

                            // Collects each distinct type attribute of unitid elements, in the
                            // order first seen; a unitid without a type adds nothing.
                            foreach (var xUnitId in lstUnitIds)
                            {
                                strType = "";
                                XAttribute xmlAtt = xUnitId.Attribute("type");

                                if (xmlAtt != null)
                                {
                                    strType = xmlAtt.Value;
                                    if (!Signatures.Contains(strType))
                                    {
                                        Signatures.Add(strType);
                                    }
                                }

                            }
                        }
                    }
                }
                #endregion



            }
            catch (Exception)
            {

                throw;
            }

            return Signatures;
        }


        /// <summary>
        /// Replaces the declaration with version 1.0, UTF-8, standalone yes, on the passed document
        /// itself, which is also returned.
        /// </summary>
        private XDocument ChangeHeader(XDocument xDoc)
        {
            //
            // Erzeugen des XmlDeclaration-Nodes
            //
            xDoc.Declaration = new XDeclaration("1.0", "UTF-8", "yes");

            return xDoc;
        }


        private void SaveDocument(XDocument xmlDoc, string strPath)
        {
            // Indents output and puts each attribute on its own line; the encoding comes from
            // UpperCaseUTF8Encoding.
            XmlWriterSettings settings = new XmlWriterSettings
            {
                Encoding = new UpperCaseUTF8Encoding(),
                NewLineHandling = NewLineHandling.Replace,
                NewLineOnAttributes = true,
                Indent = true
            };

            // Creating the writer with a path creates or overwrites the file, and disposal flushes
            // and closes it.
            using (XmlWriter w = XmlWriter.Create(strPath, settings))
            {
                xmlDoc.Save(w);
            }

        }
        #endregion

        #endregion

    }
}
