/*
 * A list of patches, with membership tests and a lookup by id plus percussion flag.
 */
using Quaneno.Audio.Idb2;
using System.Collections.Generic;

namespace Quaneno.Md2FileConverter
{
    public interface IPatchCollection : IList<IdbFileV2Patch>
    {
        bool ContainsItem(IdbFileV2Patch item);
        bool ContainsIndex(int index);

        bool TryGetPatch(int id, bool isPercussion, out IdbFileV2Patch outPatch);

    }
}
