using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Xml.XPath;

using Aga.Controls.Tree;

namespace METS
{
    /// <summary>
    /// Klasse der Werte für die XML-Datei
    /// </summary>
    public class FileValues
    {
        /// <summary>
        /// Every string field starts as an empty string rather than null, so callers can test
        /// length or concatenate without a null check. Only values assigned later can be null.
        /// </summary>
        private string strBezeichnung = "";
        private string strSignatureElse = "";
        private string strVorlage = "";
        private string strInternetDir = "";
        private string strImageFolder = "";
        private string strCreator = "";
        private string strCreatorNote = "";
        private string strArchivist = "";
        private string strTitle = "";
        private string strOwner = "";
        private string strOwnerContact = "";
        private string strOwnerLogo = "";
        private string strOwnerSite = "";
        private string strEAD = "";
        private string strOPAC = "";
        private string strPresentation = "";
        private string strTimeCreated = "";
        private string strIdentifier = "";
        private string strSignatureType = "";
        private string strPhysicalLocation = "";
        private string strShelfLocator = "";
        private string strDateCreated = "";
        private string strRecordIdentifier = "";
        private string strRelatedItem = "";
        private string strGuid = "";
        private string strLicence = "";
        /// <summary>
        /// Execute.RunTask fills this list from FileDll.ReadFiles with boxed path strings: each
        /// directory path followed by its file paths. It reads the image folder only while the list
        /// is empty, so a list set beforehand takes precedence.
        /// </summary>
        private List<Object> loImages = new List<object>();
        /// <summary>
        /// Holds Entry pairs. XmlSerializer can handle them because Entry has public fields and a
        /// parameterless constructor.
        /// </summary>
        private List<Entry> dirMappingValues = new List<Entry>();

        /// <summary>
        /// Doc and WriteableDoc stay null until a caller assigns them.
        /// </summary>
        private XmlDocument xmlDoc = null;
        private XmlDocument xmlDocReady = null;
        /// <summary>
        /// altsignatur and, below, Saft are the first members of their enums, so these defaults
        /// equal the enum default value of 0.
        /// </summary>
        private SignatureValue svValue = SignatureValue.altsignatur;
        private ICollection<Node> ndNodes = null;
        /// <summary>
        /// All flags start false. With Debug false, Execute.RunTask never opens the log writer.
        /// </summary>
        private bool blNavigation = false;
        private bool blDefault = false;
        private bool blDebug = false;
        private bool blMin = false;
        private bool blMax = false;
        private bool blThumbs = false;
        private bool blBatch = false;
        private bool blError = false;
        private bool blMeta = false;
        private bool blInvert = false;
        private bool blDeepSearch = false;
        private ExportFileType eftFile = ExportFileType.Saft;

