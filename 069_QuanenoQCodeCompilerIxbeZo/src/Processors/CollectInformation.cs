using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Model.States;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    /// <summary>
    /// Lets every step of the paths, background paths, IR receive paths and subroutines record
    /// what it needs. The interrupt paths go first, so the temporaries they use can be told apart
    /// and get backup registers. Macro and sentence steps are collected per thread by their own
    /// steps.
    /// </summary>
    internal class CollectInformation : IProcessor
    {
        private static readonly PathType[] interruptPathTypes = new[]
        {
            PathType.INT_0,
            PathType.INT_1,
            PathType.INT_2,
            PathType.INT_3,
            PathType.INTERRUPT,
        };

        public int ProgressFactor
        {
            get { return 3; }
        }

        public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress = null)
        {
            progress?.ProgressChange(0);
            var pathService = provider.GetService<IPathService>();
            var irPathService = provider.GetService<IIrReceivePathService>();
            var subroutineService = provider.GetService<ISubroutineService>();
            var config = provider.GetService<IProgramConfigService>();

            foreach (var step in pathService.Paths.Where(o => interruptPathTypes.Contains(o.Type)).SelectMany(o => o.StepsImpl))
            {
                step.collectInformation(provider);
            }
            markInterruptTemporary(config, ConfigId.VAROP_TEMP1L, ConfigId.VAROP_TEMP1L_INTERRUPT);
            markInterruptTemporary(config, ConfigId.VAROP_TEMP1H, ConfigId.VAROP_TEMP1H_INTERRUPT);
            markInterruptTemporary(config, ConfigId.VAROP_TEMP2L, ConfigId.VAROP_TEMP2L_INTERRUPT);
            markInterruptTemporary(config, ConfigId.VAROP_TEMP2H, ConfigId.VAROP_TEMP2H_INTERRUPT);
            markInterruptTemporary(config, ConfigId.VAROP_TEMP3L, ConfigId.VAROP_TEMP3L_INTERRUPT);
            markInterruptTemporary(config, ConfigId.VAROP_TEMP3H, ConfigId.VAROP_TEMP3H_INTERRUPT);

            var steps = new List<Step>();
            steps.AddRange(pathService.Paths.Where(o => !interruptPathTypes.Contains(o.Type)).SelectMany(o => o.StepsImpl));
            steps.AddRange(pathService.Bg1Paths.SelectMany(o => o.StepsImpl));
            steps.AddRange(pathService.Bg2Paths.SelectMany(o => o.StepsImpl));
            steps.AddRange(irPathService.Paths.SelectMany(o => o.Steps).OfType<Step>());
            steps.AddRange(subroutineService.Subroutines.SelectMany(o => o.StepsImpl));
            foreach (var step in steps)
            {
                step.collectInformation(provider);
            }

            // The output states of the chip turn their values into the pin outputs that the state
            // change steps emit and the output state validator checks.
            foreach (var state in provider.GetService<IOutputStateService>().States.OfType<QCodeOutputState>())
            {
                state.collectInformation(provider);
            }
            progress?.ProgressChange(100);
        }

        /// <summary>
        /// A temporary set while only the interrupt paths have been collected is used there.
        /// </summary>
        private static void markInterruptTemporary(IProgramConfigService config, ConfigId temporary, ConfigId interrupt)
        {
            if (config.IsAnySet(temporary))
            {
                config.Set(interrupt);
            }
        }
    }
}
