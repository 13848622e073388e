/*
 * Stores the lit cells of a step grid as (step, LED) coordinates, where a cell is on if it is
 * present. The indexer raises Changed only when a cell is actually added or removed.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QFan.Wpf.Core
{
    public class ControlBitMap
	{
		public event Action<bool> Changed;

		private void RaiseChanged()
		{
			Changed?.Invoke(true);
		}

		/// <summary>
		/// Step is matched against Coordinate.Resolution.
		/// </summary>
		public bool this[int Step, int LED]
		{
			get
			{
				foreach (var pos in this.LightPoint)
				{
					if (pos.Resolution == Step && pos.LED == LED)
					{
						return true;
					}
				}
				return false;
			}
			set
			{
				foreach (var pos in this.LightPoint)
				{
					if (pos.Resolution == Step && pos.LED == LED)
					{
						if (value == false)
						{
							this.LightPoint.Remove(pos);
							this.RaiseChanged();
						}
						return;
					}
				}
				if (value == true)
				{
					this.LightPoint.Add(new Coordinate()
					{
						Resolution = Step,
						LED = LED,
					});
					this.RaiseChanged();
				}
			}
		}

		/// <summary>
		/// Adding to this list directly does not raise Changed.
		/// </summary>
		public List<Coordinate> LightPoint { get; } = new List<Coordinate>();
	}
}
