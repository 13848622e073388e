/*
 * Maps a MenuCommandType to a new ICommand object that carries out that menu action. Create is a
 * single switch with one case per handled value. Each call constructs a fresh command object, so
 * no instance is shared between callers or between calls. Values with no case fall to the default
 * branch and give null, so callers must check the result before using it. Examples are File, Edit,
 * View, Help, Tools, Delete, Find and Replace.
 */
namespace Quaneno.NorriTec.Commands.Menu
{
    /// <summary>
    /// Holds no state, and its only member, Create, is static, so callers use it without creating
    /// an instance.
    /// </summary>
    public class MenuCommandFactory
    {
        /// <summary>
        /// Returns a command for the given type, or null when the switch has no case for it. For
        /// example, Create(MenuCommandType.Save) gives a new SaveCommand, while
        /// Create(MenuCommandType.File) gives null.
        /// </summary>
        public static ICommand Create(MenuCommandType type)
        {
            // Each enum value matches at most one case, so case order does not change the result.
            // A new command type needs its own case here, or Create returns null for it.
            switch (type)
            {
                case MenuCommandType.About:
                    return new AboutCommand();
                case MenuCommandType.AddMuteSection:
                    return new AddMuteSectionCommand();
                case MenuCommandType.AddSection:
                    return new AddSectionCommand();
                case MenuCommandType.Ascend:
                    return new AscendCommand();
                case MenuCommandType.Build:
                    return new BuildCommand();
                case MenuCommandType.CheckForUpdate:
                    return new CheckForUpdateCommand();
                // Close builds CloseProjectCommand, so here the class name does not follow the
                // enum name.
                case MenuCommandType.Close:
                    return new CloseProjectCommand();
                case MenuCommandType.Copy:
                    return new CopyCommand();
                case MenuCommandType.CubicSpline:
                    return new CubicSplineCommand();
                case MenuCommandType.Cut:
                    return new CutCommand();
                case MenuCommandType.Descend:
                    return new DescendCommand();
                case MenuCommandType.EditMode:
                    return new EditModeCommand();
                // EditSectionMode builds SectionEditModeCommand, with the two words in the other
                // order.
                case MenuCommandType.EditSectionMode:
                    return new SectionEditModeCommand();
                // EndMsTime and EndTime build separate command classes, although
                // MenuCommandTypeWords gives both the same text "End". The Start, Length and
                // SignalLength pairs below work the same way.
                case MenuCommandType.EndMsTime:
                    return new EndMsTimeCommand();
                case MenuCommandType.EndTime:
                    return new EndTimeCommand();
                case MenuCommandType.Exit:
                    return new ExitCommand();
                case MenuCommandType.Export:
                    return new ExportCommand();
                case MenuCommandType.Flashing:
                    return new FlashingCommand();
                // GammaAdjust and GammaAdjustSettings also build two different classes that share
                // the display word "Gamma Adjust".
                case MenuCommandType.GammaAdjust:
                    return new GammaAdjustCommand();
                case MenuCommandType.GammaAdjustSettings:
                    return new GammaAdjustSettingsCommand();
                case MenuCommandType.GoToEnd:
                    return new GoToEndCommand();
                case MenuCommandType.GoToStart:
                    return new GoToStartCommand();
                // History builds HistroyCommand, spelled as that class is declared.
                case MenuCommandType.History:
                    return new HistroyCommand();
                case MenuCommandType.IcBody:
                    return new IcBodyCommand();
                case MenuCommandType.IcBodyLabel:
                    return new IcBodyLabelCommand();
                case MenuCommandType.InsertMode:
                    return new InsertModeCommand();
                case MenuCommandType.Invert:
                    return new InvertCommand();
                case MenuCommandType.LengthMsTime:
                    return new LengthMsTimeCommand();
                case MenuCommandType.LengthTime:
                    return new LengthTimeCommand();
                case MenuCommandType.LevelControl:
                    return new LevelControlCommand();
                case MenuCommandType.LevelHigh:
                    return new LevelHighCommand();
                case MenuCommandType.LevelLow:
                    return new LevelLowCommand();
                case MenuCommandType.Line:
                    return new LineCommand();
                case MenuCommandType.Loop:
                    return new LoopCommand();
                case MenuCommandType.LoopSimulation:
                    return new LoopSimulationCommand();
                // NewProject and OpenProject build NewCommand and OpenCommand, so searching by
                // enum name will not find these classes.
                case MenuCommandType.NewProject:
                    return new NewCommand();
                case MenuCommandType.Offset:
                    return new OffsetCommand();
                case MenuCommandType.OpenProject:
                    return new OpenCommand();
                case MenuCommandType.Paste:
                    return new PasteCommand();
                case MenuCommandType.Pause:
                    return new PauseCommand();
                case MenuCommandType.Play:
                    return new PlayCommand();
                // Options also has a case in MenuItemFactory, which gives its menu item the
                // caption "&Option".
                case MenuCommandType.Options:
                    return new OptionsCommand();
                case MenuCommandType.QColor:
                    return new QColorCommand();
                case MenuCommandType.QColorFunctions:
                    return new QColorFunctionsCommand();
                case MenuCommandType.QWriter:
                    return new QWriterCommand();
                // RecentFile yields one command per call, while RecentFilesCommandGroup, listed
                // next in the word table, has no case and gives null.
                case MenuCommandType.RecentFile:
                    return new RecentFileCommand();
                case MenuCommandType.Redo:
                    return new RedoCommand();
                // AddSection, RemoveSection, SectionProperties, EditSectionMode and Options appear
                // both here and in MenuItemFactory, so these types get both a command from this
                // switch and a custom menu item there.
                case MenuCommandType.RemoveSection:
                    return new RemoveSectionCommand();
                case MenuCommandType.ReplaceMode:
                    return new ReplaceModeCommand();
                case MenuCommandType.Reverse:
                    return new ReverseCommand();
                case MenuCommandType.RomOptimize:
                    return new RomOptimizeCommand();
                case MenuCommandType.Save:
                    return new SaveCommand();
                case MenuCommandType.SaveAs:
                    return new SaveAsCommand();
                case MenuCommandType.SectionCrossing:
                    return new SectionCrossingCommand();
                case MenuCommandType.SectionCrossingItems:
                    return new SectionCrossingItemsCommand();
                case MenuCommandType.SectionProperties:
                    return new SectionPropertiesCommand();
                case MenuCommandType.SectionRename:
                    return new SectionRenameCommand();
                case MenuCommandType.SelectAll:
                    return new SelectAllCommand();
                case MenuCommandType.SelectInformation:
                    return new SelectInformationCommand();
                case MenuCommandType.SelectMode:
                    return new SelectModeCommand();
                case MenuCommandType.Settings:
                    return new SettingsCommand();
                case MenuCommandType.Shift:
                    return new ShiftCommand();
                case MenuCommandType.SignalLength:
                    return new SignalLengthCommand();
                case MenuCommandType.SignalMsLength:
                    return new SignalMsLengthCommand();
                case MenuCommandType.Simulation:
                    return new SimulationCommand();
                case MenuCommandType.Sort:
                    return new SortCommand();
                case MenuCommandType.StartMsTime:
                    return new StartMsTimeCommand();
                case MenuCommandType.StartTime:
                    return new StartTimeCommand();
                case MenuCommandType.Stop:
                    return new StopCommand();
                case MenuCommandType.Undo:
                    return new UndoCommand();
                case MenuCommandType.ZoomIn:
                    return new ZoomInCommand();
                case MenuCommandType.ZoomInFull:
                    return new ZoomInFullCommand();
                case MenuCommandType.ZoomOut:
                    return new ZoomOutCommand();
                case MenuCommandType.ZoomOutFull:
                    return new ZoomOutFullCommand();
                case MenuCommandType.ZoomToSelection:
                    return new ZoomToSelectionCommand();                
                // Reached for each value not listed above, including the group values that
                // MenuItemFactory handles: File, Edit, View, Tools, Help, Functions, Compiler and
                // SimulationGroup. Null here means this factory has no command for that type.
                default:
                    return null;
            }
        }
    }
}
