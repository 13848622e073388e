using System;
using System.Linq;
using System.Threading;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    /// <summary>
    /// Binds the items of each multi-signal action IO config to the section's pins in order; items
    /// beyond the number of pins keep their pin.
    /// </summary>
    internal class AssignAioPinsTask : IProcessor
    {
        public int ProgressFactor
        {
            get { return 1; }
        }

        public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress = null)
        {
            progress?.ProgressChange(0);
            var actionService = provider.GetService<IActionService>();
            var pins = actionService.Pins.Select(p => p.Name).ToList();
            foreach (var config in actionService.Configs.Where(cfg => actionService.IsMulti(cfg)))
            {
                for (int i = 0; i < config.Items.Count && i < pins.Count; i++)
                {
                    config.Items[i].Pin = pins[i];
                }
            }
            progress?.ProgressChange(100);
        }
    }
}
