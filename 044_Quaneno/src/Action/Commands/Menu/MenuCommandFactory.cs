/*
 * Turns a MenuCommandType into the ICommand object that carries it out, using one switch with a
 * case for each supported type. Every call returns a new instance, so no command object is shared
 * between menus or calls. This method sets neither Owner nor anything else on the returned object.
 * Types without a case give null.
 */
namespace Quaneno.Action.Commands.Menu
{
    /// <summary>
    /// 菜单命令工厂。
    /// </summary>
    public class MenuCommandFactory
    {
        /// <summary>
        /// 创建菜单命令。
        /// </summary>
        /// <param name="type">菜单命令类型</param>
        /// <returns>菜单命令</returns>
        public static ICommand Create(MenuCommandType type)
        {
            // Each type maps to exactly one class. A new MenuCommandType value falls through to
            // the null default until a case is added here.
            switch (type)
            {
                case MenuCommandType.Add:
                    return new AddCommand();
                case MenuCommandType.AddCustomColor:
                    return new AddCustomColorCommand();
                case MenuCommandType.Clear:
                    return new ClearCommand();
                case MenuCommandType.ClearAll:
                    return new ClearAllCommand();
                case MenuCommandType.ClearAllActionMark:
                    return new ClearAllActionMarkCommand();
                case MenuCommandType.ColorWheelMode:
                    return new ColorWheelModeCommand();
                case MenuCommandType.Copy:
                    return new CopyCommand();
                case MenuCommandType.Delete:
                    return new DeleteCommand();
                case MenuCommandType.EqualInterval:
                    return new EqualIntervalCommand();
                case MenuCommandType.Export:
                    return new ExportCommand();
                case MenuCommandType.GradualChange:
                    return new GradualChangeCommand();
                case MenuCommandType.Import:
                    return new ImportCommand();
                // The class name is spelled InsertActionMarkComamnd and must be referenced with
                // that spelling.
                case MenuCommandType.InsertActionMark:
                    return new InsertActionMarkComamnd();
                case MenuCommandType.Loop:
                    return new LoopCommand();
                case MenuCommandType.MarkList:
                    return new MarkListCommand();
                case MenuCommandType.MarkProperties:
                    return new MarkPropertiesCommand();
                case MenuCommandType.MarkView:
                    return new MarkViewCommand();
                case MenuCommandType.NoChange:
                    return new NoChangeCommand();
                case MenuCommandType.OnRoute:
                    return new OnRouteCommand();
                case MenuCommandType.Paste:
                    return new PasteCommand();
                // Properties and MarkProperties are separate types, each mapped to its own class.
                case MenuCommandType.Properties:
                    return new PropertiesCommand();
                case MenuCommandType.Redo:
                    return new RedoCommand();
                case MenuCommandType.RemoveActionMark:
                    return new RemoveActionMarkCommand();
                case MenuCommandType.RemoveMark:
                    return new RemoveMarkCommand();
                // Reset produces ResetCommand, which serves both QColorDialog and
                // GammaAdjustDialog owners, depending on what Owner holds at run time.
                case MenuCommandType.Reset:
                    return new ResetCommand();
                case MenuCommandType.Reverse:
                    return new ReverseCommand();
                case MenuCommandType.RGBSwitch:
                    return new RGBSwitchCommand();
                case MenuCommandType.Undo:
                    return new UndoCommand();
                case MenuCommandType.ZoomIn:
                    return new ZoomInCommand();
                case MenuCommandType.ZoomOut:
                    return new ZoomOutCommand();
                // Callers get null for any type not listed above and must check it before calling
                // Run.
                default:
                    return null;
            }
        }
    }
}
