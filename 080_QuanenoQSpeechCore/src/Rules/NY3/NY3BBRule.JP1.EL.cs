/*
 * When a pin's EL trigger value changes and that pin is the None pin, the value is copied to the
 * Continue pin if the toggle option or the sentence sequence option is OFF. If the option, the
 * changed pin or the Continue pin cannot be found as NY3 types, it returns without changes.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// 20220329 上午 09:39:55 JP1下緣觸發 
    /// </summary>    
    internal class NY3BBRule_ELChanged :
        AbstractPinRule<PinTriggerMode1>
    {
        #region 建構方法

        /// <summary>
        /// Only forwards the project; the pin whose EL changed is set on the base before Excuse.
        /// </summary>
        public NY3BBRule_ELChanged(QSpeechProject project)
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

            //此插腳
            NY3Pin thisPin = this.Project.Pins.ContainsKey(this.Pin) ?
                this.Project.Pins[this.Pin] as NY3Pin : null;

            //下一腳位
            NY3Pin nextPin = this.Project.Pins.ContainsKey(PinType.Continue) ?
                this.Project.Pins[PinType.Continue] as NY3Pin : null;

            //找出腳位 - 若有任意是null則返回
            if (new object[] { option, thisPin, nextPin }.Any(item => item == null) == true)
            {
                // Any absent piece means there is nothing to mirror, so the project is left as is.
                return;
            }
            #endregion

            #endregion

            #region 若更動選項

            //NY3 - 晶片需求
            if (thisPin.PinType == PinType.None)
            {
                //開機自動播放、語句接續
                if (new SwitchType[]
                    {
                    option.ToggleOnOff.Value ,
                    option.SentenceSeq.Value
                    }.Any(item => item == SwitchType.OFF)
                )
                {
                    // Example: toggle ON and sentence sequence OFF make Any find an OFF, so
                    // Continue takes the None pin's EL. With both ON, Continue keeps its own EL.
                    nextPin.InputOption.TriggerMode.EL.Value = thisPin.InputOption.TriggerMode.EL.Value;
                }
            }
            #endregion
        }
        #endregion

    }
}
