/*
 * Declares a delegate type that takes a char array and two ints (index, number) and returns an
 * int.
 */
namespace Quaneno.QCode.Parser.Lexer {
public delegate int BlockReader(char[] block, int index, int number);
}
