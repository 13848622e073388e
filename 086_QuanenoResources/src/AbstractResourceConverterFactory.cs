/*
 * Wraps the converter a subclass supplies in a cache, and whether a session is passed decides who
 * owns the cached results.
 */
#region

using JetBrains.Annotations;
using Quaneno.Resources.Details;

#endregion

namespace Quaneno.Resources
{
    [PublicAPI]
    public abstract class AbstractResourceConverterFactory
    {
        public IDisposableResourceConverter Create([CanBeNull] ResourceSession session)
        {
            // Without a session, Dispose frees a private cache; with one, Dispose does nothing and
            // the session keeps its entries.
            return session == null
                   ? (IDisposableResourceConverter)new OnceResourceConverter(CreateConverter())
                   : new NotDisposeResourceConverter(new CachedResourceConverter(session, CreateConverter()));
        }

        protected abstract IResourceConverter CreateConverter();
    }
}
