/*
 * Wires the NY6 rules into the base table. One rule object per ItemType is created with the shared
 * project and stored in RuleTable_OnValueChange or RuleTable_BeforeValueChange. The path and the
 * project-info switches have before-change entries. Each rule is a single stored instance, so the
 * Lock flag of a multi-change rule belongs to that instance and not to any one section.
 */
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// 規則表 (NY6相關)
    /// </summary>
    internal class RuleTable_NY6 : RulesTable
    {
        /// <summary>
        /// 初始化規則
        /// </summary>
        public sealed override IRule InitializeRule { get; protected set; }
        /// <summary>
        /// 重新載入語音段規則
        /// </summary>
        public sealed override IRule VoiceSectionReloadRule { get; protected set; }
        /// <summary>
        /// 實例化 規則表
        /// </summary>
        /// <param name="project">專案設定</param>
        public RuleTable_NY6(VoiceSectionProject project)
            : base(project)
        {
            // ----------------------------------------
            // 初始化規則
            // ----------------------------------------
            InitializeRule = new NY6Rule_Initialize(project);                   // 初始化規則
            // The initialize and reload rules are plain IRule properties rather than table
            // entries, and sealed so derived tables cannot override them.
            VoiceSectionReloadRule = new NY6Rule_ReloadSection(project);        // 重新載入語音段規則

            // ----------------------------------------
            // 數值改變規則(Value)
            // ----------------------------------------
            RuleTable_OnValueChange[ItemType.ICBody] = new NY6Rule_ICBodyChange(project);                                           // IC 型號規則
            // SectionPath has an entry in both tables. The before-change rule checks for
            // duplicates and support, and this one loads the audio.
            RuleTable_OnValueChange[ItemType.SectionPath] = new NY6Rule_SectionPathChanged(project);                                // 路徑規則
            RuleTable_OnValueChange[ItemType.Split] = new NY6Rule_SectionSplitChanged(project);                                     // 切割規則
            RuleTable_OnValueChange[ItemType.NoiseFilter] = new NY6Rule_SectionNoiseFilterChanged(project);                         // 噪音過濾規則
            RuleTable_OnValueChange[ItemType.Optimizer] = new NY6Rule_SectionOptimizerChanged(project);                             // 最佳化器規則
            RuleTable_OnValueChange[ItemType.NY6Factor] = new NY6Rule_SectionFactorChanged(project);                                // NY6 壓縮因子規則
            // RemoveSection is keyed like any other value change, with a Section as the rule's
            // value type.
            RuleTable_OnValueChange[ItemType.RemoveSection] = new NY6Rule_RemoveSectionChanged(project);                            // 移除規則
            RuleTable_OnValueChange[ItemType.Mark] = new NY6Rule_SectionMarkChanged(project);                                       // 標記規則
            // Like NY6Factor, this entry uses an NY6 rule class whose code is defined elsewhere.
            RuleTable_OnValueChange[ItemType.IsSelected] = new NY6Rule_SectionIsSelectedChanged(project);                           // 選定規則

            // ----------------------------------------
            // 數值改變前規則(BeforeValueChange)
            // ----------------------------------------
            RuleTable_BeforeValueChange[ItemType.SectionPath] = new NY6Rule_BeforeSectionPathChanged(project);                      // 路徑規則
            // The Info_ switches are registered only as before-change rules, keyed separately from
            // the per-section Split, NoiseFilter and Mark entries above.
            RuleTable_BeforeValueChange[ItemType.Info_Split] = new NY6Rule_InfSplitChanged(project);                                // 切割規則
            RuleTable_BeforeValueChange[ItemType.Info_NoiseFilter] = new NY6Rule_InfNoiseFilterChanged(project);                    // 噪音過濾規則
            RuleTable_BeforeValueChange[ItemType.Info_Mark] = new NY6Rule_InfMarkChanged(project);                                  // 標記規則
        }
    }
}
