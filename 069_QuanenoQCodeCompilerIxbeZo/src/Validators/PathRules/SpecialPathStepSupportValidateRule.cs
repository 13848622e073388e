/*
 * Walks every step reachable from a path whose name denotes a special path type the body supports,
 * and reports each usage-restricted step that is forbidden in that path. StepVisitor follows the
 * target of each unknown step and expands each called macro in place, keeping the names of the
 * open macros on a shared stack. Errors raised outside any macro go straight to the caller; errors
 * raised inside a macro are held per innermost macro and released by Flush.
 */
using System.Collections.Generic;
using System.Linq;

using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Infos;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators.PathRules
{
    internal class SpecialPathStepSupportValidateRule : IPathValidateRule
    {
        public void ValidatePath(IQCodePath path, IErrorCollect ec, System.IServiceProvider provider)
        {
            var path_type = path.Name.ParsePathType();
            if(path_type == PathType.None)
            {
                return;
            }

            var option_service = provider.GetService<IOptionService>();
            if(!path_type.Supports(option_service.Body.Id))
            {
                return;
            }

            // The visitor pushes and pops this stack while the collector peeks at it, so both must
            // share the same instance.
            var macro_stack = new Stack<string>();
            MyErrorCollect my_ec = new MyErrorCollect(ec, path_type.QcText(), path.Location, macro_stack);
            var visitor = new StepVisitor() { Path = path, ErrorCollect = my_ec, ServiceProvider = provider, MacroStack = macro_stack };
            path.Accept(visitor);
            // Flush must follow the walk; without it, every error found inside a macro is lost.
            my_ec.Flush();
        }

        private class StepVisitor : IxbeZoModelWalker
        {
            public IQCodePath Path
            {
                get;
                set;
            }
            public IErrorCollect ErrorCollect
            {
                get;
                set;
            }
            public System.IServiceProvider ServiceProvider
            {
                get;
                set;
            }
            public Stack<string> MacroStack;

            public override void VisitStep(IQCodeStep step)
            {
                base.VisitStep(step);
                if(step is StepUnknown)
                {
                    (step as StepUnknown).TargetStep.Accept(this);
                }
                else if (step is StepMacro)
                {
                    // A macro call is expanded by visiting each of the macro's steps, with the
                    // macro's name pushed meanwhile so that errors inside are attributed to the
                    // innermost macro being expanded.
                    var macro_service = ServiceProvider.GetService<IMacroService>();
                    var macro = macro_service.Get((step as StepMacro).Name);

                    MacroStack?.Push(macro.Name);
                    foreach (var m_step in macro.StepsImpl)
                    {
                        m_step.Accept(this);
                    }
                    MacroStack?.Pop();
                }

                // An unknown step is skipped here because its target step is visited and checked
                // on its own.
                if (step is IUsageRestrictedStep && !(step is StepUnknown))
                {
                    var specifiedStep = (step as IUsageRestrictedStep);

                    if(specifiedStep.IsForbiddenIn(Path, ServiceProvider))
                    {
                        // The error names the path being checked, not the macro that holds the
                        // step.
                        ErrorCollect.Add(step.Location, QCodeErrorId.CANT_USE_STEP, Path.Name);
                    }
                }
            }
        }

        private class MyErrorCollect : IErrorCollect
        {
            public MyErrorCollect(IErrorCollect target, string path_name, ITextLocation path_loc, Stack<string> macro_stack)
            {
                this.target = target;
                this.special_path_name = path_name;
                this.path_location = path_loc;
                this.macro_stack = macro_stack;
            }

            public void Add(Quaneno.Core.ITextLocation loc, QCodeErrorId errorId, params object[] args)
            {
                // Peek gives the innermost macro; an empty stack, or a macro with an empty name,
                // sends the error straight to the target.
                var found_macro = macro_stack.Any() ? macro_stack.Peek() : string.Empty;
                if (!string.IsNullOrEmpty(found_macro))
                {
                    // The first error for a macro opens its group with a MACRO_USED_IN_DEFINE
                    // entry at the path's location, carrying the macro name and the special path
                    // type text.
                    if (!errors.ContainsKey(found_macro))
                    {
                        errors[found_macro] = new List<type_t>();
                        errors[found_macro].Add(new type_t()
                        {
                            Location = path_location,
                            ErrorId = QCodeErrorId.MACRO_USED_IN_DEFINE,
                            Args = new object[] { found_macro, special_path_name }
                        });
                    }

                    var error_value = new type_t() { Location = loc, ErrorId = errorId, Args = args };

                    // Entries with the same start line, start column and error id are kept once.
                    // If a path calls the same macro twice, the forbidden step inside it is
                    // visited twice but recorded a single time.
                    if (!errors[found_macro].Any(e => e.Location.StartLine == error_value.Location.StartLine
                                                && e.Location.StartCol == error_value.Location.StartCol
                                                && e.ErrorId == error_value.ErrorId))
                    {
                        errors[found_macro].Add(error_value);
                    }
                    return;
                }
                target.Add(loc, errorId, args);
            }

            /// <summary>
            /// Warnings and infos are never grouped or deferred.
            /// </summary>
            public void Add(Quaneno.Core.ITextLocation loc, QCodeWarningId warnId, params object[] args)
            {
                target.Add(loc, warnId, args);
            }

            public void Add(Quaneno.Core.ITextLocation loc, QCodeInfoId infoId, params object[] args)
            {
                target.Add(loc, infoId, args);
            }

            /// <summary>
            /// Each group is written with its leading entry first, then the remaining entries
            /// ordered by start line.
            /// </summary>
            public void Flush()
            {
                foreach (var err in errors)
                {
                    var errors = err.Value;
                    target.Add(errors.First().Location, errors.First().ErrorId, errors.First().Args);
                    foreach (var e in errors.Skip(1).OrderBy(i => i.Location.StartLine))
                    {
                        target.Add(e.Location, e.ErrorId, e.Args);
                    }
                }
            }

            /// <summary>
            /// Holds one deferred error until Flush.
            /// </summary>
            private class type_t
            {
                public ITextLocation Location;
                public QCodeErrorId ErrorId;
                public object[] Args;
            }

            private IErrorCollect target;
            private ITextLocation path_location;
            private string special_path_name;
            private Stack<string> macro_stack;

            /// <summary>
            /// Keyed by macro name; each list starts with its MACRO_USED_IN_DEFINE entry.
            /// </summary>
            private Dictionary<string, List<type_t>> errors = new Dictionary<string, List<type_t>>();
        }
    }
}
