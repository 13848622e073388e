/*
 * Gives each state and background path an Id before code generation. Five state kinds and two
 * background path lists each get their own counter, which restarts at 1 and goes up by one per
 * element in the order the service enumerates them, so the same Id appears in several kinds.
 */
using System;
using System.Threading;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    /// <summary>
    /// Numbers the states and background paths before code generation. Each kind has its own
    /// sequence from 1, in the order its service lists them.
    /// </summary>
    internal class AssignElementId : IProcessor
    {
        /// <summary>
        /// Constant value; BuildModel returns 5 and the other steps shown here return 1.
        /// </summary>
        public int ProgressFactor
        {
            get { return 1; }
        }

        public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress = null)
        {
            progress?.ProgressChange(0);
            var index = 1;
            foreach (var state in provider.GetService<IInputStateService>().States) { state.Id = index++; }
            // The counter is reset before every list, so with three input states and two output
            // states the inputs get 1, 2, 3 and the outputs get 1, 2.
            index = 1;
            foreach (var state in provider.GetService<IOutputStateService>().States) { state.Id = index++; }
            index = 1;
            foreach (var state in provider.GetService<IActionMarkStateService>().States) { state.Id = index++; }
            index = 1;
            foreach (var state in provider.GetService<IMelodyMarkStateService>().States) { state.Id = index++; }
            index = 1;
            foreach (var state in provider.GetService<INoteOnStateService>().States) { state.Id = index++; }
            var paths = provider.GetService<IPathService>();
            index = 1;
            foreach (var path in paths.Bg1Paths) { path.Id = index++; }
            index = 1;
            foreach (var path in paths.Bg2Paths) { path.Id = index++; }
            progress?.ProgressChange(100);
        }
    }
}
