/*
 * Declares pin bookkeeping: callers mark pins as used, look up each pin's index, list the pins,
 * and check whether the default setting still applies.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.Model;

using Quaneno.Bin;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Services
{
	internal interface IQioService
	{
		bool IsDefaultSetting { get; }
		void UseQioPin(QCode.PinName pin);
		int GetQioIndexOn(QCode.PinName pin);
		IEnumerable<QCode.PinName> Pins { get;}
	}
}
