/*
 * Passes each pin given to AddPin on to the program configuration's AddFdPin, with no checks of
 * its own.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using Quaneno.QCode.Compiler.VALRATRA.Model;
    using Quaneno.QCode.Compiler.Service;

    class FdService : IFdService
    {
        private QCodeProgram prog;

        public FdService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        public void AddPin(PinName pin)
        {
            prog.Config.AddFdPin(pin);
        }
    }
}
