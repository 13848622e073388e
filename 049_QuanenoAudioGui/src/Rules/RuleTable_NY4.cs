/*
 * Binds the NY4 rules to a project. The constructor sets the initialize and reload rules and fills
 * two tables keyed by ItemType: one holds rules for a value change and the other holds rules that
 * run before a change. Every rule is built with the same project, so they all read and change that
 * one project's info and section list.
 */
using Quaneno.Audio.Gui.Core;
using Quaneno.Core;

namespace Quaneno.Audio.Gui.Rules
{
    internal class RuleTable_NY4 : RulesTable
    {
 
        public RuleTable_NY4(VoiceSectionProject project) : base(project)
        {
            this.InitializeRule             = new NY4Rule_Initialize(project);
            this.VoiceSectionReloadRule     = new NY4Rule_ReloadSection(project);

            this.RuleTable_OnValueChange[ItemType.ICBody]           = new NY4Rule_ICBodyChange(project);
            this.RuleTable_OnValueChange[ItemType.SectionPath]      = new NY4Rule_SectionPathChanged(project);
            this.RuleTable_OnValueChange[ItemType.NoiseFilter]      = new NY4Rule_SectionNoiseFilterChanged(project);
            this.RuleTable_OnValueChange[ItemType.Optimizer]        = new NY4Rule_SectionOptimizerChanged(project);
            this.RuleTable_OnValueChange[ItemType.Split]            = new NY4Rule_SectionSplitChanged(project);
            this.RuleTable_OnValueChange[ItemType.Factor]           = new NY4Rule_SectionFactorChanged(project);
            this.RuleTable_OnValueChange[ItemType.FrameSize]        = new NY4Rule_SectionFrameSizeChanged(project);
            this.RuleTable_OnValueChange[ItemType.RemoveSection]    = new NY4Rule_RemoveSectionChanged(project);
            this.RuleTable_OnValueChange[ItemType.Mark]             = new NY4Rule_SectionMarkChanged(project);
            this.RuleTable_OnValueChange[ItemType.QioSignal]        = new NY4Rule_SectionQIOSignalhanged(project);
            // The IsSelected entry maps to NX1Rule_SectionIsSelectedChanged, so selection changes
            // follow that class's logic.
            this.RuleTable_OnValueChange[ItemType.IsSelected]       = new NX1Rule_SectionIsSelectedChanged(project);

            // The SectionPath before-rule throws on a duplicate file, so it can reject a path. The
            // three Info entries turn the section rules on or off according to the incoming flag.
            this.RuleTable_BeforeValueChange[ItemType.SectionPath]              = new NY4Rule_BeforeSectionPathChanged(project);
            this.RuleTable_BeforeValueChange[ItemType.Info_NoiseFilter]         = new NY4Rule_InfNoiseFilterChanged(project);
            this.RuleTable_BeforeValueChange[ItemType.Info_Split]               = new NY4Rule_InfSplitChanged(project);
            this.RuleTable_BeforeValueChange[ItemType.Info_Mark]                = new NY4Rule_InfMarkChanged(project);
        }

        /// <summary>
        /// The setter is protected, and the only assignment shown is in the constructor.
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
