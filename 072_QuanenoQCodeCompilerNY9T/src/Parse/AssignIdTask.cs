/*
 * Numbers the program model's input states, output states, action mark states and both path
 * collections. Each collection is numbered from 1 upward in its own enumeration order, and
 * progress is reported in steps of 20.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.Model;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Parse
{
    class AssignIdTask:IExecutionTask
    {
        private IServiceProvider provider;

        public IProgressHandler Progress { get; set; } = new NullProgressHandler();

        public AssignIdTask(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Execute()
        {
            Progress.ProgressChange(0);
            var model = provider.GetService<QCodeProgram>();
            // Ids are unique only within one collection. The counter is reset before each
            // collection, so the first input state and the first output state both get 1, for
            // example.
            var id = 1;
            foreach (var kv in model.InputStates)
            {
                kv.Value.Id = id++;
            }
            Progress.ProgressChange(20);
            id = 1;
            foreach (var kv in model.OutputStates)
            {
                kv.Value.Id = id++;
            }
            Progress.ProgressChange(40);
            id = 1;
            foreach (var kv in model.ActionMarkStates)
            {
                kv.Value.Id = id++;
            }
            Progress.ProgressChange(60);
            id = 1;

            foreach (var kv in model.Bg1Paths)
            {
                kv.Value.Id = id++;
            }
            Progress.ProgressChange(80);
            id = 1;
            foreach (var kv in model.Bg2Paths)
            {
                kv.Value.Id = id++;
            }
            Progress.ProgressChange(100);
        }
    }
}
