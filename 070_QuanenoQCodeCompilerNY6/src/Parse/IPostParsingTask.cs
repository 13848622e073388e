/*
 * A task run after parsing through Execute, which reports progress through a settable handler.
 */
using System;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY6.Parse {
    interface IPostParsingTask {
        IProgressHandler Progress { get; set; }

        void Execute();
    }
}
