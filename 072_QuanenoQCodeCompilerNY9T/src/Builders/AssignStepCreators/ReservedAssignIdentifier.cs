/*
 * Handles assignments whose left side is a reserved word and whose right side is a keyword token.
 * For the six port words, it assigns the keyword as a register operand to the lowercase system
 * variable of that name. For the mode word, it instead produces a slow-mode or normal-mode
 * system-function step from the keyword's text. Any other shape or reserved word makes TryCreate
 * return false with step null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.NY9T;

namespace Quaneno.QCode.Compiler.NY9T.Builders.AssignStepCreators
{
    class ReservedAssignIdentifier : IVarAssignStepCreator
    {
        public bool TryCreate(VarAssignStep node, out IQCodeStep step)
        {
            step = null;

            // Only primitive expressions are kept, each reduced to its inner token, so the node
            // must contain exactly two primitives: the reserved word first, then the keyword.
            List<IElement> tokens = node.Expressions.OfType<PrimitiveExpression>()
                   .Select(x => x.InnerToken).ToList();

            if (tokens.Count != 2)
            {
                return false;
            }

            ReservedWordToken lhs = tokens[0] as ReservedWordToken;
            if (lhs == null)
            {
                return false;
            }
            IKeywordToken rhs = tokens[1] as IKeywordToken;
            if (rhs == null)
            {
                return false;
            }

            ReservedWordId id = lhs.Id;
            // The right operand is built before the switch. Each port case wraps it in a
            // StepVarAssign whose left operand carries the reserved word's own location, while the
            // step carries the whole node's location.
            NY9TOperand rightOperand = NY9TOperandConverter.Convert(StepCreatorUtil.CreateRegOperand(rhs));


            switch (id)
            {
                case ReservedWordId.PAM:
                    step = new StepVarAssign(node.Location, new NY9TOperand("pam") { NY9TType = NY9TSymbolType.SYSVAR, Location = lhs.Location }, rightOperand);
                    break;
                case ReservedWordId.PBM:
                    step = new StepVarAssign(node.Location, new NY9TOperand("pbm") { NY9TType = NY9TSymbolType.SYSVAR, Location = lhs.Location }, rightOperand);
                    break;
                case ReservedWordId.SYSVAR_PCM:
                    step = new StepVarAssign(node.Location, new NY9TOperand("pcm") { NY9TType = NY9TSymbolType.SYSVAR, Location = lhs.Location }, rightOperand);
                    break;
                case ReservedWordId.PDM:
                    step = new StepVarAssign(node.Location, new NY9TOperand("pdm") { NY9TType = NY9TSymbolType.SYSVAR, Location = lhs.Location }, rightOperand);
                    break;
                case ReservedWordId.PEM:
                    step = new StepVarAssign(node.Location, new NY9TOperand("pem") { NY9TType = NY9TSymbolType.SYSVAR, Location = lhs.Location }, rightOperand);
                    break;
                case ReservedWordId.PFM:
                    step = new StepVarAssign(node.Location, new NY9TOperand("pfm") { NY9TType = NY9TSymbolType.SYSVAR, Location = lhs.Location }, rightOperand);
                    break;
                case ReservedWordId.CarMOde:
                    // A mode value other than slow or normal yields null, which becomes a false
                    // result here.
                    step = CreateMode(rhs);
                    if (step == null)
                    {
                        return false;
                    }
                    break;
                default:
                    return false;
            }

            return true;
        }

        private IQCodeStep CreateMode(IKeywordToken rhs)
        {
            // The comparison uses the token's lowercase text, so "Slow" or "SLOW" also selects
            // slow mode.
            string mode = rhs.ToString().ToLower();

            if (mode == "slow")
            {
                return new StepSystemFunctionSlowMode();
            }
            else if (mode == "normal")
            {
                return new StepSystemFunctionNormalMode();
            }
            
            return null;
        }
    }
}
