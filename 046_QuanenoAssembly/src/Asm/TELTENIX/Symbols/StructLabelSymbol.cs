/*
 * Labels a place in memory that has a struct layout, keeping the struct prototype and a zero-page
 * flag given at construction.
 */
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.Assembly.Asm.TELTENIX.Instructions;
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.TELTENIX.Symbols
{
    class StructLabelSymbol : Label, IStructSymbol, ITelteNixSymbol
    {
        private readonly bool _isZeroPage;

        public StructLabelSymbol(ISrcLoc srcLoc, string name, IAddress addr, int sectionIndex, StructSymbol prototype, bool isZeroPage)
            : base(srcLoc, name, addr, sectionIndex)
        {
            _isZeroPage = isZeroPage;
            Prototype = prototype;
        }

        #region IStructSymbol Members

        public StructSymbol Prototype { get; private set; }

        /// <summary>
        /// Looks the member up in the prototype and returns its offset paired with this label as
        /// the result's symbol. A failed lookup is passed back unchanged.
        /// </summary>
        public EvalResult GetOffset(string item)
        {
            EvalResult result = Prototype.GetOffset(item);
            if (!result.EvalOk)
            {
                return result;
            }

            return new EvalResult(result.ResultAsNumber, this);
        }

        #endregion

        #region ITelteNixSymbol Members

        public bool IsZeroPage()
        {
            return _isZeroPage;
        }

        #endregion
    }
}
