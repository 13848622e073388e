/*
 * Forwards every conversion to the wrapped converter but makes Dispose do nothing. A converter
 * built over a caller-owned ResourceSession can therefore be disposed without clearing that
 * session's cached results.
 */
#region


#endregion

namespace Quaneno.Resources.Details
{
    internal class NotDisposeResourceConverter : IDisposableResourceConverter
    {
        private readonly IResourceConverter target;
        #region IDisposableResourceConverter Members

        public NotDisposeResourceConverter(IResourceConverter target)
        {
            this.target = target;
        }

        /// <summary>
        ///   Will be ignored until converter dispose
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        #region IResourceConverter Members

        public IResourceConvertResult ConvertOrGetResult(Resource src, ResourceConvertConfig config,
                                                         ConvertContext context)
        {
            // There is no disposed check, so calls keep working after Dispose.
            return target.ConvertOrGetResult(src, config, context);
        }

        #endregion
    }
}
