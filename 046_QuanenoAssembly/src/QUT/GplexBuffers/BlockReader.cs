/*
 * Callback that reads characters into a block array starting at an index, given a count, and
 * returns an int.
 */
namespace QUT.GplexBuffers
{
    public delegate int BlockReader(char[] block, int index, int number);
}
