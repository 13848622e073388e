/*
 * Defines a matrix key that mirrors a sentence range's index list as 1-based labels, and a
 * dictionary option that maps pins to sentence range options. MatrixKey copies the range's current
 * indexes, then follows its collection events to stay in step and re-sorts after every event. The
 * dictionary option is filled once from the pins OptionFactory lists for the series and item type.
 * It has the same guarded Enabled and Text notifications as BaseOption but not its events.
 */
using System;
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core.Factory;
using Quaneno.Util;

namespace Quaneno.QTone.Core
{
    internal class MatrixKey : NotifyData
    {
        #region IsOkyKey
        private bool _isOkykey = false;
        #endregion

        #region Range
        private RuleOption_SentenceRange<int> _range;
        #endregion

        #region SentenceList
        private ObservableDictionary<int, string> _sentenceList;
        #endregion

        #region Ctor
        internal MatrixKey(bool isOkyKey, RuleOption_SentenceRange<int> range)
        {
            this.IsOkyKey = isOkyKey;
            this.Range = range;
            this.SentenceList = new ObservableDictionary<int, string>();
            foreach (var value in this.Range.SentenceList)
            {
                // Keys are sentence indexes and labels count from 1, so index 0 shows as "1".
                this.SentenceList.Add(value, Convert.ToString(value + 1));
            }
            // The handler is attached only to the range given here; assigning Range later does not
            // move it.
            this.Range.SentenceList.CollectionChanged += (sender, e) =>
            {
                RangesEvent(this, e);
            };
        }
        #endregion

        #region IO Properties
        public bool IsOkyKey
        {
            set
            {
                this._isOkykey = value;
                OnPropertyChanged("IsOkyKey");
            }
            get { return this._isOkykey; }
        }

        public RuleOption_SentenceRange<int> Range
        {
            set
            {
                this._range = value;
                OnPropertyChanged("Range");
            }
            get { return this._range; }
        }

        public ObservableDictionary<int, string> SentenceList
        {
            set
            {
                this._sentenceList = value;
                OnPropertyChanged("SentenceList");
            }
            get { return this._sentenceList; }
        }
        #endregion

        #region CollectionOperation
        /// <summary>
        /// Reset swaps in a new empty dictionary and raises SentenceList. Add and Remove update
        /// entries one at a time. Other actions only trigger the sort.
        /// </summary>
        public static void RangesEvent(MatrixKey MatrixKey, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                MatrixKey.SentenceList = new ObservableDictionary<int, string>();
            }
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (int newItemElement in e.NewItems)
                {
                    MatrixKey.SentenceList.Add(newItemElement, string.Format("{0}", newItemElement + 1));
                }
            }
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (int oldItemElement in e.OldItems)
                {
                    MatrixKey.SentenceList.Remove(oldItemElement);
                }
            }
            // Sort runs after every event, including events that no branch above handles.
            MatrixKey.SentenceList.Sort();
        }
        #endregion
    }

    public class RuleOption_MatrixSentenceRange : ObservableDictionary<PinType, RuleOption_PinSentenceRange<int>>, IOptionBase
    {
        protected bool _enabled;
        protected internal bool RuleEnable { get; }

        private string _text;
        protected internal PinType PinType { get; }
        protected ChipSeries Series;
        public bool IsMode2 { get; }

        public RuleOption_MatrixSentenceRange(bool enabled, ChipSeries series,PinType type, RuleOption_PinSentenceRange<int> range, ItemType optionType, Collection.RulesTable ruleTable, bool isMode2 = false, bool ruleEnable = true)
        {
            this.RuleEnable = ruleEnable;
            this.Series = series;
            this._enabled = enabled;
            // Text starts empty and is never looked up from OptionFactory here.
            this._text = string.Empty;
            this.PinType = type;
            this.IsMode2 = isMode2;
            var values = OptionFactory.GetList<PinType>(series, optionType);
            // With no pin list the dictionary stays empty and the range argument goes unused.
            if (values == null) { return; }
            foreach (var v in values)
            {
                var tmp = v;
                // Only the Output6 entry of an Input1 or Input6 matrix reuses the passed range,
                // which stays shared with the caller. Every other pin gets its own new range with
                // value -1, built for the matrix's pin type rather than the key pin, and with the
                // matrix's mode flag.
                var result = v == PinType.Output6  && (type == PinType.Input1 || type == PinType.Input6) ? range : new RuleOption_PinSentenceRange<int>(-1, true, series, type, ItemType.SentenceType, ruleTable, IsMode2, ruleEnable);
                base.Add(tmp, result);
            }
        }

        public virtual bool Enabled
        {
            set
            {
                if (this._enabled == value) { return; }
                this._enabled = value;
                // Unlike BaseOption, a change raises only the Enabled notification, with no
                // EnabledChanged event.
                OnEnabledChanged();
            }
            get => this._enabled;
        }

        public virtual string Text
        {
            set
            {
                if (this._text == value) { return; }
                this._text = value;
                OnTextChanged();
            }
            get
            {
                return this._text;
            }
        }

        protected virtual void OnEnabledChanged()
        {
            OnPropertyChanged("Enabled");
        }

        protected virtual void OnTextChanged()
        {
            OnPropertyChanged("Text");
        }
    }
}
