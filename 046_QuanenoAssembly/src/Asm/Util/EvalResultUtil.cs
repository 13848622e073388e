/*
 * Extension helpers that ask whether an evaluation result's symbol is a label, and whether that
 * label lies in a section other than the one being generated.
 */
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.Util
{
    static class EvalResultUtil
    {
        public static bool HasLabel(this EvalResult result)
        {
            return result.EvalSymbol is Quaneno.Assembly.Asm.Symbols.Label;
        }

        public static bool LabelInOtherSection(this EvalResult result, IAssemblingContext context)
        {
            var label = result.EvalSymbol as Quaneno.Assembly.Asm.Symbols.Label;
            // A result whose symbol is not a label counts as not being in another section.
            if (label == null)
            {
                return false;
            }
            return context.BinfileGenerator.GetSectionIndex() != label.SectionIndex;
        }
    }
}
