/*
 * Assigns pins to the items of every multi-type AIO config by position: item i takes the name of
 * the i-th pin in the AIO section. An item past the end of the pin list keeps its current pin, so
 * with pins A and B the third item is left unchanged.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.NY45;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Processors
{
    internal class B10_AssignAioPinsProcessor : IProcessor
    {
        public int ProgressWeight { get { return 1; } }

        public void Execute(IServiceProvider provider, QCodeProgramOld prog, IProgressHandler progress)
        {
            ActionIoModel model = prog.AioSection;
            // ps is a lazy query, so Count and ElementAt walk the pin list again for every item.
            var ps = model.Pins.Select(p => p.Name);
            foreach (var cfg in model.Configs.Where(cfg => model.IsMulti(cfg)))
            {
                foreach (var item in cfg.Items.Select((o, i) => Tuple.Create(i, o)))
                {
                    int no = item.Item1;
                    QCodeAioConfigItem acfg = item.Item2;
                    if (no < ps.Count())
                    {
                        acfg.Pin = ps.ElementAt(no);
                    }
                }
            }

            progress.ProgressChange(100);
        }
    }
}
