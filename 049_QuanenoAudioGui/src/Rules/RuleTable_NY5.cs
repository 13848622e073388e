/*
 * Binds the NY5 rules to a project, in the same shape as the NY4 table: initialize and reload
 * rules, plus on-change and before-change tables keyed by ItemType. It adds entries for AD5 and
 * PCT and their project-level switches. It has no NoiseFilter, Optimizer or FrameSize entries.
 */
using Quaneno.Audio.Gui.Core;
using Quaneno.Core;

namespace Quaneno.Audio.Gui.Rules
{
    internal class RuleTable_NY5 : RulesTable
    {
        public RuleTable_NY5(VoiceSectionProject project) : base(project)
        {
            this.InitializeRule         = new NY5Rule_Initialize(project);
            this.VoiceSectionReloadRule = new NY5Rule_ReloadSection(project);

            // ICBody maps to NY5Rule_ICBodyChange, which itself switches the project's rule table
            // when the chip family changes.
            this.RuleTable_OnValueChange[ItemType.ICBody]       = new NY5Rule_ICBodyChange(project);
            this.RuleTable_OnValueChange[ItemType.SectionPath]  = new NY5Rule_SectionPathChanged(project);
            this.RuleTable_OnValueChange[ItemType.AD5]          = new NY5Rule_SectionAd5Changed(project);
            this.RuleTable_OnValueChange[ItemType.PCT]          = new NY5Rule_SectionPctChanged(project);
            this.RuleTable_OnValueChange[ItemType.Split]        = new NY5Rule_SectionSplitChanged(project);
            this.RuleTable_OnValueChange[ItemType.Factor]       = new NY5Rule_SectionFactorChanged(project);
            this.RuleTable_OnValueChange[ItemType.RemoveSection]= new NY5Rule_RemoveSectionChanged(project);
            this.RuleTable_OnValueChange[ItemType.QioSignal]    = new NY5Rule_SectionQIOSignalhanged(project);
            this.RuleTable_OnValueChange[ItemType.Mark]         = new NY5Rule_SectionMarkChanged(project);
            this.RuleTable_OnValueChange[ItemType.IsSelected]   = new NY5Rule_SectionIsSelectedChanged(project);

            // The before-change entries are the path check and the project-level AD5, PCT, split
            // and mark switches.
            this.RuleTable_BeforeValueChange[ItemType.SectionPath]          = new NY5Rule_BeforeSectionPathChanged(project);
            this.RuleTable_BeforeValueChange[ItemType.Info_AD5]             = new NY5Rule_InfAd5Changed(project);
            this.RuleTable_BeforeValueChange[ItemType.Info_PCT]             = new NY5Rule_InfPctChanged(project);
            this.RuleTable_BeforeValueChange[ItemType.Info_Split]           = new NY5Rule_InfSplitChanged(project);
            this.RuleTable_BeforeValueChange[ItemType.Info_Mark]            = new NY5Rule_InfMarkChanged(project);
        }

        /// <summary>
        /// The property is sealed with a protected setter, and it is assigned only in the
        /// constructor above.
        /// </summary>
        public sealed override IRule InitializeRule
        {
            get;
            protected set;
        }

        public sealed override IRule VoiceSectionReloadRule
        {
            get;
            protected set;
        }
    }
}
