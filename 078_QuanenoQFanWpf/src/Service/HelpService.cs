/*
 * Opens the help windows over the main window: the revision history loaded from an embedded
 * resource stream, the about dialog, and the update tool. Update checks are delegated to whatever
 * tool ToolInfoManager has registered as ToolId.Update.
 */
using System;
using System.Windows;
using System.Windows.Resources;
using Quaneno.Gui.Wpf;
using Quaneno.QFan.Wpf.Service;
using Quaneno.Tools;
using Quaneno.Util;

namespace Quaneno.QFan.Wpf.Service
{
    public class HelpService
    {
        public void ShowHistory()
        {
            RevisionHistoryWpf History = new RevisionHistoryWpf() { Owner = Application.Current.MainWindow };
            // The history is read from a Resource of the library, so History.xml must stay built
            // as a Resource.
            Uri uri = new Uri("pack://application:,,,/Quaneno;component/078_QuanenoQFanWpf/src/Service/Help/History.xml");
            StreamResourceInfo info = Application.GetResourceStream(uri);
            History.LoadHistory(info.Stream);
            History.ShowDialog();
        }
        public void ShowAbout()
        {
            Quaneno.Gui.AboutDialogWpf ad = new Quaneno.Gui.AboutDialogWpf() { Owner = Application.Current.MainWindow };
            ad.ShowDialog();
        }

        public void ShowCheckUpdate(bool activeCheck)
        {
            // Does nothing when no update tool is registered. Otherwise it waits for that tool to
            // exit before returning.
            if (ToolInfoManager.TryGetInfo(ToolId.Update, out var ui))
            {
                ui.Invoke(new AutoUpdateInvokeParameter(QuanenoAssemblyInfo.GetProductFullName(), CultureService.CultureInfo) { CheckForUpdates = activeCheck });
                ui.WaitForExit();
            }
        }

        /// <summary>
        /// Asks the update tool about another tool, named by its description and version. Tools
        /// whose version build part is "0" are skipped. Unlike ShowCheckUpdate, this does not wait
        /// for the updater to finish.
        /// </summary>
        public void Update(ToolId id, bool activeCheck)
        {
            var info = ToolInfoManager.GetInfo(id);
            if (info != null && info.Version.Build != "0")
            {
                var p = new AutoUpdateInvokeParameter(string.Format("{0} {1}", info.Id.GetDescription(), info.Version), CultureService.CultureInfo) { CheckForUpdates = activeCheck };
                ToolInfoManager.GetInfo(ToolId.Update)?.Invoke(p);
            }
        }
    }
}
