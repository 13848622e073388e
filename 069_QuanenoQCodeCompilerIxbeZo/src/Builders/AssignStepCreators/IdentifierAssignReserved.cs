/*
 * Maps an assignment whose right side is a reserved word onto a step that moves that word's value
 * into the assigned target. Most keywords become a StepVarAssign whose source is a read-only
 * operand. That operand is named either by a fixed string or by the keyword's text as written. The
 * input keywords instead build receive steps that fill one target or each operand of a register
 * tuple, and the two expansion IO keywords build their own step types. A keyword with no case
 * leaves the step null, and Create returns that null.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.AssignStepCreators
{
    internal class IdentifierAssignReserved : IdentifierAssignReservedBase
    {
        /// <summary>
        /// node supplies the location of the whole step and keyword supplies the location of the
        /// source operand. args supplies the target: a single Operand, or a RegTuple with its
        /// RegTupleOperands for the receive keywords.
        /// </summary>
        protected override IQCodeStep Create(VarAssignStep node, ReservedWordToken keyword, IOperandSet args)
        {
            // Stays null when no case below matches, so callers receive null for keywords this
            // builder does not support.
            IQCodeStep step = null;

            switch (keyword.Id)
            {
                #region System Variables: Sequential volumes and panpots info

                // Each sequential keyword reads from a fixed read-only symbol name, not from the
                // keyword text, so the name does not depend on how the keyword was spelled in
                // source. The operand is marked Readonly and points at the keyword for
                // diagnostics.
                case ReservedWordId.SeqVol:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("vol")
                    {
                        Type = SymbolType.Readonly,
                        Location = keyword.Location
                    });
                    break;

                case ReservedWordId.SeqPan:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("pam")
                    {
                        Type = SymbolType.Readonly,
                        Location = keyword.Location
                    });
                    break;

                case ReservedWordId.SeqPbm:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("pbm")
                    {
                        Type = SymbolType.Readonly,
                        Location = keyword.Location
                    });
                    break;

                case ReservedWordId.SeqPcm:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("pcm")
                    {
                        Type = SymbolType.Readonly,
                        Location = keyword.Location
                    });
                    break;

                case ReservedWordId.SeqPdm:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("pdm")
                    {
                        Type = SymbolType.Readonly,
                        Location = keyword.Location
                    });
                    break;

                case ReservedWordId.SeqPem:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("pem")
                    {
                        Type = SymbolType.Readonly,
                        Location = keyword.Location
                    });
                    break;

                case ReservedWordId.SeqPfm:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("pfm")
                    {
                        Type = SymbolType.Readonly,
                        Location = keyword.Location
                    });
                    break;

                #endregion

                #region Test environment: For mass production

                // These keywords share one step form whose source symbol is keyword.OriginalText,
                // so the name comes from the source text exactly as written.
                case ReservedWordId.MpSwitch1:
                case ReservedWordId.MpSwitch2:
                case ReservedWordId.MpSwitch3:
                case ReservedWordId.MpScSw1:
                case ReservedWordId.MpScSw2:
                case ReservedWordId.MpSw1:
                case ReservedWordId.MpSw2:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand(keyword.OriginalText)
                    {
                        Type = SymbolType.Readonly,
                        Location = keyword.Location
                    });
                    break;

                #endregion

                #region Others

                // Random, RandomL and RandomH each read from their own fixed read-only name.
                case ReservedWordId.Random:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("random")
                    {
                        Type = SymbolType.Readonly,
                        Location = keyword.Location
                    });
                    break;

                case ReservedWordId.RandomL:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("randoml")
                    {
                        Type = SymbolType.Readonly,
                        Location = keyword.Location
                    });
                    break;

                case ReservedWordId.RandomH:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("randomh")
                    {
                        Type = SymbolType.Readonly,
                        Location = keyword.Location
                    });
                    break;

                case ReservedWordId.Proc:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand(keyword.OriginalText)
                    {
                        Type = SymbolType.Readonly,
                        Location = keyword.Location
                    });
                    break;

                // The channel info keywords, like the action channel keywords below, read from a
                // read-only symbol named by their own source text.
                case ReservedWordId.ChInfo1:
                case ReservedWordId.ChInfo2:
                case ReservedWordId.ChInfo3:
                case ReservedWordId.ChInfo4:
                case ReservedWordId.ChInfo5:
                case ReservedWordId.ChInfo6:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand(keyword.OriginalText)
                    {
                        Type = SymbolType.Readonly,
                        Location = keyword.Location
                    });
                    break;

                case ReservedWordId.ActionChU:
                case ReservedWordId.ActionChV:
                case ReservedWordId.ActionChD0:
                case ReservedWordId.ActionChD1:
                case ReservedWordId.ActionChD2:
                case ReservedWordId.ActionChD3:
                case ReservedWordId.ActionChD4:
                case ReservedWordId.ActionChD5:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand(keyword.OriginalText)
                    {
                        Type = SymbolType.Readonly,
                        Location = keyword.Location
                    });
                    break;

                // Same as the other OriginalText cases. The order of Location and Type in the
                // initializer makes no difference.
                case ReservedWordId.Cpu:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand(keyword.OriginalText)
                    {
                        Location = keyword.Location,
                        Type = SymbolType.Readonly
                    });
                    break;
#endregion

                #region Input

                // A plain target adds just args.Operand. A register tuple adds every tuple operand
                // to TargetOperandsHighToLow in tuple order, so the first tuple element comes
                // first in that list.
                case ReservedWordId.I2cRx:
                    {
                        var i2cRxStep = new StepI2cRx();

                        if (args.RegTuple == null)
                        {
                            i2cRxStep.TargetOperandsHighToLow.Add(args.Operand);
                        }
                        else
                        {
                            i2cRxStep.TargetOperandsHighToLow.AddRange(args.RegTupleOperands);
                        }

                        step = i2cRxStep;
                    }
                    break;

                // Built the same way as I2cRx, with a UART receive step in place of the I2C one.
                case ReservedWordId.UartRx:
                    {
                        var uartRxStep = new StepUartRx();

                        if (args.RegTuple == null)
                        {
                            uartRxStep.TargetOperandsHighToLow.Add(args.Operand);
                        }
                        else
                        {
                            uartRxStep.TargetOperandsHighToLow.AddRange(args.RegTupleOperands);
                        }

                        step = uartRxStep;
                    }
                    break;

                // ReadRx and IrRx build the same read step. Tuple operands are assigned in
                // reverse, so the last element goes to TargetOp0 and the first goes to the
                // highest-numbered target. For example, a tuple (a, b, c) sets TargetOp0 = c,
                // TargetOp1 = b and TargetOp2 = a, and leaves TargetOp3 unset.
                case ReservedWordId.ReadRx:
                case ReservedWordId.IrRx:
                    {
                        var readRxStep = new StepSystemFunctionReadRx();

                        if (args.RegTuple == null)
                        {
                            // Without a tuple, the single target fills only TargetOp0.
                            readRxStep.TargetOp0 = args.Operand;
                        }
                        else if (args.RegTupleOperands.Count == 1)
                        {
                            readRxStep.TargetOp0 = args.RegTupleOperands[0];
                        }
                        else if (args.RegTupleOperands.Count == 2)
                        {
                            readRxStep.TargetOp0 = args.RegTupleOperands[1];
                            readRxStep.TargetOp1 = args.RegTupleOperands[0];
                        }
                        else if (args.RegTupleOperands.Count == 3)
                        {
                            readRxStep.TargetOp0 = args.RegTupleOperands[2];
                            readRxStep.TargetOp1 = args.RegTupleOperands[1];
                            readRxStep.TargetOp2 = args.RegTupleOperands[0];
                        }
                        else if (args.RegTupleOperands.Count == 4)
                        {
                            readRxStep.TargetOp0 = args.RegTupleOperands[3];
                            readRxStep.TargetOp1 = args.RegTupleOperands[2];
                            readRxStep.TargetOp2 = args.RegTupleOperands[1];
                            readRxStep.TargetOp3 = args.RegTupleOperands[0];
                        }

                        // A tuple with more than four operands matches no branch, so the step is
                        // returned with every target unset.
                        step = readRxStep;
                    }
                    break;

                // Uses the same reversed mapping as ReadRx, onto Op0 through Op3; for example, a
                // pair (a, b) gives Op0 = b and Op1 = a.
                case ReservedWordId.ScRx:
                    {
                        var scRxStep = new StepSystemFunctionScRx();

                        if (args.RegTuple == null)
                        {
                            scRxStep.Op0 = args.Operand;
                        }
                        else if (args.RegTupleOperands.Count == 1)
                        {
                            scRxStep.Op0 = args.RegTupleOperands[0];
                        }
                        else if (args.RegTupleOperands.Count == 2)
                        {
                            scRxStep.Op0 = args.RegTupleOperands[1];
                            scRxStep.Op1 = args.RegTupleOperands[0];
                        }
                        else if (args.RegTupleOperands.Count == 3)
                        {
                            scRxStep.Op0 = args.RegTupleOperands[2];
                            scRxStep.Op1 = args.RegTupleOperands[1];
                            scRxStep.Op2 = args.RegTupleOperands[0];
                        }
                        else if (args.RegTupleOperands.Count == 4)
                        {
                            scRxStep.Op0 = args.RegTupleOperands[3];
                            scRxStep.Op1 = args.RegTupleOperands[2];
                            scRxStep.Op2 = args.RegTupleOperands[1];
                            scRxStep.Op3 = args.RegTupleOperands[0];
                        }

                        step = scRxStep;
                    }
                    break;

                #endregion

                #region Expansion IO functions

                // The expansion IO steps take the whole node's location and the single
                // args.Operand; any register tuple in args is not consulted.
                case ReservedWordId.IoExpLvd:
                    step = new StepOpLvd
                    {
                        Location = node.Location,
                        Operand = args.Operand
                    };
                    break;

                // StepIoExpErrorId stores the target in Op, where StepOpLvd uses Operand.
                case ReservedWordId.IoExpErrorId:
                    step = new StepIoExpErrorId
                    {
                        Location = node.Location,
                        Op = args.Operand
                    };
                    break;

                #endregion
            }

            return step;
        }
    }
}
