using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// 上电播放开关改变时，重新执行相关规则。 Re-run the related rules when a power-on play switch changes.
    /// </summary>
    internal class NY4BBRule_PowerOnPlayChanged : AbstractRule<SwitchType>
    {
        /// <summary>
        /// 初始化 NY4BBRule_PowerOnPlayChanged 类的新实例。 Initialize the new instance of NY4BBRule_PowerOnPlayChanged class.
        /// </summary>
        /// <param name="project">工程文件。 Project File.</param>
        public NY4BBRule_PowerOnPlayChanged(QSpeechProject project)
            : base(project)
        {
        }

        /// <summary>
        /// 执行计算相关参数 Excute
        /// </summary>
        public override void Excuse()
        {
            var option = Project.Option as NY4Option;

            // Only the loop and interrupt options of the changed power-on play switch, first or
            // second mode, are revalidated.
            if (option.PowerOnPlay.Equals(Option))
            {
                NY4BBRule.OPTION_PowerOnLoopRule(option);
                NY4BBRule.OPTION_POPInterruptRule(option);
            }

            if (option.PowerOnPlay_2nd.Equals(Option))
            {
                NY4BBRule.OPTION_PowerOnLoop_2ndRule(option);
                NY4BBRule.OPTION_POPInterrupt_2ndRule(option);
            }

            // The play range comes before the sentence rules because they and the step table
            // depend on it.
            NY4BBRule.POPRangeRule(Project);
            NY4BBRule.SentenceRule(Project);
            NY4BBRule.Sentence2ndRule(Project);
            NY4BBRule.OKYStepTableRule(Project);
        }
    }
}
