/*
 * Holds a frequency in hertz with the syntax element it came from, taking its location from that
 * element or NO_LOCATION.
 */
using Quaneno.QCode.Syntax;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    internal class FrequencyModel
    {
        public FrequencyModel(int hz, IElement element)
        {
            FrequencyInHz = hz;
            SyntaxElement = element;

            if (element != null)
                Location = element.Location;
            else
                Location = Syntax.Location.NO_LOCATION;
        }

        public ITextLocation Location { get; }

        public IElement SyntaxElement { get; }

        public int FrequencyInHz { get; }

        /// <summary>
        /// Prefers the element's own text; without an element, 440 prints as "440Hz".
        /// </summary>
        public override string ToString()
        {
            if (SyntaxElement != null)
                return SyntaxElement.ToString();
            return string.Format("{0}Hz", FrequencyInHz);
        }
    }
}
