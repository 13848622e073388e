/*
 * Entry point that sets the thread culture and UI culture, stores the chosen culture name in the
 * registry, then runs the WPF application with the singleton main form. The culture comes from a
 * stored registry value when the ElbeTra tool is installed, or else from the system culture
 * limited to three supported ones.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Reflection;
using System.IO;
using Quaneno.Tools;
using Quaneno.Windows;
using Quaneno.BelnoRen.Gui;
using System.Threading;
using System.Globalization;

namespace Startup
{
    internal static class Startup
	{
		[STAThread]
        public static void Main(string[] args)
        {
			// The incoming culture is captured here because the next two lines overwrite it.
			var currentCultureInfo = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
			Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
			// Cultures outside these three LCIDs fall back to en-US; for example, fr-FR (1036)
			// yields en-US.
			var cultureName = "en-US";
			switch (currentCultureInfo.LCID)
			{
				case 1033: //en
				case 1028: //zh-TW
				case 2052: //zh-CN
					cultureName = currentCultureInfo.Name;
					break;
			}
			try
			{
				var cultureNameString = default(string);
				if (ToolInfoManager.CheckToolInstalled(ToolId.ElbeTra))
				{
					// A missing or empty value falls back to cultureName; an unknown name makes
					// CultureInfo throw, and the catch then applies cultureName.
					cultureNameString = (string)Registry.GetValue(RegistryLocation.LocalMachine, @"Software\Quaneno\NY8 Code Converter", "Language");
					if (string.IsNullOrEmpty(cultureNameString)) cultureNameString = cultureName;
				}
				else
				{
					cultureNameString = cultureName;
				}
				Thread.CurrentThread.CurrentCulture = new CultureInfo(cultureNameString);
				Thread.CurrentThread.CurrentUICulture = new CultureInfo(cultureNameString);
			}
			catch (Exception)
			{
				Thread.CurrentThread.CurrentCulture = new CultureInfo(cultureName);
				Thread.CurrentThread.CurrentUICulture = new CultureInfo(cultureName);
			}
			finally
			{
				// Runs after either branch, so the registry holds the culture that was actually
				// applied.
				Registry.SetValue(RegistryLocation.LocalMachine, @"Software\Quaneno\NY8 Code Converter", "Language", Thread.CurrentThread.CurrentCulture.Name);
			}
			try
            {
                Run(args);
            }
            catch
            {
            }
        }
        
        private static void Run(IList<string> args)
        {
            var application = new System.Windows.Application();
            // Only the first argument is used; any others are ignored.
            if (args.Count != 0) FormSingleton.Initialize(args[0]);else FormSingleton.Initialize();
            // CodeBase is a URI, so LocalPath turns it into a file path before its directory is
            // taken.
            var uri = new Uri(Assembly.GetAssembly(typeof(Startup)).CodeBase);
            var directoryPath = Path.GetDirectoryName(uri.LocalPath);
            var toolInfo = default(IToolInfo);
            if (ToolInfoManager.TryGetInfo(ToolId.ElbeTra, out toolInfo))
            {
                // The update check is hooked up only when the tool's executable lies in exactly
                // this assembly's directory, compared as plain strings.
                if (System.IO.Path.GetDirectoryName(toolInfo.ExecutableName) == directoryPath)
                {
                    FormSingleton.MainForm.ContentRendered += (sender, eventArgs) =>
                    {
                        var autoUpdateInvoke = new AutoUpdateInvoke();
                        autoUpdateInvoke.Invoke();
                    };
                }
            }
            application.Run(FormSingleton.MainForm);
        }
    }
}
