namespace Quaneno.QCode.Compiler.CodeGen.Nyasm
{
    using System.Collections.Generic;

    /// <summary>
    /// Class interface representing expression column
    /// </summary>
    internal interface INyasmExpressionCollection : INyasmElement
    {
        /// <summary>
        /// Expression list
        /// </summary>
        IEnumerable<INyasmExpression> Expressions { get; }
    }
}
