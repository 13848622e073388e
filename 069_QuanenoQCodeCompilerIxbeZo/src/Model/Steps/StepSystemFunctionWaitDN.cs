/*
 * Emits M_QCI_WaitDN with FBG and a thread number, and flags WAITDN in the program configuration.
 * The optional Thread operand is checked only when one is given.
 */
using System;
using System.Collections.Generic;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	class StepSystemFunctionWaitDN : StepSystemFunction, INY4plusStep
	{
		public bool SupportsNY4plus {
			get { return true; }
		}

		public override void collectInformation(IServiceProvider provider)
		{
			IProgramConfigService cfgService = provider.GetService<IProgramConfigService>();
			cfgService.Set(ConfigId.WAITDN);
		}
		
		public override void validate(IServiceProvider provider)
		{
			IErrorCollect errorService = provider.GetService<IErrorCollect>();

			// Thread is optional. When it is null nothing is checked here, and codegen passes 3
			// instead.
			if (Thread != null)
			{
				// Applies the IsThread rule to the operand and copies any resulting errors into
				// the error service.
				ParameterRules.Apply(ParameterRules.IsThread(), Thread)
					.PopulateTo(errorService);
			}
		}
		
		public override INyasmCode codegen(IServiceProvider provider)
		{
			// The first argument is always FBG. The second is 3 when Thread is null, otherwise
			// Thread.NumberValue.
			return new NyasmCommand(
				"M_QCI_WaitDN",
				new INyasmExpression[]
				{
					this.FBG,
					Thread == null ? 3.AsExpression() : Thread.NumberValue.AsExpression()
				});
		}
		
		public Operand Thread { get; set; }

		protected override IEnumerable<PathType> ForbiddenInPaths {
			get {
				return new PathType[] {
					PathType.Init,
					PathType.Clock,
					PathType.ATB1,
					PathType.ATB2,
					PathType.Power,
					PathType.ModOnEvent,
					PathType.ModOffEvent,
					PathType.ENV1OnEvent,
					PathType.ENV1OffEvent
				};
			}
		}
	}
}
