/*
 * Progress event data for the writer tool. GetConsoleText writes "progress N%", the form
 * QWriterConsoleParser reads back, so 42 becomes "progress 42%".
 */
using System.ComponentModel;

namespace Quaneno.Tools.QWriter
{
    public sealed class QWriterConsoleProgress : ProgressChangedEventArgs, IConsoleMessage
    {
        public QWriterConsoleProgress(int progressPercentage, object userState) : base(progressPercentage, userState)
        {
            Progress = progressPercentage;
        }

        public int Progress { get; }

        public string GetConsoleText()
        {
            return string.Format("progress {0}%", Progress);
        }

        public override string ToString()
        {
            return GetConsoleText();
        }
    }
}
