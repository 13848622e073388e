/*
 * Reacts to a change of the one-to-one convert option and then clears the conversion result.
 */
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core.Rules
{
    internal class Rule_OneToOneConvertChanged : AbstractRule<bool>
    {
        #region Method
        public Rule_OneToOneConvertChanged(CodeConverterProject project)
          : base(project)
        {

        }

        public override bool Excuse()
        {
            Project.OptimizationCodeSize.Enabled = !Value;
            // Turning Value on forces code-size optimization on and disables that option. Turning
            // Value off re-enables the option but keeps its current value.
            if (Value)
            {
                Project.OptimizationCodeSize.Value = true;
            }
            Project.ClearConvertResult();
            return true;
        }
        #endregion
    }
}
