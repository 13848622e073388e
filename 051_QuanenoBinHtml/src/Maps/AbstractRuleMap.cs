/*
 * Dictionary from DP to rule that subclasses fill through Set during Init. GlobalItem always runs
 * first; an internal confirm table then adds InternalItem, while any other doc type adds
 * NonInternalItem.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Bin.Html.Maps
{
    /// <summary>
    /// 所有Rule列輸出的規則表
    /// </summary>
    internal abstract class AbstractRuleMap : Dictionary<DP, IRule>, IRuleMap
    {
        public void Init(ConfigData config)
        {
            GlobalItem(config);
            if (config.DocType == DocType.InternalConfirmTable)
            {
                AllInternalItem(config);
            }
            else
            {
                if (config.DocType == DocType.ConfirmTable)
                {
                    AllConfirmTableItem(config);
                }
                NonInternalItem(config);
            }
        }

        /// <summary>
        /// 設定規則
        /// </summary>
        protected void Set(DP dp, IRule rule)
        {
            // A second rule for the same DP is appended to the stored rule instead of replacing
            // it, so several Set calls on one DP all keep their rules.
            if (ContainsKey(dp))
            {
                this[dp].Append(rule);
                return;
            }

            this[dp] = rule;
        }

        private void AllConfirmTableItem(ConfigData config)
        {
        }

        private void AllInternalItem(ConfigData config)
        {
            InternalItem(config);
        }
        #region abstract

        protected abstract void GlobalItem(ConfigData config);

        protected abstract void InternalItem(ConfigData config);

        protected abstract void NonInternalItem(ConfigData config);

        #endregion abstract
    }
}
