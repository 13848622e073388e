/*
 * Describes an output pin: its name, a step that gathers information through a service provider, a
 * validation step that reports to an error collector, and three integer values named Io1, Io2 and
 * Vio.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode;


namespace Quaneno.QCode.Compiler.NY9T.Model
{
    interface IPinOutput
    {
        PinName Pin { get; }
        void CollectInformation(IServiceProvider provider);
        void Validate(IErrorCollect ec, IServiceProvider provider);
        int Io1Value { get; }
        int Io2Value { get; }
        int VioValue { get; }
    }
}
