namespace Quaneno.QFan.Wpf.View.ImportImage
{
    /// <summary>
    /// Image import into a round picture (ImportImageViewModel).
    /// </summary>
    public class ImportImageWindow : DialogWindow
    {
        public ImportImageWindow()
        {
            Title = "Import Image";
        }
    }

    /// <summary>
    /// Image import into a rectangular picture (ImportImageViewModel_Rectangle).
    /// </summary>
    public class ImportImageWindow_Rectangle : DialogWindow
    {
        public ImportImageWindow_Rectangle()
        {
            Title = "Import Image";
        }
    }
}
