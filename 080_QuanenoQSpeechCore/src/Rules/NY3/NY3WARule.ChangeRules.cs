/*
 * Holds the NY3WA rules that run when a step's section or one of the PowerOnPlay, ToggleOnOff,
 * PauseResume, TableRandom or EncodeType options changes. Each rule's Excuse reads the shared
 * project (its NY3Option, pins, sentence tables and voice sections) and calls NY3WARule helpers in
 * a fixed order. The step-section and encode-type rules may re-encode voice sections through
 * EncodeFactory.EncodeVoiceFile, passing themselves as the INY3EncodeRule. Their EncodeFinally
 * forwards the result to NY3WARule.Encode_Finally_Rule.
 */
using Quaneno.Audio.Encode.NY3;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Project;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// StepSectionChanged
    /// </summary>
    class NY3WARule_StepSectionChanged : AbstractStepRule<NY3Section>, INY3EncodeRule
    {
        /// <summary>
        /// 構造
        /// </summary>
        public NY3WARule_StepSectionChanged(QSpeechProject project)
            : base(project)
        {

        }

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            // Becomes true only once the loop below re-encodes or clears at least one section;
            // while it is false, the cheaper per-step update at the end runs instead.
            bool isActive = false;

            // A step with no section, or with a Mute section, never triggers re-encoding.
            if ((this.Step.Section.Value != null) && (this.Step.Section.Value.SectionType != SectionType.Mute))
            {
                if (!this.Step.Section.Value.IsVirtualPath)
                {
                    QIoType qioType = NY3WARule.GetQIOType(this.Project);

                    // A QIO mismatch on this one step re-encodes every voice section in the
                    // project with the current QIO type, not just this step's section. If
                    // VoiceSection.Items is empty, isActive stays false and the per-step update
                    // runs.
                    if (this.Step.Section.Value.QIO != qioType)
                    {
                        foreach (var section in this.Project.VoiceSection.Items)
                        {
                            isActive = true;
                            // Holds the section's lock while its pending Configure work is
                            // cancelled and it is re-encoded or cleared, so other code that locks
                            // the same section object sees these steps as one unit.
                            lock (section)
                            {
                                section.Configure?.Cancel();
                                if (System.IO.File.Exists(section.Path.Value))
                                {
                                    EncodeFactory.EncodeVoiceFile(new EncodeSectionConfig(this.Project, section, qioType), this, false);
                                }
                                else
                                {
                                    // With no file on disk there is nothing to encode, so the
                                    // section is emptied (zero-length arrays, FileType.NULL, zero
                                    // values). Its ROM size and step output signals are then
                                    // recomputed here, because no encode is run.
                                    section.ModifySectionData(new short[0], new byte[0], new byte[0], FileType.NULL, 0, 0);

                                    NY3WARule.CalculateRomSize(this.Project, section);
                                    NY3WARule.ModifyStepOutputSignal(this.Project, section);
                                }
                            }

                        }
                    }
                }
            }

            if (isActive == false)
            {
                var options = (NY3Option)Project.Option;

                // Every pin except SwitchOutput and Reset gets its output-signal list for this
                // step rebuilt before the step's signal is set for the current encode type.
                // Afterwards the project total ROM size is recalculated once.
                foreach (var pin in this.Project.Pins.Where(kvp => kvp.Key != PinType.SwitchOutput && kvp.Key != PinType.Reset))
                {
                    NY3WARule.ModifyStepOutputSignalList(options, this.Step, (NY3Pin)pin.Value);
                    NY3WARule.ModifyOutputSignal(this.Step, pin.Key, options.EncodeType.Value);
                }
                Project.CaculateTotalRomSize();
            }
        }

        #region INY3EncodeRule 成員

        /// <summary>
        /// When callers omit them, qio defaults to (QIoType)0 and the encode type defaults to BIT4.
        /// </summary>
        public void EncodeFinally(NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed = true, QIoType qio = (QIoType)0, AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            NY3WARule.Encode_Finally_Rule(this.Project, section, result, isChangePlaySpeed, qio, audioEncodeType);
        }

        #endregion
    }

    /// <summary>
    /// OptionRule - PowerOn
    /// </summary>
    class NY3WARule_PowerOnPlayChanged : AbstractRule<SwitchType>
    {
        /// <summary>
        /// 構造
        /// </summary>
        public NY3WARule_PowerOnPlayChanged(QSpeechProject project)
            : base(project)
        {

        }

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            var options = (NY3Option)Project.Option;

            // Applies the option-level rules first, then the POP range rule and the Sentence and
            // Sentence2nd rules, and finally the OKY step table rule.
            NY3WARule.OPTION_PowerOnLoopRule(options);
            NY3WARule.OPTION_POPInterruptRule(options);
            NY3WARule.OPTION_POPInterrupt_2ndRule(options);
            NY3WARule.OPTION_LVRRule(options);

            NY3WARule.POPRangeRule(this.Project);
            NY3WARule.SentenceRule(this.Project);
            NY3WARule.Sentence2ndRule(this.Project);

            NY3WARule.OKYStepTableRule(this.Project);
        }
    }

    /// <summary>
    /// OptionRule - ToggleOnOff
    /// </summary>
    class NY3WARule_ToggleOnOffChanged : AbstractRule<SwitchType>
    {
        /// <summary>
        /// 構造
        /// </summary>
        public NY3WARule_ToggleOnOffChanged(QSpeechProject project)
            : base(project)
        {

        }

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            NY3WARule.OPTION_ToggleKeyRule(this.Project); 
        }
    }

    /// <summary>
    /// OptionRule - PauseResume
    /// </summary>
    class NY3WARule_PauseResumeChanged : AbstractRule<SwitchType>
    {
        /// <summary>
        /// 構造
        /// </summary>
        public NY3WARule_PauseResumeChanged(QSpeechProject project)
            : base(project)
        {

        }

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            var options = (NY3Option)Project.Option;
            var switchPin = (NY3Pin)Project.Pins[PinType.SwitchInput];

            // The toggle rule runs before the switch pin's IO mode is recomputed.
            NY3WARule.OPTION_ToggleOnOffRule(this.Project);

            NY3WARule.PIN_IOModeRule(switchPin, options);

            // The trigger-mode rules apply only if PIN_IOModeRule left the switch pin as INPUT.
            if (switchPin.IO.Value == PinIoModeType.INPUT)
            {
                NY3WARule.PIN_TriggerModeRule(switchPin, options);
                NY3WARule.PIN_TriggerMode_2ndRule(switchPin, options);
            }

            // Turning PauseResume off forces the switch pin back to INPUT, after and regardless of
            // what the rules above set.
            if (this.Value == SwitchType.DISABLE)
            {
                switchPin.IO.Value = PinIoModeType.INPUT;
            }
        }
    }

    /// <summary>
    /// OptionRule - TableRandom
    /// </summary>
    class NY3WARule_TableRandomChanged : AbstractRule<SwitchType>
    {
        /// <summary>
        /// 構造
        /// </summary>
        public NY3WARule_TableRandomChanged(QSpeechProject project)
            : base(project)
        {

        }

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            var options = (NY3Option)Project.Option;
            var switchPin = (NY3Pin)Project.Pins[PinType.SwitchInput];

            NY3WARule.PIN_IOModeRule(switchPin, options);

            if (switchPin.IO.Value == PinIoModeType.INPUT)
            {
                // Input type and trigger function are recomputed only while the switch pin is
                // INPUT.
                NY3WARule.PIN_InputTypeRule(switchPin, options);
                NY3WARule.PIN_TriggerFunctionRule(switchPin, options);
            }

            // A DISABLE value always ends with the switch pin set to INPUT.
            if (this.Value == SwitchType.DISABLE)
            {
                switchPin.IO.Value = PinIoModeType.INPUT;
            }
        }
    }

    /// <summary>
    /// OptionRule - AudioType
    /// </summary>
    class NY3WARule_EncodeTypeChanged : AbstractRule<AudioEncodeType>, INY3EncodeRule
    {
        /// <summary>
        /// 構造
        /// </summary>
        public NY3WARule_EncodeTypeChanged(QSpeechProject project)
            : base(project)
        {

        }

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            var options = (NY3Option)Project.Option;

            // ROM size is reset before the option and invert rules run and before any section is
            // re-encoded below.
            NY3WARule.Reset_ROMSize(this.Project);
            NY3WARule.OPTION_PauseResume(options);
            NY3WARule.OPTION_TableRandom(options);
            NY3WARule.OPTION_2KeyPriority(options);
            NY3WARule.OPTION_ModeSwitch(options);
            NY3WARule.InvertRule(this.Project);
            NY3WARule.StepInvertRule((NY3StepTable)this.Project.Sentences[StepTableType.T1]);

            // The page-2 T1 step table gets the invert rule only while ModeSwitch is DISABLE.
            if (options.ModeSwitch.Value == SwitchType.DISABLE)
            {
                NY3WARule.StepInvertRule((NY3StepTable)this.Project.Sentences_Page2[StepTableType.T1]);
            }

            // Unlike the step-section rule, this rule does not compare QIO. Every voice section is
            // re-encoded with the current QIO type, or cleared if its file is missing, so all
            // sections follow the new encode type.
            foreach (var section in this.Project.VoiceSection.Items)
            {
                lock (section)
                {
                    section.Configure?.Cancel();

                    if (System.IO.File.Exists(section.Path.Value))
                    {
                        EncodeFactory.EncodeVoiceFile(new EncodeSectionConfig(this.Project, section, NY3WARule.GetQIOType(this.Project)), this, false);
                    }
                    else
                    {
                        section.ModifySectionData(new short[0], new byte[0], new byte[0], FileType.NULL, 0, 0);

                        NY3WARule.CalculateRomSize(this.Project, section);
                        NY3WARule.ModifyStepOutputSignal(this.Project, section);
                    }
                }
            }
        }

        #region INY3EncodeRule 成員

        public void EncodeFinally(NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed = true, QIoType qio = (QIoType)0, AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            NY3WARule.Encode_Finally_Rule(this.Project, section, result, isChangePlaySpeed, qio, audioEncodeType);
        }

        #endregion
    }
}
