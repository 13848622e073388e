/*
 * Holds post-parsing tasks in the order they are added and runs them one by one on the caller's
 * thread, reporting 0 before the first and 100 after the last. Add returns the collection so calls
 * can be chained. Progress defaults to a no-op handler, so Execute works even if it is never set.
 * An empty collection just reports 0 and 100.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
namespace Quaneno.QCode.Compiler.NY6.Parse
{
    class PostParsingTaskCollection
    {

        List<IPostParsingTask> tasks = new List<IPostParsingTask>();
        public IProgressHandler Progress { get; set; } = new NullProgressHandler();

        public PostParsingTaskCollection Add(params IPostParsingTask[] tasks)
        {
            this.tasks.AddRange(tasks);
            return this;
        }

        public PostParsingTaskCollection Add(IEnumerable<IPostParsingTask> tasks)
        {
            return this.Add(tasks.ToArray());
        }

        public void Execute()
        {
            Progress.ProgressChange(0);
            if (tasks.Count == 0)
            {
                Progress.ProgressChange(100);
                return;
            }
            var range = tasks.Count;
            var index = 0;
            foreach (var task in tasks)
            {
                task.Progress = new RangeProgressHandler(Progress, index, index + range);
                task.Execute();
            }
            Progress.ProgressChange(100);
        }
    }
}
