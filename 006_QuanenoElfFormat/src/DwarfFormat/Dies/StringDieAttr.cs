/*
 * Holds a DWARF attribute whose value is a plain string stored as given.
 */
namespace Quaneno.ElfFormat.DwarfFormat.Dies
{
    class StringDieAttr : IDieAttr
    {
        public DwarfAttrName Name { get; set; }
        public string Value { get; set; }      
    }
}
