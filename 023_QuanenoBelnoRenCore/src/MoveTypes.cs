/*
 * Two-way public choice, Original as 0 and New as 1.
 */
namespace Quaneno.BelnoRen.Core
{
    public enum MoveTypes
    {
        Original,
        New
    }
}
