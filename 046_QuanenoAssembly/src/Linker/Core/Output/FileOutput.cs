/*
 * Writes a stream-based output to a named file. Every building call passes straight through to the
 * wrapped output. Save creates the target directory if needed, opens the file, hands its stream to
 * the wrapped output and then saves.
 */
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Assembly.Linker.Core.Output
{
    internal sealed class FileOutput : IOutputFile
    {
        private readonly string _filename;
        private readonly ISetStreamOutputFile _output;

        public FileOutput(string filename, ISetStreamOutputFile output)
        {
            _filename = filename;
            _output = output;
        }

        public void AddExtSection(ILinkerErrorCollect ec, IEnumerable<IGetByteable> memorys)
        {
            _output.AddExtSection(ec, memorys);
        }

        public void AddExtSection(ILinkerErrorCollect ec, IGetByteable memory)
        {
            _output.AddExtSection(ec, memory);
        }

        public void AddSymbol(ISymbol sym, bool global)
        {
            _output.AddSymbol(sym, global);
        }

        public ILineNumberResolver GetLineNumberTable()
        {
            return _output.GetLineNumberTable();
        }

        public void Save()
        {
            // A bare file name has no directory part, so nothing is created and the file is
            // written relative to the current directory.
            string _outputDir = Path.GetDirectoryName(_filename);
            if (!string.IsNullOrEmpty(_outputDir))
            {
                if (!Directory.Exists(_outputDir))
                {
                    Directory.CreateDirectory(_outputDir);
                }
            }

            // FileMode.Create truncates any existing file, and the stream is disposed when Save
            // returns, so the wrapped output is left holding a closed stream.
            using (var fs = new FileStream(_filename, FileMode.Create, FileAccess.Write))
            {
                _output.SetStream(fs);
                _output.Save();
            }
        }

        public void SetRomData(ILinkerErrorCollect ec, IList<IMemory> memorys)
        {
            _output.SetRomData(ec, memorys);
        }

        public void SetRomWidth(RomWidth romWidth)
        {
            _output.SetRomWidth(romWidth);
        }
    }
}
