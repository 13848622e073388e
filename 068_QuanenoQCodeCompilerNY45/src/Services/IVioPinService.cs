/*
 * Declares bookkeeping keyed by integer channel: marking a channel as used, enabling loop, Vix or
 * Vdx on it, and querying whether loop is enabled.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Services
{
	internal interface IVioPinService
	{
		void UseChannel(int ch);
		void EnableLoopOnChannel(int ch);
		void EnableVixOnChannel(int ch);
		void EnableVdxOnChannel(int ch);
		bool LoopEnabled(int ch);

		/// <summary>
		/// Eight integer flag values are exposed separately from the channel enumeration below.
		/// </summary>
		int actionchannelflag1 { get; }
		int actionchannelflag2 { get; }
		int actionchannelflag3 { get; }
		int actionchannelflag4 { get; }
		int actionchannelflag5 { get; }
		int actionchannelflag6 { get; }
		int actionchannelflag7 { get; }
		int actionchannelflag8 { get; }

		IEnumerable<int> actionChannels { get; }

	}
}
