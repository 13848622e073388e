/*
 * Finds the command sequence that carries out a binary comparison. It first asks the candidate
 * implementations to accept the comparison as given or in its inverse form. When none does, it
 * widens operands into temporary registers of a common width and retries. If only one operand is
 * narrower, that one is widened; if both are 1 bit, both are widened; with equal widths, operands
 * that are not registers or numbers are loaded into temporaries. Each copy into a temporary comes
 * from the variable-assignment service and is placed before the final compare, so a result is the
 * ordered copies followed by one compare. An empty sequence means no implementation was found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.Util
{
    internal class BinaryConditionalImplementResolver
    {
        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr, IEnumerable<IOperandCommand> implementations)
        {
            var binaryExpr = expr as IBinaryCompareExpression;
            // A candidate that accepts the operands as they stand needs no copies, so its single
            // command is the whole result.
            var implement = findNativeImplement(binaryExpr, implementations);
            if (implement != null) { return new[] { implement }; }
            
            var assignImplService = provider.GetService<IVariableAssignImplementService>();
            var tempService = provider.GetService<ITempRegisterService>();
            int op1Width = binaryExpr.Op1.BitWidth;
            int op2Width = binaryExpr.Op2.BitWidth;
            // Operands of UNKNOWN or UNKNOWN_BIT type end the search with an empty result before
            // any temporary is requested.
            if (new[] { binaryExpr.Op1, binaryExpr.Op2 }.Any(op => CheckOperandType(op, SymbolType.UNKNOWN) || CheckOperandType(op, SymbolType.UNKNOWN_BIT))) { return new IOperandCommand[0]; }
            // The common width is the wider operand's, and two 1-bit operands are compared at 4
            // bits instead. Example: widths 4 and 8 give 8; widths 1 and 1 give 4.
            int elevateWidth = op1Width > op2Width ? op1Width : op2Width;
            if (elevateWidth == 1) { elevateWidth = 4; }

            var commands = new List<IOperandCommand>();

            // Both operands can be narrower only when both are 1 bit wide, since otherwise the
            // wider one sets elevateWidth; each then gets its own temporary, with index 1 and 2.
            if (op1Width < elevateWidth && op2Width < elevateWidth)
            {
                var tempOp1 = ElevateTo(provider, elevateWidth, binaryExpr.Op1, 1);
                var tempOp2 = ElevateTo(provider, elevateWidth, binaryExpr.Op2, 2);
                if(tempOp1==null || tempOp2 == null) { return new IOperandCommand[0];}
                // Every operand copy goes through the assignment service; a null or empty answer
                // means the copy can't be expressed, and the whole comparison returns empty rather
                // than a partial list.
                var impl1 = assignImplService.FindImplements(provider, new AssignExpression 
                {
                    Lhs = new SingleVariableExpression { Op = tempOp1 },
                    Rhs = new SingleVariableExpression { Op = binaryExpr.Op1 },
                });
                if (impl1 == null || !impl1.Any()) { return new IOperandCommand[0]; }
                commands.AddRange(impl1);
                var impl2 = assignImplService.FindImplements(provider, new AssignExpression
                {
                    Lhs = new SingleVariableExpression { Op = tempOp2 },
                    Rhs = new SingleVariableExpression { Op = binaryExpr.Op2 },
                });
                if (impl2 == null || !impl2.Any()) { return new IOperandCommand[0]; }
                commands.AddRange(impl2);
                // Only the widened copies are compared, giving the order: copy Op1, copy Op2,
                // compare.
                implement = findNativeImplement(cloneExpression(binaryExpr, tempOp1, tempOp2), implementations); 
                if (implement == null) { return new IOperandCommand[0]; }
                commands.Add(implement);
                return commands;
            }

            // Example: a 4-bit Op1 against an 8-bit Op2 lands here, and Op1 is copied into an
            // 8-bit temporary with index 1.
            if (op1Width < elevateWidth)
            {
                var tempOp1 = ElevateTo(provider, elevateWidth, binaryExpr.Op1, 1);
                if (tempOp1 == null) { return new IOperandCommand[0]; }
                var impl1 = assignImplService.FindImplements(provider, new AssignExpression
                {
                    Lhs = new SingleVariableExpression { Op = tempOp1 },
                    Rhs = new SingleVariableExpression { Op = binaryExpr.Op1 },
                });
                if (impl1 == null || !impl1.Any()) { return new IOperandCommand[0]; }
                commands.AddRange(impl1);
                implement = findNativeImplement(cloneExpression(binaryExpr, tempOp1, binaryExpr.Op2), implementations); 
                // When the widened Op1 against the original Op2 is still rejected, Op2 is also
                // moved into a temporary. If Op2 already is a register, 8-bit register or number,
                // the search ends empty instead.
                if (implement == null) 
                {
                    if (CheckOperandType(binaryExpr.Op2, SymbolType.REGISTER) || CheckOperandType(binaryExpr.Op2, SymbolType.REGISTER8) || CheckOperandType(binaryExpr.Op2, SymbolType.NUMBER))
                    {
                        return new IOperandCommand[0];
                    }
                    Operand tempRegister = null;
                    // Index 2 keeps this temporary apart from the index 1 used for the widened
                    // Op1.
                    if (elevateWidth == 4) { tempRegister = tempService.Request4Bit(2); }
                    else { tempRegister = tempService.Request8Bit(2); }
                    impl1 = assignImplService.FindImplements(provider, new AssignExpression
                    {
                        Lhs = new SingleVariableExpression { Op = tempRegister },
                        Rhs = new SingleVariableExpression { Op = binaryExpr.Op2 },
                    });
                    if (impl1 == null || !impl1.Any()) { return new IOperandCommand[0]; }
                    commands.AddRange(impl1);
                    implement = findNativeImplement(cloneExpression(binaryExpr, tempOp1, tempRegister), implementations);
                    if (implement == null) { return new IOperandCommand[0]; }
                }
                commands.Add(implement);
                return commands;
            }

            if (op2Width < elevateWidth)
            {
                // Op1 stays in place here, so the widened Op2 takes index 1 and any fallback
                // temporary for Op1 takes index 2.
                var tempOp2 = ElevateTo(provider, elevateWidth, binaryExpr.Op2, 1);
                if (tempOp2 == null && binaryExpr.Op2.Type == SymbolType.UNKNOWN) { tempOp2 = binaryExpr.Op2; }
                if (tempOp2 == null) { return new IOperandCommand[0]; }
                IEnumerable<IOperandCommand> impl2 = new IOperandCommand[0];
                // Reference comparison: ElevateTo hands back the operand itself for UNKNOWN type,
                // and then there is nothing to copy.
                if ((object)tempOp2 != (object)binaryExpr.Op2)
                {
                    impl2 = assignImplService.FindImplements(provider, new AssignExpression
                    {
                        Lhs = new SingleVariableExpression { Op = tempOp2 },
                        Rhs = new SingleVariableExpression { Op = binaryExpr.Op2 },
                    });
                    if (impl2 == null || !impl2.Any()) {return new IOperandCommand[0];}
                    commands.AddRange(impl2);
                }
                implement = findNativeImplement(cloneExpression(binaryExpr, binaryExpr.Op1, tempOp2), implementations);                
                // Mirror of the Op1-narrower fallback: Op1 is loaded into a temporary of the
                // common width unless it already is a register, 8-bit register or number.
                if (implement == null)
                {
                    if (CheckOperandType(binaryExpr.Op1, SymbolType.REGISTER) || CheckOperandType(binaryExpr.Op1, SymbolType.REGISTER8) || CheckOperandType(binaryExpr.Op1, SymbolType.NUMBER))
                    {
                        return new IOperandCommand[0];
                    }
                    Operand tempRegister = null;
                    if (elevateWidth == 4) { tempRegister = tempService.Request4Bit(2); }
                    else { tempRegister = tempService.Request8Bit(2); }
                    impl2 = assignImplService.FindImplements(provider, new AssignExpression
                    {
                        Lhs = new SingleVariableExpression { Op = tempRegister },
                        Rhs = new SingleVariableExpression { Op = binaryExpr.Op1 },
                    });
                    if (impl2 == null || !impl2.Any()) { return new IOperandCommand[0]; }
                    commands.AddRange(impl2);
                    implement = findNativeImplement(cloneExpression(binaryExpr, tempRegister, tempOp2), implementations); 
                    if (implement == null) { return new IOperandCommand[0]; }
                }
                commands.Add(implement);
                return commands;
            }

            // Equal widths: the unchanged comparison was already rejected, so each operand that is
            // not a register, 8-bit register or number is loaded into a temporary, numbered in
            // order by idIndex. Example: Op1 of another type and Op2 a NUMBER gives Op1 temporary
            // index 1 and leaves Op2 unchanged; if both need loading they get 1 and 2. If neither
            // does, the retry sees the same operands as before.
            var finalOp1 = binaryExpr.Op1;
            var finalOp2 = binaryExpr.Op2;
            int idIndex = 1;
            if (!CheckOperandType(binaryExpr.Op1, SymbolType.REGISTER) 
                && !CheckOperandType(binaryExpr.Op1, SymbolType.REGISTER8)
                && !CheckOperandType(binaryExpr.Op1, SymbolType.NUMBER))
            {
                if (elevateWidth == 4) { finalOp1 = tempService.Request4Bit(idIndex++); }
                else { finalOp1 = tempService.Request8Bit(idIndex++); }
                var impl1 = assignImplService.FindImplements(provider, new AssignExpression
                {
                    Lhs = new SingleVariableExpression { Op = finalOp1 },
                    Rhs = new SingleVariableExpression { Op = binaryExpr.Op1 },
                });
                if (impl1 == null || !impl1.Any()) { return new IOperandCommand[0]; }
                commands.AddRange(impl1);
            }
            if (!CheckOperandType(binaryExpr.Op2, SymbolType.REGISTER)
                && !CheckOperandType(binaryExpr.Op2, SymbolType.REGISTER8)
                && !CheckOperandType(binaryExpr.Op2, SymbolType.NUMBER))
            {
                if (elevateWidth == 4) { finalOp2 = tempService.Request4Bit(idIndex++); }
                else { finalOp2 = tempService.Request8Bit(idIndex++); }
                var impl2 = assignImplService.FindImplements(provider, new AssignExpression
                {
                    Lhs = new SingleVariableExpression { Op = finalOp2 },
                    Rhs = new SingleVariableExpression { Op = binaryExpr.Op2 },
                });
                if (impl2 == null || !impl2.Any()) { return new IOperandCommand[0]; }
                commands.AddRange(impl2);
            }
            implement = findNativeImplement(cloneExpression(binaryExpr, finalOp1, finalOp2), implementations); 
            if (implement == null) { return new IOperandCommand[0]; }
            commands.Add(implement);
            return commands;
        }

        /// <summary>
        /// Returns the instance built by the first candidate, in the order given, that supports the
        /// comparison. Only when every candidate rejects it is the inverse expression offered to
        /// them, in the same order. Returns null when both passes find nothing.
        /// </summary>
        private IOperandCommand findNativeImplement(IBinaryCompareExpression expr, IEnumerable<IOperandCommand> impls)
        {
            foreach (var impl in impls)
            {
                if (impl.Supports(expr))
                {
                    return impl.CreateInstance(expr);
                }
            }
            var inverseExpr = expr.CreateInverseExpression();
            foreach (var impl in impls)
            {
                if (impl.Supports(inverseExpr))
                {
                    return impl.CreateInstance(inverseExpr);
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a new comparison of the same concrete kind as source with the given operands,
        /// leaving source untouched; any kind not listed throws ArgumentException.
        /// </summary>
        protected virtual IBinaryCompareExpression cloneExpression(IBinaryCompareExpression source, Operand op1, Operand op2)
        {
            if (source is BinaryEqualExpression) { return new BinaryEqualExpression { Op1 = op1, Op2 = op2 }; }
            if (source is BinaryGreaterExpression) { return new BinaryGreaterExpression { Op1 = op1, Op2 = op2 }; }
            if (source is BinaryGreaterOrEqualExpression) { return new BinaryGreaterOrEqualExpression { Op1 = op1, Op2 = op2 }; }
            if (source is BinaryLessExpression) { return new BinaryLessExpression { Op1 = op1, Op2 = op2 }; }
            if (source is BinaryLessOrEqualExpression) { return new BinaryLessOrEqualExpression { Op1 = op1, Op2 = op2 }; }
            if (source is BinaryNotEqualExpression) { return new BinaryNotEqualExpression { Op1 = op1, Op2 = op2 }; }
            throw new ArgumentException("unknown comparison expression type");
        }

        /// <summary>
        /// Requests a temporary of targetBit width under the given index. An UNKNOWN operand is
        /// returned as it is, and widths other than 1, 4 or 8 throw ArgumentException.
        /// </summary>
        protected virtual Operand ElevateTo(IServiceProvider provider, int targetBit ,Operand op,int index)
        {
            if (op.Type == SymbolType.UNKNOWN) { return op; }
            var tempService = provider.GetService<ITempRegisterService>();
            switch (targetBit)
            {
                case 1:
                    return tempService.Request1Bit(index, 0);
                case 4:
                    return tempService.Request4Bit(index);
                case 8:
                    return tempService.Request8Bit(index);
                default:
                    throw new ArgumentException("unknown operand type");
            }
        }

        /// <summary>
        /// A null operand matches no type.
        /// </summary>
        protected virtual bool CheckOperandType(Operand op,SymbolType type)
        {
            return op != null && op.Type == type;
        }
    }
}
