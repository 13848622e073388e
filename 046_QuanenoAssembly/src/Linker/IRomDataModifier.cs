/*
 * Modifies ROM data; the ref parameter lets it replace the array itself.
 */
namespace Quaneno.Assembly.Linker
{
    internal interface IRomDataModifier
    {
        void Modify(ref byte[] data);
    }
}
