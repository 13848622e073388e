namespace Quaneno.QFan.Wpf.View.ImportText
{
    /// <summary>
    /// Text import into a round picture (ImportTextViewModel).
    /// </summary>
    public class ImportTextWindow : DialogWindow
    {
        public ImportTextWindow()
        {
            Title = "Import Text";
        }
    }

    /// <summary>
    /// Text import into a rectangular picture (ImportTextViewModel).
    /// </summary>
    public class ImportTextWindow_Rectangle : DialogWindow
    {
        public ImportTextWindow_Rectangle()
        {
            Title = "Import Text";
        }
    }
}
