/*
 * Carries two flags with an AllOutputPinsChange event: whether all output pins are concerned and
 * whether noise trigger is enabled.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows.Forms;

namespace Quaneno.NorriTec.Services.Project
{
    /// <summary>
    /// AllOutputPinsChange事件的事件参数
    /// </summary>
    public class AllOutputPinsChangeEventArgs : EventArgs
    {
        public bool EnNoiseTrigger { get; set; }
        public bool IsAllOutputPins { get; set; }

        /// <summary>
        /// 構造範例
        /// </summary>
        public AllOutputPinsChangeEventArgs(bool isAllOutputPins, bool enNoiseTrigger)
        {
            // Arguments come as (isAllOutputPins, enNoiseTrigger), opposite to the property order
            // above.
            this.IsAllOutputPins = isAllOutputPins;
            this.EnNoiseTrigger = enNoiseTrigger;
        }
    }
}
