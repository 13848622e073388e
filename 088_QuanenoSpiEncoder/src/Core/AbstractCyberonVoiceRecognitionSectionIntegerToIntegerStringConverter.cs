/*
 * Shows an int option of a CyberonVoiceRecognition_Section as grouped digits, and turns edited
 * text back into a clamped value that is written to the section with an undo entry. Convert stores
 * the section and view model it receives. ConvertBack and PushNormalAction then act on those
 * stored values, so they rely on Convert having run first for the same binding.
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
	internal abstract class AbstractCyberonVoiceRecognitionSectionIntegerToIntegerStringConverter : IValueConverters {
		public AbstractCyberonVoiceRecognitionSectionIntegerToIntegerStringConverter() : base(string.Empty) { }

		internal CyberonVoiceRecognition_Section? Section {
			get;
			private set;
		}

		internal ViewModel? ViewModel {
			get;
			private set;
		}

		protected abstract int MinimumValue {
			get;
		}

		/// <summary>
		/// Scale between the stored option value and the shown number: the display divides by it,
		/// and writes multiply by it.
		/// </summary>
		protected virtual int MultipleValue {
			get { return 1; }
		}

		protected abstract BaseOption<int> GetOption(CyberonVoiceRecognition_Section section);

		protected abstract BaseOption<int> GetMaxOption(CyberonVoiceRecognition_Section section);

		protected abstract string OptionRegex {
			get;
		}

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			try {
				if (!VerifyValue(value) || value.GetType() != typeof(object[])) { return DefaultValue; }
				object[] values = value as object[] ?? new object[0];
				if (values == null || values.Length != 4) { return DefaultValue; }
				// Slot 0 holds the section and slot 3 the view model, and slots 1 and 2 are not
				// read. If a subclass used 1024 here, a stored 5000 would show as 4, because
				// integer division truncates.
				Section = values[0] as CyberonVoiceRecognition_Section;
				ViewModel = values[3] as ViewModel;
				return string.IsNullOrEmpty(Section?.Path.Value) ? DefaultValue : string.Format("{0:#,0}", GetOption(Section).Value / MultipleValue);
			} catch {
				return DefaultValue;
			}
		}

		public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			try {
				// Non-string input returns MinimumValue in slot 1 and leaves the option unchanged.
				if (!(value is string)) { return new object[] { Section, MinimumValue, string.Empty, ViewModel }; }
				string val = (string)value;
				val = Regex.Replace(val, OptionRegex, string.Empty);
				if (!StringUtils.TryParseInteger(val, out int data, 1024)) {
					if (!StringUtils.TryParseDouble(val, out double doubleData, 1024)) {
						return new object[] { Section, MinimumValue, string.Empty, ViewModel };
					} else {
						data = (int)doubleData;
					}
				}
				// Keeps the stored product between MinimumValue and the max option. For example,
				// with multiple 1, minimum 16 and max 4096, input 5 becomes 16 and 9000 becomes
				// 4096.
				if (data * MultipleValue < MinimumValue) { data = MinimumValue / MultipleValue; }
				if (data * MultipleValue > GetMaxOption(Section).Value) { data = GetMaxOption(Section).Value / MultipleValue; }
				PushNormalAction(data);
				return new object[] { Section, data, string.Empty, ViewModel };
			} catch {
				return new object[] { Section, 0, string.Empty, ViewModel };
			}
		}

		private void PushNormalAction(int value) {
			// The snapshot is taken before the write so the undo entry holds the prior state, and
			// nothing is pushed when CompareSections reports the lists as equal.
			List<UndoCyberonVoiceRecognitionSection> old = ViewModel.Project.CyberonVoiceRecognitionSection.Items.Select(item => new UndoCyberonVoiceRecognitionSection(item)).ToList();
			GetOption(Section).Value = value * MultipleValue;
			List<UndoCyberonVoiceRecognitionSection> now = ViewModel.Project.CyberonVoiceRecognitionSection.Items.Select(item => new UndoCyberonVoiceRecognitionSection(item)).ToList();
			if (!ProjectFactory.CompareSections(old, now)) { ViewModel.UndoManager.Push(new Normal_CyberonVoiceRecognitionSection_Action(ViewModel, old, now)); }
		}
	}
}
