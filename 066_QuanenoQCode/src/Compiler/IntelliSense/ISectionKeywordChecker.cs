namespace Quaneno.QCode.Compiler.IntelliSense
{
    using Quaneno.Core;

    /// <summary>
    /// Section-based keyword information collection class interface
    /// </summary>
    internal interface ISectionKeywordChecker
    {
        /// <summary>
        /// Body information to search
        /// </summary>
        IMaskRom Body { get; set; }
        /// <summary>
        /// Try local search
        /// </summary>
        /// <param name="keyword">Target keyword</param>
        /// <returns>Keyword search result</returns>
        KeywordType GetKeywordType(string keyword);
    }
}
