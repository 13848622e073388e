/*
 * Selects LOW, MEDIUM or HIGH as the return of a system-function table.
 */
namespace Quaneno.QCode.Compiler.NY6.Model.Steps {
    enum StepSystemFunctionTableReturnType {
        LOW,
        MEDIUM,
        HIGH,
    }
}
