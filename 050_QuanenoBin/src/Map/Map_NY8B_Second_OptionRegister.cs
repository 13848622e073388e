/*
 * Builds a table of option settings by filling the base class indexer, in the constructor, with
 * one entry per OptionItem key. Each Register pairs a default setting (its first argument) with a
 * dictionary that turns a raw bit code into an enum value, followed by three numbers; the last of
 * these matches how many bits the dictionary keys span, such as 2 for keys 0b00 to 0b11 and 3 for
 * 0b000 to 0b111. MultiRegister entries take several IntRegister parts in the same three-number
 * form instead of one set of numbers. Some items share a register object, and some tables map
 * several codes to one value.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal class Map_NY8B_Second_OptionRegister : BaseOptionRegister
    {
        internal Map_NY8B_Second_OptionRegister() : base()
        {

            // Codes 0b00 and 0b11 both give I_HRC, so reading either value yields the same
            // setting.
            this[OptionItem.HighOscillatorFrequency] = new Register<OscillatorType>(OscillatorType.I_HRC, new Dictionary<int, OscillatorType>() {
                { 0b00,OscillatorType.I_HRC },
                { 0b01,OscillatorType.E_HXT },
                { 0b10,OscillatorType.E_XT },
                { 0b11,OscillatorType.I_HRC },
            }, 0, 0, 2);

            this[OptionItem.LowOscillatorFrequency] = new Register<OscillatorType>(OscillatorType.I_LRC, new Dictionary<int, OscillatorType>() {
                { 0b0,OscillatorType.I_LRC },
                { 0b1,OscillatorType.E_LXT },
            }, 0, 2, 1);

            // Two codes map to M16 (0b001 and 0b111), and the table does not follow a strict
            // order: 0b110 gives M20 between M1 and M16. Its three-bit width fits all eight keys,
            // 0b000 to 0b111.
            this[OptionItem.OscillatorClock] = new Register<OscillatorClockType>(OscillatorClockType.M2, new Dictionary<int, OscillatorClockType>() {
                { 0b000,OscillatorClockType.M24 },
                { 0b001,OscillatorClockType.M16 },
                { 0b010,OscillatorClockType.M8 },
                { 0b011,OscillatorClockType.M4 },
                { 0b100,OscillatorClockType.M2 },
                { 0b101,OscillatorClockType.M1 },
                { 0b110,OscillatorClockType.M20 },
                { 0b111,OscillatorClockType.M16 },
            }, 0, 3, 3);

            this[OptionItem.InstructionClock] = new Register<InstructionClockType>(InstructionClockType.T4, new Dictionary<int, InstructionClockType>() {
                { 0b0,InstructionClockType.T4 },
                { 0b1,InstructionClockType.T2 }
            }, 0, 7, 1);

            this[OptionItem.WDT] = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>() {
                { 0b0,SwitchType.Disabled },
                { 0b1,SwitchType.Enabled },
            }, 0, 8, 1);

            this[OptionItem.WDTEvent] = new Register<WDTEventType>(WDTEventType.Interrupt, new Dictionary<int, WDTEventType>() {
                { 0b0,WDTEventType.Interrupt },
                { 0b1,WDTEventType.Reset },
            }, 0, 9, 1);

            this[OptionItem.Timer0Source] = new Register<Timer0SourceType>(Timer0SourceType.External, new Dictionary<int, Timer0SourceType>() {
                { 0b0,Timer0SourceType.External },
                { 0b1,Timer0SourceType.Internal },
            }, 0, 10, 1);

            // The clock type M20_8 is reused here from the oscillator clock enum, with the default
            // matching code 0b10.
            this[OptionItem.VHRCFrequency] = new Register<OscillatorClockType>(OscillatorClockType.M20_8, new Dictionary<int, OscillatorClockType>() {
                { 0b00,OscillatorClockType.M13_6 },
                { 0b01,OscillatorClockType.M16 },
                { 0b10,OscillatorClockType.M20_8 },
                { 0b11,OscillatorClockType.M32 },
            }, 0, 12, 2);

            // Codes 0b000 through 0b011 all give SU600, so only the top bit being 1 selects among
            // the other four times. For example, 0b110 gives SM4_5.
            this[OptionItem.StartUpTime] = new Register<TimeType>(TimeType.SM18, new Dictionary<int, TimeType>() {
                { 0b000,TimeType.SU600 },
                { 0b001,TimeType.SU600 },
                { 0b010,TimeType.SU600 },
                { 0b011,TimeType.SU600 },
                { 0b100,TimeType.SM288 },
                { 0b101,TimeType.SM72 },
                { 0b110,TimeType.SM4_5 },
                { 0b111,TimeType.SM18 }
            }, 6, 1, 3);

            this[OptionItem.WDTTimeBase] = new Register<TimeType>(TimeType.SM18, new Dictionary<int, TimeType>() {
                { 0b00,TimeType.SM250 },
                { 0b01,TimeType.SM60 },
                { 0b10,TimeType.SM3_5 },
                { 0b11,TimeType.SM15 }
            }, 6, 4, 2);

            // The zero code means Disabled rather than a capacitance value, so the four codes
            // cover off plus three load values.
            this[OptionItem.ElxtLoadCapacitance] = new Register<Capacitance>(Capacitance.PF125, new Dictionary<int, Capacitance>() {
                { 0b00,Capacitance.Disabled },
                { 0b01,Capacitance.PF70 },
                { 0b10,Capacitance.PF90 },
                { 0b11, Capacitance.PF125},
            }, 6, 13, 2);

            // ExtLoadCapacitance gets the very entry assigned to ElxtLoadCapacitance. Both keys
            // therefore read the same bits through the same table, and changing one of those
            // entries changes both.
            this[OptionItem.ExtLoadCapacitance] = this[OptionItem.ElxtLoadCapacitance];

            // Polarity is inverted relative to WDT and the Schmitt trigger option: a 0 bit means
            // Enabled here.
            this[OptionItem.NoiseFilter] = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>() {
                { 0b0,SwitchType.Enabled },
                { 0b1,SwitchType.Disabled },
            }, 7, 9, 1);

            // The table uses two-bit codes, while each of the IntRegister parts below is given a
            // width of 1. The code is therefore built from two separate one-bit pieces rather than
            // one contiguous field.
            this[OptionItem.LvrSetting] = new MultiRegister<LvrSettingType>(LvrSettingType.RegisterControl, new Dictionary<int, LvrSettingType>() {
                {0b00,LvrSettingType.OperationModeOnHaltModeOff },
                {0b01,LvrSettingType.RegisterControlHaltModeOff },
                {0b10,LvrSettingType.AlwaysOn },
                {0b11,LvrSettingType.RegisterControl },
            },
            new IntRegister(7, 12, 1),
            new IntRegister(12, 13, 1)
            );

            this[OptionItem.StartupClock] = new Register<StartupClockType>(StartupClockType.HighOscillatorFrequency, new Dictionary<int, StartupClockType>() {
                { 0b0,StartupClockType.LowOscillatorFrequency },
                { 0b1,StartupClockType.HighOscillatorFrequency },
            }, 8, 6, 1);

            this[OptionItem.ExternalClockToInstClock] = new Register<ExternalClockToInstClockType>(ExternalClockToInstClockType.Sync, new Dictionary<int, ExternalClockToInstClockType>() {
                { 0b0,ExternalClockToInstClockType.Async },
                { 0b1,ExternalClockToInstClockType.Sync },
            }, 8, 9, 1);

            this[OptionItem.ReadOutputData] = new Register<ReadOutputDataType>(ReadOutputDataType.IoPort, new Dictionary<int, ReadOutputDataType>() {
                { 0b0,ReadOutputDataType.Register },
                { 0b1,ReadOutputDataType.IoPort },
            }, 8, 10, 1);

            this[OptionItem.ElxtBackupControl] = new Register<ExternalCrystalOscillatorBackupDisableType>(ExternalCrystalOscillatorBackupDisableType.Auto, new Dictionary<int, ExternalCrystalOscillatorBackupDisableType>() {
                { 0b0,ExternalCrystalOscillatorBackupDisableType.Register },
                { 0b1,ExternalCrystalOscillatorBackupDisableType.Auto },
            }, 8, 12, 1);

            // Only three of the four two-bit codes are listed; 0b10 has no entry in this table.
            this[OptionItem.Voltage] = new Register<VoltageType>(VoltageType.V50, new Dictionary<int, VoltageType>() {
                { 0b00, VoltageType.V30 },
                { 0b01, VoltageType.V45 },
                { 0b11, VoltageType.V50 },
            }, 9, 0, 2);

            this[OptionItem.InputVoltageSchmittTrigger] = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>() {
                { 0b0,SwitchType.Disabled },
                { 0b1,SwitchType.Enabled },
            }, 12, 2, 1);

            this[OptionItem.VoltageInputLowLevel] = new Register<InputVoltageLevel>(InputVoltageLevel.CMOS_LowLevel, new Dictionary<int, InputVoltageLevel>() {
                { 0b0,InputVoltageLevel.TTL_LowLevel },
                { 0b1,InputVoltageLevel.CMOS_LowLevel },
            }, 12, 0, 1);

            this[OptionItem.VoltageInputHighLevel] = new Register<InputVoltageLevel>(InputVoltageLevel.CMOS_HighLevel, new Dictionary<int, InputVoltageLevel>() {
                { 0b0,InputVoltageLevel.TTL_HighLevel },
                { 0b1,InputVoltageLevel.CMOS_HighLevel },
            }, 12, 1, 1);

            // Only code 0b11, with both bits set, gives Enabled. Any other combination reads as
            // Disabled.
            this[OptionItem.InSystemPrograming] = new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>() {
                { 0b00,SwitchType.Disabled },
                { 0b01,SwitchType.Disabled },
                { 0b10,SwitchType.Disabled },
                { 0b11,SwitchType.Enabled }
            }, 15, 14, 2);

            // Identity table from every byte value to itself, so the check value is read as a
            // plain number instead of an enum.
            var checkCodes = new Dictionary<int, byte>();
            // The loop counter is a ushort so that code <= 0xff can become false at 256. A byte
            // counter would wrap from 255 back to 0 and never end the loop.
            for (ushort code = 0x00; code <= 0xff; code++)
            {
                checkCodes.Add(code, (byte)code);
            }

            // The check value is collected from five IntRegister parts. The last two share their
            // middle and last numbers (12 and 2) and differ only in the first number, 14 versus
            // 15.
            this[OptionItem.CheckBit] = new MultiRegister<byte>(0x00, checkCodes,
                new IntRegister(7, 3, 1),
                new IntRegister(8, 11, 1),
                new IntRegister(8, 13, 1),
                new IntRegister(14, 12, 2),
                new IntRegister(15, 12, 2)
                );
        }
    }
}
