/*
 * Turns a variable-assignment node whose target is a reserved bit and whose source is a number
 * into a StepVarAssign step. TryCreate reduces the node to the inner tokens of its primitive
 * expressions. It requires exactly two: the first a ReservedWordBitToken, the second an
 * INumberToken. It then uses the reserved word's Id to choose the lowercase name of the left
 * operand. The left operand is bit-typed and carries the token's bit index, and the right operand
 * carries the number's value. A failed check, or an Id outside the fourteen handled cases, returns
 * false with step still null.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.AssignStepCreators
{
    /// <summary>
    /// ReservedBitAssignNumber representing steps
    /// </summary>
    internal class ReservedBitAssignNumberCreator                       : IVarAssignStepCreator
    {
        /// <summary>
        /// Returns true and a step only when every check below passes and the Id matches a case;
        /// the result depends only on the node's expressions and location, with no shared state.
        /// </summary>
        public bool TryCreate(VarAssignStep node, out IQCodeStep step)
        {
            // An out parameter must be assigned before any return, and this null is what every
            // false return hands back.
            step = null;

            // OfType drops non-primitive expressions instead of failing, so the count below is of
            // primitive tokens only; a node with extra non-primitive expressions can still match.
            var tokens = node.Expressions.OfType<PrimitiveExpression>().Select(x => x.InnerToken).ToList();

            // Exactly two tokens, target then value; one or three primitive tokens reject the
            // node.
            if (tokens.Count != 2)
            {
                return false;
            }

            // Order matters: the reserved bit must come first, so a node whose number comes first
            // fails here.
            var reservedBitToken = tokens[0] as ReservedWordBitToken;
            if (reservedBitToken == null)
            {
                return false;
            }

            // The second token must be numeric; its Value becomes the right operand.
            var numberToken = tokens[1] as INumberToken;
            if (numberToken == null)
            {
                return false;
            }
            
            // The cases differ only in the operand name; the bit index, type and locations are set
            // the same way in all of them.
            switch (reservedBitToken.Id)
            {
                case ReservedWordId.RESV_PAM:
                    // Example: a RESV_PAM token with Bit b and a number n give
                    // StepVarAssign(node.Location, Operand("pam", b) with Type Bit, Operand(n));
                    // each operand keeps its own token's location, while the step keeps the whole
                    // node's.
                    step = new StepVarAssign(node.Location, 
                        new Operand("pam", reservedBitToken.Bit)
                        {
                            Type     = SymbolType.Bit,
                            Location = reservedBitToken.Location
                        }, new Operand(numberToken.Value)
                        {
                            Location = numberToken.Location
                        });
                    // Each case returns at once, so no case falls through to the final false.
                    return true;

                // Same shape as the pam case; only the operand name changes, to pbm.
                case ReservedWordId.RESV_PBM:
                    step = new StepVarAssign(node.Location,
                        new Operand("pbm", reservedBitToken.Bit)
                        {
                            Type = SymbolType.Bit,
                            Location = reservedBitToken.Location
                        }, new Operand(numberToken.Value)
                        {
                            Location = numberToken.Location
                        });
                    return true;

                case ReservedWordId.RESV_PCM:
                    step = new StepVarAssign(node.Location,
                        new Operand("pcm", reservedBitToken.Bit)
                        {
                            Type = SymbolType.Bit,
                            Location = reservedBitToken.Location
                        }, new Operand(numberToken.Value)
                        {
                            Location = numberToken.Location
                        });
                    return true;

                case ReservedWordId.RESV_PDM:
                    step = new StepVarAssign(node.Location,
                        new Operand("pdm", reservedBitToken.Bit)
                        {
                            Type = SymbolType.Bit,
                            Location = reservedBitToken.Location
                        }, new Operand(numberToken.Value)
                        {
                            Location = numberToken.Location
                        });
                    return true;

                case ReservedWordId.RESV_PEM:
                    step = new StepVarAssign(node.Location,
                        new Operand("pem", reservedBitToken.Bit)
                        {
                            Type = SymbolType.Bit,
                            Location = reservedBitToken.Location
                        }, new Operand(numberToken.Value)
                        {
                            Location = numberToken.Location
                        });
                    return true;

                // pfm is the last of the six single-letter names; the exp cases that follow are
                // built the same way.
                case ReservedWordId.RESV_PFM:
                    step = new StepVarAssign(node.Location,
                        new Operand("pfm", reservedBitToken.Bit)
                        {
                            Type = SymbolType.Bit,
                            Location = reservedBitToken.Location
                        }, new Operand(numberToken.Value)
                        {
                            Location = numberToken.Location
                        });
                    return true;

                // Each exp case hard-codes a name that mirrors its Id: RESV_EXP0_P0M gives
                // exp0_p0m and RESV_EXP3_P1M gives exp3_p1m.
                case ReservedWordId.RESV_EXP0_P0M:
				    step = new StepVarAssign(node.Location,
                        new Operand("exp0_p0m", reservedBitToken.Bit)
                        {
                            Type = SymbolType.Bit,
                            Location = reservedBitToken.Location
                        }, new Operand(numberToken.Value)
                        {
                            Location = numberToken.Location
                        });
                    return true;

                case ReservedWordId.RESV_EXP0_P1M:
                    step = new StepVarAssign(node.Location,
                        new Operand("exp0_p1m", reservedBitToken.Bit)
                        {
                            Type = SymbolType.Bit,
                            Location = reservedBitToken.Location
                        }, new Operand(numberToken.Value)
                        {
                            Location = numberToken.Location
                        });
                    return true;

                case ReservedWordId.RESV_EXP1_P0M:
                    step = new StepVarAssign(node.Location,
                        new Operand("exp1_p0m", reservedBitToken.Bit)
                        {
                            Type = SymbolType.Bit,
                            Location = reservedBitToken.Location
                        }, new Operand(numberToken.Value)
                        {
                            Location = numberToken.Location
                        });
                    return true;

                case ReservedWordId.RESV_EXP1_P1M:
                    step = new StepVarAssign(node.Location,
                        new Operand("exp1_p1m", reservedBitToken.Bit)
                        {
                            Type = SymbolType.Bit,
                            Location = reservedBitToken.Location
                        }, new Operand(numberToken.Value)
                        {
                            Location = numberToken.Location
                        });
                    return true;

                // The exp names come in pairs for indices 0 to 3, p0m then p1m, eight cases in
                // all.
                case ReservedWordId.RESV_EXP2_P0M:
                    step = new StepVarAssign(node.Location,
                        new Operand("exp2_p0m", reservedBitToken.Bit)
                        {
                            Type = SymbolType.Bit,
                            Location = reservedBitToken.Location
                        }, new Operand(numberToken.Value)
                        {
                            Location = numberToken.Location
                        });
                    return true;

                case ReservedWordId.RESV_EXP2_P1M:
                    step = new StepVarAssign(node.Location,
                        new Operand("exp2_p1m", reservedBitToken.Bit)
                        {
                            Type = SymbolType.Bit,
                            Location = reservedBitToken.Location
                        }, new Operand(numberToken.Value)
                        {
                            Location = numberToken.Location
                        });
                    return true;

                case ReservedWordId.RESV_EXP3_P0M:
                    step = new StepVarAssign(node.Location,
                        new Operand("exp3_p0m", reservedBitToken.Bit)
                        {
                            Type = SymbolType.Bit,
                            Location = reservedBitToken.Location
                        }, new Operand(numberToken.Value)
                        {
                            Location = numberToken.Location
                        });
                    return true;

                case ReservedWordId.RESV_EXP3_P1M:
                    step = new StepVarAssign(node.Location,
                        new Operand("exp3_p1m", reservedBitToken.Bit)
                        {
                            Type = SymbolType.Bit,
                            Location = reservedBitToken.Location
                        }, new Operand(numberToken.Value)
                        {
                            Location = numberToken.Location
                        });
                    return true;

            } // switch

            // Reached when a ReservedWordBitToken's Id is none of the fourteen listed, so that bit
            // paired with a number is rejected and step stays null.
            return false;
        }
    }
}
