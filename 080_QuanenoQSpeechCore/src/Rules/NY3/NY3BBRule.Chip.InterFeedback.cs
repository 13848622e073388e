/*
 * Reapplies the NY3 pin and option rules after the internal feedback option changes. It reads the
 * project's NY3 option and the None and Continue pins, and builds a dictionary that holds only the
 * pins whose value is an NY3Pin. If the option or either of those two pins is absent, it returns
 * and changes nothing. Otherwise it calls the static NY3BBRule helpers in a fixed order: IO mode,
 * option rules, trigger mode, sentence correction, then output signal and output type. It ends by
 * rebuilding every sentence step's output signal list for both the None and Continue pins.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// 2021/12/1 上午 08:39:37 YPXA - 晶片訂製 - 內部回授 
    /// </summary>
    class NY3BBRule_InterFeedbackChanged :
        AbstractRule<InternalFeedbackType>
    {
        #region 建構方法
        /// <summary>
        /// Only hands the project to the base class; Value, ExValue and Option are set on the
        /// instance by the caller before Excuse runs.
        /// </summary>
        public NY3BBRule_InterFeedbackChanged(QSpeechProject project)
            : base(project)
        {
        }

        #endregion


        #region 實作方法 -- Excuted
        /// <summary>
        /// 20211201 上午 08:45:29 服務執行
        /// </summary>
        public override void Excuse()
        {
            #region 宣告

            #region 找出選項

            //選項 -- 晶片訂製
            NY3Option option = this.Project.Option as NY3Option;

            //插腳 - 無
            NY3Pin pinNone = this.Project.Pins.ContainsKey(PinType.None) ?
                this.Project.Pins[PinType.None] as NY3Pin : null;

            //插腳 - 語句接續(對應JP1)
            NY3Pin pinContinue = this.Project.Pins.ContainsKey(PinType.Continue) ?
                this.Project.Pins[PinType.Continue] as NY3Pin : null;

            //插腳
            Dictionary<PinType, NY3Pin> PinItem =
                 this.Project.Pins
                     .ToDictionary(item => item.Key, item => item.Value as NY3Pin)
                     .Where(item => item.Value != null)
                     .ToDictionary(item => item.Key, item => item.Value);

            //此規則為晶片訂製 故檢查若有空值都返回
            if (new object[] { option, pinNone, pinContinue }.Any(item => item == null) == true)
            {
                // The rule needs both fixed pins as NY3Pin and an NY3Option, so any other project
                // is left untouched.
                return;
            }
            #endregion

            #endregion

            #region 若更動選項

            //輸入輸出模式
            foreach (var pin in PinItem)
            {
                // Runs once per entry in PinItem, so pins whose value is not an NY3Pin were
                // already dropped by the filter above.
                NY3BBRule.
                 PIN_IOModeRule(option , pin.Value);
            }

            //語句接續範例
             NY3BBRule.OPTION_OKYSentenceSeqRule
                 (option, PinItem);

            //開機自動播放
             NY3BBRule.OPTION_PowerOnPlayRule
                 (option, PinItem);

            //上緣觸發
             NY3BBRule.OPTION_ToogleOnOffRule
                (option);

            //觸發模式
            foreach (var pin in PinItem)
            {
                // Trigger modes are recomputed per pin after the toggle rule and before the
                // sentence correction.
                NY3BBRule.PIN_TriggerModeRule
                 (option, pin.Value);
            }
            //修正語句落差
             NY3BBRule.SentencesRule(this.Project);

            //輸出訊號
            foreach (var pin in PinItem)
            {
                // Takes the pin first and the option second, the reverse of the IO mode and
                // trigger mode helpers.
                NY3BBRule.PIN_OutputSignalRule
                     (pin.Value, option);

                // Takes the PinType key and the whole project rather than the pin object.
                NY3BBRule.PIN_OutputTypeRule
                     (pin.Key, this.Project);
            }

            //輸入觸發
            foreach (var sentences in this.Project.Sentences.Items)
            {
                // sentences.Key is the sentence table's key and is passed with every step so the
                // helpers know which table the step belongs to.
                foreach (var step in sentences.Value)
                {
                    //JP1
                     NY3BBRule.ModifyOutputSignalList
                         (step, pinNone, sentences.Key, option);

                    // The signal list is rebuilt for every step, but the step's chosen signal is
                    // only adjusted while the project's RuleEnable flag is set.
                    if (this.Project.RuleEnable)
                    {
                         NY3BBRule.ModifyOutputSignal
                             (pinNone, step, sentences.Key);
                    }

                    //JP4
                     NY3BBRule.ModifyOutputSignalList
                         (step, pinContinue, sentences.Key, option);

                    // The Continue pin is handled after the None pin for the same step, so its
                    // list and signal change second.
                    if (this.Project.RuleEnable)
                    {
                         NY3BBRule.ModifyOutputSignal
                             (pinContinue, step, sentences.Key);
                    }
                }
            }
            #endregion
        }
        #endregion

    }
}
