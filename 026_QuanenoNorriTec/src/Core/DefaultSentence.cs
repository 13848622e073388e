/*
 * Ordered steps of one sentence, keeping only the last step flagged IsEnd. Every add, insert and
 * range or object removal ends with SetEndStep, which clears all flags and marks the final step;
 * RemoveStepAt does the same work more cheaply. Steps is also a public settable list, so edits
 * made to it directly get none of this upkeep.
 */
using System.Collections.Generic;

namespace Quaneno.NorriTec.Core
{
    public class DefaultSentence : ISentence
    {
        #region ISentence Members

        public List<IStep> Steps { get; set; } = new List<IStep>();

        public string Name { get; set; } = string.Empty;

        #endregion

        public DefaultSentence()
        {
            
        }

        public DefaultSentence(string sentenceName)
        {
            Name = sentenceName;
        }

        public void AddStep(IStep addedStep)
        {
            Steps.Add(addedStep);
            SetEndStep();
        }

        public void AddRangeStep(List<IStep> addedSteps)
        {
            Steps.AddRange(addedSteps);
            SetEndStep();
        }

        /// <summary>
        /// There is nothing to re-flag on an empty list. As with every removal here, the removed
        /// steps keep whatever IsEnd they had.
        /// </summary>
        public void ClearSteps()
        {
            Steps.Clear();
        }

        public void InsertStep(int index, IStep insertedStep)
        {
            Steps.Insert(index, insertedStep);
            SetEndStep();
        }

        public void InsertRangeStep(int index, List<IStep> insertedSteps)
        {
            Steps.InsertRange(index, insertedSteps);
            SetEndStep();
        }

        /// <summary>
        /// Uses the step's equality for both the check and the removal, so only the first equal
        /// step goes. When the step is absent it returns false and leaves the flags untouched.
        /// </summary>
        public bool RemoveStep(IStep removedStep)
        {
            if (Steps.Contains(removedStep))
            {
                Steps.Remove(removedStep);
                SetEndStep();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Skips the full SetEndStep pass: removing an inner step cannot change which step is last,
        /// and removing the last step only needs the new last step flagged. An index outside the
        /// list throws from RemoveAt.
        /// </summary>
        public void RemoveStepAt(int index)
        {
            if (index == Steps.Count - 1)
            {
                Steps.RemoveAt(index);
                if (Steps.Count != 0)
                {
                    Steps[Steps.Count - 1].IsEnd = true;
                }
            }
            else
            {
                Steps.RemoveAt(index);
            }
        }

        public void RemoveRangeSteps(int index, int count)
        {
            Steps.RemoveRange(index, count);
            SetEndStep();
        }

        /// <summary>
        /// Clears every flag before marking the last step, so a step that was last before an append
        /// or insert loses its mark. An empty list is left as it is.
        /// </summary>
        private void SetEndStep()
        {
            if (Steps.Count != 0)
            {
                foreach (IStep step in Steps)
                {
                    step.IsEnd = false;
                }

                Steps[Steps.Count - 1].IsEnd = true;
            }
        }
    }
}
