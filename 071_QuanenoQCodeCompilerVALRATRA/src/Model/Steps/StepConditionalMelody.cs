using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
	// Step: if(m(m-file))
	// Format: 1-operands
	// Syntax: if(m <op>) { }
	// Path: x/a/f/m/s/d type

	internal class StepConditionalMelody : StepConditionalBase
	{
		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			base.validate(ec, provider);

			var pc = provider.GetService<IProgramConfig>();
			provider.GetService<IOptionService>();

			// Reports PlayM as an undefined resource when nothing under CompositeConfigId.PLAYM is
			// set.
			if (!pc.IsAnySet(CompositeConfigId.PLAYM))
				ec.Add(this.Location, QCodeErrorId.RESOURCE_NOT_DEFINED, "PlayM");
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			var nyasmCode = new NyasmCodeCollection();

			// FBG goes first, then the true path converted into jump parameters.
			nyasmCode.AddCode(new NyasmCommand("M_QCI_JmpMidPlay", new INyasmExpression[] { FBG }.Concat(PathUtils.ConvertToPathParameter(provider, TruePath.Text)).ToArray()));
			codegenFalsePath(nyasmCode, provider);

			return nyasmCode; 
		}

		protected override IEnumerable<PathType> ForbiddenInPaths
		{
			get
			{
				yield return PathType.I;
				yield return PathType.II;
				yield return PathType.III;
				yield return PathType.IV;
				yield return PathType.V;
				yield return PathType.Body;
			}
		}
	}
}
