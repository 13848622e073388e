/*
 * Manages named paths shown in a tree under four groups: Foreground and Background1 to
 * Background3. Each group is registered in _dict under its tree header text, so name generation,
 * duplicate checks and lookups scan every group. Commands bound to the tree add, delete, rename
 * and pick paths. A rename goes through QCPath.IsEditMode, which runs PathEndEditCommand to
 * validate the new name. Accepted renames and deletions are reported through OnPathChanged as
 * (old, new), with "X" as the new value on deletion. Selecting a QCPath sets SelectedPath, while
 * selecting a header item chooses the target group or the "X" clear marker.
 */
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
 

namespace Quaneno.QCode.Wpf.ViewModel.StateEditor
{
    public class PathEditorViewModel : GalaSoft.MvvmLight.ViewModelBase,  IPathEditor
    {
        /// <summary>
        /// Maps a tree header such as "[Path]" to its group. An entry exists only once the matching
        /// group property has been set, and null groups are skipped by every scan.
        /// </summary>
        Dictionary<string,ICollection<QCPath>> _dict = new Dictionary<string, ICollection<QCPath>>();
        private ICollection<QCPath> _selectedCollection = null;
 
        private QCPath SelectedPath { get; set; }

        /// <summary>
        /// Resolution order: the selected path's Owner, then the group last chosen by its header,
        /// then Foreground.
        /// </summary>
        public ICollection<QCPath> SelectedCollection
        {
            get
            {
                if (SelectedPath == null)
                {
                    if (_selectedCollection != null)
                    {
                        return _selectedCollection;
                    }
                    return Foreground;
                }
                return SelectedPath.Owner;
            }
            // Only PathSelectedChange assigns this, when a group header is selected.
            private set
            {
                if (_selectedCollection != value)
                {
                    _selectedCollection = value;
                }
            }
        }


        public event Action<string, string> OnPathChanged;
        public event Action<string> OnPathDoubleClick;
         

        private ObservableCollection<QCPath> _foreground = null;
        public ObservableCollection<QCPath> Foreground
        {
            get { return _foreground; }
            set
            {
                if (_foreground != value)
                {
                    _foreground = value;
                    // The key must equal the tree header text, because PathSelectedChange looks
                    // the header up in _dict.
                    _dict["[Path]"] = value;
                    RaisePropertyChanged(() => Foreground);
                }
            }
        }

        private ObservableCollection<QCPath> _background1 = null;
        public ObservableCollection<QCPath> Background1
        {
            get { return _background1; }
            set
            {
                if (_background1 != value)
                {
                    _background1 = value;
                    _dict["[Background1]"] = value;
                    RaisePropertyChanged(() => Background1);
                }
            }
        }

        private ObservableCollection<QCPath> _background2 = null;
        public ObservableCollection<QCPath> Background2
        {
            get { return _background2; }
            set
            {
                if (_background2 != value)
                {
                    _background2 = value;
                    _dict["[Background2]"] = value;
                    RaisePropertyChanged(() => Background2);
                }
            }
        }

        private ObservableCollection<QCPath> _background3 = null;
        public ObservableCollection<QCPath> Background3
        {
            get { return _background3; }
            set
            {
                if (_background3 != value)
                {
                    _background3 = value;
                    _dict["[Background3]"] = value;
                    RaisePropertyChanged(() => Background3);
                }
            }
        }

        public bool Background3_Visible => Background3 != null;


        /// <summary>
        /// Each entry is a regex matched against the whole name, ignoring case, and the sequence
        /// must be non-null before IsReservePath runs. For example, the pattern "R[0-9]+" matches
        /// "r12" but not "R12A".
        /// </summary>
        public IEnumerable<string> ReservePathes { get; set; }

