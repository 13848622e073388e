/*
 * Builds a ToolStripItem for a small set of menu types whose captions are fixed here, mostly
 * top-level groups such as File, Edit, View, Tools and Help. Each caption goes into a new
 * MenuCommand along with the caller and the type. Other types give null. In Windows Forms text, an
 * ampersand marks the next letter as the access key, so "&File" is reached with Alt+F.
 */
using System.Windows.Forms;

namespace Quaneno.NorriTec.Commands.Menu
{
    /// <summary>
    /// Stateless, and its only member, Create, is static.
    /// </summary>
    public class MenuItemFactory
    {
        /// <summary>
        /// Passes caller unchanged to each MenuCommand, and no case reads it here. Some captions
        /// differ from the MenuCommandTypeWords text: Functions shows "F&amp;unction" and Tools
        /// shows "&amp;Tool".
        /// </summary>
        public static ToolStripItem Create(object caller, MenuCommandType type)
        {
            switch (type)
            {
                case MenuCommandType.AddSection:
                    return new MenuCommand(caller, type, "Add Section");
                case MenuCommandType.Compiler:
                    return new MenuCommand(caller, type, "&Compile");
                case MenuCommandType.Edit:
                    return new MenuCommand(caller, type, "&Edit");
                case MenuCommandType.EditSectionMode:
                    return new MenuCommand(caller, type, "&Section Edit");
                case MenuCommandType.File:
                    return new MenuCommand(caller, type, "&File");
                case MenuCommandType.Functions:
                    return new MenuCommand(caller, type, "F&unction");
                case MenuCommandType.Help:
                    return new MenuCommand(caller, type, "&Help");
                case MenuCommandType.Options:
                    return new MenuCommand(caller, type, "&Option");
                case MenuCommandType.RemoveSection:
                    return new MenuCommand(caller, type, "Remove Section");
                case MenuCommandType.SectionProperties:
                    return new MenuCommand(caller, type, "Section Properties");
                case MenuCommandType.SimulationGroup:
                    return new MenuCommand(caller, type, "&Simulation");
                case MenuCommandType.Tools:
                    return new MenuCommand(caller, type, "&Tool");
                case MenuCommandType.View:
                    return new MenuCommand(caller, type, "&View");
                // Null tells the caller that this factory has no custom item for the type.
                default:
                    return null;
            }
        }
    }
}
