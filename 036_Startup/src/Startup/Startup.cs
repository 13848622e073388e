/*
 * Starts the program: it sets the thread culture, hooks an assembly resolver, then reads the
 * command-line arguments. With /hide and an existing project file as the first argument, it builds
 * that project on the console, printing progress from 0 to 100 and a result or error line. Without
 * /hide, it picks the UI culture from the registry or the current culture, writes the choice back,
 * and runs the WPF main window. The resolver finds assemblies the runtime cannot locate by
 * matching simple names against the DLLs in a shared Common Files folder.
 */
using Quaneno;
using Quaneno.Core;
using Quaneno.QTone;
using Quaneno.QTone.Core;
using Quaneno.QTone.Gui;
using Quaneno.Tools;
using Quaneno.Tools.Nyasm;
using Quaneno.Tools.QCode;
using Quaneno.Tools.QTone;
using Quaneno.Util;
using Quaneno.Windows;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls.Primitives;
using ToolInfo = Quaneno.Tools.IToolInfo;

namespace Startup {
    static class Startup {
        [STAThread]
        public static void Main(string[] args) {
            // This en-US culture is only a starting point: /language= in Run and the registry
            // choice in RunWindow can replace it.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            // Any exception from Run is reported and the process exits with a failure code.
            try {
                // The handler is registered before Run is called, so the assemblies that Run and
                // RunWindow reference can already be found through it when those methods are first
                // compiled and their types loaded.
                AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_ReflectionOnlyAssemblyResolve;
                Run(args);
            } catch (Exception ex) {
                // In console mode the message goes to standard output, so no WPF message box is
                // opened.
                if (args.Contains("/hide")) Console.WriteLine(ex.Message); else ShowError(ex.Message);
                Environment.ExitCode = 1;
            }
        }

        static void Run(IList<string> args) {
            bool showForm = true;
            bool buildHtmlReport = true;
            string projectFileName = string.Empty;
            // The first argument counts as a project only when it names an existing file. For
            // "/hide" alone, args[0] is not a file, so nothing is built.
            if (args.Count > 0 && File.Exists(args[0])) {
                projectFileName = args[0];
            }
            // Contains matches whole arguments exactly and case-sensitively, so "/HIDE" is not
            // recognised.
            if (args.Contains("/hide")) {
                showForm = false;
            }
            if (args.Contains("/nohtml")) {
                buildHtmlReport = false;
            }
            // The last /language= argument wins; an unknown culture name throws and ends the
            // program with an error.
            Regex regex = new Regex("^/language=(.*)$");
            foreach (var arg in args) {
                Match match = regex.Match(arg);
                if (match.Success) {
                    Thread.CurrentThread.CurrentCulture = new CultureInfo(match.Groups[1].Value);
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(match.Groups[1].Value);
                }
            }
            if (showForm == false) {
                if (!string.IsNullOrEmpty(projectFileName)) {
                    // Progress 0 is printed before the project is read, and 100 in the finally
                    // block, so the console always shows both ends even when reading or building
                    // fails.
                    Console.WriteLine(new NyasmConsoleProgress(0).GetConsoleText());
                    try {
                        QToneProject qToneProject = QToneProjectManager.Read(projectFileName);
                        qToneProject.ProgressChanged += (sender, eventArgs) => Console.WriteLine(new NyasmConsoleProgress(eventArgs.ProgressPercentage).GetConsoleText());
                        // The output goes beside the project file, under the same name with the
                        // QTone file-type extension in place of the project's extension.
                        qToneProject.Build(Path.ChangeExtension(projectFileName, EnumEx.GetFileTypeExtension(FileType.QTone)), buildHtmlReport,
                                           CancellationToken.None);
                        // Reports how much of the chip's ROM the build used, out of its size.
                        Console.WriteLine(new QToneConsoleResultMessage(qToneProject.Chip.RomUsed,
                                                                        qToneProject.Chip.RomSize));
                    } catch (Exception ex) {
                        // Build errors become a console message instead of leaving through Main's
                        // catch.
                        Console.WriteLine(new QCodeConsoleMessage(ex.Message).GetConsoleText());
                    } finally {
                        Console.WriteLine(new NyasmConsoleProgress(100).GetConsoleText());
                    }
                }
                // Console mode with no existing project file does nothing, and the exit code stays
                // unchanged.
                return;
            }
            RunWindow(projectFileName);
        }

        // Kept out of Main, as RunWindow is, so that the console build never loads WPF.
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ShowError(string message) {
            MessageBox.Show(message);
        }

