/*
 * Reports error Err225 on any macro whose steps lead back to that same macro. The visitor follows
 * nested macro calls, unknown-step targets, repeat sets and conditional branch targets. Validate
 * gives each macro its own MacroStepVisitor, so the depth counter and IsUsed flag never carry over
 * from one macro's check to the next. A referenced macro matches when its name equals the checked
 * macro's name, compared case-insensitively. Recursion stops ten levels deep, so a loop among
 * other macros that never returns to the checked one still ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA.Validators;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators {
	class MacroCyclicExpandValidator : INy7Validator {
		public void Validate(IErrorCollect ec, Quaneno.QCode.Compiler.VALRATRA.Model.QCodeProgram prog) {
			foreach (var macro in prog.Macros.Select(o => o.Value)) {
				validateMacro(macro, ec, prog);
			}
		}

		private void validateMacro(QCodeMacro macro, IErrorCollect ec, QCodeProgram prog) {
			MacroStepVisitor visitor = new MacroStepVisitor(macro, prog.Context.ServiceProvider);
			visitor.Visit(macro.StepsImpl);
			if (visitor.IsUsed) {
				ec.Add(macro.Location, QCodeErrorId.Err225);
			}
		}

		class MacroStepVisitor {
			private IServiceProvider provider;
			private readonly QCodeMacro macro;
			private List<QCodeMacro> visitedMacros = new List<QCodeMacro>();
			/// <summary>
			/// Cap on nested Visit calls, counting the macro's own step list as level one; a
			/// self-reference that is reachable only below level ten is not found.
			/// </summary>
			private int maxDepth = 10;
			private int currentDepth;

			public MacroStepVisitor(QCodeMacro macro, IServiceProvider provider) {
				this.macro = macro;
				this.provider = provider;
			}

			public bool IsUsed { get; private set; }

			public void Visit(IEnumerable<Step> steps) {
				// When the depth cap stops a visit, the count is lowered before the early return.
				currentDepth++;
				if (currentDepth > maxDepth) {
					currentDepth--;
					return;
				}

				foreach (var step in steps) {
					if (step is StepMacro) {
						var st = provider.GetService<IMacroResolver>().GetMacro(step.Name);
						// On a match the flag is set and the branch is not descended into, because
						// the checked macro's own body is already being walked.
						if (string.Compare(st.Name, macro.Name, true) == 0) {
							IsUsed = true;
							continue;
						}
						Visit(st.StepsImpl);
					} else if (step is StepUnknown) {
						// A resolved unknown step is wrapped in a one-element list so the same
						// recursion handles it; a null target is skipped.
						var st = (step as StepUnknown).TargetStep;
						if (st != null)
							Visit(new[] { st });
					} else if (step is StepRepeatSet) {
						Visit((step as StepRepeatSet).Steps);
					} else if (step is StepConditionalBase) {
						var chkMacro = (step as StepConditionalBase);
						// A missing branch path becomes an empty string so the checks below skip
						// it; a path text counts as a macro reference only when the resolver knows
						// that name.
						var truePath = (chkMacro.TruePath == null) ? string.Empty : chkMacro.TruePath.Text;
						var falsePath = (chkMacro.FalsePath == null) ? string.Empty : chkMacro.FalsePath.Text;
						var resolver = provider.GetService<IMacroResolver>();
						if (!string.IsNullOrEmpty(truePath) && resolver.Contains(truePath)) {
							var st = resolver.GetMacro(truePath);
							if (string.Compare(st.Name, macro.Name, true) == 0) {
								IsUsed = true;
							} else {
								Visit(st.StepsImpl);
							}
						}

						if (!string.IsNullOrEmpty(falsePath) && resolver.Contains(falsePath)) {
							var st = resolver.GetMacro(falsePath);
							if (string.Compare(st.Name, macro.Name, true) == 0) {
								IsUsed = true;
								continue;
							}
							Visit(st.StepsImpl);
						}
					}
				}

				// Restores the level on normal exit so sibling steps visited after this call see
				// the depth they started with.
				currentDepth--;
			}
		}
	}
}
