/*
 * Single optimization entry point, ReduceBanksel, for sections that support it.
 */
namespace Quaneno.Assembly.Linker.Core
{
    internal interface ICanOptimizeSection
    {
        void ReduceBanksel();
    }
}
