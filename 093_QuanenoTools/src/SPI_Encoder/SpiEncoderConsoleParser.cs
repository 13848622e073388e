/*
 * Recognizes one line of SPI encoder output by its keyword prefix, decodes any JSON payload into a
 * typed message and hands it to the handler given at construction. Parse tries the patterns in a
 * fixed order and stops at the first match. It returns true only when a handler method was called
 * and returned. A line whose payload fails to deserialize or decode returns false without calling
 * the handler, as does a line that matches no pattern.
 */
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;

namespace Quaneno.Tools.SPI_Encoder
{
	public class SpiEncoderConsoleParser : IConsoleMessageParser
	{
		private readonly ISpiEncoderConsoleMessageHandler _handler;
		private readonly Regex _chipFamilyRegex = new Regex(@"^chipfamily (.+)", RegexOptions.IgnoreCase);
		private readonly Regex _msgRegex = new Regex(@"^msg: (.+)", RegexOptions.IgnoreCase);
		/// <summary>
		/// Each payload pattern requires a braced body that contains the named property. A line
		/// with the right keyword but other JSON therefore falls through to the later patterns and
		/// ends as false. Matching ignores case for both the keyword and the property name.
		/// </summary>
		private readonly Regex _returnFileRegex = new Regex(@"^returnfile (\{.+FilePathTextBase64.+\})", RegexOptions.IgnoreCase);
		private readonly Regex _setFileRegex = new Regex(@"^setfile (\{.+InputFilePathTextBase64.+\})", RegexOptions.IgnoreCase);
		private readonly Regex _stepRegex = new Regex(@"^step (\{.+FilePathTextBase64.+\})", RegexOptions.IgnoreCase);
		/// <summary>
		/// The voicefilepath keyword yields a section message, matching the prefix that
		/// SpiEncoderConsoleSection writes.
		/// </summary>
		private readonly Regex _voiceFileRegex = new Regex(@"^voicefilepath (\{.+FilePathTextBase64.+\})", RegexOptions.IgnoreCase);

		public SpiEncoderConsoleParser(ISpiEncoderConsoleMessageHandler handler)
		{
			_handler = handler;
		}

		public bool Parse(string text)
		{
			Match regResult;

			// 'msg: ' is checked first and passes everything after the colon and space on
			// verbatim; e.g. 'msg: abc' gives a SpiEncoderMessage built from 'abc'. Nothing is
			// deserialized here, so this branch never returns false.
			if ((regResult = _msgRegex.Match(text)).Success)
			{
				var msg = new SpiEncoderMessage(regResult.Groups[1].Value);
				_handler.Message(msg);
				return true;
			}
			else if ((regResult = _chipFamilyRegex.Match(text)).Success)
			{
				text = regResult.Groups[1].Value;
				// A new serializer is created for each matched line, so Parse keeps no state
				// between calls beyond the handler and the patterns.
				JavaScriptSerializer serializer = new JavaScriptSerializer();
				try
				{
					var msg = new SpiEncoderConsoleChipFamily(serializer.Deserialize<SpiEncoderChipFamilyBase64Data>(text).GetData());
					_handler.SetChipFamily(msg);
					return true;
				}
				catch
				{
					return false;
				}
			}
			else if ((regResult = _voiceFileRegex.Match(text)).Success)
			{
				text = regResult.Groups[1].Value;
				JavaScriptSerializer serializer = new JavaScriptSerializer();
				try
				{
					var msg = new SpiEncoderConsoleSection(serializer.Deserialize<SpiEncoderSectionBase64Data>(text).GetData());
					_handler.Section(msg);
					return true;
				}
				catch
				{
					return false;
				}
			}
			else if ((regResult = _stepRegex.Match(text)).Success)
			{
				text = regResult.Groups[1].Value;
				JavaScriptSerializer serializer = new JavaScriptSerializer();
				try
				{
					var msg = new SpiEncoderConsoleStep(serializer.Deserialize<SpiEncoderStepBase64Data>(text).GetData());
					_handler.Step(msg);
					return true;
				}
				catch
				{
					return false;
				}
			}
			else if ((regResult = _returnFileRegex.Match(text)).Success)
			{
				text = regResult.Groups[1].Value;
				JavaScriptSerializer serializer = new JavaScriptSerializer();
				try
				{
					var msg = new SpiEncoderConsoleReturnFile(serializer.Deserialize<SpiEncoderReturnFileBase64Data>(text).GetData());
					_handler.ReturnFile(msg);
					return true;
				}
				catch
				{
					return false;
				}
			}
			else if ((regResult = _setFileRegex.Match(text)).Success)
			{
				text = regResult.Groups[1].Value;
				JavaScriptSerializer serializer = new JavaScriptSerializer();
				try
				{
					var msg = new SpiEncoderConsoleSetFile(serializer.Deserialize<SpiEncoderSetFileBase64Data>(text).GetData());
					_handler.SetFile(msg);
					return true;
				}
				catch
				{
					return false;
				}
			}
			// Lines such as plain progress text reach no handler method and are signalled only by
			// this false.
			return false;
		}
	}
}
