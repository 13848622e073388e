/*
 * Supplies the loading code for a switch on a random value, while StepSwitchBase handles the rest.
 * The RANDOM option mask decides both the validation errors and whether the switch counts as over
 * 16 paths.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps {
	class StepSwitchRandom : StepSwitchBase {
		/// <summary>
		/// Stays true until collectInformation sees a mask of 15 or less, so Over16Paths reads true
		/// before that pass.
		/// </summary>
		private bool over16 = true;

		protected override bool Over16Paths{
			get {
				return this.over16;
			}
		}

		public override void collectInformation(IServiceProvider provider) {
			IOptionService os = provider.GetService<IOptionService>();
			base.collectInformation(provider);
			if (os.Random <= 15) {
				this.over16 = false;
			}
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider) {
			IOptionService os = provider.GetService<IOptionService>();
			if (os.Random == 0) {
				//! Error 426 : Null RANDOM mask using.
				ec.Add(this.Location, QCodeErrorId.Error426);
			}
			// A mask allows mask + 1 paths: mask 3 with 5 paths reports Error427, while mask 3
			// with 4 paths passes.
			if (os.Random + 1 < this.Paths.Count) {
				//! Error 427 : RANDOM mask specify a not-existing path
				ec.Add(this.Location, QCodeErrorId.Error427);
			}
			base.validate(ec, provider);
		}

		/// <summary>
		/// Calls GET_RANDOM, stores RPT0 into ROD1 and leaves RPT1 in the accumulator; the low-byte
		/// method reads ROD1 back, so it depends on this code having run first.
		/// </summary>
		protected override INyasmCode renderLoadHighByteToAcc(IServiceProvider provider) {
			return new NyasmCodeCollection()
				.AddCode(new NyasmCommand("GET_RANDOM"))
				.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, CodegenHelper.AsExpression("RPT0")))
				.AddCode(new NyasmCommand(AsmCommandNY45.MVAM, CodegenHelper.AsExpression("ROD1")))
				.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, CodegenHelper.AsExpression("RPT1")));
		}

		protected override INyasmCode renderLoadLowByteToAcc(IServiceProvider provider) {
			return new NyasmCommand(AsmCommandNY45.MVMA, CodegenHelper.AsExpression("ROD1"));
		}

		/// <summary>
		/// The single-value form takes only RPT0 after GET_RANDOM.
		/// </summary>
		protected override INyasmCode renderLoadToAcc(IServiceProvider provider) {
			return new NyasmCodeCollection()
				.AddCode(new NyasmCommand("GET_RANDOM"))
				.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, CodegenHelper.AsExpression("RPT0")));
		}
	}
}
