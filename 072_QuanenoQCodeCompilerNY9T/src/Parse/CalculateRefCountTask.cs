/*
 * Asks every step in the program to compute its reference count, then reports 100% progress with a
 * message. The QCodeProgram and IMessageProvider must already be registered with the provider when
 * Execute runs. Steps come from paths, both background path sets, macros, subroutines and
 * sentences. Each step's calcRefCount receives the same provider, so a step can look up other
 * services.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.Service;
using System;
using System.Linq;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;

namespace Quaneno.QCode.Compiler.NY9T.Parse
{
    internal class CalculateRefCountTask : IExecutionTask
    {
        /// <summary>
        /// Defaults to a no-op handler so Execute can report progress even when no caller sets one.
        /// </summary>
        public IProgressHandler Progress { get; set; } = new NullProgressHandler();

        private IServiceProvider provider;

        public CalculateRefCountTask(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Execute()
        {
            var program = provider.GetService<QCodeProgram>();

            // SelectMany flattens each path's step list into one sequence, and OfType<Step> keeps
            // only Step instances (dropping nulls), so other kinds of step entry are never asked
            // to count.
            foreach (var step in program.Paths.SelectMany(o => o.Value.Steps).OfType<Step>())
            {
                step.calcRefCount(provider);
            }

            foreach (var step in program.Bg1Paths.SelectMany(o => o.Value.Steps).OfType<Step>())
            {
                step.calcRefCount(provider);
            }

            foreach (var step in program.Bg2Paths.SelectMany(o => o.Value.Steps).OfType<Step>())
            {
                step.calcRefCount(provider);
            }

            foreach (var step in program.Macros.SelectMany(o => o.Value.Steps).OfType<Step>())
            {
                step.calcRefCount(provider);
            }

            foreach (var step in program.Subroutines.SelectMany(o => o.Value.Steps).OfType<Step>())
            {
                step.calcRefCount(provider);
            }

            foreach (var step in program.Sentences.SelectMany(o => o.Value.Steps).OfType<Step>())
            {
                step.calcRefCount(provider);
            }

            // Calls calcRefCount again on paths, background paths, macros and sentences, and only
            // after every call in the first sweep has finished.
            foreach (var step in program.Paths.SelectMany(o => o.Value.Steps).OfType<Step>())
            {
                step.calcRefCount(provider);
            }

            foreach (var step in program.Bg1Paths.SelectMany(o => o.Value.Steps).OfType<Step>())
            {
                step.calcRefCount(provider);
            }

            foreach (var step in program.Bg2Paths.SelectMany(o => o.Value.Steps).OfType<Step>())
            {
                step.calcRefCount(provider);
            }

            foreach (var step in program.Macros.SelectMany(o => o.Value.Steps).OfType<Step>())
            {
                step.calcRefCount(provider);
            }

            foreach (var step in program.Sentences.SelectMany(o => o.Value.Steps).OfType<Step>())
            {
                step.calcRefCount(provider);
            }

            // Progress is reported once, at 100, after both sweeps; no intermediate value is sent
            // while the steps are processed.
            var msgProvider = provider.GetService<IMessageProvider>();
            Progress.ProgressChange(100, msgProvider.GetMessage(QCodeLogId.LOG_INFORMATION_CALCULATING_STEPS_COUNTERS));
        }
    }
}
