/*
 * Tells whether custom Qio code exists and gives its content as a QCodeAsm.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IQioCustomService
    {
        bool Exists { get; }
        QCodeAsm Content { get; }
    }
}
