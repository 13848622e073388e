/*
 * Starts the Windows Forms application and reports any exception that escapes startup. Main wraps
 * Run in a try block, so such an exception ends in a message naming the auto-save folder. Run sets
 * up rendering, creates the main form through FormSingleton, and invokes the auto-update tool with
 * the product version. It then either opens the form directly or first has it load a project named
 * by the command-line arguments.
 */
using System;
using System.Windows.Forms;
using Quaneno.NorriTec.Gui;
using Quaneno.Tools;

namespace Quaneno.NorriTec
{
    /// <summary>
    /// Startup of application.
    /// </summary>
    public class Startup
    {
        #region Main

        [STAThread]
        public static void Main( string[] args)
        {
            try {
                Run( args );
            }
            catch (Exception ex) {
                HandleMainException(ex);
            }
        }

        #endregion

        private static void Run( string[] Args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            FormSingleton.Initialize();
            InvokeAutoUpdate();
            if (Args.Length == 0  ||  Args == null) {
                Application.Run( FormSingleton.MainForm);
            }
            else {
                // The arguments are joined with no separator, so the arguments "a" and "b" become
                // the project argument "ab".
                string argument = "";
                foreach (string arg in Args) {
                    argument += arg;
                }

                // The form is shown only when LoadProject returns true; otherwise Run returns and
                // the application exits without a window.
                if( FormSingleton.MainForm.LoadProject( argument)) {
                    Application.Run( FormSingleton.MainForm);
                }
            }
        }
        
        private static void InvokeAutoUpdate() {
            string mainVersion = QuanenoAssemblyInfo.QuanenoProductVersion;
            IToolInfo autoUpdate	= ToolInfoManager.GetInfo(ToolId.AutoUpdate);
            // When no auto-update tool is found, startup continues without it.
            if (autoUpdate != null) {
                AutoUpdateInvokeParameter param = new AutoUpdateInvokeParameter(mainVersion);
                autoUpdate.Invoke(param);
            }
        }

        private static void Run()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);

            FormSingleton.Initialize();
            Application.Run( FormSingleton.MainForm);
        }
        private static void HandleMainException( Exception ex)
        {
            string message;

            // With no main form there is no auto-save path to report, so the exception ends with
            // no message shown.
            if (FormSingleton.MainForm != null) {
                string path = FormSingleton.MainForm.GetAutoSavePath();
                // Only the folder that holds the auto-save file is shown to the user.
                path = System.IO.Path.GetDirectoryName(path);

                message = "Q-Light is closing because of error.\r\n";
                message += "Please check ";
                message += path;
                message += " for automatically saved temporary files.";

                MessageBox.Show(
                    message, 
                    "Q-Light",
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Error);
            }
        }
    }    
}