        /// <summary>
        /// Typ der Exportdatei - EAD / Saft - wichtig um den korrekten Schreibprozess zu starten
        /// </summary>
        public ExportFileType FileType
        {
            get { return eftFile; }
            set { eftFile = value; }
        }
        /// <summary>
        /// Badezeichnung
        /// </summary>
        public string Bezeichnung
        {
            get { return strBezeichnung; }
            set { strBezeichnung = value; }
        }
        /// <summary>
        /// Dieser Wert ist auswählbar, um beim searchPath() die Hinzufügung von StructMap zu vernachlässigen.
        /// </summary>
        public string OPAC
        {
            get { return strOPAC; }
            set { strOPAC = value; }
        }
        /// <summary>
        /// Dieser Wert ist auswählbar, um beim searchPath() die Hinzufügung von StructMap zu vernachlässigen.
        /// </summary>
        public string Presentation
        {
            get { return strPresentation; }
            set { strPresentation = value; }
        }
        /// <summary>
        /// Gibt die Wahl der Signatur als Art der Signatureberechung im xml-File an.
        /// </summary>
        public SignatureValue SigValue
        {
            get { return svValue; }
            set { svValue = value; }
        }
        /// <summary>
        /// Sonstiges Label falls Signaturtype == else
        /// </summary>
        public string SignaturOther
        {
            get { return strSignatureElse; }
            set { strSignatureElse = value; }
        }
        /// <summary>
        /// Dokument, welche Vorlage nun verwendet wird
        /// </summary>
        public string Vorlage
        {
            get { return strVorlage; }
            set { strVorlage = value; }
        }
        /// <summary>
        /// Ort, wo die METS-Datei abgelegt wird und später von der Server abgefragt wird zur Bilddarstellung.
        /// </summary>
        public string EAD
        {
            get { return strEAD; }
            set { strEAD = value; }
        }
        /// <summary>
        /// Internetordner inkl. xml-Datei
        /// </summary>
        public string InternetDir
        {
            get { return strInternetDir; }
            set { strInternetDir = value; }
        }
        /// <summary>
        /// Dieser Wert ist auswählbar, falls die Bilder einen extra Ordner erhalten sollen. 
        /// Das Programm erstellt dabei solch eine Ordnerstruktur folgendermaßen:
        /// 01_imageFolder\tif , 02_imageFolder\jpeg , 03_imageFolder\min , 04_imageFolder\max , 05_imageFolder\thumb.
        /// </summary>
        public string ImageFolder
        {
            get { return strImageFolder; }
            set { strImageFolder = value; }
        }
        /// <summary>
        /// Vorname und Nachname des Dokumenterstellers
        /// </summary>
        public string Creator
        {
            get { return strCreator; }
            set { strCreator = value; }
        }
        /// <summary>
        /// Bemerkung zum Erstellpersonenname
        /// </summary>
        public string CreatorNote
        {
            get { return strCreatorNote; }
            set { strCreatorNote = value; }
        }
        /// <summary>
        /// Vorname und Nachname des Verantwortlichen für das Dokument
        /// </summary>
        public string Archivist
        {
            get { return strArchivist; }
            set { strArchivist = value; }
        }
        /// <summary>
        /// Titelname des Dokuments
        /// </summary>
        public string Title
        {
            get { return strTitle; }
            set { strTitle = value; }
        }
        /// <summary>
        /// Eigentümer des Buches
        /// </summary>
        public string Owner
        {
            get { return strOwner; }
            set { strOwner = value; }
        }
        /// <summary>
        /// Kontakt des Eigentümer des Buches
        /// </summary>
        public string OwnerContact
        {
            get { return strOwnerContact; }
            set { strOwnerContact = value; }
        }
        /// <summary>
        /// Logo des Eigentümers
        /// </summary>
        public string OwnerLogo
        {
            get { return strOwnerLogo; }
            set { strOwnerLogo = value; }
        }
        /// <summary>
        /// Eigentümerseite
        /// </summary>
        public string OwnerSite
        {
            get { return strOwnerSite; }
            set { strOwnerSite = value; }
        }
        /// <summary>
        /// Bilder (Dateiname und Adresse)
        /// </summary>
        public List<Object> Images
        {
            get { return loImages; }
            set { loImages = value; }
        }
        /// <summary>
        /// Gibt den Typ der Signatur im mets-Dokument an
        /// </summary>
        public string SignatureType
        {
            get { return strSignatureType; }
            set { strSignatureType = value; }
        }
        /// <summary>
        /// Dient im TreeView als Mapping zum Speicher der Datenwerte: Signatur, NewEadPosValue, NewSaftPosValue
        /// </summary>
        public List<Entry> MappingValues
        {
            get { return dirMappingValues; }
            set { dirMappingValues = value; }
        }
        /// <summary>
        /// Zeitpunkt der Erstellung der xml
        /// </summary>
        public string TimeCreated
        {
            get { return strTimeCreated; }
            set { strTimeCreated = value; }
        }
        /// <summary>
        /// Speicherort der Bilder vom XML-Datei aus
        /// </summary>
        public string Identifier
        {
            get { return strIdentifier; }
            set { strIdentifier = value; } 
        }
        /// <summary>
        /// Normaler Content-String zum Schreiben des XML-Dokuments
        /// </summary>
        public XmlDocument Doc
        {
            get { return xmlDoc; }
            set { xmlDoc = value; }
        }
        /// <summary>
        /// Content-String der RootNode im xml-Schreibformat neu aufgebaut
        /// </summary>
        public XmlDocument WriteableDoc
        {
            get { return xmlDocReady; }
            set { xmlDocReady = value; }
        }
        /// <summary>
        /// Navigationsreiter anzeigen (Buchseiten groß oder Thumbnailliste):
        /// Falls true alles andere muss false sein
        /// </summary>
        public bool Navigation
        {
            // The setter stores the value as given and changes no other flag. The rule in the
            // summary has to be kept by whoever sets the flags.
            get { return blNavigation; }
            set { blNavigation = value; }
        }
        /// <summary>
        /// Wähle zu speichernde Bildqualität als Default = ja  
        /// </summary>
        public bool Default
        {
            get { return blDefault; }
            set { blDefault = value; }
        }     
        /// <summary>
        /// Wähle zu speichernde Bildqualität als Thumbnail = ja  
        /// </summary>
        public bool Thumbs
        {
            get { return blThumbs; }
            set { blThumbs = value; }
        }    
        /// <summary>
        /// Wähle zu speichernde Bildqualität als min = ja
        /// </summary>
        public bool Min
        {
            get { return blMin; }
            set { blMin = value; }
        }
        /// <summary>
        /// Wähle zu speichernde Bildqualität als Max = ja  
        /// </summary>
        public bool Max
        {
            get { return blMax; }
            set { blMax = value; }
        }
        /// <summary>
        /// Gibt an, ob die Bilder im Batch-Verfahren (erst alle tifs, dann alle jpgs) ausgelesen werden
        /// </summary>
        public bool Batch
        {
            get { return blBatch; }
            set { blBatch = value; }
        }
        /// <summary>
        /// Gibt an, ob die Bilder im InvertFolder(falls es die Ordnerstruktur fordert): 0_IMG_0001.jpg - statt 1_IMG_0001.jpg
        /// </summary>
        public bool InvertFolder
        {
            // Execute.RunTask passes this to FileDll.ReadFiles as blDescending. It reverses only
            // the directory order, not the file order within each directory.
            get { return blInvert; }
            set { blInvert = value; }
        }
        /// <summary>
        /// Gibt an, ob neben der Signatur auch RecordID, ItemID und SystemNbr für die Ermittlung der ArchDesc-Zielposition hinzugezogen werden
        /// </summary>
        public bool DeepSearch
        {
            // Execute.RunTask also uses this flag to choose SearchOption.AllDirectories over
            // TopDirectoryOnly when it reads ImageFolder.
            get { return blDeepSearch; }
            set { blDeepSearch = value; }
        }
        /// <summary>
        /// Gibt an, ob die Filecluster ausgewertet werden sollen
        /// </summary>
        public bool Meta
        {
            get { return blMeta; }
            set { blMeta = value; }
        }
        /// <summary>
        /// Gibt an, ob bei der Erstellung der xml-Datei das meta-Tag mit entsprechendem Fehler beschrieben werden soll
        /// </summary>
        public bool Error
        {
            get { return blError; }
            set { blError = value; }
        }
        /// <summary>
        /// Gibt an, ob bei Erstellung der xml-Datei zum Debugen ein Meldungsfenster angezeigt wird
        /// </summary>
        public bool Debug
        {
            // When true, Execute.RunTask opens a log file in a LOG folder beside the assembly and
            // closes it in its finally block.
            get { return blDebug; }
            set { blDebug = value; }
        }
        /// <summary>
        /// Standortnummer
        /// </summary>
        public string ShelfLocator
        {
            get { return strShelfLocator; }
            set { strShelfLocator = value; }
        }
        /// <summary>
        /// Standortbezeichnung
        /// </summary>
        public string PhysicalLocation
        {
            get { return strPhysicalLocation; }
            set { strPhysicalLocation = value; }
        }
        /// <summary>
        /// Erstellungsdatum des Buchs
        /// </summary>
        public string DateCreated
        {
            get { return strDateCreated; }
            set { strDateCreated = value; }
        }
        /// <summary>
        /// Identifikator des Datensatzes im Bibliothekssystem
        /// </summary>
        public string RecordIdentifier
        {
            get { return strRecordIdentifier; }
            set { strRecordIdentifier = value; }
        }
        /// <summary>
        /// Bezug zu einer mit dem digitalen Objekt verwandten Ressource
        /// </summary>
        public string RelatedItem
        {
            get { return strRelatedItem; }
            set { strRelatedItem = value; }
        }
        /// <summary>
        /// ID, identifiziert alle, die das OBJ unbedingt benötigen neben den Archinformationen
        /// </summary>
        public string Guid
        {
            // Inside this class the simple name Guid resolves to this string property, not the
            // System.Guid type. Write System.Guid in full here if the type is needed.
            get { return strGuid; }
            set { strGuid = value; }
        }
        /// <summary>
        /// Digitale Bibliothek
        /// </summary>
        public string Licence
        {
            get { return strLicence; }
            set { strLicence = value; }
        }
        /// <summary>
        /// XmlSerializer cannot serialize an interface-typed member such as
        /// ICollection&lt;Node&gt;. Without this attribute, building the serializer for FileValues
        /// in FileDll.LogSerializer would fail. The attribute sits above the doc comment but still
        /// applies to Nodes.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        /// <summary>
        /// TreeView als Speicherplattform einfacher Parameter um im LostFocus die Navigation und die hinzugefügten Schlagwörter zu speichern.
        /// </summary>
        public ICollection<Node> Nodes
        {
            get { return ndNodes; }
            set { ndNodes = value; }
        }
    }

