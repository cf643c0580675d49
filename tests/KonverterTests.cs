/*
 * Checks two string helpers of Konverter: percent-encoding of link values and reading a number
 * from a folder name in batch mode.
 */
using Xunit;

namespace METS.Tests
{
    public class KonverterTests
    {
        [Fact]
        public void ReplaceLinkValue_KodiertUmlauteSzUndLeerzeichen()
        {
            Konverter clsKonv = new Konverter();
            // Non-ASCII letters are encoded as their UTF-8 bytes, for example ä as %C3%A4, and a
            // space becomes %20. A link that is pure ASCII comes back unchanged.
            Assert.Equal("http://x/B%C3%A4nde%20%C3%96l%C3%9F%C3%BC", clsKonv.ReplaceLinkValue("http://x/Bände Ölßü"));
            Assert.Equal("http://x/Akte1/mets.xml", clsKonv.ReplaceLinkValue("http://x/Akte1/mets.xml"));
        }

        [Fact]
        public void CheckIfNumeric_LiestNummerNachUnterstrichNurImBatch()
        {
            Konverter clsKonv = new Konverter();
            // In batch mode, the digits after the underscore are returned with leading zeros
            // dropped. If any non-digit follows, an empty string is returned; outside batch mode,
            // the name passes through unchanged.
            Assert.Equal("12", clsKonv.CheckIfNumeric("Name_0012", new FileValues { Batch = true }));
            Assert.Equal("", clsKonv.CheckIfNumeric("Name_A12", new FileValues { Batch = true }));
            Assert.Equal("Name_0012", clsKonv.CheckIfNumeric("Name_0012", new FileValues { Batch = false }));
        }
    }
}
