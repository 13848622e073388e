/*
 * Extends the NY8A051F body with an EEPROM write-mode option and its own LVR voltage table at
 * address 6, bit 6. Its special-register list holds the input levels, LVR setting and start-up
 * time. Both the LVR setting and the start-up time are decoded from bits in two different words.
 */
using System;
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class NY8AE51D_BodyConstants : NY8A051F_BodyConstants
    {
        public override OptionItem[] Options
        {
            get
            {
                return OptionsAddSynthesis(base.Options, new[]
                {
                    OptionItem.EEPROMWriteMode,
                });
            }
        }

        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
        {
            return new Register<VoltageType>(VoltageType.V18,
                new NY8AE51DLvrList().GetLvrVoltageList(ver, osc, instruction), address: 6, startBit: 6, length: 8);
        }


        /// <summary>
        /// LvrSetting here resolves to the override below, because the property is virtual.
        /// </summary>
        public override Tuple<OptionItem, BaseRegister>[] GetSpecialRegister
        {
            get
            {
                return new[]
                {
                    VoltageInputLowLevel,
                    VoltageInputHighLevel,
                    LvrSetting,
                    StartUpTime,
                };
            }
        }

        /// <summary>
        /// Not tied to a configuration version. Bits 2 and 3 of address 6 plus bit 6 of address 7
        /// give codes 0 to 7. Codes 0 to 3 all mean SU300, then 4 is SM288, 5 is SM72, 6 is SM4_5
        /// and 7 is SM18.
        /// </summary>
        protected Tuple<OptionItem, BaseRegister> StartUpTime
        {
            get
            {
                return Tuple.Create<OptionItem, BaseRegister>(OptionItem.StartUpTime,
                    new MultiRegister<TimeType>(TimeType.SM18, new Dictionary<int, TimeType>
				{
					{0, TimeType.SU300},
					{1, TimeType.SU300},
					{2, TimeType.SU300},
					{3, TimeType.SU300},
					{4, TimeType.SM288},
					{5, TimeType.SM72},
					{6, TimeType.SM4_5},
					{7, TimeType.SM18},
				}, new IntRegister(address: 6, startBit: 2, length: 2), new IntRegister(address: 7, startBit: 6, length: 1)));
            }
        }

        /// <summary>
        /// Combines bit 12 of address 7 with bit 13 of address 12 into four codes. Code 0 means
        /// operation mode on and halt mode off, 1 is register control with halt mode off, 2 is
        /// always on, and 3 is register control.
        /// </summary>
        protected override Tuple<OptionItem, BaseRegister> LvrSetting
        {
            get
            {
                return Tuple.Create<OptionItem, BaseRegister>(OptionItem.LvrSetting, new MultiRegister<LvrSettingType>(LvrSettingType.RegisterControl, new Dictionary<int, LvrSettingType>
				{
					{0, LvrSettingType.OperationModeOnHaltModeOff},
					{1, LvrSettingType.RegisterControlHaltModeOff},
					{2, LvrSettingType.AlwaysOn},
					{3, LvrSettingType.RegisterControl},
				}, new IntRegister(address: 7, startBit: 12, length: 1), new IntRegister(address: 12, startBit: 13, length: 1)));
            }
        }
    }
}
