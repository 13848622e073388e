/*
 * Auto-import switch plus entry points to record undefined names and auto-define symbols.
 */
namespace Quaneno.Assembly.Asm.Service.TELTENIX
{
    internal interface INY8LAutoImportService
    {
        bool AutoImport { get; set; }

        void AutoDefineSymbol();

        void AddUndefineSymbol(string name);
    }
}
