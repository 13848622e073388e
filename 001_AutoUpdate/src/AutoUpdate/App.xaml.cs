/*
 * Runs the whole updater at startup: it reads the command-line switches, loads the matching
 * language dictionary, wires one logger and the FTP, network and GUI services into a
 * ServiceContainer for UiService, and parses the application string into an AppInfo. With -c it
 * opens the check-for-updates flow; otherwise it runs the startup check only when the profile says
 * the interval has passed, then stamps today's date. Every path, early returns and exceptions
 * included, ends in the finally block, which drops the logger and shuts the application down.
 */
namespace AutoUpdate
{
    using System;
    using System.Linq;
    using System.Runtime.Remoting;
    using System.Security.Principal;
    using System.Windows;
	using AutoUpdate.Service;
	using AutoUpdate.Model;
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private ILogger Log { get; set; } = new Log();  // Could inject other implementing classes for more loose coupling

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            try
            {
                // Handle unexpected exception 
                AppDomain.CurrentDomain.UnhandledException += Unhandle_Error;

                //Args
                var args = e.Args;
                if (args.Length == 0)
                {
                    Log.Write("No arguments provided!");
                    // Returning inside the try still runs the finally block, so the app shuts
                    // down; unlike the bad-argument path, the log is not closed first.
                    return;
                }

                // ParseArgument returns null only when it throws, for example when -t or -f is the
                // last item and reading its value runs past the array.
                var argument = ParseArgument(args);
                if (argument == null)
                {
                    var agrStr = string.Join(" ", args);
                    Log.Write("Error arguments: " + agrStr);
                    Log.Close();
                    return;
                }

                // Loaded before any window is created, so resource lookups such as Update or
                // FailConnect use the chosen language.
                SetLanguageResource(argument.Language);


                var container = new ServiceContainer()
								{
									Log = Log,
									FtpResuest = new FtpRequest(),
									NetworkEnvironment = new ThreadSafeNetEnvironmentService(new Intranet()),
									GuiService = new GuiService()
								};


                var uiService = new UiService(container);

				// Parsing app information.
				var isParseOk = AppInfoParser.TryParseFromString(argument.AppString, out var appInfo);

				if (isParseOk == false) return;

				if (argument.IsCheckForUpdates == true)
				{
					// Execute from AutoUpdate CheckForUpdates GUI.
					uiService.CheckForUpdates(appInfo);
				}
				else
				{
					// Check update is allow.
					var isAllow = IsUpdateEnabled(appInfo);
					// When the interval has not elapsed nothing is shown and SetDate stays
					// unchanged.
					if (isAllow == false) return;

					// Execute from application StartUpCheck.
					uiService.StartUpCheck(appInfo);

					// Write auto update profile date.
					using (var profile = new Profile())
					{
						var selection = appInfo.Name;
						const string key = "SetDate";
						// IsUpdateEnabled reads this back with Convert.ToDateTime, so both sides
						// rely on the current culture's short date format.
						var today = DateTime.Today.ToShortDateString();
						profile.Write(selection, key, today);
					}
				}
            }
			catch(Exception ex)
			{
                if (Log != null) // May have been cleared after exception has been handled
                {
                    Log.Write(ex.Message);
                    Log.Close();
                }
            }
			finally
			{
				Log = null;
				Current.Shutdown();
			}
        }

        /// <summary>
        /// Only logs; it does not stop the runtime from terminating, and it writes nothing once the
        /// finally block has cleared Log.
        /// </summary>
        private void Unhandle_Error(object sender, UnhandledExceptionEventArgs args)
        {
            var e = (Exception)args.ExceptionObject;
            if (Log != null) // May have been cleared after exception has been handled
            {
                Log.Write("Unhandle_Error caught : " + e.Message);
                Log.Write($"Runtime terminating: {args.IsTerminating}");
            }
        }

        /// <summary>
        /// Walks the arguments once: -t, -l and -f take the following item as their value, while -c
        /// and -r are flags. Example: "-t X -c -l zh-CN" gives AppString X, IsCheckForUpdates true
        /// and Language zh-CN. Any exception turns the whole result into null.
        /// </summary>
        private ArgumentInfo ParseArgument(string[] args)
        {
            var argument = new ArgumentInfo();
            try
            {
                for (var i = 0; i < args.Length; i++)
                {
                    // app info argument.
                    if (string.Compare(args[i], "-t", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        i = i + 1;
                        argument.AppString = args[i];
                    }

                    // AutoUpdate -c CheckForUpdates.
                    if (string.Compare(args[i], "-c", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        argument.IsCheckForUpdates = true;
                    }

                    // Language argument.
                    if (string.Compare(args[i], "-l", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // Unlike -t and -f, -l is bounds-checked, so a trailing -l is ignored, and
                        // an empty value keeps the existing Language.
                        if (i + 1 < args.Length)
                        {
                            i = i + 1;
                            if (false == string.IsNullOrEmpty(args[i]))
                            {
                                argument.Language = args[i];
                            }
                        }
                    }

					// Argument FileToOpen
					if (string.Compare(args[i], "-f", StringComparison.OrdinalIgnoreCase) == 0)
					{
						i = i + 1;
						argument.FileToOpen = args[i];
					}

					// Argument IsRestart
					if (string.Compare(args[i], "-r", StringComparison.OrdinalIgnoreCase) == 0)
					{
						argument.IsRestart = true;
					}
				}

				return argument;
            }
            catch (Exception e)
            {
                var a = e.Message;
                return null;
            }
        }

        /// <summary>
        /// If the resource cannot be loaded or is not a ResourceDictionary, the current
        /// dictionaries are kept; the old language is removed only after the new one has loaded.
        /// </summary>
        private void SetLanguageResource(string language)
        {
            ResourceDictionary dictionary = null;

            try
            {
                var source = GetLanguageSourceString(language);
                var uri = new Uri(source, UriKind.Relative);
                dictionary = LoadComponent(uri) as ResourceDictionary;
            }
            catch (Exception e)
            {
                var a = e.Message;
                return;
            }

            if (dictionary == null)
            {
                return;
            }

            ClearLanguageResource();
            this.Resources.MergedDictionaries.Add(dictionary);
        }

        private void ClearLanguageResource()
        {
            // ToList copies the collection so items can be removed while looping; only the three
            // known language dictionaries are removed, and other merged dictionaries stay.
            foreach (var item in Resources.MergedDictionaries.ToList())
            {
                if (item.Source.OriginalString == GetLanguageSourceString("zh-TW")
                    || item.Source.OriginalString == GetLanguageSourceString("zh-CN")
                    || item.Source.OriginalString == GetLanguageSourceString("en-US"))
                {
                    Resources.MergedDictionaries.Remove(item);
                }
            }
        }

        /// <summary>
        /// These relative paths serve both to load a language and to recognise one already merged;
        /// null or any other value maps to en-US.
        /// </summary>
        private string GetLanguageSourceString(string language)
        {
            switch (language)
            {
                case "zh-TW":
                    return "Localization/zh-TW.xaml";
                case "zh-CN":
                    return "Localization/zh-CN.xaml";
                case "en-US":
                default:
                    return "Localization/en-US.xaml";
            }
        }

        /// <summary>
        /// Returns true when SetDate plus CheckFrequency days is today or earlier. Example:
        /// CheckFrequency 7 with SetDate six days ago gives false, and seven days ago gives true.
        /// Keys that read back as empty strings fall back to today and 0, which passes.
        /// </summary>
        private bool IsUpdateEnabled(AppInfo info)
		{
            var appInfo = info;

			if (appInfo == null) return false;

			const int everydayUpdate = 0;


			using (var profile = new Profile())
			{
                var setTime = DateTime.Today;
				var checkFrequency = everydayUpdate;
				var selectionName = appInfo.Name;

				const string key1 = "SetDate";
				var setDateString = profile.Read(selectionName, key1);
				if (setDateString != string.Empty)
				{
					// A value that does not parse throws here and ends the run through the catch
					// in Application_Startup.
					setTime = Convert.ToDateTime(setDateString);
				}

				const string key2 = "CheckFrequency";
				var checkFrequencyString = profile.Read(selectionName, key2);
				if (checkFrequencyString != string.Empty)
				{
					checkFrequency = Convert.ToInt32(checkFrequencyString);
				}

				if (setTime.AddDays(checkFrequency) <= DateTime.Today) return true;
			}

			return false;
		}
	}
}
