/*
 * Background-2 path, identical to its base apart from its runtime type.
 */
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Paths
{
    internal class QCodeBgPath2 : QCodeBgPath
    {
    }
}
