/*
 * Holds a fixed list of conditional-jump command implementations and hands it, with the comparison
 * expression, to a BinaryConditionalImplementResolver, which picks the candidates. The list covers
 * register, Reg8, bit, port, pin, Vol and Random comparisons against data or another register.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY6.Services.impls
{
	class ConditionalJumpImplementService : IConditionalJumpImplementService
	{
		/// <summary>
		/// Static, so the instances are created once and shared by every service instance and every
		/// FindImplements call.
		/// </summary>
		private static IEnumerable<IOperandCommand> impls = new IOperandCommand[] { 
			new RegEqualDataCondition(),
			new RegNotEqualDataCondition(),
			new RegLessDataCondition(),
			new RegLessEqualDataCondition(),
			new RegGreaterDataCondition(),
			new RegGreaterEqualDataCondition(),
			new RegEqualRegCondition(),
			new RegNotEqualRegCondition(),
			new RegLessRegCondition(),
			new RegLessEqualRegCondition(),
			new RegGreaterRegCondition(),
			new RegGreaterEqualRegCondition(),
			new Reg8EqualDataCondition(),
			new Reg8NotEqualDataCondition(),
			new Reg8LessDataCondition(),
			new Reg8LessEqualDataCondition(),
			new Reg8GreaterDataCondition(),
			new Reg8GreaterEqualDataCondition(),
			new Reg8EqualReg8Condition(),
			new Reg8NotEqualReg8Condition(),
			new Reg8LessReg8Condition(),
			new Reg8LessEqualReg8Condition(),
			new Reg8GreaterReg8Condition(),
			new Reg8GreaterEqualReg8Condition(),
			new RegBitEqualDataCondition(),
			new RegBitNotEqualDataCondition(),
			new Reg8BitEqualDataCondition(),
			new Reg8BitNotEqualDataCondition(),
			new PortEqualDataCondition(),
			new PortNotEqualDataCondition(),
			new PinEqualDataCondition(),
			new PinNotEqualDataCondition(),
			new VolEqualDataCondition(),
			new VolNotEqualDataCondition(),
			new RandomLEqualDataCondition(),
			new RandomLNotEqualDataCondition(),
			new RandomHEqualDataCondition(),
			new RandomHNotEqualDataCondition(),
			new RandomEqualDataCondition(),
			new RandomNotEqualDataCondition()
		};


		public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression compareExpr)
		{
			// A new resolver is made per call, and the result depends on whatever that resolver
			// selects from the shared list.
			return new BinaryConditionalImplementResolver().FindImplements(provider, compareExpr, ConditionalJumpImplementService.impls);
		}
	}
}
