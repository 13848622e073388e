/*
 * Copies option settings from a source NY8MaskRom onto a target NY8MaskRom as this body's override
 * of OptionSetting. Each option assigned here takes the source's value unchanged, with two
 * exceptions. The LVR voltage goes through the inherited LvrVoltageConvert with the target's Id,
 * and the compatible-body history is rebuilt as a new list. Options not assigned here keep
 * whatever the target already held. NY8A053E_Definition runs this method first and then sets its
 * own extra options.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core
{
    class NY8A053D_Definition : Abstract_Quaneno_Body_Definition
    {
        public override void OptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom)
        {
            // Select plus ToList gives the target its own list, so later changes to one ROM's
            // history do not show up in the other's.
            targetMaskRom.CompatibleBodyHistory = sourceMaskRom.CompatibleBodyHistory.Select(item => Tuple.Create(item.Item1, item.Item2)).ToList(); //initialize new CompatibleBodyHistory record.
            targetMaskRom.HighOsc = sourceMaskRom.HighOsc;
            targetMaskRom.LowOsc = sourceMaskRom.LowOsc;
            targetMaskRom.HighXTFreq = sourceMaskRom.HighXTFreq;
            targetMaskRom.IrcFreq = sourceMaskRom.IrcFreq;
            targetMaskRom.InstructionClock = sourceMaskRom.InstructionClock;
            targetMaskRom.LvrSetting = sourceMaskRom.LvrSetting;
            targetMaskRom.LvrVoltage = LvrVoltageConvert(targetMaskRom.Id, sourceMaskRom.LvrVoltage);
            targetMaskRom.VddVoltage = sourceMaskRom.VddVoltage;
            targetMaskRom.TrimSetting = sourceMaskRom.TrimSetting;
            targetMaskRom.Wdt = sourceMaskRom.Wdt;
            targetMaskRom.WdtEvent = sourceMaskRom.WdtEvent;
            targetMaskRom.WdtTimeBase = sourceMaskRom.WdtTimeBase;
            targetMaskRom.StartUpTime = sourceMaskRom.StartUpTime;
            targetMaskRom.Timer0Source = sourceMaskRom.Timer0Source;
            targetMaskRom.PowerOnClock = sourceMaskRom.PowerOnClock;
            targetMaskRom.ReadIoSource = sourceMaskRom.ReadIoSource;
            targetMaskRom.Xtl32KSpeedUp = sourceMaskRom.Xtl32KSpeedUp;
            targetMaskRom.ExCkiSyncMode = sourceMaskRom.ExCkiSyncMode;
            targetMaskRom.InputVoltageHighLevel = sourceMaskRom.InputVoltageHighLevel;
            targetMaskRom.InputVoltageLowLevel = sourceMaskRom.InputVoltageLowLevel;
            targetMaskRom.PwmAtPb2 = sourceMaskRom.PwmAtPb2;
            targetMaskRom.BuzzerAtPb2 = sourceMaskRom.BuzzerAtPb2;
        }
    }
}
