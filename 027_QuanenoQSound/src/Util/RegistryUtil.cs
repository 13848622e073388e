/*
 * The Description attributes carry registry subkey paths and value names. Code has to read that
 * text through reflection, because the enum values themselves are only ordinals.
 */
using System; 
using System.ComponentModel;

namespace Quaneno.QSound.Util
{
    internal enum ToolName
    {
        [Description("Software\\Quaneno\\Q-Writer")] QWriter,
        [Description("Software\\Quaneno\\Q-Melody")] QMelody,
        [Description("Software\\Quaneno\\Q-Studio")] QStudio,
        [Description("Software\\Quaneno\\Quick_IO")] QuickIO,
        [Description("Software\\Quaneno\\NYASM")] NYASM,
        [Description("Software\\Quaneno\\Q-Sound")] QSound,
    };
    internal enum RegKey
    {
        [Description("InstallDir")] Install,
        [Description("Version")] Version,
        [Description("filename")] FileName,
        [Description("BatchConvertFolder")] BatchConvertFolder,
    };
}
