/*
 * Models the Break_FG step. Information collection marks the program config as using it and asks
 * for one stop flag, chosen by the path the step sits in. Validation accepts the step only in a
 * BG1 path, a BG2 path or a foreground subroutine, and code generation emits the bare command.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.Validators;
namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepBreakFG : StepSystemFunction, IUsageRestrictedStep
    {

        /// <summary>
        /// hasBreakFG is always set, then exactly one stop flag: D2 for a BG1 path, D3 for a BG2
        /// path and D1 otherwise. IsBg1 is tested first, so it wins if both were true.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();
            config.hasBreakFG = true;

            // Add additional stop
            if (IsBg1)
            {
                config.hasStopD2 = true;
            }
            else if (IsBg2)
            {
                config.hasStopD3 = true;
            }
            else
            {
                config.hasStopD1 = true;
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // determine forbidden paths
            if (!(IsBg1 || IsBg2 || FgPath is QCodeSubroutine))
            {
                ec.Add(Location, QCodeErrorId.CAN_NOT_USE_IN_NONSUB, this.Name);
            }
        }


        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new PathType[]{
                    PathType.BUILTIN_FUNCTION,
                    PathType.MENU_FILL_VALUE_WHEN_INIT
                };
            }
        }


        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("Break_FG");
        }
    }
}
