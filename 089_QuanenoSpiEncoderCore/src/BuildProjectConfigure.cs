/*
 * Carries the switches and output stream for a project build. Callers set them publicly, but only
 * this assembly can read them, and cancellation goes through a token source linked to the caller's
 * token.
 */
using System.IO;
using System.Threading;

namespace Quaneno.SpiEncoder.Core
{
    public class BuildProjectConfigure
    {
        public bool ShowOverRomSizeMessage { internal get; set; } = true;

        public bool Generatehtm { internal get; set; } = true;

        public bool MultiFile { internal get; set; } = true;

        public bool OutputFile { internal get; set; } = true;

        public Stream ResourceLogStream { internal get; set; } = new MemoryStream();

        /// <summary>
        /// The linked source cancels when the caller's token does, and Cancel stops only this build
        /// without cancelling the caller's token.
        /// </summary>
        public BuildProjectConfigure(CancellationToken cancellationToken = new CancellationToken()) => CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);

        public bool CheckAction { internal get; set; }

        public bool CheckMIDIPithBend { internal get; set; }

        public bool CheckLEDStrip { internal get; set; }

        public bool RomSizeCalculation { internal get; set; }

        public bool CheckUserDefinedSectionFormat { internal get; set; }

        private CancellationTokenSource CancellationTokenSource { get; }

        internal CancellationToken Token => CancellationTokenSource.Token;

        public void Cancel() => CancellationTokenSource.Cancel();
    }
}
