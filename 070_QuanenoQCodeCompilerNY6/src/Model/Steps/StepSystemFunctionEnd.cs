/*
 * Compiles an End statement into M_QCI_End. The command's argument is the FirmwareApi constant for
 * the path that holds the step: FG, BG1 or BG2. No configuration or validation is involved.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepSystemFunctionEnd : StepSystemFunction
    {
        public StepSystemFunctionEnd() : base() {}

        public override void collectInformation(System.IServiceProvider provider)
        {}

        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {}

        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            // The path flags are tested in the order FG, BG1, BG2, and the first one that is true
            // decides the argument.
            if (IsFg)
            {
                return new NyasmCommand("M_QCI_End", FirmwareApi.FG);
            }
            else if (IsBg1)
            {
                return new NyasmCommand("M_QCI_End", FirmwareApi.BG1);
            }
            else if (IsBg2)
            {
               return new NyasmCommand("M_QCI_End", FirmwareApi.BG2);
            }
            // A step that is in none of the three paths throws ArgumentException during codegen.
            // validate is empty, so this case is not reported earlier.
            throw new System.ArgumentException("should not reach here");
        }

        /// <summary>
        /// Interrupt path types in which End is forbidden.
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
