/*
 * Resolves every step in the program by walking main, background, IR-receive, macro, subroutine
 * and sentence paths with one StepResolver, which calls Resolve on each visited step. Each path
 * accepts the walker, and the walker handles the descent to its steps. Progress is reported only
 * once, at 100 with a completion message, after all groups are done.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.InfoCollector.impls
{
    class StepResolve : IProgramInfoCollector
    {
        private readonly IErrorCollect ec;
        private readonly IServiceProvider provider;

        public IProgressHandler ProgressHandler
        {
            get;
            set;
        } = new NullProgressHandler();
        public StepResolve(IErrorCollect ec, IServiceProvider provider)
        {
            this.provider = provider;
            this.ec = ec;
        }

        public void CollectInfo()
        {
            var paths = provider.GetService<IPathService>();
            var irr = provider.GetService<IIrReceivePathService>();
            var macro = provider.GetService<IMacroResolver>();
            var sub = provider.GetService<ISubroutineService>();
            var sen = provider.GetService<ISentenceService>();

            // A single resolver instance serves all groups, since its only state is the provider.
            StepResolver resolver= new StepResolver(provider); 
            foreach (QCodePath path in paths.Paths)
            {
                path.Accept(resolver);
            }
            foreach (QCodeBgPath1 path in paths.Bg1Paths)
            {
                path.Accept(resolver);
            }
            foreach (QCodeBgPath2 path in paths.Bg2Paths)
            {
                path.Accept(resolver);
            }
            foreach (IQCodeIrReceivePath path in irr.Paths)
            {
                path.Accept(resolver);
            }
            foreach (QCodeMacro path in macro.Macros)
            {
                path.Accept(resolver);
            }
            foreach (QCodeSubroutine path in sub.Subroutines)
            {
                path.Accept(resolver);
            }
            foreach (QCodeSentence path in sen.Sentences)
            {
                path.Accept(resolver);
            }
            ProgressHandler.ProgressChange(100, "Resolving symbols completed");
        }

        /// <summary>
        /// Walker that adds a Resolve call to each step the base walker visits.
        /// </summary>
        class StepResolver : QCodeModelWalker
        {
            IServiceProvider provider;
            public StepResolver(IServiceProvider provider)
            {
                this.provider = provider;
            }

            /// <summary>
            /// Runs the base visit before this step's own Resolve. The as cast requires every
            /// visited step to be a Model.Step for the Resolve call to have an object to run on.
            /// </summary>
            public override void VisitStep(IQCodeStep s)
            {
                base.VisitStep(s);
                (s as Quaneno.QCode.Compiler.VALRATRA.Model.Step).Resolve(provider);
            }
        }
    }
}
