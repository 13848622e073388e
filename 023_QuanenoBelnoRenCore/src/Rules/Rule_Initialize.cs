/*
 * Ignores the project it receives and always succeeds. RulesTable installs it as InitializeRule.
 */
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core.Rules
{
    internal class Rule_Initialize : IRule
    {
        #region Method
        public Rule_Initialize(CodeConverterProject project)
        {
        }

        public bool Excuse()
        {
            return true;
        }
        #endregion
    }
}
