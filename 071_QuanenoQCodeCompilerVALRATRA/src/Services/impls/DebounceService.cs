/*
 * Records on the shared QCodeProgram that a direct or a matrix debounce time is present by setting
 * one of two flags. Nothing here ever sets either flag back to false.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using Quaneno.QCode.Compiler.VALRATRA.Model;
    using Quaneno.QCode.Compiler.Service;

    class DebounceService : IDebounceService
    {
        private readonly QCodeProgram prog;

        public DebounceService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        public void SetDirectDebounceTimeExistFlag()
        {
            prog.hasDirectDebounceTime = true;
        }

        public void SetMatrixDebounceTimeExistFlag()
        {
            prog.hasMatrixDebounceTime = true;
        }
    }
}
