/*
 * A section play speed change is handed to the shared NY3B helper, which receives the project and
 * the affected section.
 */
using Quaneno.Core;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// 錄音檔轉換後播放速度變化
    /// </summary>
    internal class NY3CBRule_SectionPlaySpeedChanged : AbstractSectionRule<PlaySpeed>
    {
        public NY3CBRule_SectionPlaySpeedChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            GlobalRule_NY3B.SectionPlaySpeeeSection(Project, Section);
        }
    }
}
