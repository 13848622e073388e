/*
 * Maps Interval to a level code for M_QCI_BtIntSet. validate accepts only 0.256, 0.512 and 1.024,
 * and codegen turns them into 1, 2 and 4.
 */
using System;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	class StepSystemFunctionInt : StepSystemFunction
	{
		public override void collectInformation(IServiceProvider provider)
		{
		}
		
		public override void validate(IServiceProvider provider)
		{
			IErrorCollect errorService = provider.GetService<IErrorCollect>();
			
			float value = interval;
			// This uses exact float equality, so the value must be the same float as the literal.
			// The default 0.125 is rejected, so Interval has to be set.
			if (value != 0.256f && value != 0.512f && value != 1.024f)
				errorService.Add(this.Location, QCodeErrorId.IncorrectParameter);

		}
		
		public override INyasmCode codegen(IServiceProvider provider)
		{
			
			// Any value other than 0.256 and 0.512 ends up as 4, including 1.024.
			int intlevel;
			float value = interval;
			if (value == 0.256f)
				intlevel = 1;
			else if (value == 0.512f)
				intlevel = 2;
			else
				intlevel = 4;
			
			return
				new NyasmCommand("M_QCI_BtIntSet",
				                 new INyasmExpression[] {intlevel.AsExpression()});
		}
		
		private float interval = 0.125f;

		public float Interval {
			get {
				return interval;
			}
			set {
				this.interval = value;
			}
		}
	}
}
