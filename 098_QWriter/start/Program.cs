using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using Quaneno.QWriter.Core;

namespace Q_Writer.Start
{
    /// <summary>
    /// Start of Q-Writer. Called with arguments (the form the tool registry of 093 writes:
    /// "bin" [/show] /device= /chip= /language= /chiptype=) it runs the command-line service and
    /// writes its lines to the console; without arguments it opens the main window.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length > 0)
            {
                new CommandLineService(ReadArguments(args)).Execute();
                return;
            }
            RunWindow();
        }

        // Kept out of Main so that the command-line path, which runs without WPF (under Mono),
        // never loads the window's assemblies.
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void RunWindow()
        {
            new Application().Run(new MainWindow());
        }

        internal static ArgumentInfo ReadArguments(string[] args)
        {
            var info = new ArgumentInfo(Array.Exists(args, a => string.Equals(a, "/show", StringComparison.OrdinalIgnoreCase)));
            foreach (var arg in args)
            {
                if (!arg.StartsWith("/") || File.Exists(arg))
                {
                    info.BinFilePath = arg;
                    continue;
                }
                var at = arg.IndexOf('=');
                if (at < 0)
                {
                    continue;
                }
                var value = arg.Substring(at + 1);
                switch (arg.Substring(1, at - 1).ToLowerInvariant())
                {
                    case "device": info.TargetDevice = value; break;
                    case "chip": info.TargetChip = value; break;
                    case "language": info.Language = value; break;
                    case "chiptype": info.ChipType = value; break;
                }
            }
            return info;
        }
    }
}
