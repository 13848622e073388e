/*
 * Defines symbols for every script segment marked Define. A load symbol is defined in the memory
 * the segment loads from, and run-address and size symbols in the memory it runs from. Segments
 * that do not implement ISegmentImp are skipped.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Linker.Core.Segments;
using Quaneno.Assembly.Linker.Core.Symbols;

namespace Quaneno.Assembly.Linker.Core.SymbolAdder {
    internal class SegmentSymbolAdder : ISymbolAdder {
        #region ISymbolAdder Members

        public void AddSymbol(ISymbolTable symbolTable, IList<IMemory> memorys) {
            foreach (IMemory memory in memorys) {
                foreach (ISegment seg in memory.Segments) {
                    ISegmentImp segimp = seg as ISegmentImp;


                    if (segimp == null) continue;

                    if (!segimp.ConfigSeg.Define) continue;

                    // A segment listed under several memories is visited once per memory, and the
                    // name checks put each symbol in its matching memory. If the load and run
                    // memories are the same, all three symbols are defined in one visit.
                    if (segimp.GetLoadMemoryName() == memory.Name) {
                        DefineLoad(segimp.ConfigSeg, symbolTable, segimp.OffsetOfLoadRom);
                    }
                    if (segimp.GetRunMemoryName() == memory.Name) {
                        DefineRun(segimp.ConfigSeg, symbolTable, segimp.OffsetOfRunRom);
                        DefineSize(segimp.ConfigSeg, symbolTable, segimp.GetSize());
                    }
                }
            }
        }
        #endregion
        private void DefineLoad(IScriptSegment configSeg, ISymbolTable symbolTable, int offsetOfRom) {
            ISymbol sym = new SegmentSymbol(configSeg.Name, 
                offsetOfRom, SegmentSymbol.SSType.Load);
            symbolTable.AddSymbol(sym);
        }

        private void DefineRun(IScriptSegment configSeg, ISymbolTable symbolTable, int offsetOfRom) {
            ISymbol sym = new SegmentSymbol(configSeg.Name, 
                offsetOfRom, SegmentSymbol.SSType.Run);
            symbolTable.AddSymbol(sym);
        }

        /// <summary>
        /// The symbol name is "__", then the segment name without dots, then "_size__", all
        /// lowercased; for example, .Text becomes __text_size__. The value is the segment's size at
        /// this moment.
        /// </summary>
        private void DefineSize(IScriptSegment configSeg, ISymbolTable symbolTable, int value) {
            ISymbol sym = new AbsSymbol(string.Format("__{0}_size__", 
                configSeg.Name.Replace(".", "")).ToLower(), SymbolType.Normal, value);
            symbolTable.AddSymbol(sym);
        }

    }
}
