/*
 * Adds a zero-page flag, fixed at construction, to an ordinary label, so code that sees
 * ITelteNixSymbol can ask whether the label lies in zero page.
 */
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.Assembly.Asm.TELTENIX.Instructions;

namespace Quaneno.Assembly.Asm.TELTENIX.Symbols
{
    class TelteNixLabel : Label, ITelteNixSymbol
    {
        private readonly bool _isZeroPage;

        public TelteNixLabel(ISrcLoc srcLoc, string name, IAddress addr, int sectionIndex,bool isZeroPage) : base(srcLoc, name, addr, sectionIndex)
        {
            _isZeroPage = isZeroPage;
        }

        #region ITelteNixSymbol Members

        public bool IsZeroPage()
        {
            return _isZeroPage;
        }

        #endregion
    }
}
