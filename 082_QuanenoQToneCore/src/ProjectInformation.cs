/*
 * Stores the project header fields (client, project name, project number and description) as
 * string options that start empty. A display Text is taken from OptionFactory for
 * ItemType.Information. LanguageChange and Initialize each act on all four fields.
 */
using Quaneno.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;

namespace Quaneno.QTone.Core
{
    /// <summary>
    /// 芯片工程信息
    /// </summary>
    public class ProjectInformation
    {
        /// <summary>
        /// 核心系列
        /// </summary>
        protected ChipSeries Series { get; private set; }

        public string Text { get; private set; }

        public ProjectInformation(ChipSeries series, RulesTable ruleTable, bool ruleEnable = true)
        {
            Client = new RuleOption<string>(string.Empty, true, series, ItemType.Client, ruleTable, ruleEnable);

            Description = new RuleOption<string>(string.Empty, true, series, ItemType.Description, ruleTable, ruleEnable);

            ProjectNO = new RuleOption<string>(string.Empty, true, series, ItemType.ProjectNO, ruleTable, ruleEnable);

            ProjectName = new RuleOption<string>(string.Empty, true, series, ItemType.ProjectName, ruleTable, ruleEnable);

            this.Series = series;

            // Text is read once here. LanguageChange below updates the four fields but not this
            // Text.
            this.Text = OptionFactory.GetOptionText<ItemType>(series, ItemType.Information);
        }


        #region property

        public RuleOption<string> Client { get; }

        public RuleOption<string> ProjectName { get; }

        public RuleOption<string> ProjectNO { get; }

        public RuleOption<string> Description { get; }
        #endregion

        /// <summary>
        /// Forwards the language change to each of the four field options.
        /// </summary>
        internal void LanguageChange()
        {
            Client.LanguageChange();
            Description.LanguageChange();
            ProjectNO.LanguageChange();
            ProjectName.LanguageChange();
        }

        /// <summary>
        /// Resets all four fields to the empty string they started with, without recreating the
        /// option objects.
        /// </summary>
        internal void Initialize()
        {
            Client.Value = string.Empty;
            ProjectNO.Value = string.Empty;
            ProjectName.Value = string.Empty;
            Description.Value = string.Empty;
        }
    }
}
