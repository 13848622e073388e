/*
 * Emits a command that reads an IO expander's serial number into a list of registers. ExpId is
 * required and must be a number naming an enabled expander. The output registers, ordered low to
 * high, are each resolved, validated and checked against an 8-bit Bitwidth rule. codegen lists
 * them after the hardware expander id.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepIoExpReadSN : Step
    {
        public Operand ExpId { get; set; }
        /// <summary>
        /// Registers are kept in low-to-high order, and codegen preserves this order rather than
        /// reversing it.
        /// </summary>
        public readonly List<Operand> OpLowToHigh = new List<Operand>();

        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService io = provider.GetService<IOperandService>();
            io.FindOperand(ExpId);
            foreach (Operand op in OpLowToHigh)
            {
                io.FindOperand(op);
            }
        }

        public override void validate(IServiceProvider provider)
        {
            IOperandService io = provider.GetService<IOperandService>();
            // ExpId is validated without a null test, so it must be set before this step runs.
            io.ValidateOperand(provider, ExpId);
            foreach (Operand op in OpLowToHigh)
            {
                io.ValidateOperand(provider, op);
            }

            IIoExpanderService exp = provider.GetService<IIoExpanderService>();
            IErrorCollect error = provider.GetService<IErrorCollect>();

            // check exp id operand is number type
            if (ExpId.Type != SymbolType.Number)
            {
                // The else-if means non-number ids skip the enabled check entirely.
                error.Add(ExpId.Location, QCodeErrorId.ParameterOutOfRange, "number");
            }
            else if (!exp.IsEnabled(ExpId.NumberValue))
            {
                error.Add(ExpId.Location, QCodeErrorId.OptionValueIsInvalid,
                    $"IO Expander {ExpId.NumberValue}");
            }

            // check each ouput register is in correct range
            ParameterRules.Apply(
                ParameterRules.Bitwidth(
                    ParameterRules.OfType(
                        SymbolType.RamBit, SymbolType.Data
                    ), 8), OpLowToHigh).PopulateTo(error);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            int expId = provider.GetService<IIoExpanderService>().GetHwExpId(ExpId.NumberValue);

            // allocate output parameter
            var reg = new List<INyasmExpression>();
            reg.Add(CodegenHelper.AsExpression(expId));
            // For example, a RamBit R followed by a Data D gives id, R, DL, DH. An empty list
            // emits only the expander id.
            foreach (var op in OpLowToHigh)
            {
                if (op.Type == SymbolType.RamBit)
                {
                    reg.Add(CodegenHelper.AsExpression(op.RegisterValue));
                }
                else if (op.Type == SymbolType.Data)
                {
                    reg.Add(CodegenHelper.AsExpression(op.RegisterValue + "L"));
                    reg.Add(CodegenHelper.AsExpression(op.RegisterValue + "H"));
                }
            }

            return new NyasmCommand(
                "M_QCI_EXPReadSN",
                reg
            );
        }
    }
}
