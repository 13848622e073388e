/*
 * A list of IdbFileV2Patch with added checks by item and by index, a lookup by id and percussion
 * flag that reports success, and sub-patch index lookup.
 */
#region

using System.Collections.Generic;

#endregion

namespace Quaneno.Audio.Idb2
{
    public interface IPatchCollection : IList<IdbFileV2Patch>
    {
        #region Methods

        bool ContainsItem(IdbFileV2Patch item);

        bool ContainsIndex(int index);

        bool TryGetPatch(int id, bool isPercussion, out IdbFileV2Patch outPatch);

        int GetSubPatchIndex(IdbFileV2Patch item);

        #endregion
    }
}
