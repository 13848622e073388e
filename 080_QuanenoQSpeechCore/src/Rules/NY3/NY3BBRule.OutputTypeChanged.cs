/*
 * When a pin's output type changes, it maps the old and new PinOutputType values to
 * StepOutputSignalType members of the same name. For every step in every sentence table it
 * rebuilds this pin's output signal list. It then moves the step's signal value for this pin to
 * the new type if the value still held the old type or is no longer in the rebuilt list.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// 20211201 上午 08:45:29 服務執行
    /// </summary>
    class NY3BBRule_OutputTypeChanged :
        AbstractPinRule<PinOutputType>
    {
        #region 建構方法
        /// <summary>
        /// Only forwards the project; ExValue and Value carry the old and new output types.
        /// </summary>
        public NY3BBRule_OutputTypeChanged(QSpeechProject project)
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
            //寫入資料
            var oldStepOutputSignalType =
                (StepOutputSignalType)Enum.
                    Parse(typeof(StepOutputSignalType), $"{this.ExValue}");

            // Enum.Parse works on the name text, so each PinOutputType value needs a
            // StepOutputSignalType member with the same name; otherwise it throws
            // ArgumentException.
            var stepOutputSignalType =
                (StepOutputSignalType)Enum.
                    Parse(typeof(StepOutputSignalType), $"{this.Value}");

            //選項 -- 晶片訂製
            var option = (NY3Option)this.Project.Option;

            #endregion

            #region 若更動選項

            //修改所有語句的訊號列表
            foreach (var step in
                     this.Project.Sentences.Items.
                     SelectMany(kvp=>kvp.Value))
            {
                //找出訊號 - 找到的這個插腳
                NY3Pin pin;
                // The pin is looked up again for every step. If it is not an NY3Pin the list is
                // not rebuilt, but the value check below still runs. The table type is read from
                // step.TableType, not from a dictionary key.
                if (OptionFactory.TryGetPin<NY3Pin>(this.Project.Pins,
                                                    this.Pin,
                                                    out pin))
                {
                    //修改輸出訊號列表
                    NY3BBRule.ModifyOutputSignalList
                        (step, pin,step.TableType,option );
                }

                //訊號[插腳].值 為 訊號[插腳].值 ,
                //但是 訊號[插腳].值,不存在在 訊號[插腳].列表
                if (step.OutputSignal[this.Pin].Value == oldStepOutputSignalType ||
                    !step.OutputSignal[this.Pin].List.ContainsKey(step.OutputSignal[this.Pin].Value))
                {
                    // Example: with old type A and new type B, a step holding A moves to B. A step
                    // holding C stays at C while C is still in its list, and moves to B once C has
                    // been removed.
                    step.OutputSignal[this.Pin].Value = stepOutputSignalType;
                }
            }
            #endregion
        }
        #endregion
    }
}
