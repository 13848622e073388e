using System;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Service.details
{
    /// <summary>
    /// Recommends the body of the same series with the smallest ROM that still holds the built
    /// program and data.
    /// </summary>
    internal class RecommendedBodyService : IRecommendedBodyService
    {
        public bool TryFind(string bodyName, BuildingResultImpl result, IServiceProvider provider, out IMaskRom resultBody)
        {
            resultBody = null;
            var body = string.IsNullOrEmpty(bodyName) ? null : MaskRomManager.GetBody(bodyName);
            return body != null && this.TryFind(body, result, provider, out resultBody);
        }

        /// <summary>
        /// Only bodies the body filter (if the provider has one) accepts are offered. False when
        /// no body of the series is large enough.
        /// </summary>
        public bool TryFind(IMaskRom body, BuildingResultImpl result, IServiceProvider provider, out IMaskRom resultBody)
        {
            resultBody = null;
            if (body == null || result == null)
            {
                return false;
            }
            var filter = provider == null ? null : provider.GetService(typeof(IBodyFilter)) as IBodyFilter;
            var program = result.ProgramRomSizeInWord;
            var total = result.ProgramRomSizeInWord + result.DataRomSizeInWord;
            resultBody = MaskRomManager.GetBodies(body.Series)
                .Where(o => o.RomSizeInWord >= total && (o.ProgramRomSizeInWord == 0 || o.ProgramRomSizeInWord >= program))
                .Where(o => filter == null || filter.SupportsBody(o.Id, false))
                .OrderBy(o => o.RomSizeInWord)
                .FirstOrDefault();
            return resultBody != null;
        }
    }
}
