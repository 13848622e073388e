/*
 * Runs a StepRefCountVisitor over the steps of every step container the services expose: top-level
 * paths, the two background path sets, IR receive paths, macros, subroutines and sentences. The
 * steps are gathered into one list and visited, then the list is refilled from the same sources
 * minus subroutines and visited again with the same visitor. Progress goes from 0 to 100, and the
 * final report carries the reference-count log message.
 */
namespace Quaneno.QCode.Compiler.NY6.Parse.Tasks
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Quaneno.QCode.Compiler.NY6.Model;
    using Quaneno.QCode.Compiler.NY6.Services;
    using Quaneno.QCode.Compiler.Service;
    using Quaneno.Core;

    class
    CalculateRefCountTask
    :
    IPostParsingTask
    {
        /*
         * initialized at constructor
         */
        System.IServiceProvider
        provider;



        /// <summary>
        /// Defaults to a NullProgressHandler, so Execute can report progress without the caller
        /// assigning a handler first.
        /// </summary>
        public IProgressHandler
        Progress
        {
            get;
            set;
        }
        =
        new NullProgressHandler();


        public
        CalculateRefCountTask
        (
            System.IServiceProvider provider
        )
        {
            this.provider = provider;
        }


        public
        void
        Execute()
        {
            Progress.ProgressChange(0);
            // One visitor instance serves both passes below, so any state it keeps from the first
            // pass is still there in the second.
            var stepRefCountVisitor = new StepRefCountVisitor(provider);

            var pathService
            =
            provider.GetService<IPathService>();

            var irPathService
            =
            provider.GetService<IIrReceivePathService>();

            var macroService
            =
            provider.GetService<IMacroService>();

            var subroutineService
            =
            provider.GetService<ISubroutineService>();

            var sentenceService
            =
            provider.GetService<ISentenceService>();

            var steps
            =
            new List<Step>()
            ;

            // First pass order: main paths, Bg1, Bg2, IR receive paths, macros, subroutines,
            // sentences. IR paths are cast to IQCodePath and filtered with OfType<Step>, so any
            // entry of their Steps that is not a Step is skipped.
            steps.AddRange
            (
                pathService.Paths.SelectMany(o => o.StepsImpl)
                .Concat
                (
                    pathService.Bg1Paths.SelectMany(o => o.StepsImpl)
                )
                .Concat
                (
                    pathService.Bg2Paths.SelectMany(o => o.StepsImpl)
                )
                .Concat
                (
                    irPathService.Paths.SelectMany(o => ((IQCodePath)o).Steps).OfType<Step>()
                )
                .Concat
                (
                    macroService.Macros.SelectMany(o => o.StepsImpl)
                )
                .Concat
                (
                    subroutineService.Subroutines.SelectMany(o => o.StepsImpl)
                )
                .Concat
                (
                    sentenceService.Sentences.SelectMany(o => o.StepsImpl)
                )
            );

            steps.ForEach
            (
                o =>
                o.Accept(stepRefCountVisitor)
            );



            // Second pass: the list is emptied and refilled from the same sources except
            // subroutines, so subroutine steps are visited once in total and every other step
            // twice.
            steps.Clear();

            steps.AddRange
            (
                pathService.Paths.SelectMany(o => o.StepsImpl)
                .Concat
                (
                    pathService.Bg1Paths.SelectMany(o => o.StepsImpl)
                )
                .Concat
                (
                    pathService.Bg2Paths.SelectMany(o => o.StepsImpl)
                )
                .Concat
                (
                    irPathService.Paths.SelectMany(o => ((IQCodePath)o).Steps).OfType<Step>()
                )
                .Concat
                (
                    macroService.Macros.SelectMany(o => o.StepsImpl)
                )
                .Concat
                (
                    sentenceService.Sentences.SelectMany(o => o.StepsImpl)
                )
            );

            steps.ForEach
            (
                o =>
                o.Accept(stepRefCountVisitor)
            );

            var poh
            =
            provider.GetService<IMessageProvider>()
            ;

            // The closing report sends 100 together with the reference-count log message, which is
            // fetched from the message provider.
            Progress.ProgressChange
            (
                100
,               poh.GetMessage(QCodeLogId.CalculationOfReferenceCount)
            );
        }
    }
}
