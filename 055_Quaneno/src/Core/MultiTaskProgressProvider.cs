using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Core
{
    /// <summary>
    /// Splits one progress among tasks: each task gets its own handler, and the reported progress
    /// is the average of the tasks' progress. The number of tasks is either given up front or,
    /// when it is not, grows with each handler handed out. Without a handler nothing is reported.
    /// </summary>
    public class MultiTaskProgressProvider
    {
        private readonly object lockObj = new object();
        private readonly IProgressHandler handler;
        private readonly List<int> progresses;
        private readonly bool fixedCount;
        private int nextTask;

        public MultiTaskProgressProvider(int taskCount, IProgressHandler handler)
        {
            this.handler = handler;
            progresses = new List<int>(new int[taskCount > 0 ? taskCount : 1]);
            fixedCount = true;
        }

        /// <summary>
        /// A provider whose tasks are counted as their handlers are handed out.
        /// </summary>
        public MultiTaskProgressProvider(IProgressHandler handler)
        {
            this.handler = handler;
            progresses = new List<int>();
        }

        /// <summary>
        /// The handler of the next task; a provider with a given number of tasks that is asked for
        /// more handlers shares the last task among them.
        /// </summary>
        public IProgressHandler CreateWrapperHandlerForTask()
        {
            lock (lockObj)
            {
                if (!fixedCount)
                {
                    progresses.Add(0);
                }
                int index = nextTask < progresses.Count ? nextTask++ : progresses.Count - 1;
                return new TaskProgressHandler(this, index);
            }
        }

        private void Report(int index, int progress, object userState, bool withState)
        {
            int total;
            lock (lockObj)
            {
                progresses[index] = progress < 0 ? 0 : progress > 100 ? 100 : progress;
                total = (int)progresses.Average();
            }
            if (handler == null)
            {
                return;
            }
            if (withState)
            {
                handler.ProgressChange(total, userState);
            }
            else
            {
                handler.ProgressChange(total);
            }
        }

        private class TaskProgressHandler : IProgressHandler
        {
            private readonly MultiTaskProgressProvider provider;
            private readonly int index;

            public TaskProgressHandler(MultiTaskProgressProvider provider, int index)
            {
                this.provider = provider;
                this.index = index;
            }

            public void ProgressChange(int progress)
            {
                provider.Report(index, progress, null, false);
            }

            public void ProgressChange(int progress, object userState)
            {
                provider.Report(index, progress, userState, true);
            }
        }
    }
}
