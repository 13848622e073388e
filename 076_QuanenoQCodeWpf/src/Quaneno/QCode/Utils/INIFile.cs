/*
 * Reads and writes one INI file through the Win32 private profile functions, with the path fixed
 * at construction. INIRead returns a per-key default when the key is absent.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Quaneno.QCode.Utils
{
    class InIFile
    {
        private string path;

        public InIFile(string InIpath)
        {
            path = InIpath;
        }
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        public static extern bool WritePrivateProfileString(string Section, string Key, string Val, string FilePath);
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        public static extern int GetPrivateProfileString(string Section, string Key, string def, StringBuilder retval, int size, string FilePath);

        public string INIRead(string Section, string key)
        {
            var def = "1";
            // Missing "Engineer" and "ShowBuildMessageEnable" read as "0", "FileCount" as "10",
            // and any other key as "1".
            switch (key)
            {
                case "Engineer":
                case "ShowBuildMessageEnable":
                    def = "0";
                    break;
                case "FileCount":
                    def = "10";
                    break;
            }

            // The buffer holds 255 characters, so longer values come back cut short.
            var temp = new StringBuilder(255);
            GetPrivateProfileString(Section, key, def, temp, 255, path);
            return temp.ToString();
        }

        public bool INIWrite(string Section, string key, string value)
        {
            // Returns the Win32 success flag rather than throwing.
            return WritePrivateProfileString(Section, key, value, path);
        }
    }
}
