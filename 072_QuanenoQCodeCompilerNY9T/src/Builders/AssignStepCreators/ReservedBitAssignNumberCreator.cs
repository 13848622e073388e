/*
 * Turns a variable assignment whose target is a reserved bit word and whose value is a number into
 * a StepVarAssign. TryCreate keeps only the node's primitive expressions and needs exactly two of
 * them: the reserved bit first, the number second. It accepts just six reserved words. Any
 * mismatch returns false with step left null.
 */
using System;
using System.Linq;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.NY9T.Builders.AssignStepCreators
{
    class ReservedBitAssignNumberCreator : IVarAssignStepCreator
    {
        public bool TryCreate(Syntax.Steps.VarAssignStep node, out IQCodeStep step)
        {
            // The out parameter must be assigned on every path, so each false return below hands
            // back null.
            step = null;

            // Expressions of any other kind are dropped before the count, so they neither help nor
            // block the match.
            var tokens = node.Expressions.OfType<Syntax.PrimitiveExpression>().Select(x => (IElement)x.InnerToken).ToList();
            if (tokens.Count != 2)
                return false;

            // Order matters: "number = bit" fails here, because the first token must be the
            // reserved bit.
            var reservedWord = tokens[0] as Syntax.ReservedWordBitToken;
            if (reservedWord == null)
                return false;
            var numToken = tokens[1] as INumberToken;
            if (numToken == null)
                return false;

            // Each accepted word maps to a lowercase operand name with the token's Bit, typed
            // STATUS; SYSVAR_PCM becomes "pcm". For example, a PBM token whose Bit is 3 and the
            // number 1 give the target ("pbm", 3) and the source 1.
            switch (reservedWord.Id)
            {
            case Syntax.ReservedWordId.PAM:
                // Each operand keeps its own token's location, while the step takes the location
                // of the whole node.
                step = new StepVarAssign((node.Location)
                    , new NY9TOperand("pam", reservedWord.Bit) { Type = SymbolType.STATUS, Location = reservedWord.Location }
                    , new NY9TOperand(numToken.Value) { Location = numToken.Location }
                );
                return true;
            case Syntax.ReservedWordId.PBM:
                step = new StepVarAssign((node.Location)
                    , new NY9TOperand("pbm", reservedWord.Bit) { Type = SymbolType.STATUS, Location = reservedWord.Location }
                    , new NY9TOperand(numToken.Value) { Location = numToken.Location }
                );
                return true;
            case Syntax.ReservedWordId.SYSVAR_PCM:
                step = new StepVarAssign((node.Location)
                    , new NY9TOperand("pcm", reservedWord.Bit) { Type = SymbolType.STATUS, Location = reservedWord.Location }
                    , new NY9TOperand(numToken.Value) { Location = numToken.Location }
                );
                return true;
            case Syntax.ReservedWordId.PDM:
                step = new StepVarAssign((node.Location)
                    , new NY9TOperand("pdm", reservedWord.Bit) { Type = SymbolType.STATUS, Location = reservedWord.Location }
                    , new NY9TOperand(numToken.Value) { Location = numToken.Location }
                );
                return true;
            case Syntax.ReservedWordId.PEM:
                step = new StepVarAssign((node.Location)
                    , new NY9TOperand("pem", reservedWord.Bit) { Type = SymbolType.STATUS, Location = reservedWord.Location }
                    , new NY9TOperand(numToken.Value) { Location = numToken.Location }
                );
                return true;
            case Syntax.ReservedWordId.PFM:
                step = new StepVarAssign((node.Location)
                    , new NY9TOperand("pfm", reservedWord.Bit) { Type = SymbolType.STATUS, Location = reservedWord.Location }
                    , new NY9TOperand(numToken.Value) { Location = numToken.Location }
                );
                return true;
            // Any other reserved bit word is rejected here, and step stays null.
            default:
                return false;
            }
        }
    }
}
