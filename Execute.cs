using System;
using System.Diagnostics;
using System.IO;

namespace METS
{
    public class Execute
    {
        private FileDll File = new FileDll();
        private XML XMLFile = new XML();
        private StreamWriter swWriter;
        public void RunTask()
        {
            FileValues Files = new FileValues();

            try
            {
                XMLFile = new XML();

                //Daten von der Passing-Klasse holen.

                Files = ReturnValue.PassingValues;

                if (Files.Debug == true)
                {
                    swWriter = File.OpenWriter(Files);
                }

                XMLFile.Writer = swWriter;

                bool vorlagensuche = true;

                File.WriteLogFile("Load_Vorlage", "Vorlage wird geladen");
                vorlagensuche = XMLFile.LoadXML(Files.Vorlage);

                if (vorlagensuche == false)
                {
                    ReturnValue.ErrorValue = ErrorTypeValue.Vorlage;
                    File.WriteLogFile("Error_Vorlage", "Vorlage konnte nicht geladen werden");
                    return;
                }
                File.WriteLogFile("Load_Vorlage", "Vorlage erfolgreich geladen ");
                File.WriteLogFile("Load_Images", "Alle Dateien auslesen " );
                if (Files.Images.Count == 0)
                {

                    if (Files.DeepSearch == false)
                    {
                    Files.Images = File.ReadFiles(Files.ImageFolder, SearchOption.TopDirectoryOnly, Files.InvertFolder);
                    }
                    else
                    {
                    Files.Images = File.ReadFiles(Files.ImageFolder, SearchOption.AllDirectories, Files.InvertFolder);
                    }
                }
                File.WriteLogFile("Load_Images", "Folgende Images wurden ermitteln:\r\n" + Files.Images.ToString());
                File.WriteLogFile("Load_Images", "Alle Dateien auslesen erfolgreich");
                File.WriteLogFile("Edit_XML", "XML Bearbeiten Start " );
                ErrorTypeValue errormappingverarbeit = XMLFile.EditXML(Files);
                File.WriteLogFile("Edit_XML", "XML Bearbeiten Stop " + errormappingverarbeit);
                ReturnValue.ErrorValue = errormappingverarbeit;

                return;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (Files.Debug == true)
                {
                    File.WriteLogFile("Close_Writer", "Writer schließen " + System.DateTime.Now.ToLongTimeString());
                    File.CloseWriter();
                }
            }
        }
    }
}
