/*
 * Reports how many pins in the program's IO pin mapping have PWM output usage; the count is
 * recomputed from the mapping on every read.
 */
using Quaneno.QCode.Compiler.NY9T.Model;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    class PwmIoService : IPwmIoService
    {
        private QCodeProgram prog;

        public PwmIoService(QCodeProgram prog)
	    {
            this.prog = prog;
	    }

        public int PwmIoPinCount
        {
            get { return this.prog.IOPinMapping.Pins.Count(o => o.Usage == NY9TSpecialUsage.PWM_OUTPUT); }
        }
    }
}
