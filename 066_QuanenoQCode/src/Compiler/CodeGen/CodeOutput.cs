/*
 * Writes generated code line by line to a TextWriter, either one the caller passes in or a text
 * file this class creates. Dispose closes that writer in both cases.
 */
using Quaneno.Core;
using System.IO;

namespace Quaneno.QCode.Compiler.CodeGen
{
    internal class CodeOutput : ICodeOutput
    {
        private readonly TextWriter _writer;

        public CodeOutput(TextWriter writer)
        {
            _writer = writer;
        }

        public CodeOutput(string filename)
        {
            _writer = File.CreateText(filename);
        }

        public void Dispose()
        {
            _writer.Dispose();
        }

        public void Output(string text, ITextLocation location = null)
        {
            if (EnvironmentSetting.Instance.VerboseLineNumber && location != null)
            {
                _writer.WriteLine("{0,-70}//L{1}", text, location.StartLine);
            }
            else
            {
                _writer.WriteLine(text);
            }
        }
    }
}
