using System;
using System.IO;
namespace NorleRio
{
    /// <summary>
    /// Appends time-stamped messages to a log file in the program's folder.
    /// </summary>
    public class MessLog
    {
        private string fileName;

        public MessLog(string fileName)
        {
            this.fileName = fileName;
        }
        public void Flush(string mess)
        {
            File.AppendAllText(ApplicationPath() + fileName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + mess + Environment.NewLine);
        }
        /// <summary>
        /// The program's folder, ending with a separator.
        /// </summary>
        public static string ApplicationPath()
        {
            string path = AppDomain.CurrentDomain.BaseDirectory;
            return path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? path : path + Path.DirectorySeparatorChar;
        }
    }
}
