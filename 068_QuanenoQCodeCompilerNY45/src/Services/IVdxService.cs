/*
 * Declares per-pin signal bookkeeping: a signal is set on a pin with an action label and a source
 * text location, read back as a string, and listed per pin.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.Bin;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using System.Diagnostics.Contracts;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Services
{
	internal interface IVdxService
	{
		void SetPinSignal(QCode.PinName pin,string actionLabel, ITextLocation location);
		string GetPinSignal(QCode.PinName pin);

		IEnumerable<QCode.PinName> VdxPins { get; }
		/// <summary>
		/// Each tuple pairs a label string with a text location.
		/// </summary>
		IEnumerable<Tuple<string, ITextLocation>> SignalsOnPin(QCode.PinName pin);
	}
}
