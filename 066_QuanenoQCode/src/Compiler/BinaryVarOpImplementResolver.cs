/*
 * Finds a command sequence for an assignment of the form target = source1 op source2. It first
 * asks the given implementations for a direct match. Two constant sources are folded into one
 * number and passed to the variable-assign service. Otherwise operands may be swapped for temp
 * registers of a common width, each with assign commands that copy data in or out. Every mix of
 * original and temp operands is tried, and the first supported mix gives the result: source
 * copies, the operation, then the copy back to the target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// Holds no fields; each call works only from its arguments and the services it takes from the
    /// provider.
    /// </summary>
    internal class BinaryVarOpImplementResolver
    {
        /// <summary>
        /// Returns an empty array when the expression has the wrong shape, an operand has an
        /// unknown type, the target is a number or no operand mix is supported, so callers see no
        /// error, only no commands. Implementations are tried in the order given, so that order
        /// decides which one wins.
        /// </summary>
        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression ex, IEnumerable<IOperandCommand> implementations)
        {
            if (!(ex is AssignExpression))
            {
                return new IOperandCommand[0];
            }

            var lhs = (ex as AssignExpression).Lhs;
            var rhs = (ex as AssignExpression).Rhs;
            if (!(lhs is SingleVariableExpression))
            {
                return new IOperandCommand[0];
            }

            if (!(rhs is IBinaryOperationExpression))
            {
                return new IOperandCommand[0];
            }

            var target = (lhs as SingleVariableExpression).Op;
            var src1 = (rhs as IBinaryOperationExpression).Lhs;
            var src2 = (rhs as IBinaryOperationExpression).Rhs;
            // An operand of unknown type, plain or bit, rules out any implementation.
            if (new[]{target, src1, src2}.Any(op => CheckOperandType(op, SymbolType.UNKNOWN) || CheckOperandType(op, SymbolType.UNKNOWN_BIT)))
            {
                return new IOperandCommand[0];
            }

            // A number cannot receive a value, so a constant target gives no implementation.
            if (CheckOperandType(target, SymbolType.NUMBER))
            {
                return new IOperandCommand[0];
            }

            // The direct attempt rebuilds the expression with the same operator type around the
            // original operands; a match is returned alone, with no copy commands.
            var nativeImpl = findNativeImplementation(new AssignExpression
            {
                Lhs = new SingleVariableExpression
                {
                    Op = target,
                },
                Rhs = createBinaryExpression(rhs as IBinaryOperationExpression,
                    src1,
                    src2),
            }, implementations);
            if (nativeImpl != null)
            {
                return new[]{nativeImpl,};
            }
            var assignService = provider.GetService<IVariableAssignImplementService>();

            // 1. 连续赋值
            if (CheckOperandType(src1, SymbolType.NUMBER) && CheckOperandType(src2, SymbolType.NUMBER))
            {
                // The two numbers are worked out by the expression's own operator.
                var a = src1.NumberValue;
                var b = src2.NumberValue;
                // Any binary type not named here falls back to addition; for example a
                // LeftShiftExpression with a = 3 and b = 2 gives 12, which the assign service then
                // writes into the original left-hand side.
                var calcedOperand = CreateOperand(rhs is SubExpression ? a - b
                    : rhs is AndExpression ? a & b
                    : rhs is OrExpression ? a | b
                    : rhs is XorExpression ? a ^ b
                    : rhs is LeftShiftExpression ? a << b
                    : rhs is RightShiftExpression ? a >> b
                    : a + b);
                calcedOperand.Location = TextLocationUtil.Merge(src1.Location, src2.Location);
                return assignService.FindImplements(provider, new AssignExpression
                {
                    Lhs = lhs,
                    Rhs = new SingleVariableExpression
                    {
                        Op = calcedOperand,
                    },
                });
            }

            var implList = new List<IOperandCommand>();
            // All operands are aligned to the widest of the three; for example widths 4, 8 and 4
            // give maxBit 8, so both 4-bit operands become candidates for elevation.
            var maxBit = new[]{target.BitWidth, src1.BitWidth, src2.BitWidth}.Max();
            // 2.递归转换可变的变量，如 a = b+10
            var tmpTarget = target;
            var tmpSrc1 = src1;
            var tmpSrc2 = src2;
            var regRequester = provider.GetService<ITempRegisterService>();
            // Temp indices start at 1 and grow with each source temp requested, so the two sources
            // never share an index; the target temp always uses index 1.
            var nextIndex = 1;
            // Maps each operand to the assign commands that move data between it and its original;
            // the originals need none. The combination step looks up every chosen operand here, so
            // each temp put in a candidate list also gets an entry.
            var expressionListGroup = new Dictionary<Operand, IEnumerable<IOperandCommand>>{
                {
                    target, new IOperandCommand[0]
                },
                {
                    src1, new IOperandCommand[0]
                },
                {
                    src2, new IOperandCommand[0]
                },
            };
            // Each candidate list starts with the original operand, so mixes using it are tried
            // before mixes using a temp.
            var tmpTargetList = new List<Operand>
            {
                target,
            };
            var tmpSrcList1 = new List<Operand>
            {
                src1,
            };
            var tmpSrcList2 = new List<Operand>
            {
                src2,
            };
            // A narrower operand may be widened into a temp of maxBit bits; numbers are skipped
            // there, and ElevateTo gives null for a width other than 4 or 8 or a non-register
            // type, leaving no alternative. An operand already at maxBit is offered a temp only if
            // it is none of the four register types checked below, so a number at that width can
            // get one.
            if (src1.BitWidth < maxBit)
            {
                // elevate
                if (src1.Type != SymbolType.NUMBER)
                {
                    tmpSrc1 = ElevateTo(maxBit, src1, nextIndex++, regRequester);
                    if (tmpSrc1 != null)
                    {
                        // The copy goes from the source into its temp, so it must run before the
                        // operation.
                        expressionListGroup.Add(tmpSrc1, assignService.FindImplements(provider, new AssignExpression
                        {
                            Lhs = new SingleVariableExpression
                            {
                                Op = tmpSrc1,
                            },
                            // 如果可以转换那么一定是一样的类型的 
                            Rhs = new SingleVariableExpression
                                {
                                    Op = src1,
                                },
                        }));
                        tmpSrcList1.Add(tmpSrc1);
                    }
                }
            }
            else
            {
                // decrease
                if (!CheckOperandType(src1, SymbolType.REGISTER) &&
                    !CheckOperandType(src1, SymbolType.REGISTER8) &&
                    !CheckOperandType(src1, SymbolType.REGISTER8_BIT) &&
                    !CheckOperandType(src1, SymbolType.REGISTER_BIT))
                {
                    // For any maxBit other than 1, 4 or 8, tmpSrc1 stays src1 and the equality
                    // branch below records no copy and adds no candidate.
                    switch (maxBit)
                    {
                        case 1:
                            tmpSrc1 = regRequester.Request1Bit(nextIndex++, 0);
                            break;
                        case 4:
                            tmpSrc1 = regRequester.Request4Bit(nextIndex++);
                            break;
                        case 8:
                            tmpSrc1 = regRequester.Request8Bit(nextIndex++);
                            break;
                    }

                    // If the requested temp equals the operand itself, nothing needs copying and
                    // no extra candidate is added.
                    if (tmpSrc1 == src1)
                    {
                        expressionListGroup[tmpSrc1] = new IOperandCommand[0];
                    }
                    else
                    {
                        expressionListGroup.Add(tmpSrc1, assignService.FindImplements(provider, new AssignExpression
                        {
                            Lhs = new SingleVariableExpression
                            {
                                Op = tmpSrc1,
                            },
                            // 如果可以转换那么一定是一样的类型的 
                            Rhs = new SingleVariableExpression
                                {
                                    Op = src1,
                                },
                        }));
                        tmpSrcList1.Add(tmpSrc1);
                    }
                }
            }
            // Same steps as for the first source; nextIndex has already moved past any temp given
            // to src1.
            if (src2.BitWidth < maxBit)
            {
                // elevate
                if (src2.Type != SymbolType.NUMBER)
                {
                    tmpSrc2 = ElevateTo(maxBit, src2, nextIndex++, regRequester);
                    if (tmpSrc2 != null)
                    {
                        expressionListGroup.Add(tmpSrc2, assignService.FindImplements(provider, new AssignExpression
                        {
                            Lhs = new SingleVariableExpression
                            {
                                Op = tmpSrc2,
                            },
                            // 如果可以转换那么一定是一样的类型的 
                            Rhs = new SingleVariableExpression
                                {
                                    Op = src2,
                                },
                        }));
                        tmpSrcList2.Add(tmpSrc2);
                    }
                }
            }
            else
            {
                // decrease
                if (!CheckOperandType(src2, SymbolType.REGISTER) &&
                    !CheckOperandType(src2, SymbolType.REGISTER8) &&
                    !CheckOperandType(src2, SymbolType.REGISTER8_BIT) &&
                    !CheckOperandType(src2, SymbolType.REGISTER_BIT))
                {
                    switch (maxBit)
                    {
                        case 1:
                            tmpSrc2 = regRequester.Request1Bit(nextIndex++, 0);
                            break;
                        case 4:
                            tmpSrc2 = regRequester.Request4Bit(nextIndex++);
                            break;
                        case 8:
                            tmpSrc2 = regRequester.Request8Bit(nextIndex++);
                            break;
                    }

                    if (tmpSrc2 == src2)
                    {
                        expressionListGroup[tmpSrc2] = new IOperandCommand[0];
                    }
                    else
                    {
                        expressionListGroup.Add(tmpSrc2, assignService.FindImplements(provider, new AssignExpression
                        {
                            Lhs = new SingleVariableExpression
                            {
                                Op = tmpSrc2,
                            },
                            // 如果可以转换那么一定是一样的类型的 
                            Rhs = new SingleVariableExpression
                                {
                                    Op = src2,
                                },
                        }));
                        tmpSrcList2.Add(tmpSrc2);
                    }
                }
            }
            // For the target the copy runs the other way: the operation writes the temp, and the
            // assign commands then copy the temp into the original left-hand side.
            if (target.BitWidth < maxBit)
            {
                // elevate
                if (target.Type != SymbolType.NUMBER)
                {
                    tmpTarget = ElevateTo(maxBit, target, 1, regRequester);
                    if (tmpTarget != null)
                    {
                        expressionListGroup.Add(tmpTarget, assignService.FindImplements(provider, new AssignExpression
                        {
                            Lhs = lhs,
                            Rhs = new SingleVariableExpression
                            {
                                Op = tmpTarget,
                            },
                        }));
                        tmpTargetList.Add(tmpTarget);
                    }
                }
            }
            else
            {
                if (!CheckOperandType(target, SymbolType.REGISTER) &&
                    !CheckOperandType(target, SymbolType.REGISTER8) &&
                    !CheckOperandType(target, SymbolType.REGISTER8_BIT) &&
                    !CheckOperandType(target, SymbolType.REGISTER_BIT))
                {
                    // Here target.BitWidth is at least maxBit, and since maxBit is the largest
                    // width it equals maxBit, so the sizes match those picked for the sources.
                    switch (target.BitWidth)
                    {
                        case 1:
                            tmpTarget = regRequester.Request1Bit(1, 0);
                            break;
                        case 4:
                            tmpTarget = regRequester.Request4Bit(1);
                            break;
                        case 8:
                            tmpTarget = regRequester.Request8Bit(1);
                            break;
                    }

                    if (tmpTarget == target)
                    {
                        expressionListGroup[tmpTarget] = new IOperandCommand[0];
                    }
                    else
                    {
                        expressionListGroup.Add(tmpTarget, assignService.FindImplements(provider, new AssignExpression
                        {
                            Lhs = lhs,
                            Rhs = new SingleVariableExpression
                            {
                                Op = tmpTarget,
                            },
                        }));
                        tmpTargetList.Add(tmpTarget);
                    }
                }
            }

            // 3.查找可用组合
            var implCombinations = new List<ImplCombination>();
            // Tries every target × source1 × source2 mix in list order; with lists [t], [s1, T1]
            // and [s2] it checks (t, s1, s2) first, then (t, T1, s2).
            foreach (var opt in tmpTargetList)
            {
                foreach (var op1 in tmpSrcList1)
                {
                    foreach (var op2 in tmpSrcList2)
                    {
                        var impl = findNativeImplementation(new AssignExpression
                        {
                            Lhs = new SingleVariableExpression
                            {
                                Op = opt,
                            },
                            Rhs = createBinaryExpression(rhs as IBinaryOperationExpression,
                                op1,
                                op2),
                        }, implementations);
                        if (impl != null)
                        {
                            // Order matters: both source copies run before the operation reads
                            // them, and the target copy runs after the operation writes the temp.
                            // Originals add empty lists.
                            var allImpls = new List<IOperandCommand>();
                            allImpls.AddRange(expressionListGroup[op1]);
                            allImpls.AddRange(expressionListGroup[op2]);
                            allImpls.Add(impl);
                            allImpls.AddRange(expressionListGroup[opt]);
                            implCombinations.Add(new ImplCombination
                            {
                                Target = opt,
                                Source1 = op1,
                                Source2 = op2,
                                Implementations = allImpls,
                            });
                        }
                    }
                }
            }
            // 4. 找最优解
            if (!implCombinations.Any())
            {
                return new IOperandCommand[0];
            }

            // Only the first supported mix is used, which favours original operands because they
            // head each list; the other mixes are not compared.
            implList.AddRange(implCombinations.First().Implementations);
            return implList;
        }

        /// <summary>
        /// Returns an instance from the first implementation whose Supports accepts the expression,
        /// or null when none does, so earlier entries take priority.
        /// </summary>
        private static IOperandCommand findNativeImplementation(IExpression expr, IEnumerable<IOperandCommand> implementations)
        {
            foreach (var imp in implementations)
            {
                if (imp.Supports(expr))
                {
                    return imp.CreateInstance(expr);
                }
            }
            return null;
        }

        /// <summary>
        /// Numbers pass through unchanged. For a listed register type it requests a temp of 4 or 8
        /// bits at the given index; any other width or type gives null, which callers treat as no
        /// alternative.
        /// </summary>
        protected virtual Operand ElevateTo(int targetBit, Operand op, int nextIndex, ITempRegisterService regRequester)
        {
            if (op.Type == SymbolType.NUMBER)
            {
                return op;
            }

            if (op.Type == SymbolType.REGISTER || op.Type == SymbolType.REGISTER8 ||
                op.Type == SymbolType.REGISTER8_BIT || 
                op.Type == SymbolType.REGISTER32 ||
                op.Type == SymbolType.REGISTER16 || 
                op.Type == SymbolType.REGISTER16_BIT || 
                op.Type == SymbolType.REGISTER32_BIT)
            {
                if (targetBit == 4)
                {
                    return regRequester.Request4Bit(nextIndex);
                }
                if (targetBit == 8)
                {
                    return regRequester.Request8Bit(nextIndex);
                }
            }
            return null;
        }

        /// <summary>
        /// A null operand matches no type.
        /// </summary>
        protected virtual bool CheckOperandType(Operand op, SymbolType type)
        {
            return op != null && op.Type == type;
        }

        /// <summary>
        /// Builds a named operand, typed as a plain register unless told otherwise.
        /// </summary>
        protected virtual Operand CreateOperand(string value, SymbolType type= SymbolType.REGISTER)
        {
            return new Operand(value)
            {
                Type = type,
            };
        }

        /// <summary>
        /// Builds a named operand, typed as a register bit unless told otherwise.
        /// </summary>
        protected virtual Operand CreateOperand(string value, int bit, SymbolType type = SymbolType.REGISTER_BIT)
        {
            return new Operand(value)
            {
                Type = type,
            };
        }

        /// <summary>
        /// Wraps a pin name as a PIN operand.
        /// </summary>
        protected virtual Operand CreateOperand(PinName pin)
        {
            return new Operand(pin)
            {
                Type = SymbolType.PIN,
            };
        }

        /// <summary>
        /// Builds a numeric operand, as used for the folded constant above.
        /// </summary>
        protected virtual Operand CreateOperand(int value)
        {
            return new Operand(value);
        }

        /// <summary>
        /// Creates a fresh expression of the same runtime type as expr with op1 and op2 as its
        /// operands, keeping the operator while swapping operands; expr itself is not changed.
        /// Activator.CreateInstance needs a public parameterless constructor on that type.
        /// </summary>
        protected virtual IExpression createBinaryExpression(IBinaryOperationExpression expr, Operand op1, Operand op2)
        {
            var cmd = (IBinaryOperationExpression)Activator.CreateInstance(expr.GetType());
            cmd.Lhs = op1;
            cmd.Rhs = op2;
            return cmd;
        }

        /// <summary>
        /// Records one supported operand mix together with the full ordered command list that
        /// carries it out.
        /// </summary>
        private struct ImplCombination
        {
            public Operand Target;
            public Operand Source1;
            public Operand Source2;
            public IEnumerable<IOperandCommand> Implementations;
        }
    }
}
