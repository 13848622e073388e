/*
 * Reports steps that are not allowed inside a special path. It only acts on paths whose name
 * parses to a known special type that the selected body supports. A walker visits every step,
 * follows unknown steps to their targets, and expands macros inline, pushing each macro name on a
 * shared stack. Errors raised outside any macro go straight to the real collector. Errors raised
 * inside a macro are grouped under the innermost macro name, headed by a summary error at the
 * path's location, de-duplicated by position and error id, and emitted only when Flush runs after
 * the walk.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY6.Validators.PathRules
{
    class SpecialPathStepSupportValidateRule : IPathValidateRule
    {
        public void ValidatePath(IQCodePath path, IErrorCollect ec, IServiceProvider provider)
        {
            var t = PathTypeUtil.ParsePathType(path.Name);
            // Names that do not parse to a special path type are skipped by this rule.
            if (t == PathType.Unknown) return;

            var optionSvc = provider.GetService<IOptionService>();
            if (!PathTypeUtil.Supports(t, optionSvc.Body.Id)) return; // 특수 경로 자제 지원을 않는 경우는 지원되지 않는 경로 유효성 체크에서 하기 때문에 경고하지 않음

            // The same stack instance is passed to both the collector and the visitor, so Add can
            // see which macro the walker is inside at the moment an error is raised.
            var macroStack = new Stack<string>();
            var errorCollect = new MyErrorCollect(ec, t.QcText(), path.Location, macroStack);
            var visitor = new StepVisitor { Path = path, ErrorCollect = errorCollect, ServiceProvider = provider, MacroStack = macroStack };
            path.Accept(visitor);

            // Errors grouped under macros are held until this call; without it they are never
            // reported.
            errorCollect.Flush();
        }

        private class StepVisitor : NY6ModelWalker
        {
            public Stack<string> MacroStack;
            public IQCodePath Path { get; set; }
            public IErrorCollect ErrorCollect { get; set; }
            public IServiceProvider ServiceProvider { get; set; }

            public override void VisitStep(IQCodeStep step)
            {
                // The base walk runs first. Then an unknown step is followed to its resolved
                // target when there is one, and a macro call is expanded by walking the macro's
                // own steps, which may in turn push nested macros.
                base.VisitStep(step);
                if (step is StepUnknown)
                {
                    var target = (step as StepUnknown).TargetStep;
                    if (target != null) target.Accept(this);
                }
                else if (step is StepMacro)
                {
                    // The macro named by the step must be found, since its Name and StepsImpl are
                    // read without a check.
                    var macro = ServiceProvider.GetService<IMacroService>().Get((step as StepMacro).Name);
                    // The name is pushed before and popped after the nested walk, so the
                    // collector's Peek sees the innermost macro. Example: if the path calls A and
                    // A calls B, an error in B is grouped under B.
                    if (MacroStack != null) MacroStack.Push(macro.Name);
                    foreach (Step s in macro.StepsImpl)
                        s.Accept(this);
                    if (MacroStack != null) MacroStack.Pop();
                }

                // A StepUnknown is not tested itself; its resolved target, walked above, is the
                // step that gets checked.
                if (step is IUsageRestrictedStep &&
                    !(step is StepUnknown) &&
                    (step as IUsageRestrictedStep).IsForbiddenIn(Path, ServiceProvider))
                {
                    ErrorCollect.Add(step.Location, QCodeErrorId.UnsupportedPathStep, Path.Name);
                }
            }
        }

        class MyErrorCollect : IErrorCollect
        {
            IErrorCollect target;
            ITextLocation path_location;
            string special_path_name;

            Stack<string> macro_stack;

            public MyErrorCollect(IErrorCollect target, string path_name, ITextLocation path_loc, Stack<string> macro_stack)
            {
                this.target = target;
                this.special_path_name = path_name;
                this.path_location = path_loc;
                this.macro_stack = macro_stack;
            }

            class type_t
            {
                public QCodeErrorId ErrorId;
                public ITextLocation Location;
                public object[] Args;
            }

            /// <summary>
            /// Keyed by macro name. The first element of each list is the summary error pointing at
            /// the path, which names the macro and the special path.
            /// </summary>
            Dictionary<string, List<type_t>> errors = new Dictionary<string, List<type_t>>();

            public void Add(ITextLocation loc, QCodeErrorId errorId, params object[] args)
            {
                // An empty stack means the step sits directly in the path, so the error is
                // forwarded at once.
                var macro = macro_stack.Any() ? macro_stack.Peek() : string.Empty;
                if (!string.IsNullOrEmpty(macro))
                {
                    if (!errors.ContainsKey(macro))
                    {
                        errors[macro] = new List<type_t>();

                        errors[macro].Add(new type_t
                            {
                                Location = path_location,
                                ErrorId = QCodeErrorId.SpecialPathIncludeUnsupportedStep,
                                Args = new object[] { macro, special_path_name },
                            });
                    }

                    var item = new type_t { Location = loc, ErrorId = errorId, Args = args };
                    // A duplicate has the same start line, start column and error id within one
                    // macro; args are not compared. A macro expanded twice in one path therefore
                    // reports each offending step once.
                    if (errors[macro].Any(
                        e => e.Location.StartLine == item.Location.StartLine &&
                            e.Location.StartCol == item.Location.StartCol &&
                            e.ErrorId == item.ErrorId))
                    {
                        return;
                    }
                    else
                    {
                        errors[macro].Add(item);
                    }
                }
                else
                {
                    target.Add(loc, errorId, args);
                }
            }

            /// <summary>
            /// Warnings and infos bypass grouping and ignore the macro stack.
            /// </summary>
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
                foreach (var kv in errors)
                {
                    var items = kv.Value;

                    // The summary goes first, and the rest follow sorted by start line rather than
                    // insertion order; the macro groups themselves come out in dictionary
                    // enumeration order.
                    target.Add(items.First().Location, items.First().ErrorId, items.First().Args);
                    foreach (var item in items.Skip(1).OrderBy(i => i.Location.StartLine))
                    {
                        target.Add(item.Location, item.ErrorId, item.Args);
                    }
                }
            }
        }
    }
}
