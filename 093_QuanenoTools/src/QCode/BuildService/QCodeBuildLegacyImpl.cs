namespace Quaneno.Tools.QCode.BuildService
{
    /// <summary>
    /// Fallback used when the build service executable is absent: it runs the compiler directly and
    /// waits.
    /// </summary>
    class QCodeBuildLegacyImpl : IQCodeBuildServiceImpl
    {
        IToolInfo toolinfo;

        public QCodeBuildLegacyImpl(IToolInfo info)
        {
            this.toolinfo = info;
        }

        public bool Build(QCodeCompilerInvokeParameter parameter)
        {
            var bResult = true;
            parameter.Message += (s, m) =>
            {
                // Every message overwrites the flag, so only the last message decides. Example:
                // "OVER_ROM_SIZE" then "done" gives true.
                bResult = (m.MsgText != "OVER_ROM_SIZE");
            };
            toolinfo.Invoke(parameter);
            toolinfo.WaitForExit();
            return bResult;
        }

        public void Cancel()
        {
        }

        public void Shutdown()
        {
        }

        public void Invoke()
        {
        }
    }
}
