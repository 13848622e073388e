/*
 * Encodes an action file to VIX when its user play mode includes the AudioFile flag. Create builds
 * an unstarted, cancellable Task that restores the caller's culture before calling Execute. Encode
 * converts through ConvertOrGetResult with the factory's VIX config and loads a successful result
 * into the action file. Execute records CannotPerseVd when Encode returns false. Action files
 * without the AudioFile flag pass as success and are left untouched.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Core;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.NY45.Resources;
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.Processors.Tasks
{
    class EncodeVixTask
    {
        readonly BuildEnvironmentOld context;
        readonly IErrorCollect ec;
        readonly IProgressHandler progress;
        readonly IResourceFactory resourceFactory;
        readonly QCodeActionFile vio;

        private EncodeVixTask(IErrorCollect ec, IProgressHandler progress, BuildEnvironmentOld context, IResourceFactory resourceFactory, QCodeActionFile vio)
        {
            this.ec = ec;
            this.progress = progress;
            this.context = context;
            this.resourceFactory = resourceFactory;
            this.vio = vio;
        }

        public static Task Create(IErrorCollect ec, IProgressHandler progress, BuildEnvironmentOld context, IResourceFactory resourceFactory, QCodeActionFile vio)
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            var me = new EncodeVixTask(ec, progress, context, resourceFactory, vio);


            return new Task(() =>
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                me.Execute();
            }, context.CancelToken);
        }

        private bool Encode()
        {
            // Checks a single bit, so a mode that also has the PCM bit set is still encoded here.
            if (vio.UserPlayMode.HasFlag(QCodeActionFile.ActionPlayMode.AudioFile))
            {
                var provider = this.context.ServiceProvider;
                // The message provider is fetched on each call here rather than held in a field.
                // The fetch happens outside the try block, so a failure there faults the task.
                var messageProvider = provider.GetService<IMessageProvider>();
                var findFile = provider.GetService<IFindUserFileService>();
                var filepath = findFile.FindUserFile(vio.FileName);

                progress.ProgressChange(0, string.Format(messageProvider.GetMessage(QCodeLogId.StartEncodeVixFile), vio.FileName));
                try
                {
                    // 変換対象
                    var resource = resourceFactory.CreateResource(vio);
                    var config = resourceFactory.CreateVixConfig(vio);

                    var convContext = new ConvertContext { Provider = provider, Cancel = context.CancelToken };
                    var converted = context.ResourceManager.ConvertOrGetResult(resource, config, convContext);

                    if (converted.Success)
                    {
                        ResultUtil.LoadFrom(vio, converted, provider);
                        progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.EndEncodeVixFile), vio.FileName));
                    }
                    else
                    {
                        progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.EndEncodeVdxFileFixed), vio.FileName));
                    }
                    // Success is known only after LoadFrom has run. An exception from LoadFrom
                    // goes to the catch block and yields false.
                    return converted.Success;
                }
                catch(Exception)
                {
                    progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.EndEncodeVdxFileFixed), vio.FileName));
                    return false;
                }
            }
            else
            {
                // Without the AudioFile flag the method reports success and sends no progress
                // messages.
                return true;
            }
        }

        private void Execute()
        {
            if (!Encode())
            {
                // Uses the same error id and empty arguments as the VDX task, so the two failures
                // look the same in the error list.
                ec.Add(vio.Location, QCodeErrorId.CannotPerseVd, new object[] { });
            }
        }
    }
}
