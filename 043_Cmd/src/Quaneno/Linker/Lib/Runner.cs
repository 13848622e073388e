using System;
using Quaneno.Assembly;
using Quaneno.Assembly.Linker;
using Quaneno.Core;
using Quaneno.Core.Getopt;
using Quaneno.Linker.Cmd.Command;

namespace Quaneno.Linker.Lib
{
    /// <summary>
    /// Runs the linker for one command line: reads the options with CmdReader, hands them to
    /// SelsaNo as a LinkerConfig, adds the object files in command-line order, links, and writes
    /// the messages. Returns 0 on success.
    /// </summary>
    public class Runner
    {
        private readonly IMessageWriter _mw;

        public Runner(IMessageWriter mw)
        {
            _mw = mw;
        }

        public int Run(string[] args)
        {
            CmdReader cmd;
            try
            {
                cmd = new CmdReader(args);
            }
            catch (Exception e)
            {
                _mw.WriteLine(e.Message);
                return -1;
            }

            // --help and --version print and stop.
            if (cmd.NoExecute)
            {
                return 0;
            }

            var linker = new SelsaNo();
            var config = new LinkerConfig
            {
                OutFilePath = cmd.OutputFile,
                OutFileType = cmd.OutFileType,
                GenerateDebugInfo = cmd.DebugInfo,
                Client = cmd.Client,
                // Without --icbody the linker takes the body from the object files.
                Icbody = cmd.Icbody == MaskRomId.Invalid ? MaskRomId.NotSpecifiedValue : cmd.Icbody,
                ToolName = cmd.HostTool
            };
            config.LibSearchPath.AddRange(cmd.SearchPath);

            if (!string.IsNullOrEmpty(cmd.LinkerScript))
            {
                linker.OpenScript(cmd.LinkerScript);
            }
            else if (cmd.Icbody != MaskRomId.Invalid)
            {
                linker.OpenScript(cmd.Icbody, true);
            }

            linker.SetConfig(config);

            foreach (var symbol in cmd.DefineSymbols)
            {
                linker.AddSymbol(symbol.Key, symbol.Value);
            }

            ILinkerResult result = null;
            foreach (var obj in cmd.ObjList)
            {
                result = linker.AddFile(obj);
                if (!result.Success)
                {
                    return Report(result, obj);
                }
            }

            result = linker.Execute();
            return Report(result, null);
        }

        private int Report(ILinkerResult result, string file)
        {
            foreach (var msg in result.Messages)
            {
                _mw.WriteLine(msg.GetOneLineMessage(file));
            }
            return result.Success ? 0 : 1;
        }
    }
}
