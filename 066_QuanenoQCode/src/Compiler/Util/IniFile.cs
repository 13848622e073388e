/*
 * Reads and writes single key values of an INI file at a fixed path through the Windows kernel32
 * profile-string functions.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace Quaneno.QCode.Compiler.Util
{
    internal class IniFile
    {
        private string path;
        //声明INI文件的写操作函数 WritePrivateProfileString()；
        [DllImport("kernel32")]
        public static extern bool WritePrivateProfileString(string Section, string Key, string Val, string FilePath);

        //声明INI文件的读操作函数 GetPrivateProfileString()；
        [DllImport("kernel32")]
        public static extern int GetPrivateProfileString(string Section, string Key, string def, StringBuilder retval, int size, string FilePath);

        public IniFile(string InIpath)
        {
            path = InIpath;
        }

        //读INI文件
        public string INIRead(string Section, string key)
        {
            // The value returned for an absent key or section is "1" by default. It is "0" for
            // Engineer and ShowBuildMessageEnable and "10" for FileCount.
            string defa = "1";
            if (key == "Engineer"|| key == "ShowBuildMessageEnable") { defa = "0"; }
            if (key == "FileCount") { defa = "10"; }
            // The buffer holds at most 255 characters including the terminator, so longer stored
            // values come back truncated.
            StringBuilder temp = new StringBuilder(255);
            GetPrivateProfileString(Section, key, defa, temp, 255, path);
            return temp.ToString();
        }

        //写INI文件
        public bool INIWrite(string Section, string key, string value)
        {
            // Passes through the Win32 success flag.
            if (WritePrivateProfileString(Section, key, value, path))            
                return true;
            else  
                return false;
        }
    }
}
