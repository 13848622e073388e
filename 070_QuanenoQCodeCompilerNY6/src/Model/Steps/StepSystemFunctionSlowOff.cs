/*
 * Compiles a SlowOff statement into an M_QCI_SlowOff command with no arguments. The chip-family
 * check in validate is the only condition, and nothing is recorded in configuration. The forbidden
 * interrupt paths match those of Slow.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepSystemFunctionSlowOff : StepSystemFunction
    {
        /// <summary>
        /// No operands and no configuration flag for this statement.
        /// </summary>
        public override void collectInformation(System.IServiceProvider provider)
        { }
        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            var optionSrv = provider.GetService<Services.IOptionService>();
            // As with Slow, only the VALRATRA family accepts this statement. Other families are
            // reported as NOT_IMPLEMENTED.
            if (optionSrv.ChipFamily != Quaneno.Core.ChipFamily.VALRATRA)
            {
                ec.Add(Location, QCodeErrorId.NOT_IMPLEMENTED);
            }
        }

        /// <summary>
        /// The command is emitted without checking the chip family again.
        /// </summary>
        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_SlowOff");
        }
        /// <summary>
        /// Interrupt path types in which SlowOff is forbidden.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[] {
                    PathType.Intr_T1SSR,
                    PathType.Intr_T1SSF,
                    PathType.Intr_T2SSR,
                    PathType.Intr_T2SSF,
                    PathType.Intr_IO0,
                    PathType.Intr_IO1,
                    PathType.Intr_ADL,
                    PathType.Intr_ADH
                };
            }
        }
    }
}
