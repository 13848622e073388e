/*
 * Rewrites byte data for relocation at a section offset and for bank-select reduction.
 */
namespace Quaneno.Assembly.Linker.Core
{
    internal interface IRelocator
    {
        byte[] Relocation(byte[] data, int sectionOffset, IDisaICode disa);

        byte[] ReduceBanksel(byte[] data, ISection section);
    }
}
