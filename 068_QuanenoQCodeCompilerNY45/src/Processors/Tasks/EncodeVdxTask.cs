/*
 * Encodes an action file to VDX when its user play mode includes the PCM flag. Create returns an
 * unstarted Task that restores the caller's culture and runs Execute. Encode asks the resource
 * factory for the resource and the VDX config, converts through ConvertOrGetResult, and loads a
 * successful result into the action file. Execute turns a false result into a CannotPerseVd error.
 */
using System.Threading;
using System.Threading.Tasks;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.NY45.Resources;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Processors.Tasks
{
    class EncodeVdxTask
    {
        readonly BuildEnvironmentOld context;
        readonly IErrorCollect ec;
        readonly IProgressHandler progress;
        readonly IResourceFactory resourceFactory;
        readonly QCodeActionFile vio;
        IMessageProvider messageProvider;

        private EncodeVdxTask(
            IErrorCollect ec, IProgressHandler progress, BuildEnvironmentOld context, IResourceFactory resourceFactory,
            QCodeActionFile vio)
        {
            this.ec = ec;
            this.progress = progress;
            this.context = context;
            this.resourceFactory = resourceFactory;
            this.vio = vio;

            this.messageProvider = this.context.ServiceProvider.GetService<IMessageProvider>();
        }

        public static Task Create(IErrorCollect ec, IProgressHandler progress, BuildEnvironmentOld context, IResourceFactory resourceFactory, QCodeActionFile vio)
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            var me = new EncodeVdxTask(ec, progress, context, resourceFactory, vio);


            return new Task(() =>
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                me.Execute();
            }, context.CancelToken);
        }

        private bool Encode()
        {
            var provider = context.ServiceProvider;
            var model = provider.GetService<IFindUserFileService>();
            var filepath = model.FindUserFile(vio.FileName);

            // HasFlag is true whenever the PCM bit is set, even alongside other bits. A mode
            // carrying both the PCM and AudioFile bits is therefore encoded by this task and by
            // the VIX task.
            if (vio.UserPlayMode.HasFlag(QCodeActionFile.ActionPlayMode.PCM))
            {
                progress.ProgressChange(0, string.Format(messageProvider.GetMessage(QCodeLogId.StartEncodeVdxFile), vio.FileName));

                try
                {
                    var resource = resourceFactory.CreateResource(vio);
                    var config = resourceFactory.CreateVdxConfig(vio);

                    var convContext = new ConvertContext { Provider = provider, Cancel = context.CancelToken };
                    var result = context.ResourceManager.ConvertOrGetResult(resource, config, convContext);
                    if (result.Success)
                    {
                        progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.EndEncodeVdxFile), vio.FileName));
                        ResultUtil.LoadFrom(vio, result, provider);
                    }
                    else
                    {
                        progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.EndEncodeVdxFileFixed), vio.FileName));
                    }
                    // A failed conversion reports the end message with the "Fixed" log id and
                    // returns false. Any exception in the conversion or in LoadFrom leads to the
                    // same message and false.
                    return result.Success;
                }
                catch
                {
                    progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.EndEncodeVdxFileFixed), vio.FileName));
                    return false;
                }
            }
            else
            {
                // Without the PCM flag there is nothing to encode; this counts as success, with no
                // progress message and no error.
                return true;
            }
        }

        private void Execute()
        {
            if (!Encode())
            {
                // The error carries an empty argument array, so it names the location only.
                ec.Add(vio.Location, QCodeErrorId.CannotPerseVd, new object[] { });
            }
        }
    }
}
