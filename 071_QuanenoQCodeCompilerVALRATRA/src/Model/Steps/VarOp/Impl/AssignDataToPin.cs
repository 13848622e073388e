/*
 * Compiles an assignment of a constant to a single I/O pin, where the target operand must be a pin
 * and the source must be a number. Validate reports into the error collector when the IO info
 * lists the pin in infrared or speaker mode, and when the number is outside 0 to 1. There are two
 * code forms. The public Codegen emits one M_QCI_BitToPxb command with port, pin and value. The
 * explicit IOperandSentenceCommand.Codegen, reached only through that interface, picks
 * M_STC_SetLow or M_STC_SetHigh from the value.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignDataToPin : AbstractAssignCommand, Quaneno.QCode.Compiler.Model.IOperandSentenceCommand
    {
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.Pin; }
        }

        public override SymbolType RequiredSourceType
        {
            get { return SymbolType.NUMBER; }
        }

        /// <summary>
        /// A pin with no entry in the IO info passes, and so does a pin in any mode other than
        /// infrared or speaker. Only the first entry matching both port and pin is checked.
        /// </summary>
        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // does the pin already being configure.
            var pinConfig = provider.GetService<INY7IoInfo>().Pins.FirstOrDefault(p => p.Port == TargetOp.PinValue.Port && p.Feet == TargetOp.PinValue.Feet);

            // exclude those are already configure
            if (pinConfig != null && (pinConfig.Mode == Quaneno.QCode.PinMode.Infrared || pinConfig.Mode == Quaneno.QCode.PinMode.Speaker))
                ec.Add(TargetOp.Location, QCodeErrorId.CannotSetupAlreadyConfiguredPin, pinConfig.ToString());

            // Rule failures go into the same collector as the pin error, so one statement can
            // report both problems.
            ParameterRules
                .Apply(ParameterRules.Range(ParameterRules.OfType(SymbolType.NUMBER), 0, 1), SourceOp)
                .PopulateTo(ec);
        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
        {
            return new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCommand
            (
                "M_QCI_BitToPxb",
                CodegenHelper.AsExpression(TargetOp.PinValue.Port),
                CodegenHelper.AsExpression(TargetOp.PinValue.Feet),
                CodegenHelper.AsExpression(SourceOp.NumberValue)
            );
        }

        /// <summary>
        /// This is an explicit interface implementation, so only callers holding the command as
        /// IOperandSentenceCommand get this set/clear form instead of the public Codegen.
        /// </summary>
        Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Quaneno.QCode.Compiler.Model.IOperandSentenceCommand.Codegen(IServiceProvider provider)
        {
            if (SourceOp.NumberValue == 0)
            {
                // The port is passed as an offset from port PA, so PA gives 0. The pin becomes a
                // one-bit mask; for example pin 2 gives 1 << 2 = 4.
                return new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCommand
                (
                    "M_STC_SetLow",
                    CodegenHelper.AsExpression((int)TargetOp.PinValue.Port - (int)Quaneno.Core.MicronPort.PA),
                    CodegenHelper.AsExpression(1 << TargetOp.PinValue.Feet)
                );
            }
            else
            {
                // Any nonzero value takes this branch. A value of 1 sets the pin high, using the
                // same port offset and bit mask as the low branch.
                return new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCommand
                (
                    "M_STC_SetHigh",
                    CodegenHelper.AsExpression((int)TargetOp.PinValue.Port - (int)Quaneno.Core.MicronPort.PA),
                    CodegenHelper.AsExpression(1 << TargetOp.PinValue.Feet)
                );
            }
        }
    }
}
