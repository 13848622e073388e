/*
 * With an NX1InformationOption stored under ChipSeries.NX1, adjusts the PpGain, PWM and speaker
 * settings for the new voice output type Value. It takes the chip and the current mask ROM body
 * from Project.Info. Without such an option it leaves the project unchanged.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// デモ音声出力変更処理規制クラスです。
    /// </summary>
    internal class NX1Rule_DemoVoiceOutputChanged : AbstractRule<VoiceOutputTypes>
    {
        public NX1Rule_DemoVoiceOutputChanged(SpiEncoderProject project) : base(project) { }

        public override void Excuse()
        {
            if (Project.Info.Options.ContainsKey(ChipSeries.NX1))
            {
                // A missing key skips the block above, and an option of another type gives null
                // here; both end the rule.
                NX1InformationOption quanenoSoftware = Project.Info.Options[ChipSeries.NX1] as NX1InformationOption;
                if (quanenoSoftware == null)
                {
                    return;
                }
                GlobalRule.ModifyPpGain(Project.Info.Chip.Value, quanenoSoftware.PpGain, Value);
                GlobalRule.ModifyPwmCurrent(Project.Info.Chip.Value, quanenoSoftware.PWM, Value);
                GlobalRule.ModifySpeaker(Project.Info.MaskRomBody.Value, quanenoSoftware.Speaker, Value);
            }
        }
    }
}
