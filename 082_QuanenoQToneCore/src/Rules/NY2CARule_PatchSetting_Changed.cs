/*
 * Re-encodes, as Tone1, every NY2 MIDI section whose path is set and names an existing file, and
 * holds a lock on the section list for the whole pass. Each section goes through
 * EncodeFactory.EncodeMidFile with this rule passed in. EncodeFinally forwards its arguments
 * unchanged to NY2CARule.Midi_Encode_Finally_Rule.
 */
using System.Xml.Serialization;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.MIDIConverter.NY2;
using Quaneno.QTone.Core.Factory;
using Quaneno.QTone.Core.Rules;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    internal class NY2CARule_PatchSetting_Changed : AbstractMidiEncodeRule<PatchSettingType>
    {
        public NY2CARule_PatchSetting_Changed(QToneProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            lock (Project.MidiSection.Items)
            {
                // Sections without a path, or whose file is missing, are skipped silently.
                foreach (var section in Project.MidiSection.Items.OfType<NY2MidiSection>().Where(section => !string.IsNullOrEmpty(section.Path.Value) && File.Exists(section.Path.Value)))
                {
                    EncodeMidiSectionConfig encodeConfig = new EncodeMidiSectionConfig(Project, section, ChannelModeType.Tone1);

                    // Ignore is saved before it is cleared, so a section that was ignored is
                    // encoded with false as the last argument. The flag stays false afterwards.
                    var isIgnore = encodeConfig.MidiSection.Ignore;
                    encodeConfig.MidiSection.Ignore = false;
                    EncodeFactory.EncodeMidFile(encodeConfig, this, !isIgnore);
                }
            }
        }

        public override void EncodeFinally(NY2MidiSection section, List<byte> evDataBuffer, List<byte> otpDataBuffer, short[] sourceData, int midiTempo, long playTime, int alignmentAddressCount, Dictionary<byte, List<NY2ConverterMessage>> outputSignalMessage, bool isChangePlayTempo = true)
        {
            NY2CARule.Midi_Encode_Finally_Rule(Project, section, evDataBuffer, otpDataBuffer, sourceData, midiTempo, playTime, alignmentAddressCount, outputSignalMessage, isChangePlayTempo);
        }
    }
}
