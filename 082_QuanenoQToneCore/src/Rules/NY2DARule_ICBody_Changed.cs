/*
 * Reacts to a change of IC by setting the chip's ROM size for the new IC and rerunning the channel
 * and Tone 1/Tone 2 patch option rules against it. It then recomputes voice ROM usage for MIDI
 * sections whose file exists and for mute sections with a mute above zero, ending with the total.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core.Rules;
using System.Linq;
using System.IO;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>对 IC 的更改产生的规则</summary>
    internal class NY2DARule_ICBody_Changed : AbstractRule<ICBody>
    {
        public NY2DARule_ICBody_Changed(QToneProject project)
            : base(project)
        {
        }
        
        #region V IRule

        /// <summary>执行该Rule注解所说明的工作内容</summary>
        public override void Excuse()
        {

            var option = Project.Option as NY2Option;
            if (option == null) return;

            // Value is the newly selected IC, so the ROM size is set before any usage is
            // recalculated against it.
            Project.Chip.RomSize = NY2DARule.ROMS.GetROMSize(Value);
            /// 通道功能
            NY2DARule.OPTION_Channel_Rule(Project, option);
            /// 音色配置
            NY2DARule.OPTION_PatchSetting_Rule(Project, option, Project.Tone1Patch.PatchSetting, false);
            NY2DARule.OPTION_PatchSetting_Rule(Project, option, Project.Tone2Patch.PatchSetting, true);
            /// 更新内容表内使用量。
            foreach (var section in Project.MidiSection.Items.OfType<NY2MidiSection>().Where(item => File.Exists(item.Path.Value)))
            {
                Project.CalculateVoiceRomSize(section);
            }
            foreach (var section in Project.MuteSection.Items.OfType<NY2MuteSection>().Where(item => item.Mute.Value > 0))
            {
                Project.CalculateVoiceRomSize(section);
            }
            Project.CaculateTotalRomSize();
        }
        #endregion
    }
}
