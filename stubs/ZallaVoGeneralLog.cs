// Stand-in for ZallaVoGeneralLog, the maker's log: appends timed lines to Log/<logName>.log
// beside the program.
using System;
using System.IO;

namespace ZallaVoGeneralLog.Extension
{
    public static class LogManagerExtension
    {
        private static readonly object _writeLock = new object();

        public static void LogInfoWrite(this string message, string logName)
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            lock (_writeLock)
            {
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, logName + ".log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ") + message + Environment.NewLine);
            }
        }
    }
}
