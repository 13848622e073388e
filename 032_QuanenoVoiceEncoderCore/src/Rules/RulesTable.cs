/*
 * Base class for the per-series rule tables. Subclasses fill the two protected dictionaries in
 * their constructors, and the internal getters map an ItemType to its rule. A lookup for an item
 * with no entry returns a new NullRule rather than null, so callers can call Excuse on the result
 * directly.
 */
using Quaneno.Core;
using System.Collections.Generic;
using Quaneno.Common;

namespace Quaneno.VoiceEncoder.Core.Rules
{
    /// <summary>
    /// 規則表類
    /// </summary>
    public abstract class RulesTable
    {
        /// <summary>
        /// 初始化屬性是否變更的規則
        /// </summary>
        public abstract IRule InitializeRule { get; protected set; }
        /// <summary>
        /// 屬性變更時的規則
        /// </summary>
        protected Dictionary<ItemType, IRule> RuleTable_OnValueChange { get; }
        /// <summary>
        /// 屬性變更前的規則
        /// </summary>
        protected Dictionary<ItemType, IRule> RuleTable_BeforeValueChange { get; }

        /// <summary>
        /// This is kept for subclasses; the base class itself never reads it.
        /// </summary>
        protected VoiceEncoderProject Project { get; }
        /// <summary>
        /// 初始化
        /// </summary>
        protected RulesTable(VoiceEncoderProject project)
        {
            Project = project;
            // Both dictionaries are created before any subclass constructor body runs, so
            // subclasses can assign entries at once. Assigning by indexer replaces an existing
            // entry instead of adding a duplicate.
            RuleTable_OnValueChange = new Dictionary<ItemType, IRule>();
            RuleTable_BeforeValueChange = new Dictionary<ItemType, IRule>();
        }
        /// <summary>
        /// 取得屬性變更時需要執行的規則
        /// </summary>
        /// <param name="item">屬性</param>
        internal IRule GetOnValueChangeRule(ItemType item)
        {
            // Each miss allocates a fresh NullRule; a hit returns the instance stored at
            // construction, so the same rule object is reused across changes.
            if(!RuleTable_OnValueChange.ContainsKey(item))
            {
                IRule rule = new NullRule();
                return rule;
            }
            else
            {
                return RuleTable_OnValueChange[item];
            }

        }
        /// <summary>
        /// 取得屬性變更前需要執行的規則
        /// </summary>
        /// <param name="item">屬性</param>
        internal IRule GetBeforeValueChangeRule(ItemType item)
        {
            // This follows the same fallback as the on-change lookup, so it returns a NullRule for
            // any item a subclass has not registered.
            if (!RuleTable_BeforeValueChange.ContainsKey(item))
            {
                IRule rule = new NullRule();
                return rule;
            }
            return RuleTable_BeforeValueChange[item];

        }
    }
}
