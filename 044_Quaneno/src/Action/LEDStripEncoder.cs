/*
 * Encodes an LED-strip action. It reads the signal file at configure.FilePath, stops with E0001 on
 * cancellation or E0000 on a failed read, and then passes the LEDStripFile to the encoder
 * registered for configure.Format. Progress runs through nested ranges inside 0–99 of
 * TotalProgress: reading gets 0–80 of that span and encoding gets 80–100. The finally block
 * reports 100 on every exit from the try, including returns and exceptions.
 */
using Quaneno.Action.Collection;
using Quaneno.Core;
using Quaneno.Signal;
using Quaneno.Signal.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.Action
{
    class LEDStripEncoder : IActionEncoder
    {
        /// <summary>
        /// Per-instance table from format to encoder; a format without an entry throws
        /// ArgumentException before encoding.
        /// </summary>
        Dictionary<ActionEncodingLEDStripFormat, ILEDStripEncoder> ENCODER_COLLECTION = new Dictionary<ActionEncodingLEDStripFormat, ILEDStripEncoder>()
        {
            { ActionEncodingLEDStripFormat.SingleString, new SingleStringEncoder() },
            { ActionEncodingLEDStripFormat.SyncPlay, new SyncPlayEncoder() },
            { ActionEncodingLEDStripFormat.ScrollingText, new ScrollingTextEncoder() },
            { ActionEncodingLEDStripFormat.POVPendulum, new POVPendulumEncoder() },
        };

        public IActionEncodingResult Encode(IActionEncodingConfigure iconfigure)
        {
            var configure = iconfigure as LEDStripEncodingConfigure;
            // This check runs before the try, so an argument error here never reports 100 to
            // TotalProgress.
            if (configure == null)
                throw new ArgumentException("set configure not support this function.", nameof(LEDStripEncodingConfigure));

            try
            {
                // Sub-steps never reach 100 themselves; only the finally block sets that.
                var completeProgressHandler = new RangeProgressHandler(new OnceProgressHandler(configure.TotalProgress), 0, 99);

                LEDStripFile file = null;
                {
                    var readConfigure = new SignalReadConfigure(configure.Token)
                    {
                        FileType = FileType.LEDStrip,
                    };

                    var progressHandler = new RangeProgressHandler(completeProgressHandler, 0, 80);
                    readConfigure.ProgressChange += (sender, e) =>
                    {
                        progressHandler.ProgressChange(e.ProgressPercentage);
                    };

                    var result = SignalFileManager.Read(configure.FilePath, readConfigure);

                    file = result.SignalFile as LEDStripFile;
                    // Cancellation is checked before the read result, so a cancelled read reports
                    // E0001 even if the read also failed.
                    if (configure.Token.IsCancellationRequested)
                        return new LEDStripEncodingResult(ActionEncodingResultCode.E0001, configure.FilePath);
                    else if (!result.IsReadOk || file == null)
                        return new LEDStripEncodingResult(ActionEncodingResultCode.E0000, configure.FilePath);
                }

                if (configure.Token.IsCancellationRequested)
                    return new LEDStripEncodingResult(ActionEncodingResultCode.E0001, file);

                if (!ENCODER_COLLECTION.ContainsKey(configure.Format))
                    throw new ArgumentException("set configure not support this function.", nameof(LEDStripEncodingConfigure));
                else
                    return ENCODER_COLLECTION[configure.Format].Encode(file, configure, new RangeProgressHandler(completeProgressHandler, 80, 100));
            }
            finally
            {
                // Runs on every path out of the try, including exceptions from the read or the
                // format encoder.
                configure.TotalProgress.ProgressChange(100);
            }
        }
    }
}
