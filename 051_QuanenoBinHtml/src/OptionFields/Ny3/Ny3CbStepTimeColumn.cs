/*
 * Gives StepTimeColumn the voice length for code-byte steps, taken from the section's
 * CodeByteStepSentenceTime option instead of from the step.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.OptionFields.Section;

namespace Quaneno.Bin.Html.OptionFields.Ny3
{
    class Ny3CbStepTimeColumn : StepTimeColumn
    {
        protected override int GetVoiceLength(IGetOptionable step, ISectionItem section, IBinFileWrap binfile)
        {
            // The option is dereferenced directly, so every section passed here must provide
            // CodeByteStepSentenceTime.
            return section.GetOption(OptionItem.CodeByteStepSentenceTime).GetValue();
        }
    }
}
