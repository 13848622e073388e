/*
 * Maps string keys to command objects in three static dictionaries, one for each command
 * interface: ICommand, ICheckedCommand and ITextboxCommand. Every command object is built once,
 * when the class is first used, and each lookup hands back that same object, so any state a
 * command keeps is shared by all callers. Keys are compared exactly and case-sensitively by the
 * default string comparer. An unknown key returns null instead of throwing, so callers must check
 * the result before running it.
 */
using Quaneno.QSound.Command;
using System.Collections.Generic;
namespace Quaneno.QSound.Factory
{
    /// <summary>
    /// Static registry with no instance members of its own; the three Get methods are its only
    /// public entry points.
    /// </summary>
    class CommandFactory
    {
        /// <summary>
        /// Keys must match the caller's string character for character, including irregular
        /// spellings such as "MenucommandClearAllMark" and "MenuCommand_AverangeFrequency". A
        /// duplicate key in this initializer would make Dictionary.Add throw while the type is
        /// being initialized, and then every later call into the class would fail with a
        /// TypeInitializationException.
        /// </summary>
        static Dictionary<string, ICommand> _dict { get; } = new Dictionary<string, ICommand>()
        {
            {"MenuCommandAbout", new MenuCommandAbout() },
            {"MenuCommandAutoMark", new MenuCommandAutoMark() },
            { "MenuCommand_AverangeFrequency",new MenuCommand_AverangeFrequency()},
            {"MenucommandClearAllMark", new MenucommandClearAllMark() },
            {"CloseCommand", new CloseCommand() },
            {"MenuCommandCopy", new MenuCommandCopy() },
            {"MenuCommandCut", new MenuCommandCut() },
            {"ExitCommand",new ExitCommand() },
            { "MenuCommand_QEQ",new MenuCommand_QEQ()},
            {"MenuCommandFunctionWindow",new MenuCommandFunctionWindow()},
            { "MenuCommand_GenerateSilence",new MenuCommand_GenerateSilence()},
            {"MenuCommandGoToEnd", new MenuCommandGoToEnd() },
            {"MenuCommandGoToStart", new MenuCommandGoToStart() },
            {"HistoryCommand",new HistoryCommand() },
            {"CheckUpdateCommand", new CheckUpdateCommand() },
            {"MenuCommandInsertMark", new MenuCommandInsertMark() },
            { "MenuCommandOpen", new MenuCommandOpen() },
            {"MenuCommandPaste", new MenuCommandPaste() },
            {"MenuCommandPause",new MenuCommandPause() },
            {"MenuCommandPlay", new MenuCommandPlay() },
            {"MenuCommandRecentFile", new MenuCommandRecentFile() },
            {"MenuCommandRedo", new MenuCommandRedo() },
            {"MenuCommandRename",new MenuCommandRename() },
            {"MenuCommandRepeat", new MenuCommandRepeat() },
            {"MenuCommandRepeatFile",new MenuCommandRepeatFile() },
            {"MenuCommandSave",new MenuCommandSave() },
            {"MenuCommandSaveAs",new MenuCommandSaveAs() },
            {"MenuCommandSaveAsMultiFile",new MenuCommandSaveAsMultiFile() },
            {"MenuCommand_Silence",new MenuCommand_Silence() },
            {"MenucommandSplit", new MenucommandSplit() },
            {"MenuCommandSplitWindow", new MenuCommandSplitWindow() },
            {"MenuCommandStop",new MenuCommandStop() },
            { "MenuCommandUndo", new MenuCommandUndo() },
            { "MenuCommandZoomIn", new MenuCommandZoomIn() },
            { "MenuCommandZoomOut", new MenuCommandZoomOut() },
            { "MenuCommand_Amplify", new MenuCommand_Amplify() },
            {"MenuCommand_SpaceButton", new MenuCommand_SpaceButton()},
            {"MenuCommandRemove", new MenuCommandRemove() },
            {"MenuCommand_WaveWindowOnly",new MenuCommand_WaveWindowOnly() },
            {"DownloadCommand",new DownloadCommand() },
            {"MenuCommand_Resample",new MenuCommand_Resample() },
            {"MenuCommand_Compressor",new MenuCommand_Compressor() },
            {"MenuCommand_QBass",new MenuCommand_QBass() },
            { "MenuCommand_QNoise",new MenuCommand_QNoise()},
            { "MenuCommand_RemoveMark",new MenuCommand_RemoveMark()},
            { "ConfigureCommand_SpeakerType",new ConfigureCommand_SpeakerType()},
            {"ConfigureCommand_SampleRate",new ConfigureCommand_SampleRate()},
            { "ConfigureCommand_ReductionType",new ConfigureCommand_ReductionType()},
            { "ConfigureCommand_NoiseReduction",new ConfigureCommand_NoiseReduction()},
            { "NoiseSuppressionCommand",new NoiseSuppressionCommand()},
            { "ConfigureCommand_Volume",new ConfigureCommand_Volume()},
            { "ConfigureCommand_Normalize",new ConfigureCommand_Normalize()},
            { "ConfigureCommand_NormalizeValue",new ConfigureCommand_NormalizeValue()},
            { "ConfigureCommand_Optimizer",new ConfigureCommand_Optimizer()},
            {"ConfigureCommand_Browser",new ConfigureCommand_Browser() },
            {"ConfigureCommand_Process",new ConfigureCommand_Process() },
            {"TrimMiniLengthCommand", new TrimMiniLengthCommand() },
            { "NoiseGateCommand",new NoiseGateCommand()},
            { "ConfigureCommand_UndoProcess",new ConfigureCommand_UndoProcess()},
            { "TrimEnabledCommand",new TrimEnabledCommand()},
            { "MenuCommandBatchConvert",new MenuCommandBatchConvert()},
            { "ConfigureCommand_QBass",new ConfigureCommand_QBass()},
            { "ConfigureCommand_AlgorithmType",new ConfigureCommand_AlgorithmType()},
        };
        /// <summary>
        /// Checks ContainsKey before indexing, so a missing name gives null rather than a
        /// KeyNotFoundException. A null name still throws ArgumentNullException from ContainsKey.
        /// </summary>
        public static ICommand GetCommand(string name)
        {
            if (!_dict.ContainsKey(name))
            {
                return null;
            }
            return _dict[name];
        }
        /// <summary>
        /// A separate table, so these keys resolve only through GetCheckedCommand. For example,
        /// "RenameCommand_MatchCase" is found there, while GetCommand returns null for it.
        /// </summary>
        static IDictionary<string, ICheckedCommand> ICheckedCommands { get; } = new Dictionary<string, ICheckedCommand>()
        {
            { "RenameCommand_AutoNumberRulerBefore",new RenameCommand_AutoNumberRulerBefore()},
            { "RenameCommand_AutoNumberRulerAfter",new RenameCommand_AutoNumberRulerAfter()},
            { "RenameCommand_AutoNumberRulerNone",new RenameCommand_AutoNumberRulerNone()},
            { "RenameCommand_ChangeFilenameInsertAfter",new RenameCommand_ChangeFilenameInsertAfter()},
            { "RenameCommand_ChangeFilenameInsertBefore",new RenameCommand_ChangeFilenameInsertBefore()},
            { "RenameCommand_ChangeFilenameRulerNone",new RenameCommand_ChangeFilenameRulerNone()},
            { "RenameCommand_ChangeFilenameRulerRemove",new RenameCommand_ChangeFilenameRulerRemove()},
            { "RenameCommand_LetterRulerNone",new RenameCommand_LetterRulerNone()},
            { "RenameCommand_LetterRulerUpper",new RenameCommand_LetterRulerUpper()},
            { "RenameCommand_LetterRulerLower",new RenameCommand_LetterRulerLower()},
            { "RenameCommand_LetterRulerFirst",new RenameCommand_LetterRulerFirst()},
            { "RenameCommand_ChangeFilenameRulerReplace",new RenameCommand_ChangeFilenameRulerReplace()},
            { "RenameCommand_MatchCase",new RenameCommand_MatchCase()},
        };
        /// <summary>
        /// The same separation applies here: these keys are reachable only through
        /// GetTextboxCommand, and the other two getters return null for them.
        /// </summary>
        static IDictionary<string, ITextboxCommand> ITextboxCommands { get; } = new Dictionary<string, ITextboxCommand>()
        {
            { "RenameCommand_AutoNumberZeroFill",new RenameCommand_AutoNumberZeroFill()},
            { "RenameCommand_AutoNumberIncrement",new RenameCommand_AutoNumberIncrement()},
            { "RenameCommand_NameString",new RenameCommand_NameString()},
            { "RenameCommand_AutoNumberStart",new RenameCommand_AutoNumberStart()},
            { "RenameCommand_BeReplaceString",new RenameCommand_BeReplaceString()},
            { "RenameCommand_ReplaceString",new RenameCommand_ReplaceString()},
        };
        /// <summary>
        /// Follows the same pattern as GetCommand: the shared instance or null, and
        /// ArgumentNullException for a null key.
        /// </summary>
        public static ICheckedCommand GetCheckedCommand(string key)
        {
            if (!ICheckedCommands.ContainsKey(key)) { return null; }
            return ICheckedCommands[key];
        }
        /// <summary>
        /// Works like GetCheckedCommand, but reads the textbox table.
        /// </summary>
        public static ITextboxCommand GetTextboxCommand(string key)
        {
            if (!ITextboxCommands.ContainsKey(key)) { return null; }
            return ITextboxCommands[key];
        }
    }
}
