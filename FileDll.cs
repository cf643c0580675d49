/*
 * Writes a debug log to a timestamped text file in a LOG folder beside the running assembly, and
 * lists directories and files for callers. OpenWriter stores the passed FileValues and creates the
 * shared StreamWriter. WriteLogFile and LogSerializer then append to that writer until CloseWriter
 * closes it, so OpenWriter must run first. WriteLogFile writes only when the stored values have
 * Debug set, and both log methods report failure as false rather than throwing. The listing
 * methods build sorted path lists with Directory.GetDirectories and GetFiles, and the ReadFiles
 * overloads put each directory's path before its own files.
 */
using System;
using System.Reflection;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;
using System.Linq;

namespace METS
{
    public class FileDll
    {
        /// <summary>
        /// Shared by OpenWriter, WriteLogFile, LogSerializer and CloseWriter. It stays null until
        /// OpenWriter succeeds and is set back to null when OpenWriter fails.
        /// </summary>
        private StreamWriter swWriter;
        /// <summary>
        /// Its Debug flag decides whether WriteLogFile writes anything; it is set by OpenWriter or
        /// through the SetValues property.
        /// </summary>
        private FileValues clsValues;

        /// <summary>
        /// Property METS.FileValues SetValues
        /// </summary>
        public FileValues SetValues
        {
            get { return clsValues; }
            set { clsValues = value; }
        }
        /// <summary>
        /// Property StreamWriter Writer
        /// </summary>
        public StreamWriter Writer
        {
            get { return swWriter; }
            set { swWriter = value; }
        }

        /// <summary>
        /// Function StreamWriter OpenWriter()
        /// </summary>
        public StreamWriter OpenWriter(FileValues clsPassingvalues)
        {
            SetValues = clsPassingvalues;
            try
            {
                // The LOG folder sits in the directory of the executing assembly, and the trailing
                // separator lets the file name be appended directly.
                String strLogpath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + Path.DirectorySeparatorChar + "LOG" + Path.DirectorySeparatorChar;
                if (!Directory.Exists(strLogpath))
                    Directory.CreateDirectory(strLogpath);

                String strLogFile;
                // Slashes and colons are replaced with dots so the culture-formatted date and time
                // form a valid file name. Two calls within the same second get the same name, and
                // the StreamWriter constructor overwrites an existing file.
                String strDate = DateTime.Now.ToShortDateString().Replace('/', '.') + "_" + DateTime.Now.ToLongTimeString().Replace(':', '.') + ".txt";

                strLogFile = strLogpath + strDate;

                // The header and the two timestamp lines use '*' as the field separator, as
                // WriteLogFile does. Each timestamp is the long time string followed directly by
                // the seconds and milliseconds, so 14:05:09 with 37 ms reads as 14:05:09937 where
                // the culture uses that time format.
                swWriter = new StreamWriter(strLogFile);
                //Kopfzeile
                swWriter.Write("Modul*Vorgang*Systemzeit" + "METS-Generator Debug" + "\r\n");
                
                //TimeStamp
                swWriter.Write("Beginn:**"
                                + DateTime.Now.ToLongTimeString()
                                + DateTime.Now.Second.ToString()
                                + DateTime.Now.Millisecond.ToString() + "\r\n");

                //TimeStamp
                swWriter.Write("Instanziierung:**"
                                + DateTime.Now.ToLongTimeString()
                                + DateTime.Now.Second.ToString()
                                + DateTime.Now.Millisecond.ToString() + "\r\n");


            }
            catch (Exception)
            {
                // Any failure, such as a folder that cannot be created, leaves no writer and
                // returns null. Later LogSerializer calls, and WriteLogFile calls with Debug set,
                // then return false.
                swWriter = null;
            }
            return swWriter;
        }

        /// <summary>
        /// Function void CloseWriter()
        /// </summary>
        public void CloseWriter()
        {
            // Closing flushes buffered text to the file, so text still in the buffer may not reach
            // disk without this call; the field keeps the closed instance.
            if(swWriter != null)
                swWriter.Close();
        }

