/*
 * Validates every macro from IMacroService in two passes that share one walker, with a different
 * Handler for each pass. The first pass validates each step once for every path kind the macro is
 * used in, rebinding the step's path properties before each run. The second pass then checks each
 * conditional step for branch steps that have no path.
 */
using System;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators {
	class MacroValidator : INy7Validator {
		private IServiceProvider provider;

		public MacroValidator(IServiceProvider provider) {
			this.provider = provider;
		}

		public void Validate(IErrorCollect ec, QCodeProgram prog) {
			var srv = provider.GetService<IMacroService>();
			var walker = new MyVisitor();
			// Step 1: Normal validation for all step in macro
			foreach (var macro in srv.Items) {
				// The handler is reassigned for each macro so that the closure carries the macro
				// currently being walked.
				walker.Handler = (step) => {
					validateStep(ec, step, macro);
				};
				macro.Accept(walker);
			}

			// Step 2: Conditional path validation for all step in each macro (missing path throw error)
			walker.Handler = (step) => {
				if (!(step is StepConditionalBase))
					return;
				validateConditional(ec, step as StepConditionalBase);
			};
			
			foreach (var macro in srv.Items) {
				macro.Accept(walker);
			}

		}
		
		void validateStep(IErrorCollect ec, Step step, QCodeMacro macro) {
			if (macro.UsedInFg) {
				// Each run sets ParentPath and exactly one of FgPath or BgPath and clears the
				// other, so validate sees a single path context. A macro used in all three
				// contexts is validated three times; one used in none is not validated here.
				step.ParentPath = step.FgPath = new QCodePath();
				step.BgPath = null;
				step.validate(ec, provider);
			}
			if (macro.UsedInBg1) {
				step.ParentPath = step.BgPath = new QCodeBgPath1();
				step.FgPath = null;
				step.validate(ec, provider);
			}
			if (macro.UsedInBg2) {
				step.ParentPath = step.BgPath = new QCodeBgPath2();
				step.FgPath = null;
				step.validate(ec, provider);
			}
		}


		void validateConditional(IErrorCollect ec, StepConditionalBase cond) {
			// Err168 is reported once when either branch has steps but no path, even if both
			// branches are missing their paths.
			if ((cond.TruePath == null && cond.TrueSteps != null)
			    || (cond.FalsePath == null && cond.FalseSteps != null)) {
				ec.Add(cond.Location, QCodeErrorId.Err168);
			}
		}


		class MyVisitor: QCodeModelWalker {
			public Action<Step> Handler { get; set; }

			/// <summary>
			/// Handler runs after the base walker has visited the step; a step that is not a Step
			/// reaches it as null.
			/// </summary>
			public override void VisitStep(IQCodeStep step) {
				base.VisitStep(step);
				if (Handler != null)
					Handler(step as Step);
			}
		}
	}
}
