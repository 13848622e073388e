/*
 * Gives MDB data: an entry count, a presence flag, entry lookup by string key, and the Md3 file.
 */
using System;

using Quaneno.QCode.Compiler.Model;
namespace Quaneno.QCode.Compiler.NY45.Services
{
    interface IMdbService
    {
        int EntryCount { get; }
        bool HasMdb { get; }
        IQCodeMdbFileEntry GetEntry(String key);

        IQCodeMdbFile Md3 { get; }
    }
}
