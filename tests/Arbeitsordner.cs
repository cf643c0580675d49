/*
 * Provides a throwaway working area for one end-to-end run of the converter, the way the console
 * program would perform it. A test first builds image folders, a finding aid and a FileValues
 * instance under the temporary root, then passes the settings to Starte. Starte hands them to
 * Execute.RunTask through the static ReturnValue and returns the resulting status. Mets and DaoLoc
 * then read back the written mets.xml and the link written into the finding aid. Dispose removes
 * the whole root, so every file a test creates must live under Pfad.
 */
using System;
using System.IO;
using System.Xml;
using Xunit;

// RunTask arbeitet über die statische Klasse ReturnValue: die Tests laufen nacheinander
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace METS.Tests
{
    /// <summary>
    /// Temporärer Ordner mit Platzhalterbildern, Findbüchern und Einstellungen für einen Lauf wie im Konsolenprogramm
    /// </summary>
    public class Arbeitsordner : IDisposable
    {
        /// <summary>
        /// Each instance gets its own new directory under the system temp folder with the prefix
        /// "mets-test". Tests running one after another therefore never share files.
        /// </summary>
        private string strPfad = Directory.CreateTempSubdirectory("mets-test").FullName;

        public string Pfad
        {
            get { return strPfad; }
        }

        /// <summary>
        /// Legt einen Ordner mit Platzhalterdateien an; die n-te Datei ist n*10 Bytes groß
        /// </summary>
        public string Ordner(string strName, params string[] arrDateien)
        {
            // Path.Combine keeps separators in strName, so names like "Bestand/Name_0012" create
            // nested folders. CreateDirectory also creates missing parents and does nothing if the
            // folder already exists.
            string strOrdner = Path.Combine(strPfad, strName);
            Directory.CreateDirectory(strOrdner);
            for (int i = 0; i < arrDateien.Length; i++)
            {
                // The files are zero-filled, and their size follows their position in arrDateien.
                // For ("1.jpg", "2.jpg"), 1.jpg gets 10 bytes and 2.jpg gets 20, so tests can
                // check the SIZE attribute. With no names given, the folder stays empty.
                File.WriteAllBytes(Path.Combine(strOrdner, arrDateien[i]), new byte[(i + 1) * 10]);
            }
            return strOrdner;
        }

        /// <summary>
        /// Writes the text under the root and overwrites any file of the same name. It returns the
        /// full path so the result can be used directly as the finding-aid setting.
        /// </summary>
        public string Datei(string strName, string strInhalt)
        {
            string strDatei = Path.Combine(strPfad, strName);
            File.WriteAllText(strDatei, strInhalt);
            return strDatei;
        }

        /// <summary>
        /// Einstellungen mit der ausgelieferten Vorlage; InternetDir endet wie im Beispiel mit dem Ordnernamen und "/"
        /// </summary>
        public FileValues Einstellungen(string strImageFolder, string strEAD = "", ExportFileType eftFile = ExportFileType.EAD)
        {
            // The template is taken from the test output directory, so Vorlage/mets.xml has to be
            // copied there. InternetDir for a folder "Akte1" ends in "Akte1/", and the tests
            // derive all expected hrefs from it. Max, Batch, Navigation and Debug keep their
            // defaults unless a test sets them.
            return new FileValues
            {
                Vorlage = Path.Combine(AppContext.BaseDirectory, "Vorlage", "mets.xml"),
                ImageFolder = strImageFolder,
                InternetDir = "http://digital.example.org/" + Path.GetFileName(strImageFolder) + "/",
                EAD = strEAD,
                FileType = eftFile,
                SignatureType = "Signatur",
                Default = true,
                Thumbs = true,
                Creator = "Erika Muster",
                Archivist = "Max Muster",
                Owner = "Stadtarchiv",
                OwnerContact = "archiv@example.org",
                OwnerLogo = "logo.png",
                OwnerSite = "www.example.org",
                Title = "Titel aus den Einstellungen",
                Identifier = "Kennung",
                Guid = "guid-1",
                Licence = "CC0",
                OPAC = "http://opac.example.org",
                Presentation = "http://digital.example.org/"
            };
        }

        /// <summary>
        /// ReturnValue is static and shared, which is why the assembly disables parallel tests.
        /// Exceptions from RunTask are not caught, so a missing template reaches the caller as an
        /// exception.
        /// </summary>
        public static ErrorTypeValue Starte(FileValues clsValues)
        {
            ReturnValue.PassingValues = clsValues;
            new Execute().RunTask();
            return ReturnValue.ErrorValue;
        }

        /// <summary>
        /// Lädt die geschriebene mets.xml mit den Präfixen mets, mods, xlink, dv
        /// </summary>
        public static XmlNamespaceManager Mets(string strOrdner, out XmlDocument xmlDoc)
        {
            xmlDoc = new XmlDocument();
            // Load throws if the run wrote no mets.xml into strOrdner.
            xmlDoc.Load(Path.Combine(strOrdner, "mets.xml"));
            XmlNamespaceManager manager = new XmlNamespaceManager(xmlDoc.NameTable);
            // XPath needs a prefix for every namespaced element. These four prefixes are the ones
            // the test queries use.
            manager.AddNamespace("mets", "http://www.loc.gov/METS/");
            manager.AddNamespace("mods", "http://www.loc.gov/mods/v3");
            manager.AddNamespace("xlink", "http://www.w3.org/1999/xlink");
            manager.AddNamespace("dv", "http://dfg-viewer.de/");
            return manager;
        }

        /// <summary>
        /// EAD-Findbuch im Standard-Namespace; strEinheiten sind c02-Einheiten unter einer c01-Sammlung
        /// </summary>
        public string Ead(string strEinheiten)
        {
            // Always writes findbuch.xml in the EAD default namespace, so a second call replaces
            // the first finding aid. strEinheiten is inserted as raw XML.
            return Datei("findbuch.xml", "<ead xmlns=\"urn:isbn:1-931666-22-9\"><eadheader><filedesc><titlestmt><titleproper>Bestand</titleproper></titlestmt></filedesc></eadheader>"
                + "<archdesc level=\"fonds\"><did><unittitle>Bestand</unittitle></did><dsc><c01 level=\"collection\"><did><unittitle>Akten</unittitle></did>"
                + strEinheiten + "</c01></dsc></archdesc></ead>");
        }

        public static string Einheit(string strSignatur, string strTitel, string strDatum = "1901")
        {
            // Produces one file-level c02 whose unitid has the type "Signatur", matching
            // SignatureType in Einstellungen. The values are concatenated without escaping.
            return "<c02 level=\"file\"><did><unitid type=\"Signatur\">" + strSignatur + "</unitid><unittitle>" + strTitel + "</unittitle><unitdate>" + strDatum + "</unitdate></did></c02>";
        }

        /// <summary>
        /// href der daoloc unter der Einheit mit dieser Signatur, null wenn keine geschrieben ist
        /// </summary>
        public static string DaoLoc(string strEad, string strSignatur)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(strEad);
            XmlNamespaceManager manager = new XmlNamespaceManager(xmlDoc.NameTable);
            manager.AddNamespace("ead", "urn:isbn:1-931666-22-9");
            // The path selects the did whose unitid equals the signature and moves up to that
            // did's parent unit. From there it reads the href of a daoloc with role "mets" in the
            // unit's own daogrp; links in nested sub-units are not matched.
            XmlNode xmlLoc = xmlDoc.SelectSingleNode("//ead:did[ead:unitid='" + strSignatur + "']/../ead:daogrp/ead:daoloc[@role='mets']/@href", manager);
            // A null result means that no mets link has been written for this unit yet.
            return xmlLoc == null ? null : xmlLoc.Value;
        }

        public void Dispose()
        {
            // The root is deleted recursively, including the mets.xml files and finding-aid copies
            // written by the runs.
            Directory.Delete(strPfad, true);
        }
    }
}
