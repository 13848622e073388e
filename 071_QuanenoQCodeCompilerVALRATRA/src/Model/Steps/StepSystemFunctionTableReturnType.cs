/*
 * Three levels with implicit values: LOW is 0 and is the default, MEDIUM is 1 and HIGH is 2.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    internal enum StepSystemFunctionTableReturnType
    {
        LOW,
        MEDIUM,
        HIGH,
    }
}
