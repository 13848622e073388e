/*
 * Builds the rule table for the IxbeZo chip family by binding each item type to the rule run after
 * its value changes, plus separate rules run before some values change. The initialize and reload
 * rules are set here as sealed overrides.
 */
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// NY5 Plus Rule Table
    /// </summary>
    internal class RuleTable_IxbeZo : RulesTable
    {
        /// <summary>
        /// Sealed, so a subclass cannot swap the initialize or reload rule for this chip family.
        /// </summary>
        public sealed override IRule InitializeRule { get; protected set; }
        public sealed override IRule VoiceSectionReloadRule { get; protected set; }
        public RuleTable_IxbeZo(VoiceSectionProject project) : base(project)
        {
            InitializeRule = new IxbeZoRule_Initialize(project);
            VoiceSectionReloadRule = new IxbeZoRule_ReloadSection(project);
            // Each key links one kind of change to the single rule run after it. An item type with
            // no entry gets no rule from this table.
            RuleTable_OnValueChange[ItemType.ICBody] = new IxbeZoRule_ICBodyChange(project);
            RuleTable_OnValueChange[ItemType.SectionPath] = new IxbeZoRule_SectionPathChanged(project);
            RuleTable_OnValueChange[ItemType.Split] = new IxbeZoRule_SectionSplitChanged(project);
            RuleTable_OnValueChange[ItemType.Factor] = new IxbeZoRule_SectionFactorChanged(project);
            RuleTable_OnValueChange[ItemType.RemoveSection] = new IxbeZoRule_RemoveSectionChanged(project);
            RuleTable_OnValueChange[ItemType.QioSignal] = new IxbeZoRule_SectionQIOSignalChanged(project);
            RuleTable_OnValueChange[ItemType.Mark] = new IxbeZoRule_SectionMarkChanged(project);
            RuleTable_OnValueChange[ItemType.IsSelected] = new IxbeZoRule_SectionIsSelectedChanged(project);

            // Before-change rules cover only the section path and the project split and mark
            // toggles. The path rule rejects missing-duplicate conflicts before the path is
            // replaced.
            RuleTable_BeforeValueChange[ItemType.SectionPath] = new IxbeZoRule_BeforeSectionPathChanged(project);
            RuleTable_BeforeValueChange[ItemType.Info_Split] = new IxbeZoRule_InfSplitChanged(project);
            RuleTable_BeforeValueChange[ItemType.Info_Mark] = new IxbeZoRule_InfMarkChanged(project);
        }
    }
}
