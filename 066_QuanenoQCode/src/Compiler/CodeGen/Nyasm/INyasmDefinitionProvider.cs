namespace Quaneno.QCode.Compiler.CodeGen.Nyasm
{
    using System.Collections.Generic;
    using Quaneno.QCode.Compiler.Util;

    /// <summary>
    /// Class interface that provides definition elements
    /// </summary>
    internal interface INyasmDefinitionProvider : INyasmContentProvider
    {
        /// <summary>
        /// Nyasm definition list
        /// </summary>
        IEnumerable<INyasmDefinition> Definitions { get; }
    }
}
