/*
 * Checks each step of a recognised special path, including steps reached through unknown-step
 * targets and expanded macros, for use that the step forbids in that path. A shared stack of macro
 * names links the walker and a wrapping error collector. The walker pushes and pops names as it
 * enters and leaves macro bodies. The collector reads the top name to group errors by macro, holds
 * them, and passes them on in order only when Flush is called after the walk.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.PathRules
{
	class SpecialPathStepSupportValidateRule : IPathValidateRule
	{
		/// <summary>
		/// Errors raised inside a macro are grouped under the innermost macro name and held until
		/// Flush. Errors raised outside any macro, and all warnings and infos, go straight to the
		/// target collector.
		/// </summary>
		class MyErrorCollect : IErrorCollect
		{
			IErrorCollect target;
			ITextLocation path_location;
			string special_path_name;
			Stack<string> macro_stack;
			/// <summary>
			/// Keyed by macro name; each list starts with a header error at the path location
			/// naming the macro and the special path.
			/// </summary>
			Dictionary<string, List< type_t>> errors = new Dictionary<string, List<type_t>>();

			public MyErrorCollect(IErrorCollect target, string path_name, ITextLocation path_loc, Stack<string> macro_stack)
			{
				this.target = target;
				special_path_name = path_name;
				this.path_location = path_loc;
				this.macro_stack = macro_stack;
			}

			public void Add(ITextLocation loc, QCodeErrorId errorId, params object[] args)
			{
				// An empty stack means the step sits directly in the path body.
				string macro_name = macro_stack.Any() ? macro_stack.Peek() : string.Empty;

				if (!string.IsNullOrEmpty(macro_name))
				{
					if (!errors.ContainsKey(macro_name))
					{
						errors[macro_name] = new List<type_t>
						{
							new type_t
							{
								Location = path_location,
								ErrorId = QCodeErrorId.SPECIAL_PATH_M_USE_IN_S,
								Args = new object[]{macro_name,special_path_name}
							}
						};
					}

					var error = new type_t { Location = loc, ErrorId = errorId, Args = args };
					if (!errors[macro_name].Any(e => e.Location.StartLine == error.Location.StartLine && e.Location.StartCol == error.Location.StartCol && e.ErrorId == error.ErrorId))
					{
						errors[macro_name].Add(error);
					}
				}
				else
				{
					target.Add(loc, errorId, args);
				}
			}

			public void Add(ITextLocation loc, QCodeWarningId warnId, params object[] args)
			{
				target.Add(loc, warnId, args);
			}

			public void Add(ITextLocation loc, QCodeInfoId infoId, params object[] args)
			{
				target.Add(loc, infoId, args);
			}

			public void Flush()
			{
				foreach (var macro in errors)
				{
					var errs = macro.Value;
					target.Add(
						errs.First().Location,
						errs.First().ErrorId,
						errs.First().Args
						);

					// Each group's header goes first, then the remaining errors sorted by start
					// line.
					foreach (var err in errs.Skip(1).OrderBy(i => i.Location.StartLine))
					{
						target.Add(err.Location, err.ErrorId, err.Args);
					}
				}
			}

			class type_t
			{
				public QCodeErrorId ErrorId;
				public ITextLocation Location;
				public object[] Args;
			}
		}

		class StepVisitor : NY45ModelWalker
		{
			public IQCodePath Path { get; set; }
			public IErrorCollect ErrorCollect { get; set; }
			public IServiceProvider ServiceProvider { get; set; }
			public Stack<string> MacroStack;

			public override void VisitStep(IQCodeStep step)
			{
				// After the base walk, unknown steps are followed into their target step, and
				// macro steps are expanded by visiting the macro's own steps with its name on the
				// stack.
				base.VisitStep(step);

				if (step is StepUnknown)
				{
					var inner_step = (step as StepUnknown).TargetStep;
					if (inner_step != null)
					{
						inner_step.Accept(this);
					}
				}
				else if(step is StepMacro)
				{
					var m = ServiceProvider.GetService<IMacroService>().GetMacro((step as StepMacro).Name);

					MacroStack?.Push(m.Name);
					foreach (var ms in m.StepsImpl)
					{
						ms.Accept(this);
					}
					MacroStack?.Pop();
				}

				// Unknown steps are excluded because their target step is visited and checked on
				// its own.
				if (step is IUsageRestrictedStep
					&& !(step is StepUnknown)
					&& (step as IUsageRestrictedStep).IsForbiddenIn(Path, ServiceProvider))
				{
					ErrorCollect.Add(step.Location, QCodeErrorId.STEP_X_USE_IN_Y, Path.Name);
				}
			}
		}

		public void ValidatePath(IQCodePath path, IErrorCollect ec, IServiceProvider provider)
		{
			var pathType = PathTypeUtil.ParsePathType(path.Name);
			if (pathType == PathType.None)
			{
				return;
			}
			var optionSrv = provider.GetService<IOptionService>();
			if (!PathTypeUtil.Supports(pathType, optionSrv.Body.Id))
			{
				return;//不支持的情况，有特定规则验证
			}

			// The same stack instance goes to the collector and the visitor, so errors raised
			// during the walk see the macro currently being expanded.
			var macro_stack = new Stack<string>();
			var my_ec = new MyErrorCollect(ec, pathType.QcText(),path.Location, macro_stack);
			var visitor = new StepVisitor
			{
				Path = path,
				ErrorCollect = my_ec,
				ServiceProvider = provider,
				MacroStack = macro_stack,
			};
			path.Accept(visitor);
			// Flush must follow the walk, or the grouped macro errors never reach the caller's
			// collector.
			my_ec.Flush();
		}
	}
}
