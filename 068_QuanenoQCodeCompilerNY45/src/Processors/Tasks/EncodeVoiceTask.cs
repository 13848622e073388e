/*
 * Converts one voice file through the resource manager and loads the result into the voice model.
 * Create wraps Execute in an unstarted Task that is bound to the cancel token and restores the
 * caller's culture. Execute asks the factory for the resource and config and calls
 * ConvertOrGetResult. On success it calls ResultUtil.LoadFrom. On failure it copies each converter
 * error message into the error collector, and on an exception it records a single
 * CannotPerseInstrument error.
 */
using System.Threading;
using System.Threading.Tasks;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.NY45.Resources;
using System.IO;

namespace Quaneno.QCode.Compiler.NY45.Processors.Tasks
{
    class EncodeVoiceTask
    {
        readonly BuildEnvironmentOld context;
        readonly IErrorCollect ec;
        readonly IProgressHandler progress;
        readonly IResourceFactory resourceFactory;
        readonly IQCodeVoiceFile voice;
        IMessageProvider messageProvider;

        private EncodeVoiceTask(
            IErrorCollect ec, IProgressHandler progress, BuildEnvironmentOld context, IResourceFactory resourceFactory,
            IQCodeVoiceFile voice)
        {
            this.resourceFactory = resourceFactory;
            this.ec = ec;
            this.progress = progress;
            this.context = context;
            this.voice = voice;

            this.messageProvider = this.context.ServiceProvider.GetService<IMessageProvider>();
        }

        public static Task Create(IErrorCollect ec, IProgressHandler progress, BuildEnvironmentOld context, IResourceFactory resourceFactory, IQCodeVoiceFile voice)
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            var me = new EncodeVoiceTask(ec, progress, context, resourceFactory, voice);

            return new Task(() =>
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                me.Execute();
            }, context.CancelToken);
        }

        private bool Execute()
        {
            var provider = context.ServiceProvider;
            var model = provider.GetService<IFindUserFileService>();
            // The lookup runs before the try block, so its exceptions escape Execute. The resolved
            // path is used only to derive file names.
            var filepath = model.FindUserFile(voice.FileName.Text);

            try
            {
                var filename = Path.GetFileName(filepath);

                var resource = resourceFactory.CreateResource(voice);
                var config = resourceFactory.CreateConfig(voice);

                var convContext = new ConvertContext { Provider = provider, Cancel = context.CancelToken };
                // The start message is sent before conversion here, so 0% appears while the
                // conversion is still running.
                progress.ProgressChange(0, string.Format(messageProvider.GetMessage(QCodeLogId.StartEncodeVoice), voice.FileName.Text));
                var converted = context.ResourceManager.ConvertOrGetResult(resource, config, convContext);
                if (converted.Success)
                {
                    ResultUtil.LoadFrom(voice, converted, provider);
                    progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.EndEncodeVoice), voice.FileName.Text));
                    return true;
                }
                else
                {
                    // One error is recorded per converter message. When ErrorMessages is empty,
                    // the method returns false without recording any error.
                    foreach (var message in converted.ErrorMessages)
                    {
                        ec.Add(voice.Location, QCodeErrorId.CannotConvertAudioFile_WithDetails, message);
                    }
                    progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.EndEncodeVoiceNG), voice.FileName.Text));
                    return false;
                }
            }
            catch
            {
                // The error shows the resolved path's file name, and the progress message shows
                // only the file-name part of voice.FileName.Text.
                ec.Add(voice.Location, QCodeErrorId.CannotPerseInstrument, Path.GetFileName(filepath));
                progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.EndEncodeVoiceNG), Path.GetFileName(voice.FileName.Text)));
                return false;
            }
        }
    }
}
