/*
 * Replaces a voice section in a project, given an object array of the project, the old section and
 * its replacement. The old section's Index chooses the position, and any other array shape or type
 * returns without any change.
 */
using Quaneno.QTone.Core;

namespace Quaneno.QTone.Command
{
    /// <summary>
    /// Voice 修改命令
    /// </summary>
    class ModifyVoiceSectionCommand : ICommands
    {
        /// <summary>
        /// 執行命令
        /// </summary>
        /// <param name="parameter">傳遞參數</param>
        public override void Execute(object parameter)
        {
            // 檢查傳遞資料是否相符
            if (!(parameter is object[] p) || p.Length != 3) return;
            // 檢查傳遞資料是否為空值
            if (!(p[0] is QToneProject qToneProject)) return;
            if (!(p[1] is NY2VoiceSection oldVoiceSection)) return;
            if (!(p[2] is NY2VoiceSection newVoiceSection)) return;
            // 修改完整性
            qToneProject.ModifyVoiceSection(oldVoiceSection.Index, newVoiceSection);
        }
    }
}
