/*
 * Reacts to the encoding channel mode changing by rechecking Tone 2's patch setting and the
 * Tone2EnvelopeAsTone1 option. It re-encodes every MIDI section whose source file exists, and
 * re-encodes mute data for sections with a non-zero mute. The encoder is handed this rule, and
 * EncodeFinally passes the resulting buffers to NY2DARule.Midi_Encode_Finally_Rule.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.MIDIConverter.NY2;
using Quaneno.QTone.Core.Rules;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>当编码模式发生改变时要产生的动作。</summary>
    internal class NY2DARule_Channel_Changed : AbstractMidiEncodeRule<ChannelModeType>
    {
        public NY2DARule_Channel_Changed(QToneProject project)
            : base(project)
        {
        }
        
        #region V IRule

        /// <summary>执行该Rule注解所说明的工作内容</summary>
        public override void Excuse()
        {
            var option = Project.Option as NY2Option;
            if (option == null) return;

            // The Tone 2 patch setting is captured before its rule runs; if the rule changes it,
            // the MIDI re-encode below is skipped for this call.
            var valueLock = Project.Tone2Patch.PatchSetting.Value;
            NY2DARule.OPTION_PatchSetting_Rule(Project, option, Project.Tone2Patch.PatchSetting, true);

            NY2DARule.OPTION_Tone2EnvelopeAsTone1_Rule(option);

            if (valueLock == Project.Tone2Patch.PatchSetting.Value)
            {
                // Locking the section list stops other code that locks the same list from changing
                // it during re-encoding.
                lock (Project.MidiSection.Items)
                {
                    foreach (var section in Project.MidiSection.Items
                        .OfType<NY2MidiSection>()
                        .Where(section => !string.IsNullOrEmpty(section.Path.Value) && File.Exists(section.Path.Value)))
                    {
                        var config = new EncodeMidiSectionConfig(Project, section, option.Channel.Value);
                        // Ignore is cleared so the section is encoded, and the third argument
                        // tells the encoder whether the section was not ignored before.
                        var nowIgnore = config.MidiSection.Ignore;
                        config.MidiSection.Ignore = false;
                        Factory.EncodeFactory.EncodeMidFile(config, this, !nowIgnore);
                    }

                }
            }
            foreach (var muteSection in Project.MuteSection.Items.OfType<NY2MuteSection>()
                .Where(section => section.Mute.Value != 0))
            {
                // The second argument is true only for Channel_2. Voice ROM is recomputed for each
                // re-encoded mute section, and the total is recomputed after each one.
                muteSection.ModifyEncodeData(Factory.EncodeFactory.EncodeMute(muteSection.Mute.Value, Value == ChannelModeType.Channel_2));
                Project.CalculateVoiceRomSize(muteSection);
                Project.CaculateTotalRomSize();
            }

        }

        public override void EncodeFinally(NY2MidiSection section, List<byte> evDataBuffer, List<byte> otpDataBuffer, short[] sourceData, int midiTempo, long playTime, int alignmentAddressCount, Dictionary<byte, List<NY2ConverterMessage>> outputSignalMessage, bool isChangePlayTempo = true)
        {
            NY2DARule.Midi_Encode_Finally_Rule(Project, section, evDataBuffer, otpDataBuffer, sourceData, midiTempo,
                playTime, alignmentAddressCount, outputSignalMessage, isChangePlayTempo);
        }


        #endregion
    }
}
