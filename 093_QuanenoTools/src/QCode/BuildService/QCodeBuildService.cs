/*
 * Process-wide single entry point for QCode builds. The first GetInstance call chooses an
 * implementation and starts it once. It takes the service implementation when the build service
 * executable sits in the tool's install folder, and otherwise the legacy one that runs the
 * compiler directly. Build and Cancel delegate to that implementation. Shutdown stops it and
 * forgets the instance, so a later GetInstance creates and starts a new one.
 */
namespace Quaneno.Tools.QCode.BuildService
{
    public class QCodeBuildService
    {
        private IQCodeBuildServiceImpl impl;

        private static string serviceExecName = "Quaneno.QCode.BuildService.exe";
        private static object lockObj = new object();
        private static QCodeBuildService instance = null;

        /// <summary>
        /// QCodeBuildService の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="info">QCodeビルドサービスの実行ファイルを含むツールの情報。</param>
        private QCodeBuildService(IToolInfo info)
        {
            this.impl = initialize(info);
            impl?.Invoke();
        }

        /// <summary>
        /// QCodeBuildServiceのインスタンスを返します。
        /// </summary>
        /// <param name="info">QCodeビルドサービスの実行ファイルを含むツールの情報</param>
        /// <returns>QCodeBuildServiceのインスタンス</returns>
        public static QCodeBuildService GetInstance(IToolInfo info)
        {
            // Construction happens inside the lock, including starting the service and waiting for
            // it, so a concurrent caller waits until it is ready. After the first call the info
            // argument is ignored and the existing instance is returned.
            lock (lockObj)
            {
                if (instance == null)
                {
                    instance = new QCodeBuildService(info);
                }
            }

            return instance;
        }

        /// <summary>
        /// ビルドサービスを終了します。
        /// </summary>
        public void Shutdown()
        {
            impl.Shutdown();

            lock (lockObj)
            {
                instance = null;
            }
        }

        /// <summary>
        /// ビルド開始
        /// </summary>
        /// <param name="parameter">ビルドに必要なパラメータ</param>
        /// <returns>true:成功  false:どこかで問題発生</returns>
        public bool Build(QCodeCompilerInvokeParameter parameter)
        {
            return impl.Build(parameter);
        }

        /// <summary>
        /// 実行中のビルドを中断して、スレッドとロックを開放します。
        /// </summary>
        public void Cancel()
        {
            impl.Cancel();
        }

        private IQCodeBuildServiceImpl initialize(IToolInfo info)
        {
            string serviceExecPath = System.IO.Path.Combine(info.InstallDir, serviceExecName);
            if (System.IO.File.Exists(serviceExecPath) == true)
            {
                return new QCodeBuildServiceImpl(serviceExecPath);
            }
            return new QCodeBuildLegacyImpl(info);
        }
    }
}
