namespace Quaneno.QCode.Compiler.CodeGen.Nyasm
{
    using Quaneno.QCode.Compiler.Util;

    /// <summary>
    /// Class interface that represents the definition element
    /// </summary>
    internal interface INyasmDefinition : INyasmElement
    {
        /// <summary>
        /// definition name
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Definition value
        /// </summary>
        INyasmExpression Value { get; }
        /// <summary>
        /// comment
        /// </summary>
        string Comment { get; }
    }
}
