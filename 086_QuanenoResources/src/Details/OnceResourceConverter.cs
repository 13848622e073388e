/*
 * Gives a converter its own private ResourceSession cache whose lifetime ends with this object.
 * Dispose clears and disposes the cached entries once, and later conversions throw
 * ObjectDisposedException.
 */
#region

using System;

#endregion

namespace Quaneno.Resources.Details
{
    internal class OnceResourceConverter : IDisposableResourceConverter
    {
        private readonly IResourceConverter converter;
        private bool disposed;
        private ResourceSession session;

        public OnceResourceConverter(IResourceConverter converter)
        {
            // The session is created here and handed to no one else, so only this object can
            // dispose it.
            session = new ResourceSession();
            var cached = new CachedResourceConverter(session, converter);
            this.converter = cached;
        }

        #region IDisposableResourceConverter Members

        /// <summary>
        ///   Dispose the converter,so all resources managed by the converter will be disposed
        /// </summary>
        public void Dispose()
        {
            // Repeat calls return early, so the session is cleaned up only once.
            if (disposed)
                return;
            session.Dispose();
            GC.SuppressFinalize(this);
            disposed = true;
        }

        #endregion

        #region IResourceConverter Members

        public IResourceConvertResult ConvertOrGetResult(Resource src,
                                                         ResourceConvertConfig config,
                                                         ConvertContext context)
        {
            // Refuses work after disposal, since new results would go into a cleared session that
            // nothing disposes again.
            if (disposed)
                throw new ObjectDisposedException("OnceResourceConverter");

            return converter.ConvertOrGetResult(src, config, context);
        }

        #endregion
    }
}
