/*
 * Root tree node for one file. Assigning PIO creates a child MarkNodeViewModel for each of the
 * file's signal names, and double-clicks on the children, or on this node itself, come out through
 * one MouseDoubleClick event. ContainsSignal checks a name against the file's signal list, and
 * Parent is null, which makes this node a root.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.File;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.TreeItem
{
    public class FileNodeViewModel : TreeItemBase
    {
        /// <summary>
        /// This holds the MarkNodeViewModel children that Add creates, one per signal name, in the
        /// order of the file's list.
        /// </summary>
        public override ObservableCollection<ITreeItemMode> Items { get; } =
         new ObservableCollection<ITreeItemMode>();

        public override ITreeItemMode Parent { get { return null; } }

        private IPIOFile _PIO;
        internal IPIOFile PIO
        {
            get { return _PIO; }
            set
            {
                if (_PIO != value)
                {
                    _PIO = value;
                    if (PIO.Signals != null)
                    {
                        AddRange(PIO.Signals);
                    }
                }
            }
        }

        internal event Action<ITreeItemMode> MouseDoubleClick;
        private ICommand _MouseLeftButtonDownCommand;

        internal bool ContainsSignal(string signal)
        {
            if (string.IsNullOrWhiteSpace(signal))
            {
                // A null or blank query counts as found, so an empty signal filter matches every
                // file.
                return true;
            }

            if (PIO != null && PIO.Signals != null)
            {
                // Example: query "pwm_a" matches a stored "PWM_A", but "PWM_A1" does not, because
                // the escaped pattern is anchored at both ends.
                for (int w = 0; w < PIO.Signals.Count; w++)
                {
                    // Each stored signal name is matched literally as a whole, case-insensitive.
                    if (Regex.IsMatch(signal, "^" + Regex.Escape(PIO.Signals[w]) + "$", RegexOptions.IgnoreCase))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        void Add(string signal)
        {
            var figureNode = new MarkNodeViewModel(this)
            {
                Name = signal
            };

            // The child passes itself as the argument, so listeners receive the clicked signal
            // node, not this file node.
            figureNode.MouseDoubleClick += (e) =>
            {
                MouseDoubleClick?.Invoke(e);
            };

            Items.Add(figureNode);
        }

        void AddRange(IEnumerable<string> signals)
        {
            foreach (string item in signals)
            {
                Add(item);
            }
        }

        public ICommand MouseLeftButtonDownCommand
        {
            get
            {
                // The command is created on first access and reused, so every binding shares one
                // instance.
                return _MouseLeftButtonDownCommand
                    ?? (_MouseLeftButtonDownCommand = new RelayCommand<System.Windows.Input.MouseButtonEventArgs>(MouseLeftButtonDown));
            }
        }

        private void MouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            // ClickCount keeps counting successive clicks, so a triple click also passes this
            // check.
            if (e.ClickCount >= 2)
            {
                if (PIO == null)
                {
                    MouseDoubleClick?.Invoke(this);
                }
                else if (Parent != null)
                {
                    MouseDoubleClick?.Invoke(this);
                }
            }
        }
    }
}
