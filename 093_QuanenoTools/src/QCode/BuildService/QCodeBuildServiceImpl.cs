/*
 * Builds QCode through a separate build service process reached over a WCF named pipe. Invoke must
 * run first: it starts the service executable with this process's ID and the name of a global
 * event, then blocks until the service sets that event. Build then opens a duplex channel to an
 * address ending in the same process ID, forwards progress callbacks to the invoke parameter, and
 * returns the service's Build result. Shutdown calls Shutdown on the channel that Build last
 * opened.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;
using System.Threading;
using Quaneno.Tools.Nyasm;

namespace Quaneno.Tools.QCode.BuildService
{
    class QCodeBuildServiceImpl : IQCodeBuildServiceImpl
    {
        private string execName;
        static string address = @"net.pipe://localhost/QCodeCompilerD_";
        IQCodeCompileService target_service = null;


        /// <summary>
        /// QCodeBuildServiceImpl の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="execName">QCodeビルドサービスの実行ファイルのパス。</param>
        public QCodeBuildServiceImpl(string execName)
        {
            this.execName = execName;
        }

        /// <summary>
        /// ビルド開始
        /// </summary>
        /// <param name="parameter">ビルドに必要なパラメータ</param>
        /// <returns>true:成功  false:どこかで問題発生</returns>
        public bool Build(QCodeCompilerInvokeParameter parameter)
        {
            int processid = Process.GetCurrentProcess().Id;

            var callback = new QCodeCompileServiceCallback();
            // Each progress report from the service is raised on the parameter as a
            // NyasmConsoleProgress, together with its text.
            callback.OnProgressChange += (progress, message) =>
            {
                parameter.OnProgressChange(new NyasmConsoleProgress(progress, message));
            };

            // The 30-minute send and receive timeouts bound how long one Build call may wait on
            // the service before WCF fails it.
            var channel = new DuplexChannelFactory<IQCodeCompileService>(
                    new InstanceContext(callback),
                    new NetNamedPipeBinding()
                    {
                        SendTimeout = TimeSpan.FromMinutes(30),
                        ReceiveTimeout = TimeSpan.FromMinutes(30),
                    },
                    new EndpointAddress(string.Format("{0}{1}", address, processid))
                );

            target_service = channel.CreateChannel();
            (target_service as IClientChannel).Open();

            var compilingFilePath = parameter.Path;
            // Only these options travel to the service, and checklist generation is always off;
            // the file to compile goes as a separate argument.
            var compileServiceParam = new QCodeCompileServiceParameter()
            {
                CheckPackageTest = parameter.CheckPackageTest,
                GenerateChecklistHtml = false,
                PackSpi = parameter.PackSpi,
                ShowKernelMessage = parameter.ShowKernelMessage,
                ToolName = parameter.ToolName,
            };
            bool result = target_service.Build(compilingFilePath, compileServiceParam);

            return result;
        }

        /// <summary>
        /// ビルドサービスを終了します。
        /// </summary>
        public void Shutdown()
        {
            // Does nothing if no Build has run yet, because the channel is created there.
            if (target_service == null)
            {
                return;
            }
            target_service.Shutdown();
        }

        /// <summary>
        /// ビルドサービスを起動します。
        /// </summary>
        public void Invoke()
        {
            int processid = Process.GetCurrentProcess().Id;
            string serverOpenedHandleName = string.Format("Global\\SERVER_OPENED_HANDLE_" + processid);
            // The event is manual-reset and starts unset, so once the service sets it, the wait
            // below and any later wait on it return at once.
            EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.ManualReset, serverOpenedHandleName);

            Process p = new Process()
            {
                StartInfo =
                {
                    FileName = execName,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    // 引数には PID と 開始管理 Handle の名称を渡す
                    Arguments = processid + " " + serverOpenedHandleName
                }
            };

            p.ErrorDataReceived += new DataReceivedEventHandler(Process_ErrorDataReceived);
            p.OutputDataReceived += new DataReceivedEventHandler(Process_OutputDataReceived);

            p.Start();

            p.BeginOutputReadLine();
            p.BeginErrorReadLine();

            p.EnableRaisingEvents = true;

            // No timeout is given here, so Invoke returns only after the service sets the event,
            // and QCodeBuildService holds its lock until then.
            ewh.WaitOne();
        }

        void Process_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
        }

        void Process_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
        }

        /// <summary>
        /// 実行中のビルドを中断して、スレッドとロックを開放します。
        /// </summary>
        public void Cancel()
        {
        }

    }
}
