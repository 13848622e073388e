/*
 * Runs a reference-counting pass before code generation: Process takes the build environment's
 * service provider, has every path, both background path kinds and every subroutine add their
 * reference counts, then reports progress as complete.
 */
using System;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY6.CodeGen
{
    internal class PreCodeGenProcessor
    {
        private readonly BuildEnvironment context;

        public IProgressHandler ProgressHandler;

        public PreCodeGenProcessor(BuildEnvironment context)
        {
            this.context = context;
        }

        public void Process(IQCodeProgram program)
        {
            // A handler assigned before Process is kept; otherwise a NullProgressHandler fills the
            // field so the progress call below has a target.
            if (ProgressHandler == null) ProgressHandler = new NullProgressHandler();

            calcRefCount(context.ServiceProvider);
            
            ProgressHandler.ProgressChange(100);
        }

        /// <summary>
        /// Visits main paths, then both background path lists, then subroutines, giving each the
        /// same provider for its AddRefCount.
        /// </summary>
        public void calcRefCount(IServiceProvider provider)
        {
            IPathService pathService = provider.GetService<IPathService>();

            ISubroutineService subService = provider.GetService<ISubroutineService>();

            foreach (QCodePath path in pathService.Paths)
            {
                path.AddRefCount(provider);
            }

            foreach (QCodeBgPath1 bg1path in pathService.Bg1Paths)
            {
                bg1path.AddRefCount(provider);
            }

            foreach (QCodeBgPath2 bg2path in pathService.Bg2Paths)
            {
                bg2path.AddRefCount(provider);
            }

            foreach (QCodeSubroutine sub in subService.Subroutines)
            {
                sub.AddRefCount(provider);
            }
        }
    }
}
