/*
 * Copies the NY8A053B option set from the source mask ROM to the target. It covers the
 * oscillators, high crystal frequency, watchdog, noise filter, IR current, the IO and input-level
 * fields, and the PwmAtPb2 and BuzzerAtPb2 options. The history list is rebuilt, and the LVR
 * voltage is converted for the target's Id. Every other listed field is copied directly, and
 * unlisted target fields are left unchanged.
 */
namespace Quaneno.BelnoRen.Core {
    using Quaneno.Core;
    using System;
    using System.Linq;

    internal class NY8A053B_Definition : Abstract_Quaneno_Body_Definition {
        
        public override void OptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom) {
            
            // A new list of new tuples is created, so the source and target histories are separate
            // lists.
            targetMaskRom.CompatibleBodyHistory = sourceMaskRom.CompatibleBodyHistory.Select(item => Tuple.Create(item.Item1, item.Item2)).ToList();
            targetMaskRom.HighOsc = sourceMaskRom.HighOsc;
            targetMaskRom.LowOsc = sourceMaskRom.LowOsc;
            targetMaskRom.HighXTFreq = sourceMaskRom.HighXTFreq;
            targetMaskRom.IrcFreq = sourceMaskRom.IrcFreq;
            targetMaskRom.InstructionClock = sourceMaskRom.InstructionClock;
            targetMaskRom.LvrSetting = sourceMaskRom.LvrSetting;
            // The conversion depends on the target's Id, so the target must be given its Id before
            // this method runs.
            targetMaskRom.LvrVoltage = LvrVoltageConvert(targetMaskRom.Id, sourceMaskRom.LvrVoltage);
            targetMaskRom.VddVoltage = sourceMaskRom.VddVoltage;
            targetMaskRom.TrimSetting = sourceMaskRom.TrimSetting;
            targetMaskRom.Wdt = sourceMaskRom.Wdt;
            targetMaskRom.WdtEvent = sourceMaskRom.WdtEvent;
            targetMaskRom.WdtTimeBase = sourceMaskRom.WdtTimeBase;
            targetMaskRom.NoiseFilter = sourceMaskRom.NoiseFilter;
            // Unlike NY8A051A, the start-up time is copied here with no remap of Ms5d5 or Ms70d2.
            targetMaskRom.StartUpTime = sourceMaskRom.StartUpTime;
            targetMaskRom.IrCurrect = sourceMaskRom.IrCurrect;
            targetMaskRom.Timer0Source = sourceMaskRom.Timer0Source;
            targetMaskRom.PowerOnClock = sourceMaskRom.PowerOnClock;
            targetMaskRom.ReadIoSource = sourceMaskRom.ReadIoSource;
            targetMaskRom.Xtl32KSpeedUp = sourceMaskRom.Xtl32KSpeedUp;
            targetMaskRom.ExCkiSyncMode = sourceMaskRom.ExCkiSyncMode;
            targetMaskRom.InputVoltageHighLevel = sourceMaskRom.InputVoltageHighLevel;
            targetMaskRom.InputVoltageLowLevel = sourceMaskRom.InputVoltageLowLevel;
            // PwmAtPb2 and BuzzerAtPb2 are both copied as separate fields, and no check here stops
            // both from being set at once.
            targetMaskRom.PwmAtPb2 = sourceMaskRom.PwmAtPb2;
            targetMaskRom.BuzzerAtPb2 = sourceMaskRom.BuzzerAtPb2;
        }
    }
}
