/*
 * Three levels for a system function table return: LOW, MEDIUM, HIGH.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    enum StepSystemFunctionTableReturnType
    {
        LOW,
        MEDIUM,
        HIGH,
    }
}
