/*
 * A two-state conversion outcome; Fail comes first, so it is the default value.
 */
namespace Quaneno.Action
{
    public enum ConvertResult
    {
        Fail,
        Success
    }
}
