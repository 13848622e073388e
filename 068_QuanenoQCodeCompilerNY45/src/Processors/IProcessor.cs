/*
 * One compile stage, run by Execute over the program with services and progress reporting, and
 * weighted by ProgressWeight.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.Processors
{
    interface IProcessor
    {
        int ProgressWeight { get; }

        void Execute(IServiceProvider provider, QCodeProgramOld prog, IProgressHandler progress);
    }
}
