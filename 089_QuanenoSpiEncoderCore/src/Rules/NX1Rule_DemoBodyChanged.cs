/*
 * Runs only when the project holds an NX1InformationOption under ChipSeries.NX1. In that case it
 * re-applies the GlobalRule adjustments for high clock frequency, voice output, speaker, SPI
 * access mode and interpolation, using the newly chosen mask ROM body Value. Otherwise it does
 * nothing.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Collection;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// デモボディ変更処理規制クラスです。
    /// </summary>
    internal class NX1Rule_DemoBodyChanged : AbstractRule<MaskRomId>
    {
        public NX1Rule_DemoBodyChanged(SpiEncoderProject project) : base(project) { }

        public override void Excuse()
        {
            if (Project.Info.Options.ContainsKey(ChipSeries.NX1))
            {
                // The as cast yields null for an option of another type, which ends the rule.
                NX1InformationOption quanenoSoftware = Project.Info.Options[ChipSeries.NX1] as NX1InformationOption;
                if (quanenoSoftware == null)
                {
                    return;
                }
                IMaskRom body = MaskRomManager.GetBody(Value);
                // An unknown body, or a body with no series, falls back to series 0.
                ChipSeries series = (ChipSeries)(body?.Series ?? 0);
                GlobalRule.ModifyHighClockFrequency(Project.Info.Chip.Value, Value, quanenoSoftware.HighClockFrequency);
                GlobalRule.ModifyVoiceOutput(Project.Info.Chip.Value, body, series, quanenoSoftware.VoiceOutput);
                // Speaker is adjusted after voice output and reads VoiceOutput.Value, so it uses
                // whatever value that option holds once ModifyVoiceOutput returns.
                GlobalRule.ModifySpeaker(Value, quanenoSoftware.Speaker, quanenoSoftware.VoiceOutput.Value);
                GlobalRule.ModifyDataAccessMode(Value, quanenoSoftware.SPIAccessMode);
                GlobalRule.ModifyInterpolation(Value, Project.Info.Chip.Value, series, quanenoSoftware.Interpolation);
            }
        }
    }
}
