/*
 * Builds the rule set for NY2. It sets the initialize and reload rules, on-change rules for chip
 * body, section path, factor and section removal, and a before-change check for section path. Item
 * types not set here stay as the RulesTable base constructor leaves them.
 */
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// NY2
    /// </summary>
    class RuleTable_NY2 : RulesTable
    {
        public RuleTable_NY2(VoiceSectionProject project) : base(project)
        {
            this.InitializeRule = new NY2Rule_Initialize(project);
            this.VoiceSectionReloadRule = new NY2Rule_ReloadSection(project);

            this.RuleTable_OnValueChange[ItemType.ICBody] = new NY2Rule_ICBodyChange(project);
            this.RuleTable_OnValueChange[ItemType.SectionPath] = new NY2Rule_SectionPathChanged(project);
            this.RuleTable_OnValueChange[ItemType.Factor] = new NY2Rule_SectionFactorChanged(project);
            this.RuleTable_OnValueChange[ItemType.RemoveSection] = new NY2Rule_RemoveSectionChanged(project);


            // The before-change rule for section path runs its duplicate and support checks ahead
            // of the on-change path rule.
            this.RuleTable_BeforeValueChange[ItemType.SectionPath] = new NY2Rule_BeforeSectionPathChanged(project);
        }


        /// <summary>
        /// These are sealed so no further subclass can override them. The protected setter is what
        /// lets the constructor above assign them.
        /// </summary>
        public sealed override IRule InitializeRule { get; protected set; }

        public sealed override IRule VoiceSectionReloadRule { get; protected set; }
    }
}
