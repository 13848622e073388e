/*
 * Declares a path editor that holds QCPath items in four observable collections, Foreground and
 * Background1 to Background3, plus a read-only SelectedCollection and a visibility flag for the
 * third background. Paths are built, added and looked up by string. Add, delete, edit and key-down
 * actions are exposed as WPF ICommand properties. Changes are reported through OnPathChanged with
 * two strings, and double clicks through OnPathDoubleClick with one.
 */
using Quaneno.QCode.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.StateEditor
{
    public interface IPathEditor
    {
        event Action<String, String> OnPathChanged;
        event Action<String> OnPathDoubleClick;

        String DefaultName { get; set; }
        IEnumerable<String> ReservePathes { get; set; }
        ObservableCollection<QCPath> Foreground { get; set; }
        ObservableCollection<QCPath> Background1 { get; set; }
        ObservableCollection<QCPath> Background2 { get; set; }
        ObservableCollection<QCPath> Background3 { get; set; }
        ICollection<QCPath> SelectedCollection { get; }
        Boolean Background3_Visible { get; }

        /// <summary>
        /// The two CreateQCPath overloads differ. This one builds a new collection from IPath
        /// items. The next takes a name and a target collection and returns a string.
        /// </summary>
        ObservableCollection<QCPath> CreateQCPath(IEnumerable<IPath> items);
        String CreateQCPath(String name, ICollection<QCPath> collection);
        void AddQCPath(String name, ICollection<QCPath> collection);
        QCPath GetPath(String value);

        ICommand AddPathCommand { get; }
        ICommand DeletePathCommand { get; }
        ICommand EditPathCommand { get; }
        ICommand PathKeyDownCommand { get; }
    }
}
