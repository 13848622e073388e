/*
 * Responds to a change of one pin's IO mode; the pin is given by this.Pin. It first reapplies that
 * pin's output signal, trigger mode, debounce and input type rules. Then it runs the option rules
 * that look at all pins, corrects the sentences, and recomputes output types for both the None and
 * Continue pins. Finally it updates every sentence step's output signals for the changed pin. The
 * option is cast directly and pinItem is indexed by this.Pin, so the project must use an NY3Option
 * and contain that pin.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// [規則] 20220329 下午 01:34:22 插腳 IO模式變更
    /// </summary>
    internal class NY3BBRule_IOModeChanged :
        AbstractPinRule<PinIoModeType>
    {
       #region 建構方法

        /// <summary>
        /// Only forwards the project; the pin and the old and new IO values are set on the base
        /// before Excuse.
        /// </summary>
        public NY3BBRule_IOModeChanged(QSpeechProject project)
            : base(project)
        {
        }
        #endregion

        /// <summary>
        /// The pin-level rules run before the option-wide ones, so those see the changed pin
        /// already updated.
        /// </summary>
        public override void Excuse()
        {
            #region 宣告
            
            //選項
             NY3Option option = (NY3Option)this.Project.Option;
             // Pins are collected as NY3Pin by OptionFactory; every later lookup of this.Pin goes
             // through this dictionary.
             Dictionary<PinType, NY3Pin> pinItem =
                 OptionFactory.GetPins<NY3Pin>(this.Project.Pins);
            NY3BBRule.PIN_OutputSignalRule(
                 pinItem[this.Pin],
                 option);

            NY3BBRule.PIN_TriggerModeRule(option, pinItem[this.Pin]);
            NY3BBRule.PIN_DebounceRule(pinItem[this.Pin]);
            NY3BBRule.PIN_InputTypeRule(pinItem[this.Pin]);
            NY3BBRule.OPTION_PowerOnPlayRule(option, pinItem);
            NY3BBRule.OPTION_OKYSentenceSeqRule(option, pinItem);
            NY3BBRule.OPTION_InternalFeedbackRule(option, pinItem);

            //修正語句落差
            NY3BBRule.SentencesRule(this.Project);

            //更正輸出類型
            NY3BBRule.PIN_OutputTypeRule(PinType.None, this.Project);
            // Both fixed pins are recomputed whichever pin changed, and SentenceRule runs only
            // after both output types are set.
            NY3BBRule.PIN_OutputTypeRule(PinType.Continue, this.Project);
            NY3BBRule.SentenceRule(this.Project);


            //輸入類型
             if (this.ExValue != this.Value)
             {
                // Only when the IO mode actually changed: Output maps to NegativeLogic and any
                // other mode to PositiveLogic. The run-all rule passes equal Value and ExValue, so
                // a full rerun skips this reset.
                pinItem[this.Pin].InputOption.InputType
                    .Value = pinItem[this.Pin].IO.Value == PinIoModeType.Output ?
                    PinInputType.NegativeLogic : PinInputType.PositiveLogic;
             }

            //輸入輸出模式改變影響的語句訊號
            foreach (var sentences in this.Project.Sentences.Items)
            {
                foreach (var step in sentences.Value)
                {
                    // Rebuilds the changed pin's signal list for each step of each sentence table,
                    // keyed by the table's key.
                    NY3BBRule.ModifyOutputSignalList
                        (step, pinItem[this.Pin], sentences.Key, option);

                    if (this.Project.RuleEnable)
                    {
                        // The step's chosen signal for this pin is adjusted only while RuleEnable
                        // is set.
                        NY3BBRule.ModifyOutputSignal
                            (pinItem[this.Pin], step, sentences.Key);
                    }
                }
            }
            #endregion
        }
    }
}
