using System.IO;
using System.Xml;
using Xunit;

namespace METS.Tests
{
    /// <summary>
    /// Job 2 (EAD), Job 4 (Batch) und die Regeln der Signatursuche im Findbuch
    /// </summary>
    public class FindbuchTests
    {
        [Fact]
        public void Ead_LiestMetadatenUndSchreibtLinkZurueck()
        {
            using (Arbeitsordner ordner = new Arbeitsordner())
            {
                string strEad = ordner.Ead(Arbeitsordner.Einheit("Akte0", "Andere Akte") + Arbeitsordner.Einheit("Akte1", "Bauakte Rathaus", "1901-1905"));
                string strAkte = ordner.Ordner("Akte1", "0001.jpg");

                Assert.Equal(ErrorTypeValue.EAD_Written, Arbeitsordner.Starte(ordner.Einstellungen(strAkte, strEad)));

                XmlNamespaceManager manager = Arbeitsordner.Mets(strAkte, out XmlDocument xmlDoc);
                Assert.Equal("Bauakte Rathaus", xmlDoc.SelectSingleNode("//mods:title", manager).InnerText);
                Assert.Equal("1901-1905", xmlDoc.SelectSingleNode("//mods:originInfo/dateCreated", manager).InnerText);
                Assert.Equal("Akte1", xmlDoc.SelectSingleNode("//mods:identifier[@type='signature']", manager).InnerText);
                Assert.Equal("http://digital.example.org/findbuch.xml", xmlDoc.SelectSingleNode("//mets:mdRef/@xlink:href", manager).Value);
                Assert.Equal("http://digital.example.org/Akte1/mets.xml", Arbeitsordner.DaoLoc(strEad, "Akte1"));
                Assert.Null(Arbeitsordner.DaoLoc(strEad, "Akte0"));
            }
        }

        [Fact]
        public void Batch_SchreibtMetsJeUnterordnerUndLiestName_0012AlsSignatur12()
        {
            using (Arbeitsordner ordner = new Arbeitsordner())
            {
                string strEad = ordner.Ead(
                    "<c02 level=\"file\"><did><unitid type=\"Bestellnummer\">Name_0012</unitid><unitid type=\"Signatur\">12</unitid><unittitle>Akte zwölf</unittitle></did></c02>"
                  + "<c02 level=\"file\"><did><unitid type=\"Bestellnummer\">Name_0013</unitid><unitid type=\"Signatur\">13</unitid><unittitle>Akte dreizehn</unittitle></did></c02>");
                string strAkte12 = ordner.Ordner("Bestand/Name_0012", "1.jpg", "2.jpg");
                string strAkte13 = ordner.Ordner("Bestand/Name_0013", "1.jpg");
                FileValues clsValues = ordner.Einstellungen(Path.Combine(ordner.Pfad, "Bestand"), strEad);
                clsValues.Batch = true;

                Assert.Equal(ErrorTypeValue.EAD_Written, Arbeitsordner.Starte(clsValues));

                XmlNamespaceManager manager = Arbeitsordner.Mets(strAkte12, out XmlDocument xmlDoc12);
                Assert.Equal("Akte zwölf", xmlDoc12.SelectSingleNode("//mods:title", manager).InnerText);
                Assert.Equal("http://digital.example.org/Bestand/Name_0012/2.jpg", xmlDoc12.SelectSingleNode("//mets:file[@ID='FID_0000000002_DEF']/mets:FLocat/@xlink:href", manager).Value);
                manager = Arbeitsordner.Mets(strAkte13, out XmlDocument xmlDoc13);
                Assert.Equal("Akte dreizehn", xmlDoc13.SelectSingleNode("//mods:title", manager).InnerText);
                Assert.Single(xmlDoc13.SelectNodes("//mets:fileGrp[@USE='DEFAULT']/mets:file", manager));
                Assert.Equal("http://digital.example.org/Bestand/Name_0012/mets.xml", Arbeitsordner.DaoLoc(strEad, "12"));
                Assert.Equal("http://digital.example.org/Bestand/Name_0013/mets.xml", Arbeitsordner.DaoLoc(strEad, "13"));
            }
        }

        [Fact]
        public void Signatursuche_BindestrichAlsSchraegstrichUndUnbekannterOrdner()
        {
            using (Arbeitsordner ordner = new Arbeitsordner())
            {
                string strEad = ordner.Ead(Arbeitsordner.Einheit("Akte/7", "Akte sieben"));

                // Ordnername mit '-' wird als '/' gesucht und zurückgeschrieben
                string strAkte = ordner.Ordner("Akte-7", "0001.jpg");
                Assert.Equal(ErrorTypeValue.EAD_Written, Arbeitsordner.Starte(ordner.Einstellungen(strAkte, strEad)));
                XmlNamespaceManager manager = Arbeitsordner.Mets(strAkte, out XmlDocument xmlDoc);
                Assert.Equal("Akte sieben", xmlDoc.SelectSingleNode("//mods:title", manager).InnerText);
                Assert.Equal("http://digital.example.org/Akte-7/mets.xml", Arbeitsordner.DaoLoc(strEad, "Akte/7"));

                // Ordner nicht im Findbuch: Titel aus den Einstellungen, Findbuch unverändert
                string strVorher = File.ReadAllText(strEad);
                string strUnbekannt = ordner.Ordner("Unbekannt", "0001.jpg");
                Assert.Equal(ErrorTypeValue.EAD_Error, Arbeitsordner.Starte(ordner.Einstellungen(strUnbekannt, strEad)));
                manager = Arbeitsordner.Mets(strUnbekannt, out xmlDoc);
                Assert.Equal("Titel aus den Einstellungen", xmlDoc.SelectSingleNode("//mods:title", manager).InnerText);
                Assert.Equal("Kennung", xmlDoc.SelectSingleNode("//mods:identifier[@type='signature']", manager).InnerText);
                Assert.Equal("http://digital.example.org/Unbekannt/findbuch.xml", xmlDoc.SelectSingleNode("//mets:mdRef/@xlink:href", manager).Value);
                Assert.Equal(strVorher, File.ReadAllText(strEad));
            }
        }
    }
}
