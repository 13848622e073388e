/*
 * A build stage that acts on a shared IxbeZoBuildingResult with services, a cancellation token and
 * optional progress reporting.
 */
using System;
using System.Threading;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IxbeZo
{
    internal interface IProcessor
    {
        void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress = null);
        int ProgressFactor { get; }
    }
}
