/*
 * Base class for conditions that compare two operands. A prototype instance tests an expression
 * with Supports, and CreateInstance returns a new condition holding the operands. The compiler
 * then calls CollectInformation, Validate and Codegen on that new condition. Each subclass chooses
 * which comparison and operand types it accepts and which command Codegen emits.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional
{
	internal abstract class AbstractBinaryOperandCondition : IOperandCommand
	{
		public Operand Op1 { get; set; }
		public Operand Op2 { get; set; }
		/// <summary>
		/// CreateInstance never sets this or TruePath, yet every Codegen below passes both, so they
		/// must be assigned before Codegen runs.
		/// </summary>
		public INyasmExpression FBG { get; set; }
		public string TruePath { get; set; }

		public abstract bool SupportsNY4plus { get; }

		public bool Supports(IExpression expr)
		{
			if (!(expr is IBinaryCompareExpression))
				return false;
			return Supports(expr as IBinaryCompareExpression);
		}

		protected abstract bool Supports(IBinaryCompareExpression expr);

		public IOperandCommand CreateInstance(IExpression expr)
		{
			// The cast is unchecked, so the expression must already have passed Supports.
			return CreateInstance(expr as IBinaryCompareExpression);
		}

		protected abstract IOperandCommand CreateInstance(IBinaryCompareExpression expr);

		public abstract INyasmCode Codegen(IServiceProvider provider);

		public virtual void CollectInformation(IServiceProvider provider)
		{
			var pconf = provider.GetService<IProgramConfigService>();
			// Each operand can yield several config ids or none. Ids from both operands are
			// flattened and each one is marked set in the program configuration.
			var configIds = new[] { Op1, Op2 }.SelectMany(o => TempRegisterHelper.GetConfigId(o));
			foreach (var id in configIds)
				pconf.Set(id);
		}

		public virtual void Validate(IErrorCollect ec, IServiceProvider provider)
		{
		}
	}
}
