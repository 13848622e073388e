/*
 * Shows a voice's play speed as text through TextFormat.ConvertToPlaySpeedText, passing the width
 * given at construction, which defaults to 1.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Section
{
    internal class VoicePlaySpeedColumn : TableColumn
    {
        private readonly int _float_width;

        public VoicePlaySpeedColumn(int float_width = 1)
        {
            _float_width = float_width;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            double values = 0;
            var play = target.GetOption(OptionItem.SNDPLAY_Speed);
            // The target's speed is scaled by TrimPercentage; when it is missing or below 0.1 in
            // magnitude, the bin file's unscaled default speed replaces it.
            if (play != null) values = ((ITypeResult<int>)play).Value * binfile.TrimPercentage;

            if (System.Math.Abs(values) < 0.1)
            {
                play = binfile.GetOption(OptionItem.SNDPLAY_DefaulSpeed);
                if (play != null) values = ((ITypeResult<double>)play).Value;
            }
            // Null only when the fallback ran and the default speed is also missing; a target
            // speed of 0 with a default present shows the default.
            if (play == null)
            {
                return null;
            }
            return new ChangeTextResult(TextFormat.ConvertToPlaySpeedText(values, _float_width), play);
        }
    }
}
