/*
 * Turns a console line beginning "msg " into a NyasmConsoleError and passes it to the handler. The
 * Base64 JSON form is tried first, then plain JSON.
 */
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using Quaneno.Core;

namespace Quaneno.Tools.Nyasm
{
    internal class NyasmConsoleErrorParser : AbstractConsoleMessageParser
    {
        private INyasmConsoleMessageHandler _handler;
		private readonly Regex _noBase64regex = new Regex("msg (.+)");
		/// <summary>
		/// This must run before _noBase64regex, since every line it matches would also match "msg
		/// (.+)".
		/// </summary>
		private readonly Regex _regex = new Regex("msg (\\{.+MsgTextBase64.+\\})", RegexOptions.IgnoreCase);


		public NyasmConsoleErrorParser(INyasmConsoleMessageHandler handler)
		{
			this._handler = handler;
		}

		protected override bool ParseImpl(string text)
        {
			// 使用新的 base64版本
			var match = _regex.Match(text);
			if (match.Success)
			{
				text = match.Groups[1].Value;
				var ser = new JavaScriptSerializer();
				NyasmConsoleError r;
				try
				{
					var data = ser.Deserialize<NyasmConsoleErrorBase64Data>(text);
					r = new NyasmConsoleError(data.GetData());
					this._handler.ErrorMessage(r);
				}
				catch
				{
					// Any failure here reports the line as unparsed, including bad JSON, bad
					// Base64, or an exception thrown by the handler.
					return false;
				}
				return true;
			}
			
			match = this._noBase64regex.Match(text);
			if (match.Success)
			{
				text = match.Groups[1].Value;
				var ser = new JavaScriptSerializer();
				NyasmConsoleError r;
				try
				{
					// Plain JSON carries MsgText directly, with no Base64 decoding.
					var data = ser.Deserialize<NyasmConsoleErrorData>(text);
					r = new NyasmConsoleError(data);
					this._handler.ErrorMessage(r);
				}
				catch
				{
					return false;
				}
				return true;
			}

			return false;
        }
    }
}
