/*
 * Static factory for rule conditions used when building rule maps and by ConditionExpression. Each
 * member creates a new condition object on every call, so no two callers share an instance.
 * Arguments reach the constructors unchanged, except that PinTableFunction also supplies true.
 * Most methods return the concrete condition type, while OtpGroupIs and True are typed only as
 * IRuleCondition.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.RuleCondition;
using Quaneno.Bin.Html.RuleCondition.details;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.Bin.Html
{
    /// <summary>
    /// 條件產生器
    /// </summary>
    internal class When
    {
        /// <summary>
        /// Each read creates a new NotExpression with no constructor arguments, so two reads never
        /// return the same object.
        /// </summary>
        public static Html.RuleCondition.NotExpression Not
        {
            get { return new Html.RuleCondition.NotExpression(); }
        }

        /// <summary>
        /// hw_func is a MicronPinFunction here, unlike BodySupportHardFunction, which takes a
        /// HardwareFunction.
        /// </summary>
        public static Html.RuleCondition.details.AnyPinSupportHardFunction AnyPinSupportHardFunction(MicronPinFunction hw_func)
        {
            return new AnyPinSupportHardFunction(hw_func);
        }

        /// <summary>
        /// pinNo and ioMode are passed to the constructor as given; no range check happens here.
        /// </summary>
        public static Html.RuleCondition.details.AsicPinIoOnly AsicPinIoOnly(int pinNo, AsicPortModeType ioMode)
        {
            return new AsicPinIoOnly(pinNo, ioMode);
        }

        public static Html.RuleCondition.details.BodySupportHardFunction BodySupportHardFunction(HardwareFunction hw_func)
        {
            return new Html.RuleCondition.details.BodySupportHardFunction(hw_func);
        }

        public static Html.RuleCondition.ExistConfigBlock ExistConfigBlock()
        {
            return new Html.RuleCondition.ExistConfigBlock();
        }

        public static Html.RuleCondition.details.GlobalOptionEqual<T> GlobalOptionEqual<T>(OptionItem option, T expect)
        {
            return new Html.RuleCondition.details.GlobalOptionEqual<T>(option, expect);
        }

        public static Html.RuleCondition.details.GlobalOptionExists GlobalOptionExists(OptionItem option)
        {
            return new GlobalOptionExists(option);
        }

        public static Html.RuleCondition.HasOscPin HasOscPin()
        {
            return new Html.RuleCondition.HasOscPin();
        }

        public static Html.RuleCondition.details.HaveNoAicIoPin HaveNoAicIoPin(int pinNo)
        {
            return new Html.RuleCondition.details.HaveNoAicIoPin(pinNo);
        }

        /// <summary>
        /// bodies may be empty; the array is handed over unchanged.
        /// </summary>
        public static Html.RuleCondition.details.MaskIdEqual MaskIdEqual(ConfigData config, params MaskRomId[] bodies)
        {
            return new Html.RuleCondition.details.MaskIdEqual(config, bodies);
        }

        public static Html.RuleCondition.details.OptionEqual<T> OptionEqual<T>(OptionItem option, T expected)
        {
            return new Html.RuleCondition.details.OptionEqual<T>(option, expected);
        }

        public static Html.RuleCondition.details.OptionIsNull OptionIsNull(OptionItem option)
        {
            return new Html.RuleCondition.details.OptionIsNull(option);
        }

        /// <summary>
        /// Typed as IRuleCondition, so callers get only the interface members.
        /// </summary>
        public static IRuleCondition OtpGroupIs(OtpId otpid)
        {
            return new OtpGroupIs(otpid);
        }

        public static Html.RuleCondition.PinExist PinExist(PinType pin)
        {
            return new Html.RuleCondition.PinExist(pin);
        }

        public static Html.RuleCondition.PinOptionEqual<T> PinOptionEqual<T>(PinType pin, OptionItem option, T expected)
        {
            return new Html.RuleCondition.PinOptionEqual<T>(pin, option, expected);
        }

        public static Html.RuleCondition.PinOptionIsNull PinOptionIsNull(PinType pin, OptionItem option)
        {
            return new Html.RuleCondition.PinOptionIsNull(pin, option);
        }

        /// <summary>
        /// Always passes true as the third constructor argument; there is no overload that lets
        /// callers choose it.
        /// </summary>
        public static Html.RuleCondition.PinTableFunction PinTableFunction(OptionItem selectOption, OptionItem keyOption)
        {
            return new Html.RuleCondition.PinTableFunction(selectOption, keyOption, true);
        }

        /// <summary>
        /// The method is named PinType but builds an OnPinTableType condition for the pin.
        /// </summary>
        public static Html.RuleCondition.OnPinTableType PinType(PinType pin)
        {
            return new Html.RuleCondition.OnPinTableType(pin);
        }

        public static Html.RuleCondition.SupportTool SupportTool(ToolId appid)
        {
            return new Html.RuleCondition.SupportTool(appid);
        }

        public static Html.RuleCondition.details.TargetOtp TargetOTP(ConfigData config)
        {
            return new Html.RuleCondition.details.TargetOtp(config);
        }

        public static Html.RuleCondition.details.TargetOtpGeneration TargetOtpGeneration(ConfigData config, params ChipGeneration[] generation)
        {
            return new Html.RuleCondition.details.TargetOtpGeneration(config, generation);
        }

        /// <summary>
        /// A single OtpId passed here arrives as a one-element array through params.
        /// </summary>
        public static Html.RuleCondition.details.TargetOtpId TargetOtpId(ConfigData config, params OtpId[] expected)
        {
            return new Html.RuleCondition.details.TargetOtpId(config, expected);
        }

        public static Html.RuleCondition.details.TextCondition Text(OptionItem option)
        {
            return new Html.RuleCondition.details.TextCondition(option);
        }

        /// <summary>
        /// A condition that holds for every target.
        /// </summary>
        public static IRuleCondition True
        {
            // Each read creates a new Always; its check ignores both arguments.
            get { return new Always(); }
        }

        public static Html.RuleCondition.ToolVersionLessThan ToolVersionLessThan(int main_version, int minor_version)
        {
            return new Html.RuleCondition.ToolVersionLessThan(main_version, minor_version);
        }

        /// <summary>
        /// Private, so True is the only way to get one; its check returns true for any arguments,
        /// nulls included, since it reads neither.
        /// </summary>
        private class Always : IRuleCondition
        {
            public bool True(IGetOptionable target, IBinFileWrap binfile)
            {
                return true;
            }
        }
    }
}
