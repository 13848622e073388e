/*
 * Runs the added tasks one after another on the calling thread. Cancellation is checked before
 * each task, and each task is given its own slice of the overall progress range. Add returns the
 * collection, so calls can be chained.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Quaneno.QCode.Compiler.NY9T.Parse
{
    class SerialExecutionTaskCollection : IExecutionTask
    {
        private CancellationToken cancel = CancellationToken.None;
        private List<IExecutionTask> tasks = new List<IExecutionTask>();
        public IProgressHandler Progress { get; set; } = new NullProgressHandler();
        public SerialExecutionTaskCollection(CancellationToken cancel)
        {
            this.cancel = cancel;
        }

        public SerialExecutionTaskCollection Add(IExecutionTask task)
        {
            this.tasks.Add(task);
            return this;
        }

        public void Execute()
        {
            if (this.tasks.Count == 0)
            {
                this.Progress.ProgressChange(100);
                return;
            }
            // Integer division splits the range evenly; with 3 tasks the interval is 33, giving
            // 0–33, 33–66 and 66–99 before the final report of 100.
            var interval = 100 / this.tasks.Count;
            var start = 0;
            foreach (var t in this.tasks)
            {
                // Cancellation throws before the next task starts; a task already running is not
                // stopped from here.
                this.cancel.ThrowIfCancellationRequested();
                t.Progress = new RangeProgressHandler(this.Progress, start, start + interval > 100 ? 100 : start + interval);
                t.Execute();
                start += interval;
            }

            this.Progress.ProgressChange(100);
        }
    }
}
