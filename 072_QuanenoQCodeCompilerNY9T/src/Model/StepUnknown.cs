/*
 * A step whose kind is not known until Resolve asks IStepTargetTypeService for the target type of
 * its Name. Resolve then builds the matching concrete step, copies its own name, paths, macro,
 * location and subroutine into it, and keeps it as targetStep. Before that, the path and macro
 * accessors use the base values; afterwards they read from the target and write to both. Visiting,
 * reference counting, information collection, code generation and validation are passed on to the
 * target. Resolve must run before codegen, which throws if there is no target.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;

using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;

namespace Quaneno.QCode.Compiler.NY9T.Model
{
	/// <summary>ステップ不明</summary>
	internal class StepUnknown : Step
	{
		/// <summary>
		/// Null until Resolve finds a type that CreateStepByType maps to a step; every override
		/// checks it.
		/// </summary>
		private Step targetStep;

		/// <summary>StepUnknown の新しいインスタンスを生成します</summary>
		public StepUnknown()
		{
			Type = StepType.UNKNOWN;
		}


		public Step TargetStep { get { return targetStep; } }

		public override NY9TQCodePath FgPath
		{
			get { return targetStep != null ? targetStep.FgPath : base.FgPath; }
			set
			{
				// Writes go to both the target and the base, so the base copy matches the target.
				if (targetStep != null) targetStep.FgPath = value; base.FgPath = value;
			}
		}

		public override NY9TQCodeBgPath BgPath
		{
			get { return targetStep != null ? targetStep.BgPath : base.BgPath; }
			set
			{
				if (targetStep != null) targetStep.BgPath = value;
				base.BgPath = value;
			}
		}

		/// <summary>マクロ名の設定/取得を行います</summary>
		public override QCodeMacro Macro
		{
			get { return targetStep != null ? targetStep.Macro : base.Macro; }
			set
			{
				if (targetStep != null) targetStep.Macro = value;
				base.Macro = value;
			}
		}

		/// <summary>サブルーチン名の取得を行います</summary>
		public override QCodeSubroutine Subroutine
		{
			get { return targetStep != null ? targetStep.Subroutine : base.Subroutine; }
		}

		public override void Accept(IQCodeModelVisitor visitor)
		{
			base.Accept(visitor);
			if (targetStep != null) targetStep.Accept(visitor);
		}

		public override void calcRefCount(IServiceProvider provider)
		{
			base.calcRefCount(provider);
			if (targetStep != null) targetStep.calcRefCount(provider);
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			// An unresolved step cannot produce code.
			if (targetStep == null) throw new Exception("The method or operation is not implemented.");
			return targetStep.codegen(provider);
		}

		public override void collectInformation(IServiceProvider provider)
		{
			if (targetStep != null) targetStep.collectInformation(provider);
		}

		public override void Resolve(IServiceProvider provider)
		{
			IStepTargetTypeService typeService = provider.GetService<IStepTargetTypeService>();
			var type = typeService.GetTargetType(Name);
			Step step = CreateStepByType(type);
			if (step != null)
			{
				step.Name = Name;
				// These reads happen while targetStep is still null, so they return the base
				// values set before resolution.
				step.FgPath = FgPath;
				step.BgPath = BgPath;
				step.Macro = Macro;
				step.Location = Location;
				step.ParentPath = Subroutine;
				// From here the step reports the resolved kind instead of UNKNOWN.
				Type = step.Type;
				targetStep = step;
			}
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			if (targetStep == null)
			{
				// A name that never resolved is reported once here as an undefined step name.
				ec.Add(Location, QCodeErrorId.e538StepStepNameNotDefined, Name);
			}
			else
			{
				targetStep.validate(ec, provider);
			}
		}

		private Step CreateStepByType(StepTargetType type)
		{
			switch(type)
			{
				case StepTargetType.ActionMarkState:    return new StepChangeActionmarkState();
				case StepTargetType.Asm:                return new StepAsm();
				case StepTargetType.InputState:         return new StepChangeInputState();
				case StepTargetType.Label:              return new StepSystemFunctionJumpLabel();
				case StepTargetType.Macro:              return new StepMacro();
				case StepTargetType.OutputState:        return new StepChangeOutputState();
				case StepTargetType.PathBg:             return new StepBgPath();
				case StepTargetType.PathFg:             return new StepPath();
				case StepTargetType.Sentence:           return new StepSystemFunctionPlayS();
				case StepTargetType.Subroutine:         return new StepSubroutine();
				// Unlisted types give null, which leaves the step unresolved so that validate
				// reports it.
				default:                                return null;
			}
		}
	}
}
