/*
 * An ordered list of ILedStep items with an Id that LedSentenceCollection sorts by;
 * LedSentencesLoader sets Id from the sentence label's number.
 */
namespace Quaneno.QCode.Explorer.Models
{
    using System.Collections;
    using System.Collections.Generic;

    public class LedSentence : IEnumerable
    {
        private readonly List<ILedStep> _coll;

        public LedSentence()
        {
            this._coll = new List<ILedStep>();
        }

        /// <summary>
        /// Defaults to 0 when not set, so such sentences sort before any labelled one.
        /// </summary>
        internal int Id { get; set; }

        public LedSentence(IEnumerable<ILedStep> steps)
        {
            this._coll = new List<ILedStep>(steps);
        }

        public void Add(ILedStep step)
        {
            this._coll.Add(step);
        }
        
        public int StepCount => this._coll.Count;

        /// <summary>
        /// Yields lazily from the live list, so adding steps while a caller enumerates throws
        /// InvalidOperationException.
        /// </summary>
        public IEnumerable<ILedStep> Steps
        {
            get
            {
                foreach (var step in this._coll)
                {
                    yield return step;
                }
            }
        }
        public IEnumerator GetEnumerator()
        {
            return this._coll.GetEnumerator();
        }
    }
}
