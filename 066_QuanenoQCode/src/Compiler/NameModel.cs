/*
 * Holds an identifier's text with its location, using NO_LOCATION when none is given; Text is a
 * public field and printing returns it unchanged.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    internal class NameModel
    {
        public NameModel(string text, ITextLocation location)
        {
            Text = text;

            if (location == null)
                Location = Syntax.Location.NO_LOCATION;
            else
                Location = location;
        }

        public ITextLocation Location { get; }

        public string Text;

        public override string ToString()
        {
            return Text;
        }
    }
}
