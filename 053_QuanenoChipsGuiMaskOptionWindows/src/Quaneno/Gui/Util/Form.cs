namespace Quaneno.Gui.Util
{
    /// <summary>
    /// Helpers for Windows Forms dialogs.
    /// </summary>
    public static class Form
    {
        /// <summary>
        /// Lets the form grow and shrink to fit its controls.
        /// </summary>
        public static void AutoSize(System.Windows.Forms.Form form)
        {
            form.AutoSize = true;
            form.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        }
    }
}
