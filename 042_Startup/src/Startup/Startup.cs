/*
 * Keeps one instance running through a named mutex: a second launch sends its arguments to the
 * first over a named pipe and exits. The first instance picks a UI culture from the OS culture,
 * the registry or English, and writes the choice back to the registry. It then builds the WPF
 * application, starts the pipe server and, when running from the portable tool's folder, starts
 * the auto-update tool once the main window has rendered. The mutex is held until the application
 * returns.
 */
using Quaneno.Tools;
using Quaneno.Windows;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Quaneno.CALVAVO.Gui;

namespace Startup
{
    static class Startup
    {
        /// <summary>
        /// Held for the whole process so that later launches find the name already taken.
        /// </summary>
        private static Mutex _mutex;
        [STAThread]
        public static void Main(string[] args)
        {
            bool isNewInstance;
            // isNewInstance comes back false when another process already created this named
            // mutex.
            _mutex = new Mutex(initiallyOwned: true, "CALVAVO_SingleInstance", out isNewInstance);
            if (!isNewInstance)
            {
                if (args.Length > 0)
                {
                    try
                    {
                        using (NamedPipeClientStream client = new NamedPipeClientStream(".", "CALVAVO_SingleInstancePipe", PipeDirection.Out))
                        {
                            // Connect throws if no server answers within the timeout; the catch
                            // below lets the duplicate exit quietly.
                            client.Connect(3000); // 3 seconds timeout
                            using (StreamWriter writer = new StreamWriter(client, Encoding.UTF8))
                            {
                                // Arguments are joined into one line, e.g. {"a.txt","b"} becomes
                                // "a.txt|b".
                                writer.WriteLine(string.Join("|", args));
                                writer.Flush();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
                // A duplicate launch with no arguments sends nothing and just exits.
                return; // exit this instance
            }
            // Saved before the override below, because the default language is chosen from the OS
            // culture.
            CultureInfo originalCultureInfo = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = Quaneno.CALVAVO.Gui.Setting.ENGLISH_CULTURE;
            Thread.CurrentThread.CurrentUICulture = Quaneno.CALVAVO.Gui.Setting.ENGLISH_CULTURE;

            string defaultLanguage = Quaneno.CALVAVO.Gui.Setting.ENGLISH_CULTURE.Name;
            // The OS culture becomes the default only if its LCID matches a supported culture; any
            // other culture keeps English.
            foreach (CultureInfo item in Quaneno.CALVAVO.Gui.Setting.SUPPORT_CULTURE.Where(item => item.LCID == originalCultureInfo.LCID))
            {
                defaultLanguage = originalCultureInfo.Name;
                break;
            }
            try
            {
                string lang;
                // The stored language is read only when the portable tool check passes.
                if (ToolInfoManager.CheckToolInstalled(ToolId.CALVAVOPortable))
                {
                    lang = (string)Quaneno.Windows.Registry.GetValue(RegistryLocation.CurrentUser, "Software\\Quaneno\\CALVAVO", "Language");
                    if (string.IsNullOrEmpty(lang))
                    {
                        lang = defaultLanguage;
                    }
                }
                else
                {
                    lang = defaultLanguage;
                }
                Thread.CurrentThread.CurrentCulture = new CultureInfo(lang);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);
            }
            catch (Exception ex)
            {
                // A stored name that CultureInfo rejects lands here and falls back to the default.
                Thread.CurrentThread.CurrentCulture = new CultureInfo(defaultLanguage);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(defaultLanguage);
            }
            finally
            {
                // Runs on every path, so the culture finally chosen is saved.
                Quaneno.Windows.Registry.SetValue(RegistryLocation.CurrentUser, "Software\\Quaneno\\CALVAVO", "Language", Thread.CurrentThread.CurrentCulture.Name);
            }
            try
            {
                Run(args);
            }
            catch (Exception)
            {
            }
            // Reached after app.Run returns or after Run throws.
            _mutex.ReleaseMutex();
        }
        private static void Run(IList<string> args)
        {
            Application app = new Application();

            // Only the first argument reaches the form initializer.
            string positionalArgument = (args.Count > 0) ? args[0] : string.Empty;
            FormSingleton.Initialize(positionalArgument);
            // The pipe server runs on a thread-pool task that is never awaited.
            _ = Task.Run(() => FormSingleton.StartPipeServer());

            Uri uri = new Uri(Assembly.GetAssembly(typeof(Startup)).CodeBase);
            string path = Path.GetDirectoryName(uri.LocalPath);
            // Check whether auto update tool needs to run
            IToolInfo toolInfo;
            if (ToolInfoManager.TryGetInfo(ToolId.CALVAVOPortable, out toolInfo) && Path.GetDirectoryName(toolInfo.ExecutableName) == path)
            {
                FormSingleton.MainForm.ContentRendered += delegate (object sender, EventArgs eventArgs)
                {
                    if (ToolInfoManager.TryGetInfo(ToolId.AutoUpdate, out toolInfo))
                    {
                        // Uses the current culture if it is supported, otherwise English.
                        CultureInfo culture = Quaneno.CALVAVO.Gui.Setting.SUPPORT_CULTURE.All(item => item.LCID != Thread.CurrentThread.CurrentCulture.LCID) ? Quaneno.CALVAVO.Gui.Setting.ENGLISH_CULTURE : Thread.CurrentThread.CurrentCulture;
                        toolInfo.Invoke(new AutoUpdateInvokeParameter(QuanenoAssemblyInfo.QuanenoProductName + " " + QuanenoAssemblyInfo.QuanenoBuildVersion, culture));
                    }
                };
            }
            app.Run(FormSingleton.MainForm);
        }
    }
}
