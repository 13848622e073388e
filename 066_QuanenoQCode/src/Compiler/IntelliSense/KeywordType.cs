namespace Quaneno.QCode.Compiler.IntelliSense
{
    /// <summary>
    /// Keyword information type
    /// </summary>
    public enum KeywordType
    {
        /// <summary>
        /// Section information type
        /// </summary>
        SECTION_NAME,
        /// <summary>
        /// Option type
        /// </summary>
        OPTION_KEY,
        /// <summary>
        /// Option value type
        /// </summary>
        OPTION_VALUE,
        /// <summary>
        /// name type
        /// </summary>
        NAME,
        /// <summary>
        /// Special name type
        /// </summary>
        SPECIAL_NAME,
        /// <summary>
        /// Register type
        /// </summary>
        REGISTER,
        /// <summary>
        /// Port type
        /// </summary>
        PORT,
        /// <summary>
        /// Pin type
        /// </summary>
        PIN,
        /// <summary>
        /// Channel type
        /// </summary>
        CHANNEL,
        /// <summary>
        /// Numeric type
        /// </summary>
        NUMBER,
        /// <summary>
        /// ID type
        /// </summary>
        ID,
    }
}
