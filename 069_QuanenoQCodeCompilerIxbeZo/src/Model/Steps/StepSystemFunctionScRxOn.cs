/*
 * Models a system-function instruction whose output depends on the SERIAL_MODE option. validate
 * reports ScRxOnUnsupportedTarget, naming the option's QCode text, when the option is not set.
 * codegen reads the option again and emits M_QCI_ScRxOn in plus mode or M_QCI_RxOn in compatible
 * mode. ForbiddenInPaths hands the base class nine countdown, stopwatch and delay path types.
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
    internal class StepSystemFunctionScRxOn : StepSystemFunction, INY4plusStep
    {
        /// <summary>
        /// dedault constructor
        /// </summary>
        public StepSystemFunctionScRxOn()
            : base()
        {
        }

        public bool SupportsNY4plus
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Nothing to gather, since the option is read directly in validate and codegen.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {

        }

        public override void validate(IServiceProvider provider)
        {
            var ec = provider.GetService<IErrorCollect>();
            var optService = provider.GetService<IOptionService>();
            // serial mode not specified
            if (!optService.IsOptionSet(OptionId.SERIAL_MODE))
            {
                ec.Add(
                    this.Location,
                    QCodeErrorId.ScRxOnUnsupportedTarget,
                    OptionId.SERIAL_MODE.QcText());
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var optService = provider.GetService<IOptionService>();
            // Only these two modes produce code. Any other value, including an unset option,
            // reaches the exception below, so codegen expects the option that validate checks for
            // to be set.
            if (SerialControlMode.PLUS_MODE.Equals(optService.GetValue(OptionId.SERIAL_MODE)))
            {
                return new NyasmCommand("M_QCI_ScRxOn");
            }
            else if (SerialControlMode.COMP_MODE.Equals(optService.GetValue(OptionId.SERIAL_MODE)))
            {
                return new NyasmCommand("M_QCI_RxOn");
            }
            else
            {
                // Should not reach here
                throw new ArgumentException("should not reach here");
            }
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