        /// <summary>
        /// Function bool LogSerializer(FileValues clsObject)
        /// Serialize the FileValuesClass
        /// </summary>
        public bool LogSerializer(FileValues clsObject)
        {
            bool blResult = false;
            try
            {
                // The whole FileValues object is written as XML into the same log stream, between
                // the '*'-separated lines. A null writer or a serialization error ends in false.
                XmlSerializer Xserializer = new XmlSerializer(typeof(FileValues));
                Xserializer.Serialize(swWriter, clsObject);
                blResult = true;
            }
            catch (Exception)
            {                
            }
            return blResult;
        }

        /// <summary>
        /// Function bool WriteLogFile()
        /// </summary>
        public bool WriteLogFile(String strModule, String strLogText)
        {
            bool blResult = false;
            try
            {
                // When Debug is false nothing is written, but the result is still true. A null
                // clsValues, or a null swWriter with Debug set, throws inside the try and yields
                // false.
                if (clsValues.Debug == true)
                {
                    // Same layout as the header line: module, text and timestamp separated by '*',
                    // with seconds and milliseconds appended to the time.
                    swWriter.Write(strModule + "*"
                                + strLogText + "*"
                                + DateTime.Now.ToLongTimeString() +
                                DateTime.Now.Second.ToString() +
                                DateTime.Now.Millisecond.ToString() + "\r\n");
                }
                blResult = true;
            }
            catch (Exception)
            {
            }
            return blResult;
        }

        /// <summary>
        /// Function List ReadFiles()
        /// Returns a List with all subfolders and files
        /// true descending, false ascending
        /// </summary>
        public List<Object> ReadFiles(String DirName, SearchOption srOption, bool blDescending = false)
        {
            List<Object> alFiles = new List<Object>();
            List<String> alDirs = new List<String>();

            alFiles.Clear();
            alDirs.Clear();

            //Verzeichnliste holen
            String[] directories = { "" };
            // Sorted ascending by full path, so nested folders from AllDirectories follow their
            // parent, for example R\A, R\A\X, R\B.
            directories = Directory.GetDirectories(DirName, "*", srOption);
            Array.Sort(directories);

            if (blDescending == true)
            {
                // Descending order queries the directories again and rebuilds the array. Each path
                // goes into the last slot and the array then grows by one; the final resize drops
                // the spare slot, so with no subdirectories the array ends empty.
                var lnqDirs = from dirs in Directory.GetDirectories(DirName, "*", srOption)
                              orderby dirs descending
                              select dirs;

                directories = new String[] { "" };
                Array.Clear(directories, 0, directories.Count());

                foreach (var vDirs in lnqDirs)
                {
                    directories[directories.Length - 1] = vDirs;
                    Array.Resize<String>(ref directories, directories.Length + 1);
                }
                Array.Resize<String>(ref directories, directories.Length - 1);
            }
            int iDirCount = 0;
            try
            {
                //Ist ein Unterverzeichnis vorhanden erst dieses
                foreach (String dirName in directories)
                {
                    // Each directory path is followed by its own sorted files. With root R holding
                    // A and B, the list is R\A, A's files, R\B, B's files, then R's files. Files
                    // stay ascending even in descending mode.
                    iDirCount++;
                    alFiles.Add(dirName);
                    alFiles.AddRange(GetFiles(dirName));
                }

                //Erst jetzt die Dateiliste holen, aus Stammverzeichnis
                if (iDirCount == 0)
                    alFiles.Add(DirName);

                // The root's files always come last, and the root path itself is listed only when
                // no subdirectory was found.
                alFiles.AddRange(GetFiles(DirName));
            }
            catch (Exception exc)
            {
                // Errors from GetFiles reach the caller from here; errors from the GetDirectories
                // calls above occur before this try.
                throw exc;
            }
            return alFiles;
        }

        /// <summary>
        /// Function int CompareDirs()
        /// </summary>
        int CompareDirs(DirectoryInfo a, DirectoryInfo b)
        {
            //Normale Sortierung
            return a.Name.CompareTo(b.Name);
        }

