/*
 * Turns an assembly or link result into the IResult that Builder returns, flattening each message
 * to one line. The link form also keeps the link map and looks for FinalOutputName.bin under
 * OutputDir, or relative to the current directory when OutputDir is empty, leaving BinFilePath
 * empty when that file does not exist.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Assembly.Asm;
using Quaneno.Assembly.Linker;
using Quaneno.Core;

namespace Quaneno.Assembly.Manager
{
    class Result : IResult
    {
        public Result(AssemblyResult result)
        {
            Success = result.Success;

            Messages = new List<string>();

            foreach (var msg in result.Messages)
            {
                Messages.Add(msg.GetOneLineMessage());
            }
        }

        public Result(ILinkerResult result, BuilderSetting setting)
        {
            Success = result.Success;
            Messages = new List<string>();
            LinkMap = result.Map;
            string binfile;
            if (!string.IsNullOrEmpty(setting.OutputDir))
            {
                binfile = Path.Combine(setting.OutputDir, setting.FinalOutputName + ".bin");
            }
            else
            {
                binfile = setting.FinalOutputName + ".bin";
            }

            if (!File.Exists(binfile))
            {
                binfile = "";
            }
            foreach (var msg in result.Messages)
            {
                // Link messages are formatted against the first source file, or null when
                // AsmSource is empty.
                Messages.Add(msg.GetOneLineMessage(setting.AsmSource.FirstOrDefault()));
            }
            BinFilePath = binfile;
        }

        public IMapResult LinkMap { get; private set; }

        public bool Success { get; private set; }

        public IList<string> Messages { get; private set; }
        
        public string BinFilePath { get; set; }
    }
}
