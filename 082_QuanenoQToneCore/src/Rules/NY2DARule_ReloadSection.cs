/*
 * Re-encodes MIDI sections whose source files changed on disk, then recalculates the project's
 * total ROM size. Each selected section is encoded through EncodeFactory.EncodeMidFile with this
 * rule as the callback. EncodeFinally forwards the encoded buffers, tempo, play time and
 * output-signal messages to NY2DARule.Midi_Encode_Finally_Rule.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.MIDIConverter.NY2;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    ///     重載編輯Midi區塊規則
    /// </summary>
    internal class NY2DARule_ReloadSection : AbstractMidiEncodeRule<string>
    {
        public NY2DARule_ReloadSection(QToneProject project)
            : base(project)
        {
        }

        public override void Excuse()
        {
            var option = Project.Option as NY2Option;
            if (option == null)
            {
                return;
            }

            #region 賦值Midi

            lock (Project.MidiSection.Items)
            {
                // Holding a lock on the section list, selects NY2 MIDI sections with a non-virtual
                // path to an existing file. Only files whose last write time differs from the
                // stored LastWriteTime are kept, and any difference, earlier or later, counts as a
                // change.
                foreach (var sectionItemTypeNy2 in
                    Project.MidiSection.Items.OfType<NY2MidiSection>().Where(sectionItemTypeNy2 =>
                        !sectionItemTypeNy2.IsVirtualPath && File.Exists(sectionItemTypeNy2.Path.Value)).Where(
                            sectionItemTypeNy2 =>
                                File.GetLastWriteTime(sectionItemTypeNy2.Path.Value) !=
                                sectionItemTypeNy2.LastWriteTime))
                {
                    var config = new EncodeMidiSectionConfig(Project, sectionItemTypeNy2, option.Channel.Value);
                    // Ignore is forced to false for the encode, and the negation of its previous
                    // value goes in as the last argument.
                    var isIgnore = config.Section.Ignore;
                    config.Section.Ignore = false;
                    EncodeFactory.EncodeMidFile(config, this, !isIgnore);
                }
            }

            #endregion

            Project.CaculateTotalRomSize();
        }

        public override void EncodeFinally(NY2MidiSection section, List<byte> evDataBuffer, List<byte> otpDataBuffer,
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
