/*
 * One entry in the update step list: a section-type choice with start and end indexes and a
 * selection flag, tied to the collection that owns it. Index, Label and Last are recomputed from
 * that collection on every read. They therefore change whenever the collection is reordered, and
 * ModifyLabel must be called to tell bindings about it.
 */
using System.Collections.ObjectModel;
using Quaneno.CALVAVO.Core.Rules;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// [DownloadList] - Step.
    /// </summary>
    public class DownloadStep : RuleStepListOption<SectionType>
    {
        #region Property

        /// <summary>
        /// 起始位置.
        /// </summary>
        public RuleOption<int> StartIndex { get; }

        /// <summary>
        /// 結束位置.
        /// </summary>
        public RuleOption<int> EndIndex { get; }

        /// <summary>
        /// 是否被選中以移動.
        /// </summary>
        public OptionBase<bool> IsSelected { get; }

        /// <summary>
        /// 標籤.
        /// </summary>
        public string Label => $"{Index + 1}";

        /// <summary>
        /// 是否是最末項目.
        /// </summary>
        public bool Last => _owner.Count - 1 == Index;

        /// <summary>
        /// 索引.
        /// </summary>
        public int Index => _owner.IndexOf(this);

        #endregion

        #region Field

        /// <summary>
        /// Index searches this collection on each access. A step that is not in it gets Index -1
        /// and Label "0".
        /// </summary>
        private readonly ObservableCollection<DownloadStep> _owner;

        #endregion

        #region Constructor

        /// <summary>
        /// 建構子.
        /// </summary>
        internal DownloadStep(ObservableCollection<DownloadStep> owner, ItemType itemType, RulesTable ruleTable) : base(SectionType.Unknown, true, itemType, null, ruleTable)
        {
            // The base receives a null step, which makes the step rules use this object as the
            // step.
            _owner = owner;
            StartIndex = new RuleOption<int>(0, true, ItemType.DownloadStepStartIndex, ruleTable);
            EndIndex = new RuleOption<int>(0, true, ItemType.DownloadStepEndIndex, ruleTable);
            IsSelected = new OptionBase<bool>(false, true);
        }

        /// <summary>
        /// 變更語言時.
        /// </summary>
        public override void ChangeLanguage()
        {
            base.ChangeLanguage();
            StartIndex.ChangeLanguage();
            EndIndex.ChangeLanguage();
        }

        #endregion

        #region Method

        /// <summary>
        /// 修改編號.
        /// </summary>
        internal void ModifyLabel()
        {
            // Raises change notifications for the three computed properties. DownloadUpdateAction
            // calls it on every step after an insert, remove or move.
            OnPropertyChanged(nameof(Index));
            OnPropertyChanged(nameof(Label));
            OnPropertyChanged(nameof(Last));
        }

        #endregion
    }
}
