/*
 * Three levels, LOW, MEDIUM and HIGH, for a system function table return.
 */
namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    enum StepSystemFunctionTableReturnType
    {
        LOW,
        MEDIUM,
        HIGH
    }
}
