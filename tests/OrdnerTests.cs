/*
 * Covers runs without a finding aid, the failure on a missing template, the debug log, and the
 * folder listing of FileDll. The first test goes through Program.Main with a settings file written
 * by XmlSerializer. The others call Starte or FileDll directly and inspect the files these
 * produce.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using Xunit;

namespace METS.Tests
{
    /// <summary>
    /// Start mit Konfigdatei ohne Findbuch, fehlende Vorlage, Debug-Log und die Bilder eines Ordners
    /// </summary>
    public class OrdnerTests
    {
        [Fact]
        public void Konfigdatei_OhneFindbuch_SchreibtMetsInDenBildordner()
        {
            using (Arbeitsordner ordner = new Arbeitsordner())
            {
                // notiz.txt must not become a page. 0002.tif is the second file, so it is 20 bytes
                // long.
                string strAkte = ordner.Ordner("Akte1", "0001.jpg", "0002.tif", "notiz.txt");
                string strKonfig = Path.Combine(ordner.Pfad, "settings.xml");
                // Main reads the settings from the XML file at the path given as its only
                // argument, so the file is written with the same serializer type.
                using (StreamWriter swWriter = new StreamWriter(strKonfig))
                {
                    new XmlSerializer(typeof(FileValues)).Serialize(swWriter, ordner.Einstellungen(strAkte));
                }

                // An exit code of 0 is expected together with status OK.
                Assert.Equal(0, Program.Main(new[] { strKonfig }));
                Assert.Equal(ErrorTypeValue.OK, ReturnValue.ErrorValue);

                XmlNamespaceManager manager = Arbeitsordner.Mets(strAkte, out XmlDocument xmlDoc);
                // CREATEDATE has whole seconds and no time zone.
                Assert.Matches(@"^\d{4}-\d{2}-\d{2}T\d{2}:\d{2}:\d{2}$", xmlDoc.SelectSingleNode("//mets:metsHdr/@CREATEDATE", manager).Value);
                XmlNodeList xmlDefault = xmlDoc.SelectNodes("//mets:fileGrp[@USE='DEFAULT']/mets:file", manager);
                // Only the two image files count; the text file is skipped.
                Assert.Equal(2, xmlDefault.Count);
                Assert.Equal("FID_0000000001_DEF", xmlDefault[0].Attributes["ID"].Value);
                Assert.Equal("image/jpeg", xmlDefault[0].Attributes["MIMETYPE"].Value);
                Assert.Equal("image/tiff", xmlDefault[1].Attributes["MIMETYPE"].Value);
                // The SIZE of 20 comes from the second placeholder file's 20 bytes.
                Assert.Equal("20", xmlDefault[1].Attributes["SIZE"].Value);
                string strHref = xmlDefault[0].SelectSingleNode("mets:FLocat/@xlink:href", manager).Value;
                Assert.StartsWith("http://digital.example.org/Akte1/", strHref);
                Assert.EndsWith("/0001.jpg", strHref);
                // Thumbnail hrefs point into a "thumbs" folder and keep the original file name.
                Assert.EndsWith("/thumbs/0002.tif", xmlDoc.SelectNodes("//mets:fileGrp[@USE='THUMBS']/mets:file/mets:FLocat/@xlink:href", manager)[1].Value);
                // Max is not set in Einstellungen, so the MAX group is present but empty.
                Assert.Empty(xmlDoc.SelectNodes("//mets:fileGrp[@USE='MAX']/mets:file", manager));

                XmlNodeList xmlPages = xmlDoc.SelectNodes("//mets:div[@TYPE='physSequence']/mets:div[@TYPE='page']", manager);
                Assert.Equal(2, xmlPages.Count);
                // Each page references both its DEFAULT and its THUMBS file.
                Assert.Equal(new[] { "FID_0000000002_DEF", "FID_0000000002_TMB" }, xmlPages[1].SelectNodes("mets:fptr/@FILEID", manager).Cast<XmlNode>().Select(x => x.Value));
                // Without Navigation, the logical root LOG links every page.
                Assert.Equal(new[] { "ID_0000000001", "ID_0000000002" }, xmlDoc.SelectNodes("//mets:smLink[@xlink:from='LOG']/@xlink:to", manager).Cast<XmlNode>().Select(x => x.Value));

                Assert.Equal("Erika Muster", xmlDoc.SelectSingleNode("//mets:agent[@ROLE='CREATOR']/mets:name", manager).InnerText);
                Assert.Equal("Max Muster", xmlDoc.SelectSingleNode("//mets:agent[@ROLE='ARCHIVIST']/mets:name", manager).InnerText);
                Assert.Equal("mailto:archiv@example.org", xmlDoc.SelectSingleNode("//dv:ownerContact", manager).InnerText);
                Assert.EndsWith("/logo.png", xmlDoc.SelectSingleNode("//dv:ownerLogo", manager).InnerText);
                Assert.Equal("http://www.example.org", xmlDoc.SelectSingleNode("//dv:ownerSiteURL", manager).InnerText);
                Assert.Equal("http://opac.example.org", xmlDoc.SelectSingleNode("//dv:reference", manager).InnerText);
                Assert.Equal("Titel aus den Einstellungen", xmlDoc.SelectSingleNode("//mods:title", manager).InnerText);
                Assert.Equal("Kennung", xmlDoc.SelectSingleNode("//mods:identifier[@type='signature']", manager).InnerText);
                // Without a finding aid, recordIdentifier comes from Guid.
                Assert.Equal("guid-1", xmlDoc.SelectSingleNode("//mods:recordIdentifier", manager).InnerText);
            }
        }

        [Fact]
        public void FehlendeVorlage_RunTaskWirftAusnahme()
        {
            using (Arbeitsordner ordner = new Arbeitsordner())
            {
                FileValues clsValues = ordner.Einstellungen(ordner.Ordner("Akte1", "0001.jpg"));
                // The template path points at a file that does not exist.
                clsValues.Vorlage = Path.Combine(ordner.Pfad, "fehlt.xml");

                // The exception escapes RunTask instead of being turned into a status.
                Assert.Throws<FileNotFoundException>(() => Arbeitsordner.Starte(clsValues));
                // The run stops before any mets.xml is written.
                Assert.False(File.Exists(Path.Combine(ordner.Pfad, "Akte1", "mets.xml")));
            }
        }

        [Fact]
        public void Debug_SchreibtEinstellungenUndSchritteInsLogBesidesAssembly()
        {
            using (Arbeitsordner ordner = new Arbeitsordner())
            {
                // The log is written to a LOG folder next to the assembly containing FileDll, not
                // into the working directory.
                string strLog = Path.Combine(Path.GetDirectoryName(typeof(FileDll).Assembly.Location), "LOG");
                // Going back one second allows for the coarse resolution of file timestamps. The
                // newest file written since then is taken as this run's log.
                DateTime dtStart = DateTime.Now.AddSeconds(-1);
                FileValues clsValues = ordner.Einstellungen(ordner.Ordner("Akte1", "0001.jpg"));
                clsValues.Debug = true;

                Assert.Equal(ErrorTypeValue.OK, Arbeitsordner.Starte(clsValues));

                string strDatei = new DirectoryInfo(strLog).GetFiles().Where(f => f.LastWriteTime >= dtStart).OrderBy(f => f.LastWriteTime).Last().FullName;
                string strInhalt = File.ReadAllText(strDatei);
                // The log contains the serialized settings and step entries in the form
                // "method*message".
                Assert.Contains("<Creator>Erika Muster</Creator>", strInhalt);
                Assert.Contains("Edit_XML*Beginn Verarbeitung", strInhalt);
                Assert.Contains("Save_Doc*Dateispeicherung beenden", strInhalt);
            }
        }

        [Fact]
        public void FileDll_LiestOrdnerUndZaehltNurJpg()
        {
            using (Arbeitsordner ordner = new Arbeitsordner())
            {
                string strA = ordner.Ordner("A", "a1.jpg", "a2.jpg");
                string strB = ordner.Ordner("B", "b1.jpg", "notiz.txt");
                string strLeer = ordner.Ordner("Leer");
                // r.jpg lies directly in the root, beside the three subfolders.
                File.WriteAllText(Path.Combine(ordner.Pfad, "r.jpg"), "");
                FileDll clsFile = new FileDll();
                // Each subfolder is listed followed by its files, then the root's files. Paths are
                // joined with "/".
                string[] arrErwartet = { strA, strA + "/a1.jpg", strA + "/a2.jpg", strB, strB + "/b1.jpg", strB + "/notiz.txt", strLeer, ordner.Pfad + "/r.jpg" };

                Assert.Equal(arrErwartet, clsFile.ReadFiles(ordner.Pfad, SearchOption.TopDirectoryOnly));
                // Without a SearchOption, the listing is the same as with TopDirectoryOnly.
                Assert.Equal(arrErwartet, clsFile.ReadFiles(ordner.Pfad));
                // With the third argument set to true, folders come in descending order while
                // files in each folder stay ascending. The root's files still come last.
                Assert.Equal(new object[] { strLeer, strB, strB + "/b1.jpg", strB + "/notiz.txt", strA, strA + "/a1.jpg", strA + "/a2.jpg", ordner.Pfad + "/r.jpg" },
                             clsFile.ReadFiles(ordner.Pfad, SearchOption.TopDirectoryOnly, true));
                Assert.Equal(new[] { strA, strB, strLeer }, clsFile.ReadDir(ordner.Pfad));
                // B counts as having files because of b1.jpg. The empty folder Leer does not.
                Assert.True(clsFile.ExistFiles(strB));
                Assert.False(clsFile.ExistFiles(strLeer));
                // The count of 4 covers a1, a2, b1 and r.jpg; notiz.txt is not counted.
                Assert.Equal(4, clsFile.CountFiles(ordner.Pfad));

                // absteigend mit Unterordnern
                string strB1 = ordner.Ordner("B/B1", "b3.jpg");
                // With AllDirectories in descending order, the nested B/B1 and its file are listed
                // before B's own entry.
                Assert.Equal(new object[] { strLeer, strB1, strB1 + "/b3.jpg", strB, strB + "/b1.jpg", strB + "/notiz.txt", strA, strA + "/a1.jpg", strA + "/a2.jpg", ordner.Pfad + "/r.jpg" },
                             clsFile.ReadFiles(ordner.Pfad, SearchOption.AllDirectories, true));
            }
        }
    }
}
