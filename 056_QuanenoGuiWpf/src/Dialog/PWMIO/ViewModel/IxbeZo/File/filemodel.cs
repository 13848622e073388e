/*
 * One row of the file list: a label, a file path and a status message for the row. Setting Label
 * trims the text and validates it against the pattern, and setting FileName checks whether the
 * file exists and builds the message. The IDataErrorInfo indexer reports a label error for the
 * Label column.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.File
{
    public class FileModel : ViewModelBase, IDataErrorInfo, IFileModel
    {
        private string _label = string.Empty;
        public string Label
        {
            get { return _label; }
            set
            {
                // The label is trimmed before the comparison, so " PIO1 " and "PIO1" count as the
                // same value.
                string l = value.Trim();
                if (_label != l)
                {
                    _label = l;
                    // Valid_Label starts false and changes only here. A model whose Label is never
                    // changed from empty therefore stays invalid.
                    Valid_Label = Reg.IsMatch(_label);
                    RaisePropertyChanged(nameof(Label));
                    RaisePropertyChanged(nameof(Message));
                }
            }
        }

        private string _FileName = string.Empty;
        public string FileName
        {
            get { return _FileName; }
            set
            {
                if (_FileName != value)
                {
                    _FileName = value;
                    // Existence is checked once, when the path is set; a file created or deleted
                    // later is not noticed.
                    IsMissingFile = !System.IO.File.Exists(value);
                    Message = IsMissingFile ? $"{value} does't exist." : value;
                    RaisePropertyChanged(nameof(FileName));
                }
            }
        }

        public bool IsSelected { get; set; }
        public bool IsMissingFile { get; private set; }

        private string _message = string.Empty;
        public string Message
        {
            get
            {
                // When the label is invalid, the getter returns Error instead of the stored
                // message.
                return Valid_Label ? _message : this.Error;
            }
            private set
            {
                if (_message != value)
                {
                    _message = value;
                    RaisePropertyChanged(nameof(Message));
                }
            }
        }

        private bool Valid_Label { get; set; }

        public string Error => string.Empty;

        private static string ErrorMessage => $"Error: Invalid Label name.";

        /// <summary>
        /// A letter, then letters, digits or underscores, with case ignored: "pio3" and "PIO3" both
        /// pass.
        /// </summary>
        static Regex Reg { get; } = new Regex(@"^[a-z]\w*$", RegexOptions.IgnoreCase);

        public string this[string columnName]
        {
            get
            {
                // Only "Label" is validated; any other column name throws
                // ArgumentOutOfRangeException.
                return columnName switch
                {
                    "Label" => this.Valid_Label
                        ? string.Empty
                        : ErrorMessage,
                    _ => throw new System.ArgumentOutOfRangeException(),
                };
            }
        }
    }
}
