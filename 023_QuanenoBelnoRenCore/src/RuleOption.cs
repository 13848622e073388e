/*
 * Extends OptionBase so that value changes pass through two rules fetched from a RulesTable by
 * option type: a before-rule that can veto the change, and an after-rule that runs once the value
 * is settled. Unlike the base class, the Value setter lets null through to the hooks, and it
 * refreshes Text from the option type on every attempt it does not skip. A rule that is not an
 * AbstractRule<T> is skipped entirely. Exceptions are rethrown wrapped, with the original as
 * InnerException.
 */
using System;
using Quaneno.BelnoRen.Core.Factory;
using Quaneno.BelnoRen.Core.Rules;
namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// –D™ÌøÔ∂µ™¯æ‹¶Ê°BÆıÙ•Øh∆„ßP■Ç
    /// </summary>
    /// <typeparam name="T">–D™ÌøÔ∂µ°A[¥cl§l°B√Ë-µ£ø˝]°C</typeparam>
    public class RuleOption<T> : OptionBase<T>
    {

        #region protected readonly variable

        /// <summary>
        /// Fetched once, in the constructor. A null rule, or one of another IRule type, means no
        /// rule runs at that stage.
        /// </summary>
        protected readonly IRule _OnValueChangeRule;

        protected readonly IRule _BeforeValueChangeRule;
        #endregion

        #region private readonly variable
        /// <summary>
        /// Kept so that Text can be recomputed from the option type after each value change.
        /// </summary>
        private readonly ItemType _optionType;
        #endregion

        #region Constructor

        /// <summary>
        /// Ω—« RuleOption °C
        /// </summary>
        /// <param name="value">–D™ÌÀøÔ∂µÆ»≠»°C</param>
        /// <param name="enabled">–D™ÌÀøÔ∂µÆ»à Ø§_°C</param>
        /// <param name="optionType">–D™ÌøÔ∂µ™¯æ‹°C</param>
        /// <param name="ruleTable">–D™Ìê˛•b Ø°F−h Ø∏m¨Ã◊∏°C</param>
        /// <param name="allowChange">§_Øı¥ˆ≠»</param>
        internal RuleOption(T value, bool enabled, ItemType optionType, RulesTable ruleTable, bool allowChange = false) : base(value, enabled, OptionFactory.GetOptionText(optionType), allowChange)
        {
            // ruleTable is dereferenced here, so it must not be null. Text comes from the option
            // type, not the value, unlike OptionBase's constructor without a text argument.
            _optionType = optionType;
            _OnValueChangeRule = ruleTable.GetOnValueChangeRule(optionType);
            _BeforeValueChangeRule = ruleTable.GetBeforeValueChangeRule(optionType);
        }
        #endregion

        #region Public properties

        /// <summary>
        /// ®˙§U–D™ÌÀøÔ∂µÆ»≠»°C
        /// </summary>
        public override T Value
        {
            get => _value;
            set
            {
                try
                {
                    var oldValue = _value;
                    // An equal non-null value is ignored unless AllowChange is set. Null always
                    // proceeds, and the null check comes first so that Equals is never called on
                    // null.
                    if (null == value || !value.Equals(_value) || AllowChange)
                    {
                        // A veto from the before-rule keeps the old value, but the code below
                        // still runs.
                        if (OnBeforeValueChanged(oldValue, value))
                        {
                            _value = value;
                        }
                        // Text is recomputed on every attempt that is not skipped, including
                        // vetoed ones. The Text setter notifies only when the result differs.
                        Text = OptionFactory.GetOptionText(_optionType);
                        // The after-rule receives the stored value, as OptionBase passes it: a
                        // rejected value is not handed on, and bindings snap back.
                        OnValueChanged(oldValue, _value);
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// ®˙§U–D™ÌÀøÔ∂µÆ»à Ø§_°C
        /// </summary>
        public override bool Enabled
        {
            get => _enabled;
            set
            {
                try
                {
                    // Enabled changes bypass the rules and only raise PropertyChanged.
                    if (_enabled == value)
                    {
                        return;
                    }
                    _enabled = value;
                    OnEnabledChanged();
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message, ex);
                }
            }
        }



        #endregion

        #region private Work
        /// <summary>
        /// ≠»πÔ‹ Æﬂ∑QÆ¨°B°°•ıº∆≠»Æ…°}™∫™¯æ‹°C
        /// </summary>
        /// <param name="exValue">≠ÏΩ¨≠»°C</param>
        /// <param name="value">≠n≠Ì≥∆≠»°C</param>
        /// <returns>§_Øı≠ÏΩ= ≠È°ı™˚≥∆°C</returns>
        protected override bool OnBeforeValueChanged(T exValue, T value)
        {
            try
            {
                // The rule receives the old and proposed values through its properties before
                // Excuse runs, so it judges this exact change.
                if (_BeforeValueChangeRule is AbstractRule<T> rule)
                {
                    rule.ExValue = exValue;
                    rule.Value = value;
                    // Excuse returning false vetoes the change, and the base hook is skipped, so
                    // no pre-change notification fires.
                    if (!_BeforeValueChangeRule.Excuse())
                    {
                        return false;
                    }
                }

                // The base hook raises the Value notification and accepts the change.
                return base.OnBeforeValueChanged(exValue, value);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// ≠»πÔ„Ë≠È ¨❑∂‹∆‚¨°£©£  Æ”˜
        /// </summary>
        /// <param name="exValue">≠ÏΩ¨≠»°C</param>
        /// <param name="value">≠n≠Ì≥∆≠»°C</param>
        protected override void OnValueChanged(T exValue, T value)
        {
            try
            {
                if (_OnValueChangeRule is AbstractRule<T> rule)
                {
                    rule.ExValue = exValue;
                    rule.Value = value;
                    // The after-rule's result is ignored, because it cannot undo a change that is
                    // already stored.
                    _OnValueChangeRule.Excuse();
                }
                // The base hook raises PropertyChanged for Value after the rule has run, so
                // listeners see any effects the rule produced.
                base.OnValueChanged(exValue, value);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        #endregion
    }
}
