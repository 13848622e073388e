namespace Quaneno.QCode.Compiler.IntelliSense
{
    /// <summary>
    /// IO keyword information collection class interface
    /// </summary>
    internal interface IIoKeywordChecker
    {
        /// <summary>
        /// Try local search
        /// </summary>
        /// <param name="pinName">Pin name</param>
        /// <param name="text">Target keyword</param>
        /// <returns>Keyword search result</returns>
        KeywordType GetKeywordType(string pinName, string text);
        /// <summary>
        /// Option keyword search request method
        /// </summary>
        /// <param name="pinName">Pin name</param>
        /// <param name="option">Option name</param>
        /// <param name="text">Target keyword</param>
        /// <returns>Keyword search result</returns>
        KeywordType GetOptionValueType(string pinName, string option, string text);
    }
}
