/*
 * Reacts to a patch setting change by rechecking Tone 2's patch setting. When that check leaves
 * the setting as it was, every MIDI section whose source path is non-empty and whose file exists
 * is re-encoded. The encoder is handed this rule, and EncodeFinally passes the encoded buffers to
 * NY2DARule.Midi_Encode_Finally_Rule.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.MIDIConverter.NY2;
using Quaneno.QTone.Core.Rules;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>当声音性质属性发生改变的时候产生的规则</summary>
    internal class NY2DARule_PatchSetting_Changed : AbstractMidiEncodeRule<PatchSettingType>
    {
        public NY2DARule_PatchSetting_Changed(QToneProject project) : base(project)
        {
        
        }

        #region V IRule

        /// <summary>执行该Rule注解所说明的工作内容</summary>
        public override void Excuse()
        {
            var option = Project.Option as NY2Option;
            if (option == null) return;
            // 检查/调整可用的值 记录锁
            var valueLock = Project.Tone2Patch.PatchSetting.Value;
            // The IC and channel rules make the same call with true for Tone2Patch. Here only that
            // setting is rechecked; Tone 1's setting is not.
            NY2DARule.OPTION_PatchSetting_Rule(Project, option, Project.Tone2Patch.PatchSetting, true);
            // 重新编码处理 如果需要【不重新编码】的，早在子规则中处理。
            if (valueLock == Project.Tone2Patch.PatchSetting.Value)
            {
                lock(Project.MidiSection.Items)
                {
                    foreach (var section in Project.MidiSection.Items.OfType<NY2MidiSection>()
                        .Where(section => !string.IsNullOrEmpty(section.Path.Value) && File.Exists(section.Path.Value)))
                    {
                        var config = new EncodeMidiSectionConfig(Project, section, option.Channel.Value);
                        // Ignore is cleared before encoding so the section is encoded. The third
                        // argument tells the encoder whether the section was not ignored before.
                        var nowIgnore = config.MidiSection.Ignore;
                        config.MidiSection.Ignore = false;
                        Factory.EncodeFactory.EncodeMidFile(config, this, !nowIgnore);
                    }
                }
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
