/*
 * Public option identifiers with implicit values 0 to 5 in declared order.
 */
namespace Quaneno.BelnoRen.Core
{
    public enum ItemType
    {
        OptimizationCodeSize,
        OneToOneConvert,
        DeleteLastJump,
        RetiaNotLabel,
        UnlimitedRegisterOfTargetBody,
        UnlimitedRegisterOfSourceBody
    }
}
