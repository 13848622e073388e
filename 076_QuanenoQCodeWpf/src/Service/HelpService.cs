using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using Quaneno.Gui;
using Quaneno.Gui.Wpf;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.Tools;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Service
{
    /// <summary>
    /// The Help menu: revision history, about box, update check through the update tool, and the
    /// help document of the chip in use.
    /// </summary>
    public class HelpService
    {
        /// <summary>
        /// The text selected in the editor, or an empty text when nothing is selected.
        /// </summary>
        public static string GetSelectedText()
        {
            return LayoutManager.NullSelection ? string.Empty : LayoutManager.GetSelectionText();
        }

        /// <summary>
        /// Shows History.xml of the application folder.
        /// </summary>
        public void ShowHistory()
        {
            var path = Path.Combine(ApplicationSetting.CurrentDir, "History.xml");
            if (!File.Exists(path))
            {
                MessageService.Show(4, path);
                return;
            }
            var history = new RevisionHistoryWpf() { Owner = Application.Current.MainWindow };
            using (var stream = File.OpenRead(path))
            {
                history.LoadHistory(stream);
            }
            history.ShowDialog();
        }

        public void ShowAbout()
        {
            new AboutDialogWpf() { Owner = Application.Current.MainWindow }.ShowDialog();
        }

        /// <summary>
        /// Lists the Quaneno modules loaded with their versions.
        /// </summary>
        public void ShowAboutModules()
        {
            var modules = AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetName())
                .Where(n => n.Name.StartsWith("Quaneno", StringComparison.OrdinalIgnoreCase))
                .Select(n => n.Name + " " + n.Version);
            MessageService.ShowDialog(string.Join(Environment.NewLine, modules), MessageBoxButton.OK, MessageBoxImage.Information, Application.Current.MainWindow);
        }

        /// <summary>
        /// Lets the update tool look for a newer Q-Code; nothing happens without the tool.
        /// </summary>
        public void ShowCheckUpdate()
        {
            Update(QuanenoAssemblyInfo.GetProductFullName());
        }

        /// <summary>
        /// Lets the update tool look for a newer version of an installed tool.
        /// </summary>
        public void ShowCheckUpdate(ToolId id)
        {
            var info = ToolInfoManager.GetInfo(id);
            if (info != null)
            {
                Update(string.Format("{0} {1}", id.GetDescription(), info.Version));
            }
        }

        static void Update(string productName)
        {
            if (ToolInfoManager.TryGetInfo(ToolId.AutoUpdate, out var updater))
            {
                updater.Invoke(new AutoUpdateInvokeParameter(productName, CultureService.CultureInfo) { CheckForUpdates = true });
            }
        }

        /// <summary>
        /// Opens the help document of the chip: the first of Help\&lt;chip&gt;, &lt;series&gt;,
        /// &lt;family&gt; and Q-Code (.chm or .pdf) in the application folder.
        /// </summary>
        public void ShowHelp(string chip, string series, string family)
        {
            var folder = Path.Combine(ApplicationSetting.CurrentDir, "Help");
            foreach (var name in new[] { chip, series, family, "Q-Code" })
            {
                if (string.IsNullOrEmpty(name))
                    continue;
                foreach (var extension in new[] { ".chm", ".pdf" })
                {
                    var path = Path.Combine(folder, name + extension);
                    if (File.Exists(path))
                    {
                        Process.Start(path);
                        return;
                    }
                }
            }
            MessageService.Show(4, Path.Combine(folder, "Q-Code.chm"));
        }
    }
}
