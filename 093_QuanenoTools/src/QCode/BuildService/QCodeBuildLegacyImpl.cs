/*
 * Runs the compiler as an ordinary tool process through IToolInfo rather than through a resident
 * service. Build invokes the tool, waits with WaitForExit and reports success unless an
 * OVER_ROM_SIZE message arrived during the run. Cancel, Shutdown and Invoke do nothing.
 */
namespace Quaneno.Tools.QCode.BuildService
{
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
                // Any "OVER_ROM_SIZE" message clears the flag, whatever follows. Example:
                // "OVER_ROM_SIZE" then "done" gives false.
                if (m.MsgText == "OVER_ROM_SIZE") bResult = false;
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
