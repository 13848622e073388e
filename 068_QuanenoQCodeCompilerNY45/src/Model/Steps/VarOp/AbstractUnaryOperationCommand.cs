/*
 * Base for commands built from a unary operation expression on one operand. Supports accepts any
 * IUnaryOperationExpression whose operand has RequiredTargetType. CreateInstance makes a new
 * instance of the concrete subclass holding that operand. CollectInformation passes the operand to
 * TempRegisterHelper, adding the interrupt call when ParentIsInterrupt is set. CreateNyasmCommand
 * gives subclasses a short way to build a command from mixed int and name arguments.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp
{
    abstract class AbstractUnaryOperationCommand : IOperandCommand, INY45OperandCommand
    {
		public abstract SymbolType RequiredTargetType { get; }
        public Operand TargetOp { get; set; }
        public bool ParentIsInterrupt { get; set; }
        /// <summary>
        /// Uses Activator, so subclasses need a public parameterless constructor. A non-unary ex
        /// gives a null operandEx and a NullReferenceException.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            IUnaryOperationExpression operandEx = ex as IUnaryOperationExpression;
            var result = (AbstractUnaryOperationCommand)Activator.CreateInstance(this.GetType( ));
            result.TargetOp = (operandEx as IUnaryOperationExpression).Op;
            return result;
        }
        public virtual void CollectInformation(IServiceProvider provider)
		{
			IProgramConfig config = provider.GetService<IProgramConfig>( );
			TempRegisterHelper.SetConfigId(this.TargetOp, config);
			if (this.ParentIsInterrupt)
			{
                TempRegisterHelper.SetConfigIdInterrupt(this.TargetOp, config);
			}
		}

		public bool Supports(IExpression target)
		{
			if (!(target is IUnaryOperationExpression)) return false;
			// Only the operand type is checked, not which unary operation it is.
			if ((target as IUnaryOperationExpression).Op.Type != this.RequiredTargetType) return false;
			return true;
		}

		public virtual void Validate(IErrorCollect ec, IServiceProvider provider)
		{
		}

		public abstract INyasmCode Codegen(IServiceProvider provider);

		protected INyasmCode CreateNyasmCommand(string command, params object[] parameters)
		{
			List<INyasmExpression> expList = new List<INyasmExpression>();
			// Example: parameters 5 and "a" give a number expression built from 5 with the fixed
			// arguments 16 and 4, then an identifier "a". Only a boxed int takes the number path;
			// other numeric types go through ToString, and a null argument throws.
			expList.AddRange(parameters.Select(o => {
				if (o is int)
				{
					return new NyasmNumberExpression((int)o, 16, 4);
				}
				else
				{
					return (INyasmExpression)new NyasmIdentifierExpression(o.ToString());
				}
			}));
			return new NyasmCommand(command, expList.ToArray());
		}
	}
}