    /// <summary>
    /// Pseudoklasse
    /// </summary>
    public class Classes
    {   }

    /// <summary>
    /// Rückgabeklasseninstanz
    /// </summary>
    public static class ReturnValue
    {
        /// <summary>
        /// Static state shared by every caller in the process. errValue starts as Vorlage (value 0,
        /// the first member) until something assigns it, so an unset value reads the same as a
        /// template error.
        /// </summary>
        private static ErrorTypeValue errValue;
        /// <summary>
        /// Stays null until a caller assigns it. Execute.RunTask reads its Debug flag straight
        /// after fetching it.
        /// </summary>
        private static FileValues flValue;

        /// <summary>
        /// Errorwert kann vom aufrufendem Klass geholt werden
        /// </summary>
        public static ErrorTypeValue ErrorValue
        {
            get { return errValue; }
            set { errValue = value; }
        }

        /// <summary>
        /// Dateivalues zum Übergeben der Klasse an andere Klassen (eigentlich unnötig, da eine globale FileValues-Klasse bestimmt wird)
        /// </summary>
        public static FileValues PassingValues
        {
            get { return flValue; }
            set { flValue = value; }
        }
    }

    /// <summary>
    /// Klasse wer den NavigationConnector verwaltet
    /// </summary>
    public class NavConnection
    {
        /// <summary>
        /// ColText starts null, unlike the string fields of FileValues.
        /// </summary>
        private bool blIsSub = false;
        private string strColText;
        private bool blIsReset = false;

