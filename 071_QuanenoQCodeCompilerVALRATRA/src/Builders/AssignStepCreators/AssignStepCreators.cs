/*
 * Turns parsed assignment statements into compiler steps for this target. Each creator class
 * overrides one hook of its base class and returns either a finished step or null when the input
 * is not a case it builds. Compound number assignments on TEMPO become tempo up or down steps.
 * Assignments whose source is a reserved word become register or system variable reads, or RX
 * system function steps. Bit keywords go through NY7BuilderHelper, and a method invocation becomes
 * a 1 kHz system function step. The classes keep no state, so the order of calls does not matter.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Builders.StepCreators;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using ReservedWordId = Quaneno.QCode.Syntax.ReservedWordId;
using OperatorId = Quaneno.QCode.Syntax.OperatorId;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.AssignStepCreators
{
    #region 変数の代入

    /// <summary>
    /// Handles compound assignment with a numeric right-hand side. Only a reserved word on the left
    /// can produce a step here.
    /// </summary>
    internal class CompoundNumber : CompoundNumberBase
    {
        #region CompoundNumberBase メンバ

        /// <summary>
        /// Identifier targets get no step from this creator.
        /// </summary>
        protected override IQCodeStep CreateByIdentifier(IdentifierToken lhs, Operator op, INumberToken rhs)
        {
            return null;
        }

        /// <summary>
        /// Port targets get no step from this creator either.
        /// </summary>
        protected override IQCodeStep CreateByPort(PortToken lhs, Operator op, INumberToken rhs)
        {
            return null;
        }

        /// <summary>
        /// The plain and compound forms of an operator are treated the same. Both TEMPO + 5 and
        /// TEMPO += 5 give a tempo-up step whose data is 5.
        /// </summary>
        protected override IQCodeStep CreateByReserved(ReservedWordToken lhs, Operator op, INumberToken rhs)
        {
            if (op.OperatorType == OperatorId.Plus || op.OperatorType == OperatorId.PlusEqual)
            {
                switch (lhs.Id)
                {
                    case ReservedWordId.TEMPO:
                        // The operand takes the number token's location, so messages about it
                        // point at the literal and not at the keyword.
                        return new StepSystemFunctionTempoUpData
                        {
                            Data = new Operand(rhs.Value)
                            {
                                Location = rhs.Location
                            }
                        };
                }
            }
            else if (op.OperatorType == OperatorId.Minus || op.OperatorType == OperatorId.MinusEqual)
            {
                switch (lhs.Id)
                {
                    case ReservedWordId.TEMPO:
                        // TEMPO -= 3 gives a tempo-down step with data 3. The step holds only the
                        // amount; the step type gives the direction.
                        return new StepSystemFunctionTempoDownData
                        {
                            Data = new Operand(rhs.Value)
                            {
                                Location = rhs.Location
                            }
                        };
                }
            }
            // Reached for any other operator, such as multiply, and for any keyword other than
            // TEMPO with plus or minus.
            return null;
        }

        #endregion
    }

    /// <summary>
    /// 代入文生成：代入元式がキーワードのとき
    /// </summary>
    internal class IdentifierAssignReserved : IdentifierAssignReservedBase
    {
        #region IdentifierAssignReservedBase メンバ

        /// <summary>
        /// Builds the step for an assignment whose source is a keyword. args.Operand is the
        /// destination, and the keyword picks the source operand. For example, x = VOL assigns
        /// register "vol" into x. A keyword with no case leaves step null.
        /// </summary>
        protected override IQCodeStep Create(VarAssignStep node, ReservedWordToken keyword, IOperandSet args)
        {
            IQCodeStep step = null;

            switch (keyword.Id)
            {
                // 音量設定レジスタ
                case ReservedWordId.VOL:
                    // The source is named by the lowercase register text and typed Register, so
                    // later stages treat it as a register operand.
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("vol") { Type = SymbolType.Register });
                    break;

                // ピッチベンドレジスタ
                case ReservedWordId.PAM:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("pam") { Type = SymbolType.Register });
                    break;
                case ReservedWordId.PBM:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("pbm") { Type = SymbolType.Register });
                    break;
                case ReservedWordId.PCM:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("pcm") { Type = SymbolType.Register });
                    break;
                case ReservedWordId.PDM:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("pdm") { Type = SymbolType.Register });
                    break;
                case ReservedWordId.PEM:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("pem") { Type = SymbolType.Register });
                    break;
                case ReservedWordId.PFM:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("pfm") { Type = SymbolType.Register });
                    break;

                // ボリュームレジスタ
                case ReservedWordId.V_CH0_VOL:
                    // Each voice channel volume register also carries the keyword's location on
                    // the source operand.
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("v_ch0_vol")
                    {
                        Type = SymbolType.Register,
                        Location = keyword.Location
                    });
                    break;
                case ReservedWordId.V_CH1_VOL:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("v_ch1_vol")
                    {
                        Type = SymbolType.Register,
                        Location = keyword.Location
                    });
                    break;
                case ReservedWordId.V_CH2_VOL:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("v_ch2_vol")
                    {
                        Type = SymbolType.Register,
                        Location = keyword.Location
                    });
                    break;
                case ReservedWordId.V_CH3_VOL:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("v_ch3_vol")
                    {
                        Type = SymbolType.Register,
                        Location = keyword.Location
                    });
                    break;
                case ReservedWordId.V_CH4_VOL:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("v_ch4_vol")
                    {
                        Type = SymbolType.Register,
                        Location = keyword.Location
                    });
                    break;
                case ReservedWordId.V_CH5_VOL:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("v_ch5_vol")
                    {
                        Type = SymbolType.Register,
                        Location = keyword.Location
                    });
                    break;
                case ReservedWordId.V_CH6_VOL:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("v_ch6_vol")
                    {
                        Type = SymbolType.Register,
                        Location = keyword.Location
                    });
                    break;
                case ReservedWordId.V_CH7_VOL:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("v_ch7_vol")
                    {
                        Type = SymbolType.Register,
                        Location = keyword.Location
                    });
                    break;

                // メロディレジスタ
                case ReservedWordId.M_CH1_VOL:
                    // The melody channel volume registers shown here are numbered 1 to 16, while
                    // the voice channels above run from 0 to 7.
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("m_ch1_vol")
                    {
                        Type = SymbolType.Register,
                        Location = keyword.Location
                    });
                    break;
                case ReservedWordId.M_CH2_VOL:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("m_ch2_vol")
                    {
                        Type = SymbolType.Register,
                        Location = keyword.Location
                    });
                    break;
                case ReservedWordId.M_CH3_VOL:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("m_ch3_vol")
                    {
                        Type = SymbolType.Register,
                        Location = keyword.Location
                    });
                    break;
                case ReservedWordId.M_CH4_VOL:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("m_ch4_vol")
                    {
                        Type = SymbolType.Register,
                        Location = keyword.Location
                    });
                    break;
                case ReservedWordId.M_CH5_VOL:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("m_ch5_vol")
                    {
                        Type = SymbolType.Register,
                        Location = keyword.Location
                    });
                    break;
                case ReservedWordId.M_CH6_VOL:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("m_ch6_vol")
                    {
                        Type = SymbolType.Register,
                        Location = keyword.Location
                    });
                    break;
                case ReservedWordId.M_CH7_VOL:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("m_ch7_vol")
                    {
                        Type = SymbolType.Register,
                        Location = keyword.Location
                    });
                    break;
                case ReservedWordId.M_CH8_VOL:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("m_ch8_vol")
                    {
                        Type = SymbolType.Register,
                        Location = keyword.Location
                    });
                    break;
                case ReservedWordId.M_CH9_VOL:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("m_ch9_vol")
                    {
                        Type = SymbolType.Register,
                        Location = keyword.Location
                    });
                    break;
                case ReservedWordId.M_CH10_VOL:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("m_ch10_vol")
                    {
                        Type = SymbolType.Register,
                        Location = keyword.Location
                    });
                    break;
                case ReservedWordId.M_CH11_VOL:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("m_ch11_vol")
                    {
                        Type = SymbolType.Register,
                        Location = keyword.Location
                    });
                    break;
                case ReservedWordId.M_CH12_VOL:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("m_ch12_vol")
                    {
                        Type = SymbolType.Register,
                        Location = keyword.Location
                    });
                    break;
                case ReservedWordId.M_CH13_VOL:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("m_ch13_vol")
                    {
                        Type = SymbolType.Register,
                        Location = keyword.Location
                    });
                    break;
                case ReservedWordId.M_CH14_VOL:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("m_ch14_vol")
                    {
                        Type = SymbolType.Register,
                        Location = keyword.Location
                    });
                    break;
                case ReservedWordId.M_CH15_VOL:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("m_ch15_vol")
                    {
                        Type = SymbolType.Register,
                        Location = keyword.Location
                    });
                    break;
                case ReservedWordId.M_CH16_VOL:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("m_ch16_vol")
                    {
                        Type = SymbolType.Register,
                        Location = keyword.Location
                    });
                    break;

                // 乱数レジスタ
                case ReservedWordId.RANDOM:
                    // The random family is typed SYSVAR instead of Register.
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("random")
                    {
                        Type = SymbolType.SYSVAR,
                        Location = keyword.Location
                    });
                    break;
                case ReservedWordId.RANDOML:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("randoml")
                    {
                        Type = SymbolType.SYSVAR,
                        Location = keyword.Location
                    });
                    break;
                case ReservedWordId.RANDOMH:
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("randomh")
                    {
                        Type = SymbolType.SYSVAR,
                        Location = keyword.Location
                    });
                    break;

                // RXシステム関数
                case ReservedWordId.RX:
                // RX and READ_RX both produce the same read-rx step.
                case ReservedWordId.READ_RX:
                {
                    var readRx = new StepSystemFunctionReadRx();
                    // With no register tuple, the single plain destination becomes the first
                    // target.
                    if (args.RegTuple == null)
                    {
                        readRx.TargetOp0 = args.Operand;
                    }
                    else if (args.RegTupleOperands.Count == 1)
                    {
                        readRx.TargetOp0 = args.RegTupleOperands[0];
                    }
                    else if (args.RegTupleOperands.Count == 2)
                    {
                        // Tuple elements are mapped in reverse: the last element goes to
                        // TargetOp0. For example, (a, b) = RX sets TargetOp0 to b and TargetOp1 to
                        // a.
                        readRx.TargetOp0 = args.RegTupleOperands[1];
                        readRx.TargetOp1 = args.RegTupleOperands[0];
                    }
                    else if (args.RegTupleOperands.Count == 3)
                    {
                        // For three elements, (a, b, c) gives TargetOp0 = c, TargetOp1 = b and
                        // TargetOp2 = a.
                        readRx.TargetOp0 = args.RegTupleOperands[2];
                        readRx.TargetOp1 = args.RegTupleOperands[1];
                        readRx.TargetOp2 = args.RegTupleOperands[0];
                    }
                    else if (args.RegTupleOperands.Count == 4)
                    {
                        // Four elements are the largest tuple handled, still in reverse order.
                        readRx.TargetOp0 = args.RegTupleOperands[3];
                        readRx.TargetOp1 = args.RegTupleOperands[2];
                        readRx.TargetOp2 = args.RegTupleOperands[1];
                        readRx.TargetOp3 = args.RegTupleOperands[0];
                    }
                    step = readRx;
                }
                break;
                case ReservedWordId.SCRX:
                {
                    // SCRX fills Op0 to Op3 with the same rules: a plain operand when there is no
                    // tuple, otherwise the tuple in reverse.
                    var scRx = new StepSystemFunctionScRx();
                    if (args.RegTuple == null)
                    {
                        scRx.Op0 = args.Operand;
                    }
                    else if (args.RegTupleOperands.Count == 1)
                    {
                        scRx.Op0 = args.RegTupleOperands[0];
                    }
                    else if (args.RegTupleOperands.Count == 2)
                    {
                        // For (a, b) = SCRX, Op0 is b and Op1 is a.
                        scRx.Op0 = args.RegTupleOperands[1];
                        scRx.Op1 = args.RegTupleOperands[0];
                    }
                    else if (args.RegTupleOperands.Count == 3)
                    {
                        scRx.Op0 = args.RegTupleOperands[2];
                        scRx.Op1 = args.RegTupleOperands[1];
                        scRx.Op2 = args.RegTupleOperands[0];
                    }
                    else if (args.RegTupleOperands.Count == 4)
                    {
                        // For four elements, the last tuple element again lands in Op0.
                        scRx.Op0 = args.RegTupleOperands[3];
                        scRx.Op1 = args.RegTupleOperands[2];
                        scRx.Op2 = args.RegTupleOperands[1];
                        scRx.Op3 = args.RegTupleOperands[0];
                    }
                    step = scRx;
                }
                break;

                case ReservedWordId.SPIVOL:
                    // spivol is handled as a register, like the channel volume registers.
                    step = new StepVarAssign(node.Location, args.Operand, new Operand("spivol")
                    {
                        Type = SymbolType.Register,
                        Location = keyword.Location
                    });
                    break;
            }

            // Null here means the keyword matched no case above.
            return step;
        }

        #endregion
    }

    /// <summary>
    /// Handles an assignment whose source is a single bit of a reserved word.
    /// </summary>
    internal class IdentifierAssignReservedBit : IdentifierAssignReservedBase
    {
        #region IdentifierAssignReservedBase メンバ

        protected override IQCodeStep Create(VarAssignStep node, ReservedWordToken k, IOperandSet args)
        {
            // Any token that is not a bit token returns null, so this class produces steps only
            // for bit keywords.
            if (!(k is ReservedWordBitToken))
                return null;

            // The helper turns the bit token into an operand. If it returns null, no step is
            // created and null comes back.
            var operand = NY7BuilderHelper.CreateReservedBitOperand(k as ReservedWordBitToken);

            IQCodeStep step = null;

            if (operand != null)
                step = new StepVarAssign(node.Location, args.Operand, operand);

            return step;
        }

        #endregion
    }

    /// <summary>
    /// Handles an assignment whose source is a method invocation that the base class has recognised
    /// as the 1 kHz function.
    /// </summary>
    internal class MethodInvokeAssign : MethodInvokeAssignBase
    {
        #region MethodInvokeAssignBase メンバ

        /// <summary>
        /// The left-hand expression becomes the target operand, and the time operand passed in by
        /// the base class is stored as it is.
        /// </summary>
        protected override IQCodeStep Create1Khz(PrimitiveExpression lhs, MethodInvokeExpression rhs,
                                                 IElement argElement, Operand timeInMs)
        {
            return new StepSystemFunction1KHz
            {
                Target = lhs.CreateOperand(),
                TimeInMs = timeInMs
            };
        }

        #endregion
    }
    #endregion
}
