/*
 * A table column with an on/off flag that can be settled from an option target.
 */
namespace Quaneno.Bin.Html
{
    interface ITableColumnField
    {
        bool EnableColumn { get; set; }
        void EnableColumnIfOptionExist(IGetOptionable target);
    }
}
