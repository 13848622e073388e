/*
 * Calculates reference counts for the program's steps by walking its paths with a model walker
 * that calls calcRefCount on each Step it reaches. The first walk covers main, background-1,
 * background-2, IR-receive, macro, subroutine and sentence paths. A second walk then repeats all
 * of them except subroutines, so steps reached from the other paths are visited once more.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Processors
{
    internal class B14_CalcRefCountProcessor : IProcessor
    {
        public int ProgressWeight { get { return 2; } }

        public void Execute(IServiceProvider provider, QCodeProgramOld prog, IProgressHandler progress)
        {
            // The chain is lazy: the paths are enumerated only when the loop below runs, in the
            // order the collections are concatenated.
            IEnumerable<IQCodePath> pl = this.extractPath(prog.Paths)
                .Concat(this.extractPath(prog.Bg1PathsImpl))
                .Concat(this.extractPath(prog.Bg2PathsImpl))
                .Concat(this.extractPath(prog.IrReceivePaths))
                .Concat(this.extractPath(prog.Macros))
                .Concat(this.extractPath(prog.Subroutines))
                .Concat(this.extractPath(prog.Sentences))
                ;


            MyVisitor o = new MyVisitor(provider);



            foreach (IQCodePath p in pl)
            {
                p.Accept(o);
            }

            foreach (IQCodePath p in this.extractPath(prog.Paths)
                .Concat(this.extractPath(prog.Bg1PathsImpl))
                .Concat(this.extractPath(prog.Bg2PathsImpl))
                .Concat(this.extractPath(prog.IrReceivePaths))
                .Concat(this.extractPath(prog.Macros))
                .Concat(this.extractPath(prog.Sentences)))
            {
                p.Accept(o);
            }
            progress.ProgressChange(100);
        }







        /// <summary>
        /// Takes the values of an element collection as IQCodePath, so collections of different
        /// path types can be concatenated.
        /// </summary>
        private IEnumerable<IQCodePath> extractPath<T>(QCodeElementCollection<T> paths) where T : IQCodePath
        {
            return paths.Select(kvp => kvp.Value).Cast<IQCodePath>();
        }

        private class MyVisitor : QCodeModelWalker
        {
            private IServiceProvider _provider;
            public MyVisitor(IServiceProvider provider)
            {
                _provider = provider;
            }


            public override void VisitStep(IQCodeStep step)
            {
                base.VisitStep(step);

                // Only concrete Step instances have calcRefCount; any other IQCodeStep is still
                // walked by the base class but gets no count.
                Step s = step as Step;
                if (s == null)
                {
                    return;
                }
                s.calcRefCount(_provider);
            }

        }
    }
}
