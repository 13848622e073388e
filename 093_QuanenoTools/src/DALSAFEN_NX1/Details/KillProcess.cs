/*
 * Runs kill.exe, found by the CygwinProcess directory search, with the given process id as its
 * only argument; Start returns its exit code.
 */
namespace Quaneno.Tools.DALSAFEN_NX1.Details
{
    class KillProcess : CygwinProcess
    {
        readonly int pid;

        public KillProcess(string work_dir, AndesInstallLocation instLoc, int pid)
            : base(work_dir, instLoc)
        {
            this.pid = pid;
        }

        protected override string GetArg()
        {
            return $"{pid}";
        }

        protected override string ProcExeName()
        {
            return "kill.exe";
        }
    }
}
