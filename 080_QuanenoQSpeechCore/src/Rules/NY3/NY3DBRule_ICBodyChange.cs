/*
 * Reapplies NY3 rules after the chip body changes. It syncs each pin's Enabled flag with the pins
 * the new chip displays, looks up the chip's two ROM sizes, and reruns the option and pin rules.
 * It then recomputes per-section ROM sizes and output signals before the project total. The
 * enabled count is taken once, up front, so both the pin resync and the final OKY1Sentence switch
 * compare against the pin state from before this call.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Util;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3DBRule_ICBodyChange : AbstractRule<ICBody>
    {
        public NY3DBRule_ICBodyChange(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            PinType[] pins = ChipFactory.DisplayPins(Project, Value.GetDescription());

            int enabled = Project.Pins.Where(item => item.Value.Enabled == true).Count();

            Dictionary<PinType, NY3Pin> pinsDb = OptionFactory.GetPins<NY3Pin>(Project.Pins);

            // Example: the new chip displays 5 pins while 3 were enabled. Every pin is then
            // enabled exactly when the chip lists it, and because 5 > 3, OKY1Sentence is later
            // forced to ENABLE.
            if (pins.Length != enabled)
            {
                foreach (KeyValuePair<PinType, NY3Pin> item in pinsDb)
                {
                    item.Value.Enabled = pins.Contains(item.Key);
                }
            }

            NY3Option option = (NY3Option)Project.Option;
            Project.Chip.RomSize = NY3DBRule.ROMS.GetROMSize(Project.Chip.Value, true);
            Project.Chip.RomSize_OTP_Byte = NY3DBRule.ROMS.GetROMSize(Project.Chip.Value, false);


            NY3DBRule.OPTION_MotorRecoverRule(Project);
            NY3DBRule.OPTION_SpecialSCRule(Project);
            NY3DBRule.OPTION_ToggleOnOffRule(Project);
            NY3DBRule.OPTION_ModeSwitchRule(Project);
            NY3DBRule.OPTION_OKY1Sentence(Project);
            NY3DBRule.OPTION_TwoKeyPriorityRule(Project);
            NY3DBRule.OPTION_TableRandomRule(Project);
            NY3DBRule.OPTION_PWMAntiNoiseRule(Project);


            NY3DBRule.PIN_IOModeRule(pinsDb[PinType.P41], option);
            foreach (PinType pin in new[] { PinType.P41, PinType.P43, PinType.P10 })
            {
                NY3DBRule.PIN_OutputTypeRule(pinsDb[pin], Project);
            }

            // Voice sections whose file is missing are skipped, while the mute sections below are
            // updated regardless. The lock makes any other thread locking the same section wait
            // until both updates finish.
            foreach (NY3Section item in Project.VoiceSection.Items.Where(item => File.Exists(item.Path.Value)))
            {
                lock (item)
                {
                    Project.CalculateVoiceRomSize(item);
                    NY3DBRule.ModifyStepOutputSignal(Project, item);
                }
            }
            foreach (NY3Section item in Project.MuteSection.Items)
            {
                lock (item)
                {
                    NY3DBRule.ModifyStepOutputSignal(Project, item);
                }
            }

            Project.CaculateTotalRomSize();

            if (pins.Length > enabled)
            {
                option.OKY1Sentence.Value = OKYSentenceType.ENABLE;
            }
        }
    }
}
