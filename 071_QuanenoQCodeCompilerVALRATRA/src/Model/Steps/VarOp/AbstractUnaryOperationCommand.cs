/*
 * Base class for operations on a single operand. Supports accepts a unary operation expression
 * whose operand has RequiredTargetType, and CreateInstance builds a new instance of the concrete
 * subclass holding that operand. CollectInformation marks the temporary register halves the
 * operand names, and subclasses supply the type and Codegen. Supports and CreateInstance are not
 * virtual, so subclasses cannot override the matching.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp
{
	abstract class AbstractUnaryOperationCommand : IOperandCommand
	{
		public abstract SymbolType RequiredTargetType
		{
			get;
		}

		public abstract INyasmCode Codegen(IServiceProvider provider);

		public Operand TargetOp
		{
			get;
			set;
		}

		/// <summary>
		/// Requires a public parameterless constructor on the concrete subclass and an expression
		/// that Supports accepted; otherwise this throws.
		/// </summary>
		public IOperandCommand CreateInstance(IExpression expr)
		{
			AbstractUnaryOperationCommand nue = (AbstractUnaryOperationCommand)Activator.CreateInstance(this.GetType());
			nue.TargetOp = (expr as IUnaryOperationExpression).Op;
			return nue;
		}

		public virtual void CollectInformation(IServiceProvider provider)
		{
            // Data-storage operands are checked too, by their register value; operands of other
            // types set no flags.
            if (TargetOp.Type == SymbolType.TemporaryRegister || TargetOp.Type == SymbolType.CompositeTemporaryRegister ||
                TargetOp.Type == SymbolType.DataStorage || TargetOp.Type == SymbolType.DataStorageAddress)
            {
                IProgramConfig config = provider.GetService<IProgramConfig>();
                // A composite name such as "VAROP_TEMP1" sets both halves and a half name sets
                // one, matched ignoring case. Since a name equals at most one of these, the
                // separate TEMP3 test never adds to a TEMP1 or TEMP2 match.
                if (String.Compare(RegisterName.VAROP_TEMP1.ToString(), TargetOp.RegisterValue, true) == 0) { config.Set(ConfigId.VAROP_TEMP1L); config.Set(ConfigId.VAROP_TEMP1H); }
                else if (String.Compare(RegisterName.VAROP_TEMP1L.ToString(), TargetOp.RegisterValue, true) == 0) config.Set(ConfigId.VAROP_TEMP1L);
                else if (String.Compare(RegisterName.VAROP_TEMP1H.ToString(), TargetOp.RegisterValue, true) == 0) config.Set(ConfigId.VAROP_TEMP1H);

                else if (String.Compare(RegisterName.VAROP_TEMP2.ToString(), TargetOp.RegisterValue, true) == 0) { config.Set(ConfigId.VAROP_TEMP2L); config.Set(ConfigId.VAROP_TEMP2H); }
                else if (String.Compare(RegisterName.VAROP_TEMP2L.ToString(), TargetOp.RegisterValue, true) == 0) config.Set(ConfigId.VAROP_TEMP2L);
                else if (String.Compare(RegisterName.VAROP_TEMP2H.ToString(), TargetOp.RegisterValue, true) == 0) config.Set(ConfigId.VAROP_TEMP2H);
                
                if (String.Compare(RegisterName.VAROP_TEMP3.ToString(), TargetOp.RegisterValue, true) == 0) { config.Set(ConfigId.VAROP_TEMP3L); config.Set(ConfigId.VAROP_TEMP3H); }
                else if (String.Compare(RegisterName.VAROP_TEMP3L.ToString(), TargetOp.RegisterValue, true) == 0) config.Set(ConfigId.VAROP_TEMP3L);
                else if(String.Compare(RegisterName.VAROP_TEMP3H.ToString(), TargetOp.RegisterValue, true) == 0) config.Set(ConfigId.VAROP_TEMP3H);
            }
        }

		public bool Supports(IExpression expr)
		{
			if(!(expr is IUnaryOperationExpression)) return false;
			if((expr as IUnaryOperationExpression).Op.Type != RequiredTargetType) return false;
			return true;
		}

		public virtual void Validate(IErrorCollect ec, IServiceProvider provider)
		{
		}
	}
}
