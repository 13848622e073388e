#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls.Primitives;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Gui;
using Quaneno.Tools;
using Quaneno.Tools.Nyasm;
using Quaneno.Tools.QCode;
using Quaneno.Windows;

#endregion

namespace Startup {
    static class Startup {
        [STAThread]
        public static void Main(string[] args) {
			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
			Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
			try {
				// The handler must be attached before Run is first called, because running Run
				// loads types from the shared libraries.
				AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_ReflectionOnlyAssemblyResolve;
				Run(args);
            }
            catch{}
        }
        private static void Run(IList<string> args)
        {
			bool hideForm = true;
			bool hidePage = true;
			string @file = string.Empty;
            for(int i = 0; i < args.Count; i++)
            {
				
				// Only the first argument can be the project file, and only if it exists.
				if (i == 0 && File.Exists(args[i])) {
					@file = args[i];
				}
				
				if (args[i] == "/hide")
                {
					// A false hideForm selects the build without a window.
					hideForm = false;
                }
                
                if (args[i] == "/nohtml")
                {
					hidePage = false;
                }
                
                // Later language options override earlier ones. An unknown culture name throws,
                // and the catch in Main ends the program.
                Regex regex = new Regex(@"^/language=(.*)$");
                Match match = regex.Match(args[i]); 
                if (match.Success) {
					Thread.CurrentThread.CurrentCulture = new CultureInfo(match.Groups[1].Value);
					Thread.CurrentThread.CurrentUICulture = new CultureInfo(match.Groups[1].Value);
                }
            }
            if (!hideForm)
            {
				if (!string.IsNullOrEmpty(@file)) {
					Console.WriteLine(new NyasmConsoleProgress(0).GetConsoleText());
					try {
						FormSingleton.Build(@file, hidePage);
					}
					catch (Exception ex) {
						Console.WriteLine(new QCodeConsoleMessage(ex.Message).GetConsoleText());
					}
					finally {
						// Progress 100 is printed even when the build throws.
						Console.WriteLine(new NyasmConsoleProgress(100).GetConsoleText());
					}
                }
            }
			else {
				//Setup default language
				
				CultureInfo language = Thread.CurrentThread.CurrentCulture; 
				// The requested culture was saved above. Reset it so that only an accepted value
				// gets applied.
				Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
				Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
				
				string lang = "en-US";
				// Only these three LCIDs keep the requested culture. Any other falls back to
				// en-US.
				switch(language.LCID) {
					case 0x0404:
					case 0x0409:
					case 0x0804:
						lang = language.Name; 
						break;
				}
				
				try {
					string value;
					IToolInfo toolInfo;
					// A stored value beats the command line. For example, /language=zh-CN with a
					// stored "en-US" gives en-US.
					if (ToolInfoManager.TryGetInfo(ToolId.EnvironmentOption, out toolInfo)) {
						value = (string)Registry.GetValue(RegistryLocation.User, @"Software\Quaneno\Q-Speech", "Language");
						if (string.IsNullOrEmpty(value)) {
							value = lang;
						}
					}
					else {
						value = lang;
					}
					Thread.CurrentThread.CurrentCulture = new CultureInfo(value);
					Thread.CurrentThread.CurrentUICulture = new CultureInfo(value);
				}
				catch (Exception) {
					Thread.CurrentThread.CurrentCulture = new CultureInfo(lang);
					Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);
				}
				finally {
					// Stores whichever culture ended up in effect, so the next start uses it.
					Registry.SetValue(RegistryLocation.User, @"Software\Quaneno\Q-Speech", "Language", Thread.CurrentThread.CurrentCulture.Name);
				}
				
				if (!string.IsNullOrEmpty(@file) && File.Exists(@file)) {
					@file = FormSingleton.AnalysisProjectSeries(@file);
				}
	            // AnalysisProjectSeries may return another path, so existence is checked again.
	            if (!string.IsNullOrEmpty(@file) && File.Exists(@file)) {
					FormSingleton.Initialize(@file);
				} else {
					SplashScreen splashScreen = new SplashScreen(Assembly.GetEntryAssembly(), "Loading.png");
		            splashScreen.Show(true, true);
					FormSingleton.Initialize(string.Empty);
				}
				
				Application application = new Application();
				application.Resources.Add(SystemParameters.MenuPopupAnimationKey, PopupAnimation.None);
				if (string.IsNullOrEmpty(ChipFactory.COMPANY)) {
					//Q-Speech Internal Version
					Uri uri = new Uri(Assembly.GetAssembly(typeof(Startup)).CodeBase); 
					string directory = Path.GetDirectoryName(uri.LocalPath);
					IToolInfo info;
					if (ToolInfoManager.TryGetInfo(ToolId.EnvironmentOption, out info))
					{
						// The update check runs only when the tool executable sits in this
						// assembly's folder.
						if (Path.GetDirectoryName(info.ExecutableName) == directory)
						{
							// The update check starts only after the main window has rendered.
							FormSingleton.MainForm.ContentRendered += delegate(object sender, EventArgs eventArgs) {
								if (ToolInfoManager.TryGetInfo(ToolId.AutoUpdate, out info))
								{
									info.Invoke(new AutoUpdateInvokeParameter("Q-Speech " + QuanenoAssemblyInfo.QuanenoProductVersion, null) {UiCulture = Thread.CurrentThread.CurrentUICulture});
								}
							};
	    				}
					}
				}
				application.Run(FormSingleton.MainForm);
			}
        }
		    
		static Assembly CurrentDomain_ReflectionOnlyAssemblyResolve(Object sender, ResolveEventArgs args)
		{
	        // A 64-bit process (pointer size 8) still uses the x86 common files folder.
	        string StoragePath = System.IntPtr.Size == 8 ? Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86) : Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
	        StoragePath = Path.Combine(StoragePath, @"Quaneno\FX4.0");
			string[] names = args.Name.Split(',');
			string shortName = names[0];
			string culture = names.Length > 2 ? names[2] : string.Empty;
			// Satellite requests such as "Culture=zh-CN" return null. Only neutral ones are
			// searched.
			if (shortName.EndsWith(".resources") && !culture.EndsWith("neutral")) {
				return null; //Not know why some resource cannot be found
			}
			if (!Directory.Exists(StoragePath)) {
				return null;
			}
			// Matches the file name to the simple assembly name, ignoring case and version.
			// Returns null when nothing matches.
			return Directory.GetFileSystemEntries(StoragePath, @"*.dll", SearchOption.TopDirectoryOnly)
				.Select(file => new {
	            	file,
	            	fileName = Path.GetFileNameWithoutExtension(file)
	            }).Where(v => v.fileName != null)
	            .Select(v => new {
	            	v,
	            	asmName = new AssemblyName(args.Name)
	            })
				.Where(v => String.Compare(v.asmName.Name, v.v.fileName, StringComparison.OrdinalIgnoreCase) == 0)
				.Select(v => Assembly.LoadFrom(v.v.file))
				.FirstOrDefault();
		}
    }
}
