/*
 * Runs before code generation and registers a reference count with the path service for the key of
 * every foreground path, background 1 path, background 2 path and subroutine. Process takes the
 * program as a QCodeProgram and calls calcRefCount, which gets the path service from the build
 * environment's service provider.
 */
using System;

using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.VALRATRA.CodeGen
{
    internal class PreCodeGenProcessor
    {
        readonly BuildEnvironment context;
        IServiceProvider provider;
        public IProgressHandler progressHandler = new NullProgressHandler();

        public PreCodeGenProcessor(BuildEnvironment context)
        {
            this.context = context;
            this.provider = context.ServiceProvider;
        }

        public void Process(IQCodeProgram program)
        {
            QCodeProgram prog = program as QCodeProgram;
            // calculate references
            calcRefCount(prog);
        }

        public void calcRefCount(QCodeProgram prog)
        {
            IPathService pathService = provider.GetService<IPathService>();
            // AddRefCount runs once per key of each collection, so a key that appears in several
            // collections is registered once per collection.
            foreach (var pair in prog.Paths)
                pathService.AddRefCount(pair.Key, provider);
            foreach (var pair in prog.Bg1Paths)
                pathService.AddRefCount(pair.Key, provider);
            foreach (var pair in prog.Bg2Paths)
                pathService.AddRefCount(pair.Key, provider);
            foreach (var pair in prog.Subroutines)
                pathService.AddRefCount(pair.Key, provider);


        }
    }
}
