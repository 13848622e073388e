/*
 * Holds the voice sections of a project together with the rules table chosen for its chip family.
 * Section edits go to Option_Section. Reload and Initialize run rules from the table. Switching
 * the family builds a new table and passes it to both the project info and the sections so they
 * stay on the same rules.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Rules;
using Quaneno.Core;
using Quaneno.Tools;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;

namespace Quaneno.Audio.Gui.Core
{
    public class VoiceSectionProject
    {
        #region Event Properties
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        public event EventHandler<ErrorEventArgs> WarningMessage;
        #endregion

        #region Properties
        public ProjectInformation Info { get; }
        internal RulesTable RuleTable { get; set; }
        public Option_Section VoiceSection { get; }
        public BaseOption<Int32> InsertIndex { get; }
        #endregion

        /// <summary>
        /// Order matters. The rules table is created first, with this project, and is then handed
        /// to Info and VoiceSection. The maxSectionCount limit and the optional initial sections go
        /// to Option_Section.
        /// </summary>
        public VoiceSectionProject(ToolId tool,
                                   ChipFamily family,
                                   ObservableCollection<IGuiVoiceSection> sections = null,
                                   int maxSectionCount = 1024,
                                   bool multiChange = false
                                   )
        {
            this.RuleTable = ProjectFactory.GetRulesTable(family, this);
            this.Info = new ProjectInformation(family, multiChange, this.RuleTable);
            // Starts at -1.
            this.InsertIndex = new BaseOption<int>(-1, false);
            this.VoiceSection = new Option_Section(tool, family, ItemType.VoiceSection, this.RuleTable, sections, true, maxSectionCount);
        }

        #region Functions
        public void AddVoiceSection(String path, VoiceEncodingFactor factor, Boolean noiseFilter, NoiseFilterEqOptimizerType optimizer)
        {
            this.VoiceSection.Add(path, factor, noiseFilter, optimizer);
        }
        public void InsertVoiceSection(Int32 index, String path, VoiceEncodingFactor factor, Boolean noiseFilter, NoiseFilterEqOptimizerType optimizer)
        {
            this.VoiceSection.Insert(index, path, factor, noiseFilter, optimizer);
        }
        public void RemoveVoiceSection(Int32 index)
        {
            this.VoiceSection.RemoveAt(index);
        }
        /// <summary>
        /// Moves the given section from its current Index to the target index.
        /// </summary>
        public void ModifyVoiceSection(Int32 index, IGuiVoiceSection sourceSection)
        {
            this.VoiceSection.Move(sourceSection.Index, index);
        }
        /// <summary>
        /// Both Reload and Initialize only run a rule from the current RuleTable. After
        /// ChangeRuleTable, they use the new family's rules.
        /// </summary>
        public void Reload()
        {
            this.RuleTable.VoiceSectionReloadRule.Excuse();
        }
        public void Initialize()
        {
            this.RuleTable.InitializeRule.Excuse();
        }
        /// <summary>
        /// Replaces the table and passes it on, so Info and VoiceSection never keep using the old
        /// family's rules.
        /// </summary>
        internal void ChangeRuleTable(ChipFamily family)
        {
            this.RuleTable = ProjectFactory.GetRulesTable(family, this);
            this.Info.ChangeRuleTable(family, this.RuleTable);
            this.VoiceSection.ChangeRuleTable(family, this.RuleTable);
        }
        public void LanguageChange()
        {
            this.Info.LanguageChange();
            this.VoiceSection.LanguageChange();
        }
        /// <summary>
        /// Each item is cast to Section, and its IsSelected option is set to false.
        /// </summary>
        public void ClearSelected()
        {
            foreach (Section section in this.VoiceSection.Items)
            {
                section.IsSelected.Value = false;
            }
        }
        #endregion
    }
}
