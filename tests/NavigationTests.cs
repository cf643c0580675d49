/*
 * Checks the logical structure map of mets.xml for the Navigation option. Sections come either
 * from the image folder's subfolders or from a list in FileValues.Images. The smLink entries tie
 * each section to its page IDs, and the helper Links collects those targets for one section.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace METS.Tests
{
    /// <summary>
    /// Logische Struktur aus den Unterordnern oder aus einer Liste "Ebene%Abschnitt%Eintrag"
    /// </summary>
    public class NavigationTests
    {
        /// <summary>
        /// Returns the xlink:to values of all smLinks whose xlink:from is the given section ID, in
        /// document order.
        /// </summary>
        private static string[] Links(XmlDocument xmlDoc, XmlNamespaceManager manager, string strVon)
        {
            return xmlDoc.SelectNodes("//mets:smLink[@xlink:from='" + strVon + "']/@xlink:to", manager).Cast<XmlNode>().Select(x => x.Value).ToArray();
        }

        [Fact]
        public void Navigation_AbschnitteAusOrdnernUndAusListe()
        {
            using (Arbeitsordner ordner = new Arbeitsordner())
            {
                // aus den Unterordnern
                string strAkte = ordner.Ordner("Akte3");
                ordner.Ordner("Akte3/Kapitel1", "1.jpg", "2.jpg");
                ordner.Ordner("Akte3/Kapitel2", "3.jpg");
                FileValues clsValues = ordner.Einstellungen(strAkte);
                clsValues.Navigation = true;

                // With no finding aid set, a successful run reports OK.
                Assert.Equal(ErrorTypeValue.OK, Arbeitsordner.Starte(clsValues));
                XmlNamespaceManager manager = Arbeitsordner.Mets(strAkte, out XmlDocument xmlDoc);
                // Each subfolder becomes a section div under LOG, with the folder name as its ID.
                Assert.Equal(new[] { "Kapitel1", "Kapitel2" }, xmlDoc.SelectNodes("//mets:div[@ID='LOG']/mets:div[@TYPE='section']/@ID", manager).Cast<XmlNode>().Select(x => x.Value));
                // Page IDs run on across subfolders: Kapitel1 has pages 1 and 2, so Kapitel2's
                // only image becomes page 3.
                Assert.Equal(new[] { "ID_0000000001", "ID_0000000002" }, Links(xmlDoc, manager, "Kapitel1"));
                Assert.Equal(new[] { "ID_0000000003" }, Links(xmlDoc, manager, "Kapitel2"));

                // aus der Liste des Aufrufers, Ebene 2 unter Ebene 1
                string strListe = ordner.Ordner("Akte4", "a.jpg", "b.jpg");
                clsValues = ordner.Einstellungen(strListe);
                clsValues.Navigation = true;
                // Each entry has the form "level%section%name". A name equal to the section
                // declares that section, and a file path assigns that image to it. Level 2 nests
                // under the preceding level-1 section.
                clsValues.Images = new List<object> { "1%Kapitel%Kapitel", "1%Kapitel%" + Path.Combine(strListe, "a.jpg"),
                                                      "2%Abschnitt%Abschnitt", "2%Abschnitt%" + Path.Combine(strListe, "b.jpg") };

                Assert.Equal(ErrorTypeValue.OK, Arbeitsordner.Starte(clsValues));
                manager = Arbeitsordner.Mets(strListe, out xmlDoc);
                // Abschnitt is expected as a child div of Kapitel, not as a sibling.
                Assert.NotNull(xmlDoc.SelectSingleNode("//mets:div[@ID='LOG']/mets:div[@ID='Kapitel']/mets:div[@ID='Abschnitt']", manager));
                Assert.Equal(new[] { "ID_0000000001" }, Links(xmlDoc, manager, "Kapitel"));
                // a.jpg becomes page 1 under Kapitel and b.jpg page 2 under Abschnitt, following
                // the order of the list.
                Assert.Equal(new[] { "ID_0000000002" }, Links(xmlDoc, manager, "Abschnitt"));
            }
        }
    }
}
