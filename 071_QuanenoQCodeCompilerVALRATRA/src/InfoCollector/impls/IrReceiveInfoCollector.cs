/*
 * Turns on the IR_RX program setting when the program has at least one IR receive path. With none,
 * the setting is left as it was, since this code never clears it. Progress goes from 0 to 100.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.InfoCollector.impls
{
    class IrReceiveInfoCollector : IProgramInfoCollector
    {
        public IProgressHandler ProgressHandler { get; set; } = new NullProgressHandler();
        IServiceProvider provider;
        public IrReceiveInfoCollector(IServiceProvider provider)
        {
            this.provider = provider;
        }
        public void CollectInfo()
        {
            ProgressHandler.ProgressChange(0);
            var conf = provider.GetService<IProgramConfig>();
            // Any() stops at the first path it finds.
            var irExists = provider.GetService<IIrReceivePathService>().Paths.Any();
            if(irExists)//IR受光パスが存在するなら
            {
                conf.Set(ConfigId.IR_RX); //IR受光 = ON
            }
            ProgressHandler.ProgressChange(100);
        }
    }
}
