/*
 * Leaf tree node for one signal, tied to its parent file node when it is created. A double left
 * click raises MouseDoubleClick with the node itself, and the parent forwards that event upward.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.TreeItem
{
    public class MarkNodeViewModel : TreeItemBase
    {
        /// <summary>
        /// The parent is fixed here and is read-only afterwards, and the click handler fires only
        /// while it is non-null.
        /// </summary>
        public MarkNodeViewModel(ITreeItemMode parent)
        {
            Parent = parent;
        }

        public override ObservableCollection<ITreeItemMode> Items { get; }

        public override ITreeItemMode Parent { get; }

        internal event Action<ITreeItemMode> MouseDoubleClick;


        private ICommand _MouseLeftButtonDownCommand;
        public ICommand MouseLeftButtonDownCommand
        {
            get
            {
                // It is built lazily once, and the XAML command binding keeps getting the same
                // instance.
                return _MouseLeftButtonDownCommand
                    ?? (_MouseLeftButtonDownCommand = new RelayCommand<System.Windows.Input.MouseButtonEventArgs>(MouseLeftButtonDown));
            }
        }

        private void MouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ClickCount >= 2)
            {
                if (Parent != null)
                {
                    MouseDoubleClick?.Invoke(this);
                }
            }
        }
    }
}
