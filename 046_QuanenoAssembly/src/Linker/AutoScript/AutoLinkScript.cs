/*
 * Collects the memories and symbols of an automatically built link script and prints them as text:
 * a MEMORY block listing every memory, then a SEGMENTS block in which segments are grouped by the
 * memory they load into. Memories are initialised as they are added, and SortMemory can reorder
 * them by start address before Write.
 */
using System.Linq;
using System.IO;
using System.Collections.Generic;

using Quaneno.Assembly.Linker.AutoScript.Memorys;

namespace Quaneno.Assembly.Linker.AutoScript
{
    class AutoLinkScript : ILinkScript, IWriteScript
    {
        /// <summary>
        /// GetSymbols returns this live list, so callers fill it in place; nothing in this class
        /// adds to it.
        /// </summary>
        List<IScriptSymbol> _symbols;

        public AutoLinkScript()
        {
            this.MemoryList = new List<AbstractScriptMemory>();
            this._symbols = new List<IScriptSymbol>();
        }

        public List<AbstractScriptMemory> MemoryList
        {
            get;
            private set;
        }

        public List<IScriptMemory> GetMemorys()
        {
            return this.MemoryList.Select(x => (IScriptMemory)x).ToList();
        }

        public List<IScriptSymbol> GetSymbols()
        {
            return _symbols;
        }

        public void AddMemory(AbstractScriptMemory memory)
        {
            // Initial runs before the memory joins the list, so every listed memory has already
            // been initialised.
            memory.Initial();
            this.MemoryList.Add(memory);
        }

        public void SortMemory()
        {
            this.MemoryList.Sort(new MemCompare());
        }

        public void Write(TextWriter writer)
        {
            writer.WriteLine("MEMORY");
            writer.WriteLine("{");
            foreach (var mem in this.MemoryList)
            {
                ((IWriteScript)mem).Write(writer);
            }
            writer.WriteLine("}");

            writer.WriteLine();

            writer.WriteLine("SEGMENTS");
            writer.WriteLine("{");
            foreach (var mem in this.MemoryList)
            {
                foreach (var seg in mem.ScriptSegments)
                {
                    // A segment is written only under the memory whose name equals its Load, so
                    // one that appears under several memories is not repeated.
                    if (seg.Load != mem.Name)
                    {
                        continue;
                    }

                    seg.Write(writer);
                }
            }
            writer.WriteLine("}");
        }

        class MemCompare : IComparer<IScriptMemory>
        {

            #region IComparer<IScriptMememory> 成员

            public int Compare(IScriptMemory x, IScriptMemory y)
            {
                // The result is negative when x starts lower, so the sort is ascending by Start.
                return x.Start - y.Start;
            }

            #endregion
        }
    }
}
