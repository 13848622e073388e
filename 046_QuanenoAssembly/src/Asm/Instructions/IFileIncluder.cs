/*
 * Loads a named file as raw bytes, with Reset to return it to its starting state.
 */
using Quaneno.Assembly.Asm.Addresses;

namespace Quaneno.Assembly.Asm.Instructions
{
    internal interface IFileIncluder
    {
        byte[] LoadFile(string filename);

        void Reset();
    }
}
