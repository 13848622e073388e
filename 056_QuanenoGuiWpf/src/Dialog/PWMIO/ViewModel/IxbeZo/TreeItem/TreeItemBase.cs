/*
 * Common base for tree nodes: subclasses supply children and parent, and Name notifies bindings
 * only on an actual change.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.TreeItem

{
    public abstract class TreeItemBase : ViewModelBase, ITreeItemMode
    {
        public abstract ObservableCollection<ITreeItemMode> Items { get; }

        string _Name;
        public string Name
        {
            get { return _Name; }
            set
            {
                // Assigning an equal string raises no PropertyChanged, so re-setting the same name
                // causes no UI refresh.
                if (_Name != value)
                {
                    _Name = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }

        public abstract ITreeItemMode Parent { get; }
    }
}
