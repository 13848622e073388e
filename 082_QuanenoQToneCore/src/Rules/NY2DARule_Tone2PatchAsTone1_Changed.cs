/*
 * Reacts to the Tone2PatchAsTone1 switch changing by re-encoding every MIDI section whose path is
 * non-empty and whose file exists. Unlike the patch and channel rules, it does no patch setting
 * check first. EncodeFinally passes each encoding result to NY2DARule.Midi_Encode_Finally_Rule.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.MIDIConverter.NY2;
using Quaneno.QTone.Core.Rules;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>当音高内容编码是否使用音色内容时触发的规则</summary>
    internal class NY2DARule_Tone2PatchAsTone1_Changed : AbstractMidiEncodeRule<SwitchType>
    {
        #region V IRule

        /// <summary>执行该Rule注解所说明的工作内容</summary>
        public override void Excuse()
        {
            var option = Project.Option as NY2Option;
            if (option == null) return;
            // Locking the section list holds off other code that locks the same list while the
            // sections are re-encoded.
            lock (Project.MidiSection.Items)
            {
                foreach (var section in Project.MidiSection.Items.OfType<NY2MidiSection>()
                    .Where(section => !string.IsNullOrEmpty(section.Path.Value) && File.Exists(section.Path.Value)))
                {
                    var config = new EncodeMidiSectionConfig(Project, section, option.Channel.Value);
                    // Ignore is saved and cleared so the section is always encoded; !nowIgnore
                    // tells the encoder whether the section had been included before.
                    var nowIgnore = config.MidiSection.Ignore;
                    config.MidiSection.Ignore = false;
                    Factory.EncodeFactory.EncodeMidFile(config, this, !nowIgnore);
                }
            }
        }

        public override void EncodeFinally(NY2MidiSection section, List<byte> evDataBuffer, List<byte> otpDataBuffer, short[] sourceData, int midiTempo, long playTime, int alignmentAddressCount, Dictionary<byte, List<NY2ConverterMessage>> outputSignalMessage, bool isChangePlayTempo = true)
        {
            NY2DARule.Midi_Encode_Finally_Rule(Project, section, evDataBuffer, otpDataBuffer, sourceData, midiTempo,
                playTime, alignmentAddressCount, outputSignalMessage, isChangePlayTempo);
        }


        #endregion
        /// <summary>当音高内容编码是否使用音色内容时触发的规则</summary>
        public NY2DARule_Tone2PatchAsTone1_Changed(QToneProject project) : base(project)
        {
        
        }
    }
}
