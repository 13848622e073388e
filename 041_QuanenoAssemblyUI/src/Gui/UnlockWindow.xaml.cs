/*
 * Code-behind for a window that exports an unlock request, requests a token from a server, imports
 * a token archive and tests the unlock. Three dependency properties hold the auto-renew flag, the
 * FPGA flag and the server address. Both flags write themselves back to the config in application
 * data when they change, and Window_Loaded fills all three from that config or from the
 * application settings. Each long-running button starts a Task on the thread pool, disables itself
 * meanwhile and is re-enabled by a continuation scheduled on the UI thread. Progress reaches the
 * log box through MyMessageHandler.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows.Interop;
using Quaneno.Security;

namespace Quaneno.Assembly.UI.Gui
{
    /// <summary>
    /// Interaction logic for UnlockWindow.xaml
    /// </summary>
    public partial class UnlockWindow : Window
    {
        public UnlockWindow()
        {
            this.InitializeComponent();
            this.ShowInTaskbar = false;
        }

        public bool AutoRenew
        {
            get { return (bool)GetValue(AutoRenewProperty); }
            set { SetValue(AutoRenewProperty, value); }
        }

        /// <summary>
        /// With no default given in the metadata, the bool defaults to false. The callback fires
        /// only when the effective value changes, so setting the same value again does nothing.
        /// </summary>
        private static DependencyProperty AutoRenewProperty =
         DependencyProperty.Register("AutoRenew", typeof(bool), typeof(UnlockWindow), new PropertyMetadata(AutoRenewPropertyChangedCallback));

        private static void AutoRenewPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static and ignores d, so it reloads the config on every change
            // instead of keeping a copy. It saves only when the stored flag differs: if the config
            // already holds true and Window_Loaded sets true, the file is not rewritten.
            var config = LoadConfig();
            if (config.AutoRenew != (bool)e.NewValue)
            {
                config.AutoRenew = (bool)e.NewValue;
                ConfigModel.SaveToAppData(config);
            }
        }

        public bool GenerateFpga
        {
            get { return (bool)GetValue(GenerateFpgaProperty); }
            set { SetValue(GenerateFpgaProperty, value); }
        }

        private static DependencyProperty GenerateFpgaProperty =
            DependencyProperty.Register("GenerateFpga", typeof(bool), typeof(UnlockWindow), 
            new PropertyMetadata(GenerateFpgaPropertyChangedCallback));

        private static void GenerateFpgaPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var config = LoadConfig();
            if (config.GenerateFpga != (bool)e.NewValue)
            {
                config.GenerateFpga = (bool)e.NewValue;
                ConfigModel.SaveToAppData(config);
            }
            // Unlike the save, the debug-mode switch is set on every change, even when the stored
            // value already matched.
            DebugMode.Instance.EnableFpga = (bool)e.NewValue;
        }

        public string ServerUrl
        {
            get { return (string)GetValue(ServerUrlProperty); }
            set { SetValue(ServerUrlProperty, value); }
        }

        /// <summary>
        /// Registered without a change callback, so edits to the address are not written to the
        /// config from this window.
        /// </summary>
        private static DependencyProperty ServerUrlProperty =
            DependencyProperty.Register("ServerUrl", typeof(string), typeof(UnlockWindow));

        /// <summary>
        /// Falls back to a new ConfigModel with its default values when nothing is stored, so the
        /// callbacks always have an object to compare against and save.
        /// </summary>
        private static ConfigModel LoadConfig()
        {
            var config = ConfigModel.LoadFromAppData();
            if (config == null)
            {
                config = new ConfigModel();
            }
            return config;
        }

        #region buttons

        private void ExportRequestButton_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.Filter = "XML file|*.xml";
            dlg.Title = "Export Unlock Request";
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            dlg.FileName = "Unlock-Request.xml";

            if (dlg.ShowDialog() == true)
            {
                // Disposing the writer when the block ends flushes and closes the file after the
                // request has been written.
                using (var file = new StreamWriter(dlg.FileName))
                {
                    BlockLocker.ExportUnlockRequest(file);
                }
            }
        }

        private void GetUnlockTokenButton_Click(object sender, RoutedEventArgs e)
        {
            // Stays disabled until the continuation runs, so a second request cannot start while
            // one is in progress.
            getUnlockTokenButton.IsEnabled = false;
            // The handle and the server URL are read here on the UI thread, because dependency
            // properties cannot be read from the pool thread that runs the task body.
            IntPtr hwnd = new WindowInteropHelper(this).Handle;

            var logOutput = new MyMessageHandler(logRichTextBox, hwnd);

            string serverUrl = ServerUrl;

            Task<bool> task = new Task<bool>(() =>
            {
                var locker = new BlockLocker();

                // A failed request ends the task with false. A successful one is then verified
                // with Check, and that result is both logged and returned.
                bool unlocked = locker.RequestUnlock(serverUrl, null, logOutput);
                if (!unlocked)
                {
                    return false;
                }

                unlocked = locker.Check(null);
                logOutput.WriteLine("test unlock: " + (unlocked ? "success" : "fail"));
                if (!unlocked)
                {
                    return false;
                }

                return true;
            });

            // Runs on the UI thread through the captured synchronization context. On success, both
            // flags become true, which saves them through their callbacks and turns on FPGA debug
            // mode. The address is then re-read from the saved config.
            task.ContinueWith(preTask =>
            {
                getUnlockTokenButton.IsEnabled = true;
                if (preTask.Result)
                {
                    AutoRenew = true;
                    GenerateFpga = true;
                    var config = ConfigModel.LoadFromAppData();
                    ServerUrl = config.ServerAddress;
                }
            },
            TaskScheduler.FromCurrentSynchronizationContext());

            task.Start();
        }

        private void ImportCertificateButton_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = "Unlock Info Zip|*.zip";
            dlg.Title = "Import Unlock Token";

            // Cancelling the dialog returns before the button is disabled, so no task starts.
            if (dlg.ShowDialog() != true)
            {
                return;
            }
            importCertificateButton.IsEnabled = false;
            IntPtr hwnd = new WindowInteropHelper(this).Handle;

            var logOutput = new MyMessageHandler(logRichTextBox, hwnd);

            string zipFileName = dlg.FileName;

            Task task = new Task(() =>
            {
                // Both entries must be present. If either is missing, the task logs which one and
                // ends without importing anything.
                Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(zipFileName);

                if (!zip.ContainsEntry("certchain.xml"))
                {
                    logOutput.WriteLine("incorrect zip format. not found certchain.xml");
                    return;
                }

                if (!zip.ContainsEntry("response.xml"))
                {
                    logOutput.WriteLine("incorrect zip format. not found response.xml");
                    return;
                }

                // Each entry is extracted into memory, and both streams are rewound to position 0
                // before the import. Extraction leaves them at their end, so without the rewind
                // the import would start reading there.
                using (var certStream = new MemoryStream())
                {
                    using (var reseponseStream = new MemoryStream())
                    {
                        zip["certchain.xml"].Extract(certStream);
                        zip["response.xml"].Extract(reseponseStream);

                        logOutput.WriteLine("load data from zip " + zipFileName);

                        certStream.Seek(0, SeekOrigin.Begin);
                        reseponseStream.Seek(0, SeekOrigin.Begin);
                        BlockLocker.ImportUnlockFile(logOutput, certStream, reseponseStream);
                    }
                }
            });

            task.ContinueWith(_ignore =>
            {
                // UI thread.
                importCertificateButton.IsEnabled = true;
            }, TaskScheduler.FromCurrentSynchronizationContext());

            task.Start();
        }

        private void OpenConfigButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var name = ConfigModel.GetAppDataFileName();
                // Opens Explorer with the config file selected. Any exception while starting it is
                // caught and ignored, so the click then has no visible effect.
                System.Diagnostics.Process.Start("explorer.exe", "/select,\"" + name + "\"");
            }
            catch { }
        }

        private void TestUnlockButton_Click(object sender, RoutedEventArgs e)
        {
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            var logOutput = new MyMessageHandler(logRichTextBox, hwnd);
            testUnlockButton.IsEnabled = false;

            Task task = new Task(() =>
            {
                var locker = new BlockLocker();
                // Passes the log handler, so the check's messages appear in the window, unlike the
                // check after a token request, which passes null.
                locker.Check(logOutput);
            });
            task.ContinueWith(_ignore =>
            {
                // UI thread.
                testUnlockButton.IsEnabled = true;
            }, TaskScheduler.FromCurrentSynchronizationContext());
            task.Start();
        }

        #endregion

        /// <summary>
        /// Without a saved config or server address, the address in the settings is used.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var config = ConfigModel.LoadFromAppData();
            if (config != null)
            {
                // These assignments fire the change callbacks only when the value differs from the
                // current one. For example, a stored GenerateFpga of false against the default
                // false fires nothing, while true saves nothing (it already matches) but does set
                // FPGA debug mode.
                AutoRenew = config.AutoRenew;
                GenerateFpga = config.GenerateFpga;
                if (string.IsNullOrEmpty(config.ServerAddress))
                {
                    ServerUrl = Properties.Settings.Default.UnlockServerUrl;
                }
                else
                {
                    ServerUrl = config.ServerAddress;
                }
            }
            else
            {
                ServerUrl = Properties.Settings.Default.UnlockServerUrl;
            }
        }

        #region callback

        /// <summary>
        /// Receives the unlock messages and writes them to the log box. Every entry starts with a
        /// gray time stamp, and a scroll to the bottom follows it.
        /// </summary>
        private class MyMessageHandler : IUnlockMessageHandler
        {
            public MyMessageHandler(RichTextBox richTextBox, IntPtr windowHandle)
            {
                richText = new ThreadSafeRichText(richTextBox);
                this.windowHandle = windowHandle;
            }

            public void WriteLine(string text)
            {
                WriteTime();
                richText.WriteLine(text, System.Windows.Media.Brushes.Black, 12);
                richText.ScrollToEnd();
            }

            public void WriteX509ChainLink(X509Chain chain)
            {
                WriteTime();
                richText.Write("build ", System.Windows.Media.Brushes.Black, 12);
                // Clicking the link runs on the UI thread and passes the window handle captured at
                // construction to the dialog call.
                richText.WriteLink("X509 certificate chain", () => Win32CryptoApi.ShowCertificateDialog(chain, "ZENNONIX certification", windowHandle));
                richText.WriteLine(" success.", System.Windows.Media.Brushes.Black, 12);
                richText.ScrollToEnd();
            }

            public void WriteX509Link(string text, X509Certificate2 certificate)
            {
                WriteTime();
                richText.Write(text, System.Windows.Media.Brushes.Black, 12);
                // Uses the simple name, or the full subject when that is empty, then shortens long
                // names. A 30-character name exceeds 25 and becomes its first 20 characters plus
                // "...", 23 in all, while names of 21 to 25 characters stay whole. The expiry date
                // is appended after that.
                var name = certificate.GetNameInfo(X509NameType.SimpleName, false);
                if (string.IsNullOrEmpty(name))
                {
                    name = certificate.Subject;
                }

                if (name.Length > 25)
                {
                    name = name.Substring(0, 20) + "...";
                }
                name += ", expr: " + certificate.NotAfter.ToString("yyyy-MM-dd");
                richText.WriteLink(name, () => X509Certificate2UI.DisplayCertificate(certificate, windowHandle));

                richText.WriteLine();
                richText.ScrollToEnd();
            }

            private void WriteTime()
            {
                // The stamp is 24-hour time with tenths of a second, in brackets, followed by a
                // space.
                richText.Write(DateTime.Now.ToString("[HH:mm:ss.f] "), System.Windows.Media.Brushes.Gray, 12);
            }

            private ThreadSafeRichText richText;
            private readonly IntPtr windowHandle;
        }

        #endregion
    }
}
