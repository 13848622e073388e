/*
 * A pin output with its pin and integer code, plus hooks for gathering information and for
 * validation.
 */
using System;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.IxbeZo.Model
{
    internal interface IPinOutput
    {
        PinName Pin { get; }
        void CollectInformation(IServiceProvider provider);
        void Validate(IErrorCollect ec, IServiceProvider provider);
        Int32 Code { get; }
    }
}
