namespace Mp3Like.View
{
    /// <summary>
    /// The project file of each chip family (ImportProjectViewModel).
    /// </summary>
    public partial class ImportProjectDialog
    {
        public ImportProjectDialog()
        {
            InitializeComponent();
        }
    }
}
