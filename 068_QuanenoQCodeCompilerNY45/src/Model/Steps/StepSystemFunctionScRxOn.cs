/*
 * Emits a system function command whose name depends on the configured serial control mode, and is
 * valid only when the SERIAL_CONTROL option is set. The step also declares the interrupt and court
 * path types as forbidden.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
	class StepSystemFunctionScRxOn : StepSystemFunction, IUsageRestrictedStep
	{
		public StepSystemFunctionScRxOn()
		{
		}

		public override void collectInformation(IServiceProvider provider)
		{
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			var optionService = provider.GetService<IOptionService>();
			// Without SERIAL_CONTROL, the step is reported with REQUIRE_OPTION, naming the option
			// by its QCode text.
			if (!optionService.IsOptionSet(OptionId.SERIAL_CONTROL))
			{
				ec.Add(this.Location, QCodeErrorId.REQUIRE_OPTION, OptionId.SERIAL_CONTROL.QcText());
			}
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			var optionService = provider.GetService<IOptionService>();
			if (SerialControlMode.MICRONBASIC.Equals(optionService.SerialControlMode))
			{
				return new NyasmCommand("M_ScRx_On");
			}
			else if (SerialControlMode.QCI.Equals(optionService.SerialControlMode))
			{
				return new NyasmCommand("M_QCI_RxOn");
			}
			else
			{
				// A mode other than MICRONBASIC or QCI throws ArgumentException during code
				// generation.
				throw new ArgumentException("should not reach here");
			}
		}

		protected override IEnumerable<PathType> ForbiddenPaths
		{
			// Each read returns a new array holding INTERRUPT and COURT.
			get { return new PathType[] { PathType.INTERRUPT, PathType.COURT }; }
		}
	}
}
