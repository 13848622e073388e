/*
 * Turns an assignment whose right side is a binary operation into multiply commands, for a target
 * that is either a pair of variables or a single one. For a pair, a supplied native implementation
 * is used directly when one supports the expression. Otherwise, operands that are neither
 * registers nor numbers are copied into temporary 4- or 8-bit registers, the native multiply runs
 * on those, and the results are copied back to the targets. A single target is first recast as a
 * high/low pair and sent down the pair path. Temporary indices come from the nextIndex field,
 * which grows with each request on one instance; an empty result means no implementation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
namespace Quaneno.QCode.Compiler
{
    class MultiplyVarOpImplementResolver
    {
		/*
         * 乗算割り当ての場合
         * var op = 変数 * 変数 or 数値 のフォーマットなので、30通りある
         * 
         */
        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression ex, IEnumerable<IOperandCommand> implementations)
        {
            // Non-assignments, and left/right shapes other than the two handled below, give an
            // empty array.
            if (!(ex is AssignExpression))
            {
                return new IOperandCommand[0];
            }
            IExpression lhs = (ex as AssignExpression).Lhs;
            IExpression rhs = (ex as AssignExpression).Rhs;
            if (lhs is MultipleVariableExpression && rhs is IBinaryOperationExpression)
            {
                return find2OpImplements(provider, lhs as MultipleVariableExpression, rhs as IBinaryOperationExpression, implementations);
            }
            if (lhs is SingleVariableExpression && rhs is IBinaryOperationExpression)
            {
                return find1OpImplements(provider, lhs as SingleVariableExpression, rhs as IBinaryOperationExpression, implementations);
            }

            return new IOperandCommand[0];
        }



        private IEnumerable<IOperandCommand> find2OpImplements(IServiceProvider provider, MultipleVariableExpression target, IBinaryOperationExpression source, IEnumerable<IOperandCommand> implements)
        {
            //タイプ1網羅
            //リテラル掲げなどをふくめて24通り。まとめてやる
            //もちろんIMULならそのまま使えるケースもあるので、4通り
            var imul = findNativeImplementation(new AssignExpression() { Lhs = target, Rhs = source }, implements);
            if (imul != null)
            {

                return new[] { imul };
            }
            //それ以外
            var op_assign = provider.GetService<IVariableAssignImplementService>();
            var treq = provider.GetService<ITempRegisterService>();
            // q1 is the first slot and q2 the last slot of the target; in the pairs built by
            // find1OpImplements these are the high half and the low half.
            Operand q1 = target.Operands.First();
            Operand q2 = target.Operands.Last();
            Operand op1 = source.Lhs;
            Operand op2 = source.Rhs;
			//コンパイルエラー2類型だけ除外する
			if(new[]{q1,q2,op1,op2}.Any(op=>CheckOperandType(op,SymbolType.UNKNOWN)||CheckOperandType(op,SymbolType.UNKNOWN_BIT)))
			{
				return new IOperandCommand[0];
			}
			// A numeric literal cannot receive a result, so a NUMBER in either target slot rules
			// the expression out.
			if(CheckOperandType(q1, SymbolType.NUMBER))
			{
				return new IOperandCommand[0];
			}
			if(CheckOperandType(q2, SymbolType.NUMBER))
			{
				return new IOperandCommand[0];
			}
			//対象の動作ビットが何かを特定する
			//リテラル値があればその桁数は無視
            int max_exp_bit = new[]{op1,op2}.Max(o=>o.BitWidth);
            max_exp_bit = max_exp_bit < 4 ? 4 : max_exp_bit;//min 4
            var real_bit = (max_exp_bit == 4 ? 4 : 8); //either 4 or 8
            //register上でされているかチェックする
            List<Operand> ops = new List<Operand>();
			//一次退避する
            foreach(var j_op in new[]{q1,q2,op1,op2})
            {
                // The loop order q1, q2, op1, op2 fixes ops[0] to ops[3]. Each operand that is not
                // a register, an 8-bit register or a number is swapped for a temporary of real_bit
                // width with its own index. Registers keep their place even when their width
                // differs.
                if(!CheckOperandType(j_op,SymbolType.REGISTER)
                && !CheckOperandType(j_op,SymbolType.REGISTER8)
                && !CheckOperandType(j_op,SymbolType.NUMBER))
                {
                    var tmp = ElevateTo(real_bit,j_op,nextIndex++,treq);
                    ops.Add(tmp);
                }
                else
                {
                    ops.Add(j_op);
                }
            }
            //IMULを別にする
            var imulimpl = findNativeImplementation(new AssignExpression(){
                Lhs = new MultipleVariableExpression().Add(ops[0]).Add(ops[1])
                ,Rhs = new MultiplyExpression(){Lhs=ops[2],Rhs=ops[3]}
            },implements);
            //imuliのをリストにいれる
            var ilist = new List<IOperandCommand>();
            // ops holds the original operand wherever no temporary was made, so a difference means
            // op2 must first be loaded into its temporary. The loads are placed before the
            // multiply in ilist: op2 first, then op1.
            if(ops[3]!=op2)
            {
                var xop1 = op_assign.FindImplements(provider,new AssignExpression(){
                    Lhs = new SingleVariableExpression(){
                    Op = ops[3],
                    },
                    Rhs = new SingleVariableExpression(){
                        Op = op2
                    }
                }).ToList();
                // If any copy has no implementation, the whole multiply is dropped with an empty
                // result instead of a partial list.
                if(!xop1.Any()) return new IOperandCommand[0];
                ilist.AddRange(xop1);
            }
            if(ops[2]!=op1)
            {
                var xop2 = op_assign.FindImplements(provider,new AssignExpression(){
                    Lhs = new SingleVariableExpression(){
                    Op = ops[2],
                    },
                    Rhs = new SingleVariableExpression(){
                        Op = op1
                    }
                }).ToList();
                if(!xop2.Any()) return new IOperandCommand[0];
                ilist.AddRange(xop2);
            }

            ilist.Add(imulimpl);
			//最後に戻し
			//べき乗になる場合、8bitが4over（4x2)になるはずなので、その場合の補正を行う
			if(real_bit == 8 && q2.BitWidth == 4 && q1.BitWidth==4 )
			{
				var x2 = op_assign.FindImplements(provider,new AssignExpression(){
					Lhs = new SingleVariableExpression()
					{
						Op=CreateOperand(ops[1].RegisterValue+"l",SymbolType.REGISTER)
					},
					Rhs = new SingleVariableExpression()
					{
						Op = q2
					}
				}).ToList();
				var x1 = op_assign.FindImplements(provider,new AssignExpression(){
					Lhs = new SingleVariableExpression()
					{
						Op=CreateOperand(ops[1].RegisterValue+"h",SymbolType.REGISTER)
					},
					Rhs = new SingleVariableExpression()
					{
						Op = q1
					}
				}).ToList();
				if(x2.Any() && x1.Any())
				{
					ilist.AddRange(x2);
					ilist.AddRange(x1);
				}
				else
				{
					return new IOperandCommand[0];
				}
			}
			else
			{
				// Otherwise the results are copied back from the working registers, q2 from ops[1]
				// first and then q1 from ops[0], skipping slots that were already registers.
				if(ops[1]!=q2)
				{
					var xop6 = op_assign.FindImplements(provider,new AssignExpression(){
						Lhs = new SingleVariableExpression(){
						Op = q2,
						},
						Rhs = new SingleVariableExpression(){
							Op = ops[1]
						}
					}).ToList();
					if(!xop6.Any()) return new IOperandCommand[0];
					ilist.AddRange(xop6);
				}
				if(ops[0]!=q1)
				{
					var xop5 = op_assign.FindImplements(provider,new AssignExpression(){
						Lhs = new SingleVariableExpression(){
						Op = q1,
						},
						Rhs = new SingleVariableExpression(){
							Op = ops[0]
						}
					}).ToList();
					if(!xop5.Any()) return new IOperandCommand[0];
					ilist.AddRange(xop5);
				}
			}

            return ilist;
        }

        private IEnumerable<IOperandCommand> find1OpImplements(IServiceProvider provider, SingleVariableExpression target, IBinaryOperationExpression source, IEnumerable<IOperandCommand> implements)
        {
            // Recasts the single target as a pair and reuses find2OpImplements; the branches below
            // choose the pair from the target's type and the working width.
            Operand op_target = target.Op;
            Operand op1 = source.Lhs;
            Operand op2 = source.Rhs;


			if(CheckOperandType(op_target, SymbolType.NUMBER)){
				return new IOperandCommand[0];
			}

            // Unlike in find2OpImplements, the width is not forced to 4 or 8 here. A maximum of 16
            // matches no branch below and gives an empty result, unless the target is REGISTER8.
            int real_bit = op1.BitWidth > op2.BitWidth ? op1.BitWidth : op2.BitWidth;
            real_bit = real_bit < 4 ? 4 : real_bit; //min 4
            var treq = provider.GetService<ITempRegisterService>();
            var op_assign = provider.GetService<IVariableAssignImplementService>();

            //変数対象がレジスタ8ビットなのに4の時->elevateする
            if(real_bit!=8 && CheckOperandType(op_target, SymbolType.REGISTER8))
            {
                // A register value v becomes the 4-bit registers v plus h as the high slot and v
                // plus l as the low slot.
                var exp = new MultipleVariableExpression().Add(
                        CreateOperand(op_target.RegisterValue + "h",SymbolType.REGISTER)).Add(
                        CreateOperand(op_target.RegisterValue + "l",SymbolType.REGISTER));
                return find2OpImplements(provider, exp
                , source, implements);
            }
            if(real_bit == 8 && CheckOperandType(op_target, SymbolType.REGISTER8))
            {
                // An 8-bit target keeps the low slot, and a new 8-bit temporary takes the high
                // one.
                var exp = new MultipleVariableExpression().Add(
                    treq.Request8Bit(nextIndex++)).Add(op_target);
                return find2OpImplements(provider, exp, source, implements);
            }
            if(real_bit == 8 && op_target.BitWidth!=8)
            {
                // Both slots are temporaries. After the pair multiply succeeds, the low temporary
                // y is assigned to the narrower target, so only the low half of the product
                // reaches it.
                Operand x = treq.Request8Bit(nextIndex++);//temp high
                Operand y = treq.Request8Bit(nextIndex++);
                var r1 =find2OpImplements(provider, new MultipleVariableExpression().Add(x).Add(y), source, implements);
                if(r1.Any())
                {
                    var cx = op_assign.FindImplements(provider, new AssignExpression(){
                        Lhs = new SingleVariableExpression(){Op=op_target},
                        Rhs = new SingleVariableExpression(){Op=y}
                    });
                    if(cx!=null)
                    {
                        var lst = new List<IOperandCommand>();
                        // The copy out of y follows the multiply that fills y.
                        lst.AddRange(r1);lst.AddRange(cx);return lst;
                    }
                }
            }
            else if(real_bit == 4 && op_target.BitWidth == 4)
            {
                Operand x = treq.Request4Bit(nextIndex++);
                // The right side is rebuilt as a MultiplyExpression from the same two operands,
                // with a 4-bit temporary as the high slot and the target as the low slot.
                return find2OpImplements(provider, new MultipleVariableExpression().Add(
                  x).Add(op_target), new MultiplyExpression(){Lhs=op1,Rhs=op2}, implements);
            }
            //片側4bitで他方８ビットとかだめ。
            return new IOperandCommand[0];
        }

        /// <summary>
        /// Returns null when no implementation supports the expression.
        /// </summary>
        private static IOperandCommand findNativeImplementation(IExpression expr, IEnumerable<IOperandCommand> implementations)
        {
            foreach (var impl in implementations)
            {
                if (impl.Supports(expr))
                {
                    return impl.CreateInstance(expr);
                }
            }
            return null;
        }

        /// <summary>
        /// Requests a temporary register of the target bit size for the operand.
        /// If it's possible.
        /// </summary>
        /// <param name="targetBit">Target bit size.</param>
        /// <param name="op">Operand.</param>
        protected virtual Operand ElevateTo(int targetBit, Operand op, int nextIndex, ITempRegisterService regRequester)
        {
            // NUMBER operands pass through unchanged. For the listed types only widths 4 and 8
            // yield a temporary; any other width or type gives null.
            switch(op.Type)
            {
                case SymbolType.NUMBER: return op;
                case SymbolType.REGISTER:
                case SymbolType.REGISTER8:
                case SymbolType.PORT:
                case SymbolType.PIN:
                case SymbolType.PORT_BIT:
                case SymbolType.VARIABLE:
                case SymbolType.REGISTER_BIT:
                    if(targetBit==4)
                    {
                        return regRequester.Request4Bit(nextIndex);
                    }
                    if(targetBit==8)
                    {
                        return regRequester.Request8Bit(nextIndex);
                    }
                    break;
            }
            return null;
        }

		protected virtual bool CheckOperandType(Operand op,SymbolType type)
		{
			// A null operand counts as matching no type.
			if(op != null && op.Type == type)
			{
				return true;
			}
			return false;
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
		/// <summary>
		/// Starts at 1 and is never reset, so temporaries requested through one instance get
		/// increasing indices across all its calls.
		/// </summary>
		int nextIndex = 1;

    }
}
