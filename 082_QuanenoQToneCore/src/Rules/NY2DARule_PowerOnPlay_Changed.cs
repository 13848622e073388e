/*
 * When the option's power-on play switch changes, re-runs NY2DARule.OPTION_PowerOnLoop_Rule on the
 * project option. Nothing happens unless the option is an NY2Option.
 */
using Quaneno.Bin.Core.Options;
namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    ///     修改OPTION的PowerOnPlayOption屬性規則
    /// </summary>
    internal class NY2DARule_PowerOnPlay_Changed : AbstractRule<SwitchType>
    {
        public NY2DARule_PowerOnPlay_Changed(QToneProject project)
            : base(project)
        {
        }

        public override void Excuse()
        {
            var option = Project.Option as NY2Option;
            if (option == null)
            {
                return;
            }
            NY2DARule.OPTION_PowerOnLoop_Rule(option);
        }
    }
}
