/*
 * Maintains the task list Items from two sources. After each parse, the parser's errors replace
 * the whole list. During a build, builder messages are appended to a list that BeforeBuild clears.
 * Both paths update Items on the UI thread through a synchronous Invoke. A left double-click on
 * the selected item jumps the editor to its range, undoing the one-column shift that Update
 * applies.
 */
namespace Quaneno.QCode.Wpf.ViewModel
{
    using Compiler;
    using GalaSoft.MvvmLight;
    using Quaneno.QCode.Wpf.Service;
    using Quaneno.QCode.Wpf.ViewModel.Message;
    using GalaSoft.MvvmLight.CommandWpf;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Input;

    public class ParseMessageViewModel : ViewModelBase
    {
        public ObservableCollection<TaskItem> Items { get; } = new ObservableCollection<TaskItem>();

        public ParseMessageViewModel(BuildService build)
        {
            ParserService.OnParsed += (sender, e) =>
            {
                // ParserService.OnParsed is static; Invoke blocks the raising thread until the
                // list is rebuilt.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    this.Update(e);
                });
            };
            build.BeforeBuild += (e) =>
            {
                this.Items.Clear();
            };
            build.Builder.BuildMessageAdded += Builder_BuildMessageAdded;
        }

        private void Builder_BuildMessageAdded(Quaneno.Core.ITextLocation location, Quaneno.Core.MessageSeverity severity, string message)
        {
            // Error and Warning map directly, and any other severity becomes Comment. Location
            // values are stored as given, without the +1 column shift that Update applies.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var taskType = severity == Quaneno.Core.MessageSeverity.Error ? TaskType.Error : severity == Quaneno.Core.MessageSeverity.Warning ? TaskType.Warning : TaskType.Comment;

                Items.Add(new TaskItem()
                {
                    TaskType = taskType,
                    Description = message,
                    StartLine = location.StartLine,
                    StartColumn = location.StartCol,
                    EndLine = location.EndLine,
                    EndColumn = location.EndCol
                });
            });
        }

        private void Update(ParserEventArgs e)
        {
            // Each parse replaces the whole list, build messages included.
            this.Items.Clear();

            foreach (var task in e.Parser.Errors)
            {
                // Parser Information maps to Comment, and any type other than Error and Information maps
                // to Warning.
                var taskType = task.Task == Parser.Util.Message.TaskType.Error ? TaskType.Error : task.Task == Parser.Util.Message.TaskType.Information ? TaskType.Comment : TaskType.Warning;

                this.Items.Add(new TaskItem()
                {
                    TaskType = taskType,
                    Description = task.Description,
                    StartLine = task.StartLocation.Line,
                    StartColumn = task.StartLocation.Column + 1,
                    EndLine = task.EndLocation.Line,
                    EndColumn = task.EndLocation.Column + 1,
                    ErrorNumber = task.ErrorNumber
                });
            }
        }

        private TaskItem _SelectedItem;

        public TaskItem SelectedItem
        {
            get { return _SelectedItem; }
            set
            {
                if (_SelectedItem != value)
                {
                    _SelectedItem = value;
                    RaisePropertyChanged("SelectedItem");
                }
            }
        }

        private ICommand _mouseDoubleClickCommand;

        public ICommand MouseDoubleClickCommand
        {
            get
            {
                return _mouseDoubleClickCommand ?? (_mouseDoubleClickCommand = new RelayCommand<MouseButtonEventArgs>(this.MouseDoubleClick));
            }
        }

        private void MouseDoubleClick(MouseButtonEventArgs e)
        {
            // Only the left button acts. With no selection, or with any coordinate negative, the
            // method returns without jumping and leaves Handled unset.
            if (e.ChangedButton == MouseButton.Left)
            {
                if (this.SelectedItem == null)
                    return;
                if (this.SelectedItem.StartColumn < 0 || this.SelectedItem.StartLine < 0 ||
                    SelectedItem.EndLine < 0 || SelectedItem.EndColumn < 0)
                    return;
                // Lines are passed unchanged and columns are reduced by 1. For example, a stored
                // StartColumn of 5 jumps to column 4.
                Editor.LayoutManager.JumpToSelection(SelectedItem.StartLine, SelectedItem.StartColumn - 1, SelectedItem.EndLine, SelectedItem.EndColumn - 1);
                e.Handled = true;
            }
        }
    }
}
