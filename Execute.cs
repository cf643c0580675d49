/*
 * Loads an XML template, fills in the image list from a folder if none was passed in, then edits
 * the XML and stores the resulting error code in ReturnValue.ErrorValue. Input values come from
 * ReturnValue.PassingValues. In debug mode a writer is opened first, shared with the XML object,
 * and closed in the finally block.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace METS
{
    public class Execute
    {
        private FileDll FileClass = new FileDll();
        private XML XMLFile = new XML();
        private StreamWriter swWriter;
        public void RunTask()
        {
            FileValues clsFileValues = new FileValues();

            try
            {
                // A new XML instance is created for each run, replacing the one made with the
                // field.
                XMLFile = new XML();

                //Daten von der Passing-Klasse holen.

                clsFileValues = ReturnValue.PassingValues;

                if (clsFileValues.Debug == true)
                {
                    swWriter = FileClass.OpenWriter(clsFileValues);
                }

                // The XML object writes through the same writer that was opened above.
                XMLFile.Writer = swWriter;

                bool vorlagensuche = true;

                FileClass.WriteLogFile("Load_Vorlage", "Vorlage wird geladen");
                vorlagensuche = XMLFile.LoadXML(clsFileValues.Vorlage);

                // If the template fails to load, the run stops with the Vorlage error before any
                // images are read. The finally block still runs.
                if (vorlagensuche == false)
                {
                    ReturnValue.ErrorValue = ErrorTypeValue.Vorlage;
                    FileClass.WriteLogFile("Error_Vorlage", "Vorlage konnte nicht geladen werden");
                    return;
                }
                FileClass.WriteLogFile("Load_Vorlage", "Vorlage erfolgreich geladen ");
                FileClass.WriteLogFile("Load_Images", "Alle Dateien auslesen " );
                // Images supplied by the caller are used as they are. Only an empty list triggers
                // a folder scan, which is recursive when DeepSearch is set.
                if (clsFileValues.Images.Count == 0)
                {

                    if (clsFileValues.DeepSearch == false)
                    {
                    clsFileValues.Images = FileClass.ReadFiles(clsFileValues.ImageFolder, SearchOption.TopDirectoryOnly, clsFileValues.InvertFolder);
                    }
                    else
                    {
                    clsFileValues.Images = FileClass.ReadFiles(clsFileValues.ImageFolder, SearchOption.AllDirectories, clsFileValues.InvertFolder);
                    }
                }
                FileClass.WriteLogFile("Load_Images", "Folgende Images wurden ermitteln:\r\n" + clsFileValues.Images.ToString());
                FileClass.WriteLogFile("Load_Images", "Alle Dateien auslesen erfolgreich");
                FileClass.WriteLogFile("Edit_XML", "XML Bearbeiten Start " );
                ErrorTypeValue errEditXML = XMLFile.EditXML(clsFileValues);
                FileClass.WriteLogFile("Edit_XML", "XML Bearbeiten Stop " + errEditXML);
                // The result of EditXML becomes the outcome of the whole run.
                ReturnValue.ErrorValue = errEditXML;

                return;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The writer is closed only in debug mode, matching the condition under which it
                // was opened. This runs after both a normal return and an exception.
                if (clsFileValues.Debug == true)
                {
                    FileClass.WriteLogFile("Close_Writer", "Writer schließen " + System.DateTime.Now.ToLongTimeString());
                    FileClass.CloseWriter();
                }
            }
        }
    }
}
