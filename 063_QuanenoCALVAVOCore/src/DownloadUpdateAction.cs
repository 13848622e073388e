/*
 * Holds the update mode, the update source and an ordered list of download steps capped at
 * MAX_STEPS_COUNT. AddStep, InsertStep, RemoveStep and Move edit that list. The last three refresh
 * every step's index-based labels after positions shift. ToolTipText summarises all steps in one
 * string.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Quaneno.CALVAVO.Core.Rules;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// Download 相關的需更新時的行為.
    /// </summary>
    public class DownloadUpdateAction : RuleListOption<UpdateType>
    {
        #region PROPERTY

        /// <summary>
        /// 來源.
        /// </summary>
        public RuleListOption<SourceType> Source { get; }

        /// <summary>
        /// 步驟.
        /// </summary>
        public OptionBase<ObservableCollection<DownloadStep>> Steps { get; }

        /// <summary>
        /// 可加的最多個數.
        /// </summary>
        public int MAX_STEPS_COUNT { get; } = 50;

        /// <summary>
        /// 類別.
        /// </summary>
        protected ItemType StepType { get; }

        #endregion

        #region Constructor

        /// <summary>
        /// 建構.
        /// </summary>
        internal DownloadUpdateAction(ItemType type, ItemType sourcetType, ItemType stepType, RulesTable ruleTable) : base(UpdateType.All, true, type, ruleTable)
        {
            // Set before any step is created, because AddStep passes it to each new step.
            StepType = stepType;
            // The source defaults to embedded flash only for the IC source item type. Every other
            // type defaults to SPI flash.
            Source = new RuleListOption<SourceType>(sourcetType == ItemType.DownloadActionICSource ? SourceType.EmbeddedFlash : SourceType.SPIFlash, true, sourcetType, ruleTable);
            // The container option starts disabled, and the list inside it starts empty.
            Steps = new OptionBase<ObservableCollection<DownloadStep>>(new ObservableCollection<DownloadStep>(), false);

            // A new action starts with a Voice step followed by an empty Unknown step.
            AddStep(SectionType.Voice);
            AddStep();
        }

        /// <summary>
        /// 變更語系.
        /// </summary>
        public override void ChangeLanguage()
        {
            base.ChangeLanguage();
            Source.ChangeLanguage();
            // Each step's texts are refreshed. ToolTipText is announced again because it includes
            // those texts.
            foreach (var item in Steps.Value)
            {
                item.ChangeLanguage();
            }
            OnPropertyChanged(nameof(ToolTipText));
        }

        #endregion

        #region Method

        /// <summary>
        /// 加入步驟.
        /// </summary>
        public void AddStep(SectionType type = SectionType.Unknown)
        {
            // Once 50 steps exist, the call does nothing.
            if (Steps.Value.Count < MAX_STEPS_COUNT)
            {
                Steps.Value.Add(new DownloadStep(Steps.Value, StepType, RuleTable) { Value = type });
            }
        }

        /// <summary>
        /// 加入步驟.
        /// </summary>
        public void InsertStep(int index, SectionType type = SectionType.Unknown)
        {
            if (Steps.Value.Count < MAX_STEPS_COUNT)
            {
                // Insert throws for an index outside 0 to Count. Afterwards every step is
                // relabelled because all later steps moved down.
                Steps.Value.Insert(index, new DownloadStep(Steps.Value, StepType, RuleTable) { Value = type });
                foreach (var item in Steps.Value)
                {
                    item.ModifyLabel();
                }
            }
        }

        /// <summary>
        /// 去除步驟.
        /// </summary>
        /// <param name="index">索引.</param>
        public void RemoveStep(int index)
        {
            // RemoveAt throws for an invalid index. The remaining steps are relabelled.
            Steps.Value.RemoveAt(index);
            foreach (var item in Steps.Value)
            {
                item.ModifyLabel();
            }
        }

        /// <summary>
        /// 移動.
        /// </summary>
        /// <param name="oldIndex">舊索引.</param>
        /// <param name="newIndexn">新索引.</param>
        public void Move(int oldIndex, int newIndexn)
        {
            // Move throws if either index is out of range. All steps are relabelled because those
            // between the two positions shift.
            Steps.Value.Move(oldIndex, newIndexn);
            foreach (var item in Steps.Value)
            {
                item.ModifyLabel();
            }
        }

        /// <summary>
        /// 提示文字.
        /// </summary>
        public string ToolTipText
        {
            // Builds one "text,start,end" entry per step and joins them with |. The last step is
            // skipped only while it is Unknown, and other Unknown steps give an empty text. A
            // Voice step from 0 to 10 followed by a trailing Unknown step gives the Voice display
            // text followed by ",0,10".
            get 
            {
                var _rlt = new List<string>();
                foreach (var item in Steps.Value)
                {
                    if ((!item.Last || item.Value != SectionType.Unknown))
                        _rlt.Add($"{(item.Value == SectionType.Unknown ? string.Empty : item.List[item.Value].Text)},{item.StartIndex.Value},{item.EndIndex.Value}");
                }
                return string.Join("|", _rlt);
            }
        }
        public void OnPropertyToolTipTextChanged()
        {
            // Lets callers refresh bindings to ToolTipText after editing a step's values, since
            // those edits raise no notification for it here.
            OnPropertyChanged(nameof(ToolTipText));
        }
        #endregion
    }
}
