/*
 * Recognises "progress N%" anywhere in a line and passes N to the handler.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Quaneno.Core;

namespace Quaneno.Tools.Nyasm
{
    internal class NyasmConsoleProgressParser : AbstractConsoleMessageParser
    {
        private IProgressHandler _handler;
        private readonly Regex _regex = new Regex("progress ([0-9]+)%");

        public NyasmConsoleProgressParser(IProgressHandler handler)
        {
            _handler = handler;
        }

		protected override bool ParseImpl(string text)
        {
            var match = _regex.Match(text);
            if (!match.Success) return false;

            // A fixed culture keeps parsing independent of the machine's settings. N is not
            // clamped, so "progress 150%" gives 150.
            var progress = int.Parse(match.Groups[1].Value, new CultureInfo("en-US"));
            _handler.ProgressChange(progress);
            return true;
        }
    }
}
