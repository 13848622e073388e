/*
 * Rewrites the text of a pin I/O mode result into a slash-separated list of the pin's functions.
 * "I/O" in the base text is shortened to "IO". Each enabled function option on the row then
 * appends a suffix, most with a number read from a paired option. The suffixes appear in the fixed
 * order of the checks below, and results of any other type pass through untouched.
 */
using System.Text;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.Rules.Ny8
{
    internal class NY8PinTypeRule : AbstractModifyResultRule
    {
        public NY8PinTypeRule() : base(null)
        {
        }

        protected override IResult ChangeResult(IResult origResult, IGetOptionable target, IBinFileWrap binfile)
        {
            // A null result also fails this type test and is returned as null.
            if (!(origResult is ITypeResult<PinIoModeType>))
            {
                return origResult;
            }

            var sb = new StringBuilder();
            // For example, "I/O" with P3Y_PWM0OUT enabled and P1X_PWM0OUT set to 1 ends as
            // "IO/PWM1".
            sb.Append(origResult.GetText().Replace("I/O", "IO"));

            if (IsEnable(target, OptionItem.HalfDriving_IRC))
            {
                sb.Append("/IR" + GetNumber(target, OptionItem.P1X_IRC));
            }

            if (IsEnable(target, OptionItem.P3Y_PWM0OUT))
            {
                sb.Append("/PWM" + GetNumber(target, OptionItem.P1X_PWM0OUT));
            }
            if (IsEnable(target, OptionItem.HalfDriving_PWM1OUT))
            {
                sb.Append("/BZ" + GetNumber(target, OptionItem.P1X_PWM1OUT));
            }
            if (IsEnable(target, OptionItem.P2B_EX_CKI1))
            {
                sb.Append("/EX_CKI" + GetNumber(target, OptionItem.P1X_EX_CKI1));
            }
            if (IsEnable(target, OptionItem.HalfDriving_EXINT))
            {
                sb.Append("/INT" + GetNumber(target, OptionItem.P1X_EXINT));
            }
            if (IsEnable(target, OptionItem.P3X_VREFH))
            {
                sb.Append("/VREFH" + GetNumber(target, OptionItem.P1X_VREFH));
            }
            if (IsEnable(target, OptionItem.P3YControl_URXD))
            {
                sb.Append("/UART_RX" + GetNumber(target, OptionItem.P1X_URXD));
            }
            if (IsEnable(target, OptionItem.P3YControl_UTXD))
            {
                sb.Append("/UART_TX" + GetNumber(target, OptionItem.P1X_UTXD));
            }
            if (IsEnable(target, OptionItem.P3Y_SCLIIC))
            {
                sb.Append("/IIC_SCL" + GetNumber(target, OptionItem.P1X_SCLIIC));
            }
            if (IsEnable(target, OptionItem.P2Y_SDAIIC))
            {
                sb.Append("/IIC_SDA" + GetNumber(target, OptionItem.P1X_SDAIIC));
            }
            // These pin suffixes take no number.
            if (IsEnable(target, OptionItem.HalfDriving_Pin37))
            {
                sb.Append("/P1A");
            }
            if (IsEnable(target, OptionItem.HalfDriving_Pin38))
            {
                sb.Append("/P1B");
            }
            if (IsEnable(target, OptionItem.HalfDriving_Pin39))
            {
                sb.Append("/P1C");
            }
            if (IsEnable(target, OptionItem.HalfDriving_Pin40))
            {
                sb.Append("/P1D");
            }
            if (IsEnable(target, OptionItem.HalfDriving_Pin41))
            {
                sb.Append("/P2A");
            }
            if (IsEnable(target, OptionItem.HalfDriving_Pin42))
            {
                sb.Append("/P2B");
            }
            if (IsEnable(target, OptionItem.HalfDriving_Pin43))
            {
                sb.Append("/P2C");
            }
            if (IsEnable(target, OptionItem.HalfDriving_Pin44))
            {
                sb.Append("/P2D");
            }
            if (IsEnable(target, OptionItem.HalfDriving_Pin45))
            {
                sb.Append("/P3A");
            }
            if (IsEnable(target, OptionItem.HalfDriving_Pin46))
            {
                sb.Append("/P3B");
            }
            // Empty only when the original text was empty and no function was enabled.
            if (sb.Length == 0)
            {
                return origResult;
            }

            return new ChangeTextResult(sb.ToString(), origResult);
        }

        /// <summary>
        /// Gives the number for a suffix. It returns an empty string when the option is missing, is
        /// not an sbyte result, or is -1, so the suffix then appears bare, such as "/PWM".
        /// </summary>
        private string GetNumber(IGetOptionable target, OptionItem option)
        {
            var result = target.GetOption(option) as ITypeResult<sbyte>;
            if (result == null)
            {
                return "";
            }

            if (result.Value == -1)
            {
                return "";
            }

            return result.Value.ToString();
        }

        /// <summary>
        /// Counts as enabled only for a SwitchType result equal to Enable; a missing option reads
        /// as disabled.
        /// </summary>
        private bool IsEnable(IGetOptionable target, OptionItem option)
        {
            var result = target.GetOption(option) as ITypeResult<SwitchType>;
            return result != null && result.Value == SwitchType.Enable;
        }
    }
}
