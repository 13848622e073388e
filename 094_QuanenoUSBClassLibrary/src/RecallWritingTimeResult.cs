/*
 * Holds a read-only operation outcome, a success flag and error message, plus two flags defaulting
 * to true and false when omitted.
 */
namespace Quaneno.USBClassLibrary
{
	public class RecallWritingTimeResult
	{
		internal RecallWritingTimeResult(bool success, string errorMessage, bool linkServerOk = true, bool writerUnlock = false)
		{
			Success = success;
			ErrorMessage = errorMessage;
			LinkServerOk = linkServerOk;
			WriterUnlock = writerUnlock;
		}

		public bool Success { get; }

		public string ErrorMessage { get; }

		public bool LinkServerOk { get; }

		public bool WriterUnlock { get; }
	}
}
