namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// LedStr code part.
    /// </summary>
    internal class LedStrCodePartModel
    {
        /// <summary>
        /// Gets or sets the flag to indicate if high.
        /// </summary>
        public bool IsHigh { get; set; }

        /// <summary>
        /// Gets or sets the time part.
        /// </summary>
        public NumberModel Time { get; set; }
    }
}
