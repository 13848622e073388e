/*
 * One editable row. Label is trimmed on entry and tested against Reg, FileName is stored as given,
 * and IDataErrorInfo reports the label test so a binding with validation can mark the cell.
 */
using System.ComponentModel;
using System.Text.RegularExpressions;
using GalaSoft.MvvmLight;

namespace Quaneno.QCode.Wpf.ViewModel.LabeledFile
{
    /// <summary>
    /// One row of LabeledFileWindowViewModel: a label and the file it names in the script.
    /// </summary>
    public class FileModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Case-insensitive: 'Intro_2' and 'intro_2' both pass, while '2intro', '_x' and an empty
        /// label fail; after the first letter, \w also admits digits and underscores.
        /// </summary>
        static Regex Reg { get; } = new Regex(@"^[a-z]\w*$", RegexOptions.IgnoreCase);

        private string _label = string.Empty;
        public string Label
        {
            get { return _label; }
            set
            {
                // Null becomes empty and surrounding whitespace is dropped, so ' A1 ' is stored as
                // 'A1', and the change test compares the trimmed text.
                string l = value?.Trim() ?? string.Empty;
                if (_label != l)
                {
                    _label = l;
                    RaisePropertyChanged(nameof(Label));
                    // Valid has no setter of its own and is computed from the label, so its change
                    // is announced here.
                    RaisePropertyChanged(nameof(Valid));
                }
            }
        }

        private string _fileName = string.Empty;
        public string FileName
        {
            get { return _fileName; }
            set
            {
                if (_fileName != value)
                {
                    _fileName = value;
                    RaisePropertyChanged(nameof(FileName));
                }
            }
        }

        /// <summary>
        /// These are plain auto-properties: changing them raises no PropertyChanged, so a bound
        /// view won't see later changes.
        /// </summary>
        public bool IsSelected { get; set; }

        public bool IsMissingFile { get; set; }

        private string _message = string.Empty;
        public string Message
        {
            get { return _message; }
            set
            {
                if (_message != value)
                {
                    _message = value;
                    RaisePropertyChanged(nameof(Message));
                }
            }
        }

        /// <summary>
        /// The list that holds this row.
        /// </summary>
        public LabeledFileWindowViewModel Owner { get; set; }

        /// <summary>
        /// A label starts with a letter followed by word characters.
        /// </summary>
        public bool Valid => Reg.IsMatch(_label);

        public string Error => string.Empty;

        /// <summary>
        /// Only Label can report an error; every other column gets an empty string, which WPF
        /// treats as no error.
        /// </summary>
        public string this[string columnName] => columnName == nameof(Label) && !Valid ? "Error: Invalid Label name." : string.Empty;
    }
}
