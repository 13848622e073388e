/*
 * Three-level return type for a system function table: low, medium or high.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal enum StepSystemFunctionTableReturnType
    {
        LOW,
        MEDIUM,
        HIGH
    }
}
