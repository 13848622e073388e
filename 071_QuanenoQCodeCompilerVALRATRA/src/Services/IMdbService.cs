/*
 * Exposes the MDB data: whether it exists, the MD3 file, entries by name, and tests for drums by
 * number, for any drum, and for instruments.
 */
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IMdbService
    {
        bool HasMdb { get; }
        QCodeMd3File Md3 { get; }
        IQCodeMdbFileEntry GetMdbEntry(string name);
        bool HasDrum(int number);
        bool HasDrum();
        bool HasInstrument();
    }
}
