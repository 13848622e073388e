/*
 * Turns an assignment whose right-hand side is a reserved word into an NY45 step, choosing the
 * step by the keyword's id. Most ids become a StepVarAssign that copies a fixed, reserved-kind
 * operand into the assignment target. Rx and ScRx become system-function steps whose operand slots
 * come from the target's register tuple. MixCtrl and LowVoltageDetect wrap the single target
 * operand, and any other id yields null.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

// ReSharper disable once CheckNamespace
namespace Quaneno.QCode.Compiler.NY45.Builders.AssignStepCreators
{
    /// <summary>
    /// idの値を表す代入文を生成するクラス
    /// </summary>
    /// <example>idHvol = @MIX</example>
    internal sealed class IdentifierAssignReserved : IdentifierAssignReservedBase
    {
        /// <summary>
        /// The node supplies the statement location for the created steps, keyword selects the
        /// case, and query holds the target, either as a single Operand or as a register tuple with
        /// its operand list.
        /// </summary>
        protected override IQCodeStep Create(VarAssignStep node, ReservedWordToken keyword, IOperandSet query)
        {
            ReservedWordId id = keyword.Id;
            switch (id)
            {
                // Each variable-assign case builds a reserved-kind Operand from a fixed name and
                // gives it the keyword's location. Diagnostics on the source operand therefore
                // point at the keyword, while the step itself carries the statement's location.
                case ReservedWordId.H:
                    {
                        return new StepVarAssign(node.Location
                            , query.Operand
                            , new Operand("vol") { Type = SymbolType.Reserved, Location = keyword.Location });
                    }
                // Gb through Tn map in order to the operands pam through pfm. Changing a string
                // here changes which reserved operand the assignment reads.
                case ReservedWordId.Gb:
                    {
                        return new StepVarAssign(node.Location
                            , query.Operand
                            , new Operand("pam") { Type = SymbolType.Reserved, Location = keyword.Location });
                    }
                case ReservedWordId.Dj:
                    {
                        return new StepVarAssign(node.Location
                            , query.Operand
                            , new Operand("pbm") { Type = SymbolType.Reserved, Location = keyword.Location });
                    }
                case ReservedWordId.Za:
                    {
                        return new StepVarAssign(node.Location
                            , query.Operand
                            , new Operand("pcm") { Type = SymbolType.Reserved, Location = keyword.Location });
                    }
                case ReservedWordId.Oib:
                    {
                        return new StepVarAssign(node.Location
                            , query.Operand
                            , new Operand("pdm") { Type = SymbolType.Reserved, Location = keyword.Location });
                    }
                case ReservedWordId.Jl:
                    {
                        return new StepVarAssign(node.Location
                            , query.Operand
                            , new Operand("pem") { Type = SymbolType.Reserved, Location = keyword.Location });
                    }
                case ReservedWordId.Tn:
                    {
                        return new StepVarAssign(node.Location
                            , query.Operand
                            , new Operand("pfm") { Type = SymbolType.Reserved, Location = keyword.Location });
                    }
                case ReservedWordId.Gl:
                    {
                        return new StepVarAssign(node.Location
                            , query.Operand
                            , new Operand("random") { Type = SymbolType.Reserved, Location = keyword.Location });
                    }
                case ReservedWordId.GvRL:
                    {
                        return new StepVarAssign(node.Location
                            , query.Operand
                            , new Operand("randoml") { Type = SymbolType.Reserved, Location = keyword.Location });
                    }
                case ReservedWordId.GvRH:
                    {
                        return new StepVarAssign(node.Location
                            , query.Operand
                            , new Operand("randomh") { Type = SymbolType.Reserved, Location = keyword.Location });
                    }
                case ReservedWordId.Rx:
                    {
                        StepSystemFunctionReadRx step = new StepSystemFunctionReadRx();
                        // With no tuple, the plain operand fills TargetOp0. With a tuple, the last
                        // element fills TargetOp0 and the order runs backwards, so a tuple (a, b,
                        // c) gives TargetOp0 = c, TargetOp1 = b and TargetOp2 = a. A tuple with
                        // zero elements or more than four sets no target, and the step is still
                        // returned.
                        if (query.RegTuple == null)
                        {
                            step.TargetOp0 = query.Operand;
                        }
                        else if (query.RegTupleOperands.Count == 1)
                        {
                            step.TargetOp0 = query.RegTupleOperands[0];
                        }
                        else if (query.RegTupleOperands.Count == 2)
                        {
                            step.TargetOp0 = query.RegTupleOperands[1];
                            step.TargetOp1 = query.RegTupleOperands[0];
                        }
                        else if (query.RegTupleOperands.Count == 3)
                        {
                            step.TargetOp0 = query.RegTupleOperands[2];
                            step.TargetOp1 = query.RegTupleOperands[1];
                            step.TargetOp2 = query.RegTupleOperands[0];
                        }
                        else if (query.RegTupleOperands.Count == 4)
                        {
                            step.TargetOp0 = query.RegTupleOperands[3];
                            step.TargetOp1 = query.RegTupleOperands[2];
                            step.TargetOp2 = query.RegTupleOperands[1];
                            step.TargetOp3 = query.RegTupleOperands[0];
                        }

                        return step;
                    }
                case ReservedWordId.ScRx:
                    {
                        StepSystemFunctionScRx step = new StepSystemFunctionScRx();

                        // ScRx fills Op0 to Op3 with the same reversed mapping as Rx. For a
                        // two-element tuple (a, b) this gives Op0 = b and Op1 = a, and without a
                        // tuple the plain operand goes to Op0.
                        if (query.RegTuple == null)
                        {
                            step.Op0 = query.Operand;
                        }
                        else if (query.RegTupleOperands.Count == 1)
                        {
                            step.Op0 = query.RegTupleOperands[0];
                        }
                        else if (query.RegTupleOperands.Count == 2)
                        {
                            step.Op0 = query.RegTupleOperands[1];
                            step.Op1 = query.RegTupleOperands[0];
                        }
                        else if (query.RegTupleOperands.Count == 3)
                        {
                            step.Op0 = query.RegTupleOperands[2];
                            step.Op1 = query.RegTupleOperands[1];
                            step.Op2 = query.RegTupleOperands[0];
                        }
                        else if (query.RegTupleOperands.Count == 4)
                        {
                            step.Op0 = query.RegTupleOperands[3];
                            step.Op1 = query.RegTupleOperands[2];
                            step.Op2 = query.RegTupleOperands[1];
                            step.Op3 = query.RegTupleOperands[0];
                        }

                        return step;
                    }
                // MixCtrl and LowVoltageDetect read only query.Operand, so any register tuple on
                // the target is not consulted for these ids.
                case ReservedWordId.MixCtrl:
                    {
                        return new StepSystemFunctionRegMix(node.Location, query.Operand);
                    }
                case ReservedWordId.LowVoltageDetect:
                    {
                        return new StepOpLvd()
                        {
                            Operand = query.Operand,
                            Location = node.Location,
                        };
                    }
                // Ids not listed above return null, and no step is produced for them.
                default:
                    {
                        return null;
                    }
            }
        }
    }
}
