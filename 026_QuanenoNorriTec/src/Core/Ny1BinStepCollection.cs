/*
 * A list of steps that keeps two numbers on each step in line with its position. Id is the step's
 * index in the list, and Order counts steps within a run of equal Sentence values, starting at 1.
 * Add numbers a new last step from the step before it. Insert, Remove and RemoveAt change the list
 * and then call ReOrderBy to renumber from the changed position to the end.
 */
namespace Quaneno.NorriTec.Core
{
    using Quaneno.Action.Core;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class Ny1BinStepCollection : IList<Ny1BinStep>, ICollection<Ny1BinStep>, IEnumerable<Ny1BinStep>, IEnumerable
    {
        private readonly List<Ny1BinStep> steps = new List<Ny1BinStep>();

        public int Count { get => this.steps.Count; }
        
        public bool IsReadOnly { get => false; }
        
        public Ny1BinStep this[int index] { get => this.steps[index]; set => this.steps[index] = value; }

        /// <summary>
        /// Example: adding steps with Sentence 1, 1, 2, 2, 2 gives them Order 1, 2, 1, 2, 3 and Id
        /// 0 to 4.
        /// </summary>
        public void Add(Ny1BinStep item)
        {
            if (this.steps.Count != 0)
            {
                if (this.steps[this.steps.Count - 1].Sentence != item.Sentence)
                {
                    item.Order = 1;
                }
                else
                {
                    item.Order = this.steps[this.steps.Count - 1].Order + 1;
                }
            }
            else
            {
                item.Order = 1;
            }
            this.steps.Add(item);
            // IndexOf finds the first match, so adding an instance that is already in the list
            // sets its Id to the earlier position.
            item.Id = this.steps.IndexOf(item);
        }

        public void Clear()
        {
            this.steps.Clear();
        }

        public bool Contains(Ny1BinStep item)
        {
            if (this.steps.Contains(item))
            {
                return true;
            }
            return false;
        }

        public void CopyTo(Ny1BinStep[] array, int arrayIndex)
        {
            this.steps.CopyTo(array, arrayIndex);
        }

        public IEnumerator<Ny1BinStep> GetEnumerator()
        {
            return this.steps.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.steps.GetEnumerator();
        }

        /// <summary>
        /// Matching uses the list's own equality check; the result is -1 when the step is absent.
        /// </summary>
        public int IndexOf(Ny1BinStep item)
        {
            if (this.steps.Contains(item))
            {
                return this.steps.IndexOf(item);
            }
            return -1;
        }

        /// <summary>
        /// An index past the last element leaves the list unchanged, so Insert does not append to a
        /// non-empty list. An empty list takes the item through Add whatever the index.
        /// </summary>
        public void Insert(int index, Ny1BinStep item)
        {
            if (this.steps.Count == 0)
            {
                this.Add(item);
                return;
            }
            else if (this.steps.Count - 1 >= index)
            {
                // ReOrderBy below renumbers the new item too, so these copied values are always
                // overwritten. Reading them first makes a null item or a negative index throw
                // before the list is changed.
                item.Id = this.steps[index].Id;
                item.Order = this.steps[index].Order;
            }
            else
            {
                return;
            }
            this.steps.Insert(index, item);
            // Renumbering starts at the inserted item. It and every later step get a new Id and
            // Order.
            this.ReOrderBy(item.Sentence, index);
        }

        public bool Remove(Ny1BinStep item)
        {
            int nextIndex = 0;
            // Returns false without renumbering when the step is not present.
            if (!this.steps.Contains(item))
            {
                return false;
            }
            nextIndex = this.steps.IndexOf(item);
            bool result =  this.steps.Remove(item);
            // Renumbering from the old index updates the steps that moved up; if the removed step
            // was last, ReOrderBy returns at once.
            this.ReOrderBy(item.Sentence, nextIndex);
            return result;
        }

        /// <summary>
        /// An out-of-range index throws on the read before anything is removed.
        /// </summary>
        public void RemoveAt(int index)
        {
            int sentence = this.steps[index].Sentence;
            this.steps.RemoveAt(index);
            this.ReOrderBy(sentence, index);
        }

        /// <summary>
        /// Recomputes Id and Order from nextIndex to the end, basing each Order on the step just
        /// before it; earlier steps are left as they are. Example: removing index 1 from Sentences
        /// 1, 1, 1, 2 leaves 1, 1, 2, and renumbering from index 1 gives those two steps Ids 1 and
        /// 2 and Orders 2 and 1.
        /// </summary>
        private void ReOrderBy(int sentence, int nextIndex)
        {
            Ny1BinStep now = null;
            Ny1BinStep before = null;
            if (nextIndex > this.steps.Count - 1)
            {
                return;
            }
            for (int i = nextIndex; i < this.steps.Count; i++)
            {
                now = this.steps[i];
                before = i > 0 ? this.steps[i - 1] : null;
                now.Id = i;
                now.Order = before != null && before.Sentence == now.Sentence ? before.Order + 1 : 1;
            }
        }
    }
}
