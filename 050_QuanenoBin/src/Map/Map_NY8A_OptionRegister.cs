/*
 * Sets up one option table by filling the inherited OptionItem indexer from the constructor. Each
 * entry has a default value, a table that turns raw integer codes into typed settings, and integer
 * arguments passed on unchanged. Most entries use Register<T> with three trailing integers.
 * MultiRegister<T> takes several IntRegister parts in place of that triple, and a bare IntRegister
 * holds a plain number with no table. The class has no other members, so everything is fixed once
 * construction finishes; only the base class and code using it can read the entries.
 */
using System.Collections.Generic;

using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// The constructor is the only member, and every entry goes in through the base-class indexer
    /// keyed by OptionItem. A new option needs one more assignment with a table key for each raw
    /// code it may take; a code with no key has no typed meaning in that table.
    /// </summary>
    internal class Map_NY8A_OptionRegister : BaseOptionRegister
    {
        #region método

        /// <summary>
        /// Registro de opciones
        /// </summary>
        internal Map_NY8A_OptionRegister()
            : base()
        {
            // Default V50 is the value under code 3. Only codes 0, 1 and 3 are listed, so 2 has no
            // entry. In every Register triple in this constructor, the last number follows the key
            // range: 1 where keys stop at 1, 2 where they reach 3, and 3 where they reach 7.
            this[OptionItem.Voltage] = new Register<VoltageType>(VoltageType.V50,
                                                                 new Dictionary<int, VoltageType>()
                                                                 {
                                                                     { 0, VoltageType.V30},
                                                                     { 1, VoltageType.V45},
                                                                     { 3, VoltageType.V50}
                                                                 },
                                                                 9, 0, 2);
            // Codes 0 and 3 both give I_HRC, so four codes map onto three settings. The default
            // appears under two keys, and this table alone cannot say which of those two codes a
            // setting of I_HRC comes from.
            this[OptionItem.HighOscillatorFrequency] = new Register<OscillatorType>(OscillatorType.I_HRC,
                                                                                    new Dictionary<int, OscillatorType>()
                                                                                    {
                                                                                        { 0, OscillatorType.I_HRC},
                                                                                        { 1, OscillatorType.E_HXT},
                                                                                        { 2, OscillatorType.E_XT},
                                                                                        { 3, OscillatorType.I_HRC}
                                                                                    },
                                                                                    0, 0, 2);
            // Under first argument 0 the second arguments are 0, 2, 3, 7, 8, 9, 10, 12, 13 and 14,
            // all different. Adding each entry's last argument to its second never passes the next
            // one in that list: 0+2=2, 2+1=3, 3+3=6 before 7, and so on up to 14+2. New entries
            // under 0 should keep that spacing.
            this[OptionItem.LowOscillatorFrequency] = new Register<OscillatorType>(OscillatorType.I_LRC,
                                                                                   new Dictionary<int, OscillatorType>()
                                                                                   {
                                                                                       { 0, OscillatorType.I_LRC},
                                                                                       { 1, OscillatorType.E_LXT}
                                                                                   },
                                                                                   0, 2, 1);
            // There are eight possible keys for a last argument of 3, but only 0 to 5 and 7 are
            // listed, so 6 has no entry. Default M2 sits under both 4 and 7.
            this[OptionItem.OscillatorClock] = new Register<OscillatorClockType>(OscillatorClockType.M2,
                                                                                 new Dictionary<int, OscillatorClockType>()
                                                                                 {
                                                                                     { 0, OscillatorClockType.M20},
                                                                                     { 1, OscillatorClockType.M16},
                                                                                     { 2, OscillatorClockType.M8},
                                                                                     { 3, OscillatorClockType.M4},
                                                                                     { 4, OscillatorClockType.M2},
                                                                                     { 5, OscillatorClockType.M1},
                                                                                     { 7, OscillatorClockType.M2}
                                                                                 },
                                                                                 0, 3, 3);
            // Default T4 is the value for code 0, and 1 selects T2.
            this[OptionItem.InstructionClock] = new Register<InstructionClockType>(InstructionClockType.T4,
                                                                                   new Dictionary<int, InstructionClockType>()
                                                                                   {
                                                                                       { 0, InstructionClockType.T4},
                                                                                       { 1, InstructionClockType.T2}
                                                                                   },
                                                                                   0, 7, 1);
            // Here 1 means Enabled. NoiseFilter, Timer16bitMode, OscillatorClamper and
            // EEPROMWriteTimeout map 0 to Enabled instead, so read the table of each SwitchType
            // entry rather than assuming a polarity from the raw code.
            this[OptionItem.WDT] = new Register<SwitchType>(SwitchType.Enabled,
                                                            new Dictionary<int, SwitchType>()
                                                            {
                                                                { 0, SwitchType.Disabled},
                                                                { 1, SwitchType.Enabled}
                                                            },
                                                            0, 8, 1);
            // Two IntRegister parts replace the single triple. Keys 0 to 3 are listed: codes 0, 1
            // and 3 name PB6 and only code 2 names PB2. The second part's (0, 13, 1) falls in the
            // first-argument-0 sequence right after IrTxCurrent at 12.
            this[OptionItem.PwmOutputPin] = new MultiRegister<PinType>(PinType.PB6,
                                                                       new Dictionary<int, PinType>()
                                                                       {
                                                                           { 0, PinType.PB6},
                                                                           { 1, PinType.PB6},
                                                                           { 2, PinType.PB2},
                                                                           { 3, PinType.PB6}
                                                                       },
                                                                       new IntRegister(1, 1, 1),
                                                                       new IntRegister(0, 13, 1));
            // Default PB1 is code 1, so the zero code selects PA2.
            this[OptionItem.Int1InputPin] = new Register<PinType>(PinType.PB1,
                                                                  new Dictionary<int, PinType>()
                                                                  {
                                                                      { 0, PinType.PA2},
                                                                      { 1, PinType.PB1}
                                                                  },
                                                                  12, 11, 1);
            // Same shape as PwmOutputPin with PB7 in place of PB6. Its first part is built with
            // the same (1, 1, 1) arguments as PwmOutputPin's first part, while the second parts
            // differ: (1, 0, 1) here against (0, 13, 1) there.
            this[OptionItem.BuzzerOutputPin] = new MultiRegister<PinType>(PinType.PB7,
                                                                          new Dictionary<int, PinType>()
                                                                          {
                                                                              { 0, PinType.PB7},
                                                                              { 1, PinType.PB7},
                                                                              { 2, PinType.PB2},
                                                                              { 3, PinType.PB7}
                                                                          },
                                                                          new IntRegister(1, 1, 1),
                                                                          new IntRegister(1, 0, 1));
            // The low and high thresholds are separate single entries at 0 and 1 under first
            // argument 12. In both, code 0 selects TTL and 1 selects CMOS, and CMOS is the
            // default.
            this[OptionItem.VoltageInputLowLevel] = new Register<InputVoltageLevel>(InputVoltageLevel.CMOS_LowLevel,
                                                                                    new Dictionary<int, InputVoltageLevel>()
                                                                                    {
                                                                                        { 0, InputVoltageLevel.TTL_LowLevel},
                                                                                        { 1, InputVoltageLevel.CMOS_LowLevel}
                                                                                    },
                                                                                    12, 0, 1);
            // Mirrors the low-level entry one position up, using the HighLevel enum members. The
            // PB pair further down repeats this layout at 9 and 10.
            this[OptionItem.VoltageInputHighLevel] = new Register<InputVoltageLevel>(InputVoltageLevel.CMOS_HighLevel,
                                                                                     new Dictionary<int, InputVoltageLevel>()
                                                                                     {
                                                                                         { 0, InputVoltageLevel.TTL_HighLevel},
                                                                                         { 1, InputVoltageLevel.CMOS_HighLevel}
                                                                                     },
                                                                                     12, 1, 1);
            // Default Interrupt is code 0 and 1 selects Reset. Under first argument 0 it sits at
            // 9, between WDT at 8 and Timer0Source at 10.
            this[OptionItem.WDTEvent] = new Register<WDTEventType>(WDTEventType.Interrupt,
                                                                   new Dictionary<int, WDTEventType>()
                                                                   {
                                                                       { 0, WDTEventType.Interrupt},
                                                                       { 1, WDTEventType.Reset}
                                                                   },
                                                                   0, 9, 1);
            // The zero code and the default are both External, so a raw 0 here does not mean
            // Internal.
            this[OptionItem.Timer0Source] = new Register<Timer0SourceType>(Timer0SourceType.External,
                                                                           new Dictionary<int, Timer0SourceType>()
                                                                           {
                                                                               { 0, Timer0SourceType.External},
                                                                               { 1, Timer0SourceType.Internal}
                                                                           },
                                                                           0, 10, 1);
            // Normal is both code 0 and the default. Its second argument 12 leaves 11 unused under
            // first argument 0, since Timer0Source at 10 has a last argument of 1.
            this[OptionItem.IrTxCurrent] = new Register<IrCurrentType>(IrCurrentType.Normal,
                                                                       new Dictionary<int, IrCurrentType>()
                                                                       {
                                                                           { 0, IrCurrentType.Normal},
                                                                           { 1, IrCurrentType.Large}
                                                                       },
                                                                       0, 12, 1);
            // The four codes fill a last argument of 2 and each maps to a different TimeType. This
            // differs from StartUpTime, where codes 0 to 3 collapse onto one value.
            this[OptionItem.WDTTimeBase] = new Register<TimeType>(TimeType.SM18,
                                                                  new Dictionary<int, TimeType>()
                                                                  {
                                                                      { 0, TimeType.SM250},
                                                                      { 1, TimeType.SM60},
                                                                      { 2, TimeType.SM3_5},
                                                                      { 3, TimeType.SM15}
                                                                  },
                                                                  6, 4, 2);
            // The polarity is inverted: code 0 is Enabled and 1 is Disabled, so the default
            // Enabled corresponds to 0.
            this[OptionItem.NoiseFilter] = new Register<SwitchType>(SwitchType.Enabled,
                                                                    new Dictionary<int, SwitchType>()
                                                                    {
                                                                        { 0, SwitchType.Enabled},
                                                                        { 1, SwitchType.Disabled}
                                                                    },
                                                                    7, 9, 1);
            // Code 0 gives AlwaysOn and 1 gives RegisterControl, which is also the default.
            this[OptionItem.LvrSetting] = new Register<LvrSettingType>(LvrSettingType.RegisterControl,
                                                                       new Dictionary<int, LvrSettingType>()
                                                                       {
                                                                           { 0, LvrSettingType.AlwaysOn},
                                                                           { 1, LvrSettingType.RegisterControl}
                                                                       },
                                                                       7, 12, 1);
            // A bare IntRegister has no lookup table or default argument, so the number is used as
            // it stands. (0, 14, 2) ends the first-argument-0 sequence after the PwmOutputPin part
            // at 13.
            this[OptionItem.Configuration_Version] = new IntRegister(0, 14, 2);
            // Split over IntRegister(1, 14, 2) and IntRegister(2, 14, 2), which share their second
            // and third arguments under different first arguments. Six codes, 0 to 5, are listed
            // from M6 to M20, and the default M8 is code 1.
            this[OptionItem.External_OscillatorClock] = new MultiRegister<OscillatorClockType>(OscillatorClockType.M8,
                                                                                               new Dictionary<int, OscillatorClockType>()
                                                                                               {
                                                                                                   { 0, OscillatorClockType.M6},
                                                                                                   { 1, OscillatorClockType.M8},
                                                                                                   { 2, OscillatorClockType.M10},
                                                                                                   { 3, OscillatorClockType.M12},
                                                                                                   { 4, OscillatorClockType.M16},
                                                                                                   { 5, OscillatorClockType.M20}
                                                                                               },
                                                                                               new IntRegister(1, 14, 2),
                                                                                               new IntRegister(2, 14, 2));
            // Code 0 picks LowOscillatorFrequency and 1 picks HighOscillatorFrequency, naming the
            // two oscillator options set above. The default starts from the high one.
            this[OptionItem.StartupClock] = new Register<StartupClockType>(StartupClockType.HighOscillatorFrequency,
                                                                           new Dictionary<int, StartupClockType>()
                                                                           {
                                                                               { 0, StartupClockType.LowOscillatorFrequency},
                                                                               { 1, StartupClockType.HighOscillatorFrequency}
                                                                           },
                                                                           8, 6, 1);
            // Async is code 0 and Sync, the default, is code 1.
            this[OptionItem.ExternalClockToInstClock] = new Register<ExternalClockToInstClockType>(ExternalClockToInstClockType.Sync,
                                                                                                    new Dictionary<int, ExternalClockToInstClockType>()
                                                                                                    {
                                                                                                        { 0, ExternalClockToInstClockType.Async},
                                                                                                        { 1, ExternalClockToInstClockType.Sync}
                                                                                                    },
                                                                                                    8, 9, 1);
            // Register is code 0 and IoPort, the default, is code 1.
            this[OptionItem.ReadOutputData] = new Register<ReadOutputDataType>(ReadOutputDataType.IoPort,
                                                                               new Dictionary<int, ReadOutputDataType>()
                                                                               {
                                                                                   { 0, ReadOutputDataType.Register},
                                                                                   { 1, ReadOutputDataType.IoPort}
                                                                               },
                                                                               8, 10, 1);
            // The polarity is inverted: 0 is Enabled and 1 is Disabled. The default Disabled is
            // code 1, so a zero code turns the mode on.
            this[OptionItem.Timer16bitMode] = new Register<SwitchType>(SwitchType.Disabled,
                                                                       new Dictionary<int, SwitchType>()
                                                                       {
                                                                           { 0, SwitchType.Enabled },
                                                                           { 1, SwitchType.Disabled }
                                                                       },
                                                                       8, 5, 1);
            // Code 0 gives Register and 1 gives Auto, the default. The enum is named as a disable
            // type, but the entries are used as listed.
            this[OptionItem.ElxtBackupControl] = new Register<ExternalCrystalOscillatorBackupDisableType>(ExternalCrystalOscillatorBackupDisableType.Auto,
                                                                                                          new Dictionary<int, ExternalCrystalOscillatorBackupDisableType>()
                                                                                                          {
                                                                                                              { 0, ExternalCrystalOscillatorBackupDisableType.Register},
                                                                                                              { 1, ExternalCrystalOscillatorBackupDisableType.Auto}
                                                                                                          },
                                                                                                          8, 12, 1);
            // Codes 0 to 3 all give SU140, so only codes 4 to 7 tell settings apart, and default
            // SM18 is code 7. The parts sit under different first arguments: (6, 2, 2) next to
            // OscillatorClamper and WDTTimeBase under 6, and (7, 6, 1) next to the other 7
            // entries.
            this[OptionItem.StartUpTime] = new MultiRegister<TimeType>(TimeType.SM18,
                                                                       new Dictionary<int, TimeType>()
                                                                       {
                                                                           { 0, TimeType.SU140},
                                                                           { 1, TimeType.SU140},
                                                                           { 2, TimeType.SU140},
                                                                           { 3, TimeType.SU140},
                                                                           { 4, TimeType.SM288},
                                                                           { 5, TimeType.SM72},
                                                                           { 6, TimeType.SM4_5},
                                                                           { 7, TimeType.SM18}
                                                                       },
                                                                       new IntRegister(6, 2, 2),
                                                                       new IntRegister(7, 6, 1));
            // Keys are written 1 first, but insertion order does not affect dictionary lookups.
            // The mapping is inverted: 0 is Enabled and 1 is Disabled, the default. It uses (6, 0,
            // 1) alongside WDTTimeBase at (6, 4, 2) and StartUpTime's part at (6, 2, 2).
            this[OptionItem.OscillatorClamper] = new Register<SwitchType>(SwitchType.Disabled,
                                                                          new Dictionary<int, SwitchType>()
                                                                          {
                                                                              { 1, SwitchType.Disabled},
                                                                              { 0, SwitchType.Enabled},
                                                                          },
                                                                          6, 0, 1);

            // Identity table for CheckBit: each integer from 0 to 255 maps to the byte of the same
            // value, so the typed value always equals its code.
            Dictionary<int, byte> checkBitItems = new Dictionary<int, byte>();
            // The counter is ushort rather than byte because a byte wraps from 255 to 0, so the
            // loop would never end. With ushort, i reaches 256 and the loop stops after exactly
            // 256 additions.
            for (ushort i = 0; i < 256; ++i)
            {
                // The cast cannot lose data because i is at most 255. Add throws on a repeated
                // key, which cannot happen here since every i is new.
                checkBitItems.Add(i, (byte)i);
            }
            // Default 0 with five parts: (7, 3, 1), (8, 11, 1), (8, 13, 1), (14, 12, 2) and (15,
            // 12, 2). The last two share their second and third arguments under first arguments 14
            // and 15, the same pattern as External_OscillatorClock's (1, 14, 2) and (2, 14, 2).
            this[OptionItem.CheckBit] = new MultiRegister<byte>(0,
                                                                checkBitItems,
                                                                new IntRegister(7, 3, 1),
                                                                new IntRegister(8, 11, 1),
                                                                new IntRegister(8, 13, 1),
                                                                new IntRegister(14, 12, 2),
                                                                new IntRegister(15, 12, 2));
            // Same layout as VoltageInputLowLevel but at 9 under 12. Code 0 is TTL and 1 is CMOS,
            // the default.
            this[OptionItem.PBVoltageInputLowLevel] = new Register<InputVoltageLevel>(InputVoltageLevel.CMOS_LowLevel,
                                                                                      new Dictionary<int, InputVoltageLevel>()
                                                                                      {
                                                                                          { 0, InputVoltageLevel.TTL_LowLevel},
                                                                                          { 1, InputVoltageLevel.CMOS_LowLevel}
                                                                                      },
                                                                                      12, 9, 1);
            // The high-level partner of the entry above at 10. Code 1 gives CMOS_HighLevel, the
            // default.
            this[OptionItem.PBVoltageInputHighLevel] = new Register<InputVoltageLevel>(InputVoltageLevel.CMOS_HighLevel,
                                                                                       new Dictionary<int, InputVoltageLevel>()
                                                                                       {
                                                                                           { 0, InputVoltageLevel.TTL_HighLevel},
                                                                                           { 1, InputVoltageLevel.CMOS_HighLevel}
                                                                                       },
                                                                                       12, 10, 1);
            // Pwm2 to Pwm5 sit at consecutive second arguments 5, 6, 7 and 8 under 12, one each.
            // Code 1 is always the default. Here code 0 names PB2 and code 1 names PA0, the
            // reverse of the later three, where code 0 is a PA pin and code 1 a PB pin.
            this[OptionItem.Pwm2OutputPin] = new Register<PinType>(PinType.PA0,
                                                                   new Dictionary<int, PinType>()
                                                                   {
                                                                       { 0, PinType.PB2},
                                                                       { 1, PinType.PA0}
                                                                   },
                                                                   12, 5, 1);
            // Code 0 gives PA3 and code 1 gives the default PB4.
            this[OptionItem.Pwm3OutputPin] = new Register<PinType>(PinType.PB4,
                                                                   new Dictionary<int, PinType>()
                                                                   {
                                                                       { 0, PinType.PA3},
                                                                       { 1, PinType.PB4}
                                                                   },
                                                                   12, 6, 1);
            // Code 0 gives PA2 and code 1 gives the default PB5.
            this[OptionItem.Pwm4OutputPin] = new Register<PinType>(PinType.PB5,
                                                                   new Dictionary<int, PinType>()
                                                                   {
                                                                       { 0, PinType.PA2},
                                                                       { 1, PinType.PB5}
                                                                   },
                                                                   12, 7, 1);
            // Code 0 gives PA1 and code 1 gives the default PB0.
            this[OptionItem.Pwm5OutputPin] = new Register<PinType>(PinType.PB0,
                                                                   new Dictionary<int, PinType>()
                                                                   {
                                                                       { 0, PinType.PA1},
                                                                       { 1, PinType.PB0}
                                                                   },
                                                                   12, 8, 1);
            // All eight keys for a last argument of 3 are listed. Code 0 is Disabled and codes 1
            // to 7 run PF60 through PF125 in the listed order, with the default PF125 at 7, the
            // largest key.
            this[OptionItem.ElxtLoadCapacitance] = new Register<Capacitance>(Capacitance.PF125,
                                                                             new Dictionary<int, Capacitance>()
                                                                             {
                                                                                 { 0, Capacitance.Disabled},
                                                                                 { 1, Capacitance.PF60},
                                                                                 { 2, Capacitance.PF70},
                                                                                 { 3, Capacitance.PF80},
                                                                                 { 4, Capacitance.PF90},
                                                                                 { 5, Capacitance.PF100},
                                                                                 { 6, Capacitance.PF110},
                                                                                 { 7, Capacitance.PF125}
                                                                             },
                                                                             12, 4, 3);
            // Code 0 is Disabled and 1 is Enabled, the default. It is at 13 under first argument
            // 7, next to NoiseFilter at 9 and LvrSetting at 12.
            this[OptionItem.InputVoltageSchmittTrigger] = new Register<SwitchType>(SwitchType.Enabled,
                                                                                   new Dictionary<int, SwitchType>()
                                                                                   {
                                                                                       { 0, SwitchType.Disabled},
                                                                                       { 1, SwitchType.Enabled}
                                                                                   },
                                                                                   7, 13, 1);
            // The only entry with first argument 10. Code 0 gives ContinuousWrite and 1 gives
            // OneByte, the default.
            this[OptionItem.EEPROMWriteMode] = new Register<EEPROMWriteMode>(EEPROMWriteMode.OneByte,
                                                                             new Dictionary<int, EEPROMWriteMode>()
                                                                             {
                                                                                 { 0, EEPROMWriteMode.ContinuousWrite},
                                                                                 { 1, EEPROMWriteMode.OneByte}
                                                                             },
                                                                             10, 6, 1);
            // Keys are written 1 first, but the lookup is by key: 0 gives BIT10, the default, and
            // 1 gives BIT8. First argument 1 is also used by the pin parts (1, 1, 1) and
            // External_OscillatorClock's (1, 14, 2).
            this[OptionItem.PWMResolution] = new Register<BitType>(BitType.BIT10,
                                                                   new Dictionary<int, BitType>()
                                                                   {
                                                                       { 1, BitType.BIT8},
                                                                       { 0, BitType.BIT10}
                                                                   },
                                                                   1, 4, 1);
            // The polarity is inverted: 0 is Enabled and 1 is Disabled, the default. It uses (12,
            // 11, 1).
            this[OptionItem.EEPROMWriteTimeout] = new Register<SwitchType>(SwitchType.Disabled,
                                                                           new Dictionary<int, SwitchType>()
                                                                           {
                                                                               { 1, SwitchType.Disabled},
                                                                               { 0, SwitchType.Enabled},
                                                                           },
                                                                           12, 11, 1);
            // Keyed by an OptionItem cast from an integer rather than a named member, and it
            // stores int arrays as its values. The default and the array under key 0 have equal
            // contents but are separate instances, so a reference comparison between them gives
            // false.
            this[(OptionItem)0xd0] = new Register<int[]>(new int[] { 4, 8, 16, 32 },
                                                         new Dictionary<int, int[]>()
                                                         {
                                                             { 1, new int[] { 1, 2, 4, 8}},
                                                             { 0, new int[] { 4, 8, 16, 32}},
                                                         },
                                                         12, 10, 1);
        }

        #endregion
    }
}
