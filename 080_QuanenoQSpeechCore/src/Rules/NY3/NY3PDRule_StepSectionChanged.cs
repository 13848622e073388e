/*
 * Reacts to a step being given a new section. If that section is real voice audio whose QIO type
 * differs from the project's current one, every voice section is re-encoded with the current type,
 * or cleared if its file is missing. Otherwise, each pin's output-signal list is rebuilt for the
 * step and the total ROM size is recalculated. EncodeFinally forwards encoder results to the
 * shared NY3PD finalizer.
 */
using System.IO;
using Quaneno.Core;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3PDRule_StepSectionChanged : AbstractStepRule<NY3Section>, INY3EncodeRule
    {
        public NY3PDRule_StepSectionChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // This flag is set inside the loop, so it becomes true only if at least one voice
            // section exists. With an empty list, the rule falls through to the output-signal
            // update below.
            var encoding = false;

            //.. 若資音不為空 ..//
            if (Step.Section.Value != null
                && Step.Section.Value.SectionType != SectionType.Mute
                && !Step.Section.Value.IsVirtualPath)
            {
                var qio = NY3PDRule.GetQIOType(Project);
                // Example: the step's section was encoded with one QIO type and GetQIOType now
                // returns another. All voice sections, not just this one, are then encoded again
                // with the new type, with false as the third argument. No ROM total is computed in
                // this method.
                if (Step.Section.Value.QIO != qio)
                {
                    foreach (var section in Project.VoiceSection.Items)
                    {
                        encoding = true;
                        lock (section)
                        {
                            section.Configure?.Cancel();
                            if (File.Exists(section.Path.Value))
                            {
                                EncodeFactory.EncodeVoiceFile(
                                    new EncodeSectionConfig(
                                        Project,
                                        section,
                                        qio),
                                    this, false);
                            }
                            else
                            {
                                section.ModifySectionData(new short[0], new byte[0], new byte[0], FileType.Undefined, 0, 0);
                                NY3PDRule.CalculateRomSize(Project, section);
                                NY3PDRule.ModifyStepOutputSignal(Project, section);
                            }
                        }
                    }

                }
            }

            if (!encoding)
            {
                foreach (var pin in OptionFactory.GetPins<NY3Pin>(Project.Pins))
                {
                    // PIN6 uses ModifyOutputSignalList_1; every other pin, including PIN1 and
                    // PIN2, uses ModifyOutputSignalList_2.
                    if (pin.Key == PinType.PIN6)
                    {
                        GlobalRule_NY3B.ModifyOutputSignalList_1(Project.Chip.ICSeries, Step, pin.Value);
                    }
                    else
                    {
                        GlobalRule_NY3B.ModifyOutputSignalList_2(Project.Chip.ICSeries, Step, pin.Value);
                    }
                }
                //.. STEP Rom size 變化 ..//
                Project.CaculateTotalRomSize();
            }
        }

        public void EncodeFinally(NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed = true, QIoType qio = QIoType.MODE_NSQIO, AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            NY3PDRule
                .Encode_Finally_Rule
                (Project,
                    section,
                    result,
                    isChangePlaySpeed,
                    qio,
                    AudioEncodeType.BIT4
                    );
        }
    }
}
