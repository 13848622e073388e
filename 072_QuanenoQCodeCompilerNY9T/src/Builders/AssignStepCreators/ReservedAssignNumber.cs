/*
 * Builds the step for assigning a numeric literal to a reserved word, through the overrides that a
 * base class calls for integer and floating literals. An integer literal assigned to one of the
 * six port words becomes a StepVarAssign from an NY9T constant operand to the lowercase
 * system-variable operand. Every other case returns null.
 */
using System;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.NY9T;

namespace Quaneno.QCode.Compiler.NY9T.Builders.AssignStepCreators
{
    class ReservedAssignNumber : ReservedAssignNumberBase
    {
        protected override IQCodeStep AssignFloating(ReservedWordToken lhs, FloatNumberToken rhs)
        {
            // Floating-point literals are not accepted for any reserved word here.
            return null;
        }

        protected override IQCodeStep AssignNumber(ReservedWordToken lhs, NumberToken rhs)
        {
            ReservedWordId id = lhs.Id;
            int value = rhs.Value;

            // Each step's location is the merge of the reserved word's location and the number's
            // location, so it spans the whole assignment, while each operand keeps the location of
            // its own token. For example, assigning 3 to PAM yields a StepVarAssign from constant
            // operand 3 to operand "pam".
            switch (id)
            {
                case ReservedWordId.PAM:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location), new NY9TOperand("pam") { Type = SymbolType.SysVar, Location = lhs.Location }, new NY9TOperand(value) { Location = rhs.Location });
                case ReservedWordId.PBM:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location), new NY9TOperand("pbm") { Type = SymbolType.SysVar, Location = lhs.Location }, new NY9TOperand(value) { Location = rhs.Location });
                case ReservedWordId.SYSVAR_PCM:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location), new NY9TOperand("pcm") { Type = SymbolType.SysVar, Location = lhs.Location }, new NY9TOperand(value) { Location = rhs.Location });
                case ReservedWordId.PDM:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location), new NY9TOperand("pdm") { Type = SymbolType.SysVar, Location = lhs.Location }, new NY9TOperand(value) { Location = rhs.Location });
                case ReservedWordId.PEM:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location), new NY9TOperand("pem") { Type = SymbolType.SysVar, Location = lhs.Location }, new NY9TOperand(value) { Location = rhs.Location });
                case ReservedWordId.PFM:
                    return new StepVarAssign(lhs.Location.Merge(rhs.Location), new NY9TOperand("pfm") { Type = SymbolType.SysVar, Location = lhs.Location }, new NY9TOperand(value) { Location = rhs.Location });

                default:
                    return null;
            }
        }
    }
}
