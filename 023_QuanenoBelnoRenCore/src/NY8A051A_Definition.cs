/*
 * Copies the option settings from a source mask ROM onto a target for NY8A051A, one field at a
 * time. Two fields are not plain copies: the LVR voltage is passed through LvrVoltageConvert, and
 * two start-up times are remapped. Any target field that is not assigned here keeps the value it
 * already had.
 */
namespace Quaneno.BelnoRen.Core {
    using Quaneno.Core;
    using System;
    using System.Linq;

    internal class NY8A051A_Definition : Abstract_Quaneno_Body_Definition {
        
        public override void OptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom) {
            
            // Builds a new list of new tuples, so adding to the target's history later leaves the
            // source list untouched. A null source history throws from Select.
            targetMaskRom.CompatibleBodyHistory = sourceMaskRom.CompatibleBodyHistory.Select(item => Tuple.Create(item.Item1, item.Item2)).ToList();
            targetMaskRom.HighOsc = sourceMaskRom.HighOsc;
            targetMaskRom.LowOsc = sourceMaskRom.LowOsc;
            targetMaskRom.HighXTFreq = sourceMaskRom.HighXTFreq;
            targetMaskRom.IrcFreq = sourceMaskRom.IrcFreq;
            targetMaskRom.InstructionClock = sourceMaskRom.InstructionClock;
            targetMaskRom.LvrSetting = sourceMaskRom.LvrSetting;
            // The conversion is keyed on the target's Id, not the source's, so the target Id must
            // already be set before this method runs.
            targetMaskRom.LvrVoltage = LvrVoltageConvert(targetMaskRom.Id, sourceMaskRom.LvrVoltage);
            targetMaskRom.VddVoltage = sourceMaskRom.VddVoltage;
            targetMaskRom.TrimSetting = sourceMaskRom.TrimSetting;
            targetMaskRom.Wdt = sourceMaskRom.Wdt;
            targetMaskRom.WdtEvent = sourceMaskRom.WdtEvent;
            targetMaskRom.WdtTimeBase = sourceMaskRom.WdtTimeBase;
            targetMaskRom.NoiseFilter = sourceMaskRom.NoiseFilter;
            // Ms5d5 and Ms70d2 both become Ms393d22, and every other value is copied unchanged;
            // for example, a source set to Ms70d2 yields Ms393d22 on the target.
            targetMaskRom.StartUpTime = new[] {
                    TimeBase.Ms5d5,
                    TimeBase.Ms70d2}.Any((TimeBase type) => (type == sourceMaskRom.StartUpTime)) ? TimeBase.Ms393d22 : sourceMaskRom.StartUpTime;
            targetMaskRom.IrCurrect = sourceMaskRom.IrCurrect;
            targetMaskRom.Timer0Source = sourceMaskRom.Timer0Source;
        }
    }
}
