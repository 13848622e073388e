/*
 * Two enumerations: RegKey, with Install, Version and FileName, and ToolName, listing five tools.
 */
namespace Quaneno.QCode.Utils
{
    public enum RegKey
    {
        Install,
        Version,
        FileName
    }

    public enum ToolName
    {
        QWriter,
        QMelody,
        QStudio,
        QuickIO,
        QCode,
    }
}
