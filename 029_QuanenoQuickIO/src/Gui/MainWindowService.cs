/*
 * Value converters that turn view-model data into display values for bindings. One picks a brush
 * from a ColorType and a column number, one builds a group box header from a ColorType, and one
 * labels the n-th smallest selected sync index. Each converter returns the DefaultValue given to
 * its base on wrong input types, an unparsable parameter, an unmatched index or any exception.
 * Each call also stores its last input in protected properties on the instance, overwriting the
 * previous call's values.
 */
using System;
using System.Windows;

namespace Quaneno.Quick_IO.Gui
{
	class ColorTypeToBackgroundConverter : Core.IValueConverters<System.Windows.Media.SolidColorBrush>
	{
		protected Audio.Telrevan.ColorType ColorType { get; private set; }
		protected int Index { get; private set; }

		public ColorTypeToBackgroundConverter() : base(System.Windows.Media.Brushes.White) { }
		public override object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				if (!this.VerifyValue(value) || value == null || parameter == null || value.GetType() != typeof(Audio.Telrevan.ColorType) || parameter.GetType() != typeof(string))
				{
					return this.DefaultValue;
				}

				this.ColorType = (Audio.Telrevan.ColorType)value;
				// The XAML string parameter is parsed with a fixed en-US culture, so the column
				// number reads the same whatever the machine's locale is.
				if (!int.TryParse((string)parameter, System.Globalization.NumberStyles.Any, new System.Globalization.CultureInfo("en-US"), out int index))
				{
					return this.DefaultValue;
				}

				this.Index = index;
				// Parameters 0, 1 and 2 select a column, and the A/B/C kinds and their 1-suffixed
				// variants rotate through red, lime and blue. For example, B gives lime at 0, red
				// at 1 and blue at 2. Any other ColorType gives white, and any other index gives
				// the default value.
				switch (this.Index)
				{
					case 0:
						{
							switch (this.ColorType)
							{
								case Audio.Telrevan.ColorType.A:
								case Audio.Telrevan.ColorType.A1:
									{
										return System.Windows.Media.Brushes.Red;
									}
								case Audio.Telrevan.ColorType.B:
								case Audio.Telrevan.ColorType.B1:
									{
										return System.Windows.Media.Brushes.Lime;
									}
								case Audio.Telrevan.ColorType.C:
								case Audio.Telrevan.ColorType.C1:
									{
										return System.Windows.Media.Brushes.Blue;
									}
								default:
									{
										return System.Windows.Media.Brushes.White;
									}
							}
						}
					case 1:
						{
							switch (this.ColorType)
							{
								case Audio.Telrevan.ColorType.B:
								case Audio.Telrevan.ColorType.C:
									{
										return System.Windows.Media.Brushes.Red;
									}
								case Audio.Telrevan.ColorType.A:
								case Audio.Telrevan.ColorType.C1:
									{
										return System.Windows.Media.Brushes.Lime;
									}
								case Audio.Telrevan.ColorType.A1:
								case Audio.Telrevan.ColorType.B1:
									{
										return System.Windows.Media.Brushes.Blue;
									}
								default:
									{
										return System.Windows.Media.Brushes.White;
									}
							}
						}
					case 2:
						{
							switch (this.ColorType)
							{
								case Audio.Telrevan.ColorType.B1:
								case Audio.Telrevan.ColorType.C1:
									{
										return System.Windows.Media.Brushes.Red;
									}
								case Audio.Telrevan.ColorType.A1:
								case Audio.Telrevan.ColorType.C:
									{
										return System.Windows.Media.Brushes.Lime;
									}
								case Audio.Telrevan.ColorType.A:
								case Audio.Telrevan.ColorType.B:
									{
										return System.Windows.Media.Brushes.Blue;
									}
								default:
									{
										return System.Windows.Media.Brushes.White;
									}
							}
						}
					default:
						{
							return this.DefaultValue;
						}
				}
			}
			catch
			{
				return this.DefaultValue;
			}
		}
	}

	class GroupBoxHeaderDisplayConverter : Core.IValueConverters<string>
	{
		protected Audio.Telrevan.ColorType ColorType { get; private set; }

		public GroupBoxHeaderDisplayConverter() : base(string.Empty) { }
		public override object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				// Only a non-null enum value goes on to the cast; a failure in the cast or in the
				// text lookup is caught and yields the empty default.
				if (!this.VerifyValue(value) || value == null || !value.GetType().IsEnum)
				{
					return this.DefaultValue;
				}

				this.ColorType = (Audio.Telrevan.ColorType)value;
				return $"{Factory.GuiFactory.GetText(this.ColorType)} (-100 ~ 100)";
			}
			catch
			{
				return this.DefaultValue;
			}
		}
	}

	class SyncIndexDisplayConverter : Core.IValueConverters<string>
	{
		protected System.Collections.ObjectModel.ObservableCollection<int> SelectSyncIndexs { get; private set; }
		protected int Index { get; private set; }

		public SyncIndexDisplayConverter() : base(string.Empty) { }
		public override object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				if (!this.VerifyValue(value) || value == null || parameter == null || value.GetType() != typeof(System.Collections.ObjectModel.ObservableCollection<int>) || parameter.GetType() != typeof(string))
				{
					return this.DefaultValue;
				}

				this.SelectSyncIndexs = (System.Collections.ObjectModel.ObservableCollection<int>)value;
				if (!int.TryParse((string)parameter, System.Globalization.NumberStyles.Any, new System.Globalization.CultureInfo("en-US"), out int index))
				{
					return this.DefaultValue;
				}

				this.Index = index;
				// The indexes are copied into a new list before sorting, so the bound collection's
				// order is left untouched. The parameter picks the n-th smallest value, shown
				// one-based. For example, selections {5, 2, 9} with parameter "1" sort to [2, 5,
				// 9] and display "Q6".
				var Indexs = System.Linq.Enumerable.ToList(this.SelectSyncIndexs);
				Indexs.Sort();
				// A parameter at or beyond the count gives the empty default. A negative parameter
				// passes this check but makes the list indexer throw, and the catch turns that
				// into the default as well.
				return Indexs.Count <= this.Index ? this.DefaultValue : string.Format("Q{0}", Indexs[this.Index] + 1);
			}
			catch
			{
				return this.DefaultValue;
			}
		}
	}
}
