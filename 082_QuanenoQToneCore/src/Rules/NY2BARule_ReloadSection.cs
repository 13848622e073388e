/*
 * Re-encodes each NY2 MIDI and voice section whose file's last write time differs from the time
 * stored on the section, then recomputes the total ROM size. MIDI sections are scanned first under
 * a lock on the MIDI items, then voice sections under a lock on the voice items. Sections with a
 * virtual path or a missing file are skipped. The rule is handed to EncodeFactory for both kinds,
 * so it supplies both EncodeFinally overloads.
 */
using Quaneno.Audio;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.MIDIConverter.NY2;
using Quaneno.QTone.Core.Factory;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    /// The MIDI EncodeFinally overrides the base class, while the voice one implements
    /// IVoiceEncodeRule.
    /// </summary>
    class NY2BARule_ReloadSection : AbstractMidiEncodeRule<String>, IVoiceEncodeRule
    {
        public NY2BARule_ReloadSection(QToneProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // The lock is on the whole collection, not on each section as in the path change
            // rules. No running encode is cancelled or awaited here.
            lock (Project.MidiSection.Items)
            {

                foreach (var item in Project.MidiSection.Items.OfType<NY2MidiSection>())
                {
                    // Virtual-path sections have no file of their own to compare, so they are
                    // never reloaded here.
                    if (!item.IsVirtualPath)
                    {
                        if (File.Exists(item.Path.Value))
                        {
                            var fileTime = File.GetLastWriteTime(item.Path.Value);
                            // Any difference counts, earlier or later. For example, a file
                            // replaced by an older copy still differs from the stored time and is
                            // re-encoded.
                            if (item.LastWriteTime != fileTime)
                            {

                                var result = new EncodeMidiSectionConfig(Project, item, ChannelModeType.HA_2TONE_MERGE1);
                                // As in the path change rules, Ignore is cleared for the encode,
                                // and its previous value, negated, is the third argument.
                                var previewIgnore = result.Section.Ignore;
                                result.Section.Ignore = false;
                                EncodeFactory.EncodeMidFile(result, this, !previewIgnore);
                            }
                        }
                    }
                }
            }

            lock (Project.VoiceSection.Items)
            {

                foreach (var item in Project.VoiceSection.Items.OfType<NY2VoiceSection>())
                {
                    if (!item.IsVirtualPath)
                    {
                        if (File.Exists(item.Path.Value))
                        {
                            var fileTime = File.GetLastWriteTime(item.Path.Value);
                            // Same test as for MIDI. A voice section whose file time matches is
                            // left alone.
                            if (item.LastWriteTime != fileTime)
                            {
                                var result = new EncodeVoiceSectionConfig(Project, item);
                                var previewIgnore = result.Section.Ignore;
                                result.Section.Ignore = false;
                                Quaneno.QTone.Core.Factory.EncodeFactory.EncodeVoiceFile(result, this, !previewIgnore);
                            }
                        }
                    }
                }
            }
            // Runs once after both loops and outside both locks, whether or not any section was
            // re-encoded.
            Project.CaculateTotalRomSize();
        }

        /// <summary>
        /// Passes the MIDI encode results unchanged, with the project, to the shared finishing
        /// rule.
        /// </summary>
        public override void EncodeFinally(NY2MidiSection section, List<byte> evDataBuffer, List<byte> otpDataBuffer, short[] sourceData, int midiTempo, long playTime, int alignmentAddressCount, Dictionary<byte, List<NY2ConverterMessage>> outputSignalMessage, bool isChangePlayTempo = true)
        {
            NY2BARule.Midi_Encode_Finally_Rule(Project, section, evDataBuffer, otpDataBuffer, sourceData, midiTempo, playTime, alignmentAddressCount, outputSignalMessage, isChangePlayTempo);
        }

        /// <summary>
        /// Passes the voice encode result unchanged, with the project, to the shared finishing
        /// rule.
        /// </summary>
        public void EncodeFinally(NY2VoiceSection section, NY3EncodingResult result, bool isChangePlaySpeed = true)
        {
            NY2BARule.Voice_Encode_Finally_Rule(Project, section, result, isChangePlaySpeed);
        }
    }

}
