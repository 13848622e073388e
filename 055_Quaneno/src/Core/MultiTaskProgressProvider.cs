using System.Linq;

namespace Quaneno.Core
{
    /// <summary>
    /// Splits one progress among a known number of tasks: each task gets its own handler, and the
    /// reported progress is the average of the tasks' progress. Without a handler nothing is
    /// reported.
    /// </summary>
    public class MultiTaskProgressProvider
    {
        private readonly object lockObj = new object();
        private readonly IProgressHandler handler;
        private readonly int[] progresses;
        private int nextTask;

        public MultiTaskProgressProvider(int taskCount, IProgressHandler handler)
        {
            this.handler = handler;
            progresses = new int[taskCount > 0 ? taskCount : 1];
        }

        /// <summary>
        /// The handler of the next task; a provider asked for more handlers than it has tasks
        /// shares the last task among them.
        /// </summary>
        public IProgressHandler CreateWrapperHandlerForTask()
        {
            lock (lockObj)
            {
                int index = nextTask < progresses.Length ? nextTask++ : progresses.Length - 1;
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
