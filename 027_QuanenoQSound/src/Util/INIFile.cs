/*
 * Reads and writes key/value pairs in a single INI file through the Windows profile-string API,
 * with the file path fixed at construction.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Quaneno.QSound.Util
{
    class InIFile 
    {
        public InIFile(string InIpath)
        {
            path = InIpath;
        }

        [DllImport("kernel32")]
        public static extern bool WritePrivateProfileString(string Section, string Key, string Val, string FilePath);

        [DllImport("kernel32")]
        public static extern int GetPrivateProfileString(string Section, string Key, string def, StringBuilder retval, int size, string FilePath);

        public string INIRead(string Section, string key)
        {
            var defval = string.Empty;
            var temp = new StringBuilder(255);
            // The buffer holds 255 characters, so longer values come back cut short. A missing
            // section or key yields the empty default.
            GetPrivateProfileString(Section, key, defval, temp, 255, path);
            return temp.ToString();
        }

        public bool INIWrite(string Section, string key, string value)
        {
            // Reports failure through the returned flag rather than an exception.
            return WritePrivateProfileString(Section, key, value, path);
        }

        private readonly string path;
    }
}