        // Kept out of Run so that the console build (/hide), which runs without WPF (under Mono),
        // never loads the window's assemblies.
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void RunWindow(string projectFileName) {
            ToolInfo writeRegisterTool = null;
            ToolInfo toolInfo = null;
            // This holds whatever culture Main and /language= left on the thread, not necessarily
            // the OS culture. For example, /language=zh-CN (LCID 2052) makes zh-CN the default,
            // while /language=fr-FR falls back to en-US.
            CultureInfo systemCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            string defaultCultureName = "en-US";
            switch (systemCulture.LCID) {
                case 1028: // zh-CHT
                case 1033: // en-US
                case 2052: // zh-CHS
                    defaultCultureName = systemCulture.Name;
                    break;
            }
            try {
                // The stored registry language is used only when the QToneDialog tool info is
                // found, and it may name any culture. An invalid stored name throws and lands in
                // the catch, which uses the default.
                if (ToolInfoManager.TryGetInfo(ToolId.QToneDialog, out writeRegisterTool)) {
                    string userCultureName = (string)Registry.GetValue(RegistryLocation.CurrentUser, @"Software\Quaneno\Q-Tone", "Language");
                    if (string.IsNullOrEmpty(userCultureName)) {
                        userCultureName = defaultCultureName;
                    }
                    Thread.CurrentThread.CurrentCulture = new CultureInfo(userCultureName);
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(userCultureName);
                } else {
                    Thread.CurrentThread.CurrentCulture = new CultureInfo(defaultCultureName);
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(defaultCultureName);
                }
            } catch (Exception) {
                Thread.CurrentThread.CurrentCulture = new CultureInfo(defaultCultureName);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(defaultCultureName);
            } finally {
                // Whatever culture ends up on the thread is written back, so a missing or bad
                // stored value is replaced. An exception here propagates to Main.
                Registry.SetValue(RegistryLocation.CurrentUser, @"Software\Quaneno\Q-Tone", "Language",
                                  Thread.CurrentThread.CurrentCulture.Name);
            }
            FormSingleton.Initialize(projectFileName);
            Application application = new Application();
            // Menu popups open without animation throughout the application, because this is set
            // through the application-wide resource key.
            application.Resources.Add(SystemParameters.MenuPopupAnimationKey, PopupAnimation.None);
            // CodeBase is a URI; LocalPath turns it into a file path whose directory is compared
            // with the dialog tool's location.
            Uri uri = new Uri(Assembly.GetAssembly(typeof (Startup)).CodeBase);
            var directoryName = Path.GetDirectoryName(uri.LocalPath);
            // Auto-update is wired up only when the registered QToneDialog executable lives in the
            // same directory as this assembly.
            if (ToolInfoManager.TryGetInfo(ToolId.QToneDialog, out toolInfo) &&
                Path.GetDirectoryName(toolInfo.ExecutableName) == directoryName) {
                // The lambda reuses the captured toolInfo variable, so TryGetInfo replaces the
                // QToneDialog info with the AutoUpdate info.
                FormSingleton.MainForm.ContentRendered += (sender, eventArgs) => {
                                                              if (ToolInfoManager.TryGetInfo(ToolId.AutoUpdate, out toolInfo)) {
                                                                  // With the constants shown, the name passed is
                                                                  // "Q-Tone 1.78 [Build: 230823.00]", together with
                                                                  // the thread's current culture.
                                                                  AutoUpdateInvokeParameter info = new AutoUpdateInvokeParameter(
                                                                      QuanenoAssemblyInfo.QuanenoProductName + " " + QuanenoAssemblyInfo.QuanenoBuildVersion,
                                                                      Thread.CurrentThread.CurrentCulture
                                                                      );
                                                                  toolInfo.Invoke(info);
                                                              }
                                                          };
            }
            application.Run(FormSingleton.MainForm);
        }

        /// <summary>
        /// Loads a requested assembly from Quaneno\FX4.0 under Common Files, the x86 folder on
        /// 64-bit processes.
        /// </summary>
        private static Assembly CurrentDomain_ReflectionOnlyAssemblyResolve(object sender, ResolveEventArgs args) {
            // A process where IntPtr.Size is 8 is 64-bit and uses the x86 Common Files folder; a
            // 32-bit process uses the plain Common Files folder.
            string path = Environment.GetFolderPath(
                IntPtr.Size == 8 ? Environment.SpecialFolder.CommonProgramFilesX86 : Environment.SpecialFolder.CommonProgramFiles);
            path = Path.Combine(path, "Quaneno\\FX4.0");
            string[] parts = args.Name.Split(new[] {
                ','
            });
            string name = parts[0];
            string cultureName = parts[2];
            if (name.EndsWith(".resources") && !cultureName.EndsWith("neutral")) return null;
            if (!Directory.Exists(path)) return null;
            // Find the name.dll in the directory
            return (from file in Directory.GetFileSystemEntries(path, "*.dll", SearchOption.TopDirectoryOnly)
                    select new {
                        file = file,
                        fileName = Path.GetFileNameWithoutExtension(file)
                    }
                       into x
                    where x.fileName != null
                    select new {
                        file = x,
                        asmName = new AssemblyName(args.Name)
                    }
                       into x

                    where string.Compare(x.asmName.Name, x.file.fileName, StringComparison.OrdinalIgnoreCase) == 0
                    select Assembly.LoadFrom(x.file.file))
                .FirstOrDefault();
        }
    }
}
