/*
 * Forwards each output call to a list of outputs in the order they were added, so one link can
 * write several formats at once. The line-number table is the one call that is not broadcast: the
 * first output that supplies a table wins.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Assembly.Linker.Core.Output
{
    internal class MultipleOutput : IOutputFile
    {
        private readonly List<IOutputFile> _outputFiles;

        public MultipleOutput()
        {
            this._outputFiles = new List<IOutputFile>();
        }

        public void Add(IOutputFile output)
        {
            this._outputFiles.Add(output);
        }

        public void AddExtSection(ILinkerErrorCollect ec, IEnumerable<IGetByteable> memorys)
        {
            // Materialising the sequence once gives every output the same items and keeps a lazy
            // source from being enumerated again for each output.
            var mem = memorys as IList<IGetByteable> ?? memorys.ToList();
            foreach (IOutputFile item in this._outputFiles)
            {
                item.AddExtSection(ec, mem);
            }
        }

        public void AddExtSection(ILinkerErrorCollect ec, IGetByteable memory)
        {
            foreach (IOutputFile item in this._outputFiles)
            {
                item.AddExtSection(ec, memory);
            }
        }

        public void AddSymbol(ISymbol sym, bool global)
        {
            foreach (IOutputFile item in this._outputFiles)
            {
                item.AddSymbol(sym, global);
            }
        }

        public ILineNumberResolver GetLineNumberTable()
        {
            // Outputs are searched in insertion order; for example, with an FPGA output added
            // before an ELF output, the FPGA one returns null and the ELF table is returned.
            foreach (IOutputFile item in this._outputFiles)
            {
                var table = item.GetLineNumberTable();
                if (table != null)
                {
                    return table;
                }
            }

            // Null when the list is empty or no output gives a table.
            return null;
        }

        public void Save()
        {
            // Outputs are saved one after another, and an exception from one stops the outputs
            // after it from being saved.
            foreach (var file in this._outputFiles)
            {
                file.Save();
            }
        }

        public void SetRomData(ILinkerErrorCollect ec, IList<IMemory> memorys)
        {
            foreach (IOutputFile item in _outputFiles)
            {
                item.SetRomData(ec, memorys);
            }
        }

        public void SetRomWidth(RomWidth romWidth)
        {
            foreach (var file in this._outputFiles)
            {
                file.SetRomWidth(romWidth);
            }
        }
    }
}
