/*
 * Supplies candidate implementations for an "if … jump" comparison. A fixed table of condition
 * commands, one per operand-kind and operator combination, is handed with the expression to
 * BinaryConditionalImplementResolver, which does the matching.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
	using Model;
	using Model.Steps.Impl;
	using Compiler.Model;
	using Service;
	using Util;
	/// <summary>
	/// The table is static and built once per type. Every instance that GetService creates
	/// therefore shares the same 40 command objects. The rows follow the level list above: six
	/// operators (=, &lt;, &lt;=, &gt;, &gt;=, !=) each for register/data, register/register, 8-bit
	/// register/data and 8-bit register/register. Then come equal and not-equal pairs for register
	/// bits, ports, pins, volume and the random sources.
	/// </summary>
	class ConditionalJumpImplementService : IConditionalJumpImplementService
	{
		#region impls
		//CompareOperand
		//syntax: if <var_operand> <ops> <var_var_operand> <jump_tgt>
		//level:  RegEqualData,          RegLessData,          RegLessEqualData,          RegGreaterData,          RegGreaterEqualData,          RegNotEqualData,
		//        RegEqualReg,           RegLessReg,           RegLessEqualReg,           RegGreaterReg,           RegGreaterEqualReg,           RegNotEqualReg,
		//        Reg8EqualData,         Reg8LessData,         Reg8LessEqualData,         Reg8GreaterData,         Reg8GreaterEqualData,         Reg8NotEqualData,
		//        Reg8EqualReg8,         Reg8LessReg8,         Reg8LessEqualReg8,         Reg8GreaterReg8,         Reg8GreaterEqualReg8,         Reg8NotEqualReg8,
		//        RegBitEqualData,       RegBitNotEqualData,   Reg8BitEqualData,          Reg8BitNotEqualData,     PortEqualData,                PortNotEqualData,
		//        PinEqualData,          PinNotEqualData,      VolEqualData,              VolNotEqualData,         RandomLEqualData,             RandomLNotEqualData,
		//        RandomHEqualData,      RandomHNotEqualData,  RandomEqualData,           RandomNotEqualData

		static IEnumerable<IOperandCommand> impls = new IOperandCommand[]{
				new RegEqualDataCondition        (), new RegLessDataCondition        (), new RegLessEqualDataCondition        (),                new RegGreaterDataCondition        (),                new RegGreaterEqualDataCondition        (),                new RegNotEqualDataCondition        (),
				new RegEqualRegCondition         (), new RegLessRegCondition         (), new RegLessEqualRegCondition         (),                new RegGreaterRegCondition         (),                new RegGreaterEqualRegCondition         (),                new RegNotEqualRegCondition         (),
				new Reg8EqualDataCondition       (), new Reg8LessDataCondition       (), new Reg8LessEqualDataCondition       (),                new Reg8GreaterDataCondition       (),                new Reg8GreaterEqualDataCondition       (),                new Reg8NotEqualDataCondition       (),
				new Reg8EqualReg8Condition       (), new Reg8LessReg8Condition       (), new Reg8LessEqualReg8Condition       (),                new Reg8GreaterReg8Condition       (),                new Reg8GreaterEqualReg8Condition       (),                new Reg8NotEqualReg8Condition       (),
				new RegBitEqualDataCondition     (), new RegBitNotEqualDataCondition (), new Reg8BitEqualDataCondition        (),                new Reg8BitNotEqualDataCondition   (),                new PortEqualDataCondition              (),                new PortNotEqualDataCondition              (),
				new PinEqualDataCondition        (), new PinNotEqualDataCondition    (), new VolEqualDataCondition            (),                new VolNotEqualDataCondition       (),                new RandomLEqualDataCondition           (),                new RandomLNotEqualDataCondition           (),
				new RandomHEqualDataCondition    (), new RandomHNotEqualDataCondition(), new RandomEqualDataCondition         (),                new RandomNotEqualDataCondition    ()
			};
		#endregion
		/// <summary>
		/// The provider is passed through so the resolver can query other services. The result is
		/// whatever the resolver returns for this expression and table.
		/// </summary>
		public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression compareExpr)
		{
			return new BinaryConditionalImplementResolver().FindImplements(provider, compareExpr, impls);
		}
	}
}
