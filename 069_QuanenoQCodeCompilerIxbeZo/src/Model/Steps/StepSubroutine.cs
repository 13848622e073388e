/*
 * Models a call to a named subroutine. collectInformation records on the subroutine which thread
 * calls it, and validate reports SubroutineNotFound for names the subroutine service does not
 * know. codegen emits the call macro for the current thread. Its target label is built from the
 * subroutine prefix and the name, plus a _BG1 or _BG2 suffix in the background threads.
 * ForbiddenInPaths hands the base class nine countdown, stopwatch and delay path types.
 */
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

using System;
using System.Collections.Generic;
using CG = Quaneno.QCode.Compiler.IxbeZo.CodeGen.IxbeZoCodegenHelper;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    /// <summary>
    /// The step defines an instruction that uses the compiler local system function table.
    /// </summary>
    internal class StepSubroutine : StepSystemFunction,INY4plusStep
    {
        /// <summary>
        /// dedault constructor
        /// </summary>
        public StepSubroutine()
            : base()
        {
            Type = StepType.SUBROUTINE;
        }

        public bool SupportsNY4plus
        {
            get
            {
                return true;
            }
        }



        public override void collectInformation(IServiceProvider provider)
        {
            // The subroutine is looked up without the Exists check that validate performs.
            var subroutine = provider.GetService<ISubroutineService>().Get(Name);
            // The threads are tested in the order BG1, BG2, foreground, so each call site sets at
            // most one flag. Different call sites can still set several flags on the same
            // subroutine.
            if (IsBg1)
            {
                subroutine.UsedInBg1 = true;
            }
            else if (IsBg2)
            {
                subroutine.UsedInBg2 = true;
            }
            else if (IsFg)
            {
                subroutine.UsedInFg = true;
            }
        }

        public override void validate(IServiceProvider provider)
        {
            var errorContainer = provider.GetService<IErrorCollect>();
            if (!provider.GetService<ISubroutineService>().Exists(Name))
            {
                errorContainer.Add(this.Location, QCodeErrorId.SubroutineNotFound, Name);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var subroutines = provider.GetService<ISubroutineService>();
            var code = new NyasmCodeCollection();
            subroutines.Get(Name);
            // For example, name Init in BG2 targets the subroutine prefix followed by Init_BG2.
            // Any step not in BG1 or BG2 falls to the foreground call with no suffix.
            if (IsBg1)
            {
                code.AddCode(new NyasmCommand(CodegenCommand.Bg1CallMacroName, CodegenHelper.AsExpression(RenderFormat.SUBROUTINE_PREFIX + Name + "_BG1")));
            }
            else if (IsBg2)
            {
                code.AddCode(new NyasmCommand(CodegenCommand.Bg2CallMacroName, CodegenHelper.AsExpression(RenderFormat.SUBROUTINE_PREFIX + Name + "_BG2")));
            }
            else
            {
                code.AddCode(new NyasmCommand(CodegenCommand.FgCallMacroName, CodegenHelper.AsExpression(RenderFormat.SUBROUTINE_PREFIX + Name)));
            }
            return code;
        }

        /// <summary>
        /// These are the countdown, stopwatch and delay variants of background paths and foreground
        /// macros, given to the base class as not allowed for this step.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new List<PathType>()
                {
                    PathType.BG_PATH_COUNTDOWN,
                    PathType.BG_PATH_COUNTDOWN_ONCE,
                    PathType.BG_PATH_STOPWATCH,
                    PathType.BG_PATH_STOPWATCH_ONCE,
                    PathType.FG_MACRO_COUNTDOWN,
                    PathType.FG_MACRO_COUNTDOWN_ONCE,
                    PathType.FG_MACRO_STOPWATCH,
                    PathType.FG_MACRO_STOPWATCH_ONCE,
                    PathType.FG_MACRO_DELAY,
                };
            }
        }
    }
}
