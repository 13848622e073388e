/*
 * An option whose value changes pass through rules looked up by item type in the rules table. A
 * before-change rule can veto a change, and an on-change rule runs after the value is stored. Its
 * text is the item type's label, not the value's.
 */
using System;
using Quaneno.CALVAVO.Core.Rules;
using Quaneno.CALVAVO.Core.Util;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// 自訂具有規則選項的類型.
    /// </summary>
    public class RuleOption<T> : OptionBase<T>
    {
        #region Property

        /// <summary>
        /// 在值改變後的規則.
        /// </summary>
        protected IRule OnValueChangeRule { get; }

        /// <summary>
        /// 在值改變前的規則.
        /// </summary>
        protected IRule BeforeValueChangeRule { get; }

        /// <summary>
        /// 類型.
        /// </summary>
        protected ItemType Type { get; }

        /// <summary>
        /// 規則表.
        /// </summary>
        internal RulesTable RuleTable { get; }

        #endregion

        #region Constructor

        /// <summary>
        /// 建構子.
        /// </summary>
        /// <param name="value">值.</param>
        /// <param name="enabled">啟用.</param>
        /// <param name="type">類型.</param>
        /// <param name="ruleTable">規則表.</param>
        /// <param name="allowChange">允許變更.</param>
        internal RuleOption(T value, bool enabled, ItemType type, RulesTable ruleTable, bool allowChange = false) : base(value, enabled, OptionUtil.GetOptionText(type), allowChange)
        {
            // The rules are fetched once here and kept for the life of the object.
            Type = type;
            RuleTable = ruleTable;
            OnValueChangeRule = ruleTable.GetOnValueChangeRule(type);
            BeforeValueChangeRule = ruleTable.GetBeforeValueChangeRule(type);
        }

        #endregion        
        
        /// <summary>
        /// 值.
        /// </summary>
        public override T Value
        {
            get => _value;
            set
            {
                try
                {
                    // Unlike OptionBase, a null value passes this check and is stored.
                    if (value == null || !value.Equals(_value) || AllowChange)
                    {
                        var exValue = _value;
                        // Only rules that are AbstractRule<T> run. Each one first receives the old
                        // value, the new value and this option. A false result leaves the value
                        // unchanged and raises nothing.
                        if (BeforeValueChangeRule is AbstractRule<T> beforeRule)
                        {
                            beforeRule.ExValue = exValue;
                            beforeRule.Value = value;
                            beforeRule.Option = this;
                            if (!BeforeValueChangeRule.Excuse())
                            {
                                return;
                            }
                        }
                        // The value is stored before the on-change rule runs. If that rule returns
                        // false, the value stays changed but Text is not refreshed and no change
                        // is raised.
                        _value = value;                      
                        if (OnValueChangeRule is AbstractRule<T> onRule)
                        {
                            onRule.ExValue = exValue;
                            onRule.Value = value;
                            onRule.Option = this;
                            if (!OnValueChangeRule.Excuse())
                            {
                                return;
                            }
                        }
                        // After every accepted change, Text is reset to the item type's label.
                        Text = OptionUtil.GetOptionText(Type);
                        OnPropertyChanged();
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message, ex);
                }
            }
        }
        public override bool Enabled
        {
            get => _enabled;
            set
            {
                try
                {
                    if (_enabled == value)
                        return;
                    _enabled = value;
                    OnPropertyChanged();
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// 變更語言.
        /// </summary>
        public virtual void ChangeLanguage()
        {
            // Derived options extend this to refresh their child options' texts as well.
            Text = OptionUtil.GetOptionText(Type);
        }
    }
}
