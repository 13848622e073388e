/*
 * Encodes one action file into VIX data on a worker task and reports the start and the result
 * through the progress handler. Create builds an unstarted Task, and the caller must start it.
 * Execute calls Encode, which builds a convert config from the frame rate, timebase and
 * compression flag. Encode then asks the resource manager for a converted or cached result and
 * loads that result back into the action file. A failed conversion adds VIX_ENCODE_FAILED at the
 * file's location.
 */
using System.Threading.Tasks;
using System.Threading;
using Quaneno.QCode;
using Quaneno.Core;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.NY6.Resources;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.NY6.Parse.Tasks;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.NY6.Validators;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Parse
{
    class EncodeVixTask
    {
        readonly BuildEnvironment context;
        readonly IErrorCollect ec;
        readonly int frameRate;
        readonly IProgressHandler progress;
        readonly int timebase;
        readonly bool compression;
        readonly QCodeActionFile vio;
        IMessageProvider messageProvider;

        EncodeVixTask(IErrorCollect ec, IProgressHandler progress, BuildEnvironment context, QCodeActionFile vio, int frameRate, int timebase, bool compression)
        {
            this.timebase = timebase;
            this.frameRate = frameRate;
            this.compression = compression;
            this.ec = ec;
            this.progress = progress;
            this.context = context;
            this.vio = vio;
            // The message provider is resolved once here, so it must already be registered in the
            // service provider when the task is constructed.
            this.messageProvider = context.ServiceProvider.GetService<IMessageProvider>();
        }

        public static Task Create(IErrorCollect ec, IProgressHandler progress, BuildEnvironment context, QCodeActionFile vio, int frameRate, int timebase, bool compression)
        {
            // Captures the caller's culture so that localized progress messages built on the
            // worker thread are formatted the same way as on the creating thread.
            var culture = Thread.CurrentThread.CurrentCulture;
            var me = new EncodeVixTask(ec, progress, context, vio, frameRate, timebase, compression);
            // The task is returned unstarted and tied to the build's cancel token; if the token is
            // cancelled before Start, the body never runs.
            return new Task(() =>
            {
                Thread.CurrentThread.CurrentCulture = culture;
                me.Execute();
            }, context.CancelToken);
        }

        public void Execute()
        {
            var path = context.ServiceProvider.GetService<IFindUserFileService>().FindUserFile(vio.FileName);
            progress.ProgressChange(0, string.Format(messageProvider.GetMessage(QCodeLogId.ENCODE_VIX_START), vio.FileName));
            // Progress jumps straight from 0 to 100, because no progress handler is passed to the
            // conversion.
            if (Encode())
            {
                progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.ENCODE_VIX_SUCCESS), vio.FileName));
                return;
            }

            progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.ENCODE_VIX_FAILED), vio.FileName));
            ec.Add(vio.Location, QCodeErrorId.VIX_ENCODE_FAILED);
        }

        bool FileExist(string filename)
        {
            return context.ServiceProvider.GetService<IFsService>().FileExist(filename);
        }

        /// <summary>
        ///設定値を生成する
        /// </summary>
        /// <returns>コンバート用の設定値</returns>
        VixConvertConfig CreateConfig()
        {
            // DiscardRemainder is fixed to false; only resolution, timebase and compression vary
            // with the constructor arguments.
            var cfg = new VixConvertConfig 
            { Resolution = frameRate, Timebase = timebase, Compression = compression, DiscardRemainder = false };
            return cfg;
        }

        /// <summary>
        /// Encodes the action file to VIX.
        /// </summary>
        /// <returns>変換に成功したら<c>true</c></returns>
        bool Encode()
        {
            var provider = context.ServiceProvider;
            var res = ActionUtils.GetResource(vio,context);
            var config = CreateConfig();
            var cctx = new ConvertContext { Provider = provider, Cancel = context.CancelToken };
            var result = context.ResourceManager.ConvertOrGetResult(res, config, cctx);
            // The result is loaded into the action file even when Success is false, and Execute
            // decides success from the returned flag alone.
            LoadUtil.LoadFrom(vio, result);
            return result.Success;
        }
    }
}
