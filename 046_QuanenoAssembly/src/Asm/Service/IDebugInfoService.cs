/*
 * Holds a settable compilation-unit debug record and accepts raw text for parsing.
 */
namespace Quaneno.Assembly.Asm.Service
{
    using BinFile.DwarfDie;

    internal interface IDebugInfoService
    {
        CompilationUnitDie CompilationDie { get; set; }

        void ParseText(string text);
    }
}
