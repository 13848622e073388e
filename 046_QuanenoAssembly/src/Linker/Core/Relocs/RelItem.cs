/*
 * Holds one relocation entry: the patch offset, the relocation type, and the offset of its info
 * expression, all mutable after construction.
 */
using Quaneno.ElfFormat;

namespace Quaneno.Assembly.Linker.Core.Relocs
{
    internal class RelItem
    {
        public RelItem(int infoExprOffset, int offset, NyRelocationType infoType)
        {
            InfoExprOffset = infoExprOffset;
            Offset = offset;
            InfoType = infoType;
        }

        public int InfoExprOffset { get; set; }

        public NyRelocationType InfoType { get; set; }

        public int Offset { get; set; }
    }
}
