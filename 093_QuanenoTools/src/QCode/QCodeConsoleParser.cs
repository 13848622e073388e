/*
 * Runs three console-line parsers in a fixed order and returns the first successful result, so an
 * earlier parser wins whenever more than one accepts the same text.
 */
using Quaneno.Tools.Nyasm;

namespace Quaneno.Tools.QCode
{
	class QCodeConsoleParser : IConsoleMessageParser
	{
		private readonly IConsoleMessageParser[] _parsers;

		public QCodeConsoleParser()
		{
			_parsers = new IConsoleMessageParser[] {
                new QCodeConsoleMessageParser(),
                new NyasmConsoleProgressParser(),
                new QCodeConsoleResultMessageParser()
            };
		}

		public bool TryParse( string text, out IConsoleMessage msg )
		{
			foreach ( var p in _parsers ) {
				if ( p.TryParse( text, out msg ) )
					return true;
			}

			// No parser accepted the text, so the out value is reset to null.
			msg = null;
			return false;
		}
	}
}
