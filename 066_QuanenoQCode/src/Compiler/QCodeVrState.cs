/*
 * Holds a group index, a name and a list of paths, which starts empty and cannot be replaced.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler
{
    internal class QCodeVrState
    {
        public NumberModel GroupIndex;
        public NameModel Name;
        public readonly List<NameModel> Paths = new List<NameModel>();
    }
}
