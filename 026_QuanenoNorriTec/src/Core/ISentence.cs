/*
 * Named sentence that holds a list of steps, with add, insert, remove and clear calls named after
 * List<T> operations.
 */
using System;
using System.Collections.Generic;
using Quaneno.Action.Core;

namespace Quaneno.NorriTec.Core
{
    public interface ISentence
    {
        String Name { get; set; }
        List<IStep> Steps { get; set; }
        void AddStep(IStep addedStep);
        void AddRangeStep(List<IStep> addedSteps);
        void ClearSteps();
        void InsertStep(int index, IStep insertedStep);
        /// <summary>
        /// This is the only removal call that returns a Boolean; the other removals return nothing.
        /// </summary>
        Boolean RemoveStep(IStep removedStep);
        void RemoveStepAt(int index);
        void RemoveRangeSteps(int index, int count);
    }
}
