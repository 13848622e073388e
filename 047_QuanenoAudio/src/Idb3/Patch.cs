using System.Collections.Generic;

namespace Quaneno.Audio.Idb3
{
    /// <summary>
    /// An instrument or percussion patch of the IDB3 index (Patches/Patch element).
    /// </summary>
    public class Patch
    {
        /// <summary>
        /// Program number of an instrument, or note number of a percussion.
        /// </summary>
        public int Number { get; set; }

        public string Name { get; set; } = string.Empty;

        public List<SubPatch> SubPatches { get; set; } = new List<SubPatch>();
    }
}
