/*
 * Holds one immutable conversion message with its location and severity; only code inside this
 * assembly can create one.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.QcConverter
{
	public class QcConvertMessage
	{
		public ITextLocation SourceLocation { get; }
		public QcConvertMessageSeverity Severity { get; }
		public string Message { get; }
		internal QcConvertMessage(ITextLocation location, QcConvertMessageSeverity severity, string message)
		{
			SourceLocation = location;
			Severity = severity;
			Message = message;
		}
	}
}
