/*
 * Encodes every AIO config that has at least one item with output. Multi-type configs from the
 * action service are handled first with the multi encoder, then single-type configs with the
 * single encoder. Each task is started and waited on before the next one begins, so encoding runs
 * one config at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY45;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Processors.Tasks;
using Quaneno.QCode.Compiler.Service;
using System.Threading.Tasks;

namespace Quaneno.QCode.Compiler.NY45.Processors
{
    internal class B11_EncoderAioProcessor : IProcessor
    {
        public int ProgressWeight { get { return 5; } }

        public void Execute(IServiceProvider provider, QCodeProgramOld prog, IProgressHandler p)
        {
            IncrementProgressHandler iph = new IncrementProgressHandler(p, 0);
            IErrorCollect collect = provider.GetService<IErrorCollect>();
            IFindUserFileService find = provider.GetService<IFindUserFileService>();
            IActionService config = provider.GetService<IActionService>();
            collect = new ThreadSafeErrorCollect(collect);
            IProgressHandler handler = new ThreadSafeProgressHandler(iph);
            List<Task> waitList = new List<Task>();
            foreach (var cfg in config.Configs.Where(cfg => config.IsMulti(cfg)))
            {
                // Reads as "some item has output"; a config with no items makes All true and so
                // gets no task.
                if (!cfg.Items.All(item => !item.HasOutput()))
                {
                    waitList.Add(EncodeAioMultiTask.Create(collect, iph, prog.Context, cfg));
                }

            }
            foreach (var cfg in config.Configs.Where(cfg => config.IsSingle(cfg)))
            {
                if (!cfg.Items.All(item => !item.HasOutput()))
                {
                    waitList.Add(EncodeAioSingleTask.Create(collect, iph, prog.Context, cfg));
                }
            }
            // The progress maximum is the task count, set after every task is created and before
            // any starts.
            iph.Max = waitList.Count;
            foreach (Task task in waitList)
            {
                task.Start();
                // On cancellation this Wait throws OperationCanceledException, which leaves the
                // method and skips the remaining tasks.
                task.Wait(prog.Context.CancelToken);
            }
        }
    }
}
