/*
 * Reports whether the display output is LED or LCD, using two switch options read from the bin
 * file and ignoring the target.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields
{
    class TelteNixLcdLedField : AbstractOptionField
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            var enableOption = (binfile.GetOption(OptionItem.enable_led_lcd)) as ITypeResult<Core.Options.SwitchType>;
            var modeOption = (binfile.GetOption((OptionItem.led_lcd_mode))) as ITypeResult<Core.Options.SwitchType>;
            // Both options must be present as SwitchType results, otherwise the field is null.
            if (enableOption == null || modeOption == null)
            {
                return null;
            }

            // Mode Enable means "LED"; any other mode value means "LCD".
            if (modeOption.Value == Core.Options.SwitchType.Enable)
            {
                return new MyResult(enableOption, modeOption, "LED");
            }
            else
            {
                return new MyResult(enableOption, modeOption, "LCD");
            }
        }

        /// <summary>
        /// Combined result whose text is the chosen label and whose value is the enable switch's
        /// value, not the mode's; both results go to CombineResult.
        /// </summary>
        private class MyResult : CombineResult
        {
            private readonly IResult r1;
            private readonly IResult r2;
            private readonly string text;

            public MyResult(IResult r1, IResult r2, string text) : base(new IResult[] { r1, r2 })
            {
                this.text = text;
                this.r2 = r2;
                this.r1 = r1;
            }

            public override string GetText()
            {
                return text;
            }

            public override int GetValue()
            {
                return r1.GetValue();
            }
        }
    }
}
