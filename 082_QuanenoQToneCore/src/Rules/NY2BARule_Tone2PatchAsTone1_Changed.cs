/*
 * When the "Tone2 used as Tone1" switch changes, this rule re-encodes each NY2 MIDI section that
 * has a non-empty path to an existing file. It uses Speech channel mode through
 * EncodeFactory.EncodeMidFile and passes this rule in. EncodeFinally forwards the encode results,
 * with the project, to NY2BARule.Midi_Encode_Finally_Rule.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.MIDIConverter.NY2;
using Quaneno.QTone.Core.Factory;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    /// MIDI 編碼時 Tone2 當 Tone1 使用 變更事件
    /// </summary>
    internal class NY2BARule_Tone2PatchAsTone1_Changed : AbstractMidiEncodeRule<SwitchType>
    {
        public override void Excuse()
        {
            // The loop runs while holding the lock on the Items collection, so other code locking
            // it waits until every section is encoded.
            lock (this.Project.MidiSection.Items)
            {
                // Sections without a path, or whose file does not exist on disk, are filtered out
                // lazily inside the lock.
                var allMidiSection = this.Project.MidiSection.Items.
                    OfType<NY2MidiSection>().
                    Where(section => !string.IsNullOrEmpty(section.Path.Value) && System.IO.File.Exists(section.Path.Value));

                foreach (var section in allMidiSection)
                {
                    var encodeMidiSectionConfig = new EncodeMidiSectionConfig(this.Project, section, ChannelModeType.Speech);
                    // The original Ignore value is saved, then cleared before encoding and left
                    // cleared. Its negation is passed to EncodeMidFile.
                    bool isOriginIgnore = encodeMidiSectionConfig.MidiSection.Ignore;
                    encodeMidiSectionConfig.MidiSection.Ignore = false;
                    EncodeFactory.EncodeMidFile(encodeMidiSectionConfig, this, !isOriginIgnore);
                }
            }
        }

        public override void EncodeFinally(NY2MidiSection section, List<byte> evDataBuffer, List<byte> otpDataBuffer, short[] sourceData, int midiTempo, long playTime, int alignmentAddressCount, Dictionary<byte, List<NY2ConverterMessage>> outputSignalMessage, bool isChangePlayTempo = true)
        {
            // The call adds the project and passes every other argument through as received.
            NY2BARule.Midi_Encode_Finally_Rule(this.Project, section, evDataBuffer, otpDataBuffer, sourceData, midiTempo, playTime, alignmentAddressCount, outputSignalMessage, isChangePlayTempo);
        }

        /// <summary>
        /// The constructor only hands the project to the base class.
        /// </summary>
        public NY2BARule_Tone2PatchAsTone1_Changed(QToneProject project) : base(project)
        { }
    }
}
