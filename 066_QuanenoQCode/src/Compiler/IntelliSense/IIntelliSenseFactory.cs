namespace Quaneno.QCode.Compiler.IntelliSense
{
    using Quaneno.QCode.Compiler.Util;

    /// <summary>
    /// IntelliSense Factory Class Interface
    /// </summary>
    public interface IIntelliSenseFactory
    {
        /// <summary>
        /// Create a keyword information provider
        /// </summary>
        /// <returns>Keyword information provider</returns>
        IKeywordInfoProvider CreateKeywordInfoProvider();
        /// <summary>
        /// Create auto-complete information provider
        /// </summary>
        /// <returns>Auto-complete information provider</returns>
        IAutoCompleteInfoProvider CreateAutoCompleteInfoProvider();
    }
}
