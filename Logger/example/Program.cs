using System;
using VelnoDor.Utilities;

namespace LoggerExample
{
    /// <summary>
    /// Writes a few entries through LogWriter and prints where the log went.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            // Passing "Example" without a dot makes FileName "Example.log". Each file on disk is
            // named "Example", then a yyMMddHHmmss stamp, then ".log", inside this folder.
            var folder = System.IO.Path.Combine(Environment.CurrentDirectory, "Log");
            var log = new LogWriter(folder, "Example") { TraceLevel = 2 };
            log.Write(1, MessageType.INFO, "Example started");
            log.Write(2, MessageType.WARNING, "Config.xml not found, defaults used");
            log.Write(3, MessageType.INFO, "Level 3 is above TraceLevel 2, so this entry is dropped");
            try
            {
                throw new InvalidOperationException("Example failure");
            }
            catch (Exception ex)
            {
                log.Write(1, MessageType.ERROR, "Caught", ex.Message, ex.StackTrace);
            }
            // FileName is only the base name. The file actually written carries the stamp, so it
            // cannot be opened by this name alone.
            Console.WriteLine("Log written to " + log.FilePath + " (" + log.FileName + " with a time stamp)");
        }
    }
}
