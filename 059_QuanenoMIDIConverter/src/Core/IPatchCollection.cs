/*
 * A list of patches that can also test for an item or an index, look a patch up by id and
 * percussion flag in the TryGet style, and give an item's sub-patch index.
 */
using Quaneno.Audio.Idb2;
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.Core
{
    public interface IPatchCollection : IList<IdbFileV2Patch>, ICollection<IdbFileV2Patch>, IEnumerable<IdbFileV2Patch>,System.Collections.IEnumerable
    {
        bool ContainsItem(IdbFileV2Patch item);

        bool ContainsIndex(int index);

        bool TryGetPatch(int id, bool isPercussion, out IdbFileV2Patch outPatch);

        int GetSubPatchIndex(IdbFileV2Patch item);
    }
}