        /// <summary>
        /// Wert kann eine Verknüpfung mit der direkt INode-Unternode in der linken ListBox wiedergeben
        /// </summary>
        public bool IsSub
        {
            get { return blIsSub; }
            set { blIsSub = value; }
        }

        /// <summary>
        /// Wert kann eine Verknüpfung mit der direkt INode-Unternode in der linken ListBox wiedergeben
        /// </summary>
        public string ColText
        {
            get { return strColText; }
            set { strColText = value; }
        }

        /// <summary>
        /// Setzt falls existierend, Navigation von PFIF in der ListBox wieder von FIdarchive in die ListBox
        /// </summary>
        public bool IsReset
        {
            get { return blIsReset; }
            set { blIsReset = value; }
        }
    }

    /// <summary>
    /// Generischer Wörterbuchwert-Eintrag
    /// </summary>
    public class Entry
    {
        /// <summary>
        /// Public fields and the parameterless constructor let XmlSerializer write and read Entry
        /// inside FileValues.MappingValues. Key and Value are typed object, so readers must cast
        /// them back.
        /// </summary>
        public Object Key;
        public Object Value;

        public Entry() { }

        public Entry(Object key, Object value)
        {
            Key = key;
            Value = value;
        }
    }

    /// <summary>
    /// Fehleraufzählung
    /// </summary>
    public enum ErrorTypeValue
    {
        /// <summary>
        /// Members take implicit values 0 to 14 in declaration order, for example OK is 7.
        /// Inserting or reordering members renumbers everything after that point. Vorlage, as 0, is
        /// what an unassigned field of this type holds.
        /// </summary>
        Vorlage,
        URL,
        XML,
        Edit,
        Unknown,
        EAD,
        SAFT,
        OK,
        EAD_Written,
        SAFT_Written,
        EAD_Error,
        SAFT_Error,
        FM_Error,
        Images,
        FM
    }

    /// <summary>
    /// Aufzählung fp den neuen Dateityp und das derzugehörige Verfahren 
    /// </summary>
    public enum ExportFileType
    {
         /// <summary>
         /// Saft = 0 is the default, as used by FileValues.FileType.
         /// </summary>
         Saft, EAD
    }

    /// <summary>
    /// Aufzählung für den Dateigruppen
    /// </summary>
    public enum FileGrp
    {
         /// <summary>
         /// FileGrp and Kennzeichen agree on 0 to 3 but not above. Download is 5 here and 4 in
         /// Kennzeichen, so an int cast turns FileGrp.Original into Kennzeichen.Download, and
         /// FileGrp.Download into an unnamed value 5.
         /// </summary>
         Default = 0, Min = 1, Max = 2, Thumb = 3, Original = 4, Download=5
    }

    /// <summary>
    /// Aufzählung für enen Dateigruppen
    /// </summary>
    public enum Kennzeichen
    {
        /// <summary>
        /// There is no Original member here; see FileGrp for how the values from 4 upward differ.
        /// </summary>
        Default = 0, Min = 1, Max = 2, Thumb = 3, Download=4
    }

    /// <summary>
    /// Aufzählung für die Liste der SignatureTypes
    /// </summary>
    public enum SignatureValue
    {
        /// <summary>
        /// altsignatur = 0 is the default for FileValues.SigValue. XmlSerializer and Enum.ToString
        /// write member names as declared, so renaming a member changes serialized output.
        /// </summary>
        altsignatur, Bestellnummer, Signatur, Sonstiges
    }
}
