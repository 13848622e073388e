/*
 * Maps the two RecoverSignalType values to float constants: Delay to 0.08 and ParallelPulse to
 * 0.04.
 */
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.BinFiles.NY4
{
    class Tree_MotorRecoverOutputSignal : Dictionary<RecoverSignalType, float>
    {
        public Tree_MotorRecoverOutputSignal()
        {
            this[RecoverSignalType.Delay] = 0.08f;
            this[RecoverSignalType.ParallelPulse] = 0.04f;
        }
    }
}
