/*
 * Holds the path of one QMD file, a file name derived from that path, and an existence flag that
 * starts true. It is a file model only, not a section, so it carries no alignment or size.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using System.IO;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.UpdateableResource.Model
{
    public class QmdModel : ObservableObject, IFileModel
    {
        private string _filePath;
        private bool _exists = true;

        public string FilePath
        {
            get=> _filePath;
            set
            {
                _filePath = value;
                RaisePropertyChanged("FilePath");
            }
        }
        /// <summary>
        /// A null or empty path gives an empty string; otherwise Path.GetFileName returns the last
        /// segment of the path.
        /// </summary>
        public string FileName
        {
            get
            {
                if (!string.IsNullOrEmpty(FilePath))
                {
                    return Path.GetFileName(FilePath);
                }
                return string.Empty;
            }
        }

        public bool Exists
        {
            get => _exists;
            set
            {
                _exists = value;
                RaisePropertyChanged("Exists");
            }
        }
    }
}
