/*
 * Serves as the base for per-family rule tables. Derived constructors fill the abstract rule slots
 * and the two item-keyed dictionaries. Callers fetch rules through the lookups, which return a
 * fresh NullRule for any item without an entry, so callers never receive null or a missing-key
 * exception. Length and alignment limits come live from the project's chip option.
 */
using Quaneno.QSpeech.Core.Rules;
using Quaneno.QSpeech.Core.Rules.NY3;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core
{
    public abstract class RulesTable
    {
        public abstract IRule RunAllRule { get; protected set; }

        public abstract IRule InitializeRule { get; protected set; }

        public abstract IRule ModifyRecommedIC { get; protected set; }

        public abstract IRule VoiceSectionReloadRule { get; protected set; }

        public abstract IRule NewRule { get; protected set; }

        public abstract int SectionTableCount { get; }

        protected internal Dictionary<ItemType, IRule> RuleTable_OnValueChange { get; }

        /// <summary>
        /// Unlike the on-change table, this one is visible only to derived classes.
        /// </summary>
        protected Dictionary<ItemType, IRule> RuleTable_BeforeValueChange { get; }

        protected QSpeechProject Project { get; }

        /// <summary>
        /// Read through Project.Chip on every access, so these reflect the values last written by
        /// SetRecommedIC and need the project's chip to exist when read.
        /// </summary>
        public int VoiceLengthAligment { get { return this.Project.Chip.VoiceLengthAligment; } }

        public int MuteLengthAligment { get { return this.Project.Chip.MuteLengthAligment; } }

        public int MaxMuteLength { get { return this.Project.Chip.MaxMuteLength; } }

        protected RulesTable(QSpeechProject project)
        {
            this.Project = project;
            // Derived classes that never assign NewRule keep this NullRule; the assignment goes
            // through their overriding property.
            this.NewRule = new NullRule();
            this.RuleTable_OnValueChange = new Dictionary<ItemType, IRule>();
            this.RuleTable_BeforeValueChange = new Dictionary<ItemType, IRule>();
        }

        public IRule GetOnValueChangeRule(ItemType item)
        {

            if (!this.RuleTable_OnValueChange.ContainsKey(item))
            {
                // A new NullRule is created on each miss rather than shared.
                IRule @null = new NullRule();
                return @null;
            }
            return this.RuleTable_OnValueChange[item];

        }

        public IRule GetBeforeValueChangeRule(ItemType item)
        {

            if (!this.RuleTable_BeforeValueChange.ContainsKey(item))
            {
                IRule @null = new NullRule();
                return @null;
            }

            return this.RuleTable_BeforeValueChange[item];
        }
    }
}
