/*
 * Binds action-service pins to the items of every config the action service reports as multi,
 * pairing each item with the pin at the same position.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Syntax;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Parse
{
    class AssignAioPinsTask:IExecutionTask
    {
        private IServiceProvider provider;

        public IProgressHandler Progress { get; set; } = new NullProgressHandler();

        public AssignAioPinsTask(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Execute()
        {
            Progress.ProgressChange(0);
            var actionService = provider.GetService<NY9T.Services.IActionService>();
            var pins = actionService.Pins.Select(p => p.Name);
            var configs = actionService.Configs.Where(cfg => actionService.IsMulti(cfg));
            //add for bind pins
            foreach (var aio in configs)
            {
                foreach (var t in aio.Items.Select((o, i) => new { o, i }))
                {
                    var i = t.i;
                    var item = t.o;
                    // pins is a lazy query, so Count and ElementAt re-read the pin list for every
                    // item. Each config starts again from the first pin, and items beyond the pin
                    // count keep their existing Pin.
                    if (i < pins.Count())
                    {
                        item.Pin = pins.ElementAt(i);
                    }
                }
            }

            Progress.ProgressChange(100);
        }
    }
}
