/*
 * Reads and writes INI values through the Windows kernel32 profile-string functions against one
 * file path.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Quaneno.QFan.Converter.Util
{
    /// <summary>
    /// Used to write to the INI file, which is commonly used for configuration files.
    /// </summary>
    public class INIFile
    {
        public string path;

        [DllImport("kernel32")]
        static extern long WritePrivateProfileString(string section, string key,
                    string val, string filePath);

        [DllImport("kernel32")]
        internal static extern int GetPrivateProfileString(string section, string key,
                string def, StringBuilder retVal, int size, string filePath);

        public INIFile(string INIPath)
        {
            path = INIPath;
        }

        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, this.path);
        }

        /// <summary>
        /// Reads into a 255-character buffer; a missing file, section or key gives an empty string.
        /// </summary>
        public string IniReadValue(string Section, string Key)
        {
            StringBuilder temp = new StringBuilder(255);
            GetPrivateProfileString(Section, Key, "", temp, 255, this.path);
            return temp.ToString();
        }
    }
}
