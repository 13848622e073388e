/*
 * Exposes each render stage as its own call: header, body, routine, data and end. It also holds a
 * settable flag for program ROM over 16k.
 */
using Quaneno.QCode.Compiler.NY9T.Model;

namespace Quaneno.QCode.Compiler.NY9T.CodeGen
{
    interface IRenderProcessor
    {
        bool ProgramRomOver16k { get;set; }
        void RenderHeader();
        void RenderBody();
        void RenderRoutine();
        void RenderData();
        void RenderEnd();
    }
}