        public bool IsReservePath(string path)
        {
            foreach(var reg in ReservePathes)
            {
                if(Regex.IsMatch(path, $"^{reg}$", RegexOptions.IgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsClearPath { get; set; } = false;

        public string DefaultName { get; set; } = "TR";

        /// <summary>
        /// Splits "falling/rising" text: "A / B" gives falling "A" and rising "B", and "/B" gives
        /// an empty falling. Text without a slash goes untrimmed into falling, with an empty
        /// rising.
        /// </summary>
        public static void GetPath(string text, out string falling, out string rising)
        {
            if (text.Contains("/"))
            {
                var mat = Regex.Match(text, @"((?<FALLING>\w+)\s*)?\/(\s*(?<RISING>\w+))?", RegexOptions.IgnoreCase);

                falling = mat.Groups["FALLING"].Value.Trim();
                rising = mat.Groups["RISING"].Value.Trim();
            }
            else
            {
                rising = string.Empty;
                falling = text;
            }
        }

        /// <summary>
        /// Tries DefaultName plus 1, 2 and so on until a name is unused in every group, ignoring
        /// case. For example, with TR1 and tr2 taken, the result is TR3.
        /// </summary>
        private string GetPathName()
        {
            int i = 1;
            string pathName = DefaultName + i.ToString();
            while (this.IsDuplicatedPath(pathName))
            {
                pathName = DefaultName + (++i).ToString();
            }
            return pathName;
        }

        /// <summary>
        /// Names are trimmed and compared ignoring case; passing current skips that entry so a path
        /// being renamed does not collide with itself.
        /// </summary>
        private bool IsDuplicatedPath(string name, QCPath current = null)
        {
            foreach (var item in _dict)
            {
                if (item.Value == null) continue;
                foreach (var path in item.Value)
                {
                    if (current != path && string.Compare(name.Trim(), path.Value.Trim(), true) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Each stored name is used as an anchored, case-insensitive pattern, and the first match
        /// in _dict enumeration order is returned, or null if none matches.
        /// </summary>
        public QCPath GetPath(string value)
        {
            foreach (var item in _dict)
            {
                if (item.Value == null) continue;
                foreach (var path in item.Value)
                {
                    if (Regex.IsMatch(value.Trim(), $"^{path.Value.Trim()}$", RegexOptions.IgnoreCase))
                    {
                        return path;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Names that PathCollection.IsReservePath flags are left out entirely. Names matching the
        /// local ReservePathes are kept but made read-only. Each entry is owned by the new
        /// collection and validates its renames through PathEndEditCommand.
        /// </summary>
        public ObservableCollection<QCPath> CreateQCPath(IEnumerable<IPath> items)
        {
            ObservableCollection<QCPath> collection = new ObservableCollection<QCPath>();
            foreach (var item in items)
            { 
                if (PathCollection.IsReservePath(item.Name))
                {
                    continue;
                }
                collection.Add(new QCPath(collection, item.Name) { IsEditable = !IsReservePath(item.Name), ValueChangedCommand = PathEndEditCommand });
            }
            return collection;
        }

        /// <summary>
        /// Reserved names return "X". A name matching an existing path returns that path's stored
        /// spelling without adding anything, so "tr1" against an existing "TR1" gives "TR1". Any
        /// other name is added trimmed to collection and returned.
        /// </summary>
        public string CreateQCPath(string name, ICollection<QCPath> collection)
        {
            string pathName = name.Trim();
            if (PathCollection.IsReservePath(pathName))
            {
                return "X";
            }

            foreach (var colDict in _dict)
            {
                if (colDict.Value == null) continue;
                foreach (var path in colDict.Value)
                {
                    if (Regex.IsMatch(pathName, $"^{path.Value.Trim()}$", RegexOptions.IgnoreCase))
                    {
                        return path.Value.Trim();
                    }
                }
            }
            var newPath = new QCPath(collection)
            {
                Value = pathName,
                IsEditable = true,
                ValueChangedCommand = this.PathEndEditCommand
            };
            collection.Add(newPath);
            return pathName;
        }

        /// <summary>
        /// Duplicates in any group are ignored silently; the name is neither trimmed nor
        /// format-checked here.
        /// </summary>
        public void AddQCPath(string name, ICollection<QCPath> collection)
        {
            if (IsDuplicatedPath(name))
            {
                return;
            }
            collection.Add(new QCPath(collection)
            {
                Value = name,
                IsEditable = true,
                ValueChangedCommand = this.PathEndEditCommand,
            });
        }

        private RelayCommand _addPath = null;
        public ICommand AddPathCommand
        {
            get
            {
                return _addPath ?? (_addPath = new RelayCommand(AddPath, CanAddPath));
            }
        }

        private void AddPath()
        {
            string name = GetPathName();
            AddQCPath(name, SelectedCollection);
        }

        /// <summary>
        /// Adding is disabled while the "X" header is selected. Foreground has no limit, but other
        /// groups accept adds only while they hold fewer than 255 entries.
        /// </summary>
        private bool CanAddPath()
        {
            return !IsClearPath && ( object.ReferenceEquals(SelectedCollection, Foreground) || SelectedCollection.Count < 255);
        }

        private RelayCommand _deletePath = null;

        public ICommand DeletePathCommand
        {
            get
            {
                return _deletePath ?? (_deletePath = new RelayCommand(DeletePath, () => SelectedPath?.IsEditable == true));
            }
        }

        private void DeletePath()
        {
            if (SelectedPath?.IsEditable == true)
            {
                // During an edit, Value may hold uncommitted text, so the name committed before
                // editing is the one reported.
                string path = SelectedPath.IsEditMode ? SelectedPath.OldValue : SelectedPath.Value;
                SelectedPath.Owner.Remove(SelectedPath);
                if (OnPathChanged != null)
                {
                    OnPathChanged.Invoke(path, "X");
                }
            }
        }

        private RelayCommand _editPathCommand = null;

        public ICommand EditPathCommand
        {
            get
            {
                return _editPathCommand ?? (_editPathCommand = new RelayCommand(EditPath, () => SelectedPath?.IsEditable == true));
            }
        }

        private void EditPath()
        {
            if (SelectedPath?.IsEditable == true)
            {
                SelectedPath.IsEditMode = true;
            }
        }

        private RelayCommand<RoutedPropertyChangedEventArgs<object>> _pathSelectedChangeCommand = null;
        public ICommand PathSelectedChangeCommand
        {
            get
            {
                return _pathSelectedChangeCommand ?? (_pathSelectedChangeCommand = new RelayCommand<RoutedPropertyChangedEventArgs<object>>(PathSelectedChange));
            }
        }

        /// <summary>
        /// SelectedPath becomes null when a header rather than a path is selected, which makes
        /// SelectedCollection fall back to the chosen group. IsClearPath is reset on every
        /// selection change and set again only by the "X" header.
        /// </summary>
        private void PathSelectedChange(RoutedPropertyChangedEventArgs<object> e)
        {
            if(e.Source is TreeView tree)
            {
                SelectedPath = tree.SelectedItem as QCPath;
                IsClearPath = false;

                if(tree.SelectedItem is TreeViewItem item)
                {
                    string header = item.Header.ToString();
                    if(header == "X")
                    {
                        IsClearPath = true;
                    }
                    else if(_dict.ContainsKey(header))
                    {
                        SelectedCollection = _dict[header];
                    }
                }
            }
        }

        private RelayCommand<MouseButtonEventArgs> _pathDoubleClickCommand = null;
        public ICommand PathDoubleClickCommand
        {
            get { return _pathDoubleClickCommand ?? (_pathDoubleClickCommand = new RelayCommand<MouseButtonEventArgs>(PathDoubleClick)); }
        }

        /// <summary>
        /// The "X" header sends "X"; otherwise the selected path's name is sent, and nothing is
        /// sent when that is null or empty.
        /// </summary>
        private void PathDoubleClick(MouseButtonEventArgs e)
        {
            string path = SelectedPath?.Value;
            if(IsClearPath)
            {
                path = "X";
            }
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            if (OnPathDoubleClick != null)
            {
                OnPathDoubleClick.Invoke(path);
            }
        }



        private RelayCommand<QCPath> _pathEndEditCommand = null;
        public ICommand PathEndEditCommand
        {
            get
            {
                return _pathEndEditCommand ?? (_pathEndEditCommand = new RelayCommand<QCPath>(PathEndEdit));
            }
        }

        /// <summary>
        /// Runs when a QCPath leaves edit mode with a name that changed ignoring case. The checks
        /// run in order: blank, duplicate, reserved, then format (at most 20 characters, a letter
        /// first, then letters, digits or underscores). Each rejection puts OldValue back. For
        /// example, "2ab" fails the format check and is reverted, while "Tr_1" passes and is
        /// reported as (old, "Tr_1").
        /// </summary>
        private void PathEndEdit(QCPath e)
        {
            if (string.IsNullOrWhiteSpace(e.Value))
            {
                e.Value = e.OldValue;
                return;
            }

            if (IsDuplicatedPath(e.Value, e))
            {
                MessageService.Show("M0031", e.Value);
                e.Value = e.OldValue;
                return;
            }

            if(PathCollection.IsReservePath(e.Value))
            {
                MessageService.Show("M0044", e.Value);
                e.Value = e.OldValue;
                return;
            }

            if(e.Value.Length > 20 || !Regex.IsMatch(e.Value, @"^[a-z][a-z0-9_]*$", RegexOptions.IgnoreCase))
            {
                MessageService.Show("M0045", e.Value);
                e.Value = e.OldValue;
                return;
            }

            if (OnPathChanged != null)
            {
                OnPathChanged.Invoke(e.OldValue, e.Value);
            }
        }

        private RelayCommand<KeyEventArgs> _pathKeyDownCommand = null;
        public ICommand PathKeyDownCommand
        {
            get
            {
                return _pathKeyDownCommand ?? (_pathKeyDownCommand = new RelayCommand<KeyEventArgs>(PathKeyDown));
            }
        }

        /// <summary>
        /// F2 enters edit mode under the same condition as EditPathCommand.
        /// </summary>
        private void PathKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.F2)
            {
                if (SelectedPath?.IsEditable == true)
                {
                    SelectedPath.IsEditMode = true;
                }
            }
        }
    }
}
