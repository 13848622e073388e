/*
 * Groups the download, erase, program and protect switches and the update settings under one
 * boolean option, all bound to the same rules table so each change runs the rules of its item
 * type.
 */
using Quaneno.CALVAVO.Core.Rules;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// Download 相關的行為.
    /// </summary>
    public class DownloadAction : RuleOption<bool>
    {
        #region Property - Can Edit

        /// <summary>
        /// 下載.
        /// </summary>
        public RuleOption<bool> Download { get; }

        /// <summary>
        /// 燒錄.
        /// </summary>
        public RuleOption<bool> Erase { get; }        

        /// <summary>
        /// 燒錄.
        /// </summary>
        public RuleOption<bool> Program { get; }

        /// <summary>
        /// 鎖住.
        /// </summary>
        public RuleOption<bool> Protect { get; }
       
        /// <summary>
        /// 更新.
        /// </summary>
        public DownloadUpdateAction Update { get; }

        #endregion

        #region Constructor

        /// <summary>
        /// 建構子.
        /// </summary>
        internal DownloadAction(ItemType type, ItemType updateType, ItemType sourcetType, ItemType stepType, RulesTable ruleTable) : base(true, false, type, ruleTable)
        {
            // Download and Erase, like this option itself, start with value true but disabled.
            // Program and Protect start enabled and allow re-assigning the same value, so their
            // rules run again even when the value does not change.
            Download = new RuleOption<bool>(true, false, ItemType.DownloadActionDownload, ruleTable);
            Erase = new RuleOption<bool>(true, false, ItemType.DownloadActionErase, ruleTable);        
            Program = new RuleOption<bool>(true, true, ItemType.DownloadActionProgram, ruleTable);
            Protect = new RuleOption<bool>(true, true, ItemType.DownloadActionProtect, ruleTable);
            Update = new DownloadUpdateAction(updateType, sourcetType, stepType, ruleTable);           
        }

        /// <summary>
        /// 變更語言時.
        /// </summary>
        public override void ChangeLanguage()
        {
            // Refreshes this option's own text first, then each child's, so every label follows
            // the new language.
            base.ChangeLanguage();
            Download.ChangeLanguage();
            Erase.ChangeLanguage();          
            Program.ChangeLanguage();
            Update.ChangeLanguage();
            Protect.ChangeLanguage();
        }

        #endregion
    }
}
