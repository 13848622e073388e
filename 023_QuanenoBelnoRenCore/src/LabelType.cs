/*
 * Four internal label kinds, valued 0 to 3 in declared order.
 */
namespace Quaneno.BelnoRen.Core
{
    internal enum LabelType
    {
        Message,
        ConfigBlockIsGet,
        NotSupportConfigBlock,
        HtmCompany,
    }
}
