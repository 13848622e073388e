/*
 * Emits a command that reads an IO expander's information into three register operands.
 * collectInformation and validate treat all four operands as optional and resolve and check each
 * one only when it is present. ExpId must be a number naming an enabled expander, and the other
 * three must be RamBit registers. codegen, however, reads all four, so each one must be set by
 * then.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepIoExpReadInfo : Step
    {
        public Operand ExpId { get; set; }
        /// <summary>
        /// Body, Func and FwVer are register operands. codegen passes them in the order Body,
        /// FwVer, Func, not in declaration order.
        /// </summary>
        public Operand Body { get; set; }
        public Operand Func { get; set; }
        public Operand FwVer { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService io = provider.GetService<IOperandService>();
            if (ExpId != null)
            {
                io.FindOperand(ExpId);
            }

            if (Body != null)
            {
                io.FindOperand(Body);
            }

            if (Func != null)
            {
                io.FindOperand(Func);
            }

            if (FwVer != null)
            {
                io.FindOperand(FwVer);
            }
        }

        public override void validate(IServiceProvider serviceProvider)
        {
            IOperandService operandService = serviceProvider.GetService<IOperandService>();
            IErrorCollect error = serviceProvider.GetService<IErrorCollect>();
            
            if (ExpId != null)
            {
                operandService.ValidateOperand(serviceProvider, ExpId);
                // The rule reports a non-number. The IsEnabled check that follows runs only once
                // the type is right.
                ParameterRules.Apply(
                    ParameterRules.OfType(
                    SymbolType.Number
                    ), ExpId).PopulateTo(error);
                if (ExpId.Type == SymbolType.Number)
                {
                    if (!serviceProvider.GetService<IIoExpanderService>().IsEnabled(ExpId.NumberValue))
                    {
                        error.Add(ExpId.Location, QCodeErrorId.OptionValueIsInvalid, $"IO Expander {ExpId.NumberValue}");
                    }
                }
            }

            if (Body != null)
            {
                operandService.ValidateOperand(serviceProvider, Body);
                // Body, Func and FwVer share the same single-type RamBit rule, with no BitsMax or
                // Bitwidth limit applied in this step.
                ParameterRules.Apply(
                    ParameterRules.OfType(
                    SymbolType.RamBit
                    ), Body).PopulateTo(error);
            }

            if (Func != null)
            {
                operandService.ValidateOperand(serviceProvider, Func);
                ParameterRules.Apply(
                    ParameterRules.OfType(
                    SymbolType.RamBit
                    ), Func).PopulateTo(error);
            }

            if (FwVer != null)
            {
                operandService.ValidateOperand(serviceProvider, FwVer);
                ParameterRules.Apply(
                    ParameterRules.OfType(
                    SymbolType.RamBit
                    ), FwVer).PopulateTo(error);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The software id is mapped to the hardware id that leads the argument list. ExpId
            // must hold a number here.
            var expId = provider.GetService<IIoExpanderService>().GetHwExpId(ExpId.NumberValue);
            return new NyasmCommand(
                "M_QCI_EXPReadInf",
                CodegenHelper.AsExpression(expId),
                CodegenHelper.AsExpression(Body.RegisterValue),
                CodegenHelper.AsExpression(FwVer.RegisterValue),
                CodegenHelper.AsExpression(Func.RegisterValue)
            );
        }
    }
}
