/*
 * Converts one touch-key source file named by targetFile and copies the conversion results back
 * onto targetFile. Execute locates the user file through the build environment and returns quietly
 * if it does not exist. Otherwise it passes the file to the resource manager's ConvertOrGetResult
 * for the current program's body. On success the output's directory is collected, and the
 * collected file name plus scan settings, body and key count are stored on targetFile. On a failed
 * result or any exception, a failure message is sent and an error is added at the file's location.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Files;
using Quaneno.QCode.Compiler.NY9T.Resources;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Resources;
using System;
using System.IO;

namespace Quaneno.QCode.Compiler.NY9T.Parse
{
    internal class ConvertT9xSubTask : IExecutionTask
    {
        public IProgressHandler Progress { get; set; } = new NullProgressHandler();

        private IErrorCollect ec;
        private BuildEnvironment context;
        private NY9TQCodeTouchkeyFile targetFile;
        private IMessageProvider messageProvider;

        public ConvertT9xSubTask(IErrorCollect ec, BuildEnvironment context, NY9TQCodeTouchkeyFile targetFile)
        {
            this.ec = ec;
            this.context = context;
            this.targetFile = targetFile;

            // Resolved once in the constructor, so context.ServiceProvider must already hold an
            // IMessageProvider when the task is created.
            messageProvider = context.ServiceProvider.GetService<IMessageProvider>();
        }

        public void Execute()
        {
            var provider = context.ServiceProvider;

            var filePath = context.FindUserFile(targetFile.FileName);
            // A missing file ends the task with no progress message and no error recorded.
            if (!File.Exists(filePath))
            {
                return;
            }

            Progress.ProgressChange(0, string.Format(messageProvider.GetMessage(QCodeLogId.LOG_INFORMATION_CONVERTING_T9X), targetFile.FileName));

            try
            {
                var resource = new SingleT9xResource(filePath);

                // The conversion targets the current program's body, passed as the string form of
                // its Id.
                var config = new T9xConvertConfigure()
                {
                    TargetBody = context.CurrentProgram.Body.Id.ToString()
                };

                // The conversion gets the build's service provider and cancel token.
                var convertContext = new ConvertContext()
                {
                    Provider = provider,
                    Cancel = context.CancelToken,
                };

                var res = context.ResourceManager.ConvertOrGetResult(resource, config, convertContext);

                if (res.Success)
                {
                    var t9xRes = res as T9xConvertResult;
                    // Collects the resources in the converted file's directory. The returned map
                    // is indexed by the converted file's name to get the name stored in
                    // InternalFileName. A missing key throws and lands in the catch below.
                    var collectedCIFile = provider.GetService<IResourceCollectService>().CollectFrom(Path.GetDirectoryName(t9xRes.InternalFileName));
                    
                    targetFile.InternalFileName = collectedCIFile[t9xRes.InternalFileName];

                    targetFile.IsManualEdited = t9xRes.ManualEdited;
                    targetFile.IsScanTimeEnlarged = t9xRes.ScanTimeEnlarged;
                    targetFile.ScanMode = t9xRes.ScanMode;
                    targetFile.SetBody(t9xRes.TargetBodyName);
                    targetFile.TouchkeyCount = t9xRes.TouchkeyCount;

                    Progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.LOG_INFORMATION_CONVERTED_TOUCH_BAK), targetFile.FileName));
                }
                else
                {
                    Progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.LOG_INFORMATION_CONVERT_TO_TOUCH_FAILED), targetFile.FileName));

                    ec.Add(targetFile.Location, QCodeErrorId.COMPILER_CIRCAL_REF_BODY);
                }
            }
            catch (Exception)
            {
                Progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.LOG_INFORMATION_CONVERT_TO_TOUCH_FAILED), targetFile.FileName));

                ec.Add(targetFile.Location, QCodeErrorId.COMPILER_CIRCAL_REF_BODY);
            }
        }
    }
}
