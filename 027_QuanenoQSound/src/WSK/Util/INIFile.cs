/*
 * Reads and writes keys of one INI file through the Windows private profile functions in kernel32,
 * using the path given at construction.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Quaneno.QSound.WSK.Util;
internal class InIFile {
    private readonly string path;

    public InIFile(string InIpath) {
        path = InIpath;
    }

    [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
    public static extern bool WritePrivateProfileString(string Section, string Key, string Val, string FilePath);

    [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
    public static extern int GetPrivateProfileString(string Section, string Key, string def, StringBuilder retval, int size, string FilePath);

    public string INIRead(string Section, string key) {
        string def = string.Empty;
        // Values are read into a 255-character buffer, so longer values come back truncated, and a
        // missing key yields the empty default.
        StringBuilder retval = new StringBuilder(255);
        _ = GetPrivateProfileString(Section, key, def, retval, 255, this.path);
        return retval.ToString();
    }

    public bool INIWrite(string Section, string key, string value) {
        return WritePrivateProfileString(Section, key, value, this.path);
    }
}
