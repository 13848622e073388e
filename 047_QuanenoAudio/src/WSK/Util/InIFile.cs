/*
 * Reads and writes key/value entries in an INI-style profile file through the Windows kernel32
 * profile functions. The file path is fixed at construction and passed on every call.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace Quaneno.Audio.WSK.Util
{
    class InIFile
    {
        string path;

        [DllImport("kernel32")]
        public static extern bool WritePrivateProfileString(string Section,string Key, string Val, string FilePath);

        [DllImport("kernel32")]
        public static extern int GetPrivateProfileString(string Section, string Key,string def,StringBuilder retval,int size,string FilePath);

        public InIFile(string InIpath)
        {
            path = InIpath;
        }

        public string INIRead(string Section, string key)
        {
            string def = string.Empty;
            StringBuilder retval=new StringBuilder(255);
            // The buffer holds 255 characters, so a longer value comes back cut to 254. A missing
            // key yields the empty default.
            GetPrivateProfileString(Section, key,def, retval, 255, path);
            return retval.ToString();
        }

        public bool INIWrite(string Section, string key, string value)
        {
            return WritePrivateProfileString(Section, key, value, path);
        }
    }
}
