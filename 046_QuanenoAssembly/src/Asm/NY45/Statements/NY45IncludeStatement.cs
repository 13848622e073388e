/*
 * Handles #include by parsing the named file with a nested lexer and parser before control returns
 * to the including source. The file is registered with the source text service and parsed
 * synchronously inside StartNewParser. After that the context is told the include has ended.
 */
namespace Quaneno.Assembly.Asm.NY45.Statements
{
    using System.IO;
    using Quaneno.Assembly.Asm.NY45.Parse;
    using Quaneno.Assembly.Asm.Parser;
    using Quaneno.Assembly.Asm.Service;
    using Quaneno.Assembly.Asm.Statements;

    internal class NY45IncludeStatement : IncludeStatement
    {
        #region Constructors

        public NY45IncludeStatement(ISrcLoc location, IExpression expr)
            : base(location, expr)
        {
        }

        #endregion Constructors

        #region ProtectedMethods

        protected override string GetCommandString()
        {
            return "#include";
        }

        protected override void StartNewParser(IAssemblingContext context, string fname)
        {
            NY45AssemblingContext y = (NY45AssemblingContext)context;
            var sourceManager = context.ServiceProvider.GetService<ISourceTextService>();
            var fileService = context.ServiceProvider.GetService<ISourceFileService>();
            using (Stream stream = context.Config.IncludeFileProvider.Open(fname))
            {
                // GetFileCount() - 1 is used as the index for both the source registration and the
                // lexer, so the two refer to the same file entry.
                sourceManager.AddSourceFromStream(stream, fname, fileService.GetFileCount() - 1);
                // Rewinds to offset 0 so the lexer reads the whole file, whatever position
                // AddSourceFromStream left.
                stream.Seek(0, SeekOrigin.Begin);
                NY45Lexer includeLexer = new NY45Lexer(stream, fileService.GetFileCount() - 1, y);
                NY45Parser includeParser = new NY45Parser(includeLexer, y);
                y.ParserStack.Push(includeParser);
                y.LexerStack.Push(includeLexer);
                includeParser.Parse();
                // EndIncludeFile runs while the stream is still open; the stream is disposed when
                // the using block exits.
                y.EndIncludeFile();
            }
        }

        #endregion
    }
}
