/*
 * Runs the NYASM assembler on the working .asm source and the .cb file from CbFileGenerator to
 * produce the working bin file. Execute fills an NyasmInvokeParameter, maps the tool's progress
 * into the 0 to 95 range of this step, and runs the tool on a Task it waits for. Success is judged
 * only by whether the bin file exists afterwards. The tool name is then appended to that bin file.
 */
using System.IO;
using Quaneno.Bin;
using System.Reflection;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Tools.Nyasm;
using Quaneno.QFan.Converter.Services;
using System.Threading;
using System;
using System.Threading.Tasks;

namespace Quaneno.QFan.Converter.IxbeZo.ConvertSteps
{
    /// <summary>
    /// 调用 NY+ 汇编工具生成目标文件。
    /// </summary>
    class InvokeNYASM : IConvertStep
    {
        #region IConvertStep 成员

        /// <summary>
        /// Largest weight among the steps shown here, so assembling takes most of the progress bar.
        /// </summary>
        public int ProgressFactor
        {
            get
            {
                return 50;
            }
        }

        public bool Execute(IServiceProvider provider, IProgressHandler progress, ConvertResult result)
        {
            IFileService fileService = ServiceProviderHelper.GetService<IFileService>(provider);
            IConvertConfig config = ServiceProviderHelper.GetService<IConvertConfig>(provider);
            QFanModel model = config.Model;

            progress.ProgressChange(0);

            MaskRomId icBody = MaskRomManager.GetBody(model.IcBody).Id;
            string sourceFileName = Path.Combine(fileService.WorkingDirectory, "NY5+_Q_Fan_kernal.asm");
            string cbFileName = Path.Combine(fileService.WorkingDirectory, "NY5+_Q_Fan_kernal.cb");
            string clientName = model.ClientName;

            NyasmInvokeParameter nyasmConfig = new NyasmInvokeParameter(sourceFileName, clientName, getToolName(config));
            nyasmConfig.ConfigBlockFileName = cbFileName;
            nyasmConfig.GenerateHtml = false;
            nyasmConfig.ShowDialog = false;
            nyasmConfig.OutputRiff = true; // always generate riff file.
            nyasmConfig.IcBody = icBody;
            nyasmConfig.NY5D_CodeSizeOptimization = false;
            nyasmConfig.OutBinFileName = fileService.WorkingBinFileName;
            // Defines the lower-cased symbol "__cpu_clock__" with the model's OSC value for the
            // assembly source.
            nyasmConfig.PreDefineSymbol.Add(new System.Collections.Generic.KeyValuePair<string, int>("__CPU_Clock__".ToLower(), model.OSC));

            // Tool progress from 0 to 100 is scaled into 0 to 95 of this step, leaving the rest
            // for the steps after the tool finishes.
            RangeProgressHandler rangeProgress = new RangeProgressHandler(progress, 0, 95);
            nyasmConfig.ProgressChange += (sender, args) => rangeProgress.ProgressChange(args.Progress);

            IToolInfo nyasmInfo;
            // CancellationToken.None means the wait below never ends by cancellation, only by
            // completion or an exception.
            CancellationToken source = CancellationToken.None;
            if (!ToolInfoManager.TryGetInfo(ToolId.NYASM, out nyasmInfo))
            {
                result.Message = "Generate .bin file error!";
                result.Ok = false;
                return false;
            }
            Task task = new Task(() =>
            {
                nyasmInfo.Invoke(nyasmConfig);
                nyasmInfo.WaitForExit();
            }, source);

            try
            {
                task.Start();
                task.Wait(source);
            }
            catch (Exception)
            {
                nyasmInfo.Kill();
            }
            string binFileName = fileService.WorkingBinFileName;
            if (!File.Exists(binFileName))
            {
                result.Message = "Generate .bin file error!";
                result.Ok = false;
                return false;
            }
            // The input and output are the same file, so the tool information is written into the
            // working bin in place.
            BinFileManager.AnnexationToolInformation(binFileName, binFileName, new string[] { config.ToolName });

            progress.ProgressChange(100);
            return true;
        }

        /// <summary>
        /// Picks the name in this order: config.ToolName if not empty, then the entry assembly's
        /// QuanenoProductNameAttribute, then a fixed fallback string.
        /// </summary>
        private string getToolName(IConvertConfig config)
        {
            if (!string.IsNullOrEmpty(config.ToolName)) return config.ToolName;
            System.Reflection.Assembly entryAssembly = System.Reflection.Assembly.GetEntryAssembly();
            if (entryAssembly != null)
            {
                object[] objs = entryAssembly.GetCustomAttributes(typeof(QuanenoProductNameAttribute), true);
                if (objs != null && objs.Length > 0)
                {
                    QuanenoProductNameAttribute productName = objs[0] as QuanenoProductNameAttribute;
                    if (productName != null) return productName.ProductName;
                }

            }
            return "Q-Fan 2.30";
        }
        #endregion
    }
}
