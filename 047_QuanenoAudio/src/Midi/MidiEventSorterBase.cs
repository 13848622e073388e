/*
 * Subclasses define an event ordering as a Comparison, which SortEvents wraps in a comparer for
 * LINQ OrderBy.
 */
using NAudio.Midi;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Audio.Midi
{
	public abstract class MidiEventSorterBase
	{
		public abstract Comparison<MidiEvent> GetComparison();

		public IEnumerable<MidiEvent> SortEvents(IEnumerable<MidiEvent> events)
		{
			DynamicComparer<MidiEvent> comparer = new DynamicComparer<MidiEvent>(GetComparison());
			// OrderBy is stable and deferred, so equal events keep input order and sorting runs
			// only on enumeration.
			return events.OrderBy(e => e, comparer);
		}

		protected class DynamicComparer<T> : IComparer<T>
		{
			private readonly Comparison<T> _comparison;

			public DynamicComparer(Comparison<T> comparison)
			{
				_comparison = comparison ?? throw new ArgumentNullException(nameof(comparison));
			}

			public int Compare(T x, T y)
			{
				// Nulls sort first and never reach the supplied comparison.
				if (x == null && y == null) return 0;
				if (x == null) return -1;
				if (y == null) return 1;

				return _comparison(x, y);
			}
		}
	}
}
