/*
 * Checks a new NY6 section path before it is applied, and only when the file exists. A non-null
 * result from IsDuplicatedFile raises an Exception whose message is built from error code E0005,
 * the new path and that result. Otherwise the file is passed to EncodeFactory.IsSupportFile with
 * the chip and tool id.
 */
using System;
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// 路徑規則 for NY6
    /// </summary>
    internal class NY6Rule_BeforeSectionPathChanged : AbstractSectionRule<string>
    {
        /// <summary>
        /// 實例化 規則
        /// </summary>
        /// <param name="project">專案設定</param>
        public NY6Rule_BeforeSectionPathChanged(VoiceSectionProject project) : base(project) { }

        /// <summary>
        /// 執行規則
        /// </summary>
        public override void Excuse()
        {
            // 若檔案存在
            if (System.IO.File.Exists(Value) == true)
            {
                // 檢查重複
                string result = Project.VoiceSection.IsDuplicatedFile(Value);

                // A null result means no duplicate was reported. The return value of IsSupportFile
                // is not used here.
                if (result != null)
                    throw new Exception(MessageFactory.GetMaessage(Collection.ErrorCode.E0005, Value, result));
                else
                    EncodeFactory.IsSupportFile(Value, Project.Info.Chip.Value, Project.VoiceSection.ToolId);
            }
        }

    }

}
