/*
 * Places a label in the generated code as a NyasmLabel of RenderFormat.LABEL_PREFIX plus the
 * lowercased Label, which is the operand jump steps target.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	class StepSystemFunctionLabel : StepSystemFunction, INY4plusStep
	{
		private string label = "";

		public bool SupportsNY4plus
		{
			get { return true; }
		}


		public string Label {
			get {
				return label;
			}
			// Lowercasing here keeps stored labels matching the jump step's lowercased lookups.
			// Assigning null throws here.
			set {
				this.label = value.ToLower();
			}
		}
		
		public override void collectInformation(IServiceProvider provider)
		{
		}
		
		public override void validate(IServiceProvider provider)
		{
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			return new NyasmLabel(RenderFormat.LABEL_PREFIX + this.label);
		}
	}
}
