/*
 * Describes, for each NY8A chip variant, which configuration and pin options the tool offers and
 * how certain option values map from register fields to enum choices. Each class either lists its
 * options outright or derives from a related variant and adjusts the inherited lists through
 * OptionsAddSynthesis or OptionsRemoveSynthesis, so a change to one class flows down its chain;
 * NY8A050D, for instance, inherits from NY8A051F. GetLvrRegister builds the LVR voltage register
 * from a variant-specific voltage list. GetSpecialRegister pairs option items with register
 * descriptors whose integer values select enum members. GetConfigurationVersionSpecialRegister
 * supplies replacement descriptors keyed by an integer. Every property is expression-bodied, so
 * each read builds new arrays and register objects.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Map;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using InputVoltageLevel = Quaneno.Bin.Core.Options.InputVoltageLevel;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Because it derives from NY8A051F, this variant inherits that class's special registers
    /// (including LvrSetting) and its empty per-version override. It only narrows the option lists
    /// and swaps the LVR voltage list.
    /// </summary>
    class NY8A050D_BodyConstants : NY8A051F_BodyConstants
    {
        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
        {
            // Keeps the V18 default and the trailing 5, 0, 8 used by the NY8A051F form; only the
            // source of the voltage list differs.
            return new Register<VoltageType>(VoltageType.V18, new NY8A050DLvrList().GetLvrVoltageList(ver, osc, instruction), 5, 0, 8);
        }

        /// <summary>
        /// Removes WDTEvent and ExternalClockToInstClock from the inherited list. For this chain,
        /// that list already includes the InputVoltageSchmittTrigger added by NY8A051F.
        /// </summary>
        public override OptionItem[] Options => OptionsRemoveSynthesis(base.Options, new OptionItem[]
        {
            OptionItem.WDTEvent,
            OptionItem.ExternalClockToInstClock,
        });

        /// <summary>
        /// SmallSink comes from NY8A051F's pin list. Removing it here means NY8A050D does not offer
        /// it.
        /// </summary>
        public override OptionItem[] PinOptions => OptionsRemoveSynthesis(base.PinOptions, new OptionItem[]
        {
            OptionItem.SmallSink
        });
    }

    /// <summary>
    /// Keeps NY8A050D's reduced option list and reads LVR voltages from its own list.
    /// </summary>
    class NY8A050E_BodyConstants : NY8A050D_BodyConstants
    {
        /// <summary>
        /// base.PinOptions is NY8A050D's list, which lacks SmallSink, so SmallSink must be added
        /// back here alongside SmallDrive.
        /// </summary>
        public override OptionItem[] PinOptions => OptionsAddSynthesis(base.PinOptions, new OptionItem[]
        {
            OptionItem.SmallDrive,
            OptionItem.SmallSink,
        });

        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
        {
            return new Register<VoltageType>(VoltageType.V18, new NY8A050ELvrList().GetLvrVoltageList(ver, osc, instruction), 5, 0, 8);
        }
    }

    /// <summary>
    /// Adds PinInputType on top of NY8A050E's pins.
    /// </summary>
    class NY8A050E1_BodyConstants : NY8A050E_BodyConstants
    {
        public override OptionItem[] PinOptions => OptionsAddSynthesis(base.PinOptions, new OptionItem[]
        {
            OptionItem.PinInputType,
        });

        /// <summary>
        /// Turns on ChangeInputHighVoltageDisplay; in the NY8A050 chain, only this variant sets it.
        /// </summary>
        public override bool ChangeInputHighVoltageDisplay => true;
    }

    /// <summary>
    /// NY8A051A平台
    /// </summary>
    class NY8A051A_BodyConstants : AbstractBodyConstants
    {
        /// <summary>
        /// The full list is given directly rather than derived. Unlike NY8A051B, it includes
        /// IrTxCurrent and lacks StartupClock, ExternalClockToInstClock, ReadOutputData and
        /// OscillatorClamper.
        /// </summary>
        public override OptionItem[] Options => new OptionItem[]
        {
            OptionItem.Voltage,
            OptionItem.HighOscillatorFrequency,
            OptionItem.LowOscillatorFrequency,
            OptionItem.OscillatorClock,
            OptionItem.InstructionClock, 
            OptionItem.WDT,
            OptionItem.WDTEvent,
            OptionItem.Timer0Source,
            OptionItem.IrTxCurrent,
            OptionItem.WDTTimeBase,
            OptionItem.NoiseFilter,
            OptionItem.LvrSetting,
            OptionItem.Configuration_Version,
            OptionItem.External_OscillatorClock,
            OptionItem.StartUpTime,
            OptionItem.CheckBit,
        };

        /// <summary>
        /// InstructionClock appears both here and in Options. NY8A051A, NY8A051B and NY8A051C use
        /// the same four pin items.
        /// </summary>
        public override OptionItem[] PinOptions => new OptionItem[]
        {
            OptionItem.InstructionClock,
            OptionItem.Reset,
            OptionItem.PWM,
            OptionItem.BUZEN,
        };

        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
        {
            // ver, osc and instruction are passed unchanged to the voltage list lookup.
            return new Register<VoltageType>(VoltageType.V18, new NY8A051ALvrList().GetLvrVoltageList(ver, osc, instruction), 5, 0, 8);
        }
    }

    /// <summary>
    /// NY8A051B平台
    /// </summary>
    class NY8A051B_BodyConstants : AbstractBodyConstants
    {
        /// <summary>
        /// Unlike NY8A051C, this list keeps NoiseFilter and adds OscillatorClamper.
        /// </summary>
        public override OptionItem[] Options => new OptionItem[]
        {
            OptionItem.Voltage,
            OptionItem.HighOscillatorFrequency,
            OptionItem.LowOscillatorFrequency,
            OptionItem.OscillatorClock,
            OptionItem.InstructionClock,
            OptionItem.WDT,
            OptionItem.WDTEvent,
            OptionItem.Timer0Source,
            OptionItem.WDTTimeBase,
            OptionItem.NoiseFilter,
            OptionItem.LvrSetting,
            OptionItem.Configuration_Version,
            OptionItem.External_OscillatorClock,
            OptionItem.StartupClock,
            OptionItem.ExternalClockToInstClock,
            OptionItem.ReadOutputData,
            OptionItem.StartUpTime,
            OptionItem.OscillatorClamper,
            OptionItem.CheckBit,
        };

        public override OptionItem[] PinOptions => new OptionItem[]
        {
            OptionItem.InstructionClock,
            OptionItem.Reset,
            OptionItem.PWM,
            OptionItem.BUZEN,
        };

        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
        {
            // Shares the NY8A056A voltage list with NY8A051D.
            return new Register<VoltageType>(VoltageType.V18, new NY8A056ALvrList().GetLvrVoltageList(ver, osc, instruction), 5, 0, 8);
        }

        /// <summary>
        /// Each entry pairs an option with a field whose values 0 and 1 map to CMOS and TTL, with
        /// CMOS as the default. The low-level and high-level descriptors share their first and last
        /// arguments and differ only in the middle one (4 versus 5).
        /// </summary>
        public override Tuple<OptionItem, BaseRegister>[] GetSpecialRegister => new Tuple<OptionItem, BaseRegister>[]
        {
            Tuple.Create(OptionItem.VoltageInputLowLevel, (BaseRegister)new Register<InputVoltageLevel>(InputVoltageLevel.CMOS_LowLevel, new Dictionary<int, InputVoltageLevel>()
            {
                { 1, InputVoltageLevel.TTL_LowLevel},
                { 0, InputVoltageLevel.CMOS_LowLevel},
            }, 7, 4, 1)),

            Tuple.Create(OptionItem.VoltageInputHighLevel, (BaseRegister)new Register<InputVoltageLevel>(InputVoltageLevel.CMOS_HighLevel, new Dictionary<int, InputVoltageLevel>()
            {
                { 1, InputVoltageLevel.TTL_HighLevel},
                { 0, InputVoltageLevel.CMOS_HighLevel},
            }, 7, 5, 1)),
        };

        /// <summary>
        /// The entry keyed 3 replaces the descriptors above with maps in which both 0 and 1 give
        /// CMOS. Under that key, TTL is never reported, whatever the field holds.
        /// </summary>
        public override Tuple<int, Tuple<OptionItem, BaseRegister>[]>[] GetConfigurationVersionSpecialRegister => new Tuple<int, Tuple<OptionItem, BaseRegister>[]>[]
        {
            Tuple.Create(3, new Tuple<OptionItem, BaseRegister>[]
            {
                Tuple.Create(OptionItem.VoltageInputLowLevel, (BaseRegister)new Register<InputVoltageLevel>(InputVoltageLevel.CMOS_LowLevel, new Dictionary<int, InputVoltageLevel>()
                {
                    { 1, InputVoltageLevel.CMOS_LowLevel},
                    { 0, InputVoltageLevel.CMOS_LowLevel},
                }, 7, 4, 1)),

                Tuple.Create(OptionItem.VoltageInputHighLevel, (BaseRegister)new Register<InputVoltageLevel>(InputVoltageLevel.CMOS_HighLevel, new Dictionary<int, InputVoltageLevel>()
                {
                    { 1, InputVoltageLevel.CMOS_HighLevel},
                    { 0, InputVoltageLevel.CMOS_HighLevel},
                }, 7, 5, 1)),
            })
        };
    }

    /// <summary>
    /// NY8A051C平台
    /// </summary>
    class NY8A051C_BodyConstants : AbstractBodyConstants
    {
        /// <summary>
        /// Matches NY8A051B's list minus NoiseFilter and OscillatorClamper. NY8A051D and the
        /// classes derived from it start from this list.
        /// </summary>
        public override OptionItem[] Options => new OptionItem[]
        {
            OptionItem.Voltage,
            OptionItem.HighOscillatorFrequency,
            OptionItem.LowOscillatorFrequency,
            OptionItem.OscillatorClock,
            OptionItem.InstructionClock,
            OptionItem.WDT,
            OptionItem.WDTEvent,
            OptionItem.Timer0Source,
            OptionItem.WDTTimeBase,
            OptionItem.LvrSetting,
            OptionItem.Configuration_Version,
            OptionItem.External_OscillatorClock,
            OptionItem.StartupClock,
            OptionItem.ExternalClockToInstClock,
            OptionItem.ReadOutputData,
            OptionItem.StartUpTime,
            OptionItem.CheckBit,
        };

        public override OptionItem[] PinOptions => new OptionItem[]
        {
            OptionItem.InstructionClock,
            OptionItem.Reset,
            OptionItem.PWM,
            OptionItem.BUZEN,
        };

        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
        {
            return new Register<VoltageType>(VoltageType.V18, new NY8A051CLvrList().GetLvrVoltageList(ver, osc, instruction), 5, 0, 8);
        }

        /// <summary>
        /// The low-level descriptor here uses middle argument 8, where NY8A051B and NY8A051D use 4
        /// for the same option. The high-level descriptor uses 5 in all three.
        /// </summary>
        public override Tuple<OptionItem, BaseRegister>[] GetSpecialRegister => new Tuple<OptionItem, BaseRegister>[]
        {
            Tuple.Create(OptionItem.VoltageInputLowLevel, (BaseRegister)new Register<InputVoltageLevel>(InputVoltageLevel.CMOS_LowLevel, new Dictionary<int, InputVoltageLevel>()
            {
                { 1, InputVoltageLevel.TTL_LowLevel},
                { 0, InputVoltageLevel.CMOS_LowLevel},
            }, 7, 8, 1)),

            Tuple.Create(OptionItem.VoltageInputHighLevel, (BaseRegister)new Register<InputVoltageLevel>(InputVoltageLevel.CMOS_HighLevel, new Dictionary<int, InputVoltageLevel>()
            {
                { 1, InputVoltageLevel.TTL_HighLevel},
                { 0, InputVoltageLevel.CMOS_HighLevel},
            }, 7, 5, 1)),
        };
    }

    /// <summary>
    /// NY8A051D平台
    /// </summary>
    class NY8A051D_BodyConstants : NY8A051C_BodyConstants
    {
        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
        {
            // Replaces NY8A051C's list with the NY8A056A voltage list; options and pins are
            // inherited unchanged from NY8A051C.
            return new Register<VoltageType>(VoltageType.V18, new NY8A056ALvrList().GetLvrVoltageList(ver, osc, instruction), 5, 0, 8);
        }

        /// <summary>
        /// Built from the protected properties below, so subclasses (NY8A051F, NY8A051H1, NY8A051J)
        /// can list the same two registers and append their own.
        /// </summary>
        public override Tuple<OptionItem, BaseRegister>[] GetSpecialRegister => new Tuple<OptionItem, BaseRegister>[]
        {
            VoltageInputLowLevel,
            VoltageInputHighLevel,
        };

        /// <summary>
        /// Each access returns a new tuple and register, so an array built in one subclass never
        /// shares a descriptor object with another.
        /// </summary>
        protected Tuple<OptionItem, BaseRegister> VoltageInputLowLevel => Tuple.Create(OptionItem.VoltageInputLowLevel, (BaseRegister)new Register<InputVoltageLevel>(InputVoltageLevel.CMOS_LowLevel, new Dictionary<int, InputVoltageLevel>()
        {
            { 1, InputVoltageLevel.TTL_LowLevel},
            { 0, InputVoltageLevel.CMOS_LowLevel},
        }, 7, 4, 1));

        protected Tuple<OptionItem, BaseRegister> VoltageInputHighLevel => Tuple.Create(OptionItem.VoltageInputHighLevel, (BaseRegister)new Register<InputVoltageLevel>(InputVoltageLevel.CMOS_HighLevel, new Dictionary<int, InputVoltageLevel>()
        {
            { 1, InputVoltageLevel.TTL_HighLevel},
            { 0, InputVoltageLevel.CMOS_HighLevel},
        }, 7, 5, 1));

        /// <summary>
        /// Same keyed-3 override as NY8A051B, forcing both level options to CMOS under that key.
        /// NY8A051F replaces it with an empty array.
        /// </summary>
        public override Tuple<int, Tuple<OptionItem, BaseRegister>[]>[] GetConfigurationVersionSpecialRegister => new Tuple<int, Tuple<OptionItem, BaseRegister>[]>[]
        {
            Tuple.Create(3, new Tuple<OptionItem, BaseRegister>[]
            {
                Tuple.Create(OptionItem.VoltageInputLowLevel, (BaseRegister)new Register<InputVoltageLevel>(InputVoltageLevel.CMOS_LowLevel, new Dictionary<int, InputVoltageLevel>()
                {
                    { 1, InputVoltageLevel.CMOS_LowLevel},
                    { 0, InputVoltageLevel.CMOS_LowLevel},
                }, 7, 4, 1)),

                Tuple.Create(OptionItem.VoltageInputHighLevel, (BaseRegister)new Register<InputVoltageLevel>(InputVoltageLevel.CMOS_HighLevel, new Dictionary<int, InputVoltageLevel>()
                {
                    { 1, InputVoltageLevel.CMOS_HighLevel},
                    { 0, InputVoltageLevel.CMOS_HighLevel},
                }, 7, 5, 1)),
            })
        };
    }

    /// <summary>
    /// NY8A051E平台
    /// </summary>
    class NY8A051E_BodyConstants : NY8A051D_BodyConstants
    {
        /// <summary>
        /// Adds ElxtBackupControl and ElxtLoadCapacitance to NY8A051D's options. Special registers
        /// and the keyed-3 override stay as NY8A051D defines them.
        /// </summary>
        public override OptionItem[] Options => OptionsAddSynthesis(base.Options, new OptionItem[]
        {
            OptionItem.ElxtBackupControl,
            OptionItem.ElxtLoadCapacitance,
        });

        public override OptionItem[] PinOptions => OptionsAddSynthesis(base.PinOptions, new OptionItem[]
        {
            OptionItem.LargeDrive,
        });
    }

    /// <summary>
    /// NY8A051F平台
    /// </summary>
    class NY8A051F_BodyConstants : NY8A051D_BodyConstants
    {
        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
        {
            return new Register<VoltageType>(VoltageType.V18, new NY8A051FLvrList().GetLvrVoltageList(ver, osc, instruction), 5, 0, 8);
        }

        /// <summary>
        /// Appends the LVR setting register after the two inherited input-level registers. NY8A051H
        /// inherits this array as is, and NY8A051H1 extends it.
        /// </summary>
        public override Tuple<OptionItem, BaseRegister>[] GetSpecialRegister => new Tuple<OptionItem, BaseRegister>[]
        {
            VoltageInputLowLevel,
            VoltageInputHighLevel,
            LvrSetting,
        };

        /// <summary>
        /// Virtual, so a variant can supply a different LVR setting layout. The two IntRegister
        /// pieces together give a key from 0 to 3 that selects the mode, with RegisterControl as
        /// the default.
        /// </summary>
        protected virtual Tuple<OptionItem, BaseRegister> LvrSetting => Tuple.Create(OptionItem.LvrSetting, (BaseRegister)new MultiRegister<LvrSettingType>(LvrSettingType.RegisterControl, new Dictionary<int, LvrSettingType>()
        {
            { 0, LvrSettingType.OperationModeOnHaltModeOff},
            { 1, LvrSettingType.RegisterControlHaltModeOff},
            { 2, LvrSettingType.AlwaysOn},
            { 3, LvrSettingType.RegisterControl},
        }, new IntRegister(7, 12, 1), new IntRegister(8, 0, 1)));

        public override OptionItem[] Options => OptionsAddSynthesis(base.Options, new OptionItem[]
        {
            OptionItem.InputVoltageSchmittTrigger,
        });

        public override OptionItem[] PinOptions => OptionsAddSynthesis(base.PinOptions, new OptionItem[]
        {
            OptionItem.SmallSink,
            OptionItem.ComparatorInput,
        });

        /// <summary>
        /// The empty array means classes derived from this one get no keyed replacement unless they
        /// override it again. This covers NY8A051G, NY8A051H, NY8A051H1 and the NY8A050 chain,
        /// unlike NY8A051D.
        /// </summary>
        public override Tuple<int, Tuple<OptionItem, BaseRegister>[]>[] GetConfigurationVersionSpecialRegister => new Tuple<int, Tuple<OptionItem, BaseRegister>[]>[] { };
    }

    /// <summary>
    /// NY8A051G平台
    /// </summary>
    class NY8A051G_BodyConstants : NY8A051F_BodyConstants
    {
        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
        {
            // Besides its own voltage list, this variant adds ElxtBackupControl and
            // ElxtLoadCapacitance to the options and DriveCurrent and SinkCurrent to the pins on
            // top of NY8A051F.
            return new Register<VoltageType>(VoltageType.V18, new NY8A051GLvrList().GetLvrVoltageList(ver, osc, instruction), 5, 0, 8);
        }

        public override OptionItem[] Options => OptionsAddSynthesis(base.Options, new OptionItem[]
        {
            OptionItem.ElxtBackupControl,
            OptionItem.ElxtLoadCapacitance,
        });

        public override OptionItem[] PinOptions => OptionsAddSynthesis(base.PinOptions, new OptionItem[]
        {
            OptionItem.DriveCurrent,
            OptionItem.SinkCurrent,
        });
    }

    /// <summary>
    /// NY8A051H平台
    /// </summary>
    class NY8A051H_BodyConstants : NY8A051F_BodyConstants
    {
        /// <summary>
        /// Keeps NY8A051F's option and register lists. It differs in this display flag and in the
        /// LVR register below.
        /// </summary>
        public override bool ChangeInputHighVoltageDisplay => true;

        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
        {
            // The last argument is 7 here, instead of the 8 used by the variants above.
            return new Register<VoltageType>(VoltageType.V18, new NY8A051HLvrList().GetLvrVoltageList(ver, osc, instruction), 5, 0, 7);
        }
    }

    /// <summary>
    /// NY8A051H1平台
    /// </summary>
    class NY8A051H1_BodyConstants : NY8A051H_BodyConstants
    {
        /// <summary>
        /// Keeps NY8A051H's settings and appends the power-saving register as a fourth special
        /// register.
        /// </summary>
        public override Tuple<OptionItem, BaseRegister>[] GetSpecialRegister => new Tuple<OptionItem, BaseRegister>[]
        {
            VoltageInputLowLevel,
            VoltageInputHighLevel,
            LvrSetting,
            PowerSavingMode,
        };

        /// <summary>
        /// 取得HALT省電模式暫存器
        /// </summary>
        protected Tuple<OptionItem, BaseRegister> PowerSavingMode => Tuple.Create(OptionItem.PowerSavingMode, (BaseRegister)new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
        {
            { 0, SwitchType.Disabled},
            { 1, SwitchType.Enabled},
        }, 8, 12, 1));
    }

    /// <summary>
    /// NY8A051J平台
    /// </summary>
    class NY8A051J_BodyConstants : NY8A051K_BodyConstants
    {
        /// <summary>
        /// Removes ElxtLoadCapacitance and ElxtBackupControl from the options inherited from
        /// NY8A051K.
        /// </summary>
        public override OptionItem[] Options => OptionsRemoveSynthesis(base.Options, new OptionItem[]
        {
            OptionItem.ElxtLoadCapacitance,
            OptionItem.ElxtBackupControl,
        });

        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
        {
            // Uses the NY8A051K voltage list with last argument 7, like NY8A051H.
            return new Register<VoltageType>(VoltageType.V18, new NY8A051KLvrList().GetLvrVoltageList(ver, osc, instruction), 5, 0, 7);
        }

        /// <summary>
        /// Lists the shared input-level and LVR setting registers first, then IROutputPin,
        /// PWM2OutputPin and PWM3OutputPin, all taken from inherited members.
        /// </summary>
        public override Tuple<OptionItem, BaseRegister>[] GetSpecialRegister => new Tuple<OptionItem, BaseRegister>[]
        {
            VoltageInputLowLevel,
            VoltageInputHighLevel,
            LvrSetting,
            IROutputPin,
            PWM2OutputPin,
            PWM3OutputPin,
        };
    }
}
