/*
 * Rule options whose accepted values are limited to a dictionary of entries taken from the
 * factory. Verify rejects a value that has no enabled entry, and the RuleOption setter then drops
 * it silently. Each added entry's TextChanged is watched, so renaming the selected entry raises a
 * Value notification. The Section variant also passes its Section to the after-change rule.
 */
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Rules;
using Quaneno.Util;
using Quaneno.Core;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// ルール機能のあるリストを持ったオブジェクト. ※Factoryは削除。このフォルダ内に移動。
    /// </summary>
    public class ListRuleOption<T> : RuleOption<T>
    {
        public ObservableDictionary<T, BaseOption<T>> List { get; private set; }


        // セクションクラスが関係ないものは基本これ
        internal ListRuleOption(T value, bool enabled, ItemType optionType, RulesTable rule) : base(value, enabled, optionType, rule)
        {
            T[] Array = OptionFactory.GetList<T>(optionType);

            List = new ObservableDictionary<T, BaseOption<T>>();
            // Subscribed before the fill loop, so every entry added there also gets a TextChanged
            // handler.
            List.CollectionChanged += ListCollectionChanged;
            if (Array == null) { return; }

            foreach (T number in Array) { List[number] = new BaseOption<T>(number, true, OptionFactory.GetOptionText(number)); }
        }

        // イベントに登録するだけ
        private void ListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (var option in e.NewItems)
                {
                    // Each new item is cast to the dictionary's key-value pair; the handler
                    // captures that pair's key.
                    var s_option = (KeyValuePair<T, BaseOption<T>>)option;
                    s_option.Value.TextChanged += (BaseOption<T> sender2) =>
                    {
                        if (Value != null)
                        {
                            // When the renamed entry is the selected one, this notification makes
                            // bindings read Value again, even though the value itself is
                            // unchanged.
                            if (Value.Equals(s_option.Key)) { OnPropertyChanged("Value"); }
                        }
                    };
                }
            }
        }

        // セクションクラスを持っているオプションはこれ
        internal ListRuleOption(T value, bool enabled, ChipFamily family, ItemType optionType, RulesTable rule) : base(value, enabled, optionType, rule)
        {
            // The list depends on both family and item type, and the entries take their labels
            // from the family; this option's own label still comes from optionType.
            T[] Array = OptionFactory.GetList<T>(family, optionType);

            List = new ObservableDictionary<T, BaseOption<T>>();
            List.CollectionChanged += ListCollectionChanged;
            if (Array == null) { return; }

            foreach (T number in Array) { List[number] = new BaseOption<T>(number, true, family); }
        }



        // オーバーライドしている関数
        protected override bool Verify(T value)
        {
            // Example: with entry A enabled and entry B disabled, A passes, B fails because it is
            // disabled, and C fails because it is absent. When List is empty, every value that the
            // base accepts passes.
            if (!base.Verify(value)) { return false; }

            // オプション設定あるならば
            if (List.Count != 0)
            {
                if (List.ContainsKey(value) && List[value].Enabled) { return true; }
                else { return false; }
            }

            return true;
        }


        internal protected override void LanguageChange()
        {
            base.LanguageChange();
            foreach (var pair in List) { pair.Value.LanguageChange(); }
        }
    }


    /// <summary>
    /// ルール機能を持っていて, リスト型でセクションを持っているオブジェクト. ※Factoryは削除。このフォルダ内に移動。
    /// </summary>
    public class ListRuleOption_Section<T> : ListRuleOption<T>
    {
        public Section Section { get; }


        // セクションクラスが関係ないものは基本これ
        internal ListRuleOption_Section(T value, bool enabled, ItemType optionType, Section section, RulesTable factory) : base(value, enabled, optionType, factory)
        {
            Section = section;
        }

        // セクションクラスが関係するものを持っているオプションはこれ
        internal ListRuleOption_Section(T value, bool enabled, ChipFamily family, ItemType optionType, Section section, RulesTable factory) : base(value, enabled, family, optionType, factory)
        {
            Section = section;
        }


        protected override void OnValueChanged(T exValue, T value)
        {
            // Section goes only to the after-change rule and is set before the base call fills the
            // rest and runs Excuse.
            if (_OnValueChangeRule is AbstractSectionRule<T> rule)
            {
                rule.Section = Section;
            }

            base.OnValueChanged(exValue, value);
        }
    }
}
