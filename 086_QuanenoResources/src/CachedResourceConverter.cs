/*
 * Memoizes conversion results in a ResourceSession keyed by source and config. A cached entry is
 * returned while it reports itself up to date; otherwise it is evicted and disposed. A fresh
 * result from the wrapped converter is then stored in its place.
 */
#region

using System;
using JetBrains.Annotations;

#endregion

namespace Quaneno.Resources
{
    public class CachedResourceConverter : IResourceConverter
    {
        private readonly IResourceConverter converter;
        private readonly ResourceSession session;

        public CachedResourceConverter([NotNull] ResourceSession session, [NotNull] IResourceConverter converter)
        {
            this.converter = converter;
            this.session = session;
        }

        #region IResourceConverter Members

        public IResourceConvertResult ConvertOrGetResult(Resource src, ResourceConvertConfig config,
                                                         ConvertContext context)
        {
            Details.ConverterCachedObject resource;
            if (session.TryGetValue(src, config, out resource))
            {
                // Return if up to date
                if (resource.IsUpToDate(context.Provider, context.Cancel))
                    return resource.LastResult;

                // Reject if not up to date
                session.MarkInvalid(resource);
            }

            // Stops before the wrapped conversion starts; an up-to-date hit above returns without
            // reaching this check.
            context.Cancel.ThrowIfCancellationRequested();

            // Convert
            var result = converter.ConvertOrGetResult(src, config, context);

            // Add to cache
            resource = new Details.ConverterCachedObject(src, config)
                       { LastResult = result };
            // If the wrapped converter throws, nothing is added, so the next call for the same
            // pair converts again.
            session.Add(resource);

            return result;
        }

        #endregion
    }
}
