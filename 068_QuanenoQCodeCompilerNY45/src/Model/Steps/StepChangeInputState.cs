/*
 * Handles a step that switches to a named input state. Validation checks the name with
 * IInputStateService and rejects the step inside an interrupt, reference counting registers the
 * use with the same service, and code generation emits an Input_State command carrying the state's
 * id from IElementIdService.
 */
using System;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
	class StepChangeInputState : Step
	{
		public string StateName { get; set; }

		public StepChangeInputState()
		{
			this.StateName = "";
			this.Type = StepType.TYPE_INPUT_STATE;
		}

		public override void collectInformation(IServiceProvider provider)
		{
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			var service = provider.GetService<IInputStateService>();
			if (!service.Contains(this.StateName))
			{
				ec.Add(this.Location, QCodeErrorId.NAME_IS_UNDEFINED, this.StateName);
			}
			else
			{
				// The interrupt check runs only when the name is known, so an undefined name
				// yields a single error.
				if (this.InInterrupt)
				{
					ec.Add(this.Location, QCodeErrorId.FORBIDDEN_STEP_IN_PATH, "input state");
				}
			}
		}

		public override void calcRefCount(IServiceProvider provider)
		{
			base.calcRefCount(provider);
            var service = provider.GetService<IInputStateService>();
			service.AddRefCount(StateName, provider);
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			var service = provider.GetService<IElementIdService>();
            return new NyasmCommand("Input_State", CodegenHelper.AsExpression(service.GetInputStateId(StateName)));
		}
	}
}
