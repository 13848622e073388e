using System;
using System.Linq;
using System.Threading;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    /// <summary>
    /// Reports where the user registers ended up: one context per RAM page listing each register
    /// rN with its pair name xM (rN is the low half of x(N/2) when N is even, the high half when
    /// odd) and its address.
    /// </summary>
    internal class CollectUserRegister : IProcessor
    {
        public int ProgressFactor
        {
            get { return 1; }
        }

        public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress = null)
        {
            var registers = provider.GetService<IRegisterService>();
            var ramResult = new RamContextBuildingResult();
            foreach (var page in registers.Registers.Where(r => r.IsUserRegister).GroupBy(r => r.Page))
            {
                var context = new UserRamContext(page.Key);
                foreach (var reg in page)
                {
                    int index;
                    if (!int.TryParse(reg.Name.TrimStart('r', 'R'), out index))
                    {
                        continue;
                    }
                    context.AddRange(new UserRam(reg.Name, index, index / 2, index % 2 == 0 ? UserRamXType.LOW : UserRamXType.HIGH, reg.Address));
                }
                ramResult.AddContext(page.Key, context);
            }
            result.Inject(typeof(IRamContextBuildingResult), ramResult);
        }
    }
}
