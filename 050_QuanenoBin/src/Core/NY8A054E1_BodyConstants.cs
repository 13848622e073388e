/*
 * Describes a chip variant that reuses its parent's constants but changes the input-pin settings
 * and the set of special registers. It reports that the input high-voltage display must change. It
 * adds PinInputType to the parent's pin options, and it exposes six option-to-register pairs that
 * a reader can use to decode special settings. Each getter builds new register objects on every
 * access, so callers never share or change a cached instance.
 */
using Quaneno.Bin.Core.Options;
using System;

namespace Quaneno.Bin.Core
{
    #region NY8A054E1_BodyConstants 類別

    /// <summary>
    /// 與 NY8A054E_BodyConstants 不同, Input 腳位具有不同的電壓水位
    /// </summary>
    internal class NY8A054E1_BodyConstants : NY8A054E_BodyConstants
    {
        /// <summary>
        /// Returns true for this variant because its input pins use a different high-voltage level.
        /// Readers that check this flag can then adjust how input high voltage is shown.
        /// </summary>
        public override bool ChangeInputHighVoltageDisplay
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Passes the parent's pin options and PinInputType to OptionsAddSynthesis, so this variant
        /// shows every inherited pin option plus the input type.
        /// </summary>
        public override OptionItem[] PinOptions
        {
            get
            {
                return this.OptionsAddSynthesis(base.PinOptions, new OptionItem[] {
                    OptionItem.PinInputType });
            }
        }

        /// <summary>
        /// PWM1OutputPin is not declared here and comes from the parent class. The other five
        /// entries are built by the properties below, and the array keeps this fixed order.
        /// </summary>
        public override Tuple<OptionItem, BaseRegister>[] GetSpecialRegister
        {
            get
            {
                return new Tuple<OptionItem, BaseRegister>[] {
                    this.PWM1OutputPin,
                    this.PWM2OutputPin,
                    this.PWM5OutputPin,
                    this.CCP,
                    this.PWM2Source,
                    this.PowerSavingMode
                };
            }
        }

        /// <summary>
        /// PWM2輸出f孔
        /// </summary>
        protected Tuple<OptionItem, BaseRegister> PWM2OutputPin
        {
            get
            {
                // Two IntRegister fields feed a four-entry lookup whose keys 0 and 1 both give
                // PA7, so either code shows the same pin. For example, key 2 gives PB2 and key 3
                // gives PA0. PA0 is also passed as the default value.
                return Tuple.Create(OptionItem.Pwm2OutputPin, (BaseRegister)new MultiRegister<PinType>(
                       PinType.PA0,
                       new System.Collections.Generic.Dictionary<int, PinType>() {
                       { 0, PinType.PA7 },
                       { 1, PinType.PA7 },
                       { 2, PinType.PB2 },
                       { 3, PinType.PA0 } },
                       new IntRegister(12, 5, 1),
                       new IntRegister(7, 10, 1)));
            }
        }

        /// <summary>
        /// PWM5輸出f孔
        /// </summary>
        protected Tuple<OptionItem, BaseRegister> PWM5OutputPin
        {
            get
            {
                // Same shape as PWM2OutputPin with different register arguments. Keys 0 and 1 both
                // give PA6, key 2 gives PA1, key 3 gives PB0, and PB0 is the default.
                return Tuple.Create(OptionItem.Pwm5OutputPin, (BaseRegister)new MultiRegister<PinType>(
                       PinType.PB0,
                       new System.Collections.Generic.Dictionary<int, PinType>() {
                       { 0, PinType.PA6 },
                       { 1, PinType.PA6 },
                       { 2, PinType.PA1 },
                       { 3, PinType.PB0 } },
                       new IntRegister(12, 8, 1),
                       new IntRegister(7, 11, 1)));
            }
        }

        /// <summary>
        /// 擷取/比較/脈衝產生模式配置
        /// </summary>
        protected Tuple<OptionItem, BaseRegister> CCP
        {
            get
            {
                // Uses the same trailing arguments (7, 2, 1) as PWM2Source. The two differ only in
                // value type and mapping: 1 gives Enabled, 0 gives Disabled.
                return Tuple.Create(OptionItem.CCP, (BaseRegister)new Register<SwitchType>(
                       SwitchType.Enabled,
                       new System.Collections.Generic.Dictionary<int, SwitchType>() {
                       { 1, SwitchType.Enabled },
                       { 0, SwitchType.Disabled } },
                       7, 2, 1));
            }
        }

        /// <summary>
        /// PWM2來源
        /// </summary>
        protected Tuple<OptionItem, BaseRegister> PWM2Source
        {
            get
            {
                // Same register arguments as CCP but maps 1 to Timer2 and 0 to Timer1, with Timer2
                // as the default.
                return Tuple.Create(OptionItem.PWM2Source, (BaseRegister)new Register<TimerType>(
                       TimerType.Timer2,
                       new System.Collections.Generic.Dictionary<int, TimerType>() {
                       { 1, TimerType.Timer2 },
                       { 0, TimerType.Timer1 } },
                       7, 2, 1));
            }
        }

        protected Tuple<OptionItem, BaseRegister> PowerSavingMode
        {
            get
            {
                // The default is Disabled. The trailing arguments (6, 13, 1) differ from those of
                // the registers above, and 0 maps to Disabled, 1 to Enabled.
                return Tuple.Create(OptionItem.PowerSavingMode, (BaseRegister)new Register<SwitchType>(
                       SwitchType.Disabled,
                       new System.Collections.Generic.Dictionary<int, SwitchType>() {
                       { 0, SwitchType.Disabled },
                       { 1, SwitchType.Enabled } },
                       6, 13, 1));
            }
        }
    }

    #endregion
}
