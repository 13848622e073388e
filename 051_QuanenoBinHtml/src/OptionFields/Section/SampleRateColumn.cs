/*
 * Shows a sample rate, falling back to the project's full sample rate when the step's own rate is
 * unset or switched off.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Util;
using System;


namespace Quaneno.Bin.Html.OptionFields.Section
{
    class SampleRateColumn : TableColumn
    {
        private readonly OptionItem _option;
        private readonly int _float_width;

        public SampleRateColumn(OptionItem option, int float_width=1) : base(option)
        {
            _option = option;
            _float_width = float_width;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            var optionEnableType = target.GetOption(OptionItem.sample_rate_enable);
            // The default applies only when sample_rate_enable exists and equals 0; a missing flag
            // leaves the decision to the value check below.
            var useSampleRateDefault = optionEnableType != null && optionEnableType.GetValue() == 0 ;

            var option = target.GetOption(this._option) as ITypeResult<int>;
            if (option == null) return null;
            double value = option.Value;
            // A stored rate near zero counts as unset. The fallback needs a double fullsamplerate
            // result on the bin file; without one, the stored value is kept.
            if (useSampleRateDefault ||  Math.Abs(value) < 0.1)
            {
                var projectSampleRate = (binfile.GetOption(OptionItem.fullsamplerate)) as ITypeResult<double>;
                if (projectSampleRate != null)
                {
                    value = projectSampleRate.Value;
                }
            }

            return new ChangeTextResult(TextFormat.ConvertToPlaySpeedText(value, _float_width), option);
        }
    }
}
