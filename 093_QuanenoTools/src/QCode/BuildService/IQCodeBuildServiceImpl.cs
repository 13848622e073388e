namespace Quaneno.Tools.QCode.BuildService
{
    /// <summary>
    /// A way to run the compiler for QCodeBuildService: through the build service process, or by
    /// invoking the compiler directly.
    /// </summary>
    interface IQCodeBuildServiceImpl
    {
        /// <summary>
        /// Starts the backend; called once when the service is created.
        /// </summary>
        void Invoke();

        bool Build(QCodeCompilerInvokeParameter parameter);

        void Cancel();

        void Shutdown();
    }
}
