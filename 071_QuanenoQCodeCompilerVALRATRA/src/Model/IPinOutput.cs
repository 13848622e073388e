/*
 * Defines a pin output that exposes its pin and an integer code. It has a collect step and a
 * validate step, and both take a service provider.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model
{
    internal interface IPinOutput
    {
        Quaneno.QCode.PinName Pin { get; }
        void CollectInformation(IServiceProvider provider);
        void Validate(IErrorCollect ec,IServiceProvider provider);
        int Code { get; }
    }
}
