/*
 * Keeps a picture as a sparse list of coloured points, keyed by resolution step and LED. Reading
 * an absent point returns Transparent. Writing Transparent or Black removes the point; any other
 * colour adds or updates it, so black and empty are stored the same way.
 */
using System.Collections.Generic;
using Quaneno.QFan.Wpf.Service;
using System.Windows.Media;

namespace Quaneno.QFan.Wpf.Core
{
	public class FasData : IPictureData
	{
		public static FasData Create(Picture pic)
		{
			return new FasData()
			{
				Data = pic.Data
			};
		}
		public bool PictureFile => true;
		/// <summary>
		/// Returns true when the list changed. For example, writing Red over Red returns false, and
		/// writing Black to an absent point returns false.
		/// </summary>
		protected virtual bool ModifyData(int led, int res, Color color)
		{
			foreach (var item in Data)
			{
				if (item.Resolution == res && item.LED == led)
				{
					if (color == Colors.Transparent || color == Colors.Black)
					{
						Data.Remove(item);
						return true;
					}
					else if (item.Color != color)
					{
						item.Color = color;
						return true;
					}
					else
					{
						return false;
					}
				}
			}
			if (color == Colors.Transparent || color == Colors.Black)
			{
				return false;
			}
			else
			{
				this.Data.Add(new Coordinate()
				{
					Color = color,
					Resolution = res,
					LED = led
				});
				return true;
			}
		}

		/// <summary>
		/// A read-only view over Data: callers see later changes but cannot edit through it.
		/// </summary>
		public IList<Coordinate> LightPoints => this.Data.AsReadOnly();
		public Color this[int resolution, int led]
		{
			get
			{
				foreach (var item in this.Data)
				{
					if (item.Resolution == resolution && item.LED == led)
					{
						return item.Color;
					}
				}
				return Colors.Transparent;
			}
			set => this.ModifyData(led, resolution, value);
		}
		public List<Coordinate> Data { get; protected set; } = new List<Coordinate>();
	}
}
