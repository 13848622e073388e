using System;
using System.Linq;

namespace Quaneno.MIDIConverter
{
    /// <summary>
    /// Velocity curves of the chips' note volume.
    /// </summary>
    internal static class VelocityTable
    {
        /// <summary>
        /// MIDI velocity 0-127 to a volume 0-127 that rises logarithmically: fast at low velocities,
        /// slowly near the top (0 gives 0, 127 gives 127).
        /// </summary>
        internal static readonly int[] VelocityTab3 = Enumerable.Range(0, 128)
            .Select(velocity => (int)Math.Round(127 * Math.Log(1 + velocity) / Math.Log(128), MidpointRounding.AwayFromZero))
            .ToArray();
    }
}
