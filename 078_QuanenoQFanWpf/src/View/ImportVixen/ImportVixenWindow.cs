namespace Quaneno.QFan.Wpf.View.ImportVixen
{
    /// <summary>
    /// Choice of a Vixen sequence file and its channel order (ImportVixenViewModel).
    /// </summary>
    public class ImportVixenWindow : DialogWindow
    {
        public ImportVixenWindow()
        {
            Title = "Import Vixen";
        }
    }
}
