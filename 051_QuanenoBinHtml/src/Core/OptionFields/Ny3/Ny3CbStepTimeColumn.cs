/*
 * Supplies the step-time column's voice length from the section's PWM cycle number, ignoring the
 * step and bin file arguments.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny3
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Html.Core.OptionFields.Section;

    internal class Ny3CbStepTimeColumn : StepTimeColumn
    {
        protected override int GetVoiceLength(IGetOptionable step, ISectionItem section, IBinFileWarp binfile)
        {
            return section.GetOption(OptionItem.PwmCycleNumber).GetValue();
        }
    }
}
