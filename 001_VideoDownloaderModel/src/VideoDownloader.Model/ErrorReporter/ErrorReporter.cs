/*
 * Writes a text crash report into a new numbered file under a fixed folder in the machine-wide
 * application data directory. Each Report call first picks the first unused file name, then writes
 * header lines followed by one line per non-empty line of the report. Both methods swallow every
 * exception, so reporting never throws to the caller.
 */
using System;
using System.IO;

namespace VideoDownloader.Model.ErrorReporter
{
    public class ErrorReporter
    {
        private const string _callStackTraceDirectory = @"Dravoto\DravotoVideoDownloader";
        /// <summary>
        /// The path chosen by the last SetCallStackVariable call; it stays null if that call failed
        /// before assigning it, and File.CreateText then throws inside Report's catch, so nothing
        /// is written.
        /// </summary>
        private static string _callStackTraceUiPath;

        public static void SetCallStackVariable()
        {
            try
            {
                string directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), _callStackTraceDirectory);

                if (!Directory.Exists(directory)) Directory.CreateDirectory(directory);

                string finalUiPath;
                int i = 0;

                // Tries CallStackUI0.txt, CallStackUI1.txt and so on until a name is free, so
                // earlier reports are not overwritten.
                do
                {
                    finalUiPath = Path.Combine(directory, "CallStackUI" + i + ".txt");
                    i++;
                }
                while (File.Exists(finalUiPath));

                _callStackTraceUiPath = finalUiPath;
            }
            catch (Exception)
            {
            }
        }

        public static void Report(string report, string filename, string linenumber)
        {
            try
            {

                SetCallStackVariable();

                using (StreamWriter stw = File.CreateText(_callStackTraceUiPath))
                {
                    stw.WriteLine("FileName = {0}", filename);
                    stw.WriteLine("Line = {0}", linenumber);
                    stw.WriteLine("CodeType = Managed");
                    stw.WriteLine("CrashThreadId = {0}", 666);
                    stw.WriteLine("[CallStack]");

                    // Splits on CRLF only and drops empty lines; each remaining line is written
                    // with its zero-based index.
                    string[] callStackArray = report.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < callStackArray.Length; ++i)
                    {
                        stw.WriteLine("UICallStackLine{0} = {1} ", i, callStackArray[i]);
                    }

                }
            }
            catch (Exception)
            {
            }
        }
    }
}
