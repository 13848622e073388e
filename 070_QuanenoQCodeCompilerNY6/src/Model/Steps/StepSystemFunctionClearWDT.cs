/*
 * Compiles the ClearWDT statement into a single M_QCI_WDTClr command with no arguments. It sets no
 * configuration and performs no checks, and the step is forbidden in the eight listed interrupt
 * paths.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepSystemFunctionClearWDT : StepSystemFunction
    {
        public StepSystemFunctionClearWDT() : base() {}

        /// <summary>
        /// The statement has no operands, so there is nothing to record or validate.
        /// </summary>
        public override void collectInformation(System.IServiceProvider provider)
        {}

        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {}

        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_WDTClr");
        }

        /// <summary>
        /// Interrupt path types in which ClearWDT is rejected.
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
