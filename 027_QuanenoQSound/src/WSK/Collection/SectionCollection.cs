/*
 * A list of sections in which two sections match when Offset and Length are equal, ignoring
 * FileName and Type. GetID returns the first matching index, or -1 if none matches.
 */
using Quaneno.QSound.WSK.Core;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QSound.WSK.Collection;
public class SectionCollection : List<Section> {
    public bool ContainsSection(Section Value) {
        return this.Any(sec => sec.Offset == Value.Offset && sec.Length == Value.Length);
    }

    public int GetID(Section Value) {
        for (int iLoop = 0; iLoop < Count; iLoop++) {
            if (this[iLoop].Offset == Value.Offset && this[iLoop].Length == Value.Length) {
                return iLoop;
            }
        }
        return -1;
    }
}
