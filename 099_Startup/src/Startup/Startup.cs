/*
 * Entry point that shows a splash screen, chooses the UI culture from the system culture, the
 * registry and an optional /l argument, and saves the chosen culture back to the registry. It then
 * starts FormSingleton in one mode picked by the arguments (/q, /e, /security or plain) and runs
 * its main window. The main window is not run in /q mode. Only when this executable sits in the
 * installed tool's directory does it invoke the AutoUpdate tool after the window first renders.
 */
using Quaneno.SpiEncoder.Gui;
using Quaneno.Tools;
using Quaneno.Windows;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

using System.Linq;

using System;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Threading;
using System.Globalization;
using System.IO;

namespace Startup
{
    internal static class Startup
    {
        /// <summary>
        /// Registry key under LocalMachine whose Language value is read at startup and rewritten
        /// with the culture finally chosen.
        /// </summary>
        private const string KEYNAME_SPI_ENCODER = @"Software\Quaneno\SPI_Encoder";

        /// <summary>
        /// WPF's Application and SplashScreen need a single-threaded apartment thread.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            // With autoClose set, the splash screen closes once the first window loads. No splash
            // is shown in /q or /security mode.
            if (!(IsQCode(args) || IsSecurity(args)))
            {
                var splashScreen = new SplashScreen(Assembly.GetEntryAssembly(), @"Loading.png");
                splashScreen.Show(true, true);
            }


            // Any exception escaping Run is caught here, so Main returns without reporting it.
            try
            {
                Run(args);
            }
            catch
            {
            }
        }

        private static void Run(string[] args)
        {
            var app = new Application();
            // Captured before the en-US override so that the switch below sees the user's own
            // culture.
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo(@"en-US");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(@"en-US");


            //預設語系定為美語系。
            var defLang = @"en-US";

            //根據系統語系來決定。
            switch (culture.LCID)
            {
                // Only these three LCIDs adopt the system culture's name. For example, de-DE
                // (1031) falls through and keeps en-US.
                case 1028://"zh-TW"
                case 1033://"en-US"
                case 2052://"zh-CN"
                    defLang = culture.Name;
                    break;
                default:
                    break;
            }

            // CultureInfo throws for an unknown registry string, and the cast throws for a
            // non-string value. In both cases the catch falls back to defLang.
            try
            {
                string lang;

                //是否有安裝SPI_Encoder工具
                if (ToolInfoManager.CheckToolInstalled(ToolId.SPI_Encoder))
                {
                    //先取得Regedit之中的語系。
                    lang = (string)Registry.GetValue(RegistryLocation.LocalMachine, KEYNAME_SPI_ENCODER, @"Language");

                    //如果值是空字串的話，就取系統語系更新Regedit。
                    if (string.IsNullOrEmpty(lang))
                    {
                        lang = defLang;
                    }
                }
                else
                {
                    lang = defLang;
                }

                Thread.CurrentThread.CurrentCulture = new CultureInfo(lang);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);
            }
            catch (Exception)
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo(defLang);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(defLang);
            }
            finally
            {
                // Runs on every path, so an empty or invalid stored Language is replaced by the
                // culture actually in use.
                Registry.SetValue(RegistryLocation.LocalMachine, KEYNAME_SPI_ENCODER, @"Language", Thread.CurrentThread.CurrentCulture.Name);
            }

            // The provider is registered under the resource key XmlLanguageDataProvider with only
            // an XPath. No Source is set here.
            var xmlDataProvider = new XmlDataProvider
            {
                XPath = "LangSettings"
            };


            app.Resources.Add("XmlLanguageDataProvider", xmlDataProvider);

            if (args.Length > 0)
            {
                // "/l" must be a separate argument. The regex then runs on the space-joined
                // arguments, so {"/l","zh-TW"} becomes "/l zh-TW", and group 1 is "zh-TW". An
                // argument such as "/l fr-FR" does not match and leaves the culture unchanged.
                if (args.Any(value => !string.IsNullOrEmpty(value) && value == @"/l"))
                {
                    var param = string.Join(" ", args);
                    var regex = new Regex(@"\/l ((en\-US)|(zh\-TW)|(zh\-CN))");
                    var match = regex.Match(param);
                    if (match.Success)
                    {
                        var lang = match.Groups[1].Value;
                        Thread.CurrentThread.CurrentCulture = new CultureInfo(lang);
                        Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);
                        Registry.SetValue(RegistryLocation.LocalMachine, KEYNAME_SPI_ENCODER, @"Language", Thread.CurrentThread.CurrentCulture.Name);
                    }
                }

                // Precedence is /q, then /e, then /security. If none is present, args[0] goes to
                // Initialize whatever it is, even "/l".
                if (IsQCode(args))
                {
                    FormSingleton.QCodeInitialize();
                }
                else if (IsExternal(args))
                {
                    FormSingleton.ExternalInitialize();
                }
                else if (IsSecurity(args))
                {
                    FormSingleton.SecurityInitialize(args[0]);
                }
                else
                {
                    FormSingleton.Initialize(args[0], true);
                }
            }
            else
            {
                FormSingleton.Initialize(true, true);
            }

            // These resources turn off menu and combo box popup animations application-wide.
            app.Resources.Add(SystemParameters.MenuPopupAnimationKey, PopupAnimation.None);
            app.Resources.Add(SystemParameters.ComboBoxPopupAnimation, PopupAnimation.None);
            app.Resources.Add(SystemParameters.ComboBoxAnimation, PopupAnimation.None);

            // In /q mode app.Run is never called, so Main ends after QCodeInitialize. /security
            // still runs the main form but skips the update hook.
            if (!IsQCode(args))
            {
                if (!IsSecurity(args))
                {
                    IToolInfo toolInfo;

                    // CodeBase is a URI, so LocalPath converts it to a file path that can be
                    // compared with the installed executable's directory.
                    var uri = new Uri(Assembly.GetAssembly(typeof(Startup)).CodeBase);
                    var exeDirName = Path.GetDirectoryName(uri.LocalPath);
                    if (ToolInfoManager.TryGetInfo(ToolId.SPI_Encoder, out toolInfo) && Path.GetDirectoryName(toolInfo.ExecutableName) == exeDirName)
                    {
                        // The handler is attached before app.Run, so it fires when the main window
                        // first renders. It reuses the toolInfo variable to look up AutoUpdate.
                        FormSingleton.MainForm.ContentRendered += delegate
                        {
                            if (ToolInfoManager.TryGetInfo(ToolId.AutoUpdate, out toolInfo))
                            {
                                // The product string passed is the short product name and the
                                // build version joined by a space.
                                toolInfo.Invoke(new AutoUpdateInvokeParameter(QuanenoAssemblyInfo.QuanenoShortProductName + " " + QuanenoAssemblyInfo.QuanenoBuildVersion, Thread.CurrentThread.CurrentCulture));
                            }
                        };

                    }
                }
                app.Run(FormSingleton.MainForm);
            }
        }

        /// <summary>
        /// Each of these three helpers returns false for an empty array. Otherwise it looks for an
        /// exact, case-sensitive match of its flag anywhere in args.
        /// </summary>
        private static bool IsExternal(string[] args)
        {
            return args.Any() && args.Any(value => !string.IsNullOrEmpty(value) && value == @"/e");
        }

        private static bool IsQCode(string[] args)
        {
            return args.Any() && args.Any(value => !string.IsNullOrEmpty(value) && value == @"/q");
        }

        private static bool IsSecurity(string[] args)
        {
            return args.Any() && args.Any(value => !string.IsNullOrEmpty(value) && value == @"/security");
        }
    }
}
