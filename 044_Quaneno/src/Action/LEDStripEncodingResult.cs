/*
 * Carries the outcome of encoding an LED strip file. It holds a result code, the source file or
 * its path, an optional exception, extra message parameters, the encoded bytes and an uncompressed
 * size. Success is true only for code I0000. Message is built on demand from the code, the file
 * name and the tuple parameters. Encoders fill Data and UncompressedSizeInByte after construction
 * and pass MinVersion to InsertMinVersion for the layout they write. Dispose drops all held
 * references.
 */
#region Using Directives

using Quaneno.Action.Collection;
using Quaneno.Action.Factory;
using Quaneno.Core;
using Quaneno.Signal;
using Quaneno.Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

#endregion Using Directives

namespace Quaneno.Action
{
    public class LEDStripEncodingResult : IActionEncodingResult, IDisposable
    {
        private object[] _internalParameter;
        /// <summary>
        /// Starts with LEDStripTool 0.370.0.00. The single-string writers pass this same dictionary
        /// to InsertMinVersion with 0.370, 0.380 or 0.440, depending on the layout written.
        /// </summary>
        public Dictionary<ToolId, ProductVersion> MinVersion { get; } = new Dictionary<ToolId, ProductVersion>() {
            {ToolId.LEDStripTool     , new ProductVersion("0","370","0","00") },
        };

        #region Construct

        /// <summary>
        /// Takes the path from the file when one is given, or an empty string when it is null, then
        /// keeps the file itself.
        /// </summary>
        internal LEDStripEncodingResult(ActionEncodingResultCode code, LEDStripFile file, Exception innerException = null, params object[] additionReplacements)
            : this(code, file != null ? file.FilePath : string.Empty, innerException, additionReplacements)
        {
            this.File = file;
        }

        internal LEDStripEncodingResult(ActionEncodingResultCode code, string filePath, Exception innerException = null, params object[] additionReplacements)
        {
            this.Code = code;
            this.FilePath = filePath;
            this.Exception = innerException;
            // Stored untyped; only the Tuple<string, string> entries are exposed through
            // Parameter, and any other values are ignored.
            this._internalParameter = additionReplacements;
        }

        #endregion

        #region Properties

        public LEDStripFile File { get; private set; }
        public string FilePath { get; }
        public bool Success => Code == ActionEncodingResultCode.I0000;
        public ActionEncodingResultCode Code { get; }
        public Exception Exception { get; private set; }
        /// <summary>
        /// Tolerates a null array and filters out non-tuple entries. SyncPlayEncoder, for instance,
        /// passes Tuple.Create("LED_STRIP_FORMAT", "Sync-Play").
        /// </summary>
        public Tuple<string, string>[] Parameter => (_internalParameter ?? new object[0]).OfType<Tuple<string, string>>().ToArray();
        /// <summary>
        /// Prefers the file's own path over FilePath, and passes only the file name, without its
        /// directory, to the factory.
        /// </summary>
        public string Message => MessageFactory.GetMaessage(Code, System.IO.Path.GetFileName(File != null ? File.FilePath : FilePath), Parameter);
        public List<byte> Data { get; internal set; }
        public long UncompressedSizeInByte { get; internal set; }

        #endregion

        #region Dispose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only managed references are released; when disposing is false, nothing is done.
            if (!disposing) return;

            this.Data = null;
            this.File = null;
            this.Exception = null;
            this._internalParameter = null;
        }

        #endregion
    }
}
