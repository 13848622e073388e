/*
 * Column showing a step's play speed text. It uses the step's own speed offset, but switches to
 * the project play speed when the step table type is Inherit or the offset is zero.
 */
using System;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.Util;

namespace Quaneno.Bin.Html.Core.OptionFields.Section
{
    internal class SampleRateColumn : TableColumn
    {

        private readonly OptionItem _option;

        public SampleRateColumn(OptionItem option) : base(option, false)
        {
            _option = option;
        }


        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            var stepTableType = target.GetOption(OptionItem.ST_StepTableType);
            // A missing step table type counts as not inherited.
            bool inherit = stepTableType!=null && stepTableType.GetValue() == (int) StepTableType.Inherit;
            var offsetResult = target.GetOption(_option) as ITypeResult<int>;
            if (offsetResult ==null)
            {
                return null;
            }

            double value = offsetResult.Value;
            // Offsets are integers, so the 0.1 test means exactly zero.
            if(inherit || Math.Abs(value) < 0.1)
            {
                var inheritValue = binfile.GetOption(OptionItem.PI_PlaySpeed) as ITypeResult<double>;
                if(inheritValue != null)
                {
                    value = inheritValue.Value;
                }
                
            }
             
            // The shown text may come from the project speed, but the value and raw text stay
            // those of the step offset.
            return new ChangeTextResult(value.ConvertToPlaySpeedText(),offsetResult);
        } 
    }
}
