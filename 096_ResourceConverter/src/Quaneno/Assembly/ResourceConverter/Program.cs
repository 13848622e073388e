/*
 * Entry point that parses arguments, answers help or version requests, validates the options, then
 * runs the conversion. Each failure stage maps to its own negative exit code.
 */
using System;
using Miviria.Asm.Common;
using Quaneno.Assembly;
using Quaneno.Core.Getopt;

namespace Quaneno.Assembly.ResourceConverter
{
    class Program
    {
        enum ErrorCode : int
        {
            Success = 0,
            ArgumentError = -1,
            ConvertError = -2,
        }

        private static int Main(string[] args)
        {
            CultureUtil.SetDefaultCulture();
            var model = new CommandLineModel();
            var reader = new CommandLineReader(typeof(CommandLineModel));
            var writer = new ConsoleMessageWriter();
            if (!reader.Getopt(writer, model, args)) {
                return (int)ErrorCode.ArgumentError;
            }

            // Help wins over version, and both return before SetDepandentData, so they need
            // neither an ICBODY nor an input file.
            if (model.ShowHelp) {
                CommandLineUtil.PrintHelp(writer, reader);
                return (int)ErrorCode.Success;
            }

            if (model.ShowVersion) {
                CommandLineUtil.PrintVersion(writer);
                return (int)ErrorCode.Success;
            }

            var rc = CommandLineUtil.SetDepandentData(writer, model);
            if (!rc) {
                return (int)ErrorCode.ArgumentError;
            }

            try {
                Converter.Convert(model.InputFileName, model.OutputFile, model.Icbody,
                    model.ClientName, model.HostTool, model.Label);
            } catch (Exception exp) {
                System.Console.WriteLine(exp.Message);
                return (int)ErrorCode.ConvertError;
            }
            return (int)ErrorCode.Success;
        }
    }
}
