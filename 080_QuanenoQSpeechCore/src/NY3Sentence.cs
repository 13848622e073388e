/*
 * One sentence: an ordered list of steps, numbered by its position in the owning collection (0
 * without an owner). It counts as empty when no step has a section.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Quaneno.QSpeech.Core
{
    public class NY3Sentence : ObservableCollection<NY3Step>
    {
        protected ObservableCollection<NY3Sentence> Owner { get; }

        internal NY3Sentence(ChipSeries series, ObservableCollection<NY3Sentence> owner)
        {
            Owner = owner;
        }
        public int Index { get { return Owner == null ? 0 : Owner.IndexOf(this); } }
        public string Label { get { return string.Format("{0}", Index); } }
        public bool IsEmptySentence
        {
            get
            {
                return this.All(step=>step.Section.Value==null);
            }
        }


    }
}
