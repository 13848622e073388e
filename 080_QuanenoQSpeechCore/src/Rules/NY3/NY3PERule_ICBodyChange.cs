/*
 * Brings a project in line with a newly chosen IC body. It enables the pins that body displays and
 * re-applies the pin and option rules. It sets the chip ROM size, re-derives the pin and POP
 * sentence ranges, and resets the IO3 output signal of every step. It then recomputes voice ROM
 * sizes for sections with files, and the total ROM size comes last, after the chip size and
 * section sizes are set.
 */
namespace Quaneno.QSpeech.Core.Rules.NY3
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.QSpeech.Core.Factory;
    using Quaneno.Util;
    using System.Linq;
    using Quaneno.QSpeech.Core;

    internal class NY3PERule_ICBodyChange : AbstractRule<ICBody>
    {
        public NY3PERule_ICBodyChange(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            var selectedPins = ChipFactory.DisplayPins(this.Project, this.Value.GetDescription());
            int enable_pins_count = this.Project.Pins.Where(item => item.Value.Enabled).Count();

            var pins = OptionFactory.GetPins<NY3Pin>(this.Project.Pins);

            // Pins are rewritten only when the count of enabled pins differs from the body's pin
            // list: 2 enabled pins against a 3-pin body enables each listed pin and disables the
            // rest, while an equal count of different pins leaves them unchanged.
            if (selectedPins.Length != enable_pins_count)
            {
                foreach (var kv in pins)
                {
                    kv.Value.Enabled = selectedPins.Contains(kv.Key);
                }
            }

            var option = (NY3Option)this.Project.Option;
            NY3PERule.PIN_Rule(this.Project, this.Value);
            // The chip ROM size comes from NY3PERule.ROMS for the new body.
            this.Project.Chip.RomSize = NY3PERule.ROMS.GetROMSize(this.Value, true);

            // The IO3 mode rule runs only when the project has an IO3 pin; the io3Pin found here
            // is used again in the step loop below.
            if (OptionFactory.TryGetPin(this.Project.Pins, PinType.IO3, out NY3Pin io3Pin))
            {
                NY3PERule.PIN_IOModeRule(io3Pin, option);
            }

            NY3PERule.OPTION_OkySelectRule(this.Project);
            NY3PERule.OPTION_KeyPriorityRule(option);
            NY3PERule.OPTION_InternalFeedbackRule(option);

            NY3PERule.OPTION_OneWireRule(this.Project);

            foreach (PinType type in new PinType[] { PinType.IO1, PinType.IO3 })
            {
                if (OptionFactory.TryGetPin(this.Project.Pins, type, out NY3Pin pin))
                {
                    NY3PERule.PIN_OutputTypeRule(pin, this.Project);
                }
            }

            NY3PERule.ResetRangeList_OKY1(this.Project);
            NY3PERule.ResetRangeList_IO2(this.Project);
            NY3PERule.ResetRangeList_OKY2(this.Project);
            NY3PERule.ResetRangeList_POP(this.Project);

            foreach (PinType pinType in OptionFactory.GetList<PinType>(ChipSeries.NY3PE, ItemType.Pins))
            {
                NY3PERule.SENTENCE_PIN_RangeRule(pinType, this.Project);
            }

            NY3PERule.SENTENCE_POP_RangeRule(this.Project);
            NY3PERule.SENTENCE_MaxSentenceCountRule(this.Project);

            foreach (NY3StepTable step in this.Project.Sentences.Items.Select(item => item.Value))
            {
                foreach (var ss in step)
                {
                    GlobalRule_NY3B.ModifyOutputSignalList_1(this.Project.Chip.ICSeries, ss, io3Pin);
                    // Each step's IO3 output signal follows the pin's OutputSignalEnabled, and
                    // once it is disabled its value is reset to None.
                    ss.OutputSignal[PinType.IO3].Enabled = io3Pin.OutputSignalEnabled;
                    if (!ss.OutputSignal[PinType.IO3].Enabled)
                    {
                        ss.OutputSignal[PinType.IO3].Value = StepOutputSignalType.None;
                    }
                }
            }

            // Only sections whose file exists on disk get their voice ROM size recalculated.
            foreach (var section in this.Project.VoiceSection.Items.Where(item => System.IO.File.Exists(item.Path.Value)))
            {
                this.Project.CalculateVoiceRomSize(section);
            }

            this.Project.CaculateTotalRomSize();
        }
    }
}
