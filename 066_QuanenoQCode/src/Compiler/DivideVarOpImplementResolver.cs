/*
 * Finds command sequences for a division whose results go into one or two operands. With two
 * result operands, high then low, it first asks the implementations for a direct match, then
 * retries with operands moved into 4- or 8-bit temp registers, wrapped in copy commands from the
 * variable-assign service. With one result operand it picks registers for both result halves, runs
 * the two-result path and, where a temp holds the high half, copies it into the target. Temp
 * indices come from a counter shared by all calls on one instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler
{
    internal class DivideVarOpImplementResolver
    {
        /// <summary>
        /// Starts at 1 and is never reset, so each temp request over this instance's life gets a
        /// new index, including requests find1OpImplements makes before it calls find2OpImplements.
        /// </summary>
        private int nextIndex = 1;
        /// <summary>
        /// Dispatches on the left-hand side: several variables go to the two-result path, one
        /// variable to the one-result path; anything else, or a right-hand side that is not a
        /// binary operation, gives an empty array. The operator type is not checked here.
        /// </summary>
        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression ex, IEnumerable<IOperandCommand> implementations)
        {
            if (!(ex is AssignExpression))
            {
                return new IOperandCommand[0];
            }

            var target = (ex as AssignExpression).Lhs;
            var source = (ex as AssignExpression).Rhs;
            if (target is MultipleVariableExpression && source is IBinaryOperationExpression)
            {
                return find2OpImplements(provider, target as MultipleVariableExpression, source as IBinaryOperationExpression, implementations);
            }
            if (target is SingleVariableExpression && source is IBinaryOperationExpression)
            {
                return find1OpImplements(provider, target as SingleVariableExpression, source as IBinaryOperationExpression, implementations);
            }
            return new IOperandCommand[0];
        }

        /// <summary>
        /// Returns a direct match alone when one exists; otherwise the list is either complete or
        /// empty, since any failed step abandons the whole attempt.
        /// </summary>
        private IEnumerable<IOperandCommand> find2OpImplements(IServiceProvider provider, MultipleVariableExpression target, IBinaryOperationExpression source, IEnumerable<IOperandCommand> implementations)
        {
            var nativeImpl = findNativeImplementation(new AssignExpression
            {
                Lhs = target,
                Rhs = source,
            }, implementations);
            if (nativeImpl != null)
            {
                return new[]{nativeImpl,};
            }

            var assignService = provider.GetService<IVariableAssignImplementService>();
            var regRequester = provider.GetService<ITempRegisterService>();


            // The first operand is taken as the high result and the last as the low one; a list
            // with a single operand supplies it for both.
            var hiAdValue = target.Operands.First();
            var loAdValue = target.Operands.Last();
            var lhs = source.Lhs;
            var rhs = source.Rhs;
            if (new[]{hiAdValue, loAdValue, lhs, rhs}.Any(op => CheckOperandType(op, SymbolType.UNKNOWN) || CheckOperandType(op, SymbolType.UNKNOWN_BIT)))
            {
                return new IOperandCommand[0];
            }
            // Either result being a constant rules out the division.
            if (CheckOperandType(hiAdValue, SymbolType.NUMBER) || CheckOperandType(loAdValue, SymbolType.NUMBER))
            {
                return new IOperandCommand[0];
            }

            var maxBitWidth = new[]{lhs, rhs}.Max(o => o.BitWidth);
            // Widths below 4 are raised to 4; a maximum of 4 keeps 4-bit temps and any larger
            // maximum (such as 16 or 32) uses 8-bit ones. For example 1-bit sources give 4-bit
            // temps, while a 4-bit and an 8-bit source give 8-bit temps.
            maxBitWidth = maxBitWidth < 4 ? 4 : maxBitWidth;
            // 将不具备binary执行条件的数调整为符合执行要求的寄存器
            var withdrawBitWidth = maxBitWidth == 4 ? 4 : 8;    // binary不会执行16位或32位的操作
            var regs = new List<Operand>();
            // regs keeps the order high result, low result, dividend, divisor, which the indexing
            // below depends on. If ElevateTo returns null in the second branch, no implementation
            // is produced.
            foreach (var op in new[]{hiAdValue, loAdValue, lhs, rhs})
            {
                // When the widest source is exactly 8 bits a plain REGISTER is moved to an 8-bit
                // temp; otherwise REGISTER, REGISTER8 and numbers are kept as they are, and every
                // other type must be elevated.
                if (maxBitWidth == 8 && CheckOperandType(op, SymbolType.REGISTER))
                {
                    var tmp = ElevateTo(withdrawBitWidth, op, nextIndex++, regRequester);
                    regs.Add(tmp);
                }
                else if (!CheckOperandType(op, SymbolType.REGISTER) &&  !CheckOperandType(op, SymbolType.REGISTER8)
                       && !CheckOperandType(op, SymbolType.NUMBER))
                {
                    var tmp = ElevateTo(withdrawBitWidth, op, nextIndex++, regRequester);
                    if (tmp == null)
                    {
                        return new IOperandCommand[0];
                    }
                    regs.Add(tmp);
                }
                else
                {
                    regs.Add(op);
                }
            }

            // The retry is always built as a DivideExpression over the adjusted operands, whatever
            // binary type the source had.
            var binaryImpl = findNativeImplementation(new AssignExpression
            {
                Lhs = new MultipleVariableExpression().Add(regs[0]).Add(regs[1]),
                Rhs = new DivideExpression
                {
                    Lhs = regs[2],
                    Rhs = regs[3],
                },
            }, implementations);
            if (binaryImpl == null)
            {
                return new IOperandCommand[0];
            }

            // 将额外操作的寄存器还原回原始的寄存器
            var implList = new List<IOperandCommand>();

            // Commands are ordered so the inputs are loaded first (divisor, then dividend), then
            // the division runs, then the low and high results are copied out of their temps; a
            // copy the assign service cannot produce discards the whole sequence.
            if (regs[3] != rhs)
            {
                var impl = assignService.FindImplements(provider, new AssignExpression
                {
                    Lhs = new SingleVariableExpression
                    {
                        Op = regs[3],
                    },
                    Rhs = new SingleVariableExpression
                    {
                        Op = rhs,
                    },
                });
                if (!impl.Any())
                {
                    return new IOperandCommand[0];
                }
                implList.AddRange(impl);
            }

            if (regs[2] != lhs)
            {
                var impl = assignService.FindImplements(provider, new AssignExpression
                {
                    Lhs = new SingleVariableExpression
                    {
                        Op = regs[2],
                    },
                    Rhs = new SingleVariableExpression
                    {
                        Op = lhs,
                    },
                });
                if (!impl.Any())
                {
                    return new IOperandCommand[0];
                }
                implList.AddRange(impl);
            }
            implList.Add(binaryImpl);
            if (regs[1] != loAdValue)
            {
                var impl = assignService.FindImplements(provider, new AssignExpression
                {
                    Lhs = new SingleVariableExpression
                    {
                        Op = loAdValue,
                    },
                    Rhs = new SingleVariableExpression
                    {
                        Op = regs[1],
                    },
                });
                if (!impl.Any())
                {
                    return new IOperandCommand[0];
                }
                implList.AddRange(impl);
            }
            if (regs[0] != hiAdValue)
            {
                var impl = assignService.FindImplements(provider, new AssignExpression
                {
                    Lhs = new SingleVariableExpression
                    {
                        Op = hiAdValue,
                    },
                    Rhs = new SingleVariableExpression
                    {
                        Op = regs[0],
                    },
                });
                if (!impl.Any())
                {
                    return new IOperandCommand[0];
                }
                implList.AddRange(impl);
            }
            return implList;
        }

        /// <summary>
        /// Tries no direct match itself; it picks result registers from the source width and the
        /// target's type and width, then goes through find2OpImplements. Cases no branch matches,
        /// such as a 16-bit source with a target that is not REGISTER8, return an empty array.
        /// </summary>
        private IEnumerable<IOperandCommand> find1OpImplements(IServiceProvider provider, SingleVariableExpression target, IBinaryOperationExpression source, IEnumerable<IOperandCommand> implements)
        {
            var operand = target.Op;        // 被赋值的寄存器 
            var lhs = source.Lhs;
            var rhs = source.Rhs;
            if (new[]{operand, lhs, rhs}.Any(op => CheckOperandType(op, SymbolType.UNKNOWN) || CheckOperandType(op, SymbolType.UNKNOWN_BIT)))
            {
                return new IOperandCommand[0];
            }
            if (CheckOperandType(operand, SymbolType.NUMBER))
            {
                return new IOperandCommand[0];
            }
            // The working width is the wider source, raised to at least 4; sources of 1 and 4 bits
            // give 4.
            var bitWith = lhs.BitWidth > rhs.BitWidth ? lhs.BitWidth : rhs.BitWidth;   // 受运算指令限制只能参与4-bit或8-bit运算
            bitWith = bitWith < 4 ? 4 : bitWith;

            var regService = provider.GetService<ITempRegisterService>();
            var assignImpl = provider.GetService<IVariableAssignImplementService>();
            // A REGISTER8 target with a width other than 8 gets two 4-bit temps as results and
            // keeps only the high one; both the division and the copy must exist, else the method
            // falls through to the empty result.
            if (bitWith != 8 && CheckOperandType(operand, SymbolType.REGISTER8))
            {
                var hiOperand = regService.Request4Bit(nextIndex++);
                var loOperand = regService.Request4Bit(nextIndex++);
                var multiVarExpr = new MultipleVariableExpression().Add(hiOperand).Add(loOperand);
                var impl1 = find2OpImplements(provider, multiVarExpr, source, implements);
                var impl2 = assignImpl.FindImplements(provider, new AssignExpression
                {
                    Lhs = new SingleVariableExpression{Op = operand},
                    Rhs = new SingleVariableExpression{Op = hiOperand},
                });
                if (impl1.Any() && impl2.Any())
                {
                    return impl1.Concat(impl2);
                }
            }
            else if (bitWith == 8 && CheckOperandType(operand, SymbolType.REGISTER8))
            {
                // For an 8-bit division into a REGISTER8 the target itself takes the high result
                // and an 8-bit temp the low one, so no copy back is needed.
                var loOperand = regService.Request8Bit(nextIndex++);
                var multiVarExpr = new MultipleVariableExpression().Add(operand).Add(loOperand);
                return find2OpImplements(provider, multiVarExpr, source, implements);
            }
            else if (bitWith == 8 && operand.BitWidth != 8)
            {
                // An 8-bit division into a target of another width uses two 8-bit temps, then
                // copies the high temp into the target.
                var hiOperand = regService.Request8Bit(nextIndex++);
                var loOperand = regService.Request8Bit(nextIndex++);
                var impl1 = find2OpImplements(provider, new MultipleVariableExpression().Add(hiOperand).Add(loOperand), source, implements);
                if (impl1.Any())
                {
                    var impl2 = assignImpl.FindImplements(provider, new AssignExpression
                    {
                        Lhs = new SingleVariableExpression { Op = operand },
                        Rhs = new SingleVariableExpression { Op = hiOperand },
                    });
                    // This copy is placed after the division in the list.
                    if (impl2 != null && impl2.Any())
                    {
                        var implList = new List<IOperandCommand>();
                        implList.AddRange(impl1);
                        implList.AddRange(impl2);
                        return implList;
                    }
                }
            }
            else if (bitWith == 4 && operand.BitWidth == 4)
            {
                // A 4-bit target takes the high result directly, with a 4-bit temp for the low
                // one; the source is rebuilt as a DivideExpression from its operands.
                var loOperand = regService.Request4Bit(nextIndex++);
                return find2OpImplements(provider, new MultipleVariableExpression().Add(operand).Add(loOperand), new DivideExpression{Lhs = lhs, Rhs = rhs}, implements);
            }
            return new IOperandCommand[0];
        }

        /// <summary>
        /// Returns an instance from the first implementation that supports the expression, or null
        /// when none does.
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
        /// Numbers are returned as they are; listed register types get a temp of 4 or 8 bits at the
        /// given index, and anything else gives null, which the second branch of the operand loop
        /// treats as failure.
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

        protected virtual Operand CreateOperand(string value, SymbolType type= SymbolType.REGISTER)
        {
            return new Operand(value)
            {
                Type = type,
            };
        }

        protected virtual Operand CreateOperand(string value, int bit, SymbolType type = SymbolType.REGISTER_BIT)
        {
            return new Operand(value)
            {
                Type = type,
            };
        }

        protected virtual Operand CreateOperand(PinName pin)
        {
            return new Operand(pin)
            {
                Type = SymbolType.PIN,
            };
        }

        protected virtual Operand CreateOperand(int value)
        {
            return new Operand(value);
        }
    }
}
