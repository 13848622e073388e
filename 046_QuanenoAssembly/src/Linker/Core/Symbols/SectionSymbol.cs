/*
 * Symbol located at an offset inside a section. Its value is the section's ROM offset plus that
 * offset, so it is meaningful only after layout has placed the section.
 */
using Quaneno.Assembly.Linker.Core.Sections;

namespace Quaneno.Assembly.Linker.Core.Symbols
{
    class SectionSymbol : AbstractSymbol, IRelocSymbol
    {
        public readonly ISection Section;
        public int Offset { get; set; }
        public SectionSymbol(string name, SymbolType type,int offset,ISection section,SymbolAttr attr)
            :base (name,type,attr)
        {
            Section = section;
            Offset = offset;
        }

        /// <summary>
        /// Usable only once the section has been added to a segment.
        /// </summary>
        public override bool CanUse()
        {
            return Section.Segment != null;
        }

        public override bool Equals(object obj)
        {
            SectionSymbol symbol = obj as SectionSymbol;
            if (symbol == null)
                return false;
            if (Section != symbol.Section)
                return false;
            if (Offset != symbol.Offset)
                return false;
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Needs CanUse to be true, since it reads the segment's load memory name.
        /// </summary>
        public string GetMemName()
        {
            return Section.Segment.GetLoadMemoryName();
        }

        /// <summary>
        /// Example: a section at ROM offset 0x100 with Offset 4 gives 0x104.
        /// </summary>
        public override int GetValue()
        {
            return Section.OffsetOfRom + Offset;
        }
    }
}
