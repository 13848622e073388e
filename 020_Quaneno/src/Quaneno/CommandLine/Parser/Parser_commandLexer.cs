using System.Collections.Generic;
using System.IO;
using System.Text;
using QUT.Gppg;

namespace Quaneno.CommandLine.Parser
{
    /// <summary>
    /// Splits the command line into words at white space; a double-quoted part may hold spaces,
    /// and inside it '\' takes the next character as it is. A word that is a registered option
    /// is an OPTION; the word right after an option is its ARG; any other word is an IDENTIFIER.
    /// </summary>
    internal class CommandLexer : ScanBase
    {
        private readonly string _text;
        private readonly Dictionary<string, IClCommand> _cmdMap;
        private int _pos;
        private bool _afterOption;

        public CommandLexer(Stream stream, Dictionary<string, IClCommand> cmdMap)
        {
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                _text = reader.ReadToEnd();
            }
            _cmdMap = cmdMap;
        }

        public override int yylex()
        {
            while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos]))
            {
                _pos++;
            }
            if (_pos >= _text.Length)
            {
                yylloc = new LexLocation(1, _pos, 1, _pos);
                return (int)Token.EOF;
            }

            int start = _pos;
            var word = new StringBuilder();
            bool quoted = false;
            while (_pos < _text.Length && (quoted || !char.IsWhiteSpace(_text[_pos])))
            {
                char c = _text[_pos++];
                if (c == '"')
                {
                    quoted = !quoted;
                }
                else if (quoted && c == '\\' && _pos < _text.Length)
                {
                    word.Append(_text[_pos++]);
                }
                else
                {
                    word.Append(c);
                }
            }
            yylloc = new LexLocation(1, start, 1, _pos);

            string s = word.ToString();
            IClCommand cmd;
            if (_cmdMap.TryGetValue(s, out cmd))
            {
                yylval.cmd = cmd;
                _afterOption = true;
                return (int)Token.OPTION;
            }

            yylval.s = s;
            if (_afterOption)
            {
                _afterOption = false;
                return (int)Token.ARG;
            }
            return (int)Token.IDENTIFIER;
        }
    }
}
