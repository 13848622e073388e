/*
 * An indexed, ordered list of LedSentence objects that Codegen walks by index. LedSentencesLoader
 * adds sentences in the program's enumeration order and then calls Sort, which puts them in
 * ascending Id order.
 */
namespace Quaneno.QCode.Explorer.Models
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class LedSentenceCollection : IEnumerable
    {
        private readonly List<LedSentence> _coll;

        public LedSentenceCollection()
        {
            this._coll = new List<LedSentence>();
        }

        public LedSentenceCollection(IEnumerable<LedSentence> sentences)
        {
            this._coll = new List<LedSentence>(sentences);
        }

        public void Add(LedSentence sentence)
        {
            this._coll.Add(sentence);
        }

        public IEnumerator GetEnumerator()
        {
            return this._coll.GetEnumerator();
        }

        /// <summary>
        /// An index outside 0 to Count-1 throws ArgumentOutOfRangeException.
        /// </summary>
        public LedSentence this[int index]
        {
            get { return this._coll[index]; }
        }

        public int Count
        {
            get { return this._coll.Count; }
        }

        /// <summary>
        /// Ascending by Id. List.Sort is not stable, so sentences with equal Ids may change their
        /// relative order.
        /// </summary>
        internal void Sort()
        {
            this._coll.Sort((LedSentence lhs, LedSentence rhs) =>
            {
                return lhs.Id < rhs.Id ? -1 : (lhs.Id > rhs.Id ? 1 : 0);
            });
        }
    }
}
