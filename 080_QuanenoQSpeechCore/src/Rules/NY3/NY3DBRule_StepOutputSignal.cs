/*
 * Reacts to a change of a step's output signal. If the step's voice section was encoded for a
 * different QIO type than the project now needs, every voice section is re-encoded or cleared.
 * Otherwise the step's output-signal lists are rebuilt for each NY3 pin. Implementing
 * INY3EncodeRule lets the encoder call EncodeFinally on this rule when a section finishes.
 */
using Quaneno.Audio.Encode.NY3;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;
using System.IO;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// 根据变更后的输出信号类型修改可用列表。
    ///     <see cref="Value"/> Step中的输出信号值。
    /// </summary>
    class NY3DBRule_StepOutputSignal : AbstractStepRule<StepOutputSignalType>, INY3EncodeRule
    {
        public NY3DBRule_StepOutputSignal(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            bool IsNeedEncode = false;
            // Only a real section counts, meaning one that is not null, not mute and not on a
            // virtual path; otherwise it goes straight to the list update.
            if (Step.Section.Value != null && Step.Section.Value.SectionType != SectionType.Mute && Step.Section.Value.IsVirtualPath == false)
            {
                QIoType ioType = NY3DBRule.GetQIOType(Project);

                // A mismatch between the section's QIO and the project's QIO type triggers work on
                // every voice section, not only this step's.
                if (Step.Section.Value.QIO != ioType)
                {
                    foreach (NY3Section section in Project.VoiceSection.Items)
                    {
                        // The flag is set inside the loop, so it becomes true only if at least one
                        // section exists.
                        IsNeedEncode = true;
                        // The section is locked so cancelling its configuration and starting a new
                        // encode happen together.
                        lock (section)
                        {
                            section.Configure?.Cancel();

                            if (File.Exists(section.Path.Value))
                            {
                                EncodeFactory.EncodeVoiceFile(new EncodeSectionConfig(Project, section, ioType), this, false);
                            }
                            else
                            {
                                // A section whose file is missing is emptied, and its ROM size and
                                // step output signals are recomputed directly instead of by
                                // encoding.
                                section.ModifySectionData(new short[0], new byte[0], new byte[0], Quaneno.Core.FileType.Unknown, 0, 0);
                                NY3DBRule.CalculateRomSize(Project, section);
                                NY3DBRule.ModifyStepOutputSignal(Project, section);
                            }
                        }
                    }
                }
            }

            // The step's lists are rebuilt and ROM size recalculated only when no sections were
            // sent through the re-encode loop.
            if (!IsNeedEncode)
            {
                foreach (var kvp in OptionFactory.GetPins<NY3Pin>(Project.Pins))
                {
                    NY3Pin stepPin = kvp.Value;
                    // The mode-switch input pin uses list variant 1; all other NY3 pins use
                    // variant 2.
                    if (kvp.Key == PinType.P6P7_MODE_SWITCH_INPUT)
                    {
                        GlobalRule_NY3B.ModifyOutputSignalList_1(Project.Chip.ICSeries, Step, stepPin);

                    }
                    else
                    {
                        GlobalRule_NY3B.ModifyOutputSignalList_2(Project.Chip.ICSeries, Step, stepPin);
                    }
                }
                Project.CaculateTotalRomSize();
            }
        }

        /// <summary>
        /// Called back by the encoder for each finished section and hands the result to the shared
        /// finish rule together with the project.
        /// </summary>
        public void EncodeFinally(NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed = true, QIoType qio = QIoType.Qio0, AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            NY3DBRule.Encode_Finally_Rule(Project, section, result, isChangePlaySpeed, qio, AudioEncodeType.BIT4);
        }
    }
}
