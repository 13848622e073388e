/*
 * Holds a named piece of text for parsing; the constructor stores the name and the text, and both
 * stay fixed afterwards because their setters are private.
 */
namespace Quaneno.QCode.Parser
{
    public class ParseableContent : IParseableContent
    {
        /// <summary>
        /// Neither argument is checked, so a null or empty name or text is stored exactly as given.
        /// </summary>
        public ParseableContent(string parseableContentName, string parseableText)
        {
            ParseableContentName = parseableContentName;
            ParseableText = parseableText;
        }
        private string parseableContentName;
        public string ParseableContentName
        {
            get
            {
                return parseableContentName;
            }
            private set
            {
                parseableContentName = value;
            }
        }
        private string parseableText;

        public string ParseableText
        {
            get
            {
                return parseableText;
            }
            private set
            {
                parseableText = value;
            }
        }
    }
}
