/*
 * A progress percentage message. GetConsoleText writes "progress N%", the text
 * NyasmConsoleProgressParser matches.
 */
using System;

namespace Quaneno.Tools.Nyasm
{
    public sealed class NyasmConsoleProgress : System.ComponentModel.ProgressChangedEventArgs, IConsoleMessage
    {
        public NyasmConsoleProgress(int progress) : this(progress, null)
        {

        }

        public NyasmConsoleProgress(int progress, object userState) : base(progress, userState)
        {
            this.Progress = progress;
        }

        public int Progress { get; }

        public string GetConsoleText()
        {
            return string.Format("progress {0}%", this.Progress);
        }

        public override string ToString()
        {
            return GetConsoleText();
        }
    }
}
