/*
 * Uses the base texts unchanged, so optimizer values show the base "+1 Sharp" and "-1 Smooth"
 * labels.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Globalization;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.Util;

namespace Quaneno.SpiEncoder.Core.Collection
{
	class CollectionText_NY6 : CollectionText
	{
		public CollectionText_NY6()
		{
			;
		}
	}
}
