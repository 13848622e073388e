/*
 * When a step's section changes, the step's output signal list and its value are refreshed for
 * each NY3 pin, and then the total ROM size is recomputed.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// 區段改變,修改步驟區段輸出訊號清單
    /// </summary>
    internal class NY3CBRule_StepSectionChanged : AbstractStepRule<NY3Section>
    {
        public NY3CBRule_StepSectionChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            foreach (var pin in OptionFactory.GetPins<NY3Pin>(Project.Pins))
            {
                // For each pin, the list is rebuilt before the signal value is updated.
                GlobalRule_NY3B.ModifyOutputSignalList_1(Project.Chip.ICSeries, Step, pin.Value);
                GlobalRule_NY3B.ModifyOutputSignal(Step, pin.Key);
            }
            Project.CaculateTotalRomSize();
        }
    }
}
