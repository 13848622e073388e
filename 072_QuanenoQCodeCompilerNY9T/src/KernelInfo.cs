/*
 * Holds the NY9T kernel version text as a compile-time constant.
 */
namespace Quaneno.QCode.Compiler.NY9T
{
    class KernelInfo
    {
        public const string NY9TKernelVersion = "v4.50_v4";
    }
}
