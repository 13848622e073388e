namespace Quaneno.QCode.Compiler.CodeGen.Nyasm
{
    using System.Collections.Generic;

    /// <summary>
    /// Class interface that represents Nyasm element format provider
    /// </summary>
    internal interface INyasmFormatterProvider
    {
        /// <summary>
        /// Obtaining string data from element
        /// </summary>
        /// <param name="element">Nyasm element to convert</param>
        /// <returns>Converted string</returns>
        IEnumerable<string> Format(INyasmElement element);

        /// <summary>
        /// Formatter list that supports Nyasm elements
        /// </summary>
        IEnumerable<INyasmFormatter> Formatters { get; }
    }
}
