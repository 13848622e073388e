/*
 * Models one key in a key matrix. It holds a sentence range plus a dictionary mapping each
 * sentence number in that range to a 1-based display label. The constructor seeds the dictionary
 * from the range and subscribes to the range list's CollectionChanged. RangesEvent then applies
 * each Reset, Add or Remove to the dictionary and sorts it, so the labels follow the range without
 * manual updates.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using Quaneno.Util;
namespace Quaneno.QSpeech.Core {
    class MatrixKey : NotifyData{
        private bool _isOkykey;
        private RuleOption_SentenceRange<int> _range;
        private ObservableDictionary<int, string> _sentenceList;
        /// <summary>
        /// range must be non-null and its SentenceList must raise CollectionChanged. The
        /// subscription lambda captures this key, so the list keeps the key reachable.
        /// </summary>
        internal MatrixKey(bool isOkyKey, RuleOption_SentenceRange<int> range) {
            IsOkyKey = isOkyKey;
            Range = range;
            SentenceList = new ObservableDictionary<int, string>();
            foreach (var sentenceNo in Range.SentenceList) {
                // Labels are 1-based: sentence 0 is shown as "1".
                SentenceList.Add(sentenceNo, string.Format("{0}", sentenceNo+1));
            }
            // The handler is tied to the list instance current at construction; assigning a new
            // Range later does not re-subscribe.
            Range.SentenceList.CollectionChanged += (sender, e) => RangesEvent(this, e);
        }
        public bool IsOkyKey {
            get { return this._isOkykey; }
            set {
                this._isOkykey = value;
                OnPropertyChanged("IsOkyKey");
            }
        }
        public RuleOption_SentenceRange<int> Range {
            get { return this._range; }
            set {
                this._range = value;
                OnPropertyChanged("Range");
            }
        }
        public ObservableDictionary<int, string> SentenceList {
            get { return this._sentenceList; }
            set {
                this._sentenceList = value;
                OnPropertyChanged("SentenceList");
            }
        }
        /// <summary>
        /// Handles only Reset, Add and Remove; Replace and Move leave the dictionary as it is.
        /// Reset assigns a fresh empty dictionary, which raises a SentenceList change notification.
        /// </summary>
        public static void RangesEvent(MatrixKey MatrixKey, NotifyCollectionChangedEventArgs e) {
            if (e.Action == NotifyCollectionChangedAction.Reset) {
                MatrixKey.SentenceList = new ObservableDictionary<int, string>();
            }
            if (e.Action == NotifyCollectionChangedAction.Add) {
                foreach (int sentenceNo in e.NewItems) {
                    // Example: adding sentence 4 to the range adds the entry 4 with the label "5".
                    MatrixKey.SentenceList.Add(sentenceNo, string.Format("{0}", sentenceNo + 1));
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Remove) {
                foreach (int sentenceNo in e.OldItems) {
                    MatrixKey.SentenceList.Remove(sentenceNo);
                }
            }
            // Sort is called after every event, whatever its action.
            MatrixKey.SentenceList.Sort();
        }
    }
}
