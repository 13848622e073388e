/*
 * A two-state conversion outcome. Fail comes first, so it is the enum's default value.
 */
namespace Quaneno.Action.ActionConverter
{
    public enum ConvertResult
    {
        Fail,
        Success
    }
}
