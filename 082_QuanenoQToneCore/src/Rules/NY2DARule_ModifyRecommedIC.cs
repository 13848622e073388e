/*
 * Re-checks the selected IC against the chip's list of ICs through GlobalRule.ModifyRecommedIC,
 * passing NY2DARule.ROMS.GetROMSize as the ROM size lookup.
 */
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>系统当前选中的IC允许的功能列表~已经存在的数据</summary>
    internal class NY2DARule_ModifyRecommedIC : IRule
    {
        protected QToneProject Project { get; }

        public NY2DARule_ModifyRecommedIC(QToneProject project)
        {
            Project = project;
        }

        #region V IRule

        /// <summary>执行该Rule注解所说明的工作内容</summary>
        public void Excuse()
        {
            // Only when that call returns false is voice ROM usage recomputed for every voice
            // section, followed by the total.
            if (!GlobalRule.ModifyRecommedIC(
                Project.Chip, Project.Chip.List.Keys.ToList(), 
                NY2DARule.ROMS.GetROMSize))
            {
                foreach (var item in Project.VoiceSection.Items)
                {
                    Project.CalculateVoiceRomSize(item);
                }
                Project.CaculateTotalRomSize();
            }
        }
        

        #endregion
    }
}
