/*
 * A delegate that takes a char array, an index and a count and returns an int.
 */
namespace Quaneno.Assembly.Asm.NY45.Parse
{
    public delegate int BlockReader(char[] block, int index, int number);
}
