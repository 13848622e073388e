/*
 * Rules for the NY6 chip family, and the table that maps ItemType notifications to them.
 * RuleTable_NY6 builds one rule instance per key in two dictionaries, one for value-changed
 * notifications and one for before-change notifications, and also sets the initialize and reload
 * rules. Each rule's Excuse acts on the project it was built with, using its current Value. The
 * factor rule keeps a Lock flag so that copying a factor to other sections does not start a second
 * copy.
 */
using Quaneno.Audio.Gui.Collection;
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Core;
using System.Linq;

namespace Quaneno.Audio.Gui.Rules
{
    internal class NY6Rule_InfMarkChanged : AbstractSectionRule<bool>
    {
        public NY6Rule_InfMarkChanged(VoiceSectionProject project) : base(project)
        {
        }

        /// <summary>
        /// Value picks the branch: true runs the enabled mark rule over the project's section
        /// collection and false runs the disabled one. Both receive Project.Info.Mark.Enabled as it
        /// is when this runs.
        /// </summary>
        public override void Excuse()
        {
            if (Value)
            {
                GlobalRule.Section_Mark_EnabledRule(Project.VoiceSection, Project.Info.Mark.Enabled);
            }
            else
            {
                GlobalRule.Section_Mark_DisabledRule(Project.VoiceSection, Project.Info.Mark.Enabled);
            }
        }
    }

    #region Section's rules
    internal class NY6Rule_SectionFactorChanged : AbstractSectionRule<VoiceEncodingFactor>
    {

        /// <summary>
        /// True only while this instance copies the factor to other sections. The table registers
        /// one instance for ItemType.NY6Factor, so a notification from another section during that
        /// copy reaches this same object and does not copy again.
        /// </summary>
        protected bool Lock { get; private set; }
        public NY6Rule_SectionFactorChanged(VoiceSectionProject project) : base(project)
        {
        }

        /// <summary>
        /// This section's status is cleared every time, but the factor is copied only when
        /// MultiChange is on and no copy is already running. Example: changing section A with
        /// MultiChange on calls Sections_NY6FactorRule; if that changes B and B's notification
        /// comes back here, only B's status is cleared.
        /// </summary>
        public override void Excuse()
        {
            // 先清空 Section 狀態
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);
            // 沒有複寫標記通知就直接往下通知
            if (!Lock && Project.Info.MultiChange.Value)
            {
                Lock = true; // 避免正在嘗試通知時，再次觸發通知

                GlobalRule.Sections_NY6FactorRule(Section, Project.VoiceSection, Value);

                Lock = false; // 解除避免正在嘗試通知時
            }
        }
    }

    internal class NY6Rule_SectionIsSelectedChanged : AbstractSectionRule<bool>
    {
        public NY6Rule_SectionIsSelectedChanged(VoiceSectionProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // The total is recomputed from every item rather than adjusted by the one that
            // changed, so repeated notifications cannot make it drift, and it is 0 when nothing is
            // selected. Example: RomSize 100, 250 and 40 with the first two selected gives 350.
            Project.VoiceSection.SelectedRomSize = Project.VoiceSection.Items
                .Where(item => item.IsSelected.Value)
                .Sum(item => item.RomSize);

        }
    }
    #endregion



    /// <summary>
    /// Each indexer assignment replaces any earlier rule for that ItemType, so every key maps to
    /// exactly one shared instance. Mark has both an on-change rule and an Info_Mark before-change
    /// rule here.
    /// </summary>
    internal class RuleTable_NY6 : RulesTable
    {
        public RuleTable_NY6(VoiceSectionProject project) : base(project)
        {
            #region 初始化預設規則
            InitializeRule = new NY6Rule_Initialize(project); // 專案 項目 初始化規則
            VoiceSectionReloadRule = new NY6Rule_ReloadSection(project); // 重新讀取檔案 規則
            #endregion

            #region 對指定內部通知建立的單一 Rule, (Value Changed Event)
            // 1. 對 ICBody 
            RuleTable_OnValueChange[ItemType.ICBody] = new NY6Rule_ICBodyChange(project);
            // 2. 對 SectionPath 檔案的變更通知規則
            RuleTable_OnValueChange[ItemType.SectionPath] = new NY6Rule_SectionPathChanged(project);
            // 3. 對 Split 分割的變更通知規則
            RuleTable_OnValueChange[ItemType.Split] = new NY6Rule_SectionSplitChanged(project);
            // 4. 對 調整品質 的變更通知規則 (NY6 的 Section 以 NY6Factor 通知)
            RuleTable_OnValueChange[ItemType.NY6Factor] = new NY6Rule_SectionFactorChanged(project);
            // 5. 對 移除資料 的變更通知規則
            RuleTable_OnValueChange[ItemType.RemoveSection] = new NY6Rule_RemoveSectionChanged(project);
            // 6. 對 IsSelected 是否選取的變更通知規則
            RuleTable_OnValueChange[ItemType.IsSelected] = new NY6Rule_SectionIsSelectedChanged(project);
            // 7. 對 噪音過濾 / 最佳化器 / 標記 的變更通知規則
            RuleTable_OnValueChange[ItemType.NoiseFilter] = new NY6Rule_SectionNoiseFilterChanged(project);
            RuleTable_OnValueChange[ItemType.Optimizer] = new NY6Rule_SectionOptimizerChanged(project);
            RuleTable_OnValueChange[ItemType.Mark] = new NY6Rule_SectionMarkChanged(project);
            #endregion

            #region 對指定內部通知建立的單一 Rule, (Before Value Changed Event)
            // 1. 對 SectionPath 檔案的變更前通知規則
            RuleTable_BeforeValueChange[ItemType.SectionPath] = new NY6Rule_BeforeSectionPathChanged(project);
            // 2. 對 Split 分割的變更通知規則
            RuleTable_BeforeValueChange[ItemType.Info_Split] = new NY6Rule_InfSplitChanged(project);
            // 3. 對 噪音過濾 / 標記 的變更前通知規則
            RuleTable_BeforeValueChange[ItemType.Info_NoiseFilter] = new NY6Rule_InfNoiseFilterChanged(project);
            RuleTable_BeforeValueChange[ItemType.Info_Mark] = new NY6Rule_InfMarkChanged(project);
            #endregion

        }

        /// <summary>
        /// Sealed auto-properties set in the constructor, so a subclass cannot replace the
        /// initialize or reload rule.
        /// </summary>
        public sealed override IRule InitializeRule { get; protected set; }

        public sealed override IRule VoiceSectionReloadRule { get; protected set; }
    }
}
