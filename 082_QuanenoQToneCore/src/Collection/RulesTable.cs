/*
 * Base for a project's rule set: subclasses supply the initialize, recommended-IC, section-reload
 * and run-all rules and fill two item-keyed dictionaries. One dictionary is consulted before an
 * option value changes and the other after it changes. Lookups for items with no registered rule
 * return a NullRule, so callers need no missing-key check.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Quaneno.QTone.Core.Collection;

namespace Quaneno.QTone.Core.Collection
{
    public abstract class RulesTable
    {
        public abstract Rules.IRule InitializeRule { get; protected set; }
        public abstract Rules.IRule ModifyRecommedIC { get; protected set; }
        public abstract Rules.IRule VoiceSectionReloadRule { get; protected set; }
        public abstract Rules.IRule RunAllRule { get; protected set; }
        protected internal Dictionary<ItemType, Rules.IRule> RuleTable_OnValueChange { get; }
        protected Dictionary<ItemType, Rules.IRule> RuleTable_BeforeValueChange { get; }
        protected QToneProject Project { get; }
        /// <summary>
        /// Alignment and mute limits are read live from the project's chip on each access, so
        /// Project and its Chip must be set before these properties are used.
        /// </summary>
        public int VoiceLengthAligment => Project.Chip.VoiceLengthAligment;

        public int MuteLengthAligment => Project.Chip.MuteLengthAligment;

        public int MaxMuteLength => Project.Chip.MaxMuteLength;

        protected RulesTable(QToneProject project)
        {
            this.Project = project;
            this.RuleTable_OnValueChange = new Dictionary<ItemType, Rules.IRule>();
            this.RuleTable_BeforeValueChange = new Dictionary<ItemType, Rules.IRule>();
        }
        public Rules.IRule GetOnValueChangeRule(ItemType item)
        {
            if (!this.RuleTable_OnValueChange.ContainsKey(item))
            {
                // Each call creates a new NullRule instead of sharing one instance.
                var _tmp = new Rules.NullRule();
                return _tmp;
            }
            return this.RuleTable_OnValueChange[item];
        }
        public Rules.IRule GetBeforeValueChangeRule(ItemType item)
        {
            if(!this.RuleTable_BeforeValueChange.ContainsKey(item))
            {
                var _tmp = new Rules.NullRule();
                return _tmp;
            }
            return this.RuleTable_BeforeValueChange[item];
        }
    }
}
