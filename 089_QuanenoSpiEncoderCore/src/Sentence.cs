/*
 * Groups the steps of one sentence and derives the sentence number from its position in the owning
 * sentence list, so the number shifts whenever earlier sentences are inserted or removed.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// With no owner the index is 0, and after removal from its owner it is -1. A sentence with no
    /// steps counts as empty.
    /// </summary>
    internal class Sentence : ObservableCollection<Step>
    {
        readonly ObservableCollection<Sentence> owner;
        internal Sentence(ObservableCollection<Sentence> owner)
        {
            this.owner = owner;
        }
        #region property
        /// <summary>
        /// Sentence的索引值
        /// </summary>
        public int Index => owner?.IndexOf(this) ?? 0;
        /// <summary>
        /// Sentence的Label
        /// </summary>
        public string Label => Index.ToString(CultureInfo.InvariantCulture);
        /// <summary>
        /// Sentence是否为空
        /// </summary>
        public bool IsEmptySentence => this.All(step => step.Section.Value == null);
        #endregion property

    }
}
