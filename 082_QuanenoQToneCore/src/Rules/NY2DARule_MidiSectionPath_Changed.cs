/*
 * Re-encodes a MIDI section after its path changes, or clears the section when the file is gone.
 * Under a lock on the section, any running encode's Configure is cancelled. An existing file is
 * then encoded through EncodeFactory.EncodeMidFile, with this object acting as the
 * IMidiEncodeRule. Its EncodeFinally hands the results to NY2DARule.Midi_Encode_Finally_Rule.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Quaneno.Bin.Core.Options;
using Quaneno.MIDIConverter.NY2;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    ///     修改MidiSection的Path屬性規則
    /// </summary>
    internal class NY2DARule_MidiSectionPath_Changed : AbstractSectionRule<string>, IMidiEncodeRule
    {
        public NY2DARule_MidiSectionPath_Changed(QToneProject project)
            : base(project)
        {
        }

        protected CultureInfo CultureInfo
        {
            get;
            private set;
        }

        public override void Excuse()
        {
            var option = Project.Option as NY2Option;
            if (option == null)
            {
                return;
            }

            lock (Section)
            {
                var section = Section as NY2MidiSection;
                if (section != null)
                {
                    if (section.Configure != null)
                    {
                        section.Configure.Cancel();
                    }
                    if (!string.IsNullOrEmpty(Value))
                    {
                        // Spins with no timeout until the previous encode finishes. An empty new
                        // path skips the wait.
                        SpinWait.SpinUntil(() => !section.IsEncodeing);
                    }

                    if (File.Exists(section.Path.Value))
                    {
                        var config = new EncodeMidiSectionConfig(Project, section, option.Channel.Value);
                        //強制設定為不忽略
                        var isIgnore = config.Section.Ignore;
                        config.Section.Ignore = false;

                        // The last argument is the negation of the Ignore value read before it was
                        // forced to false.
                        EncodeFactory.EncodeMidFile(config, this, !isIgnore);
                    }
                    else
                    {
                        // With no file at the path, the encoded data is replaced by empty buffers
                        // and zero lengths. The section is then removed through
                        // GlobalRule.RemoveSection, and its voice ROM size is recalculated.
                        section.ModifyEncodeData(new byte[0], new byte[0], new short[0], 0, 0L, 0,
                            new Dictionary<byte, List<NY2ConverterMessage>>());

                        GlobalRule.RemoveSection(Project, Section);

                        Project.CalculateVoiceRomSize(section);
                    }
                }
            }
        }

        public void EncodeFinally(NY2MidiSection section, List<byte> evDataBuffer, List<byte> otpDataBuffer,
            short[] sourceData, int midiTempo,
            long playTime, int alignmentAddressCount,
            Dictionary<byte, List<NY2ConverterMessage>> outputSignalMessage,
            bool isChangePlayTempo = true)
        {
            NY2DARule.Midi_Encode_Finally_Rule(Project, section, evDataBuffer, otpDataBuffer, sourceData, midiTempo,
                playTime, alignmentAddressCount, outputSignalMessage, isChangePlayTempo);
        }
    }
}
