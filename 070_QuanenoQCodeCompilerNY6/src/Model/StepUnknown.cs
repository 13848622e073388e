/*
 * Stands for a step named in the source whose kind is not yet known. Once Resolve runs, it
 * forwards calls to a concrete step, chosen by looking up the lowercased name in a series of
 * services. Resolve must run before calcRefCount, validate, collectInformation and codegen, since
 * these all delegate to that target step. Before resolution, or when no lookup creates a step,
 * validate reports an invalid step name and codegen throws. The path and macro properties read
 * from the target when there is one, and writes go to both the target and this step.
 */
using System;

using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model {
	internal class StepUnknown : Step {
		/// <summary>
		/// Null until Resolve creates a step for the name; it stays null when no branch there
		/// creates one.
		/// </summary>
		private Step targetStep;
		public StepUnknown() {
			Type = StepType.UNKNOWN;
		}

		public Step TargetStep {
			get { return targetStep; }
		}
		/// <summary>
		/// Reads the target's path when resolved, otherwise the value held on this step itself.
		/// </summary>
		public override Quaneno.QCode.Compiler.NY6.Model.Paths.QCodePath FgPath {
			get {
				if (targetStep != null) return targetStep.FgPath;
				return base.FgPath;
			}
			// Setting both keeps the local copy in step with the target, so the value stays the
			// same if it is later read without a target.
			set {
				if (targetStep != null) targetStep.FgPath = value;
				base.FgPath = value;
			}
		}

		public override Quaneno.QCode.Compiler.NY6.Model.Paths.QCodeBgPath BgPath {
			get {
				if (targetStep != null) return targetStep.BgPath;
				return base.BgPath;
			}
			set {
				if (targetStep != null) targetStep.BgPath = value;
				base.BgPath = value;
			}
		}

		public override Quaneno.QCode.Compiler.NY6.Model.Paths.QCodeMacro Macro {
			get {
				if (targetStep != null) return targetStep.Macro;
				return base.Macro;
			}
			set {
				if (targetStep != null) targetStep.Macro = value;
				base.Macro = value;
			}
		}

		/// <summary>
		/// Reports the target's sentence support once resolved, otherwise the base default.
		/// </summary>
		public override bool SupportsSentence {
			get {
				if (targetStep != null) return targetStep.SupportsSentence;
				return base.SupportsSentence;
			}
		}

		/// <summary>
		/// Before resolution, or for an unmatched name, nothing is counted.
		/// </summary>
		public override void calcRefCount(IServiceProvider provider) {
			if (targetStep != null) targetStep.calcRefCount(provider);
		}

		/// <summary>
		/// An unresolved name is reported with its original spelling, not the lowercased form used
		/// for lookup.
		/// </summary>
		public override void validate(IErrorCollect ec, IServiceProvider serviceProvider) {
			if (targetStep == null) {
				ec.Add(this.Location, QCodeErrorId.Invalid_step_name_XXXXXX, this.Name);
			} else {
				targetStep.validate(ec, serviceProvider);
			}
		}

		public void Resolve(IServiceProvider provider) {
			var inStates = provider.GetService<IInputStateService>();
			var outStates = provider.GetService<IOutputStateService>();
			var asms = provider.GetService<IAsmService>();
			var subrs = provider.GetService<ISubroutineService>();
			var macros = provider.GetService<IMacroService>();
			var sentences = provider.GetService<ISentenceService>();
			var paths = provider.GetService<IPathService>();
			var actMks = provider.GetService<IActionMarkStateService>();
			var melodyMks = provider.GetService<IMelodyMarkStateService>();
			var noteOnMks = provider.GetService<INoteOnStateService>();
			var labels = provider.GetService<ILabelService>();
			var vfs = provider.GetService<IVoiceFileService>();

			// Lookups use the lowercased name, so "Foo" and "foo" resolve alike. The first service
			// in this order that knows the name wins, so a name defined both as an input state and
			// as a macro becomes a StepChangeInputState.
			var thiz = Name.ToLower();
			if (inStates.Exists(thiz)) {
				// Each new step receives this step's paths and location, so anything it reports
				// refers back to where the name appeared.
				targetStep = new StepChangeInputState() { StateName = thiz, FgPath = this.FgPath, BgPath = this.BgPath, Location = this.Location };
			} else if (outStates.Exists(thiz)) {
				targetStep = new StepChangeOutputState() { StateName = thiz, FgPath = this.FgPath, BgPath = this.BgPath, Location = this.Location };
			} else if (asms.Exists(thiz)) {
				targetStep = new StepAsm() { Name = thiz, FgPath = this.FgPath, BgPath = this.BgPath, Location = this.Location };
			} else if (subrs.Exists(thiz)) {
				targetStep = new StepSubroutine() { Name = thiz, FgPath = this.FgPath, BgPath = this.BgPath, Location = this.Location };
			} else if (macros.Exists(thiz)) {
				targetStep = new StepMacro() { Name = thiz, FgPath = this.FgPath, BgPath = this.BgPath, Location = this.Location };
			} else if (sentences.Exists(thiz)) {
				targetStep = new StepSystemFunctionPlayS() { SentenceName = thiz, FgPath = this.FgPath, BgPath = this.BgPath, Location = this.Location };
			} else if (paths.Exists(thiz, ThreadType.FG)) {
				targetStep = new StepPath() { Name = thiz, FgPath = this.FgPath, BgPath = this.BgPath, Location = this.Location };
			} else if (paths.Exists(thiz, ThreadType.BG1) || paths.Exists(thiz, ThreadType.BG2)) {
				targetStep = new StepBgPath() { Name = thiz, FgPath = this.FgPath, BgPath = this.BgPath, Location = this.Location };
			} else if (actMks.Exists(thiz)) {
				targetStep = new StepChangeActionmarkState() { Name = thiz, FgPath = this.FgPath, BgPath = this.BgPath, Location = this.Location };
			} else if (melodyMks.Exists(thiz)) {
				targetStep = new StepChangeMelodymarkState() { Name = thiz, FgPath = this.FgPath, BgPath = this.BgPath, Location = this.Location };
			} else if (noteOnMks.Exists(thiz)) {
				targetStep = new StepChangeNoteOnState() { Name = thiz, FgPath = this.FgPath, BgPath = this.BgPath, Location = this.Location };
			} else if (labels.Exists(thiz)) {
				targetStep = new StepSystemFunctionJumpLabel() { Name = thiz, FgPath = this.FgPath, BgPath = this.BgPath, Location = this.Location };
			} else if (vfs.Exists(thiz)) {
				var vf = vfs.Get(thiz);
				var label = vf.Label;
			}
			// Copying the type makes this step report the resolved kind. The macro is taken from
			// base.Macro because this.Macro would now read the value back from the target itself.
			if (targetStep != null) {
				this.Type = targetStep.Type;
				targetStep.Macro = base.Macro;
			}
		}

		/// <summary>
		/// Collection is skipped entirely when the name did not resolve.
		/// </summary>
		public override void collectInformation(IServiceProvider serviceProvider) {
			if (targetStep != null) {
				targetStep.collectInformation(serviceProvider);
			}
		}

		/// <summary>
		/// All generated code comes from the resolved step; an unresolved step throws instead of
		/// producing code.
		/// </summary>
		public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen(IServiceProvider serviceProvider) {
			if (targetStep == null) throw new Exception("The method or operation is not implemented.");
			return targetStep.codegen(serviceProvider);
		}


		/// <summary>
		/// Short-circuiting means an unresolved step is never reported as forbidden in any path.
		/// </summary>
		public override bool IsForbiddenIn(IQCodePath path, IServiceProvider provider) {
			return targetStep != null && targetStep is Step && ((IUsageRestrictedStep)targetStep).IsForbiddenIn(path, provider);
		}

	}
}
