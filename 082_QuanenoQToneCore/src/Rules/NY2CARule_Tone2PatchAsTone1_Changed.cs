/*
 * Re-encodes each NY2 MIDI section that has an existing file as Tone1, with the same steps as the
 * patch-setting rule but on a SwitchType base. The lock on MidiSection.Items covers the whole
 * loop, so other code that locks that list waits until every section is encoded.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.MIDIConverter.NY2;
using Quaneno.QTone.Core.Factory;
using Quaneno.QTone.Core.Rules;

namespace Quaneno.QTone.Core.Rules
{
    internal class NY2CARule_Tone2PatchAsTone1_Changed : AbstractMidiEncodeRule<SwitchType>
    {
        public override void Excuse()
        {
            lock (Project.MidiSection.Items)
            {
                foreach (var section in Project.MidiSection.Items.OfType<NY2MidiSection>().Where(section => !string.IsNullOrEmpty(section.Path.Value) && File.Exists(section.Path.Value)))
                {
                    EncodeMidiSectionConfig encodeConfig = new EncodeMidiSectionConfig(Project, section, ChannelModeType.Tone1);

                    // The earlier Ignore value is inverted and passed on, while the section's own
                    // flag is forced to false for encoding.
                    var isIgnore = encodeConfig.MidiSection.Ignore;
                    encodeConfig.MidiSection.Ignore = false;
                    EncodeFactory.EncodeMidFile(encodeConfig, this, !isIgnore);
                }
            }
        }

        /// <summary>
        /// Every argument, including isChangePlayTempo with its default of true, goes straight to
        /// the shared finishing rule.
        /// </summary>
        public override void EncodeFinally(NY2MidiSection section, List<byte> evDataBuffer, List<byte> otpDataBuffer, short[] sourceData, int midiTempo, long playTime, int alignmentAddressCount, Dictionary<byte, List<NY2ConverterMessage>> outputSignalMessage, bool isChangePlayTempo = true)
        {
            NY2CARule.Midi_Encode_Finally_Rule(Project, section, evDataBuffer, otpDataBuffer, sourceData, midiTempo, playTime, alignmentAddressCount, outputSignalMessage, isChangePlayTempo);
        }

        public NY2CARule_Tone2PatchAsTone1_Changed(QToneProject project) : base(project)
        {
        }
    }
}
