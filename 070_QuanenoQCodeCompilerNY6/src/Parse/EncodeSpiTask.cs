using System.Threading;
using System.Threading.Tasks;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Infos;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Resources;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.NY6.Parse
{
    /// <summary>
    /// Wraps the build of the program's SPI flash project as a task. The outcome is recorded as the
    /// converted SPI info of the file, which the later passes and checks read; the encoder's
    /// messages become errors at the file's location.
    /// </summary>
    class EncodeSpiTask
    {
        readonly BuildEnvironment context;
        readonly IErrorCollect ec;
        readonly IProgressHandler progress;
        readonly QCodeSpiFlashFile spi;
        readonly IMessageProvider messageProvider;

        EncodeSpiTask(IErrorCollect ec, IProgressHandler progress, BuildEnvironment context, QCodeSpiFlashFile spi)
        {
            this.ec = ec;
            this.progress = progress;
            this.context = context;
            this.spi = spi;
            this.messageProvider = context.ServiceProvider.GetService<IMessageProvider>();
        }

        /// <summary>
        /// Returns an unstarted task bound to the build's cancel token; the caller's culture is
        /// reapplied on the worker thread.
        /// </summary>
        public static Task Create(IErrorCollect ec, IProgressHandler progress, BuildEnvironment context, QCodeSpiFlashFile spi)
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            var me = new EncodeSpiTask(ec, progress, context, spi);
            return new Task(() =>
            {
                Thread.CurrentThread.CurrentCulture = culture;
                me.Execute();
            }, context.CancelToken);
        }

        public void Execute()
        {
            progress.ProgressChange(0, messageProvider.GetMessage(QCodeLogId.ENCODE_SPI_START));
            var result = Encode();
            var info = new ConvertedSpiInfo
            {
                Success = result != null && result.Success,
            };
            if (result != null)
            {
                info.TargetFileName = result.OutputFileName;
                // The converter accepts only projects of the NY6 SPI series.
                info.ChipSeries = ChipSeries.SPI_NY6;
                info.MaxSpiFlashSize = result.SpiFlashSize;
                info.ActionTimebase = result.ActionTimebase;
                info.ContainsVIO = result.ContainsAction;
                info.ContainsVoice = result.ContainsVoice;
                info.ContainsMIDI = result.ContainsMelody;
                info.ActionSentenceContainsMultipleSteps = result.ActionSentenceContainsMultipleStep;
                foreach (var msg in result.ErrorMessages)
                {
                    ec.Add(spi.Location, QCodeErrorId.TOOLCHAIN_SPI_ENCODER_MSG, msg);
                }
            }
            context.ServiceProvider.GetService<IConvertedResultService>()[spi] = info;

            progress.ProgressChange(100, messageProvider.GetMessage(info.Success ? QCodeLogId.ENCODE_SPI_COMPLETED : QCodeLogId.ENCODE_SPI_FAIL));
        }

        /// <summary>
        /// Builds the project with the program's body and clock, through the resource manager, so an
        /// earlier result for the same project and settings is reused.
        /// </summary>
        NY6SpiConvertResult Encode()
        {
            var prog = (QCodeProgram)context.CurrentProgram;
            var path = context.FindUserFile(spi.FileName);
            var res = new SpiFlashProjectResource(path, path);
            var config = new NY6SpiProjectConvertConfig
            {
                Body = prog.Option.Body.Id,
                SystemClock = prog.Option.Clock,
                SpiAccessMode = SpiMode.SINGLE,
            };
            var cctx = new ConvertContext { Provider = context.ServiceProvider, Cancel = context.CancelToken };
            return context.ResourceManager.ConvertOrGetResult(res, config, cctx) as NY6SpiConvertResult;
        }
    }
}
