/*
 * Turns an assignment whose reserved-word side is one of a fixed set of keywords into a
 * StepVarAssign step. A switch matches the keyword and replaces it with a named NY9T operand: six
 * keywords become port operands and three become system-variable operands. Each of these operands
 * carries the keyword's own source location. The argument operand is passed through
 * NY9TOperandConverter, and keywords outside the set produce null.
 */
using System;
using System.Text;

using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY9T.Builders.AssignStepCreators
{
    internal class IdentifierAssignReserved : IdentifierAssignReservedBase
    {
        protected override IQCodeStep Create(VarAssignStep node, ReservedWordToken keyword, IOperandSet args)
        {
            IQCodeStep result = null ;

            switch (keyword.Id) {
            // Port keywords set the generic Type to SymbolType.PORT, while the random keywords
            // below set NY9TType instead. A new port keyword follows the same pattern with its own
            // name string.
            case ReservedWordId.KW_APM_SM:
                // The step takes its location from the whole assignment node, but the synthesized
                // operand takes the keyword token's location.
                result = new StepVarAssign(node.Location, NY9TOperandConverter.Convert(args.Operand), new NY9TOperand("pam") { Type = SymbolType.PORT, Location = keyword.Location });
                break;

            case ReservedWordId.KW_APM_DM:
                result = new StepVarAssign(node.Location, NY9TOperandConverter.Convert(args.Operand), new NY9TOperand("pbm") { Type = SymbolType.PORT, Location = keyword.Location });
                break;

            case ReservedWordId.KW_PO_SM:
                result = new StepVarAssign(node.Location, NY9TOperandConverter.Convert(args.Operand), new NY9TOperand("pcm") { Type = SymbolType.PORT, Location = keyword.Location });
                break;

            case ReservedWordId.KW_PF_SM:
                result = new StepVarAssign(node.Location, NY9TOperandConverter.Convert(args.Operand), new NY9TOperand("pdm") { Type = SymbolType.PORT, Location = keyword.Location });
                break;

            case ReservedWordId.KW_PF2_SM:
                result = new StepVarAssign(node.Location, NY9TOperandConverter.Convert(args.Operand), new NY9TOperand("pem") { Type = SymbolType.PORT, Location = keyword.Location });
                break;

            case ReservedWordId.KW_PF7_SM:
                result = new StepVarAssign(node.Location, NY9TOperandConverter.Convert(args.Operand), new NY9TOperand("pfm") { Type = SymbolType.PORT, Location = keyword.Location });
                break;

            // The three random keywords map to distinct SYSVAR operand names, and NY9TType is the
            // property set here rather than Type.
            case ReservedWordId.KW_RANDOM:
                result = new StepVarAssign(node.Location, NY9TOperandConverter.Convert(args.Operand), new NY9TOperand("random") { NY9TType = NY9TSymbolType.SYSVAR, Location = keyword.Location });
                break;

            case ReservedWordId.KW_RANDOMI:
                result = new StepVarAssign(node.Location, NY9TOperandConverter.Convert(args.Operand), new NY9TOperand("randoml") { NY9TType = NY9TSymbolType.SYSVAR, Location = keyword.Location });
                break;

            case ReservedWordId.KW_RANDOMI_X:
                result = new StepVarAssign(node.Location, NY9TOperandConverter.Convert(args.Operand), new NY9TOperand("randomh") { NY9TType = NY9TSymbolType.SYSVAR, Location = keyword.Location });
                break;
            }

            // result stays null when keyword.Id matches no case, and that null is returned to the
            // caller.
            return result;
        }
    }
}
