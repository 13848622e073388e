using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Windows;

namespace Quaneno.CALVAVO.Gui
{
    /// <summary>
    /// 表單單例: the main window of the one running CALVAVO, and the pipe through which a later
    /// launch hands its arguments to it.
    /// </summary>
    public static class FormSingleton
    {
        /// <summary>
        /// The pipe the start's second instance writes its arguments to, joined with "|" on one
        /// line.
        /// </summary>
        private const string PIPE_NAME = "CALVAVO_SingleInstancePipe";

        /// <summary>
        /// 主表單.
        /// </summary>
        public static Window MainForm { get; private set; }

        /// <summary>
        /// 初始化: creates the main window and opens the download file given on the command line,
        /// if any.
        /// </summary>
        /// <param name="fileName">下載檔案路徑 (may be empty).</param>
        public static void Initialize(string fileName)
        {
            // MainForm is set first: opening a file reads it.
            DefaultForm form = new DefaultForm();
            MainForm = form;
            if (!string.IsNullOrEmpty(fileName))
            {
                form.OpenFile(fileName);
            }
        }

        /// <summary>
        /// Serves the pipe until the process ends: each connection brings the arguments of a later
        /// launch, whose first one is opened in the main window, which then comes to the front.
        /// </summary>
        public static void StartPipeServer()
        {
            while (true)
            {
                string line;
                try
                {
                    using (NamedPipeServerStream server = new NamedPipeServerStream(PIPE_NAME, PipeDirection.In))
                    {
                        server.WaitForConnection();
                        using (StreamReader reader = new StreamReader(server, Encoding.UTF8))
                        {
                            line = reader.ReadLine();
                        }
                    }
                }
                catch (IOException)
                {
                    continue;
                }

                string[] args = string.IsNullOrEmpty(line) ? new string[0] : line.Split('|');
                Window window = MainForm;
                if (window == null || args.Length == 0)
                {
                    continue;
                }

                window.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    if (window.WindowState == WindowState.Minimized)
                    {
                        window.WindowState = WindowState.Normal;
                    }

                    window.Activate();
                    (window as DefaultForm)?.OpenFile(args[0]);
                }));
            }
        }
    }
}
