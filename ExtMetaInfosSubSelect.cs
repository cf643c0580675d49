using System;
using System.Collections.Generic;

namespace METS
{
    /// <summary>
    /// Container-Klasse zur Rückgabe mehrerer Informationen zum Objekt für SubSelect
    /// </summary>
    public class ExtMetaInfosSubSelect
    {
        /// <summary>
        /// Titel des Korpusses
        /// </summary>
        private string strTitle;
        /// <summary>
        /// Archivsignatur des Korpusses
        /// </summary>
        private List<string> lstSignatur;
        /// <summary>
        /// Erzeugungsdatum des Korpusses
        /// </summary>
        private string strCreationTime;
        /// <summary>
        /// Verweis auf das EAD-Korpuss
        /// </summary>
        private string strRelatedDoc;
        /// <summary>
        /// Guid starts null here, whereas ExtMetaInfos.GUID starts empty. Code handling both
        /// containers must check for null as well as empty.
        /// </summary>
        private string strGuid;
        /// <summary>
        /// Kennung der Korpussquelle
        /// </summary>
        private string strRecordIdentifier;
        /// <summary>
        /// Starts as EAD, the same default as ExtMetaInfos.Error, not OK. An instance nobody
        /// updated looks identical to one set to EAD on purpose.
        /// </summary>
        private ErrorTypeValue errValue = ErrorTypeValue.EAD;


        /// <summary>
        /// Standardkonstruktor
        /// </summary>
        public ExtMetaInfosSubSelect()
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

        public string Guid
        {
            get
            {
                return this.strGuid;
            }
            set
            {
                this.strGuid = value;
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
        public List<string> Signature
        {
            // Unlike ExtMetaInfos.Signature this holds several signatures, and the list is null
            // until assigned. Callers must create it before Add and check it before iterating.
            get
            {
                return this.lstSignatur;
            }
            set
            {
                this.lstSignatur = value;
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
        public string RecordIdentifier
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
