/*
 * Keeps the root file nodes of the signal tree and forwards a double-click from any of their nodes
 * through its own MouseDoubleClick event. Contains finds a file node by name and then asks that
 * node about the signal.
 */
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.File;
using System;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.TreeItem
{
    public class PWMSignalTreeViewModel
    {
        public ObservableCollection<ITreeItemMode> NodeList { get; } =
          new ObservableCollection<ITreeItemMode>();

        internal event Action<ITreeItemMode> MouseDoubleClick;

        internal void AddFile(string label, IPIOFile pio)
        {

            // PIO is assigned in the initializer, so the signal children already exist when the
            // node enters NodeList.
            FileNodeViewModel figureNodeViewModel = new FileNodeViewModel()
            {
                Name = label,
                PIO = pio
            };

            figureNodeViewModel.MouseDoubleClick += (e) =>
            {
                MouseDoubleClick?.Invoke(e);
            };

            NodeList.Add(figureNodeViewModel);
        }

        internal bool Contains(string label, string signal)
        {
            // Example: Contains("a.pio", "") and Contains("", "S1") both return true, and no
            // lookup takes place.
            if (string.IsNullOrWhiteSpace(signal) || string.IsNullOrWhiteSpace(label)) { return true; }

            foreach (FileNodeViewModel item in NodeList)
            {
                // The file name is matched literally as a whole, case-insensitive. The first matching
                // file decides the result, and later files are not checked.
                if (Regex.IsMatch(label, "^" + Regex.Escape(item.Name) + "$", RegexOptions.IgnoreCase))
                {
                    return item.ContainsSignal(signal);
                }
            }
            // This result is reached only when no file node's name matches the label, e.g.
            // Contains("x.pio", "S1") with no such file.
            return false;
        }
    }
}
