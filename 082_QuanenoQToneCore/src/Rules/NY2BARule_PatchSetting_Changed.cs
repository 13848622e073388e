/*
 * When the MIDI patch setting changes, this rule re-encodes every NY2 MIDI section that has a path
 * set and whose file exists. Each section is encoded in Speech channel mode through
 * EncodeFactory.EncodeMidFile, with this rule passed as an argument. EncodeFinally forwards the
 * encoded buffers and timing values, together with the project, to
 * NY2BARule.Midi_Encode_Finally_Rule.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.MIDIConverter.NY2;
using Quaneno.QTone.Core.Factory;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    /// MIDI 編碼時 Patch 設定 變更事件
    /// </summary>
    internal class NY2BARule_PatchSetting_Changed : AbstractMidiEncodeRule<Quaneno.Core.PatchSettingType>
    {
        public NY2BARule_PatchSetting_Changed(QToneProject project) : base(project)
        { }

        public override void Excuse()
        {
            // Locking on Items holds off other code that locks the same collection while the
            // sections are filtered and encoded.
            lock (this.Project.MidiSection.Items)
            {
                // Sections with an empty path or a missing file are skipped. The filter is lazy,
                // so it is evaluated inside the lock as the loop runs.
                var allMidiSection = this.Project.MidiSection.Items.
                    OfType<NY2MidiSection>().
                    Where(section => !string.IsNullOrEmpty(section.Path.Value) && System.IO.File.Exists(section.Path.Value));

                foreach (var section in allMidiSection)
                {
                    var encodeMidiSectionConfig = new EncodeMidiSectionConfig(this.Project, section, ChannelModeType.Speech);
                    // Ignore is forced to false before encoding and is not restored in this
                    // method. The negated original value goes to EncodeMidFile as its third
                    // argument.
                    bool isOriginIgnore = encodeMidiSectionConfig.MidiSection.Ignore;
                    encodeMidiSectionConfig.MidiSection.Ignore = false;
                    EncodeFactory.EncodeMidFile(encodeMidiSectionConfig, this, !isOriginIgnore);
                }
            }
        }

        public override void EncodeFinally(NY2MidiSection section, List<byte> evDataBuffer, List<byte> otpDataBuffer, short[] sourceData, int midiTempo, long playTime, int alignmentAddressCount, Dictionary<byte, List<NY2ConverterMessage>> outputSignalMessage, bool isChangePlayTempo = true)
        {
            // Every argument, including isChangePlayTempo, is passed through unchanged.
            NY2BARule.Midi_Encode_Finally_Rule(this.Project, section, evDataBuffer, otpDataBuffer, sourceData, midiTempo, playTime, alignmentAddressCount, outputSignalMessage, isChangePlayTempo);
        }
    }
}
