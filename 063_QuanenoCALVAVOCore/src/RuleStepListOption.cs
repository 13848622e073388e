/*
 * A list option whose rules also need the download step they belong to. Its Value setter keeps
 * RuleOption's order: the veto runs before the value is stored and the on-change rule after. It
 * runs only rules that are AbstractStepRule<T> and hands each of them the step.
 */
using System;
using Quaneno.CALVAVO.Core.Rules;
using Quaneno.CALVAVO.Core.Util;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// 自訂具有步驟規則選項列表的類型.
    /// </summary>
    public class RuleStepListOption<T> : RuleListOption<T>
    {
        #region Property

        /// <summary>
        /// 類型.
        /// </summary>
        protected DownloadStep Step { get; }

        #endregion

        #region Constructor

        /// <summary>
        /// 建構.
        /// </summary>
        internal RuleStepListOption(
            T value,
            bool enabled,
            ItemType optionType,
            DownloadStep step,
            RulesTable rulesTable,
            bool allowChange = false) : base(
                value,
                enabled,
                optionType,
                rulesTable,
                allowChange)
        {
            // This is null for a DownloadStep itself, which then acts as its own step.
            Step = step;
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
                    // Null passes and is stored, as in RuleOption. An equal value goes through
                    // only with AllowChange.
                    if (value == null || !value.Equals(_value) || AllowChange)
                    {
                        var exValue = _value;
                        if (BeforeValueChangeRule is AbstractStepRule<T> beforeRule)
                        {
                            beforeRule.ExValue = exValue;
                            beforeRule.Value = value;
                            beforeRule.Option = this;
                            // Uses the step given at construction or, if none was given, this
                            // option when it is a DownloadStep. Otherwise the rule's Step is null.
                            beforeRule.Step = Step ?? (this as DownloadStep);
                            if (!BeforeValueChangeRule.Excuse())
                            {
                                return;
                            }
                        }
                        // Stored before the on-change rule, which can return false to skip the
                        // text refresh and the notification.
                        _value = value;
                        if (OnValueChangeRule is AbstractStepRule<T> onRule)
                        {
                            onRule.ExValue = exValue;
                            onRule.Value = value;
                            onRule.Option = this;
                            onRule.Step = Step ?? (this as DownloadStep);
                            if (!OnValueChangeRule.Excuse())
                            {
                                return;
                            }
                        }
                        Text = OptionUtil.GetOptionText(Type);
                        OnPropertyChanged();
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are rethrown with the same message, keeping the original as the
                    // inner exception.
                    throw new Exception(ex.Message, ex);
                }
            }
        }
    }
}
