/*
 * Appends pipe-separated log lines to a series of timestamped files, starting a new file after a
 * set number of writes. Write drops messages whose level is above TraceLevel and takes the class
 * file, method and line from the caller's stack frame. It adds the text to a buffer, makes sure
 * the folder exists and picks or rotates the file before appending. Every exception is swallowed,
 * so text from a failed write stays in the buffer and goes out with the next successful write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using System.IO;

namespace VelnoDor.Utilities
{
    /// <summary>
    /// Written into each line by name, such as "ERROR", not by number.
    /// </summary>
    public enum MessageType
    {
        ERROR = 1,
        WARNING = 2,
        INFO = 3,
    }

    public class LogWriter
    {
        private int nRowCount = 0;
        private FileStream fs = null;
        private string strLogFileName = "";
        /// <summary>
        /// Holds text not yet written, lines joined by "\n"; it is cleared only after an append
        /// succeeds.
        /// </summary>
        private string strOldMessages = "";

        private string mFileName = "";
        /// <summary>
        /// An empty name becomes "Log.log" and a name without a dot gets ".log" added, so "app"
        /// becomes "app.log". Clearing strLogFileName makes the next Write start a new file.
        /// </summary>
        public string FileName { 
            get { return mFileName; } 
            set {
                if (value == "") mFileName = "Log.log";
                else if (value.Contains(".")) mFileName = value;
                else mFileName = value + ".log"; 
                strLogFileName = "";
            } 
        }
        private int mTraceLevel = 10;
        /// <summary>
        /// Clamped to 1..10, so 15 is stored as 10 and 0 as 1.
        /// </summary>
        public int TraceLevel {
            get { return mTraceLevel; }
            set {
                if (value < 1) mTraceLevel = 1;
                else if (value > 10) mTraceLevel = 10;
                else mTraceLevel = value;          
            }
        }
        private string mFilePath = "";
        public string FilePath { 
            get { return mFilePath; }
            set {
                if (value == "")
                {
                    // CodeBase is a URI, so the next line cuts everything up to the first
                    // backslash to leave a folder path.
                    mFilePath = System.IO.Path.GetDirectoryName(Assembly.GetAssembly(typeof(LogWriter)).CodeBase) + @"\Log";
                    mFilePath = mFilePath.Substring(FilePath.IndexOf("\\") + 1);
                }
                else mFilePath = value;
            }
        }
        private int mNumOfLines = 1000;
        public int NumOfLines {
            get { return mNumOfLines; }
            set
            { 
                mNumOfLines = value;
                // Zero or negative counts fall back to 1000.
                if (mNumOfLines <= 0) mNumOfLines = 1000;
            }
        }

        public LogWriter(string strFilePath = "", string strFileName = "Log.log", int nNumOfLines = 1000)
        {
            FilePath = strFilePath;
            FileName = strFileName;
            NumOfLines = nNumOfLines;
        }

        private string GetDateTime()
        {
            // Gives second precision, so two files started in the same second share a name.
            return System.DateTime.Now.ToString("yyMMddHHmmss");
        }
        public void Write(  int nLevel,
                            MessageType messageType, 
                            string strComment, 
                            string strExceptionMessage = "", 
                            string strExceptionTrace = "")
        {
            // A message passes only when its level is at most TraceLevel. At the default of 10,
            // levels 1..10 all pass.
            if (nLevel <= TraceLevel)
            {

                try
                {
                    var st = new StackTrace(true);
                    // Frame 1 is the method that called Write.
                    var sf = st.GetFrames()[1];
                    if (sf != null)
                    {
                        string strClass = "";
                        try
                        {
                            // Keeps the part after the last backslash. If no file name is
                            // available, the call throws and "Unknown" is used.
                            strClass = sf.GetFileName().Remove(0, sf.GetFileName().LastIndexOf("\\") + 1);
                        }
                        catch
                        {
                            strClass = "Unknown";
                        }
                        // Drops any call made from inside LogWriter.cs itself.
                        if (strClass != "LogWriter.cs")
                        {

                            string MessageText = "";

                            MessageText = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss") + "|" + nLevel + "|";
                            MessageText += messageType + "|";
                            MessageText += strClass + "|";
                            MessageText += sf.GetMethod().Name + " | " + sf.GetFileLineNumber() + " | ";
                            MessageText += strComment + "|";
                            MessageText += strExceptionMessage + "|";
                            // Keeps a multi-line trace on one log line. A null trace is left empty.
                            MessageText += (strExceptionTrace ?? "").Replace("\r\n", " ");

                            if (strOldMessages != "")
                            {
                                strOldMessages += "\n";
                            }
                            strOldMessages += MessageText;

                            // If creating the folder fails, FilePath is reset to the default Log
                            // folder beside the assembly.
                            if (!System.IO.Directory.Exists(mFilePath))
                            {
                                try
                                {
                                    System.IO.Directory.CreateDirectory(mFilePath);
                                }
                                catch
                                {
                                    FilePath = "";
                                }
                            }

                            if (strLogFileName != "")
                            {
                                // nRowCount counts successful Write calls, not buffered lines.
                                // With NumOfLines 1000, the 1001st write opens a new file.
                                if (nRowCount >= mNumOfLines)
                                {
                                    strLogFileName = "";
                                    nRowCount = 0;
                                }
                            }

                            if (strLogFileName == "")
                            {
                                // Takes the name up to its first dot and adds the timestamp, so
                                // "Log.log" becomes "Log" plus twelve digits plus ".log".
                                strLogFileName = FileName.Substring(0, FileName.IndexOf('.')) + GetDateTime() + ".log";
                                // Opened and closed only to create the file ahead of the append.
                                fs = new FileStream(FilePath+"\\"+strLogFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                                fs.Close();
                            }

                            // Closed even when the write throws, so the file is not left open.
                            using (var streamWriter = new StreamWriter(FilePath + "\\" + strLogFileName, true))
                            {
                                streamWriter.WriteLine(strOldMessages);
                            }
                            strOldMessages = "";
                            nRowCount++;

                        }
                    }
                }
                catch { }
            }

        }
    }
}
