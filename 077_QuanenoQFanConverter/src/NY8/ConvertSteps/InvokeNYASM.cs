/*
 * Runs the NYASM assembler on QFan.asm in the working directory and then checks that the output
 * bin file exists. Execute gets the file and config services and fills an invocation parameter
 * with the chip body id, the config block file, the output path and a predefined clock symbol. It
 * then runs the tool on a task and waits for that task. Success depends only on whether the bin
 * file exists afterwards; if it does, the tool name is attached to that file through
 * BinFileManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Quaneno.Bin;
using Quaneno.Core;
using Quaneno.QFan.Converter.Services;
using Quaneno.Tools;
using Quaneno.Tools.Nyasm;
using System.Threading.Tasks;
using System.Threading;

namespace Quaneno.QFan.Converter.NY8.ConvertSteps
{
    class InvokeNYASM : IConvertStep
    {
        public int ProgressFactor
        {
            get { return 50; }
        }

        public bool Execute(IServiceProvider provider, IProgressHandler progress, ConvertResult result)
        {
            IToolInfo nyasmInfo;
            
            var fileService = ServiceProviderHelper.GetService<IFileService>(provider);
            var config = ServiceProviderHelper.GetService<IConvertConfig>(provider);
            var model = config.Model;

            progress.ProgressChange(0);
            var ic = MaskRomManager.GetBody(model.IcBody).Id;
            var asmFileName = Path.Combine(fileService.WorkingDirectory, "QFan.asm");
            var configBlockFileName = Path.Combine(fileService.WorkingDirectory, "QFan.cb");
            var project = model.ClientName;

            NyasmInvokeParameter nyasmConfig = new NyasmInvokeParameter(sourceFileName: asmFileName, tagName: project, toolName: getToolName(config))
            {
                ConfigBlockFileName = configBlockFileName,
                GenerateHtml = false,
                ShowDialog = false,
                OutputRiff = true,
                IcBody = ic,
                NY5D_CodeSizeOptimization = false,
                OutBinFileName = fileService.WorkingBinFileName,
            };
            // The symbol name is lowercased before it is added, and the symbol takes the model's
            // OSC value.
            nyasmConfig.PreDefineSymbol.Add(new KeyValuePair<string, int>("__CPU_Clock__".ToLower(), model.OSC));

            // Assembler progress goes through a handler built with bounds 0 and 95, which leaves
            // the final report of 100 to the end of this step.
            var rangeProgress = new RangeProgressHandler(progress, 0, 95);
            nyasmConfig.ProgressChange += (sender, args) => rangeProgress.ProgressChange(args.Progress);

            // With CancellationToken.None the wait below can't be cancelled, so it returns only
            // when the task finishes or faults.
            CancellationToken cancelToken = CancellationToken.None;

            // The step stops here if the lookup does not succeed.
            if (!ToolInfoManager.TryGetInfo(ToolId.Nyasm_160, out nyasmInfo) || nyasmInfo == null)
            {
                result.Message = "Generate .bin file error!";
                result.Ok = false;
                return false;
            }
            Task NyasmTask = new Task(() =>
            {
                nyasmInfo.Invoke(nyasmConfig);
                nyasmInfo.WaitForExit();
            }, cancelToken);

            try
            {
                NyasmTask.Start();
                NyasmTask.Wait(cancelToken);
            }
            catch (Exception)
            {
                // If the task faults, Wait throws and the tool process is killed. Execution then
                // falls through to the file check, which reports failure if no bin file was
                // written.
                nyasmInfo.Kill();
            }

            var binFileName = fileService.WorkingBinFileName;
            if (!File.Exists(binFileName))
            {
                result.Message = "Generate .bin file error!";
                result.Ok = false;
                return false;
            }

            BinFileManager.AnnexationToolInformation(binFileName, binFileName, config.ToolName);

            progress.ProgressChange(100);
            return true;
        }

        /// <summary>
        /// Chooses the tool name in this order: the configured ToolName if it isn't empty, then the
        /// QuanenoProductNameAttribute of the entry assembly, then a fixed default.
        /// </summary>
        string getToolName(IConvertConfig config)
        {
            if (!string.IsNullOrEmpty(config.ToolName))
            {
                return config.ToolName;
            }

            var assembly = System.Reflection.Assembly.GetEntryAssembly();
            if (assembly != null)
            {
                object[] attributes = assembly.GetCustomAttributes(typeof(QuanenoProductNameAttribute),true);
                if (attributes != null && attributes.Length > 0)
                {
                    var productInfo = attributes[0] as QuanenoProductNameAttribute;
                    if (productInfo != null)
                    {
                        return productInfo.ProductName;
                    }
                }
            }

            return "Q-Fan 2.30";
        }
    }
}
