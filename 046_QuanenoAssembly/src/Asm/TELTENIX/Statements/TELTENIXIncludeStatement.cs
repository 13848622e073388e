/*
 * Registers the included file's text with the source text service, then parses the file at once
 * with a new lexer and parser that are pushed onto the context's stacks.
 */
using System.IO;

using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.TELTENIX.Parse;
using Quaneno.Core;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    /// <summary>
    /// Includes a source file and parses it with a nested TELTENIX parser.
    /// </summary>
    class TELTENIXIncludeStatement : IncludeStatement
    {
        public TELTENIXIncludeStatement(ISrcLoc location, IExpression filename):base(location, filename)
        { }

        override protected string GetCommandString()
        { return ".include"; }

        protected override void StartNewParser(IAssemblingContext context, string fname)
        {
            // Assumes an TELTENIXAssemblingContext; with any other context the cast yields null and
            // the stack pushes fail.
            var quanenoContext = context as TELTENIXAssemblingContext;
            // The stream stays open for the whole nested parse and is disposed only when Parse
            // returns.
            using (Stream s = context.Config.IncludeFileProvider!.Open(fname))
            {
                var sourceTexts = context.ServiceProvider!.GetService<ISourceTextService>();
                var sourceFiles = context.ServiceProvider!.GetService<ISourceFileService>();
                // The index used is the current file count minus one, meaning the last registered
                // file. The lexer gets the same index, so token positions refer to this text.
                sourceTexts.AddSourceFromStream(s, fname, sourceFiles.GetFileCount()-1);
                // The stream is rewound because the text service has already read from it, and the
                // lexer must start from the first byte.
                s.Seek(0, SeekOrigin.Begin);
                var lexer = new TELTENIXLexer(s, sourceFiles.GetFileCount()-1, quanenoContext);
                var sub_parser = new TELTENIXParser(lexer, quanenoContext);
                // Both stacks are pushed before Parse runs, so the sub-parser and its lexer are on
                // top while the include is parsed.
                quanenoContext.ParserStack.Push(sub_parser);
                quanenoContext.LexerStack.Push(lexer);
                sub_parser.Parse();
            }
        }
    }
}
