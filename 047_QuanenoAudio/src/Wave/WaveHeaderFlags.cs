/*
 * Wave header bit flags; each member is a single combinable bit.
 */
using System;

namespace Quaneno.Audio.Wave
{
    [Flags]
    internal enum WaveHeaderFlags
    {
        BeginLoop = 4,
        Done = 1,
        EndLoop = 8,
        InQueue = 16,
        Prepared = 2
    }
}
