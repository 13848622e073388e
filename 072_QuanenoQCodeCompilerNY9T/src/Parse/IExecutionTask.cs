/*
 * A runnable task with a settable progress handler and a single Execute call.
 */
using System;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY9T.Parse
{
    interface IExecutionTask
    {
        IProgressHandler Progress { get; set; }
        void Execute();
    }
}
