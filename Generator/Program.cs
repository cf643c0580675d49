/*
 * Deserializes the file named by the only argument into shared static ReturnValue.PassingValues,
 * then runs Execute.RunTask and prints ReturnValue.ErrorValue.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace METS
{
    /// <summary>
    /// Konsolenprogramm: liest die Konfigdatei (FileValues als XML), startet Execute.RunTask und gibt ReturnValue.ErrorValue aus
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("Aufruf: Generator <Konfigdatei.xml>");
                return 1;
            }
            try
            {
                using (StreamReader srReader = new StreamReader(args[0]))
                {
                    // RunTask takes no arguments, so this static field must be set before the call
                    // below.
                    ReturnValue.PassingValues = (FileValues)new XmlSerializer(typeof(FileValues)).Deserialize(srReader);
                }
                new Execute().RunTask();
                Console.WriteLine(ReturnValue.ErrorValue);
                // Exit code 0 only means nothing threw, whatever ErrorValue holds.
                return 0;
            }
            catch (Exception ex)
            {
                // Missing file, invalid XML and RunTask failures all end here with exit code 1.
                Console.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}
