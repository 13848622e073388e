/*
 * Builds the command table that XAML bindings look up by CommandType: one entry per enum value,
 * each holding the ICommand and the visibility that CommandMap returns for it.
 */
using System;
using System.Windows.Input;
using System.Windows;
using System.Collections.Generic;
using Quaneno.Assembly.UI.Commands;
using System.Linq;
using Quaneno.Assembly.UI.ViewModel;
using Quaneno.Assembly.UI.Maps;

namespace Quaneno.Assembly.UI.Core {
    /// <summary>
    /// xamlのBindingで利用するコマンド
    /// </summary>
    class Command : Dictionary<CommandType, CommandItem> {
        public Command(ProjectViewModel context, Project project) {
            // Values are unboxed to int and cast back to the enum; the indexer overwrites if a key
            // repeats.
            foreach (CommandType type in Enum.GetValues(typeof(CommandType)).Cast<int>().Select(v=>(CommandType)v)) {
                this[type] = new CommandItem(){Cmd=CommandMap.GetCommand(type, context, project), Visibility=CommandMap.GetVisibility(type)};
            }
        }
    }
    class CommandItem {
        public ICommand Cmd { get; set; }
        public Visibility Visibility { get; set; }
    }
}
