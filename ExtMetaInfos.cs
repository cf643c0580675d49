using System;

namespace METS
{
    /// <summary>
    /// Container-Klasse zur Rückgabe mehrerer Informationen zum Objekt
    /// </summary>
    public class ExtMetaInfos
    {
        // Private Attribute
        /// <summary>
        /// Titel des Korpusses
        /// </summary>
        private string strTitle;
        /// <summary>
        /// Archivsignatur des Korpusses
        /// </summary>
        private string strSignatur;
        /// <summary>
        /// Erzeugungsdatum des Korpusses
        /// </summary>
        private string strCreationTime;
        /// <summary>
        /// Verweis auf das EAD-Korpuss
        /// </summary>
        private string strRelatedDoc;
        /// <summary>
        /// Kennung der Korpussquelle
        /// </summary>
        private string strRecordIdentifier;
        /// <summary>
        /// GUID starts empty, while Title, Signature, CreationTime, RelatedDoc and RecordIdenfitier
        /// start null, so each needs the matching check.
        /// </summary>
        private string strGUID = "";
        /// <summary>
        /// Error starts as EAD rather than OK or the enum default Vorlage. Code reading it cannot
        /// tell an untouched instance from one explicitly set to EAD.
        /// </summary>
        private ErrorTypeValue errValue = ErrorTypeValue.EAD;


        /// <summary>
        /// Standardkonstruktor
        /// </summary>
        public ExtMetaInfos()
        {
        }

        public ErrorTypeValue Error
        {
            get
            {
                return this.errValue;
            }
            set
            {
                this.errValue = value;
            }
        }

        public string GUID
        {
            get
            {
                return this.strGUID;
            }
            set
            {
                this.strGUID = value;
            }
        }

        /// <summary>
        /// Titel des Korpusses
        /// </summary>
        public string Title
        {
            get
            {
                return this.strTitle;
            }
            set
            {
                this.strTitle = value;
            }
        }

        /// <summary>
        /// Archivsignatur des Korpusses
        /// </summary>
        public string Signature
        {
            get
            {
                return this.strSignatur;
            }
            set
            {
                this.strSignatur = value;
            }
        }

        /// <summary>
        /// Erzeugungsdatum des Korpusses
        /// </summary>
        public string CreationTime
        {
            get
            {
                return this.strCreationTime;
            }
            set
            {
                this.strCreationTime = value;
            }
        }

        /// <summary>
        /// Verweis auf das EAD-Dokument
        /// </summary>
        public string RelatedDoc
        {
            get
            {
                return this.strRelatedDoc;
            }
            set
            {
                this.strRelatedDoc = value;
            }
        }

        /// <summary>
        /// Kennung der Korpussquelle
        /// </summary>
        public string RecordIdenfitier
        {
            get
            {
                return this.strRecordIdentifier;
            }
            set
            {
                this.strRecordIdentifier = value;
            }
        }
    }
}
