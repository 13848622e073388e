/*
 * Scans the program for subroutines by running a ScanSubroutineTask on the calling thread, then
 * reports the step complete. The task receives the program through its Program property and is
 * executed directly, so the step finishes only when the scan does.
 */
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Processors.Tasks;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Processors
{
    internal class B07_ScanSubroutineProcessor : IProcessor
    {
        public int ProgressWeight { get { return 1; } }

        public void Execute(IServiceProvider provider, QCodeProgramOld prog, IProgressHandler progress)
        {
            ScanSubroutineTask t = new ScanSubroutineTask { Program = prog };
            t.Execute();

            progress.ProgressChange(100);
        }
    }
}
