/*
 * Starts the dialog application. Main fixes the thread cultures to en-US and hooks assembly
 * resolution before calling Run, which picks a mode from the arguments. With a "/e" argument, the
 * first existing file is opened in export mode, the dialog runs, and its resulting path is written
 * to the console. Otherwise the update service runs first, then the normal dialog opens, loading a
 * file if it is the sole argument. The resolve handler looks for missing assemblies among the DLLs
 * in a shared common-files folder.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Quaneno.QSound.Service;
using System.IO;
using System.Threading;
using System.Globalization;
using System.Reflection;
using Quaneno.Tools.License;
using Quaneno.Tools.License.DongleProtection;
using Quaneno.Tools.QSound;

namespace Quaneno.QSound.Startup
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            // The handler is attached before Run is called, so assemblies that Run's types depend
            // on can already be found through it.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_ReflectionOnlyAssemblyResolve;
            Run(args);
        }

        private const string QuanenoFolder = @"Quaneno\FX4.0\";
        /// <summary>
        /// A 64-bit process would get the 64-bit common folder from CommonProgramFiles, so when
        /// IntPtr.Size is 8 the x86 path is written out directly.
        /// </summary>
        static readonly string commonFolder = IntPtr.Size == 8 ? @"C:\Program Files (x86)\Common Files\" + QuanenoFolder : Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) + @"\" + QuanenoFolder;
        private static void Run(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            
            QSoundDialog qsound;
            if (args.Length > 0)
            {
                // The "/e" switch takes the export path: only the first existing file argument is
                // tried, since both branches break after it.
                if (args.Any(value => !string.IsNullOrEmpty(value) && value == "/e"))
                { 
                    foreach (var path in args.Where(File.Exists))
                    {
                        qsound = new QSoundDialog(true);
                        if (qsound.OpenFile(path))
                        {
                            Application.Run(qsound);
                            Console.WriteLine(new QSoundConsoleReturnFile(qsound.CurrentPath).GetConsoleText());
                            break;
                        }
                        break;
                    }
                    // Export mode never falls through to normal startup, even when no argument
                    // names an existing file.
                    return;
                }
                
            }
            string openFile = string.Empty;
            // Only a lone argument is treated as a file; with two or more arguments, none is
            // opened.
            if (args.Length == 1) openFile = args[0];
            UpdateService.Initialize(QuanenoQSoundAssemblyInfo.QuanenoPackageName);
            UpdateService.Update(false);
            qsound = new QSoundDialog(false);
            if (!string.IsNullOrEmpty(openFile) && File.Exists(openFile))
            {
                qsound.OpenFile(openFile);
            }
            Application.Run(qsound);
        }

        static System.Reflection.Assembly CurrentDomain_ReflectionOnlyAssemblyResolve(object sender, ResolveEventArgs args)
        {
            var token = args.Name.Split(',');
            var signName = token[0];
            var signCulture = token[2];
            // Returning null tells the runtime the request is unresolved, so resource lookups are
            // refused unless the culture entry ends with "newtral".
            if (signName.EndsWith(".resources")) { if (!signCulture.EndsWith("newtral")) return null; }
            if (!Directory.Exists(commonFolder)) return null;
            // File names are lower-cased and stripped of ".dll" before a case-insensitive
            // comparison, so "Foo.Bar.DLL" matches "Foo.Bar". Because the query is lazy, only the
            // first match is loaded, and no match yields null.
            var f = Directory.GetFiles(commonFolder)
                .Where(file => file.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
                .Select(file => new
                {
                    file,
                    dllName = Path.GetFileName(file).ToLower().Replace(".dll", "")
                })
                .Select(e => new
                {
                    e.dllName,
                    e.file,
                    asmName = new AssemblyName(args.Name)
                })
                .Where(e => string.Compare(e.asmName.Name, e.dllName, StringComparison.OrdinalIgnoreCase) == 0)
                .Select(e => System.Reflection.Assembly.LoadFrom(e.file))
                .FirstOrDefault();
            return f;
        }

    }
}
