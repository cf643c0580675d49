using System.Text;

namespace METS
{
    /// <summary>
    /// UTF8-Kodierung, deren Name in der XML-Deklaration groß geschrieben wird (encoding="UTF-8")
    /// </summary>
    public class UpperCaseUTF8Encoding : UTF8Encoding
    {
        /// <summary>
        /// XmlWriter copies WebName into the declaration, so it reads "UTF-8".
        /// </summary>
        public override string WebName
        {
            get { return base.WebName.ToUpper(); }
        }
    }
}
