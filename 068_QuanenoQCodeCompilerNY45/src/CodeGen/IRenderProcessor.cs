/*
 * Renders header, body, routines and data in separate calls, with a flag for programs whose ROM
 * exceeds 16k.
 */
namespace Quaneno.QCode.Compiler.NY45.CodeGen
{
    interface IRenderProcessor
    {
        bool ProgramRomOver16k { get; set; }
        void RenderHeader();
        void RenderBody();
        void RenderRoutine();
        void RenderData();
    }
}
