/*
 * A sentence is an observable list of steps; its index is its position in the owning sentence
 * list, or 0 without an owner, and it counts as empty when no step has a section.
 */
using Quaneno.QTone.Core.Rules;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Quaneno.QTone.Core
{
    public class NY2Sentence : ObservableCollection<NY2Step>
    {
        private readonly ObservableCollection<NY2Sentence> owner;

        internal NY2Sentence(ChipSeries series, ObservableCollection<NY2Sentence> owner)
        {
            this.owner = owner;
        }
        public int Index { get { return owner?.IndexOf(this) ?? 0; } }

        public string Label => $"{Index}";

        public bool IsEmptySentence => this.All(step => step.Section.Value == null);
    }
}
