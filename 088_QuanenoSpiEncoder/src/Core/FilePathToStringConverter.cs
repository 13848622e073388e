/*
 * Fits a file path into a given width for display, using slot 0 as the path and slot 1 as the
 * width. Text is measured with the configured font at size 12 and the main window's DPI, and must
 * fit within the width minus 3. The converter first tries the full path. It then shortens the
 * folder part in the middle, then cuts the file name, and finally falls back to root, "..." and
 * the name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Media;

using Quaneno.Core;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Core {
	internal class FilePathToStringConverter : IMultiValueConverters {
		public FilePathToStringConverter() : base(2, string.Empty) { }

		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
			try {
				if (!VerifyValues(values)) { return DefaultValue; }
				string? v0 = values[0] as string;
				// The width must be boxed as a double; any other type throws and the catch returns
				// the default.
				double v1 = (double)values[1];
				if (v0 == null) { return DefaultValue; }
				Typeface type = new Typeface(Settings.FontFamily, FontStyles.Normal, Settings.FontWeight, FontStretches.Normal);
				FormattedText format = new FormattedText(" " + v0, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, type, 12, Settings.ElementFontBrush, VisualTreeHelper.GetDpi(Application.Current.MainWindow).PixelsPerDip);
				if (v1 >= format.Width + 3) { return " " + v0 + " "; }
				string name = Path.GetFileName(v0);
				string root = Path.GetPathRoot(v0);
				// A path ending in a separator has an empty file name and gets the default text.
				if (string.IsNullOrEmpty(name)) { return DefaultValue; }
				// Leaves only the folder part between root and name. For "C:\ab\cd\x.wav" that is
				// "ab\cd\", which first becomes "ab\...d\" and then "ab...d\" as middle characters
				// are removed.
				v0 = v0.Substring(root.Length, v0.Length - name.Length - root.Length);
				while (v0.Length > 0) {
					int index = System.Convert.ToInt32(Math.Floor((double)v0.Length / 2));
					v0 = v0.Remove(index, 1);
					string result = " " + root + v0.Insert(index, "...") + name;
					format = new FormattedText(result, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, type, 12, Settings.ElementFontBrush, VisualTreeHelper.GetDpi(Application.Current.MainWindow).PixelsPerDip);
					if (v1 >= format.Width + 3) { return result; }
				}
				v0 = name;
				// Cuts the name from its end while more than 2 characters remain, appending "...".
				while (v0.Length > 2) {
					v0 = v0.Remove(v0.Length - 1, 1);
					string result = " " + v0 + "...";
					format = new FormattedText(result, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, type, 12, new SolidColorBrush(Colors.Black), VisualTreeHelper.GetDpi(Application.Current.MainWindow).PixelsPerDip);
					if (v1 >= format.Width + 3) { return result; }
				}
				return " " + root + "..." + name + " ";
			} catch {
				return DefaultValue;
			}
		}
	}
}
