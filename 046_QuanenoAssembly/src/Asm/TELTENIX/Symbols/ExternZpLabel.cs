/*
 * Marks an external label as zero-page: IsZeroPage returns true for every instance.
 */
using Quaneno.Assembly.Asm.Symbols;

namespace Quaneno.Assembly.Asm.TELTENIX.Symbols
{
    class ExternZpLabel : ExternLabel, ITelteNixSymbol
    {
        public ExternZpLabel(ISrcLoc srcLoc, string name): base(srcLoc, name)
        {
        }
        
        public bool IsZeroPage()
        {
            return true;
        }
    }
}
