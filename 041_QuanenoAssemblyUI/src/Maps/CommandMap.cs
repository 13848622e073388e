/*
 * Maps each CommandType to a new command object and to whether its control is shown. GetCommand
 * passes the view model to most commands and also passes the project to build and open. The five
 * output-file types share one parameterless command. GetVisibility follows the same grouping:
 * those five are collapsed and the other listed types are visible. Both switches throw
 * ArgumentOutOfRangeException for any value they do not list, so a new enum member needs a case in
 * each method.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Quaneno.Assembly.UI.Commands;
using Quaneno.Assembly.UI.Core;
using Quaneno.Assembly.UI.ViewModel;

namespace Quaneno.Assembly.UI.Maps
{
    static class CommandMap
    {
        /// <summary>
        /// コマンドとﾌﾟﾛｼﾞｪｸﾄﾌｧｲﾙからコマンドのｲﾝｽﾀﾝｽを作る
        /// </summary>
        public static ICommand GetCommand(CommandType type, ProjectViewModel context, Project project)
        {
            // Returns a fresh instance on every call, so two lookups of the same type never share
            // a command object.
            switch (type)
            {
                case CommandType.About:
                    return new AboutCommand(context);
                case CommandType.Build:
                    return new BuildCommand(context, project);
                case CommandType.Cancel:
                    return new CancelCommand(context);
                case CommandType.CheckUpdate:
                    return new CheckUpdateCommand();
                case CommandType.DebugInfoOption:
                    return new DebugInfoOptionCommand(context);
                case CommandType.OpenFile:
                    return new OpenCommand(context, project);
                case CommandType.RemoveFile:
                    return new RemoveFileListCommand(context);
                case CommandType.SelectOutDir:
                    return new SelectOutDirCommand(context);
                case CommandType.History:
                    return new HistoryCommand(context);
                case CommandType.ElfFile:
                case CommandType.BinFile:
                case CommandType.FpgaFile:
                case CommandType.ListFile:
                case CommandType.MapFile:
                    return new OutputFileCommand();
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }

        public static Visibility GetVisibility(CommandType type)
        {
            switch (type)
            {
                case CommandType.About:
                case CommandType.Build:
                case CommandType.Cancel:
                case CommandType.CheckUpdate:
                case CommandType.DebugInfoOption:
                case CommandType.OpenFile:
                case CommandType.RemoveFile:
                case CommandType.SelectOutDir:
                case CommandType.History:
                    return Visibility.Visible;
                // Collapsed rather than Hidden, so these controls also take up no layout space.
                case CommandType.ElfFile:
                case CommandType.BinFile:
                case CommandType.FpgaFile:
                case CommandType.ListFile:
                case CommandType.MapFile:
                    return Visibility.Collapsed;
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }
    }
}
