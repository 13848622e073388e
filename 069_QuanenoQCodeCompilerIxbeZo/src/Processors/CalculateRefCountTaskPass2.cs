/*
 * Reruns the base reference-count task unchanged and differs only in the progress handler it
 * passes down.
 */
using System;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.Core;
using Quaneno.QCode.Compiler;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    class CalculateRefCountTaskPass2 : CalculateRefCountTask
    {
        public override void Execute(IxbeZoBuildingResult result, IServiceProvider provider, System.Threading.CancellationToken cancel, IProgressHandler progress = null)
        {
            // The wrapper is created even when progress is null, so the base always sees a
            // non-null handler and sends both its reports to it.
            var p = new MessageFilterProgressHandler(progress);
            base.Execute(result, provider, cancel, p);
        }
    }
}
