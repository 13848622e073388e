/*
 * Prepares a QCodeProgram for code generation by asking the path service to increment a reference
 * count for every key in the program's main paths, background-1 paths, background-2 paths and
 * subroutines. Process is the entry point and only runs this counting.
 */
using System;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Files;
using Quaneno.QCode.Compiler.Model;
using System.Resources;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Properties;
using System.Diagnostics;
using Quaneno.QCode.Syntax;
using Quaneno.Logger;

namespace Quaneno.QCode.Compiler.NY9T.CodeGen
{
    internal class PreCodeGenProcessor
    {
        BuildEnvironment context;
        IServiceProvider provider;
        public IProgressHandler progressHandler = new NullProgressHandler();

        /// <summary>
        /// Services are resolved from the build environment's provider, captured here at
        /// construction.
        /// </summary>
        public PreCodeGenProcessor(BuildEnvironment context)
        {
            this.context = context;
            this.provider = context.ServiceProvider;
        }

        /// <summary>
        /// The program is taken by ref but is not reassigned here.
        /// </summary>
        public void Process(ref QCodeProgram prog)
        {
            // ref count
            calcRefCount(prog);
        }

        /// <summary>
        /// Each key is counted once per collection it appears in, so a key present in two of the
        /// four collections receives two increments. The provider is passed along to each
        /// AddRefCount call.
        /// </summary>
        public void calcRefCount(QCodeProgram prog)
        {
            IPathService pathService = provider.GetService<IPathService>();

            // foreach paths
            foreach (var item in prog.Paths)
            {
                pathService.AddRefCount(item.Key, provider);
            }

            // foreach bg1 paths
            foreach (var item in prog.Bg1Paths)
            {
                pathService.AddRefCount(item.Key, provider);
            }

            // foreach bg2 paths
            foreach (var item in prog.Bg2Paths)
            {
                pathService.AddRefCount(item.Key, provider);
            }

            // foreach subroutines
            foreach (var item in prog.Subroutines)
            {
                pathService.AddRefCount(item.Key, provider);
            }
        }
    }
}
