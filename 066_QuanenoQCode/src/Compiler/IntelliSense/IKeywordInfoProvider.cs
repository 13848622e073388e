namespace Quaneno.QCode.Compiler.IntelliSense
{
    /// <summary>
    /// Keyword information provider class interface
    /// </summary>
    public interface IKeywordInfoProvider
    {
        /// <summary>
        /// Set body data
        /// </summary>
        /// <param name="body">Set body data</param>
        void SetBody(string body);

        /// <summary>
        /// Keyword search
        /// </summary>
        /// <param name="text">Target keyword</param>
        /// <returns>Keyword search results</returns>
        KeywordType GetKeywordType(string text);

        /// <summary>
        /// Keyword search for option values
        /// </summary>
        /// <param name="optionKey">Option key</param>
        /// <param name="optionValue">Option value</param>
        /// <returns>Keyword search results</returns>
        KeywordType GetOptionValueType(string optionKey, string optionValue);
    }
}
