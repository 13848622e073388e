/*
 * Two kinds of multi-channel change data: Level and ActionMark.
 */
namespace Quaneno.Action.ActionConverter
{
    public enum MultiActionChangedDataType
    {
        Level,
        ActionMark
    }
}
