/*
 * Represents a repeated group of steps and carries each compiler pass down to its children:
 * resolve, reference counting, information collection, validation and code generation all recurse
 * into Steps. The FgPath and BgPath setters push the enclosing path onto the children, and the
 * children's own passes then use it. collectInformation records in the shared IProgramConfig which
 * context (foreground, BG1 or BG2) needs a loop register, and validation limits Repeat to 1–15.
 * Code generation either inlines the body once, unrolls it inside a macro, or wraps it in a
 * counted loop that uses the loop register page of the current context.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps {
	class StepSetMacro : Step {
		/// <summary>
		/// Repeat starts at 1, so a macro that never sets it emits its body once inline.
		/// </summary>
		public StepSetMacro() {
			this.Repeat = 1;
			this.Steps = new List<Step>();
			this.Type = StepType.TYPE_SET_MACRO;
		}

		/// <summary>
		/// Child steps in source order; the setter is private so the list object stays the same,
		/// but callers fill it through Add.
		/// </summary>
		public List<Step> Steps {
			get;
			private set;
		}

		public int Repeat {
			get;
			set;
		}

		public override QCodePath FgPath {
			get {
				return base.FgPath;
			}
			// Also assigns the path to every child already in Steps; steps added after the
			// assignment keep whatever path they had. Steps is null only if this setter runs
			// before the constructor body creates the list.
			set {
				base.FgPath = value;
				if (this.Steps != null) {
					this.Steps.ForEach(o => o.FgPath = value);
				}
			}
		}

		public override QCodeBgPath BgPath {
			get {
				return base.BgPath;
			}
			// Same propagation as FgPath, for the background path.
			set {
				base.BgPath = value;
				if (this.Steps != null) {
					this.Steps.ForEach(o => o.BgPath = value);
				}
			}
		}

		/// <summary>
		/// Only the children are resolved; base.resolve is not called here.
		/// </summary>
		public override void resolve(IServiceProvider provider) {
			foreach (Step step in Steps) {
				step.resolve(provider);
			}
		}

		public override void calcRefCount(IServiceProvider provider) {
			base.calcRefCount(provider);
			foreach (Step step in Steps) {
				step.calcRefCount(provider);
			}
		}

		public override void collectInformation(IServiceProvider provider) {
			IProgramConfig conf = provider.GetService<IProgramConfig>();
			IOptionService op = provider.GetService<IOptionService>();
			IPathService ps = provider.GetService<IPathService>();
			// Marks which loop register this loop needs. BG1 and BG2 contexts are checked first,
			// then a subroutine body, which may run in several contexts and so sets a flag for
			// each UsedIn flag StepSubroutine.collectInformation has recorded so far. Any other
			// foreground path sets the foreground flag.
			if (this.IsBg1) {
				conf.hasBg1Loop = true;
			} else if (this.IsBg2) {
				conf.hasBg2Loop = true;
			} else if (this.FgPath is QCodeSubroutine) {
				QCodeSubroutine qcs = (QCodeSubroutine)this.FgPath;
				if (qcs.UsedInBg1) {
					conf.hasBg1Loop = true;
				}
				if (qcs.UsedInBg2) {
					conf.hasBg2Loop = true;
				}
				if (qcs.UsedInFg) {
					conf.hasFgLoop = true;
				}
			}
			else {
				conf.hasFgLoop = true;
			}

			foreach (Step step in Steps) {
				step.collectInformation(provider);
				if (step is StepPath) {
					StepPath sp = step as StepPath;
					// Outside NY64, a child jump to a foreground path from a foreground context
					// marks the target by where it is entered from: a path named 'interrupt' (case
					// and surrounding spaces ignored, e.g. ' Interrupt ') sets UsedInInterrupt,
					// any other name sets UsedNormally.
					if (op.ChipFamily != ChipFamily.NY64 && ps.ContainsFgPath(sp.Name) && !this.IsBg) {
						QCodePath p = ps.GetFgPath(sp.Name);
						if ("interrupt".Equals(this.FgPath.Name.ToLower().Trim())) {
							p.UsedInInterrupt = true;
						}
						else {
							p.UsedNormally = true;
						}
					}
				}
			}
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider) {

			// Accepts 1 to 15 only; 0 or 16 report Error432 at this step's location.
			if (this.Repeat > 15 || this.Repeat < 1) {
				//! 432 : Repeat time should be between 1 and 15
				ec.Add(this.Location, QCodeErrorId.Error432);
			}

			//! 165 : Can not contains branch composite
			foreach (Step step in Steps) {
				// Children are validated first, then any conditional child that contains a
				// composite is reported at the child's own location.
				step.validate(ec, provider);
				if (step is StepConditionalBase) {
					StepConditionalBase scb = step as StepConditionalBase;
					if (scb.ContainsComposite) {
						ec.Add(scb.Location, QCodeErrorId.Error165);
					}
				}
			}
		}

		public override INyasmCode codegen(IServiceProvider provider) {
			IOptionService op = provider.GetService<IOptionService>();
			NyasmCodeCollection fragment = new NyasmCodeCollection();
			string macro_label;
			// Repeat 0 yields an empty fragment and 1 inlines the body once with no label; larger
			// values loop.
			switch (this.Repeat) {
				case 0:
					return fragment;

				case 1:
					foreach (Step s in Steps) {
						fragment.AddCode(s.codegen(provider));
					}
					return fragment;
				default:
					// Inside a macro the body is unrolled: Repeat 3 emits the children's code
					// three times back to back, with no label or loop register.
					if (this.InMacro) {
						for (int i = 0; i < this.Repeat; i++) {
							foreach (Step s in Steps) {
								fragment.AddCode(s.codegen(provider));
							}
						}
						return fragment;
					}

					// Each loop gets a fresh id so its label is unique, then the label is
					// formatted for background or foreground paths.
					macro_label = "MACRO_LOOP" + StepIdCounter.GetId();

					macro_label = IsBg ? RenderFormat.FormatBgPathLabel(macro_label) : RenderFormat.FormatPathLabel(macro_label);

					// Each context follows one pattern: select its loop page, store Repeat into
					// its loop register with MVLA and MVAM, place the label, emit the body between
					// group markers, reselect the page and DECM the register, then branch back to
					// the label. NY64 branches with MVMA plus CAJNE against 0; other families use
					// a single JMNZ.
					if (this.IsBg1) {
						fragment.AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPage.BG1_LOOP_PAGE.AsExpression()))
							.AddCode(new NyasmCommand(AsmCommandNY45.MVLA, new NyasmLow0Expression(CodegenHelper.AsExpression(this.Repeat))))
							.AddCode(new NyasmCommand(AsmCommandNY45.MVAM, RegisterName.BG1_LOOP.AsExpression()))
							.AddCode(new NyasmLabel(macro_label))
							.AddCode(NyasmBeginGroupCode.Instance);
						foreach (Step s in Steps) {
							fragment.AddCode(s.codegen(provider));
						}
						fragment.AddCode(NyasmEndGroupCode.Instance)
							.AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPage.BG1_LOOP_PAGE.AsExpression()))
							.AddCode(new NyasmCommand(AsmCommandNY45.DECM, RegisterName.BG1_LOOP.AsExpression()));
						if (op.ChipFamily == ChipFamily.NY64) {
							fragment.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, "BG1_LOOP".AsExpression()));
							fragment.AddCode(new NyasmCommand(AsmCommandNY45.CAJNE, CodegenHelper.AsExpression(0), macro_label.AsExpression()));
						} else {
							fragment.AddCode(new NyasmCommand(AsmCommandNY45.JMNZ, "BG1_LOOP".AsExpression(), macro_label.AsExpression()));
						}
					}
					else if (this.IsBg2) {
						// BG2 uses its own page and register, so a BG2 loop leaves the BG1 and
						// foreground counters untouched.
						fragment.AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPage.BG2_LOOP_PAGE.AsExpression()))
							.AddCode(new NyasmCommand(AsmCommandNY45.MVLA, new NyasmLow0Expression(CodegenHelper.AsExpression(this.Repeat))))
							.AddCode(new NyasmCommand(AsmCommandNY45.MVAM, CodegenHelper.AsExpression("BG2_LOOP")))
							.AddCode(new NyasmLabel(macro_label))
							.AddCode(NyasmBeginGroupCode.Instance);
						foreach (Step s in Steps) {
							fragment.AddCode(s.codegen(provider));
						}
						fragment.AddCode(NyasmEndGroupCode.Instance)
							.AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPage.BG2_LOOP_PAGE.AsExpression()))
							.AddCode(new NyasmCommand(AsmCommandNY45.DECM, "BG2_LOOP".AsExpression()));
						if (op.ChipFamily == ChipFamily.NY64) {
							fragment.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, CodegenHelper.AsExpression("BG2_LOOP")));
							fragment.AddCode(new NyasmCommand(AsmCommandNY45.CAJNE, CodegenHelper.AsExpression(0), macro_label.AsExpression()));
						}
						else {
							fragment.AddCode(new NyasmCommand(AsmCommandNY45.JMNZ, CodegenHelper.AsExpression("BG2_LOOP"), macro_label.AsExpression()));
						}
					}
					else {
						// Anything not in BG1 or BG2 uses the FG_LOOP page and register.
						fragment.AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPage.FG_LOOP_PAGE.AsExpression()))
							.AddCode(new NyasmCommand(AsmCommandNY45.MVLA, new NyasmLow0Expression(CodegenHelper.AsExpression(this.Repeat))))
							.AddCode(new NyasmCommand(AsmCommandNY45.MVAM, CodegenHelper.AsExpression("FG_LOOP")))
							.AddCode(new NyasmLabel(macro_label))
							.AddCode(NyasmBeginGroupCode.Instance);
						foreach (Step s in Steps) {
							fragment.AddCode(s.codegen(provider));
						}
						fragment.AddCode(NyasmEndGroupCode.Instance)
							.AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPage.FG_LOOP_PAGE.AsExpression()))
							.AddCode(new NyasmCommand(AsmCommandNY45.DECM, CodegenHelper.AsExpression("FG_LOOP")));
						if (op.ChipFamily == ChipFamily.NY64) {
							fragment.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, "FG_LOOP".AsExpression()));
							fragment.AddCode(new NyasmCommand(AsmCommandNY45.CAJNE, CodegenHelper.AsExpression(0), macro_label.AsExpression()));
						} else {
							fragment.AddCode(new NyasmCommand(AsmCommandNY45.JMNZ, CodegenHelper.AsExpression("FG_LOOP"), macro_label.AsExpression()));
						}
					}
					return fragment;
			}
		}
	}
}
