/*
 * Reports steps that are forbidden inside a special path, including steps reached through macro
 * calls and unknown-step wrappers. Errors raised inside a macro are grouped under one macro-call
 * error per macro. validatePath returns early for normal paths and for path types the selected
 * body does not support. It then shares one stack of macro names between the walker, which pushes
 * names while it descends into macros, and the error collector, which reads the top of the stack
 * to decide whether to buffer an error. After the walk, Flush passes the buffered errors to the
 * real collector.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators.PathRules
{
    class SpecialPathStepSupportValidateRule : AbstractPathValidateRule
    {
        class StepVisitor :  NY7ModelWalker
        {
            public IQCodePath Path { get; set; }
            public IErrorCollect ErrorCollect { get; set; }
            public IServiceProvider ServiceProvider { get; set; }
            public Stack<string> MacroStack;

            /// <summary>
            /// Unknown steps are unwrapped, and only their target is checked, when it is a VALRATRA
            /// Step. Macro calls are expanded body step by body step before the call step's own
            /// check, so errors from inside a macro are added first.
            /// </summary>
            public override void VisitStep(IQCodeStep step)
            {
                base.VisitStep(step);

                if (step is StepUnknown)
                {
                    var target_step = (step as StepUnknown).TargetStep as Quaneno.QCode.Compiler.VALRATRA.Model.Step;
                    target_step?.Accept(this);
                }
                else if (step is StepMacro)
                {
                    var macro_service = (IMacroService)ServiceProvider.GetService(typeof(IMacroService));
                    var macro = macro_service.Get((step as StepMacro).Name);
                    // Nested calls push again, so the top of the stack always names the innermost
                    // macro, and errors are filed under that macro.
                    MacroStack?.Push(macro.Name);

                    foreach (var s in macro.StepsImpl)
                    {
                        s.Accept(this);
                    }

                    MacroStack?.Pop();
                }

                if (step is IUsageRestrictedStep && ! (step is StepUnknown))
                {
                    if ((step as IUsageRestrictedStep).IsForbiddenIn(Path, ServiceProvider))
                    {
                        ErrorCollect.Add(step.Location, QCodeErrorId.ForbiddenStepInSpecialPath, Path.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Buffers errors raised inside a macro, keyed by the innermost macro's name. Errors
        /// outside any macro, and all warnings and infos, pass straight through to the target.
        /// </summary>
        class MyErrorCollect : IErrorCollect
        {
            class type_t
            {
                public QCodeErrorId ErrorId;
                public ITextLocation Location;
                public object[] Args;
            }
            IErrorCollect target;

            ITextLocation path_location;
            string special_path_name;
            Dictionary<string, List<type_t>> errors = new Dictionary<string, List<type_t>>();
            Stack<string> macro_stack;

            public MyErrorCollect(IErrorCollect target, string path_name, ITextLocation path_loc, Stack<string> macro_stack)
            {
                this.target = target;
                special_path_name = path_name;
                path_location = path_loc;
                this.macro_stack = macro_stack;
            }

            public void Add(ITextLocation loc, QCodeErrorId errorId, params object[] args)
            {
                string macro_name = macro_stack.Any() ? macro_stack.Peek() : string.Empty;
                
                if (!string.IsNullOrEmpty(macro_name))
                {
                    // The first error for a macro is preceded by a ForbiddenMacrocall error at the
                    // path's location that names the macro and the path type.
                    if (!errors.ContainsKey(macro_name))
                    {
                        errors[macro_name] = new List<type_t>();

                        errors[macro_name].Add(new type_t
                        {
                            Location = path_location,
                            ErrorId = QCodeErrorId.ForbiddenMacrocall,
                            Args = new object[] { macro_name, special_path_name }
                        });
                    }

                    var e = new type_t { Location = loc, ErrorId = errorId, Args = args };

                    // An error at the same start line and column with the same id is dropped. This
                    // keeps repeated calls to one macro, whose body steps share locations, from
                    // reporting it twice.
                    if (!errors[macro_name].Any(i => i.Location.StartLine == e.Location.StartLine && i.Location.StartCol == e.Location.StartCol && i.ErrorId == e.ErrorId))
                    {
                        errors[macro_name].Add(e);
                        return;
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

            /// <summary>
            /// For each macro the ForbiddenMacrocall header comes first, followed by the remaining
            /// errors ordered by start line. OrderBy is stable, so errors on the same line keep the
            /// order in which they were added.
            /// </summary>
            public void Flush()
            {
                foreach (var p in errors)
                {
                    var es = p.Value;

                    target.Add(es.First().Location, es.First().ErrorId, es.First().Args);

                    foreach (var i in es.Skip(1).OrderBy(i => i.Location.StartLine))
                    {
                        target.Add(i.Location, i.ErrorId, i.Args);
                    }
                }
            }
        }

        protected override void validatePath(QCodePath path, IErrorCollect ec, IServiceProvider provider)
        {
            // The path type is parsed from the path's name.
            var special_path_type = PathTypeUtil.ParsePathType(path.Name);

            if (special_path_type == PathType.__NORMAL_PATH__)
            {
                return;
            }

            IOptionService option_service = (IOptionService)provider.GetService(typeof(IOptionService));

            // Unsupported special paths are skipped here; SpecialPathSupportValidateRule reports
            // them instead.
            if (PathTypeUtil.Supports(special_path_type, option_service.Body.Id) == false)
            {
                return;
            }

            var macro_stack = new Stack<string>();

            var my_ec = new MyErrorCollect(ec, special_path_type.QcText(), path.Location, macro_stack);

            var walker = new StepVisitor
            {
                Path = path,
                ErrorCollect = my_ec,
                ServiceProvider = provider,
                MacroStack = macro_stack
            };
            path.Accept(walker);

            my_ec.Flush();
        }

        private void validateStep(IQCodeStep step, QCodePath path, IErrorCollect ec, IServiceProvider provider)
        {
            if (step is IUsageRestrictedStep && (step as IUsageRestrictedStep).IsForbiddenIn(path, provider))
            {
                ec.Add(step.Location, QCodeErrorId.ForbiddenStepInSpecialPath, path.Name);
            }
        }
    }
}
