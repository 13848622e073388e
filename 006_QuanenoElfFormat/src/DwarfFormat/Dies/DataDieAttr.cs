/*
 * Holds an integer DWARF attribute shown as "0x" plus lowercase hex, so 255 gives "0xff" and -1
 * gives "0xffffffff".
 */
namespace Quaneno.ElfFormat.DwarfFormat.Dies
{
    public class DataDieAttr : IDieAttr
    {
        public int Data { get; set; }
        public DwarfAttrName Name { get; set; }
        public string Value {
            get
            {
                return string.Format("0x{0:x}", Data);
            }
        }
    }
}
