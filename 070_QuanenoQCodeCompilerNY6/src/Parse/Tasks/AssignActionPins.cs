/*
 * Copies action pin names, by position, onto the items of every configuration that the action
 * service marks as multi.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Parse.Tasks
{
    /// <summary>
    /// AIO元の情報を設定する。
    /// </summary>
    class AssignActionPins : IPostParsingTask
    {
        /// <summary>
        /// This property has no default handler, so Execute calls it through ?. and still works
        /// when it is left null.
        /// </summary>
        public IProgressHandler Progress { get; set; }

        IServiceProvider provider;
        public AssignActionPins(IServiceProvider provider)
        { this.provider = provider; }

        public void Execute()
        {
            Progress?.ProgressChange(0);
            var svc = provider.GetService<IActionService>();
            // This is a lazy query, so Count and ElementAt enumerate svc.Pins again for every
            // item.
            var pins = svc.Pins.Select(p => p.Name);
            var multiConfigs = svc.Configs.Where(cfg => svc.IsMulti(cfg));
            foreach (var cfg in multiConfigs)
            {
                foreach (var ci in cfg.Items.Select((o, i) => Tuple.Create(i, o)))
                {
                    var i = ci.Item1;
                    var it = ci.Item2;
                    // Item i gets the name of pin i. With 3 pins and 4 items, items 0–2 receive
                    // pin names and item 3 keeps its existing Pin.
                    if (i < pins.Count())
                    {
                        it.Pin = pins.ElementAt(i);
                    }
                }
            }
            Progress?.ProgressChange(100);
        }
    }
}
