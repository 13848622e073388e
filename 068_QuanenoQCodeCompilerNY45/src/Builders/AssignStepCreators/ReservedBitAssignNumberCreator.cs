/*
 * Turns an assignment of the form reserved-word bit = number into a StepVarAssign. TryCreate keeps
 * only the node's PrimitiveExpression tokens and needs exactly two of them: a ReservedWordBitToken
 * first and an INumberToken second. It then picks a lowercase name from the reserved word's Id.
 * The left operand pairs that name with the token's bit, the right operand wraps the number's
 * value, and each keeps its token's Location. Any mismatch returns false with a null step.
 */
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.AssignStepCreators
{
    /// <summary>
    /// Holds no fields, so one instance can handle any number of nodes.
    /// </summary>
    class ReservedBitAssignNumberCreator : IVarAssignStepCreator
    {
        public bool TryCreate(VarAssignStep node, out IQCodeStep step)
        {
            step = null;

            // Non-primitive expressions are dropped before counting, so a node with two primitive
            // tokens plus expressions of other kinds still passes the count check.
            var elements = node.Expressions.OfType<PrimitiveExpression>().Select(x => x.InnerToken).ToList();
            if (elements.Count != 2) return false;

            // Order matters: the bit token must come first, so number = bit fails here.
            var resBit = elements[0] as ReservedWordBitToken;
            if (resBit == null) return false;

            var decNum = elements[1] as INumberToken;
            if (decNum == null) return false;

            // Six Ids are handled, and only the name string differs between the cases; SYSVAR_PCM
            // maps to pcm just as PAM maps to pam.
            switch (resBit.Id)
            {
                case ReservedWordId.PAM:
                    // Type is set only on the left operand, marking it SymbolType.Operand; the
                    // right operand keeps whatever type its value constructor gives.
                    step = new StepVarAssign(node.Location,
                        new Operand("pam", resBit.Bit)
                        {
                            Type = SymbolType.Operand,
                            Location = resBit.Location
                        },
                        new Operand(decNum.Value)
                        {
                            Location = decNum.Location
                        });
                    return true;

                case ReservedWordId.PBM:
                    step = new StepVarAssign(node.Location,
                      new Operand("pbm", resBit.Bit)
                      {
                          Type = SymbolType.Operand,
                          Location = resBit.Location
                      },
                      new Operand(decNum.Value)
                      {
                          Location = decNum.Location
                      });
                    return true;

                case ReservedWordId.SYSVAR_PCM:
                    step = new StepVarAssign(node.Location,
                      new Operand("pcm", resBit.Bit)
                      {
                          Type = SymbolType.Operand,
                          Location = resBit.Location
                      },
                      new Operand(decNum.Value)
                      {
                          Location = decNum.Location
                      });
                    return true;

                case ReservedWordId.PDM:
                    step = new StepVarAssign(node.Location,
                      new Operand("pdm", resBit.Bit)
                      {
                          Type = SymbolType.Operand,
                          Location = resBit.Location
                      },
                      new Operand(decNum.Value)
                      {
                          Location = decNum.Location
                      });
                    return true;

                case ReservedWordId.PEM:
                    step = new StepVarAssign(node.Location,
                      new Operand("pem", resBit.Bit)
                      {
                          Type = SymbolType.Operand,
                          Location = resBit.Location
                      },
                      new Operand(decNum.Value)
                      {
                          Location = decNum.Location
                      });
                    return true;

                case ReservedWordId.PFM:
                    step = new StepVarAssign(node.Location,
                      new Operand("pfm", resBit.Bit)
                      {
                          Type = SymbolType.Operand,
                          Location = resBit.Location
                      },
                      new Operand(decNum.Value)
                      {
                          Location = decNum.Location
                      });

                    return true;
            }

            // Any reserved word without a case above is rejected, even though its token carries a
            // bit.
            return false;
        }
    }
}
