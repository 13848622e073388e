namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.File
{
    /// <summary>
    /// FiLe model.
    /// </summary>
    public interface IFileModel
    {
        /// <summary>
        /// Label and FileName are both settable, so the model can be renamed or repointed in place.
        /// </summary>
        string Label
        {
            get;
            set;
        }

        string FileName
        {
            get;
            set;
        }
    }

    /// <summary>
    /// PIO file element.
    /// </summary>
    public interface IPIOFile
    {
        System.Collections.Generic.IList<string> Signals
        {
            get;
        }
    }


    /// <summary>
    /// PIO file reader.
    /// </summary>
    public interface IPIOFileReader
    {
        /// <summary>
        /// Returns whether reading succeeded; use pio only when it returns true.
        /// </summary>
        bool Read(string path, out IPIOFile pio);
    }
}
