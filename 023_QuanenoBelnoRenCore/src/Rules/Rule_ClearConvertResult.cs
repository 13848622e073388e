/*
 * Discards the project's conversion result and always reports success. RulesTable maps several
 * option items to separate instances of this rule.
 */
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core.Rules
{
    internal class Rule_ClearConvertResult : AbstractRule<bool>
    {
        #region Method
        public Rule_ClearConvertResult(CodeConverterProject project)
          : base(project)
        {

        }

        public override bool Excuse()
        {
            Project.ClearConvertResult();
            return true;
        }
        #endregion
    }
}
