namespace Quaneno.QCode.Compiler.IntelliSense
{
    /// <summary>
    /// Option Keyword Information Collection Class Interface
    /// </summary>
    internal interface IOptionKeywordChecker
    {
        /// <summary>
        /// Try local search
        /// </summary>
        /// <param name="key">Option key</param>
        /// <param name="value">Target keyword</param>
        /// <returns>Keyword search result</returns>
        KeywordType GetOptionValueType(string key, string value);
    }
}
