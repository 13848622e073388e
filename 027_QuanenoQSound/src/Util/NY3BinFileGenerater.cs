/*
 * Builds a .bin from a source path by running the QSpeech tool, waiting for it to exit, and
 * forwarding its progress through ProgressChange. ClearFiles deletes the BIN path that the last
 * Build set.
 */
using Quaneno.QSound.Service;
using Quaneno.Tools;
using Quaneno.Tools.QSpeech;
using System;
using System.IO;

namespace Quaneno.QSound.Util
{
    class NY3BinFileGenerater : IBinFileGenerator
    {
        public event Action<int> ProgressChange;

        public string BIN { get; private set; }

        public void Build(string source)
        {
            // Set before the tool lookup, so BIN names the expected output even when Build throws.
            BIN = Path.ChangeExtension(source, ".bin");


            IToolInfo info;
            if (!ToolInfoManager.TryGetInfo(ToolId.QSpeech, out info))
                throw new Exception(MessageService.GetMessage("M0017"));

            QSpeechInvokeParameter invokeParameter = new QSpeechInvokeParameter(source);
            invokeParameter.GenerateHtml = false;
            invokeParameter.ShowDialog = false;
            Quaneno.Tools.QCode.QCodeConsoleMessage Error = null;
            // Each message replaces Error, so the last one received decides the outcome: text
            // containing "size exceeds" throws M0011, and anything else throws M0019.
            invokeParameter.Message += delegate(object sender, Quaneno.Tools.QCode.QCodeConsoleMessage message)
            {
                Error = message;
            };

            invokeParameter.ProgressChange += (sender, e) =>
            {
                ProgressChange?.Invoke(e.Progress);
            };

            info.Invoke(invokeParameter);
            info.WaitForExit();
            if (Error != null)
            {
                if (Error.MsgText.Contains("size exceeds"))
                    throw new Exception(MessageService.GetMessage("M0011"));
                else
                    throw new Exception(MessageService.GetMessage("M0019"));
            }



        }
        public void ClearFiles()
        {
            FileUtil.Delete(this.BIN);
        }
    }
}
