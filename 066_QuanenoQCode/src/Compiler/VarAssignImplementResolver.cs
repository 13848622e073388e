using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// Finds the native instructions for "x = y": the one instruction that takes the operands as
    /// they are, or else a copy through a temporary register (y to the temporary, then the
    /// temporary to x). An empty result means there is none.
    /// </summary>
    internal class VarAssignImplementResolver
    {
        /// <summary>
        /// Temporary slot for the copy; slots 1 and 2 are left to the binary operations, which
        /// call this resolver for their own copies.
        /// </summary>
        private const int TempIndex = 3;

        /// <summary>
        /// With maxDepth above 0 the copy may go through the temporary; the copies to and from the
        /// temporary take native instructions only.
        /// </summary>
        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression ex, IEnumerable<IOperandCommand> implementations, int maxDepth)
        {
            var assign = ex as AssignExpression;
            if (assign == null)
            {
                return new IOperandCommand[0];
            }
            var native = implementations.FirstOrDefault(o => o.Supports(ex));
            if (native != null)
            {
                return new[] { native.CreateInstance(ex) };
            }
            var lhs = assign.Lhs as SingleVariableExpression;
            var rhs = assign.Rhs as SingleVariableExpression;
            if (maxDepth <= 0 || lhs == null || rhs == null || lhs.Op == null || rhs.Op == null || CheckOperandType(lhs.Op, SymbolType.NUMBER))
            {
                return new IOperandCommand[0];
            }
            var regRequester = provider.GetService<ITempRegisterService>();
            var temps = new[] { lhs.Op.BitWidth, rhs.Op.BitWidth, 8, 4 }.Distinct()
                .Select(bits => requestTemp(regRequester, bits)).Where(tmp => tmp != null).ToList();
            // A copy to or from the temporary (of any width) does not go through it again. Each
            // request makes a new operand, so the temporary is told by its register name.
            if (temps.Any(tmp => tmp.RegisterValue == lhs.Op.RegisterValue || tmp.RegisterValue == rhs.Op.RegisterValue))
            {
                return new IOperandCommand[0];
            }
            foreach (var tmp in temps)
            {
                var load = this.FindImplements(provider, new AssignExpression
                {
                    Lhs = new SingleVariableExpression { Op = tmp },
                    Rhs = rhs,
                }, implementations, maxDepth - 1).ToList();
                if (!load.Any())
                {
                    continue;
                }
                var store = this.FindImplements(provider, new AssignExpression
                {
                    Lhs = lhs,
                    Rhs = new SingleVariableExpression { Op = tmp },
                }, implementations, maxDepth - 1).ToList();
                if (store.Any())
                {
                    return load.Concat(store).ToList();
                }
            }
            return new IOperandCommand[0];
        }

        private static Operand requestTemp(ITempRegisterService regRequester, int bits)
        {
            switch (bits)
            {
                case 1: return regRequester.Request1Bit(TempIndex, 0);
                case 4: return regRequester.Request4Bit(TempIndex);
                case 8: return regRequester.Request8Bit(TempIndex);
                default: return null;
            }
        }

        protected virtual bool CheckOperandType(Operand op, SymbolType type)
        {
            return op != null && op.Type == type;
        }

        protected virtual Operand CreateOperand(string value, SymbolType type = SymbolType.REGISTER)
        {
            return new Operand(value) { Type = type };
        }

        protected virtual Operand CreateOperand(string value, int bit, SymbolType type = SymbolType.REGISTER_BIT)
        {
            return new Operand(value) { Type = type };
        }

        protected virtual Operand CreateOperand(PinName pin)
        {
            return new Operand(pin) { Type = SymbolType.PIN };
        }

        protected virtual Operand CreateOperand(int value)
        {
            return new Operand(value);
        }
    }

    /// <summary>
    /// Finds the native instructions for a one-operand operation (x++, x--, ~x): the instruction
    /// that takes x as it is, or else x copied to a temporary of its width, the operation on the
    /// temporary and the copy back. An empty result means there is none.
    /// </summary>
    internal class UnaryVarOpImplementResolver
    {
        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression ex, IEnumerable<IOperandCommand> implementations)
        {
            var unary = ex as IUnaryOperationExpression;
            if (unary == null || unary.Op == null || CheckOperandType(unary.Op, SymbolType.NUMBER)
                || CheckOperandType(unary.Op, SymbolType.UNKNOWN) || CheckOperandType(unary.Op, SymbolType.UNKNOWN_BIT))
            {
                return new IOperandCommand[0];
            }
            var native = implementations.FirstOrDefault(o => o.Supports(ex));
            if (native != null)
            {
                return new[] { native.CreateInstance(ex) };
            }
            var regRequester = provider.GetService<ITempRegisterService>();
            Operand tmp = null;
            switch (unary.Op.BitWidth)
            {
                case 1: tmp = regRequester.Request1Bit(1, 0); break;
                case 4: tmp = regRequester.Request4Bit(1); break;
                case 8: tmp = regRequester.Request8Bit(1); break;
            }
            if (tmp == null || tmp.Equals(unary.Op))
            {
                return new IOperandCommand[0];
            }
            var onTemp = (IUnaryOperationExpression)Activator.CreateInstance(ex.GetType());
            onTemp.Op = tmp;
            var op = implementations.FirstOrDefault(o => o.Supports(onTemp));
            if (op == null)
            {
                return new IOperandCommand[0];
            }
            var assignService = provider.GetService<IVariableAssignImplementService>();
            var load = assignService.FindImplements(provider, new AssignExpression
            {
                Lhs = new SingleVariableExpression { Op = tmp },
                Rhs = new SingleVariableExpression { Op = unary.Op },
            }).ToList();
            var store = assignService.FindImplements(provider, new AssignExpression
            {
                Lhs = new SingleVariableExpression { Op = unary.Op },
                Rhs = new SingleVariableExpression { Op = tmp },
            }).ToList();
            if (!load.Any() || !store.Any())
            {
                return new IOperandCommand[0];
            }
            return load.Concat(new[] { op.CreateInstance(onTemp) }).Concat(store).ToList();
        }

        protected virtual bool CheckOperandType(Operand op, SymbolType type)
        {
            return op != null && op.Type == type;
        }

        protected virtual Operand CreateOperand(string value, SymbolType type = SymbolType.REGISTER)
        {
            return new Operand(value) { Type = type };
        }

        protected virtual Operand CreateOperand(string value, int bit, SymbolType type = SymbolType.REGISTER_BIT)
        {
            return new Operand(value) { Type = type };
        }

        protected virtual Operand CreateOperand(PinName pin)
        {
            return new Operand(pin) { Type = SymbolType.PIN };
        }

        protected virtual Operand CreateOperand(int value)
        {
            return new Operand(value);
        }
    }
}
