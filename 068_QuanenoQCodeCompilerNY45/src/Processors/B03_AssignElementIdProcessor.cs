/*
 * Numbers the program's elements so that each kind gets its own sequence starting at 1. The kinds
 * are input, output, wave-mark, action-mark, melody-mark and note-on states, then background-1 and
 * background-2 paths. Each collection is walked in its enumeration order, and the counter resets
 * before the next kind, so an Id is unique only within its kind: three input states get 1, 2, 3,
 * and the first output state is again 1.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Model.States;

namespace Quaneno.QCode.Compiler.NY45.Processors
{
    internal class B03_AssignElementIdProcessor : IProcessor
    {
        public int ProgressWeight { get { return 1; } }

        public void Execute(IServiceProvider provider, QCodeProgramOld prog, IProgressHandler progress)
        {
            // Id starts from 1
            int id = 1;
            foreach (var kvp in prog.InputStates)
            {
                kvp.Value.Id = id++;
            }

            id = 1;
            foreach (var kvp in prog.OutputStates)
            {
                kvp.Value.Id = id++;
            }

            id = 1;
            foreach (var kvp in prog.WaveMarkStates)
            {
                kvp.Value.Id = id++;
            }

            id = 1;
            // Only values that are QCodeActionMarkState are numbered; any other value in
            // ActionMarkStates is skipped and uses up no Id.
            foreach (var mark in prog.ActionMarkStates.Select(o => o.Value).OfType<QCodeActionMarkState>())
            {
                mark.Id = id++;
            }

            id = 1;
            foreach (var kvp in prog.MelodyMarkStates)
            {
                kvp.Value.Id = id++;
            }

            id = 1;
            foreach (var kvp in prog.NoteOnStates)
            {
                kvp.Value.Id = id++;
            }

            id = 1;
            foreach (var kvp in prog.Bg1PathsImpl)
            {
                kvp.Value.Id = id++;
            }

            id = 1;
            foreach (var kvp in prog.Bg2PathsImpl)
            {
                kvp.Value.Id = id++;
            }

            progress.ProgressChange(100);
        }
    }
}
