/*
 * Keeps a project as an ordered list of sentences, where each sentence is a list of action steps,
 * and tracks which sentence is current. Step edits act on the current sentence through Items,
 * while sentence edits act on the Sentences list directly. Most edits raise Changed(true) and then
 * recompute TotalTime, which raises TotalTimeChanged only when the sum differs. Reorders skip the
 * recompute because a sum does not change with order. Undo and redo are passed straight to the
 * LogService instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Service.UndoRedo;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.NYEnum;
namespace Quaneno.QFan.Wpf.Service
{
    public class ActionService
    {
        /// <summary>
        /// Starts at 0, so Items stays null until a first sentence exists.
        /// </summary>
        int _CurrentSentence = 0;
        bool _POP = false;
        /// <summary>
        /// The initial value is -1, and the setter never checks it against Sentences.
        /// </summary>
        int _POPSentence = -1;
        double _TotalTime = 0;
        public event Action<bool> Changed;
        public event Action<IList<Sentence>> ImportSentences;
        public event Action<Sentence> SentencesAdd;
        public event Action<ActionItem> StepAdd;
        public event Action<double> TotalTimeChanged;
        void RaiseProjectChange()
        {
            Changed?.Invoke(true);
        }

        /// <summary>
        /// Each Sentence is itself a List&lt;ActionItem&gt;, so this list holds the steps of the
        /// whole project.
        /// </summary>
        public List<Sentence> Sentences { get; } = new List<Sentence>();
        public bool ValidSentenceIndex(int index)
        {
            return index >= 0 && index < Sentences.Count;
        }

        public int CurrentSentence
        {
            get { return _CurrentSentence; }
            // An out-of-range or unchanged index is ignored silently, and the setter raises no
            // event.
            set
            {
                if (_CurrentSentence != value && ValidSentenceIndex(value))
                {
                    _CurrentSentence = value;
                }
            }
        }
        public List<ActionItem> Items
        {
            // Validity is checked on every read because RemoveSentence does not adjust
            // _CurrentSentence; once that index falls out of range, Items returns null.
            get
            {
                if (ValidSentenceIndex(CurrentSentence))
                {
                    return Sentences[CurrentSentence];
                }
                return null;
            }
        }
        public bool ValidIndex(int index)
        {
            // Returns false when there is no current sentence.
            return Items != null && index >= 0 && index < Items.Count;
        }
        public LogService Log { get; } = new LogService();
        /// <summary>
        /// Does nothing when there is no current sentence.
        /// </summary>
        public void AddStep(ActionItem obj)
        {
            if (Items != null)
            {
                Items.Add(obj);
                RaiseProjectChange();
                CalculateTime();
            }
        }
        /// <summary>
        /// Only this overload raises StepAdd. The time is recomputed even when sen is not in
        /// Sentences.
        /// </summary>
        public void AddStep(Sentence sen, ActionItem step)
        {
            if (Sentences.Contains(sen))
            {
                sen.Add(step);
                StepAdd?.Invoke(step);
                RaiseProjectChange();
            }
            CalculateTime();
        }
        public bool InsertStep(int index, ActionItem item)
        {
            // An index equal to Items.Count is rejected, so this method cannot append.
            if (ValidIndex(index))
            {
                Items.Insert(index, item);
                RaiseProjectChange();
                CalculateTime();
                return true;
            }
            return false;
        }
        public void RemoveStep(ActionItem item)
        {
            if (Items != null && Items.Contains(item))
            {
                Items.Remove(item);
                RaiseProjectChange();
                CalculateTime();
            }
        }
        public void RemoveAllStep()
        {
            Items?.Clear();
            CalculateTime();
        }
        public bool MoveStep(int index, int newIndex)
        {
            // newIndex is checked against the count before removal. With [A,B,C], MoveStep(0,2)
            // removes A to give [B,C] and then inserts at 2 to give [B,C,A], an append.
            if (ValidIndex(index) && ValidIndex(newIndex))
            {
                var item = Items[index];
                // Remove deletes the first equal element, so if the same item appears twice the
                // earlier copy is the one moved.
                Items.Remove(item);
                Items.Insert(newIndex, item);
                RaiseProjectChange();
                return true;
            }
            return false;
        }
        public bool SwapStep(int idx1, int idx2)
        {
            if (ValidIndex(idx1) && ValidIndex(idx2))
            {
                var item = Items[idx1];
                Items[idx1] = Items[idx2];
                Items[idx2] = item;
                RaiseProjectChange();
                return true;
            }
            return false;
        }
        public Sentence AddSentence(DataItem item)
        {
            // A new Sentence is empty, so TotalTime is unchanged and is not recomputed here.
            var sen = new Sentence(item);
            Sentences.Add(sen);
            RaiseProjectChange();
            return sen;
        }
        public void AddSentence(Sentence item)
        {
            Sentences.Add(item);
            SentencesAdd?.Invoke(item);
            RaiseProjectChange();
        }
        public bool InsertSentence(int index, Sentence sen)
        {
            // The index must already exist, so a sentence cannot be appended at Count through
            // this method.
            if (index >= 0 && index < Sentences.Count)
            {
                Sentences.Insert(index, sen);
                RaiseProjectChange();
                CalculateTime();
                return true;
            }
            return false;
        }
        public void RemoveSentence(int index)
        {
            if (ValidSentenceIndex(index))
            {
                // A removal raises a project change.
                Sentences.RemoveAt(index);
                RaiseProjectChange();
                CalculateTime();
            }
        }
        public bool Move(int index, int newIndex)
        {
            // An equal index is treated as a failed move and returns false.
            if (index != newIndex && ValidSentenceIndex(index) && ValidSentenceIndex(newIndex))
            {
                var item = Sentences[index];
                Sentences.Remove(item);
                Sentences.Insert(newIndex, item);
                RaiseProjectChange();
                return true;
            }
            return false;
        }
        public bool POP
        {
            get { return _POP; }
            set
            {
                if (_POP != value)
                {
                    _POP = value;
                    RaiseProjectChange();
                }
            }
        }

        public int POPSentence
        {
            get { return _POPSentence; }
            set
            {
                if (_POPSentence != value)
                {
                    _POPSentence = value;
                    RaiseProjectChange();
                }
            }
        }

        public void ImportSentence(IEnumerable<Sentence> items)
        {
            Sentences.AddRange(items);
            // Handlers receive the whole Sentences list, not just the imported items.
            ImportSentences?.Invoke(Sentences);
            CalculateTime();
            RaiseProjectChange();
        }

        public double TotalTime
        {
            get { return _TotalTime; }
            set
            {
                // Exact double comparison, so any tiny difference still raises TotalTimeChanged.
                if (_TotalTime != value)
                {
                    _TotalTime = value;
                    TotalTimeChanged?.Invoke(value);
                }
            }
        }

        /// <summary>
        /// Sums the duration of every step in every sentence, not only the current one.
        /// </summary>
        public void CalculateTime()
        {
            double time = 0;
            foreach (var i in Sentences)
            {
                foreach (var j in i)
                {
                    // The lifted comparison is true only when Graphic is non-null and PictureFile
                    // is false. A null Graphic falls through to the checks below.
                    if (j.Graphic?.PictureFile == false)
                    {
                        // For example, a VixenDuration of 0.5 with 4 Vixen entries adds 2.
                        time += j.VixenDuration * j.Graphic.Vixen.Count;

                    }
                    else if (j.ActionType == ActionType.CircleStepping)
                    {
                        time += j.Step * j.StepDuration;
                    }
                    else { time += j.Duration; }
                }
            }
            TotalTime = time;
        }
        public bool CanUndo
        {
            get { return Log.CanUndo; }
        }
        public void Undo()
        {
            Log.Undo();
        }
        public bool CanRedo
        {
            get { return Log.CanRedo; }
        }
        public void Redo()
        {
            Log.Redo();
        }
    }
}
