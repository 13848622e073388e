/*
 * Shows an int option of a UserDefined_Section with digit grouping, and turns edited text back
 * into a value clamped to zero and the section's max option. Convert stores the section and view
 * model from the bound array. ConvertBack reuses those stored values to write the option and push
 * an undo step, so ConvertBack needs a prior Convert for the same binding.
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
	internal abstract class AbstractUserDefinedSectionIntegerToIntegerStringConverter : IValueConverters {
		public AbstractUserDefinedSectionIntegerToIntegerStringConverter() : base(string.Empty) { }

		internal UserDefined_Section? Section {
			get;
			private set;
		}

		internal ViewModel? ViewModel {
			get;
			private set;
		}

		protected abstract BaseOption<int> GetOption(UserDefined_Section section);

		protected abstract BaseOption<int> GetMaxOption(UserDefined_Section section);

		protected abstract string OptionRegex {
			get;
		}

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			try {
				if (!VerifyValue(value) || value.GetType() != typeof(object[])) { return DefaultValue; }
				object[] values = value as object[] ?? new object[0];
				if (values == null || values.Length != 4) { return DefaultValue; }
				// Slot 0 is the section and slot 3 the view model. An empty section path gives the
				// default text, and otherwise 1234 shows as "1,234" in the current culture.
				Section = values[0] as UserDefined_Section;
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
				// The subclass regex matches are stripped before parsing. A failed integer parse
				// falls back to a truncated double, and if both fail the option is left as it is.
				val = Regex.Replace(val, OptionRegex, string.Empty);
				if (!StringUtils.TryParseInteger(val, out int data, 1024)) {
					if (!StringUtils.TryParseDouble(val, out double doubleData, 1024)) {
						return new object[] { Section, 0, string.Empty, ViewModel };
					} else {
						data = (int)doubleData;
					}
				}
				// For example, with a max of 64, input -1 becomes 0 and 100 becomes 64.
				if (data < 0) { data = 0; }
				if (data > GetMaxOption(Section).Value) { data = GetMaxOption(Section).Value; }
				PushNormalAction(data);
				// The accepted value travels in slot 2, next to a 0 in slot 1.
				return new object[] { Section, 0, data, ViewModel };
			} catch {
				return new object[] { Section, 0, string.Empty, ViewModel };
			}
		}

		private void PushNormalAction(int value) {
			// The before and after snapshots of all user-defined sections frame the write, and an
			// undo action is pushed only if they differ.
			List<UndoUserDefinedSection> old = ViewModel.Project.UserDefinedSection.Items.Select(item => new UndoUserDefinedSection(item)).ToList();
			GetOption(Section).Value = value;
			List<UndoUserDefinedSection> now = ViewModel.Project.UserDefinedSection.Items.Select(item => new UndoUserDefinedSection(item)).ToList();
			if (!ProjectFactory.CompareSections(old, now)) { ViewModel.UndoManager.Push(new Normal_UserDefinedSection_Action(ViewModel, old, now)); }
		}
	}
}
