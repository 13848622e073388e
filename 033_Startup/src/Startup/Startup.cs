/*
 * Starts the WPF application. It chooses a culture from the tool's stored registry setting or the
 * system culture, and writes the chosen culture back. It then builds the Application with a
 * language data provider and menu animation turned off, and shows the main window from
 * FormSingleton. When this copy runs from the installed tool's folder, the auto-update tool is
 * invoked after the main window has rendered.
 */
using Quaneno.OTP_Writing_Times.Gui;
using Quaneno.Tools;
using Quaneno.Windows;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Threading;
using System.Globalization;

namespace Startup
{
    static class Startup
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // Any exception from Run is swallowed, so a failed start exits silently with no
            // message.
            try
            {
                Run(args);
            }
            catch
            {
            }
        }

        static void Run(IList<string> args)
        {
            // Captured before the culture is overwritten, so the system culture can still pick the
            // fallback below.
            var currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            var defaultCultureName = "en-US";
            // Only the three listed system cultures become the fallback; any other system culture,
            // such as French, falls back to en-US.
            switch (currentCulture.LCID)
            {
                case 1028: // zh-TW
                case 1033: // en-US
                case 2052: // zh-CN
                    defaultCultureName = currentCulture.Name;
                    break;
            }
            try
            {
                string cultureName;
                // The stored language is read only when the tool is registered as installed; a
                // missing or empty value uses the fallback.
                if (ToolInfoManager.CheckToolInstalled(ToolId.OTP_Writing_Times))
                {
                    cultureName = (string)Registry.GetValue(RegistryLocation.LocalMachine, "Software\\Quaneno\\OTP_Writing-Times", "language");
                    if (string.IsNullOrEmpty(cultureName))
                    {
                        cultureName = defaultCultureName;
                    }
                }
                else
                {
                    cultureName = defaultCultureName;
                }
                // CultureInfo throws on an unknown name, such as a garbled stored value, and the
                // catch then applies the fallback culture.
                Thread.CurrentThread.CurrentCulture = new CultureInfo(cultureName);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(cultureName);
            }
            catch (Exception)
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo(defaultCultureName);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(defaultCultureName);
            }
            finally
            {
                // Runs on both paths, so the registry value is rewritten with whichever culture
                // was finally applied.
                Registry.SetValue(RegistryLocation.LocalMachine, "Software\\Quaneno\\OTP_Writing-Times", "language", Thread.CurrentThread.CurrentCulture.Name);
            }
            // Menu popups open without animation throughout the application.
            var app = new Application()
            {
                Resources = 
				{
					{ SystemParameters.MenuPopupAnimationKey, PopupAnimation.None }
				}
            };
            var xmlLanguageDataProvider = new XmlDataProvider { XPath = "LangSettings" };
            app.Resources.Add("XmlLanguageDataProvider", xmlLanguageDataProvider);
            FormSingleton.Initialize();
            // The folder holding this assembly, compared below with the registered executable's
            // folder.
            var codeBaseUri = new Uri(Assembly.GetAssembly(typeof(Startup)).CodeBase);
            var directoryName = Path.GetDirectoryName(codeBaseUri.LocalPath);
            if (ToolInfoManager.TryGetInfo(ToolId.OTP_Writing_Times, out var toolInfo))
            {
                // Auto-update is hooked up only when this copy runs from the installed tool's
                // folder, not from any other location.
                if (Path.GetDirectoryName(toolInfo.ExecutableName) == directoryName)
                {
                    // Deferred to ContentRendered so the update check starts after the window is
                    // shown; the handler reuses and overwrites the outer toolInfo variable.
                    FormSingleton.MainForm.ContentRendered += (sender, eventArgs) =>
                    {
                        if (ToolInfoManager.TryGetInfo(ToolId.AutoUpdate, out toolInfo))
                        {
                            toolInfo.Invoke(new AutoUpdateInvokeParameter(QuanenoAssemblyInfo.QuanenoProductName + " " + QuanenoAssemblyInfo.QuanenoBuildVersion, Thread.CurrentThread.CurrentCulture));
                        }
                    };
                }
            }
            // Blocks until the main window closes.
            app.Run(FormSingleton.MainForm);
        }
    }
}
