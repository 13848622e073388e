/*
 * Shows an int option of an LEDStrip_Section with digit grouping, and parses edited text back into
 * a value clamped to zero and the section's max option. Convert stores the section and view model
 * from the bound array. ConvertBack later uses those stored values to write the option and push an
 * undo step, so ConvertBack depends on an earlier Convert.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

using Quaneno.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Core {
	internal abstract class AbstractLEDStripSectionIntegerToIntegerStringConverter : IValueConverters {
		public AbstractLEDStripSectionIntegerToIntegerStringConverter() : base(string.Empty) { }

		internal LEDStrip_Section? Section {
			get;
			private set;
		}

		internal ViewModel? ViewModel {
			get;
			private set;
		}

		protected abstract BaseOption<int> GetOption(LEDStrip_Section section);

		protected abstract BaseOption<int> GetMaxOption(LEDStrip_Section section);

		protected abstract string OptionRegex {
			get;
		}

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			try {
				if (!VerifyValue(value) || value.GetType() != typeof(object[])) { return DefaultValue; }
				object[] values = value as object[] ?? new object[0];
				if (values == null || values.Length != 4) { return DefaultValue; }
				// Only slot 0, the section, and slot 3, the view model, are read, and a section
				// with an empty path shows the default text.
				Section = values[0] as LEDStrip_Section;
				ViewModel = values[3] as ViewModel;
				return string.IsNullOrEmpty(Section?.Path.Value) ? DefaultValue : string.Format("{0:#,0}", GetOption(Section).Value);
			} catch {
				return DefaultValue;
			}
		}

		public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			try {
				if (!(value is string)) { return new object[] { Section, 0, string.Empty, ViewModel }; }
				string val = (string)value;
				val = Regex.Replace(val, OptionRegex, string.Empty);
				// Text the integer parse rejects is tried as a double and truncated, so "12.9"
				// becomes 12; text neither parse accepts returns without touching the option.
				if (!StringUtils.TryParseInteger(val, out int data, 1024)) {
					if (!StringUtils.TryParseDouble(val, out double doubleData, 1024)) {
						return new object[] { Section, 0, string.Empty, ViewModel };
					} else {
						data = (int)doubleData;
					}
				}
				// For example, with a max of 256, input -5 becomes 0 and 300 becomes 256.
				if (data < 0) { data = 0; }
				if (data > GetMaxOption(Section).Value) { data = GetMaxOption(Section).Value; }
				PushNormalAction(data);
				// The accepted value goes in slot 2 and slot 1 holds 0.
				return new object[] { Section, 0, data, ViewModel };
			} catch {
				return new object[] { Section, 0, string.Empty, ViewModel };
			}
		}

		private void PushNormalAction(int value) {
			// Every LED strip section is snapshotted before and after the write, and the undo
			// action is pushed only when the two lists differ.
			List<UndoLEDStripSection> old = ViewModel.Project.LEDStripSection.Items.Select(item => new UndoLEDStripSection(item)).ToList();
			GetOption(Section).Value = value;
			List<UndoLEDStripSection> now = ViewModel.Project.LEDStripSection.Items.Select(item => new UndoLEDStripSection(item)).ToList();
			if (!ProjectFactory.CompareSections(old, now)) { ViewModel.UndoManager.Push(new Normal_LEDStripSection_Action(ViewModel, old, now)); }
		}
	}
}
