/*
 * Outcome of a read. It holds either the loaded file or an error code with path, exception and
 * extra parameters. Message is built on each access from the code, the file name taken from the
 * path, and any string pairs among the parameters.
 */
namespace Quaneno.Signal.Core
{
	using System;
	using System.Linq;
	using System.IO;

	public class SignalFileResult
	{
		private object[] _internalParameter;

		/// <summary>
		/// The error code keeps its default, NO_ERROR (the first member), so IsReadOk is true and
		/// FilePath stays empty.
		/// </summary>
		internal SignalFileResult(ISignalFile signalFile)
		{
			this.SignalFile = signalFile;
		}

		internal SignalFileResult(SignalFileErrorCode signalFileErrorCode, string filePath, Exception innerException = null, params object[] parameter) : this((ISignalFile)null)
		{
			this.SignalFileErrorCode = signalFileErrorCode;
			this.FilePath = filePath;
			this.Exception = innerException;
			this._internalParameter = parameter;
		}

		public Exception Exception { get; private set; }

		public SignalFileErrorCode SignalFileErrorCode { get; private set; }

		public ISignalFile SignalFile { get; private set; }

		public string Message
		{
			get { return MessageFactory.GetMaessage(this.SignalFileErrorCode, Path.GetFileName(this.FilePath), Parameter); }
		}

		public bool IsReadOk
		{
			get { return this.SignalFileErrorCode == SignalFileErrorCode.NO_ERROR; }
		}

		public Tuple<string, string>[] Parameter
		{
			// A null parameter array gives an empty result; entries that are not string pairs are
			// dropped.
			get { return (this._internalParameter ?? new object[0]).OfType<Tuple<string, string>>().ToArray(); }
		}

		public string FilePath { get; } = string.Empty;
	}
}
