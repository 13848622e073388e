namespace Quaneno.Resources
{
    /// <summary>
    /// Implementations must be deterministic per source and config, since wrappers may return a
    /// remembered result instead of calling again.
    /// </summary>
    public interface IResourceConverter
    {
        /// <summary>
        ///   Convert source resource or get conversion result for target
        ///   Please implement these features for checking conflict resolving from conversion result instead of converter
        ///   Checking the disk contents is unreliable to filesystem implementation
        /// </summary>
        /// <param name="src"> Source resource </param>
        /// <param name="config"> Resource conversion configuration </param>
        /// <param name="context"> Convert provider </param>
        IResourceConvertResult ConvertOrGetResult(Resource src, ResourceConvertConfig config, ConvertContext context);
    }
}
