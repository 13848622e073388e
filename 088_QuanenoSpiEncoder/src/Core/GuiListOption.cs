/*
 * Keeps an option's selectable values in step with the chip series. The constructor fills List
 * with one enabled entry per value the list factory gives for the series and option type, each
 * labelled by OptionFactory.GetOptionText. ChangeRuleTable lets the base class apply the new
 * rules, then adds, relabels and drops entries to match the new series. It moves Value to the
 * first allowed entry if the current one is gone, and reorders List.
 */
using Quaneno.Core;
using System.Collections.Generic;
using System.Linq;

using Quaneno.SpiEncoder.Rules;
using Quaneno.Util;
using ListFactory = Quaneno.SpiEncoder.Core.Factory.OptionFactory;
using OptionFactory = Quaneno.SpiEncoder.Factory.OptionFactory;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// Gui List付きのオプションコントロール
    /// </summary>
    public sealed class GuiListOption<T> : GuiRuleOption<T>
    {
        /// <summary>
        /// List
        /// </summary>
        public ObservableDictionary<T, BaseOption<T>> List { get; internal set; }


        /// <summary>
        /// インスタンス生成
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="enabled">有効フラグ</param>
        /// <param name="chipSeries">シリーズ情報</param>
        /// <param name="optionType">オプションタイプ</param>
        /// <param name="ruleTable">規則テーブル</param>
        /// <param name="anychange">Value以外が変更された時に通知するフラグ</param>
        public GuiListOption(T value, bool enabled, ChipSeries chipSeries, ItemType optionType, GuiRulesTable ruleTable, bool anychange = false)
            : base(value, enabled, chipSeries, optionType, ruleTable, anychange)
        {
            // ListFactory and OptionFactory are aliases for two different OptionFactory classes:
            // one supplies the values, the other their display text. A null list leaves List
            // empty.
            var tmp = ListFactory.GetList<T>(this.Series, this.OptionType);
            this.List = new ObservableDictionary<T, BaseOption<T>>();
            if (tmp == null)
                return;
            foreach (var key in tmp)
                this.List[key] = new BaseOption<T>(key, true, OptionFactory.GetOptionText(this.Series, key));
        }

        /// <summary>
        /// 規則テーブルを再適用
        /// </summary>
        internal override void ChangeRuleTable(ChipSeries series, GuiRulesTable ruleTable)
        {
            // 値の前処理
            var TmpList = new List<T>(ListFactory.GetList<T>(series, this.OptionType));
            // TmpList is captured before the base class applies the rules and tmp after; a value
            // is added or relabelled only when it is present in both.
            base.ChangeRuleTable(series, ruleTable);
            var tmp = ListFactory.GetList<T>(series, this.OptionType);

            // 有効値表のリストを変更
            foreach (var new_value in tmp)
            {
                if (TmpList.Contains(new_value) && !this.List.ContainsKey(new_value))
                    this.List[new_value] = new BaseOption<T>(new_value, true, OptionFactory.GetOptionText(this.Series, new_value));
                if (!TmpList.Contains(new_value) && this.List.ContainsKey(new_value))
                    this.List.Remove(new_value);
                if (TmpList.Contains(new_value) && this.List.ContainsKey(new_value))
                {
                    // 表示テキストの変更
                    string str = OptionFactory.GetOptionText(this.Series, new_value);
                    if (this.List[new_value].Text != str)
                    {
                        this.List[new_value].Text = str;
                        // When the selected value's label changed, Value is announced twice, first
                        // while the field holds default(T) and then with the real value, so
                        // bindings re-read the item and show the new text even though the value
                        // itself is equal.
                        if (this.Value.Equals(new_value))
                        {
                            T tmp_value = this.Value;
                            _value = default(T);
                            this.OnPropertyChanged("Value");
                            _value = tmp_value;
                            this.OnPropertyChanged("Value");
                        }
                    }
                }
            }
            TmpList = new List<T>(ListFactory.GetList<T>(series, this.OptionType));
            // ToList materializes the keys first, so removing from List does not disturb the
            // enumeration.
            foreach (var delet in this.List.Where(delet => !TmpList.Contains(delet.Key)).Select(delet => delet.Key).ToList())
                this.List.Remove(delet);
            // Example: with new values A, B, C and a Value of D that is no longer listed, Value
            // becomes A; with no values at all, Value is kept.
            if (!this.List.ContainsKey(this.Value) && tmp.Length > 0)
            {
                this._value = tmp[0];
                this.OnPropertyChanged("Value");
            }
            this.List.Sort(new Comparer<T>(tmp));
        }
    }
}
