/*
 * Delegate type that takes a char buffer, a start index and a count, and returns an int.
 */
namespace Quaneno.Assembly.Linker.Script.Parser
{
  public delegate int BlockReader(char[] block, int index, int number);
}
