/*
 * Wraps the Windows profile functions in kernel32 to read and write string values in one INI file.
 * The file path is held per instance and can be changed through FilePath. Each call goes straight
 * to the file, with no caching.
 */
using System.Text;
using System.Runtime.InteropServices;
namespace NorleRio
{
    public class INIFile
    {
        private string filePath;

        public INIFile(string filePath)
        {
            this.filePath = filePath;
        }
        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
        static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        static extern int GetPrivateProfileString(string section, string key, string def,
                        StringBuilder retVal, int size, string filePath);

        public void Write(string section, string key, string value)
        {
            WritePrivateProfileString(section, key, value, filePath);
        }
        public string Read(string section, string key)
        {
            StringBuilder sb = new StringBuilder(255);
            // A missing section or key gives the empty default. Longer values are cut to fit the
            // 255-character buffer, which includes the terminating null.
            INIFile.GetPrivateProfileString(section, key, "", sb, 255, filePath);
            return sb.ToString();
        }

        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }

    }
}
