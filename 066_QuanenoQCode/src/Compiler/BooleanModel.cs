/*
 * Holds a parsed boolean value with its source location, using the shared NO_LOCATION when none is
 * given, and keeps the source text for printing.
 */
using Quaneno.Core;


namespace Quaneno.QCode.Compiler
{
    internal class BooleanModel
    {
        private readonly string raw_text;

        public BooleanModel(bool value, ITextLocation location, string raw_text)
        {
            this.raw_text = raw_text;
            Value = value;

            if (location == null)
                Location = Syntax.Location.NO_LOCATION;
            else
                Location = location;
        }

        public ITextLocation Location { get; }

        public bool Value { get; }

        /// <summary>
        /// Returns raw_text as written when present; otherwise Value.ToString(), which gives "True"
        /// or "False".
        /// </summary>
        public override string ToString()
        {
            if (raw_text != null)
                return raw_text;
            return Value.ToString();
        }
    }
}
