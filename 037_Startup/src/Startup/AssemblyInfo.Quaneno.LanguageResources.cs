/*
 * Starts the WPF application. Main registers an assembly resolver and calls Run, which picks the
 * UI language, initializes FormSingleton, hooks the auto-updater and starts the message loop. The
 * language comes, in rising priority, from the thread's starting culture when it is one of three
 * supported, from a stored registry value when the tool is installed, and from a /language=
 * argument. The chosen name is written back to the registry.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Security.Permissions;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Resources;
using System.Text.RegularExpressions;

using Quaneno.Windows;
using Quaneno.Tools;
using Quaneno.Quick_IO.Gui;

namespace Startup
{
    class Program
    {
        /// <summary>
        /// HKCU key under which the "Language" value is read and written.
        /// </summary>
        const String KEYNAME_QuickIO      = @"Software\Quaneno\Quick-IO";

        [STAThread]
        public static void Main(String[] args)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            try {
                // Added before Run so dependencies loaded during startup can be found; any
                // exception from Run is swallowed and the process ends.
                AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_ReflectionOnlyAssemblyResolve);
                Run(args);
            }
            catch {;}
        }
        static void Run(IList<String> objs) {
            IToolInfo    installInfo = null;
            Application  application = new Application();

            // Initialize startup language.
            var startYlCurCulture = Thread.CurrentThread.CurrentCulture;
            // The culture was captured just above, so the switch below still sees the thread's
            // starting culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            var ylLangName = "en-US";
            // Only these three LCIDs keep their own name; any other, such as de-DE, leaves en-US.
            switch (startYlCurCulture.LCID) {
                case 0x0404: // zh-TW, Chinese (Taiwan)
                case 0x0409: // en-US, English (United States)
                case 0x0804: // zh-CN, Chinese (People's Republic of China)
                    ylLangName = startYlCurCulture.Name;
                    break;
            }

            // Load registry startup language.
            try {
                String langName = null;
                if (ToolInfoManager.CheckToolInstalled(ToolId.Quick_IO)) {
                    // A missing or empty value falls back to the culture picked above.
                    langName = (String)Registry.GetValue(RegistryLocation.HKCU, KEYNAME_QuickIO, "Language");
                    if (String.IsNullOrEmpty(langName)) langName = ylLangName;
                }
                else langName = ylLangName;
                // An unknown culture name makes CultureInfo throw, which the catch turns into a
                // fallback to ylLangName.
                Thread.CurrentThread.CurrentCulture = new CultureInfo(langName);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(langName);
            }
            catch (Exception) { 
                Thread.CurrentThread.CurrentCulture = new CultureInfo(ylLangName);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(ylLangName);
            }
            finally {
                // Runs on both paths, so the registry ends up holding the language actually in
                // effect, even when the tool is not installed.
                Registry.SetValue(RegistryLocation.HKCU, KEYNAME_QuickIO, "Language", Thread.CurrentThread.CurrentCulture.Name);
            }
            // Initialize LanguageEntry XML data file path.
            var languageEntry = new XmlDataProvider() { XPath = "LangSettings" };
            // Only the XPath is set; no data source is given here.
            application.Resources.Add("XmlLanguageDataProvider", languageEntry);

            // check input arg: '/language=[en-US|zh-TW|zh-CN]'. 
            // Set application resource to spec language. 
            if (objs.Count != 0) {
                // The match is anchored and case-sensitive: "/language=zh-TW" matches with group 1
                // "zh-TW", while "/Language=zh-tw" does not. If several arguments match, the last
                // one wins.
                var re = new Regex(@"^/language=((en\-US)|(zh\-TW)|(zh\-CN))$");
                foreach (var o in objs) {
                    var m = re.Match(o);
                    if (m.Success) {
                        String langname = m.Groups[1].Value;
                        Thread.CurrentThread.CurrentCulture = new CultureInfo(langname);
                        Thread.CurrentThread.CurrentUICulture = new CultureInfo(langname);

                        Registry.SetValue(RegistryLocation.HKCU, KEYNAME_QuickIO, "Language", Thread.CurrentThread.CurrentCulture.Name);
                    }
                }
            }

            // FormSingleton Initialization.
            if (objs.Count >= 1 && !String.IsNullOrEmpty(objs[0]) && File.Exists(objs[0])) {
                // Only an existing file path is passed; a "/language=" first argument therefore
                // gives String.Empty.
                FormSingleton.Initialize(objs[0]);
            }
            else {
                FormSingleton.Initialize(String.Empty);
            }

            // CodeBase is a file URI; LocalPath turns it into a path, so the updater is hooked
            // only when running from the installed executable's folder.
            Uri    location = new Uri(Assembly.GetAssembly(typeof(Program)).CodeBase);
            String myPath   = Path.GetDirectoryName(location.LocalPath);
            if (ToolInfoManager.TryGetInfo(ToolId.Quick_IO, out installInfo) && Path.GetDirectoryName(installInfo.ExecutableName) == myPath) {
                FormSingleton.MainForm.ContentRendered += (sender, args) =>
                {
                    // installInfo is reused here for the updater; its product text is "Quick-IO
                    // 3.01 [Build: 230901.00]".
                    if (ToolInfoManager.TryGetInfo(ToolId.AutoUpdater, out installInfo)) {
                        installInfo.Invoke(new AutoUpdateInvokeParameter(QuanenoAssemblyInfo.QuanenoProductName + " " + QuanenoAssemblyInfo.QuanenoBuildVersion, null) { UiCulture = Thread.CurrentThread.CurrentUICulture } );
                    }
                };
            }

            // RINO #36886 remove the animation from menu.
            application.Resources.Add(SystemParameters.MenuPopupAnimationKey, PopupAnimation.None);
            application.Run(FormSingleton.MainForm);
        }
        /// <summary>
        /// Loads a dependency the default probe did not find from the shared Quaneno\FX4.0 folder
        /// under Common Program Files. Only a .dll whose file name equals the simple assembly name,
        /// ignoring case, is loaded. Returning null leaves the load failing as before.
        /// </summary>
        static Assembly CurrentDomain_ReflectionOnlyAssemblyResolve(object sender, ResolveEventArgs args)
        {
            // A 64-bit process (pointer size 8) searches the x86 common folder, and a 32-bit
            // process searches the plain one.
            String finddir = Environment.GetFolderPath(IntPtr.Size == 8 ? Environment.SpecialFolder.CommonProgramFilesX86 : Environment.SpecialFolder.CommonProgramFiles); finddir = Path.Combine(finddir, @"Quaneno\FX4.0");
            String[] ns    = args.Name.Split(',');
            String asmName = ns[0];
            String ver     = ns.Length > 2 ? ns[2] : String.Empty;
            if (asmName.EndsWith(".resources") && !ver.EndsWith("neutral")) return null;
            if (!Directory.Exists(finddir)) return null;

            // The query is lazy: AssemblyName is parsed and files are compared only when the
            // return line enumerates it.
            var dic = Directory.GetFileSystemEntries(finddir, "*.dll", SearchOption.TopDirectoryOnly).Select(file => new { file, fileName = Path.GetFileNameWithoutExtension(file) })
            .Where(v => v.fileName != null)
            .Select(v => new { v, asmName = new AssemblyName(args.Name) })
            .Where(v => String.Compare(v.asmName.Name, v.v.fileName, StringComparison.OrdinalIgnoreCase) == 0);

            // The first matching file is loaded; no match gives null.
            return dic.Select(v => Assembly.LoadFrom(v.v.file)).FirstOrDefault();
        }
    }
}
