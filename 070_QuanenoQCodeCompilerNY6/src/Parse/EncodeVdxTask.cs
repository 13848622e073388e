using System.Threading;
using System.Threading.Tasks;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Resources;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.NY6.Parse
{
    /// <summary>
    /// Wraps the conversion of one action file into VDX form, for background play, as a task that
    /// reports progress and records an error when conversion fails; the VDX twin of EncodeVixTask.
    /// </summary>
    class EncodeVdxTask
    {
        readonly BuildEnvironment context;
        readonly IErrorCollect ec;
        readonly int frameRate;
        readonly IProgressHandler progress;
        readonly int timebase;
        readonly bool compression;
        readonly QCodeActionFile vio;
        readonly IMessageProvider messageProvider;

        EncodeVdxTask(IErrorCollect ec, IProgressHandler progress, BuildEnvironment context, QCodeActionFile vio, int frameRate, int timebase, bool compression)
        {
            this.timebase = timebase;
            this.frameRate = frameRate;
            this.compression = compression;
            this.ec = ec;
            this.progress = progress;
            this.context = context;
            this.vio = vio;
            this.messageProvider = context.ServiceProvider.GetService<IMessageProvider>();
        }

        /// <summary>
        /// Returns an unstarted task bound to the build's cancel token; the caller's culture is
        /// reapplied on the worker thread.
        /// </summary>
        public static Task Create(IErrorCollect ec, IProgressHandler progress, BuildEnvironment context, QCodeActionFile vio, int frameRate, int timebase, bool compression)
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            var me = new EncodeVdxTask(ec, progress, context, vio, frameRate, timebase, compression);
            return new Task(() =>
            {
                Thread.CurrentThread.CurrentCulture = culture;
                me.Execute();
            }, context.CancelToken);
        }

        public void Execute()
        {
            progress.ProgressChange(0, string.Format(messageProvider.GetMessage(QCodeLogId.ENCODE_VDX_START), vio.FileName));
            if (Encode())
            {
                progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.ENCODE_VDX_COMPLETED), vio.FileName));
                return;
            }

            progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.ENCODE_VDX_FAILED), vio.FileName));
            ec.Add(vio.Location, QCodeErrorId.CannotPerseVd);
        }

        /// <summary>
        /// The result is loaded into the action file whether or not the conversion succeeded.
        /// </summary>
        bool Encode()
        {
            var res = ActionUtils.GetResource(vio, context);
            var config = new VdxConvertConfig { Resolution = frameRate, TimebaseInUs = timebase, Compression = compression, DiscardRemainder = false };
            var cctx = new ConvertContext { Provider = context.ServiceProvider, Cancel = context.CancelToken };
            var result = context.ResourceManager.ConvertOrGetResult(res, config, cctx);
            LoadUtil.LoadFrom(vio, result);
            return result.Success;
        }
    }
}
