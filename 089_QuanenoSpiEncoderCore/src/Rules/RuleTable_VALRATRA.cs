/*
 * Rule table for voice rules. After base(project), the constructor stores the NY7 reload rules for
 * voice and user-defined sections. It also fills the base class's RuleTable_OnValueChange and
 * RuleTable_BeforeValueChange maps, keyed by ItemType, with one NY7 rule object per item, each
 * bound to the same project. Only the voice section path and user-defined section path items get
 * before-change rules. The MIDI, tone file, CyberonVoiceRecognition, action and LED strip reload
 * rules are declared here but not assigned by this constructor.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core.Rules
{
    //音声用規制
    internal class RuleTable_VALRATRA : RulesTable
    {
        public RuleTable_VALRATRA(SpiEncoderProject project) : base(project)
        {
            // The reload rules are assigned through their protected setters, the only place this
            // type sets them.
            VoiceSectionsReloadRule = new NY7Rule_VoiceReloadSection(project);
            UserDefinedSectionsReloadRule = new NY7Rule_UserDefinedReloadSections(project);
            UserDefinedSectionReloadRule = new NY7Rule_UserDefinedReloadSection(project);
            // ItemType.ICBody maps to NY7Rule_ICBodyChange, which switches the project's rule
            // table through ChangeRuleTable.
            RuleTable_OnValueChange[ItemType.ICBody] = new NY7Rule_ICBodyChange(project);
            RuleTable_OnValueChange[ItemType.VoiceSectionPath] = new NY7Rule_VoiceSectionPathChanged(project);
            RuleTable_OnValueChange[ItemType.FactorVALRATRA] = new NY7Rule_SectionFactorChanged(project);
            RuleTable_OnValueChange[ItemType.RemoveSection] = new NY7Rule_RemoveSection(project);
            RuleTable_OnValueChange[ItemType.DemoVoiceOutput] = new NY7Rule_DemoVoiceOutputChanged(project);
            RuleTable_OnValueChange[ItemType.DemoChipSeries] = new NY7Rule_DemoChipSeriesChange(project);
            RuleTable_OnValueChange[ItemType.UserDefinedSectionPath] = new NY7Rule_UserDefinedSectionPathChanged(project);
            RuleTable_OnValueChange[ItemType.DemoVoltageSupply] = new NY7Rule_DemoVoltageSupplyChanged(project);
            RuleTable_OnValueChange[ItemType.VoiceSectionPadding] = new NY7Rule_VoiceSectionPaddingChanged(project);
            RuleTable_OnValueChange[ItemType.UserDefinedSectionPadding] = new NY7Rule_UserDefinedSectionPaddingChanged(project);

            // Before-change rules live in a separate map, so VoiceSectionPath and
            // UserDefinedSectionPath each have an entry in both maps.
            RuleTable_BeforeValueChange[ItemType.VoiceSectionPath] = new NY7Rule_BeforeVoiceSectionPathChanged(project);
            RuleTable_BeforeValueChange[ItemType.UserDefinedSectionPath] = new NY7Rule_BeforeUserDefinedSectionPathChanged(project);
        }

        /// <summary>
        /// Sealed, so classes deriving from this table cannot override the voice reload rule
        /// property again.
        /// </summary>
        public sealed override IRule VoiceSectionsReloadRule { get; protected set; }

        /// <summary>
        /// Not assigned in the constructor; only code in the type hierarchy can set it, through the
        /// protected setter.
        /// </summary>
        public override IRule MidiSectionsReloadRule
        {
            get;
            protected set;
        }

        /// <summary>
        /// Left unassigned here, like the MIDI reload rule above.
        /// </summary>
        public override IRule ToneFileReloadRule
        {
            get;
            protected set;
        }

        /// <summary>
        /// Also not set by this constructor; the protected setter limits assignment to the type
        /// hierarchy.
        /// </summary>
        public override IRule CyberonVoiceRecognitionsSectionReloadRule
        {
            get;
            protected set;
        }

        /// <summary>
        /// Declared but never assigned in this class.
        /// </summary>
        public override IRule ActionSectionsReloadRule
        {
            get;
            protected set;
        }

        /// <summary>
        /// Set in the constructor together with the plural user-defined reload rule below.
        /// </summary>
        public sealed override IRule UserDefinedSectionReloadRule { get; protected set; }

        public sealed override IRule UserDefinedSectionsReloadRule { get; protected set; }

        /// <summary>
        /// Sealed like the voice and user-defined reload rules, yet never assigned by this
        /// constructor.
        /// </summary>
        public sealed override IRule LEDStripSectionReloadRule
        {
            get;
            protected set;
        }
    }
}
