/*
 * Lists result outcomes; UnKnow is 0, so an unset ResultType reads as unknown.
 */
namespace Quaneno.Bin.UpdateableResource.Enum
{
    public enum ResultType
    {
        UnKnow = 0,
        Success = 1,
        Error = 2,
        Warning = 3
    }
}
