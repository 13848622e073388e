/*
 * Describes one output pin: its name, an information-gathering call and a validation call that
 * both take a service provider, and five integers named Io1Value, Io2Value, FdValue, QioValue and
 * VioValue.
 */
using System;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Processors.Validators;
using Quaneno.QCode.Compiler.NY45.Processors.Validators.IoRules;
using Quaneno.QCode.Syntax;
using Quaneno.Core;
namespace Quaneno.QCode.Compiler.NY45.Model
{
    interface IPinOutput
    {
        PinName Pin { get; }

        void CollectInformation(IServiceProvider provider);
        void Validate(IErrorCollect ec, IServiceProvider provider);

        int Io1Value { get; }
        int Io2Value { get; }
        int FdValue { get; }
        int QioValue { get; }
        int VioValue { get; }
    }
}
