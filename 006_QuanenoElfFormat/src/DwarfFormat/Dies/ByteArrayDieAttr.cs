/*
 * Holds a DWARF attribute whose value is a byte array, shown as lowercase two-digit hex bytes each
 * followed by a space. For example, {0x01, 0xAB} becomes "01 ab ".
 */
using System.Text;

namespace Quaneno.ElfFormat.DwarfFormat.Dies
{
    class ByteArrayDieAttr : IDieAttr
    {
        public byte[] Data { get; set; }
        public DwarfAttrName Name { get; set; }
        public string Value {
            get
            {
                var sb = new StringBuilder();
                foreach (var b in Data)
                {
                    sb.AppendFormat("{0:x2} " , b);
                }
                return sb.ToString();
            }
        }
    }
}
