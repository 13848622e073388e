/*
 * Identifiers for the UI's commands and for the kinds of output file it can produce.
 */
namespace Quaneno.Assembly.UI.Core;

internal enum CommandType
{
    About,
    Build,
    Cancel,
    CheckUpdate,
    DebugInfoOption,
    OpenFile,
    RemoveFile,
    SelectOutDir,
    History,
    ElfFile,
    BinFile,
    FpgaFile,
    ListFile,
    MapFile
}
