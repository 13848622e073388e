/*
 * Turns an NY9T pin definition into a MicronPin setup and answers PWM questions about pins and
 * ports. LoadFrom derives, in a fixed order, the pin type, touch flag, input type, output mode,
 * output type and connect type. Later special-usage checks overwrite what the general mappings
 * chose earlier. IsAllPortPWM and IsPWM look pins up by PinName in an INY9TIoInfo mapping and test
 * for PWM_OUTPUT usage.
 */
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Model;

namespace Quaneno.QCode.Compiler.NY9T
{
    internal static class NY9TMicronPinExtensions
    {
        /// <summary>
        /// Properties that no branch assigns keep whatever value mpin already had. OutputMode stays
        /// unchanged for output types other than CMOS and OPEN_DRAIN. ConnectType stays unchanged
        /// for PinOutputMode.None with ConnectType NONE. TouchEnabled is only ever set to Enabled,
        /// never cleared. Reordering the steps changes which value wins.
        /// </summary>
        public static void LoadFrom(this NY9TMicronPin mpin, NY9TPin pin)
        {
            mpin.PinType = NY9TSpecialUsageUtil.ToPinType(pin.Usage);
            // TOUCH usage forces InputOutputTouch whatever ToPinType returned. That result then
            // turns on TouchEnabled below.
            if (pin.Usage == NY9TSpecialUsage.TOUCH)
                mpin.PinType = MicronPinType.InputOutputTouch;
            //触摸型输入引脚输入类型应为the inpus type should be select to Input/Output and Touch enable, not touch Input
            if(mpin.PinType == MicronPinType.InputOutputTouch)
                mpin.TouchEnabled=OptionSwitch.Enabled;
            // PullHigh picks 100K only when PullHighResist is _100K and 10K otherwise. Any mode
            // other than Normal or PullHigh gets a 100K pull-high.
            switch (pin.InputMode)
            {
            case PinInputMode.Normal:
                mpin.InputType = MicronPinInputType.Input;
                break;
            case PinInputMode.PullHigh:
                if (pin.PullHighResist == PullHighR._100K)
                    mpin.InputType = MicronPinInputType.InputPullHigh100K;
                else
                    mpin.InputType = MicronPinInputType.InputPullHigh10K;
                break;
            default:
                mpin.InputType = MicronPinInputType.InputPullHigh100K;
                break;
            }
            // These usage checks run after the input-mode switch and override it. PWM, touch and
            // SC_PIN1 get plain Input. SC_PIN2 and SC_PIN3 get a 100K pull-high.
            if (pin.Usage == NY9TSpecialUsage.PWM_OUTPUT||pin.Usage==NY9TSpecialUsage.TOUCH)
            {
                mpin.InputType = MicronPinInputType.Input;
            }
            if (pin.Usage == NY9TSpecialUsage.SC_PIN1)
            {
                mpin.InputType = MicronPinInputType.Input;
            }
            if (pin.Usage == NY9TSpecialUsage.SC_PIN2 || pin.Usage == NY9TSpecialUsage.SC_PIN3)
            {
                mpin.InputType = MicronPinInputType.InputPullHigh100K;
            }
            // Only CMOS and OPEN_DRAIN set OutputMode. Other output types leave it as it was.
            switch(pin.OutputType)
            {
                case PinOutputType.CMOS:
                    mpin.OutputMode=MicronPinOutputMode.CMOS;
                    break;
                case PinOutputType.OPEN_DRAIN:
                    mpin.OutputMode=MicronPinOutputMode.OpenDrain;
                    break;
                default:
                    break;
            }
            // Each output mode sets OutputType, and an explicit pin.ConnectType wins over the
            // default. The default is Mos for None_without_open_drain and
            // Zero_fixed_output_without_res, and PushPullRes for the rest. For example,
            // Zero_of_PWM_out with ConnectType NONE gives FixedLow with PushPullRes.
            switch (pin.OutputMode)
            {
            // Unlike the other modes, None supplies no default, so ConnectType stays as it was
            // when the pin's is NONE.
            case PinOutputMode.None:
                mpin.OutputType = MicronPinOutputType.DataOut;
                if (pin.ConnectType!=PinConnectType.NONE)
                {
                    mpin.ConnectType = pin.ConnectType;
                }
                break;
            case PinOutputMode.None_without_open_drain:
                mpin.OutputType = MicronPinOutputType.DataOut;
                if (pin.ConnectType != PinConnectType.NONE)
                {
                    mpin.ConnectType = pin.ConnectType;
                }
                else//多以必须重新赋连接方式
                {
                    mpin.ConnectType = PinConnectType.Mos;
                }
                break;
            case PinOutputMode.Zero_of_PWM_out:
                mpin.OutputType = MicronPinOutputType.FixedLow;
                if (pin.ConnectType != PinConnectType.NONE)
                {
                    mpin.ConnectType = pin.ConnectType;
                }
                else
                {
                    mpin.ConnectType = PinConnectType.PushPullRes;
                }
                break;
            case PinOutputMode.Zero_of_PWM_out_open_drain:
                mpin.OutputType = MicronPinOutputType.FixedLowOnlyOnOpenDrain;
                if (pin.ConnectType != PinConnectType.NONE)
                {
                    mpin.ConnectType = pin.ConnectType;
                }
                else
                {
                    mpin.ConnectType = PinConnectType.PushPullRes;
                }
                break;
            case PinOutputMode.One:
                mpin.OutputType = MicronPinOutputType.FixedHigh;
                if (pin.ConnectType != PinConnectType.NONE)
                {
                    mpin.ConnectType = pin.ConnectType;
                }
                else
                {
                    mpin.ConnectType = PinConnectType.PushPullRes;
                }
                break;
            case PinOutputMode.One_open_drain:
                mpin.OutputType = MicronPinOutputType.FixedHighOnlyOnOpenDrain;
                if (pin.ConnectType != PinConnectType.NONE)
                {
                    mpin.ConnectType = pin.ConnectType;
                }
                else
                {
                    mpin.ConnectType = PinConnectType.PushPullRes;
                }
                break;
            case PinOutputMode.Data_out:
                mpin.OutputType = MicronPinOutputType.DataOut;
                if (pin.ConnectType != PinConnectType.NONE)
                {
                    mpin.ConnectType = pin.ConnectType;
                }
                else
                {
                    mpin.ConnectType = PinConnectType.PushPullRes;
                }
                break;
            case PinOutputMode.Data_out_open_drain:
                mpin.OutputType = MicronPinOutputType.DataOutOnlyOnOpenDrain;
                if (pin.ConnectType != PinConnectType.NONE)
                {
                    mpin.ConnectType = pin.ConnectType;
                }
                else
                {
                    mpin.ConnectType = PinConnectType.PushPullRes;
                }
                break;
            case PinOutputMode.Comp_out:
                mpin.OutputType = MicronPinOutputType.CompOut;
                if (pin.ConnectType != PinConnectType.NONE)
                {
                    mpin.ConnectType = pin.ConnectType;
                }
                else
                {
                    mpin.ConnectType = PinConnectType.PushPullRes;
                }
                break;
            case PinOutputMode.Comp_out_open_drain:
                mpin.OutputType = MicronPinOutputType.CompOutOnlyOnOpenDrain;
                if (pin.ConnectType != PinConnectType.NONE)
                {
                    mpin.ConnectType = pin.ConnectType;
                }
                else
                {
                    mpin.ConnectType = PinConnectType.PushPullRes;
                }
                break;
            // This mode maps to DataOut rather than a fixed-low output type.
            case PinOutputMode.Zero_fixed_output_without_res:
                mpin.OutputType = MicronPinOutputType.DataOut;
                if (pin.ConnectType != PinConnectType.NONE)
                {
                    mpin.ConnectType = pin.ConnectType;
                }
                else
                {
                    mpin.ConnectType = PinConnectType.Mos;
                }
                break;
            // Output modes not listed leave both OutputType and ConnectType untouched.
            default:
                break;
            }
            //三线脉冲测距特有
            if (pin.Usage == NY9TSpecialUsage.SC_PIN3 || pin.Usage == NY9TSpecialUsage.SC_NY3_RESET
                || pin.Usage == NY9TSpecialUsage.SC_NY3_DATA)
            {
                // This runs after the output-mode switch, so it overrides both values chosen
                // there. SC_PIN3 also keeps the 100K pull-high input set earlier.
                mpin.ConnectType = PinConnectType.Mos;
                mpin.OutputType = MicronPinOutputType.NoSet;
            }
            //双引脚输出超声波特有
            if (pin.Usage == NY9TSpecialUsage.SC_PIN1 || pin.Usage == NY9TSpecialUsage.SC_PIN2
                ||pin.Usage==NY9TSpecialUsage.SC_SPI_CLOCK||pin.Usage==NY9TSpecialUsage.SC_SPI_DATA||pin.Usage==NY9TSpecialUsage.SC_IR_DATA)
            {
                // No usage appears in both this block and the one above, so their order does not
                // matter. Both still override the output-mode switch.
                mpin.ConnectType = PinConnectType.PushPullRes;
                mpin.OutputType = MicronPinOutputType.NoSet;
            }
        }

