namespace Mp3Like.View
{
    /// <summary>
    /// Agent login (LoginViewModel).
    /// </summary>
    public partial class LoginDialog
    {
        public LoginDialog()
        {
            InitializeComponent();
        }
    }
}
