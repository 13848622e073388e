/*
 * Data slice kinds, numbered from 1, so a zero value names none of them.
 */
namespace Quaneno.Action.ActionConverter
{
    public enum PwmOutputDataSliceType
    {
        DutyOn = 1,
        DutyOff = 2,
        ActionMark = 3
    }
}
