/*
 * Fills the option table with the selectable part types, listed under ItemType.PartSelection in
 * the order callers receive them.
 */
namespace Quaneno.OTP_Writing_Times.Core.Collection
{
    internal class OptionCollectionList : OptionTree
    {
        public OptionCollectionList()
        {
            this[ItemType.PartSelection] = new object[]
                {
                    PartSelectionType.NX12P44A,
                    PartSelectionType.NX12P44A_VR_Royalty_Paid,
                };
        }
    }
}
