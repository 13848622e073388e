/*
 * Lists two update modes; All is 0, the default, and Single follows as 1.
 */
namespace Quaneno.Bin.UpdateableResource.Enum
{
    public enum UpdateSectionMode
    {
        All = 0,

        Single
    }
}
