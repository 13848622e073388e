/*
 * Compiles an assignment of a constant to a whole port, with a port target and a number source.
 * Validate requires the number to be within 0 to 15. The public Codegen writes the value with one
 * M_QCI_DatToPx command. The explicit IOperandSentenceCommand.Codegen splits the low four bits
 * into a clear mask and a set mask, and returns up to two M_STC commands in a collection.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignDataToPort : AbstractAssignCommand, Quaneno.QCode.Compiler.Model.IOperandSentenceCommand
    {
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.Port; }
        }

        public override SymbolType RequiredSourceType
        {
            get { return SymbolType.NUMBER; }
        }

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            ParameterRules
                .Apply(ParameterRules.Range(ParameterRules.OfType(SymbolType.NUMBER), 0, 15), SourceOp)
                .PopulateTo(ec);
        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
        {
            return new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCommand
            (
                "M_QCI_DatToPx",
                CodegenHelper.AsExpression(TargetOp.PortValue),
                ((int)SourceOp.NumberValue) > 15 ? CodegenHelper.AsExpression(((int)SourceOp.NumberValue) & 0xF) : CodegenHelper.AsExpression(SourceOp.NumberValue)
            );
        }

        /// <summary>
        /// Callers that reach the command through IOperandSentenceCommand get this per-bit form.
        /// Each of bits 0 to 3 lands in exactly one mask, so pinlow | pinhigh is always 15 and at
        /// least one command is emitted. Bits above 3 are ignored.
        /// </summary>
        Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Quaneno.QCode.Compiler.Model.IOperandSentenceCommand.Codegen(IServiceProvider provider)
        {
            bool detectedLow = false;
            bool detectedHigh = false;
            int indx;
            int pinlow = 0;
            int pinhigh = 0;
            var rtn = new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCodeCollection();

            // Example: value 5 (binary 0101) gives pinhigh = 1 | 4 = 5 and pinlow = 2 | 8 = 10.
            // Value 0 gives only pinlow = 15, and value 15 gives only pinhigh = 15.
            for (indx = 0; indx < 4; indx++)
            {
                if ((((int)SourceOp.NumberValue) & (1 << indx)) == (1 << indx))
                {
                    detectedHigh = true;
                    pinhigh = pinhigh | (1 << indx);
                }
                else
                {
                    detectedLow = true;
                    pinlow = pinlow | (1 << indx);
                }
            }

            // The clear command is added to the collection before the set command. Both use the
            // port as an offset from PA, so PA gives 0.
            if (detectedLow)
            {
                rtn.AddCode(new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCommand
                (
                    "M_STC_SetLow",
                    CodegenHelper.AsExpression((int)TargetOp.PortValue - (int)Quaneno.Core.MicronPort.PA),
                    CodegenHelper.AsExpression(pinlow)
                ));
            }

            if (detectedHigh)
            {
                rtn.AddCode(new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCommand
                (
                    "M_STC_SetHigh",
                    CodegenHelper.AsExpression((int)TargetOp.PortValue - (int)Quaneno.Core.MicronPort.PA),
                    CodegenHelper.AsExpression(pinhigh)
                ));
            }

            return rtn;
        }
    }
}
