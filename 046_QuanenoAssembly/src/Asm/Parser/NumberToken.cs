/*
 * Tokens for numeric literals. Each keeps the raw source text from Token plus the parsed value, an
 * int for integers and a double for floating-point numbers.
 */
namespace Quaneno.Assembly.Asm.Parser
{
    internal class NumberToken : Token
    {
        public int Number { get; set; }

        public NumberToken(ISrcLoc loc, string text, int number)
            : base(loc, text)
        {
            Number = number;
        }
    }

    internal class FloatNumberToken : Token
    {
        public double Number { get; set; }

        public FloatNumberToken(ISrcLoc loc, string text, double number)
            : base(loc, text)
        {
            Number = number;
        }
    }
}
