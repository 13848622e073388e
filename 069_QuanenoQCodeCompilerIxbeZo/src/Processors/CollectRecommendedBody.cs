using System;
using System.Threading;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    /// <summary>
    /// Build step after a successful assembly: asks the recommended-body service for a body that
    /// suits the built program better than the one chosen and, when it names one, attaches it to
    /// the result for the IDE to suggest. Without a recommendation the result is left as it is.
    /// </summary>
    internal class CollectRecommendedBody : IProcessor
    {
        public int ProgressFactor
        {
            get { return 1; }
        }

        public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress = null)
        {
            var body = provider.GetService<IOptionService>().Body;
            var service = provider.GetService<IRecommendedBodyService>();
            if (body == null || service == null)
            {
                return;
            }

            IMaskRom recommend;
            if (!service.TryFind(body, result, provider, out recommend) || recommend == null)
            {
                return;
            }

            result.Inject(typeof(IRecommendedBodyResult), new RecommendedBodyExtraResult { Body = recommend });
            progress?.ProgressChange(100);
        }
    }
}
