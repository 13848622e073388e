/*
 * Builds the rule set for NY3. It sets the initialize and reload rules, on-change rules for chip
 * body, section path, factor and section removal, and a before-change check for section path. Item
 * types not set here stay as the RulesTable base constructor leaves them.
 */
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// NY3
    /// </summary>
    class RuleTable_NY3 : RulesTable
    {
        public RuleTable_NY3(VoiceSectionProject project) : base(project)
        {
            this.InitializeRule = new NY3Rule_Initialize(project);
            this.VoiceSectionReloadRule = new NY3Rule_ReloadSection(project);


            this.RuleTable_OnValueChange[ItemType.ICBody] = new NY3Rule_ICBodyChange(project);
            this.RuleTable_OnValueChange[ItemType.SectionPath] = new NY3Rule_SectionPathChanged(project);
            this.RuleTable_OnValueChange[ItemType.Factor] = new NY3Rule_SectionFactorChanged(project);
            this.RuleTable_OnValueChange[ItemType.RemoveSection] = new NY3Rule_RemoveSectionChanged(project);


            // The before-change rule for section path does its duplicate and support checks ahead
            // of the on-change path rule.
            this.RuleTable_BeforeValueChange[ItemType.SectionPath] = new NY3Rule_BeforeSectionPathChanged(project);
        }


        /// <summary>
        /// These are sealed so no further subclass can override them. The protected setter lets the
        /// constructor above assign them.
        /// </summary>
        public sealed override IRule InitializeRule { get; protected set; }

        public sealed override IRule VoiceSectionReloadRule { get; protected set; }
    }
}
