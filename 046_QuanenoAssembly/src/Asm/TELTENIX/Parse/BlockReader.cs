/*
 * Has the same signature as the NY45 BlockReader, but is a distinct delegate type.
 */
namespace Quaneno.Assembly.Asm.TELTENIX.Parse
{
    public delegate int BlockReader(char[] block, int index, int number);
}
