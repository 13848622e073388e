/*
 * Builder for combining conditions: each public method creates one condition, mostly through the
 * When factory, and hands it to the subclass's GetCondition, which decides how it is combined and
 * what is returned. The class keeps no state of its own, so each call is independent and all
 * combining behaviour comes from the subclass.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.Bin.Html
{
    internal abstract class ConditionExpression
    {
        /// <summary>
        /// Every public method funnels its freshly built condition through here, so overriding this
        /// one method changes how each helper combines.
        /// </summary>
        protected abstract AbstractRuleCondition GetCondition(IRuleCondition condition);
        /// <summary>
        /// Accepts any IRuleCondition and passes it on unchanged; Match does the same but only
        /// takes an AbstractRuleCondition.
        /// </summary>
        public AbstractRuleCondition Cond(IRuleCondition condition)
        {
            return GetCondition(condition);
        }

        public AbstractRuleCondition BodySupportHardFunction(HardwareFunction hw_func)
        {
            return GetCondition(When.BodySupportHardFunction(hw_func));
        }

        public AbstractRuleCondition ExistConfigBlock()
        {
            // Builds the condition directly instead of calling When.ExistConfigBlock, which
            // returns the same type.
            return GetCondition(new Html.RuleCondition.ExistConfigBlock());
        }

        public AbstractRuleCondition GlobalOptionEqual<T>(OptionItem option, T expect)
        {
            return GetCondition(When.GlobalOptionEqual<T>(option, expect));
        }

        public AbstractRuleCondition GlobalOptionExists(OptionItem option)
        {
            return GetCondition(When.GlobalOptionExists(option));
        }

        public AbstractRuleCondition HasOscPin()
        {
            return GetCondition(When.HasOscPin());
        }

        /// <summary>
        /// bodies may be empty; the array is passed to When.MaskIdEqual as given.
        /// </summary>
        public AbstractRuleCondition MaskIdEqual(ConfigData config, params MaskRomId[] bodies)
        {
            return GetCondition(When.MaskIdEqual(config, bodies));
        }

        public AbstractRuleCondition Match(AbstractRuleCondition condition)
        {
            return GetCondition(condition);
        }

        public AbstractRuleCondition OptionEqual<T>(OptionItem option, T expect)
        {
            return GetCondition(When.OptionEqual<T>(option, expect));
        }

        public AbstractRuleCondition OptionIsNull(OptionItem option)
        {
            return GetCondition(When.OptionIsNull(option));
        }

        public AbstractRuleCondition PinExist(Quaneno.Bin.Core.Options.PinType pin)
        {
            return GetCondition(When.PinExist(pin));
        }

        public AbstractRuleCondition PinOptionEqual<T>(Quaneno.Bin.Core.Options.PinType pin, OptionItem option, T expected)
        {
            return GetCondition(When.PinOptionEqual(pin, option, expected));
        }

        public AbstractRuleCondition PinOptionIsNull(Quaneno.Bin.Core.Options.PinType pin, OptionItem option)
        {
            return GetCondition(When.PinOptionIsNull(pin, option));
        }

        /// <summary>
        /// When.PinTableFunction also supplies true as a third constructor argument, which callers
        /// of this helper cannot change.
        /// </summary>
        public AbstractRuleCondition PinTableFunction(OptionItem selectOption, OptionItem keyOption)
        {
            return GetCondition(When.PinTableFunction(selectOption, keyOption));
        }

        /// <summary>
        /// Despite the name, When.PinType builds an OnPinTableType condition for the pin.
        /// </summary>
        public AbstractRuleCondition PinType(Quaneno.Bin.Core.Options.PinType pin)
        {
            return GetCondition(When.PinType(pin));
        }

        public AbstractRuleCondition SupportTool(ToolId appid)
        {
            return GetCondition(When.SupportTool(appid));
        }

        public AbstractRuleCondition TargetOTP(ConfigData config)
        {
            return GetCondition(When.TargetOTP(config));
        }

        /// <summary>
        /// generation may be empty; it is forwarded unchanged to When.TargetOtpGeneration.
        /// </summary>
        public AbstractRuleCondition TargetOtpGeneration(ConfigData config, params ChipGeneration[] generation)
        {
            return GetCondition(When.TargetOtpGeneration(config, generation));
        }

        /// <summary>
        /// The single expected id reaches When.TargetOtpId's params parameter as a one-element
        /// array, so both overloads build the same condition type.
        /// </summary>
        public AbstractRuleCondition TargetOtpId(ConfigData config, OtpId expected)
        {
            return GetCondition(When.TargetOtpId(config, expected));
        }

        public AbstractRuleCondition TargetOtpId(ConfigData config, params OtpId[] expected)
        {
            return GetCondition(When.TargetOtpId(config, expected));
        }

        /// <summary>
        /// main_version and minor_version are forwarded unchanged to When.ToolVersionLessThan.
        /// </summary>
        public AbstractRuleCondition ToolVersionLessThan(int main_version, int minor_version)
        {
            return GetCondition(When.ToolVersionLessThan(main_version, minor_version));
        }
    }
}
