using System;

namespace Quaneno.QCode.Compiler.NY6.CodeGen
{
    /// <summary>
    /// Renders the program in sections, called in the order in which they are declared here.
    /// </summary>
    internal interface IRenderProcessor
    {
        // 16K rom trigger
        Boolean ProgramRomOver16k { get; set; }

        /// <summary>
        /// ProgramRomOver16k should be set before rendering starts so that every section sees the
        /// same value.
        /// </summary>
        void RenderHeader();
        void RenderBody();
        void RenderRoutine();
        void RenderData();
        void RenderEnd();
    }
}
