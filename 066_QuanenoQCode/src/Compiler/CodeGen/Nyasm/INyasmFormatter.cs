namespace Quaneno.QCode.Compiler.CodeGen.Nyasm
{
    /// <summary>
    /// Nyasm element formatter
    /// </summary>
    internal interface INyasmFormatter
    {
        /// <summary>
        /// Check the support target
        /// </summary>
        /// <param name="element">Target element</param>
        /// <returns>Availability (true: available)</returns>
        bool Accepts(INyasmElement element);
        /// <summary>
        /// Format for element strings that support Nyasm elements
        /// </summary>
        /// <param name="element">Target element</param>
        /// <returns>Formatted string</returns>
        string Format(INyasmElement element);
    }
}
