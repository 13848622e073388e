/*
 * Re-encodes an NY2 MIDI section after its path changes, or empties it when the path names no
 * file. Excuse locks the section, cancels any encode in progress and waits for it to stop. It then
 * hands an EncodeMidiSectionConfig in HA_2TONE_MERGE1 channel mode to EncodeFactory, with this
 * rule as the IMidiEncodeRule. EncodeFinally passes the encoder's results unchanged to
 * NY2BARule.Midi_Encode_Finally_Rule.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.MIDIConverter.NY2;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Quaneno.QTone.Core.Rules
{
    class NY2BARule_MidiSectionPath_Changed : AbstractSectionRule<string>, IMidiEncodeRule
    {

        protected CultureInfo CultureInfo { get; private set; }

        public NY2BARule_MidiSectionPath_Changed(QToneProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // Locking the section keeps two rule runs from changing the same section at once.
            lock (Section)
            {

                if (Section is NY2MidiSection section)
                {
                    section.Configure?.Cancel();

                    // The wait depends on the new Value being non-empty, while the file test below
                    // reads section.Path.Value.
                    if (!String.IsNullOrEmpty(Value))
                    {
                        SpinWait.SpinUntil(() => section.IsEncodeing == false);

                    }

                    if (File.Exists(section.Path.Value))
                    {
                        var config = new EncodeMidiSectionConfig(Project, section, ChannelModeType.HA_2TONE_MERGE1);
                        // The section's Ignore flag is saved and cleared before encoding. Its old
                        // value, negated, becomes the third argument, so a section that was
                        // ignored is encoded with false there.
                        var sectionIgnore = config.Section.Ignore;
                        config.Section.Ignore = false;
                        EncodeFactory.EncodeMidFile(config, this, !sectionIgnore);

                    }
                    else
                    {
                        // Without a file, the encoded data is replaced by empty buffers, three
                        // zeros and an empty message map. The section is then removed, and its ROM
                        // size recomputed.
                        section.ModifyEncodeData(
                            new byte[] { },
                            new byte[] { },
                            new short[] { }, 0, 0, 0,
                            new Dictionary<byte, List<NY2ConverterMessage>>()
                            );
                        GlobalRule.RemoveSection(Project, Section);
                        Project.CalculateVoiceRomSize(section);
                    }


                }
            }
        }

        /// <summary>
        /// The IMidiEncodeRule member. It adds nothing of its own and passes every argument
        /// through, together with the project.
        /// </summary>
        public void EncodeFinally(NY2MidiSection section, List<byte> evDataBuffer, List<byte> otpDataBuffer, short[] sourceData, int midiTempo, long playTime, int alignmentAddressCount, Dictionary<byte, List<NY2ConverterMessage>> outputSignalMessage, bool isChangePlayTempo = true)
        {
            NY2BARule.Midi_Encode_Finally_Rule(Project, section, evDataBuffer, otpDataBuffer, sourceData, midiTempo, playTime, alignmentAddressCount, outputSignalMessage, isChangePlayTempo);
        }
    }
}
