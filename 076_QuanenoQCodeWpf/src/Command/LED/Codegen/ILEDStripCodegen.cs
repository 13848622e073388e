/*
 * Contract for LED strip generators that write their statements into a CodeSection supplied by the
 * caller.
 */
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Refactor;

namespace Quaneno.QCode.Wpf.Command.LED.Codegen
{
    interface ILEDStripCodegen
    {
        void Codegen(CodeSection section);
    }
}
