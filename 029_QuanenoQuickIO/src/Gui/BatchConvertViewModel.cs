using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Util;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// Backs the batch convert dialog: each file dropped on it is read as Quick-IO opens a file
    /// and written as a project file beside it. The results list the files done.
    /// </summary>
    public class BatchConvertViewModel
    {
        protected ViewModel ViewModel { get; }

        /// <summary>
        /// One row per converted file: the file and what became of it.
        /// </summary>
        public ObservableCollection<Property> Results { get; } = new ObservableCollection<Property>();

        internal BatchConvertViewModel(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        /// <summary>
        /// Starts a dialog session with no results.
        /// </summary>
        internal void Iinitialization()
        {
            Results.Clear();
        }

        /// <summary>
        /// Converts one file into a project file of the same name; false when it cannot be read or
        /// written.
        /// </summary>
        internal bool Convert(string filePath)
        {
            try
            {
                var result = AudioManager.Read(filePath, new AudioReadConfigure());
                if (!result.IsReadOk || !(result.AudioSource is IRawAudioSource source))
                {
                    Results.Add(new Property { Task = filePath, Duration = ErrorCode.E0005.GetMaessage(filePath) });
                    return false;
                }
                var telrevanFile = source as TelrevanFile ?? new TelrevanFile(source);
                telrevanFile.FormatArrange();
                var savePath = Path.ChangeExtension(filePath, EnumEx.GetFileTypeExtension(FileType.QIO));
                if (!AudioManager.Write(telrevanFile, savePath))
                {
                    Results.Add(new Property { Task = filePath, Duration = ErrorCode.E0004.GetMaessage(savePath) });
                    return false;
                }
                Results.Add(new Property { Task = filePath, Duration = savePath });
                return true;
            }
            catch
            {
                Results.Add(new Property { Task = filePath, Duration = ErrorCode.E0005.GetMaessage(filePath) });
                return false;
            }
        }

        public ICommand SingleFileDropCommand => new BatchConvertDropCommand(this, true);

        public ICommand MultiFileDropCommand => new BatchConvertDropCommand(this, false);

        /// <summary>
        /// Converts the dropped files; the single-file drop takes only the first of them.
        /// </summary>
        private class BatchConvertDropCommand : ICommands
        {
            private readonly BatchConvertViewModel _viewModel;
            private readonly bool _single;

            internal BatchConvertDropCommand(BatchConvertViewModel viewModel, bool single)
            {
                _viewModel = viewModel;
                _single = single;
            }

            public override bool CanExecute(object parameter) => parameter is Tuple<Window, DragEventArgs> args && args.Item2.Data.GetDataPresent(DataFormats.FileDrop);

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                    return;
                var files = ((Tuple<Window, DragEventArgs>)parameter).Item2.Data.GetData(DataFormats.FileDrop) as string[] ?? new string[0];
                var cursor = Mouse.OverrideCursor;
                try
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    foreach (var file in _single ? files.Take(1) : files)
                    {
                        _viewModel.Convert(file);
                    }
                }
                finally
                {
                    Mouse.OverrideCursor = cursor;
                }
            }
        }
    }
}
