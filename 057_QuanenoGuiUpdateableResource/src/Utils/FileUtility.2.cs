/*
 * Reads a whole file into memory and computes a 24-bit additive checksum of its bytes, formatted
 * as hex.
 */
using System.IO;
using System.Linq;

namespace Quaneno.Gui.UpdateableResource.Utils
{
    public class FileUtility
    {
        public static byte[] ReadFileData(string path)
        {
            try
            {
                using(var br = new BinaryReader(new FileStream(path,FileMode.Open, FileAccess.Read)))
                {
                    var length = br.BaseStream.Length;
                    var bin = new byte[length];
                    br.Read(bin,0,(int)length);
                    return bin;
                }
            }
            catch(System.Exception)
            {
                // Any failure to open or read, such as a missing file, returns null instead of
                // throwing.
                return null;
            }
        }

        public static string GetChecksumString(byte[] array)
        {
            return $"{GetChecksum(array):X6}";
        }

        public static uint? GetChecksum(byte[] array)
        {
            try
            {
                // The bytes are summed as uint and only the low 24 bits are kept, so bytes FF and
                // 01 give 0x100, shown as 000100. A null array gives null.
                return array?.Aggregate((uint) 0, (current, t) => current + t) & 0x00FFFFFF;
            }
            catch(System.Exception)
            {
                return null;
            }
        }

    }
}
