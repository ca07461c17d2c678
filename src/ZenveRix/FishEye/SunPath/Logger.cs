using System;
using System.Collections.Generic;
using System.IO;

namespace ZenveRix.FishEye.SunPath
{
    /// <summary>
    /// class Logger
    /// Singleton class for logging functionality
    /// </summary>
    internal class Logger
    {
        private string outputPath_;
        private static readonly Logger instance_ = new Logger();

        /// <summary>
        /// Private constructor
        /// </summary>
        Logger()
        {
            outputPath_ = string.Empty;
            // The file name carries only day, month and two-digit year, e.g. 05_03_24-log.txt, so
            // one file serves each day.
            string todayDateString = DateTime.Now.ToString("dd_MM_yy");
            string logFileName = string.Format("{0}-log.txt", todayDateString);
            // LogFolder must be set on MainCfg before Logger is first used, or Path.Combine throws
            // on a null folder.
            outputPath_ = Path.Combine(Alviria.Revit.FishEye.MainCfg.Instance.LogFolder, logFileName);
            // Truncates today's file each time the singleton is created, so a second session on
            // the same day starts an empty log.
            File.WriteAllText(outputPath_, string.Empty);
        }

        /// <summary>
        /// Disable copy and assignment cconstructors
        /// </summary>
        /// <param name="copy_ctr_disabled"></param>
        Logger(Logger copy_ctr_disabled)
        {
            throw new InvalidOperationException("singleton cannot be copy-constructed");
        }

        /// <summary>
        /// public method for logging a string with a specfic error code
        /// </summary>
        /// <param name="strToAppend"></param>
        /// <param name="errorCode"></param>
        public void Print(string strToAppend, string errorCode)
        {
            List<string> outputLines = new List<string>();
            // Each line of a multi-line message gets its own timestamp; a "\r\n" input keeps the
            // '\r' at the end of each piece.
            string[] lines = strToAppend.Split(new char[] { '\n' });
            for (int i = 0; i < lines.Length; ++i)
            {
                string timeString = DateTime.Now.ToString("HH:mm:ss");
                // The code is placed after the timestamp and before the text, e.g. "[14:02:11]:
                // E01 message".
                outputLines.Add(string.Format("[{0}]: {2} {1}", timeString, lines[i], errorCode));
            }
            // Opens and closes the file on every call; no locking, so concurrent calls from
            // several threads can collide.
            File.AppendAllLines(outputPath_, outputLines);
        }

        /// <summary>
        /// public method for logging a string
        /// </summary>
        /// <param name="strToAppend"></param>
        public void Print(string strToAppend)
        {
            List<string> outputLines = new List<string>();
            string[] lines = strToAppend.Split(new char[] { '\n' });
            for (int i = 0; i < lines.Length; ++i)
            {
                string timeString = DateTime.Now.ToString("HH:mm:ss");
                outputLines.Add(string.Format("[{0}]: {1}", timeString, lines[i]));
            }
            File.AppendAllLines(outputPath_, outputLines);
        }

        /// <summary>
        /// instance for logger singleton
        /// </summary>
        public static Logger Instance { get { return instance_; } }
    }
}
