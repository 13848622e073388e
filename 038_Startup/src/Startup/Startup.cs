/*
 * Sets up and starts the WPF voice encoder program. Main first hooks an assembly resolver that
 * loads missing DLLs from a shared folder under Common Files, then Run does the setup. Run picks
 * the UI culture from a /language= argument, the saved registry value or the OS culture, and
 * writes the result back to the registry. It then reads the chip family from a /family= argument
 * and builds the Application with FormSingleton's main window. When the program runs from its
 * installed folder, an update check also runs once the window has first rendered.
 */
namespace Startup
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Markup;
    using Quaneno.Core;
    using Quaneno.Tools;
    using Quaneno.VoiceEncoder.Gui;
    using Quaneno.Windows;

    /// <summary>
    /// 程式啟動點。
    /// </summary>
    internal static class Startup
    {
        /// <summary>
        /// 機碼名稱。
        /// </summary>
        private const string KEYNAME_VOICE_ENCODER = @"Software\Quaneno\Voice_Encoder";

        /// <summary>
        /// 主程式進入點。
        /// </summary>
        /// <param name="args">程式執行引數。</param>
        [STAThread]
        public static void Main(string[] args)
        {
            try
            {
                // The resolver is subscribed before Run is called, so the libraries Run needs can
                // already be found by it when Run is first compiled and its types are loaded.
                AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_ReflectionOnlyAssemblyResolve;
                Run(args);
            }
            catch
            {
            }
        } // End Sub Main

        /// <summary>
        /// 程式執行進入點。
        /// </summary>
        /// <param name="args">程式執行引數。</param>
        private static void Run(IList<string> args)
        {
            IToolInfo toolInfo;

            // Captured before the thread culture is overwritten; this is the only record of the
            // user's OS culture and the source of the fallback language below.
            var defaultCulture = Thread.CurrentThread.CurrentCulture;

            #region Temporarily Changes The Thread's Culture To en-US

            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");

            #endregion Temporarily Changes The Thread's Culture To en-US

            #region Checks Support Languages

            var defaultCultureName = "en-US";
            // Only the well-known LCIDs 1028 (zh-TW), 1033 (en-US) and 2052 (zh-CN) keep the OS
            // culture; for example, a ja-JP system (1041) falls back to "en-US".
            switch (defaultCulture.LCID)
            {
                case 1028:
                case 1033:
                case 2052:
                    defaultCultureName = defaultCulture.Name;
                    break;
            } // End Select defaultCultureName

            #endregion Checks Support Languages

            #region Sets Language

            try
            {
                string selectedLanguage;
                const RegistryLocation selectedLanguageRegistryLocation = RegistryLocation.CurrentUser;

                // Only the first argument matching /language= is used, and everything after the
                // "=" is taken, so "/language=zh-CN" yields "zh-CN". An argument always overrides
                // the registry.
                var selectedLanguageFromArgs =
                    (from t in args select new { t = t, languageRegex = new Regex(@"^/language=(.*)$") })
                        .Select(languageArgAndRegex => languageArgAndRegex.languageRegex.Match(languageArgAndRegex.t))
                        .Where(languageMatch => languageMatch.Success)
                        .Select(languageMatch => languageMatch.Groups[1].Value)
                        .FirstOrDefault();
                if (string.IsNullOrEmpty(selectedLanguageFromArgs))
                {
                    // The saved registry value is read only when the tool is reported as
                    // installed; otherwise the OS-derived default is used directly.
                    if (ToolInfoManager.CheckToolInstalled(ToolId.VoiceEncoder))
                    {
                        selectedLanguage = (string)Registry.GetValue(
                            selectedLanguageRegistryLocation,
                            KEYNAME_VOICE_ENCODER,
                            "Language");
                        if (string.IsNullOrEmpty(selectedLanguage))
                        {
                            selectedLanguage = defaultCultureName;
                        }
                    }
                    else
                    {
                        selectedLanguage = defaultCultureName;
                    }
                }
                else
                {
                    selectedLanguage = selectedLanguageFromArgs;
                }

                #region Changes The Thread's Culture

                // An unknown culture name from the argument or the registry throws here, and the
                // catch below falls back to the supported default.
                Thread.CurrentThread.CurrentCulture = new CultureInfo(selectedLanguage);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(selectedLanguage);

                #endregion Changes The Thread's Culture
            }
            catch (Exception)
            {
                #region Changes The Thread's Culture

                Thread.CurrentThread.CurrentCulture = new CultureInfo(defaultCultureName);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(defaultCultureName);

                #endregion Changes The Thread's Culture
            }
            finally
            {
                // Runs on both paths and saves whichever culture ended up active, so a language
                // given once by argument is reused on later starts without it.
                Registry.SetValue(
                    RegistryLocation.CurrentUser,
                    KEYNAME_VOICE_ENCODER,
                    "Language",
                    Thread.CurrentThread.CurrentCulture.Name);
            } // End Try-Catch-Finally

            #endregion Sets Language

            #region Sets The UI Model

            // Sets The UI Model
            // Use /family=<chip family> to set the interface model.
            const ChipFamily defaultChipFamily = (ChipFamily)255;
            // Enum.TryParse accepts member names as well as numeric text, so "/family=3" succeeds
            // even without a matching named member. A missing or unparsable value becomes
            // (ChipFamily)255.
            var selectedChipFamilyNameFromArgs =
                (from t in args select new { t = t, familyRegex = new Regex(@"^/family=(.*)$") })
                    .Select(familyArgAndRegex => familyArgAndRegex.familyRegex.Match(familyArgAndRegex.t))
                    .Where(familyMatch => familyMatch.Success)
                    .Select(familyMatch => familyMatch.Groups[1].Value)
                    .FirstOrDefault();
            ChipFamily selectedChipFamily;
            if (string.IsNullOrEmpty(selectedChipFamilyNameFromArgs) ||
                Enum.TryParse(selectedChipFamilyNameFromArgs, out selectedChipFamily) == false)
            {
                selectedChipFamily = defaultChipFamily;
            } // End If

            #endregion Sets The UI Model

            #region Bootstrap C# WPF Application

            var app = new Application();

            // Menu popups open with no animation, for every menu in the application.
            app.Resources.Add(SystemParameters.MenuPopupAnimationKey, PopupAnimation.None);

            // Registered under the key "XmlLanguageDataProvider" with only an XPath; no Source is
            // set here.
            var langSettingsXmlPath = new XmlDataProvider { XPath = "LangSettings" };
            app.Resources.Add("XmlLanguageDataProvider", langSettingsXmlPath);

            // Called after the culture and chip family are settled and before MainForm is read.
            FormSingleton.Initialize(selectedChipFamily);

            // CodeBase is a file URI; LocalPath turns it into a normal path so it can be compared
            // with the installed executable's folder.
            var thisAssemblyUri = new Uri(Assembly.GetAssembly(typeof(Startup)).CodeBase);
            var thisAssemblyDir = Path.GetDirectoryName(thisAssemblyUri.LocalPath);
            // The update hook is attached only when this assembly's folder equals the folder of
            // the installed Voice Encoder executable, so copies run from other locations skip the
            // update check.
            if (ToolInfoManager.TryGetInfo(ToolId.VoiceEncoder, out toolInfo) &&
                Path.GetDirectoryName(toolInfo.ExecutableName) == thisAssemblyDir)
            {
                // The lambda reuses the captured toolInfo variable, overwriting it with the update
                // timer's info.
                FormSingleton.MainForm.ContentRendered += (sender, eventArgs) =>
                {
                    if (ToolInfoManager.TryGetInfo(ToolId.AutoUpdateCheckTimer, out toolInfo))
                    {
                        // The product string is built from constants: "Voice_Encoder" + " " +
                        // "4.17" gives "Voice_Encoder 4.17", and adding " [Build: 240221.00]"
                        // gives "Voice_Encoder 4.17 [Build: 240221.00]".
                        toolInfo.Invoke(
                            new AutoUpdateInvokeParameter(
                                QuanenoAssemblyInfo.QuanenoProductName + " " + QuanenoAssemblyInfo.QuanenoBuildVersion,
                                Thread.CurrentThread.CurrentCulture));
                    }
                };
            }
            // Blocks until the main window closes, and that ends Run.
            app.Run(FormSingleton.MainForm);

            #endregion Bootstrap C# WPF Application
        } // End Sub Run

        /// <summary>
        /// 當要解析assembly時發生的事件。
        /// </summary>
        /// <param name="sender">事件觸發者。</param>
        /// <param name="args">事件進入參數。</param>
        /// <returns>事件結束值。</returns>
        private static Assembly CurrentDomain_ReflectionOnlyAssemblyResolve(
            object sender,
            ResolveEventArgs args)
        {
            // A 64-bit process asks for the x86 Common Files folder explicitly. A 32-bit process
            // gets the x86 folder through CommonProgramFiles on a 64-bit OS, so both look in the
            // same place.
            var baseLocation = Environment.GetFolderPath(
                IntPtr.Size == 8
                    ? Environment.SpecialFolder.CommonProgramFilesX86
                    : Environment.SpecialFolder.CommonProgramFiles);
            baseLocation = Path.Combine(baseLocation, @"Quaneno\FX4.0");
            // A full name splits as "Name, Version=..., Culture=..., PublicKeyToken=...", so index
            // 2 is the culture part. Satellite .resources requests for a specific culture get
            // null, and only neutral ones go on to the search.
            var asmNameSplit = args.Name.Split(',');
            if (asmNameSplit[0].EndsWith(".resources") && asmNameSplit[2].EndsWith("neutral") == false)
            {
                return null;
            }

            if (Directory.Exists(baseLocation) == false)
            {
                return null;
            }

            // Only .dll files directly in the folder are considered. A file is matched to the
            // requested simple name without regard to case, the first match is loaded with
            // LoadFrom, and null is returned when nothing matches.
            var files = Directory.GetFileSystemEntries(baseLocation, "*.dll", SearchOption.TopDirectoryOnly);
            return (from t in
                        (from fileEntry in
                             (from file in files
                              select new
                              {
                                  file = file,
                                  fileName = Path.GetFileNameWithoutExtension(file)
                              })
                         where fileEntry.fileName != null
                         select new
                         {
                             t = fileEntry,
                             asmName = new AssemblyName(args.Name)
                         })
                    where string.Compare(t.asmName.Name, t.t.fileName, StringComparison.OrdinalIgnoreCase) == 0
                    select Assembly.LoadFrom(t.t.file))
                .FirstOrDefault();
        } // End Function CurrentDomain_ReflectionOnlyAssemblyResolve
    } // End Static Class Startup
} // End Namespace Startup
