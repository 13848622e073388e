/*
 * Copies this body's option settings from a source NY8MaskRom onto a target as its override of
 * OptionSetting. It derives directly from the abstract base rather than from NY8B061D_Definition,
 * repeating that class's assignments and adding the Schmit option. Because of this, a change to
 * one copy list is not picked up by the other. The compatible-body history becomes a new list, and
 * the LVR voltage is converted by the inherited LvrVoltageConvert for the target's Id.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core
{
    class NY8B061E_Definition : Abstract_Quaneno_Body_Definition
    {
        public override void OptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom)
        {
            //initialize new CompatibleBodyHistory record.
            targetMaskRom.CompatibleBodyHistory = sourceMaskRom.CompatibleBodyHistory.Select(item => Tuple.Create(item.Item1, item.Item2)).ToList();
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
            targetMaskRom.ExCkiSyncMode = sourceMaskRom.ExCkiSyncMode;
            // Schmit is the only option here that NY8B061D_Definition does not copy.
            targetMaskRom.Schmit = sourceMaskRom.Schmit;
            targetMaskRom.InputVoltageHighLevel = sourceMaskRom.InputVoltageHighLevel;
            targetMaskRom.InputVoltageLowLevel = sourceMaskRom.InputVoltageLowLevel;
        }
    }
}
