/*
 * Entry point and command runner for the assembler. Main either forwards the arguments to a pipe
 * service or builds a Runner over the console. Run parses the options, then checks the stand-alone
 * commands in this order: help, version, config upgrade, signature request, signature accept. The
 * first one set ends the run with success. Only when none is set does Run complete the model and
 * assemble. Assemble maps the model onto the assembler config, runs it, prints messages in JSON or
 * plain form, and optionally writes a make dependency file.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Quaneno.Core.Getopt;
using Quaneno.Assembly.Asm;
using Quaneno.Assembly.Asm.Configs;
using Quaneno.Assembly.Asm.Util;

namespace Quaneno.Assembly.Cmd {
    class Program {
        [STAThread]
        public static int Main(string[] args) {
            Miviria.Asm.Common.CultureUtil.SetDefaultCulture();

            // When the arguments ask for the pipe service, the whole run happens there and its
            // result becomes the exit code.
            if (ServiceClient.ContainsPipeArg(args)) {
                return ServiceClient.ExecuteOnPipeService("as", args);
            }

            var output = new ConsoleMessageWriter();
            var runner = new Runner(output);
            return runner.Run(args);
        }
    }

    public class Runner
    {
        private readonly IMessageWriter output;

        public Runner(IMessageWriter output)
        {
            this.output = output;
        }

        public int Run(string[] args)
        {
            var cmdModel = new CommandLineModel();
            var cmdReader = new CommandLineReader(typeof(CommandLineModel));
            // Getopt writes its own error messages. The -1 returned here has the same value as
            // ArgumentError.
            if (!cmdReader.Getopt(output, cmdModel, args))
            {
                // error detected in Getopt
                return -1;
            }
            
            
            // Only the first of these switches that is set takes effect; for example, -h -v prints
            // help only.
            if (cmdModel.ShowHelp)
            {
                CommandLineUtil.PrintHelp(output, cmdReader);
                return ErrorCode.Success;
            }

            if (cmdModel.ShowVersion)
            {
                CommandLineUtil.PrintVersion(output);
                return ErrorCode.Success;
            }

            if (cmdModel.UpgradeDebugConfig) {
                EngineeringModeUpgrade.Upgrade();
                return ErrorCode.Success;
            }

            if (cmdModel.SignatureRequest) {
                Miviria.Asm.Common.OfflineLocker.WriteSignatureRequest();
                return ErrorCode.Success;
            }

            if (!string.IsNullOrEmpty(cmdModel.SignatureRequestAccept)) {
                Miviria.Asm.Common.OfflineLocker.AcceptSignatureRequest(cmdModel.SignatureRequestAccept);
                return ErrorCode.Success;
            }

            // Must run before Assemble, because it fills in the symbol dictionary, warning codes,
            // chip body and default output names that Assemble reads.
            if (!CommandLineUtil.SetDepandentData(output, cmdModel))
            {
                // detect error message
                return ErrorCode.ArgumentError;
            }

            if (!Assemble(cmdModel))
            {
                return ErrorCode.AssemblerError;
            }
            return ErrorCode.Success;
        }

        static Dictionary<AsmMsgSeverity, string> LevelMap = new Dictionary<AsmMsgSeverity, string>() { { AsmMsgSeverity.Error, "Error" }, { AsmMsgSeverity.Warning, "Warning" } };
        bool Assemble(CommandLineModel cmdModel)
        {
            var assembler = new Assembler();
            var asmConfig = new AsmConfig(cmdModel.InputFileName);
            asmConfig.NYASM_Company = GlobalAssemblyInfo.Company;
            asmConfig.NYASM_Name = GlobalAssemblyInfo.Product;
            asmConfig.NYASM_Version = GlobalAssemblyInfo.ToProductVersion();
            asmConfig.ErrorMessageService = new ErrorMessageService(cmdModel.Language);

            asmConfig.IcBody = cmdModel.Icbody;
            asmConfig.GenerateDebugInfo = cmdModel.DebugInfo;
            // Only a positive format overrides the config's own default.
            if (cmdModel.DebugInfoFormat > 0) {
                asmConfig.DebugInfoFormat = cmdModel.DebugInfoFormat;
            }
            asmConfig.GenerateListing = cmdModel.OutputList;
            asmConfig.IncludeSearchDir.AddRange(cmdModel.IncludePath);
            asmConfig.DisableWarning.AddRange(cmdModel.DisableWarningInt);
            if (!string.IsNullOrEmpty(cmdModel.OutputFileName)) {
                asmConfig.ObjectFileName = cmdModel.OutputFileName;
            }
            if (!string.IsNullOrEmpty(cmdModel.OutputListFileName)) {
                asmConfig.ListingFileName = cmdModel.OutputListFileName;
            }
            asmConfig.HostTool = cmdModel.HostTool;
            asmConfig.ClientName = cmdModel.ClientName;

            foreach (var item in cmdModel.DefineSymbol)
                asmConfig.ExternDefinition[item.Key] = item.Value;

            int err = 0;
            int wrn = 0;

            asmConfig.AsmMessage += (object sender, AsmMessageArg arg) => {
                if (arg.Severity == AsmMsgSeverity.Error) {
                    err++;
                } else if (arg.Severity == AsmMsgSeverity.Warning) {
                    wrn++;
                }
            };

            var result = assembler.Execute(asmConfig);

            // A blank line separates the assembler's messages from earlier output, but only when
            // there are messages.
            if (result.Messages.Count > 0)
                output.WriteLine("");

            foreach (var msg in result.Messages) {
                // The post-decrement compares the old value. With MaxErr 2, the first two messages
                // print and the third stops the loop. Warnings count toward the limit too.
                if (cmdModel.MaxErr-- == 0)
                    break;

                if (cmdModel.HumanError) {
                    var locationText = "";
                    // The human form prints the code, then the first location as file:line when
                    // there is one, then the text.
                    if (msg.Locations.Count > 0) {
                        locationText = $"{msg.Locations[0].File}:{msg.Locations[0].StartLine}";
                    }

                    var messageText = $"{msg.Code} {locationText}: {msg.Message}";
                    output.WriteLine(messageText);
                } else {
                    var arg = AsmMessageUtil.ToConsoleError(msg);
                    output.WriteLine(arg.GetConsoleText());
                }
            }

            // The dependency file is written even when assembly failed, because result.Success is
            // only returned afterwards.
            if (cmdModel.OutputMakefileDependency) {
                DepFileWriter.WriteDependencyFile(cmdModel.OutputMakefileDependencyName, cmdModel.OutputFileName, result.IncludedFiles);
            }
            return result.Success;
        }
    }
}
