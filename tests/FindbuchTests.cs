/*
 * These tests check how a run with a finding aid looks up the folder's signature, fills the MODS
 * data of mets.xml from the matching unit, and writes a mets link back into the finding aid. They
 * cover EAD and SAFT input, batch runs over subfolders, explicit mappings, finding aids fetched
 * over HTTP and plain Faust exports. Each test builds its input with Arbeitsordner, runs it
 * through Starte, and asserts both the returned status and the contents of the written files.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using Xunit;

namespace METS.Tests
{
    /// <summary>
    /// Findbuch als EAD oder SAFT, Batch, Mapping, URL, Faust-Export, Liste der Signaturen und die Regeln der Signatursuche
    /// </summary>
    public class FindbuchTests
    {
        [Fact]
        public void Ead_LiestMetadatenUndSchreibtLinkZurueck()
        {
            // Akte0 is a direct c02, while Akte1 sits inside an untyped series "c" without an id.
            // The search must therefore reach units at any depth and under both element names.
            using (Arbeitsordner ordner = new Arbeitsordner())
            {
                // Akte1 liegt in einer Serie c ohne id; recordIdentifier ist die id der Einheit
                string strEad = ordner.Ead(Arbeitsordner.Einheit("Akte0", "Andere Akte") + "<c level=\"series\"><did><unittitle>Serie</unittitle></did><c id=\"E1\" level=\"file\">"
                    + "<did><unitid type=\"Signatur\">Akte1</unitid><unittitle>Bauakte Rathaus</unittitle><unitdate>1901-1905</unitdate></did></c></c>");
                // The folder name is the signature being searched for.
                string strAkte = ordner.Ordner("Akte1", "0001.jpg");

                // EAD_Written means a unit was found and the finding aid was saved with the new
                // link.
                Assert.Equal(ErrorTypeValue.EAD_Written, Arbeitsordner.Starte(ordner.Einstellungen(strAkte, strEad)));

                XmlNamespaceManager manager = Arbeitsordner.Mets(strAkte, out XmlDocument xmlDoc);
                Assert.Equal("Bauakte Rathaus", xmlDoc.SelectSingleNode("//mods:title", manager).InnerText);
                Assert.Equal("1901-1905", xmlDoc.SelectSingleNode("//mods:originInfo/mods:dateCreated", manager).InnerText);
                // The id attribute of the matched unit ends up as recordIdentifier, in place of
                // the Guid from the settings.
                Assert.Equal("E1", xmlDoc.SelectSingleNode("//mods:recordIdentifier", manager).InnerText);
                Assert.Equal("Akte1", xmlDoc.SelectSingleNode("//mods:identifier[@type='signature']", manager).InnerText);
                // After a match, the mdRef points at the finding aid's file name under the base
                // that remains when the folder segment is removed from InternetDir.
                Assert.Equal("http://digital.example.org/findbuch.xml", xmlDoc.SelectSingleNode("//mets:mdRef/@xlink:href", manager).Value);
                // The written href is InternetDir followed by "mets.xml".
                Assert.Equal("http://digital.example.org/Akte1/mets.xml", Arbeitsordner.DaoLoc(strEad, "Akte1"));
                // Only the processed unit gets a link; Akte0 stays untouched after the first run.
                Assert.Null(Arbeitsordner.DaoLoc(strEad, "Akte0"));

                // Bildordner mit abschließendem Trennzeichen
                FileValues clsValues = ordner.Einstellungen(ordner.Ordner("Akte0", "0001.jpg"), strEad);
                // The appended separator must not change the folder name used for the search. This
                // second run works on the same finding aid, which already holds the link for
                // Akte1.
                clsValues.ImageFolder += Path.DirectorySeparatorChar;
                Assert.Equal(ErrorTypeValue.EAD_Written, Arbeitsordner.Starte(clsValues));
                Assert.Equal("http://digital.example.org/Akte0/mets.xml", Arbeitsordner.DaoLoc(strEad, "Akte0"));
            }
        }

        [Fact]
        public void Batch_SchreibtMetsJeUnterordnerUndLiestName_0012AlsSignatur12()
        {
            using (Arbeitsordner ordner = new Arbeitsordner())
            {
                // Each unit carries two unitids, and only the one of type "Signatur" holds the
                // value that the folder name yields.
                string strEad = ordner.Ead(
                    "<c02 level=\"file\"><did><unitid type=\"Bestellnummer\">Name_0012</unitid><unitid type=\"Signatur\">12</unitid><unittitle>Akte zwölf</unittitle></did></c02>"
                  + "<c02 level=\"file\"><did><unitid type=\"Bestellnummer\">Name_0013</unitid><unitid type=\"Signatur\">13</unitid><unittitle>Akte dreizehn</unittitle></did></c02>");
                // Two subfolders under Bestand are processed in one run, and the image folder
                // given in the settings is Bestand itself.
                string strAkte12 = ordner.Ordner("Bestand/Name_0012", "1.jpg", "2.jpg");
                string strAkte13 = ordner.Ordner("Bestand/Name_0013", "1.jpg");
                FileValues clsValues = ordner.Einstellungen(Path.Combine(ordner.Pfad, "Bestand"), strEad);
                // Batch makes a folder name such as "Name_0012" count as signature "12", so it
                // matches the Signatur unitid rather than the Bestellnummer.
                clsValues.Batch = true;
                // Max adds a MAX file group next to DEFAULT.
                clsValues.Max = true;

                Assert.Equal(ErrorTypeValue.EAD_Written, Arbeitsordner.Starte(clsValues));

                XmlNamespaceManager manager = Arbeitsordner.Mets(strAkte12, out XmlDocument xmlDoc12);
                Assert.Equal("Akte zwölf", xmlDoc12.SelectSingleNode("//mods:title", manager).InnerText);
                // File IDs count images within each subfolder, so the second image of Name_0012 is
                // FID_0000000002. Its href is InternetDir (ending in "Bestand/") followed by the
                // subfolder and file name.
                Assert.Equal("http://digital.example.org/Bestand/Name_0012/2.jpg", xmlDoc12.SelectSingleNode("//mets:file[@ID='FID_0000000002_DEF']/mets:FLocat/@xlink:href", manager).Value);
                string strMax = xmlDoc12.SelectSingleNode("//mets:file[@ID='FID_0000000002_MAX']/mets:FLocat/@xlink:href", manager).Value;
                // Only the prefix and suffix of the MAX href are fixed here.
                Assert.StartsWith("http://digital.example.org/Bestand/", strMax);
                Assert.EndsWith("/Name_0012/2.jpg", strMax);
                manager = Arbeitsordner.Mets(strAkte13, out XmlDocument xmlDoc13);
                Assert.Equal("Akte dreizehn", xmlDoc13.SelectSingleNode("//mods:title", manager).InnerText);
                // Each subfolder gets its own mets.xml listing only its own images, so Name_0013
                // has exactly one DEFAULT file.
                Assert.Single(xmlDoc13.SelectNodes("//mets:fileGrp[@USE='DEFAULT']/mets:file", manager));
                // Each matched unit receives a link to the mets.xml of its own subfolder.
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
                // No unit matches, so the run reports EAD_Error but still writes mets.xml.
                Assert.Equal(ErrorTypeValue.EAD_Error, Arbeitsordner.Starte(ordner.Einstellungen(strUnbekannt, strEad)));
                manager = Arbeitsordner.Mets(strUnbekannt, out xmlDoc);
                // Without a match, title and signature come from Title and Identifier in the
                // settings.
                Assert.Equal("Titel aus den Einstellungen", xmlDoc.SelectSingleNode("//mods:title", manager).InnerText);
                Assert.Equal("Kennung", xmlDoc.SelectSingleNode("//mods:identifier[@type='signature']", manager).InnerText);
                // Unlike the matched case, this mdRef href is InternetDir including the folder
                // segment, followed by the finding aid's file name.
                Assert.Equal("http://digital.example.org/Unbekannt/findbuch.xml", xmlDoc.SelectSingleNode("//mets:mdRef/@xlink:href", manager).Value);
                Assert.Equal(strVorher, File.ReadAllText(strEad));
            }
        }

        [Fact]
        public void Saft_LiestMetadatenUndSchreibtAltuebformZurueck()
        {
            using (Arbeitsordner ordner = new Arbeitsordner())
            {
                // In SAFT, the unit types are element names such as Sachakte and Urkunde, each
                // with its own Signatur. The date comes from Laufzeit/LZ_Text.
                string strSaft = ordner.Datei("saft.xml", "<SAFT><Verzeichnung><Sachakte><Titel>Bauakte Schule</Titel><Signatur>Akte2</Signatur><Laufzeit><LZ_Text>1950-1960</LZ_Text></Laufzeit></Sachakte>"
                    + "<Urkunde><Titel>Urkunde</Titel><Signatur>U1</Signatur><Laufzeit><LZ_Von>1900</LZ_Von></Laufzeit></Urkunde></Verzeichnung></SAFT>");
                string strAkte = ordner.Ordner("Akte2", "0001.jpg");

                // ExportFileType.Saft selects the SAFT reader, and success is reported as
                // SAFT_Written.
                Assert.Equal(ErrorTypeValue.SAFT_Written, Arbeitsordner.Starte(ordner.Einstellungen(strAkte, strSaft, ExportFileType.Saft)));
                XmlNamespaceManager manager = Arbeitsordner.Mets(strAkte, out XmlDocument xmlDoc);
                Assert.Equal("Bauakte Schule", xmlDoc.SelectSingleNode("//mods:title", manager).InnerText);
                Assert.Equal("1950-1960", xmlDoc.SelectSingleNode("//mods:originInfo/mods:dateCreated", manager).InnerText);
                XmlDocument xmlSaft = new XmlDocument();
                xmlSaft.Load(strSaft);
                // For SAFT, the link is stored as the text of an altübform element with Art="mets"
                // inside the matched unit.
                Assert.Equal("http://digital.example.org/Akte2/mets.xml", xmlSaft.SelectSingleNode("//Sachakte[Signatur='Akte2']/altübform[@Art='mets']").InnerText);
                // The other unit in the same file gets no altübform.
                Assert.Null(xmlSaft.SelectSingleNode("//Urkunde/altübform"));

                string strVorher = File.ReadAllText(strSaft);
                // Unknown folder "Akte99" yields SAFT_Error, and the SAFT file stays
                // byte-identical.
                Assert.Equal(ErrorTypeValue.SAFT_Error, Arbeitsordner.Starte(ordner.Einstellungen(ordner.Ordner("Akte99", "0001.jpg"), strSaft, ExportFileType.Saft)));
                Assert.Equal(strVorher, File.ReadAllText(strSaft));
            }
        }

        [Fact]
        public void Mapping_BeschreibtOrdnerUnterZugeordneterSignatur()
        {
            using (Arbeitsordner ordner = new Arbeitsordner())
            {
                string strEad = ordner.Ead(Arbeitsordner.Einheit("Akte/8", "Akte acht"));
                string strScan = ordner.Ordner("Scan_A", "0001.jpg");
                FileValues clsValues = ordner.Einstellungen(strScan, strEad);
                // The entry maps the scan folder's path to signature "Akte/8", which replaces the
                // search by folder name. "Scan_A" alone matches no unit.
                clsValues.MappingValues = new List<Entry> { new Entry(strScan, "Akte/8") };

                Assert.Equal(ErrorTypeValue.EAD_Written, Arbeitsordner.Starte(clsValues));
                XmlNamespaceManager manager = Arbeitsordner.Mets(strScan, out XmlDocument xmlDoc);
                Assert.Equal("Akte acht", xmlDoc.SelectSingleNode("//mods:title", manager).InnerText);
                // The href is built from the real folder name, not from the mapped signature.
                Assert.Equal("http://digital.example.org/Scan_A/mets.xml", Arbeitsordner.DaoLoc(strEad, "Akte/8"));
            }
        }

        [Fact]
        public void Url_LiestFindbuchVomServerUndSpeichertKopieNebenDenBildordner()
        {
            using (Arbeitsordner ordner = new Arbeitsordner())
            {
                byte[] arrEad = File.ReadAllBytes(ordner.Ead(Arbeitsordner.Einheit("Akte5", "Akte fünf")));
                // Binding to port 0 lets the OS pick a free port. The listener is stopped right
                // away so that HttpListener can take that port over.
                TcpListener tcpFrei = new TcpListener(IPAddress.Loopback, 0);
                tcpFrei.Start();
                string strUrl = "http://127.0.0.1:" + ((IPEndPoint)tcpFrei.LocalEndpoint).Port + "/";
                tcpFrei.Stop();
                using (HttpListener httpServer = new HttpListener())
                {
                    httpServer.Prefixes.Add(strUrl);
                    httpServer.Start();
                    // Every request, whatever its path, gets the same EAD bytes. The loop runs
                    // until the listener is closed when the using block ends.
                    Task.Run(() =>
                    {
                        while (httpServer.IsListening)
                        {
                            HttpListenerContext ctx = httpServer.GetContext();
                            ctx.Response.OutputStream.Write(arrEad, 0, arrEad.Length);
                            ctx.Response.Close();
                        }
                    });
                    string strAkte = ordner.Ordner("Web/Akte5", "0001.jpg");

                    // The finding aid is given as an HTTP URL instead of a local path.
                    Assert.Equal(ErrorTypeValue.EAD_Written, Arbeitsordner.Starte(ordner.Einstellungen(strAkte, strUrl + "ead.xml")));
                    XmlNamespaceManager manager = Arbeitsordner.Mets(strAkte, out XmlDocument xmlDoc);
                    Assert.Equal("Akte fünf", xmlDoc.SelectSingleNode("//mods:title", manager).InnerText);
                    // For a URL, the mdRef keeps the URL exactly as given rather than rebasing it
                    // onto InternetDir.
                    Assert.Equal(strUrl + "ead.xml", xmlDoc.SelectSingleNode("//mets:mdRef/@xlink:href", manager).Value);
                    // The link is written into a local copy named after the URL's last segment.
                    // The copy sits in the parent of the image folder ("Web"), not on the server.
                    Assert.Equal("http://digital.example.org/Akte5/mets.xml", Arbeitsordner.DaoLoc(Path.Combine(ordner.Pfad, "Web", "ead.xml"), "Akte5"));
                }
            }
        }

        [Fact]
        public void FaustExport_WirdVorDemZurueckschreibenInArchiveNrwFormGebracht()
        {
            using (Arbeitsordner ordner = new Arbeitsordner())
            {
                // This is a Faust export: no namespace, no titleproper, untyped unitid and a plain
                // "c" directly under dsc.
                string strEad = ordner.Datei("faust.xml", "<ead><eadheader><filedesc><titlestmt></titlestmt></filedesc></eadheader><archdesc level=\"fonds\">"
                    + "<did><unittitle>Faust-Bestand</unittitle></did><dsc><c><did><unitid>Akte9</unitid><unittitle>Akte neun</unittitle></did></c></dsc></archdesc></ead>");
                string strAkte = ordner.Ordner("Akte9", "0001.jpg");

                Assert.Equal(ErrorTypeValue.EAD_Written, Arbeitsordner.Starte(ordner.Einstellungen(strAkte, strEad)));
                XmlDocument xmlEad = new XmlDocument();
                xmlEad.Load(strEad);
                // The run fills titleproper from archdesc/did/unittitle. The element stays in no
                // namespace, because the path here uses no prefix.
                Assert.Equal("Faust-Bestand", xmlEad.SelectSingleNode("/ead/eadheader/filedesc/titlestmt/titleproper").InnerText);
                // The unit is restructured into a c01 at level "collection" and a c02 at level
                // "file".
                XmlNode xmlC02 = xmlEad.SelectSingleNode("/ead/archdesc/dsc/c01[@level='collection']/c02[@level='file'][did/unitid='Akte9']");
                Assert.NotNull(xmlC02);
                // local-name() is used so this query does not depend on the namespace of the
                // daogrp and daoloc elements.
                Assert.Equal("http://digital.example.org/Akte9/mets.xml", xmlC02.SelectSingleNode("*[local-name()='daogrp']/*[local-name()='daoloc']/@href").Value);

                // Elemente mit Präfix ead:, ohne titleproper
                string strPraefix = ordner.Datei("praefix.xml", "<ead:ead xmlns:ead=\"urn:isbn:1-931666-22-9\"><ead:eadheader><ead:filedesc><ead:titlestmt/></ead:filedesc></ead:eadheader>"
                    + "<ead:archdesc level=\"fonds\"><ead:did><ead:unittitle>Präfix-Bestand</ead:unittitle></ead:did><ead:dsc><ead:c><ead:did><ead:unitid>Akte10</ead:unitid>"
                    + "<ead:unittitle>Akte zehn</ead:unittitle></ead:did></ead:c></ead:dsc></ead:archdesc></ead:ead>");
                // With the ead: prefix, the titleproper created must belong to the EAD namespace.
                Assert.Equal(ErrorTypeValue.EAD_Written, Arbeitsordner.Starte(ordner.Einstellungen(ordner.Ordner("Akte10", "0001.jpg"), strPraefix)));
                xmlEad.Load(strPraefix);
                // The expected titleproper text comes from the archdesc unittitle, as in the
                // unprefixed case.
                Assert.Equal("Präfix-Bestand", xmlEad.SelectSingleNode("//*[local-name()='titleproper' and namespace-uri()='urn:isbn:1-931666-22-9']").InnerText);
                Assert.Equal("http://digital.example.org/Akte10/mets.xml", Arbeitsordner.DaoLoc(strPraefix, "Akte10"));

                // ohne dsc unter archdesc
                string strOhneDsc = ordner.Datei("ohnedsc.xml", "<ead><eadheader><filedesc><titlestmt><titleproper>Bestand</titleproper></titlestmt></filedesc></eadheader>"
                    + "<archdesc level=\"fonds\"><did><unittitle>Bestand</unittitle></did><c><did><unitid>Akte11</unitid><unittitle>Akte elf</unittitle></did></c></archdesc></ead>");
                // With no dsc under archdesc, the run still finds the unit and builds dsc/c01/c02
                // around it.
                Assert.Equal(ErrorTypeValue.EAD_Written, Arbeitsordner.Starte(ordner.Einstellungen(ordner.Ordner("Akte11", "0001.jpg"), strOhneDsc)));
                xmlEad.Load(strOhneDsc);
                Assert.NotNull(xmlEad.SelectSingleNode("/ead/archdesc/dsc/c01[@level='collection']/c02[@level='file'][did/unitid='Akte11']/daogrp/daoloc[@href='http://digital.example.org/Akte11/mets.xml']"));
            }
        }

        [Fact]
        public void Ead_VorhandeneDaogrpWirdErgaenztUndNichtVerdoppelt()
        {
            using (Arbeitsordner ordner = new Arbeitsordner())
            {
                // A: daogrp ohne daoloc, B: daoloc ohne href, C: Einheit nicht auf Ebene file mit vollständiger daoloc (bleibt erhalten), zweimal; D: daogrp der Untereinheit bleibt
                string strEad = ordner.Ead("<c02 level=\"file\"><did><unitid type=\"Signatur\">A</unitid><unittitle>A</unittitle></did><daogrp linktype=\"extended\"/></c02>"
                    + "<c02 level=\"file\"><did><unitid type=\"Signatur\">B</unitid><unittitle>B</unittitle></did><daogrp linktype=\"extended\"><daoloc role=\"mets\"/></daogrp></c02>"
                    + "<c02 level=\"item\"><did><unitid type=\"Signatur\">C</unitid><unittitle>C</unittitle></did><daogrp linktype=\"extended\"><daoloc role=\"mets\" linktype=\"locator\" href=\"alt\" title=\"Digitalisat\"/></daogrp></c02>"
                    + "<c02 level=\"file\"><did><unitid type=\"Signatur\">D</unitid><unittitle>D</unittitle></did><daogrp linktype=\"extended\"><daoloc role=\"mets\" linktype=\"locator\" href=\"alt\"/></daogrp>"
                    + "<c03 level=\"item\"><did><unittitle>Blatt</unittitle></did><daogrp linktype=\"extended\"><daoloc href=\"blatt\"/></daogrp></c03></c02>");
                // Each signature gets its own folder, and all runs write into the same
                // findbuch.xml one after another.
                foreach (string strSig in new[] { "A", "B", "C", "C", "D" })
                {
                    Assert.Equal(ErrorTypeValue.EAD_Written, Arbeitsordner.Starte(ordner.Einstellungen(ordner.Ordner(strSig, "0001.jpg"), strEad)));
                }

                XmlDocument xmlEad = new XmlDocument();
                xmlEad.Load(strEad);
                XmlNamespaceManager manager = new XmlNamespaceManager(xmlEad.NameTable);
                manager.AddNamespace("ead", "urn:isbn:1-931666-22-9");
                foreach (string strSig in new[] { "A", "B", "C", "D" })
                {
                    // Each unit must end up with exactly one daogrp, whether it started empty, had
                    // a daoloc without href, or was processed twice.
                    Assert.Single(xmlEad.SelectNodes("//ead:did[ead:unitid='" + strSig + "']/../ead:daogrp", manager));
                    // In every case, the href now points at the mets.xml of the unit's folder,
                    // replacing "alt" where it was present.
                    Assert.Equal("http://digital.example.org/" + strSig + "/mets.xml", Arbeitsordner.DaoLoc(strEad, strSig));
                }
                // The item-level unit C is expected inside a file-level c02. Its daoloc keeps its
                // existing title attribute, so only href is changed.
                Assert.NotNull(xmlEad.SelectSingleNode("//ead:c02[@level='item']/ead:c02[@level='file'][ead:did/ead:unitid='C']/ead:daogrp/ead:daoloc[@title='Digitalisat']", manager));
                // The daogrp of the nested c03 under D keeps its own href, because only the unit's
                // direct daogrp is edited.
                Assert.NotNull(xmlEad.SelectSingleNode("//ead:c03/ead:daogrp/ead:daoloc[@href='blatt']", manager));
            }
        }

        [Fact]
        public void Signaturen_UndSignaturtypenEinesFindbuchs()
        {
            using (Arbeitsordner ordner = new Arbeitsordner())
            {
                // B1 is a Bestellnummer, while C1 has no type at all. ReadSignatures is expected
                // to list A1 and C1 but not B1.
                string strEad = ordner.Ead("<c02 level=\"file\"><did><unitid type=\"Signatur\">A1</unitid><unitid type=\"Bestellnummer\">B1</unitid></did></c02>"
                    + "<c02 level=\"file\"><did><unitid>C1</unitid></did></c02>");
                FileValues clsValues = ordner.Einstellungen(ordner.Pfad, strEad);

                Assert.Equal(new[] { "A1", "C1" }, new XML().ReadSignatures(clsValues));
                // The distinct unitid types are returned in document order.
                Assert.Equal(new[] { "Signatur", "Bestellnummer" }, new XML().ReadAllSignatureTypes(clsValues));

                // For SAFT, the Signatur of every unit element is read in document order,
                // including both Signatur elements of one Karte.
                clsValues.EAD = ordner.Datei("saft.xml", "<SAFT><Sachakte><Signatur>S1</Signatur></Sachakte><Karte><Signatur>K1</Signatur><Signatur>K2</Signatur></Karte></SAFT>");
                clsValues.FileType = ExportFileType.Saft;
                Assert.Equal(new[] { "S1", "K1", "K2" }, new XML().ReadSignatures(clsValues));
            }
        }
    }
}
