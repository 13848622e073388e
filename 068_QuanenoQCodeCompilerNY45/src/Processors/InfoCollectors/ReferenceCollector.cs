/*
 * Resolves references in every step the program contains. One walker, built with the provider
 * passed to the constructor, is sent over the main paths, the Bg1 and Bg2 path implementations, IR
 * receive paths, macros, subroutines and sentences, in that order. For each step it reaches that
 * is a Step, it calls resolve with that provider. Steps of other types are walked but not
 * resolved.
 */
using Quaneno.QCode.Compiler.NY45.Model;
using System;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Processors.InfoCollectors
{
    internal class ReferenceCollector : IProgramInfoCollector
    {
        private System.IServiceProvider provider;

        public ReferenceCollector(System.IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void CollectInfo(QCodeProgramOld prog)
        {
            // One visitor serves all collections; the only thing it holds is the provider.
            var visitor = new ResolveVisitor(this.provider);

            foreach (var item in prog.Paths.Select(o => o.Value))
            {
                item.Accept(visitor);
            }

            foreach (var item in prog.Bg1PathsImpl.Select(o => o.Value))
            {
                item.Accept(visitor);
            }
            foreach (var item in prog.Bg2PathsImpl.Select(o => o.Value))
            {
                item.Accept(visitor);
            }
            foreach (var item in prog.IrReceivePaths.Select(o => o.Value))
            {
                item.Accept(visitor);
            }
            foreach (var item in prog.Macros.Select(o => o.Value))
            {
                item.Accept(visitor);
            }
            foreach (var item in prog.Subroutines.Select(o => o.Value))
            {
                item.Accept(visitor);
            }
            foreach (var item in prog.Sentences.Select(o => o.Value))
            {
                item.Accept(visitor);
            }
        }

        private class ResolveVisitor : NY45ModelWalker
        {
            private System.IServiceProvider provider;

            public ResolveVisitor(System.IServiceProvider provider)
            {
                this.provider = provider;
            }
            /// <summary>
            /// The base walk of the step runs first, and only then is this step resolved.
            /// </summary>
            public override void VisitStep(IQCodeStep step)
            {
                base.VisitStep(step);
                var nystep = step as Step;
                if (nystep != null)
                {
                    nystep.resolve(provider);
                }
            }
        }
    }
}
