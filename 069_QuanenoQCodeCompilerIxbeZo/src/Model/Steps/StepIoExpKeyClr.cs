/*
 * Emits a key-clear command for one IO expander or, when no id is given, for all of them. The
 * optional ExpId is resolved, then validated as a number naming an enabled expander. codegen maps
 * that software id to a hardware id.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepIoExpKeyClr : Step
    {
        public Operand ExpId { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            if (ExpId != null)
            {
                provider.GetService<IOperandService>().FindOperand(ExpId);
            }
        }

        public override void validate(IServiceProvider serviceProvider)
        {
            if (ExpId != null)
            {
                serviceProvider.GetService<IOperandService>().ValidateOperand(serviceProvider, ExpId);
                IErrorCollect error = serviceProvider.GetService<IErrorCollect>();

                ParameterRules.Apply(
                    ParameterRules.OfType(
                        SymbolType.Number
                        ), ExpId).PopulateTo(error);

                // The type test guards the enabled check, so IsEnabled only ever receives a
                // numeric id.
                if (ExpId.Type == SymbolType.Number)
                {
                    if (!serviceProvider.GetService<IIoExpanderService>().IsEnabled(ExpId.NumberValue))
                    {
                        error.Add(ExpId.Location, QCodeErrorId.OptionValueIsInvalid, $"IO Expander {ExpId.NumberValue}");
                    }
                }
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // A null ExpId falls back to the all-expander constant. A given id is passed through
            // GetHwExpId, relying on validate having confirmed it is a number.
            INyasmExpression expId = FirmwareApi.AllExpander;
            if (ExpId != null)
            {
                expId = CodegenHelper.AsExpression(
                    provider.GetService<IIoExpanderService>().GetHwExpId(ExpId.NumberValue)
                );
            }

            return new NyasmCommand(
                "M_QCI_IoeKeyClr",
                expId
            );
        }
    }
}