        /// <summary>
        /// Function List ReadFiles()
        /// Returns a List with all subfolders and files
        /// </summary>
        public List<Object> ReadFiles(String DirName)
        {
            List<Object> alFiles = new List<Object>();
            List<String> alDirs = new List<String>();

            alFiles.Clear();
            alDirs.Clear();

            //Verzeichnliste holen
            String[] directories = { "" };
            // Same listing as the other overload, always with all nested directories in ascending
            // order, for example R\A, A's files, R\A\X, X's files, then R's files.
            directories = Directory.GetDirectories(DirName, "*", SearchOption.AllDirectories);
            Array.Sort(directories);
            int iDirCount = 0;
            try
            {
                //Ist ein Unterverzeichnis vorhanden erst dieses
                foreach (String dirName in directories)
                {
                    iDirCount++;
                    alFiles.Add(dirName);
                    alFiles.AddRange(GetFiles(dirName));
                }

                //Erst jetzt die Dateiliste holen, aus Stammverzeichnis
                if (iDirCount == 0)
                    alFiles.Add(DirName);

                alFiles.AddRange(GetFiles(DirName));
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return alFiles;
        }

        public List<String> GetFiles(String strDir)
        {
            List<String> alFiles = new List<String>();
            // Only the files directly inside strDir are returned, sorted by full path; a missing
            // directory throws.
            String[] FileArray = Directory.GetFiles(strDir);
            Array.Sort(FileArray);
            foreach (String strFiles in FileArray)
            {
                alFiles.Add(strFiles);
            }
            return alFiles;
        }

        /// <summary>
        /// Return subDirList
        /// </summary>
        /// <param name="strDir"></param>
        /// <returns>Returns a List</returns>
        public List<String> ReadDir(String strDir)
        {
            List<String> subdirectoryEntries = new List<String>(); 
            try
            {
                // A missing directory gives an empty list instead of an exception. Only the
                // immediate subdirectories are returned, sorted by full path.
                if (Directory.Exists(strDir))
                {
                    //Ziel ist die Only-One-List zu erstellen
                    String[] directories = Directory.GetDirectories(strDir);
                    Array.Sort(directories);
                    foreach (string subdirectory in directories)
                    {
                        subdirectoryEntries.Add(subdirectory);
                    }
                }
            }
            catch (Exception) 
            {
                throw;
            }
            return subdirectoryEntries;
        }

        public bool ExistFiles(String DirName)
        {
            bool blResult = false;
            try
            {
                // Only the top level is checked; a missing or unreadable directory counts as
                // having no files.
                if (Directory.GetFiles(DirName).Count() > 0)
                {
                    blResult = true;
                }
            }
            catch (Exception) 
            {
            }
            return blResult;
        }

        //http://stackoverflow.com/questions/163162/c-sharp-can-you-call-directory-getfiles-with-multiple-filters
        public string[] getFiles(string SourceFolder, string Filter,
        System.IO.SearchOption searchOption)
        {
            // ArrayList will hold all file names
            ArrayList alFiles = new ArrayList();

            // Create an array of filter string
            string[] MultipleFilters = Filter.Split('|');

            // for each filter find mathing file names
            foreach (string FileFilter in MultipleFilters)
            {
                // add found file names to array list
                alFiles.AddRange(Directory.GetFiles(SourceFolder, FileFilter, searchOption));
            }

            // returns string array of relevant file names
            return (string[])alFiles.ToArray(typeof(string));
        }

        public int CountFiles(string strPath)
        {
            int iCount = 0;
            try
            {
                // Counts .jpg matches in the whole tree through getFiles, which splits its filter
                // on '|' and makes one Directory.GetFiles call per pattern, so a file matching two
                // patterns would be counted twice.
                String[] dir = getFiles(strPath, "*.jpg", SearchOption.AllDirectories);
                iCount = dir.Length;
            }
            catch (Exception)
            {
                throw;
            }
            return iCount;
        }
    }
}
