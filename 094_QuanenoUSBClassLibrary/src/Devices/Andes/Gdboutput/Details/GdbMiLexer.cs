/*
 * Splits text into single-character punctuation tokens, identifiers, quoted strings, End once the
 * text is used up and Unknown for anything else; whitespace is not skipped. Read scans at an
 * offset without changing any state. Next and Peek both store its result, and only Next moves the
 * position. Less steps the position back, so stepping back CurrentLength right after a Next
 * returns to that token's start.
 */
using System.Text;

namespace Quaneno.USBClassLibrary.Devices.Andes.Gdboutput.Details
{
    /// <summary>
    /// Splits the result part of a debugger MI record into tokens. Peek reads the next token
    /// without moving on, Next reads it and moves past it; both leave its text and length in
    /// CurrentText and CurrentLength. A quoted string's text is its content with the escapes
    /// resolved, its length that of the quoted form.
    /// </summary>
    internal class GdbMiLexer : IGdbMiLexer
    {
        private readonly string text;

        private int position;

        public GdbMiLexer(string text)
        {
            this.text = text ?? string.Empty;
        }

        public int CurrentLength { get; private set; }

        public string CurrentText { get; private set; } = string.Empty;

        public void Less(int char_count)
        {
            // Clamped at zero, so stepping back more than was read returns to the start instead of
            // giving a negative index.
            this.position = System.Math.Max(0, this.position - char_count);
        }

        public GdbMiTokenType Next()
        {
            // The position moves by the token's full length, quotes and backslashes included: the
            // quoted a\"b advances 6 while CurrentText is a"b.
            var type = this.Read(this.position, out int length, out string value);
            this.position += length;
            this.CurrentLength = length;
            this.CurrentText = value;
            return type;
        }

        public GdbMiTokenType Peek()
        {
            var type = this.Read(this.position, out int length, out string value);
            this.CurrentLength = length;
            this.CurrentText = value;
            return type;
        }

        private GdbMiTokenType Read(int offset, out int length, out string value)
        {
            length = 0;
            value = string.Empty;
            if (offset >= this.text.Length)
            {
                // Length stays 0 here, so further Next calls keep returning End without moving.
                return GdbMiTokenType.End;
            }
            var c = this.text[offset];
            length = 1;
            value = c.ToString();
            switch (c)
            {
                case '=': return GdbMiTokenType.Equal;
                case ',': return GdbMiTokenType.Comma;
                case '{': return GdbMiTokenType.LBrace;
                case '}': return GdbMiTokenType.RBrace;
                case '[': return GdbMiTokenType.LBracket;
                case ']': return GdbMiTokenType.RBracket;
                case '"': return this.ReadQuoteString(offset, out length, out value);
            }
            // An identifier starts with a letter or underscore and may go on with letters, digits,
            // underscores and hyphens, so a key like thread-id is one token.
            if (char.IsLetter(c) || c == '_')
            {
                var end = offset + 1;
                while (end < this.text.Length && (char.IsLetterOrDigit(this.text[end]) || this.text[end] == '_' || this.text[end] == '-'))
                {
                    end++;
                }
                length = end - offset;
                value = this.text.Substring(offset, length);
                return GdbMiTokenType.Identifier;
            }
            // Any other character, such as a space or a leading digit, is a one-character Unknown
            // token.
            return GdbMiTokenType.Unknown;
        }

        /// <summary>
        /// Reads "..." with C escapes (\", \\, \n, \t, \r); an unterminated string runs to the end.
        /// </summary>
        private GdbMiTokenType ReadQuoteString(int offset, out int length, out string value)
        {
            var builder = new StringBuilder();
            var i = offset + 1;
            while (i < this.text.Length && this.text[i] != '"')
            {
                var c = this.text[i];
                // A backslash that is the last character has nothing to escape and is kept as it
                // is.
                if (c == '\\' && i + 1 < this.text.Length)
                {
                    i++;
                    switch (this.text[i])
                    {
                        case 'n': builder.Append('\n'); break;
                        case 't': builder.Append('\t'); break;
                        case 'r': builder.Append('\r'); break;
                        // Other escaped characters drop their backslash, so \" gives a quote and
                        // \\ gives one backslash.
                        default: builder.Append(this.text[i]); break;
                    }
                }
                else
                {
                    builder.Append(c);
                }
                i++;
            }
            // The loop stops on the closing quote, so i + 1 - offset counts both quotes: "ab" at
            // offset 0 gives i = 3 and length 4. Unterminated, i equals the text length and Min
            // keeps the length inside the text.
            length = System.Math.Min(i + 1, this.text.Length) - offset;
            value = builder.ToString();
            return GdbMiTokenType.QuoteString;
        }
    }
}
