/*
 * Wraps the kernel32 private-profile API to read and write keys in a single INI file, whose path
 * is fixed when the object is constructed.
 */
namespace Quaneno.QCode.Compiler.NY9T
{
    using System.Runtime.InteropServices;
    using System.Text;

    class IniFile
    {
        private string path;

        //声明写INI文件的API函数
        [DllImport("kernel32")]
        public static extern bool WritePrivateProfileString(string Section, string Key, string Val, string FilePath);

        //声明读INI文件的API函数
        [DllImport("kernel32")]
        public static extern int GetPrivateProfileString(string Section, string Key, string def, StringBuilder retval, int size, string FilePath);

        //类的构造函数，传递INI文件名
        public IniFile(string InIpath)
        {
            path = InIpath;
        }

        //读INI文件指定
        public string INIRead(string Section, string key)
        {
            // A missing key falls back to "1". The exceptions are Engineer and
            // ShowBuildMessageEnable, which fall back to "0", and FileCount, which falls back to
            // "10".
            string def = "1";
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
            // The value is read into a 255-character buffer, so longer values come back truncated.
            StringBuilder temp = new StringBuilder(255);
            GetPrivateProfileString(Section, key, def, temp, 255, this.path);
            return temp.ToString();
        }

        //写INI文件指定
        public bool INIWrite(string Section, string key, string value)
        {
            // Returns the API's success flag instead of throwing, so callers must check the result
            // themselves.
            return WritePrivateProfileString(Section, key, value, this.path);
        }
    }
}
