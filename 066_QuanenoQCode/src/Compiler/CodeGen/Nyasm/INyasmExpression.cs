namespace Quaneno.QCode.Compiler.CodeGen.Nyasm
{
    /// <summary>
    /// Expression in generated assembler source.
    /// </summary>
    interface INyasmExpression : INyasmElement
    {
    }
}
