/*
 * Handles a section's play speed change by forwarding the project and the section set on this rule
 * to GlobalRule.SectionPlaySpeeeSection; no other work is done here.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>当项目播放速度改变时产生的规则类</summary>
    internal class NY2CARule_SectionPlaySpeedChanged : AbstractSectionRule<PlaySpeed>
    {
        public NY2CARule_SectionPlaySpeedChanged(QToneProject project)
            : base(project)
        {
        }

        #region V IRule

        /// <summary>执行该Rule注解所说明的工作内容</summary>
        public override void Excuse()
        {
            GlobalRule.SectionPlaySpeeeSection(Project, Section);
        }

        #endregion
    }
}
