/*
 * Parses QCode source. An ANTLR lexer and parser read the stream, and parser syntax errors go to
 * the error collector in place of ANTLR's default console listener. SyntaxTreeVisitor then turns
 * the file parse tree into a Tree.
 */
using Antlr4.Runtime;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Syntax.Parser;
using System.IO;

namespace Quaneno.QCode.Syntax
{
    public class QcParser
    {
        readonly IErrorCollect ec;

        internal QcParser(IErrorCollect ec)
        {
            this.ec = ec;
        }

        public Tree Parse(string filename)
        {
            // Opens the file read-only and closes it once parsing ends, even if an exception is
            // thrown.
            using (var s = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                return Parse(s);
            }
        }

        public Tree Parse(System.IO.Stream inputStream)
        {
            var input = new AntlrInputStream(inputStream);
            var lex = new QCodeLexer(input);
            var tokenStream = new Antlr4.Runtime.CommonTokenStream(lex);
            var parse = new QCodeParser(tokenStream);
            parse.RemoveErrorListeners();
            parse.AddErrorListener(new SyntaxErrorListener(ec, tokenStream));
            // The cast yields null if the visitor returns anything other than a Tree.
            return parse.file().Accept(new SyntaxTreeVisitor(ec)) as Tree;
        }
    }
}
