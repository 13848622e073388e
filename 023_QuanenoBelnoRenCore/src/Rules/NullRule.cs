/*
 * Does nothing and always succeeds. RulesTable returns one for any unmapped item.
 */
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core.Rules
{
    internal class NullRule : IRule
    {
        #region Method
        public bool Excuse()
        {
            return true;
        }
        #endregion
    }
}
