/*
 * Numbers the states and background paths held by the input, output, action mark, melody mark,
 * note-on and path services. Each of the seven collections gets its own sequence starting at 1 and
 * following enumeration order, so an Id is unique only within its own collection. A change in the
 * order a service enumerates its states changes the Ids assigned.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Parse.Tasks
{
    class AssignElementIdTask : IPostParsingTask
    {
        public IProgressHandler Progress { get; set; } = new NullProgressHandler();

        IServiceProvider provider;
        public AssignElementIdTask(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Execute()
        {
            Progress.ProgressChange(0);
            var s1 = provider.GetService<IInputStateService>();
            var s2 = provider.GetService<IOutputStateService>();
            var s3 = provider.GetService<IActionMarkStateService>();
            var s4 = provider.GetService<IMelodyMarkStateService>();
            var s5 = provider.GetService<INoteOnStateService>();
            var s6 = provider.GetService<IPathService>();

            // For example, three input states get 1, 2 and 3, and the first output state starts
            // again at 1.
            var index = 1;
            foreach (IQCodeInputState state in s1.States) { state.Id = index; index++; }
            index = 1;
            foreach (IQCodeOutputState state in s2.States) { state.Id = index; index++; }
            index = 1;
            foreach (IQCodeMarkState state in s3.States) { state.Id = index; index++; }
            index = 1;
            foreach (IQCodeMarkState state in s4.States) { state.Id = index; index++; }
            index = 1;
            // The loop variable's type casts each element, so a note-on state that is not a
            // QCodeMarkState throws InvalidCastException.
            foreach (QCodeMarkState state in s5.States) { state.Id = index; index++; }
            index = 1;
            foreach (var state in s6.Bg1Paths) { state.Id = index; index++; }
            index = 1;
            foreach (var state in s6.Bg2Paths) { state.Id = index; index++; }
            Progress.ProgressChange(100);
        }
    }
}
