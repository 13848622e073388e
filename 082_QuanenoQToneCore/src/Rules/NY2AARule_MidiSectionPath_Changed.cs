/*
 * Re-encodes a MIDI section after its path changes, or clears and removes it when no file exists
 * at the path. Under the section's lock it cancels any running encode, waits for IsEncodeing to
 * clear, then builds an EncodeMidiSectionConfig with ChannelModeType.LinearModeSix and passes it
 * with this rule to EncodeFactory.EncodeMidFile. EncodeFinally forwards the encoded buffers,
 * tempo, play time, alignment count and output-signal messages to
 * NY2AARule.Midi_Encode_Finally_Rule.
 */
using Quaneno.Core;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Quaneno.QTone.Core.Factory;
using Quaneno.QTone.Core.Rules;
using Quaneno.MIDIConverter.NY2;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core.Rules
{
    internal class NY2AARule_MidiSectionPath_Changed : AbstractSectionRule<string>, IMidiEncodeRule
    {
        public NY2AARule_MidiSectionPath_Changed(QToneProject project) : base(project)
        {

        }
        public override void Excuse()
        {
            lock (Section)
            {
                if (Section is NY2MidiSection section)
                {
                    section.Configure?.Cancel();
                    // This tests the new Value rather than Path.Value, so an empty new path skips
                    // the wait.
                    if (!string.IsNullOrEmpty(Value))
                    {
                        SpinWait.SpinUntil(() =>
                        {
                            return !section.IsEncodeing;
                        });
                    }

                    if (File.Exists(section.Path.Value))
                    {
                        var configure = new EncodeMidiSectionConfig(this.Project, section, ChannelModeType.LinearModeSix);
                        // The section's Ignore flag is read, cleared before encoding, and its
                        // former value passed inverted as the last argument. A section that was
                        // ignored is therefore encoded with that argument false.
                        var isIgnore = configure.Section.Ignore;
                        configure.Section.Ignore = false;
                        EncodeFactory.EncodeMidFile(configure, this, !isIgnore);
                    }
                    else
                    {
                        section.ModifyEncodeData(
                          new byte[0] { }, new byte[0] { }, new short[0] { },
                          0, 0L, 0, new Dictionary<byte, List<NY2ConverterMessage>>());
                        GlobalRule.RemoveSection(this.Project, Section);
                        this.Project.CalculateVoiceRomSize(section);
                    }
                }
            }

        }
        public void EncodeFinally(NY2MidiSection section, List<byte> evDataBuffer, List<byte> otpDataBuffer, short[] sourceData, int midiTempo, long playTime, int alignmentAddressCount, Dictionary<byte, List<NY2ConverterMessage>> outputSignalMessage, bool isChangePlayTempo = true)
        {
            NY2AARule.Midi_Encode_Finally_Rule(this.Project, section, evDataBuffer, otpDataBuffer, sourceData, midiTempo, playTime, alignmentAddressCount, outputSignalMessage, isChangePlayTempo);
        }
    }
}
