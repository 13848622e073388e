/*
 * Reacts to a step being given another section. If that section has a QIO type that differs from
 * the project's, every voice section is re-encoded with the project's type. Otherwise, each pin's
 * output signal list is rebuilt for this step and the ROM size is recomputed. Encode results come
 * back through EncodeFinally.
 */
using Quaneno.Audio.Encode.NY3;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3DBRule_StepSectionChanged : AbstractStepRule<NY3Section>, INY3EncodeRule
	{
        public NY3DBRule_StepSectionChanged(QSpeechProject project) : base(project)
		{
        }

        public override void Excuse()
        {
            // Records whether the re-encode path ran, so that the pin-signal path is skipped
            // afterwards.
            bool _isallEncode = false;

            // A null section, a SectionType of 0 or a virtual path skips the QIO check.
            if (Step.Section.Value != null && Step.Section.Value.SectionType != 0 && !Step.Section.Value.IsVirtualPath)
            {
                var _qio = NY3DBRule.GetQIOType(Project);
                // On a mismatch, every section in the project is re-encoded, not only the step's
                // section.
                if (Step.Section.Value.QIO != _qio)
                {
                    foreach (var _section in Project.VoiceSection.Items)
                    {
                        // The flag is set inside the loop, so with no sections it stays false and
                        // the pin-signal path runs instead.
                        _isallEncode = true;
                        lock (_section)
                        {
                            _section.Configure?.Cancel();
                            // Each section is handled as in the path and factor rules: a file is
                            // encoded, and a missing file leaves the section empty.
                            if (System.IO.File.Exists(_section.Path.Value))
                            {
                                EncodeFactory.EncodeVoiceFile(new EncodeSectionConfig(Project, _section, _qio),this, false);
                            }
                            else
                            {
                                _section.ModifySectionData(new short[0], new byte[0], new byte[0], FileType.UNKNOW, 0, 0);
                                NY3DBRule.CalculateRomSize(Project, _section);
                                NY3DBRule.ModifyStepOutputSignal(Project, _section);
                            }
                        }
                    }
                }
            }

            if (!_isallEncode)
            {
                foreach (var item in OptionFactory.GetPins<NY3Pin>(Project.Pins))
                {
                    // PIN41 rebuilds its list through ModifyOutputSignalList_1, and every other
                    // pin through ModifyOutputSignalList_2.
                    if (item.Key == PinType.PIN41)
                    {
                        GlobalRule_NY3B.ModifyOutputSignalList_1(Project.Chip.ICSeries, Step, item.Value);
                    }
                    else
                    {
                        GlobalRule_NY3B.ModifyOutputSignalList_2(Project.Chip.ICSeries, Step, item.Value);
                    }
                }

                Project.CaculateTotalRomSize();

            }
        }

        /// <summary>
        /// Sends each section's encode result to the shared finishing rule, with BIT4 fixed as the
        /// encode type.
        /// </summary>
        public void EncodeFinally(NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed = true, QIoType qio = QIoType.QIO, AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            NY3DBRule.Encode_Finally_Rule(Project, section, result, isChangePlaySpeed, qio, AudioEncodeType.BIT4);
        }
    }
}