        /// <summary>
        /// Checks feet 0 to 3 of the port and skips any foot missing from the mapping. Any present
        /// pin that is not PWM returns false at once. True needs at least one present pin, all of
        /// them PWM. For example, PWM on feet 0 and 2 with feet 1 and 3 unmapped gives true. A port
        /// with no mapped pins gives false.
        /// </summary>
        public static bool IsAllPortPWM(this MicronPort port, INY9TIoInfo mapping)
        {
            bool hasPWM = false;
            for (int i = 0; i < 4; i++)
            {
                var pinName = PinName.Get(port, i);
                var mpin = mapping.Pins.FirstOrDefault(p => p.Name == pinName);
                if (mpin == null)
                    continue;
                if (mpin.Usage != NY9TSpecialUsage.PWM_OUTPUT)
                    return false;
                hasPWM = true;
            }
            return hasPWM;
        }

        /// <summary>
        /// A pin missing from the mapping counts as not PWM. If names repeat, only the first match
        /// is checked.
        /// </summary>
        public static bool IsPWM(this Pin pin, INY9TIoInfo mapping)
        {
            var pinName = PinName.Get(pin.Port, pin.Feet);
            var mpin = mapping.Pins.FirstOrDefault(p => p.Name == pinName);
            if (mpin == null)
                return false;
            return mpin.Usage == NY9TSpecialUsage.PWM_OUTPUT;
        }
    }
}
