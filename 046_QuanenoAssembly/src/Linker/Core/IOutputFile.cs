using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Core
{
    /// <summary>
    /// Output file writer.
    /// </summary>
    internal interface IOutputFile
    {
        /// <summary>
        /// Extra sections are written beside the main ROM data.
        /// </summary>
        void AddExtSection(ILinkerErrorCollect ec, IEnumerable<IGetByteable> memorys);

        void AddExtSection(ILinkerErrorCollect ec, IGetByteable memory);

        /// <summary>
        /// This is a internal symbol table.
        /// 
        /// Uses when an external symbol is broker from
        ///   one output file to another.
        /// </summary>
        void AddSymbol(ISymbol sym, bool global);

        ILineNumberResolver GetLineNumberTable();

        void Save();

        /// <summary>
        /// SetRomData and SetRomWidth must be called before Save.
        /// </summary>
        void SetRomData(ILinkerErrorCollect ec, IList<IMemory> memorys);

        void SetRomWidth(RomWidth romWidth);
    }
}
