/*
 * Binds the input-state section visitor to chip EXP0, so Visit counts inputs on that chip and adds
 * states to it. The null-conditional yields null when ParseInfo is not set.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.InputStateExp
{
    class InputStateExpSectionVisitor_0:InputStateExpSectionVisitor
    {
        //============================================================
        // 函式：InputStateExpSectionVisitor_0
        //============================================================
        public InputStateExpSectionVisitor_0(QCodeCodeVisitor visitor)
            : base(visitor)
        {
        }
        protected override IOExpanderChip Expander
        {
            get
            {
                return ParseInfo?.IoExpander.EXP0;
            }
        }
    }
}
