/*
 * Reports steps that are not allowed inside a special path, following macro calls into their
 * bodies. A shared stack of macro names links the walker and the error collector: the walker
 * pushes a macro's name while visiting its steps, and the collector, on seeing a non-empty stack,
 * holds the error under the innermost macro instead of reporting it. Held errors are written only
 * by Flush, each macro's group opening with a chain error at the path's location, so Flush must
 * follow the walk.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Util;

using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;

namespace Quaneno.QCode.Compiler.NY9T.Validators.PathRules
{
	internal class SpecialPathStepSupportValidateRule : IPathValidateRule
	{
		class StepVisitor : QCodeModelWalker
		{
			public IQCodePath Path{get;set;}
			public IErrorCollect ErrorCollect {get;set;}
			public IServiceProvider ServiceProvider {get;set;}

			// 记录宏调用堆栈，用于错误报错定位
			public Stack<string> MacroStack;

			/// <summary>
			/// The base walk runs before this step's own checks.
			/// </summary>
			public override void VisitStep(IQCodeStep step)
			{
				base.VisitStep(step);

				// 要检查宏
				if(step is StepMacro)
				{
					// Each step of the called macro is visited with this same walker, so nested
					// macro calls push further names and their errors are filed under the
					// innermost macro.
					var macro = ServiceProvider.GetService<IMacroService>().GetMacro((step as StepMacro).Name);
					MacroStack?.Push(macro.Name);
					foreach(var macro_step in macro.StepsImpl)
					{
						macro_step.Accept(this);
					}
					MacroStack?.Pop();
				}

				// StepUnknown is never reported here, even though it is usage-restricted.
				if(step is IUsageRestrictedStep && !(step is StepUnknown)
					&& (step as IUsageRestrictedStep).IsForbiddenIn(Path, ServiceProvider))
				{
					// Inside a macro, step.Location points into the macro definition, which is why
					// the collector adds a chain error at the path.
					ErrorCollect.Add(step.Location, QCodeErrorId.QCE_203_STEP_NOT_SUPPORTS_IN_SPECIAL_STREAM, Path.Name);
				}
			}
		}

		// 这个错误收集器可以将宏里产生以及连带产生的校验错误集中到定义宏的地方报错
		private class MyErrorCollect : IErrorCollect
		{
			private IErrorCollect target;
			private ITextLocation path_location;
			private string special_path_name;

			private Stack<string> macro_stack;

			private class type_t
			{
				public QCodeErrorId ErrorId;
				public ITextLocation Location;
				public object[] Args;
			}

			public MyErrorCollect(IErrorCollect target, 
				string path_name, ITextLocation path_loc, 
				Stack<string> macro_stack)
			{
				this.target = target;
				this.special_path_name = path_name;
				this.path_location = path_loc;
				this.macro_stack = macro_stack;
			}

			/// <summary>
			/// Held errors keyed by macro name; each list starts with its QCE_224 chain entry.
			/// </summary>
			private Dictionary<string, List<type_t>> errors
				= new Dictionary<string, List<type_t>>();

			public void Add(ITextLocation loc, QCodeErrorId errorId, params object[] args)
			{
				// An empty stack or an empty macro name sends the error straight to the target
				// collector.
				var s = macro_stack.Any() ? macro_stack.Peek() : string.Empty;
				if(!string.IsNullOrEmpty(s))
				{
					// 错误关联项准备
					if (!errors.ContainsKey(s))
					{
						// The first error for a macro also creates the chain entry at the path's
						// location, carrying the macro name and the path name.
						errors[s] = new List<type_t>();
						errors[s].Add(new type_t() {
							Location = path_location, ErrorId = QCodeErrorId.QCE_224_ERROR_LOCATION_CHAIN,
							Args = new object[] { s, special_path_name }
						});
					}

					var x = new type_t() {Location = loc, ErrorId = errorId, Args = args};

					// 避免连带重复错误
					var xe = from e in errors[s]
							where e.Location.StartLine == x.Location.StartLine
								&& e.Location.StartCol == x.Location.StartCol
								&& e.ErrorId == x.ErrorId
							select e;
					// An error with the same start line, start column and id is kept once; e.g. a
					// macro called twice in one path reports its forbidden step once.
					if (!xe.Any())
					{
						errors[s].Add(x);
					}
				}
				else
				{
					target.Add(loc, errorId, args);
				}
			}

			/// <summary>
			/// Warnings and info are never held, even inside macros.
			/// </summary>
			public void Add(ITextLocation loc, QCodeWarningId warnId, params object[] args)
			{
				target.Add(loc, warnId, args);
			}

			public void Add(ITextLocation loc, QCodeInfoId infoId, params object[] args)
			{
				target.Add(loc, infoId, args);
			}

			// Step Visitor Context 跑完之后，调用Flush
			public void Flush()
			{
				// Groups come out in dictionary order; within each, the chain entry comes first
				// and the rest follow by start line, ties keeping the order they were added.
				foreach(var pair in errors)
				{
					var items = pair.Value;
					// 第一条是 224 的错误链，其余按行号排序
					target.Add(items.First().Location, items.First().ErrorId, items.First().Args);
					foreach(var item in items.Skip(1).OrderBy(i => i.Location.StartLine))
					{
						target.Add(item.Location, item.ErrorId, item.Args);
					}
				}
			}
		}

		public void ValidatePath(IQCodePath path, IErrorCollect ec, IServiceProvider provider)
		{
			// Names that parse to no special path type are left to other rules.
			var path_type = PathTypeUtil.ParsePathType(path.Name);
			if(path_type == PathType.Unknown) return;
			
			var option_svc = provider.GetService<IOptionService>();
			// Types the selected body does not support are skipped here, so this rule checks only
			// step use inside supported special paths.
			if (!PathTypeUtil.Supports(path_type, option_svc.Body.Id))
				return;

			// This one stack is given to both the collector and the walker, which is how errors
			// learn the current macro.
			var macro_stack = new Stack<string>();
			var ec2 = new MyErrorCollect(ec, path_type.QcText(), path.Location, macro_stack);

			var visitor = new StepVisitor() { Path = path, ErrorCollect = ec2, ServiceProvider = provider, MacroStack = macro_stack};
			path.Accept(visitor);

			// Without this call, errors raised inside macros would never reach the target
			// collector.
			ec2.Flush();
		}
	}
}
