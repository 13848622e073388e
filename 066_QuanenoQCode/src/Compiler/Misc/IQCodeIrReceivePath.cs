/*
 * QCode path that also carries a settable integer Id.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler
{
    internal interface IQCodeIrReceivePath : IQCodePath
    {
        int Id { get; set; }
    }
}
