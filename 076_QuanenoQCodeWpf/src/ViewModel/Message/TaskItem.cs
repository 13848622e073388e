/*
 * One row of an error list: a severity that picks an icon, a description, a source position and a
 * selection flag. Line and Column are text forms of StartLine and StartColumn that stay empty
 * while StartLine is -1. The position setters raise those display names rather than their own, and
 * ToString returns the description.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.QCode.Wpf.ViewModel.Message
{
    public class TaskItem : ViewModelBase
    {
        TaskType _taskType;
        public TaskType TaskType
        {
            get { return _taskType; }
            set
            {
                if (_taskType != value)
                {
                    _taskType = value;
                    RaisePropertyChanged(nameof(TaskType));
                }
            }
        }

        public string Image
        {
            get
            {
                // Warning and Message get their own icons; Error and any other value fall through
                // to the error icon.
                switch (TaskType)
                {
                    case TaskType.Warning:
                        // Pack URIs into the resources of the Quaneno.QCode.Wpf assembly.
                        return @"/Quaneno.QCode.Wpf;component/Resource/Image/ErrorList/Warning.png";
                    case TaskType.Message:
                        return @"/Quaneno.QCode.Wpf;component/Resource/Image/ErrorList/Information.png";
                    case TaskType.Error:
                    default:
                        return @"/Quaneno.QCode.Wpf;component/Resource/Image/ErrorList/ErrorIcon.png";
                }
            }
        }

        public string FileName { get; set; }

        string _description;
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    RaisePropertyChanged(nameof(Description));
                }
            }
        }

        public string Line
        {
            get
            {
                // -1 is the default and means no position; StartLine 12 shows "12".
                return StartLine != -1 ? StartLine.ToString() : string.Empty;
            }
        }

        int _startLine = -1;
        public int StartLine
        {
            get { return _startLine; }
            set
            {
                if (_startLine != value)
                {
                    _startLine = value;
                    // Raises Line because bindings read the formatted value, not StartLine.
                    RaisePropertyChanged(nameof(Line));
                }
            }
        }

        public string Column
        {
            get
            {
                // Keyed on StartLine, so the column is blank whenever the line is.
                return StartLine != -1 ? StartColumn.ToString() : string.Empty;
            }
        }

        int _startColumn = -1;
        public int StartColumn
        {
            get { return _startColumn; }
            set
            {
                if (_startColumn != value)
                {
                    _startColumn = value;
                    // Same pattern: the display property Column is raised.
                    RaisePropertyChanged(nameof(Column));
                }
            }
        }

        /// <summary>
        /// End positions are plain values without change notification.
        /// </summary>
        public int EndLine { get; set; }

        public int EndColumn { get; set; }

        public int ErrorNumber { get; set; }

        bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if(_isSelected!=value)
                {
                    _isSelected = value;
                    RaisePropertyChanged(nameof(IsSelected));
                }
            }
        }

        ICommand _URLCommand;
        public ICommand URLCommand => _URLCommand ?? (_URLCommand = new RelayCommand(URL));

        private void URL()
        {
        }

        public override string ToString()
        {
            return Description;
        }
    }
}
