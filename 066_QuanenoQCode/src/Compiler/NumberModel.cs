/*
 * Holds an integer literal with its location and, optionally, its source text for printing.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    internal class NumberModel
    {
        private readonly string _raw_text;

        public NumberModel(int value, ITextLocation location, string raw_text = null)
        {
            Value = value;
            Location = location;
            _raw_text = raw_text; // 출력용, null이면 Value
        }

        public ITextLocation Location { get; }
        public int Value;

        /// <summary>
        /// Builds an Operand carrying Value and this model's Location, so the operand keeps the
        /// literal's source position.
        /// </summary>
        public Operand ToOperand()
        {
            return new Operand(Value) {Location = Location};
        }

        public override string ToString()
        {
            if (_raw_text != null)
                return _raw_text;
            return Value.ToString();
        }
    }
}
