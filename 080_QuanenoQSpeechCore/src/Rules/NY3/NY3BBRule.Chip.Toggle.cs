/*
 * Reapplies the NY3 rules after the Toggle on/off option changes, with the same option and pin
 * lookup and the same silent return as the internal feedback rule. It then runs the internal
 * feedback and sentence sequence rules, the IO mode and trigger mode rules for the None pin, and
 * the IO mode rule for the Continue pin. After that come the sentence, voice section and POP
 * sentence rules. The Continue pin's trigger mode is settled last, and it depends on the new
 * toggle value.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// 2021/12/1 上午 08:39:37 Toggle,on/off選項改變 
    /// </summary>
    class NY3BBRule_ToggleOnOffChanged :
        AbstractRule<SwitchType>
    {
        #region 建構方法

        /// <summary>
        /// Only forwards the project; the changed toggle value reaches the base class through its
        /// Value and Option members.
        /// </summary>
        public NY3BBRule_ToggleOnOffChanged(QSpeechProject project)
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
                // Without an NY3Option and both the None and Continue NY3 pins, nothing is
                // recalculated.
                return;
            }
            #endregion

            #endregion

            #region 若更動選項

            //晶片訂製
             NY3BBRule.OPTION_InternalFeedbackRule
                 (option, PinItem);

            //語句接續範例
             NY3BBRule.OPTION_OKYSentenceSeqRule
                 (option, PinItem);

            //輸入輸出模式
             NY3BBRule.PIN_IOModeRule
                 (option, pinNone);

            //觸發模式
             NY3BBRule.PIN_TriggerModeRule
                 (option, pinNone);
             
            //輸入輸出模式
             NY3BBRule.PIN_IOModeRule
                 (option, pinContinue);

            //修正語句落差
             NY3BBRule.SentencesRule(this.Project);

            //晶片訂製 - 1

             NY3BBRule.VoiceSectionRule
                 (this.Project);

             // Runs after the voice section rule and before the Continue pin's trigger mode is
             // decided below.
             NY3BBRule.POPSentencesRule(this.Project);

            //觸發模式(與PIO0同步)
            if (option.ToggleOnOff.Value == SwitchType.OFF)
            {
                // PinItem[PinType.Continue] is the same object as pinContinue, which the null
                // check above already proved to be present. Only EL is mirrored from the None pin;
                // UH and RI are left as they are in this branch.
                PinItem[PinType.Continue].InputOption.TriggerMode.EL.Value = pinNone.InputOption.TriggerMode.EL.Value;
            }
            //觸發模式
            else
            {
                // For any toggle value other than OFF, the Continue pin gets its own trigger mode
                // from the rule instead of copying the None pin.
                NY3BBRule.PIN_TriggerModeRule
                    (option, pinContinue);
            }
            #endregion
        }
        #endregion
    }
}
