/*
 * Handles a request to delete a sound section by passing the project and the section set on this
 * rule to GlobalRule.RemoveSection, which does all the work.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core.Rules;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>当需要删除声音项目时产生的规则类</summary>
    internal class NY2CARule_RemoveSection : AbstractSectionRule<NY2Section>
    {
        public NY2CARule_RemoveSection(QToneProject project) : base(project)
        {
        }

        #region V IRule

        /// <summary>执行该Rule注解所说明的工作内容</summary>
        public override void Excuse()
        {
            GlobalRule.RemoveSection(Project, Section);
        }
        

        #endregion
    }
}
