namespace Mp3Like.View
{
    /// <summary>
    /// The tool settings (SettingDialogViewModel).
    /// </summary>
    public partial class SettingDialog
    {
        public SettingDialog()
        {
            InitializeComponent();
        }
    }
}
