/*
 * Runs the menu build. When data is loaded, a changed project is first saved through the inherited
 * save path, then the item goes to the build service while a wait cursor is shown.
 */
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.Service;
using System;
using System.Windows.Input;

namespace Quaneno.QFan.Wpf.Command.Menu
{
    /// <summary>
    /// 應用程式命令: 編譯
    /// </summary>
    internal class BuildCommand : FileCommand_Save
    {
        public BuildCommand(DataService service, RecentFileService recentFile,
            BuildService builder) : base(service, recentFile) => Builder = builder;

        /// <summary>
        /// 編譯服務
        /// </summary>
        public BuildService Builder { get; }

        public override bool CanExecute(object parameter) => Service?.IsNullData == false;

        public override void Run(DataItem item, Exception e)
        {
            // If the save fails or is cancelled, the method returns here, so unsaved changes never
            // reach the build.
            if (item.ProjectChange && !Save(item)) return;
            // 開始編譯
            Mouse.OverrideCursor = Cursors.Wait;
            Builder?.Build(item);
            Mouse.OverrideCursor = null;
        }
    }
}
