/*
 * A rule option that also holds the values it may take. Each value is wrapped in an OptionBase
 * that carries its display text, so it can be bound to a selection list.
 */
using Quaneno.Util;
using Quaneno.CALVAVO.Core.Util;
using Quaneno.CALVAVO.Core.Rules;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// 自訂具有規則選項列表的類型.
    /// </summary>
    public class RuleListOption<T> : RuleOption<T>
    {
        #region Property

        /// <summary>
        /// 列表.
        /// </summary>
        public ObservableDictionary<T, OptionBase<T>> List { get; internal set; }

        #endregion

        #region Constructor

        /// <summary>
        /// 建構.
        /// </summary>
        public RuleListOption(
            T value,
            bool enabled,
            ItemType optionType,
            RulesTable rulesTable,
            bool allowChange = false) : base(
                value,
                enabled,
                optionType,
                rulesTable,
                allowChange)
        {
            // The allowed values come from OptionUtil for this item type. When it returns null,
            // the list stays empty.
            var _items = OptionUtil.GetList<T>(optionType);            
            List = new ObservableDictionary<T, OptionBase<T>>();
            if (_items == null)
                return;
            foreach (var item in _items)
            {
                List[item] = new OptionBase<T>(item, true);
            }
        }

        /// <summary>
        /// 變更語言.
        /// </summary>
        public override void ChangeLanguage()
        {
            base.ChangeLanguage();
            // Refreshes the option's own label first, then each entry's text from its key.
            foreach (var item in List)
            {
                item.Value.Text = OptionUtil.GetOptionText(item.Key);
            }
            
        }

        #endregion
    }
}
