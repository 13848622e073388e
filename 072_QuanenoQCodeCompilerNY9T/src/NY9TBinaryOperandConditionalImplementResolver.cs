/*
 * Adapts the generic binary-comparison conditional resolver to NY9T operands. Type checks compare
 * an operand's NY9TType with the NY9T kind that convertType gives for a generic SymbolType. Cloned
 * comparison expressions get their operands rewrapped as NY9TOperand through createOperand. An
 * operand that needs widening is replaced by a temporary register taken from the
 * ITempRegisterService in the provider.
 */
namespace Quaneno.QCode.Compiler.NY9T
{
    using System;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.NY9T.Model;
    using Quaneno.QCode.Compiler.Service;
    using Quaneno.QCode.Compiler.Util;

    internal class NY9TBinaryOperandConditionalImplementResolver : BinaryConditionalImplementResolver
    {
        /// <summary>
        /// The hard cast throws InvalidCastException for an operand that is not an NY9TOperand.
        /// Kinds that convertType maps to UNKNOWN match only UNKNOWN operands. For example,
        /// SymbolType.Port maps to UNKNOWN, so a PORT operand checked against Port returns false.
        /// </summary>
        protected override bool CheckOperandType(Operand op, SymbolType type)
        {
            return ((NY9TOperand)op).NY9TType == convertType(type);
        }

        /// <summary>
        /// Builds a new object of the same concrete type through its parameterless constructor, so
        /// a type without a public one makes Activator throw. Only Op1 and Op2 are set, and every
        /// other property keeps its default. Operands that are already NY9TOperand are reused as
        /// the same references.
        /// </summary>
        protected override IBinaryCompareExpression cloneExpression(IBinaryCompareExpression source, Operand op1, Operand op2)
        {
            var newOb = Activator.CreateInstance(source.GetType()) as IBinaryCompareExpression;
            //将重新产生元素包装还原到原Operand
            newOb.Op1 = op1 is NY9TOperand ? op1 : createOperand(op1);
            newOb.Op2 = op2 is NY9TOperand ? op2 : createOperand(op2);
            return newOb;
        }

        /// <summary>
        /// Only the operand's kind matters here, never its value. The index is passed straight to
        /// the register service. A non-NY9T operand makes the as-cast yield null, so reading
        /// NY9TType throws NullReferenceException.
        /// </summary>
        protected override Operand ElevateTo(IServiceProvider provider, int targetBit, Operand op, int index)
        {
            var operand = op as NY9TOperand;
            var reg = provider.GetService<ITempRegisterService>();
            switch (operand.NY9TType)
            {
            case NY9TSymbolType.PORT:
            case NY9TSymbolType.PIN:
            case NY9TSymbolType.SYSVAR:
            case NY9TSymbolType.REGISTER:
            case NY9TSymbolType.REGISTER_BIT:
            case NY9TSymbolType.REGISTER8:
            case NY9TSymbolType.REGISTER8_BIT:
                //一般来说都是先提升到4位的。然后再进行位的比较
                if (targetBit == 4 || targetBit == 0)
                {
                    // A targetBit of 0 is served like 4. For example, a REGISTER operand with
                    // targetBit 0 and index 1 returns reg.Request4Bit(1).
                    return reg.Request4Bit(index);
                }
                else if (targetBit == 8)
                {
                    return reg.Request8Bit(index);
                }
                // Any other width, such as 16, ends here. So does every kind not listed above
                // (NUMBER, STATUS, SYSVAR_BIT, UNKNOWN and so on). Both return null.
                break;
            }
            return null;
        }

        /// <summary>
        /// Pin, Port, Status and UnknownBit have no case and fall to UNKNOWN together with Unknown.
        /// </summary>
        private NY9TSymbolType convertType(SymbolType type)
        {
            switch (type)
            {
            case SymbolType.Number:
                return NY9TSymbolType.NUMBER;
            case SymbolType.Register:
                return NY9TSymbolType.REGISTER;
            case SymbolType.RegisterBit:
                return NY9TSymbolType.REGISTER_BIT;
            case SymbolType.Register8:
                return NY9TSymbolType.REGISTER8;
            case SymbolType.Register8Bit:
                return NY9TSymbolType.REGISTER8_BIT;
            case SymbolType.SystemVar:
                return NY9TSymbolType.SYSVAR;
            case SymbolType.SystemVarBit:
                return NY9TSymbolType.SYSVAR_BIT;
            case SymbolType.Unknown:
            default:
                return NY9TSymbolType.UNKNOWN;
            }
        }

        /// <summary>
        /// Copies Location onto a fresh NY9TOperand built from the matching value property. The
        /// Number, Pin and Port cases leave NY9TType to the constructor. Every other case sets it
        /// explicitly. Status and Unknown reuse the register-name constructor with RegisterValue.
        /// </summary>
        private NY9TOperand createOperand(Operand op)
        {
            switch (op.Type)
            {
            case SymbolType.Number:
                return new NY9TOperand(op.NumberValue)
                {
                    Location = op.Location
                };
            case SymbolType.Pin:
                return new NY9TOperand(op.PinValue.Port, op.PinValue.Feet)
                {
                    Location = op.Location
                };
            case SymbolType.Port:
                return new NY9TOperand(op.PortValue)
                {
                    Location = op.Location
                };
            case SymbolType.Register:
                return new NY9TOperand(op.RegisterValue)
                {
                    NY9TType = NY9TSymbolType.REGISTER, Location = op.Location
                };
            case SymbolType.Register8:
                return new NY9TOperand(op.RegisterValue)
                {
                    NY9TType = NY9TSymbolType.REGISTER8, Location = op.Location
                };
            case SymbolType.Register8Bit:
                return new NY9TOperand(op.RegisterValue, op.RegisterBitValue)
                {
                    NY9TType = NY9TSymbolType.REGISTER8_BIT, Location = op.Location
                };
            case SymbolType.RegisterBit:
                return new NY9TOperand(op.RegisterValue, op.RegisterBitValue)
                {
                    NY9TType = NY9TSymbolType.REGISTER_BIT, Location = op.Location
                };
            case SymbolType.Status:
                return new NY9TOperand(op.RegisterValue)
                {
                    NY9TType = NY9TSymbolType.STATUS, Location = op.Location
                };
            case SymbolType.SystemVar:
                return new NY9TOperand(op.RegisterValue)
                {
                    NY9TType = NY9TSymbolType.SYSVAR, Location = op.Location
                };
            case SymbolType.SystemVarBit:
                return new NY9TOperand(op.RegisterValue, op.RegisterBitValue)
                {
                    NY9TType = NY9TSymbolType.SYSVAR_BIT, Location = op.Location
                };
            case SymbolType.Unknown:
                return new NY9TOperand(op.RegisterValue)
                {
                    NY9TType = NY9TSymbolType.UNKNOWN, Location = op.Location
                };
            case SymbolType.UnknownBit:
                return new NY9TOperand(op.RegisterValue, op.RegisterBitValue)
                {
                    NY9TType = NY9TSymbolType.UNKNOWN_BIT, Location = op.Location
                };
            }
            // Any SymbolType without a case yields null, and cloneExpression stores that null as
            // the operand.
            return null;
        }
    }
}
