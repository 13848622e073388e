/*
 * Declares the parser namespace's delegate taking a char block, index and count.
 */
namespace Quaneno.CommandLine.Parser
{
    public delegate int BlockReader(char[] block, int index, int number);
}
