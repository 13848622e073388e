/*
 * Emits a command that sets inputs on an IO expander port to floating, with a numeric data value.
 * Port and Data are resolved and validated through the expander-aware operand service. A
 * Port-typed operand must then be an expander port whose software expander is enabled, and Data
 * must be a number no greater than 63. codegen splits the port into software and port ids for the
 * command.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepIoExpSetInputFloating : Step, IIoExpSetStep
    {
        public Operand Port { get; set; }
        public Operand Data { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            IOperandIncludeExpanderService mdlIo = provider.GetService<IOperandIncludeExpanderService>();
            if (Port != null)
            {
                mdlIo.FindOperand(Port);
            }

            if (Data != null)
            {
                mdlIo.FindOperand(Data);
            }
        }

        public override void validate(IServiceProvider serviceProvider)
        {
            IOperandIncludeExpanderService mdlIo = serviceProvider.GetService<IOperandIncludeExpanderService>();
            if (Port != null)
            {
                mdlIo.ValidateOperand(serviceProvider, Port);
            }
            if (Data != null)
            {
                mdlIo.ValidateOperand(serviceProvider, Data);
            }

            IErrorCollect error = serviceProvider.GetService<IErrorCollect>();
            if (Port != null)
            {
                // Only Port-typed operands get the expander checks. An operand of another type
                // passes this block without an error.
                if (Port.Type == SymbolType.Port)
                {
                    if (!IoExpanderHelper.IsExpanderPort(Port.PortValue))
                    {
                        error.Add(Port.Location, QCodeErrorId.ParameterOutOfRange, "IO Expander port");
                    }
                    else
                    {
                        IIoExpanderService exp = serviceProvider.GetService<IIoExpanderService>();
                        // The port's software expander id is checked for being enabled, so a port
                        // on a disabled expander reports that expander's number.
                        int swId = IoExpanderHelper.GetExpanderSwId(Port.PortValue);
                        if (!exp.IsEnabled(swId))
                        {
                            error.Add(Port.Location, QCodeErrorId.OptionValueIsInvalid, $"IO Expander {swId}");
                        }
                    }
                }
            }

            if (Data != null)
            {
                // Data must be a Number, capped at 63 by the Max rule.
                ParameterRules.Apply(
                    ParameterRules.Max(
                        ParameterRules.OfType(
                            SymbolType.Number
                        ), 63
                    ), Data).PopulateTo(error);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            int swId;
            int portId;
            // TryGetCodegenParam fills the software and port ids from the port value, and its
            // boolean result is not read. Data must be set, since its NumberValue is emitted.
            provider.GetService<IIoExpanderService>().TryGetCodegenParam(Port.PortValue, out swId, out portId);

            return new NyasmCommand(
                "M_QCI_EXPSetInFLT",
                CodegenHelper.AsExpression(swId),
                CodegenHelper.AsExpression(portId),
                CodegenHelper.AsExpression(Data.NumberValue)
            );
        }
    }
}
