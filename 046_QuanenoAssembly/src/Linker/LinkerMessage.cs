/*
 * Holds one linker error or warning, made of its code, an optional source location and its text,
 * and formats it as a single line. Codes below MessageCode.WarningStart count as errors.
 */
using System.Text;

using Quaneno.Core;

namespace Quaneno.Assembly.Linker
{
	public class LinkerMessage
	{
		internal LinkerMessage(MessageCode id, string messageText)
		{
			Id          = id;
			this.messageText = messageText;
		}

		public MessageCode Id { get; private set; }

		public ITextLocation Location { get; set; }

		public string GetOneLineMessage(string mainFile)
		{
			var sb = new StringBuilder();

			if (mainFile == null)
			{
				mainFile = "MAIN";
			}

			mainFile = mainFile.ToUpper();

			// For an error with no location and a null main file, the line reads '[ Error ] MAIN
			// (1) E<code>: text', where the D format prints the enum's numeric value.
			if (Id < MessageCode.WarningStart)
			{
				sb.Append("[ Error ] ");
			}
			else
			{
				sb.Append("[ Warning ] ");
			}

			if (Location != null)
			{
				sb.Append(Location.File.ToUpper());
				sb.AppendFormat(" ({0}) ", Location.StartLine);
			}
			else
			{
				sb.AppendFormat("{0} (1) ", mainFile);
			}

			if (Id < MessageCode.WarningStart)
			{
				sb.AppendFormat("E{0:D}: ", Id);
			}
			else
			{
				sb.AppendFormat("W{0:D}: ", Id);
			}

			sb.Append(messageText);

			return sb.ToString();
		}

		public override string ToString()
		{
			return messageText;
		}

		private readonly string messageText;
	}
}
