/*
 * Reads a saved project's settings for the NY3DB series into QSpeechProject, looking each value up
 * by section and entry name through GetValue. The rename tables map names that may appear in a
 * file (left) to the names this reader queries (right); for example, "Options" maps to "Option"
 * and "cbxVDDVoltage" to "rgpVDD", and SetOption reads those right-hand names. SetOption and
 * SetAfterOption fill the NY3Option fields. The sentence readers build the OKY1 and OKY2 step
 * tables row by row for both Sentences and Sentences_Page2, resolving each row's section label
 * against the project's voice and mute sections. They then set pin ranges and the power-on-play
 * sentence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Project
{
	internal class NY3DBProjectReader : AbstractProjectReader
	{
		protected override ChipSeries Series
		{
			get { return ChipSeries.NY3DB; }
		}

		/// <summary>
		/// Each get builds a new dictionary. The right-hand section names are the ones the readers
		/// below pass to GetValue, such as "OKY1Sentence" and "OKY2Sentence_2nd".
		/// </summary>
		protected override Dictionary<string, string> SectionReplace
		{
			get
			{
				return new Dictionary<string, string>
				{
					{ "Quaneno Q-Speech", "Quaneno QSpeech" },
					{ "Options", "Option" },
					{ "OKY1StepTable", "OKY1Sentence" },
					{ "OKY2IOsStepTable", "OKY2Sentence" },
					{ "OKY1StepTable_2nd", "OKY1Sentence_2nd" },
					{ "OKY2IOsStepTable_2nd", "OKY2Sentence_2nd" },
				};
			}
		}

		/// <summary>
		/// The targets match the keys queried in this class: "rgpPOPIR" feeds POPInterrupt, and
		/// "sgdOKY2StepTableRowCount" is the row count read by SetOKY2Sentence.
		/// </summary>
		protected override Dictionary<string, string> EntryReplace
		{
			get
			{
				return new Dictionary<string, string>
				{
					{ "cbxVDDVoltage", "rgpVDD" },
					{ "rgpToggleOnOff", "rgpToggle" },
					{ "rgpRetriggerPOP", "rgpPOPIR" },
					{ "rgpOKY1", "rgpOKY" },
					{ "rgpInputTypeOKY1", "rgpOKYInputOption" },
					{ "rgpEdgeOKY1", "rgpOKYEL" },
					{ "rgpUnholdOKY1", "rgpOKYHU" },
					{ "rgpRetriggerOKY1", "rgpOKYIR" },
					{ "rgpDebounceOKY1", "rgpdebounceOKY" },
					{ "rgpTGFunctionOKY1", "rgpOKYSeqRdm" },
					{ "rgpOutputTypeO5", "rgpPOPOutput" },
					{ "rgpInputTypeIO1", "rgpinputIO1" },
					{ "rgpEdgeIO1", "rgpIO1EL" },
					{ "rgpUnholdIO1", "rgpIO1HU" },
					{ "rgpRetriggerIO1", "rgpIO1IR" },
					{ "rgpDebounceIO1", "rgpdebounceIO1" },
					{ "rgpOutputTypeIO1", "rgpoutputIO1" },
					{ "sgdOKY2_and_IOs_StepTableRowCount", "sgdOKY2StepTableRowCount" },
				};
			}
		}

		/// <summary>
		/// This series supplies no section-entry patterns, so the dictionary is empty.
		/// </summary>
		protected override Dictionary<Regex, string> SectionEntryReplace
		{
			get { return new Dictionary<Regex, string> { }; }
		}

		/// <summary>
		/// The patterns are anchored with ^ and $, so only whole keys match, and the OKY1 and
		/// OKY2IOs prefixes fold to the same Row form. For example, "OKY2IOsSRow7Invert" captures
		/// "7" against the target "Row{0}Invert", which is the form the sentence readers query.
		/// </summary>
		protected override Dictionary<Regex, string> SentenceEntryReplace
		{
			get
			{
				return new Dictionary<Regex, string>
				{
					{ new Regex(@"^OKY1SRow(\d+)SentenceNo$"), "Row{0}Sentence" },
					{ new Regex(@"^OKY2IOsSRow(\d+)SentenceNo$"), "Row{0}Sentence" },
					{ new Regex(@"^OKY1SRow(\d+)Section$"), "Row{0}Section" },
					{ new Regex(@"^OKY2IOsSRow(\d+)Section$"), "Row{0}Section" },
					{ new Regex(@"^OKY1SRow(\d+)Invert$"), "Row{0}Invert" },
					{ new Regex(@"^OKY2IOsSRow(\d+)Invert$"), "Row{0}Invert" },
					{ new Regex(@"^OKY1SRow(\d+)SampleRate$"), "Row{0}SampleRate" },
					{ new Regex(@"^OKY2IOsSRow(\d+)SampleRate$"), "Row{0}SampleRate" },
				};
			}
		}

		/// <summary>
		/// IO1 to IO3 keep their pin names, while O4 maps to OKY2 and O5 to OKY1. These match the
		/// Row{n}OKY1 and Row{n}OKY2 keys the sentence readers look up.
		/// </summary>
		protected override Dictionary<Regex, string> SentenceOutputSignalEntryReplace
		{
			get
			{
				return new Dictionary<Regex, string>
				{
					{ new Regex(@"^OKY1SRow(\d+)IO1$"), "Row{0}IO1" },
					{ new Regex(@"^OKY1SRow(\d+)IO2$"), "Row{0}IO2" },
					{ new Regex(@"^OKY1SRow(\d+)IO3$"), "Row{0}IO3" },
					{ new Regex(@"^OKY1SRow(\d+)O4$"), "Row{0}OKY2" },
					{ new Regex(@"^OKY1SRow(\d+)O5$"), "Row{0}OKY1" },
					{ new Regex(@"^OKY2IOsSRow(\d+)IO1$"), "Row{0}IO1" },
					{ new Regex(@"^OKY2IOsSRow(\d+)IO2$"), "Row{0}IO2" },
					{ new Regex(@"^OKY2IOsSRow(\d+)IO3$"), "Row{0}IO3" },
					{ new Regex(@"^OKY2IOsSRow(\d+)O4$"), "Row{0}OKY2" },
					{ new Regex(@"^OKY2IOsSRow(\d+)O5$"), "Row{0}OKY1" },
				};
			}
		}

		protected override string SeriesString
		{
			get { return "D"; }
		}

		/// <summary>
		/// The cast throws InvalidCastException if the project's Option is not an NY3Option. Every
		/// entry here comes from the "Option" section and is parsed as Integer.
		/// </summary>
		protected override void SetOption()
		{
			NY3Option o = (NY3Option)QSpeechProject.Option;
			SetValue(o.VDD, GetValue("Option", "rgpVDD"), ValueType.Integer, true);
			SetValue(o.PlaySpeed, GetValue("Option", "cbxPlayback"), ValueType.Integer, true);
			SetValue(o.PowerOnPlay, GetValue("Option", "rgpPOP"), ValueType.Integer, true);
			SetValue(o.PowerOnLoop, GetValue("Option", "rgpPOL"), ValueType.Integer, true);
			SetValue(o.InternalFeedback, GetValue("Option", "cbxInternalFeedback"), ValueType.Integer, true);
			SetValue(o.SentenceSeq, GetValue("Option", "rgpTwoSentSeq"), ValueType.Integer, true);
			SetValue(o.PlaySpeedFast, GetValue("Option", "rgpFastFreq"), ValueType.Integer, true);
			SetValue(o.POPInterrupt, GetValue("Option", "rgpPOPIR"), ValueType.Integer, true);
			SetValue(o.LVR, GetValue("Option", "rgpLVR"), ValueType.Integer, true);
			SetValue(o.PWM, GetValue("Option", "rgpPWM"), ValueType.Integer, true);
			SetValue(o.AntiNoise, GetValue("Option", "rgpAntiNoiseDebounce"), ValueType.Integer, true);
			SetValue(o.STBFunction, GetValue("Option", "rgpSleepMode"), ValueType.Integer, true);
			// The KeyPressed sub-value is stored after STBFunction itself has been set.
			SetValue(o.STBFunction.KeyPressed, GetValue("Option", "cbxStandByToSleep"), ValueType.Integer, true);
			SetValue(o.PauseResume, GetValue("Option", "rgpPauseResume"), ValueType.Integer, true);
			SetValue(o.TableRandom, GetValue("Option", "rgpTableRandom"), ValueType.Integer, true);
			SetValue(o.OKY1Sentence, GetValue("Option", "rgpOKY128"), ValueType.Integer, true);
			SetValue(o.KeyPriority, GetValue("Option", "rgpFirstLastKey"), ValueType.Integer, true);
			SetValue(o.POPInterrupt_2nd, GetValue("Option", "rgpRetriggerPOP_2nd"), ValueType.Integer, true);
		}

		/// <summary>
		/// Delegates to one helper per pin, in the order OKY1, OKY2, IO1, IO2, IO3.
		/// </summary>
		protected override void SetPin()
		{
			SetOKY1Pin();
			SetOKY2Pin();
			SetIO1Pin();
			SetIO2Pin();
			SetIO3Pin();
		}

		/// <summary>
		/// A second pass over the "Option" section. In each group the sub-field (Signal and
		/// InputPin, or Key) is written before the group's own radio value. InputPin and the SC key
		/// are parsed as Enum; the rest are parsed as Integer.
		/// </summary>
		protected override void SetAfterOption()
		{
			NY3Option o = (NY3Option)QSpeechProject.Option;
			SetValue(o.MotorRecover.Signal, GetValue("Option", "cbxRepositionSignal"), ValueType.Integer, true);
			SetValue(o.MotorRecover.InputPin, GetValue("Option", "cbxSensorInput"), ValueType.Enum, true);
			SetValue(o.MotorRecover, GetValue("Option", "rgpAppType"), ValueType.Integer, true);
			// Unlike the other calls, this SetValue overload also receives the project.
			SetValue(QSpeechProject, o.ToggleOnOff.Key, GetValue("Option", "cbxToggleKey"), ValueType.Integer, true);
			SetValue(o.ToggleOnOff, GetValue("Option", "rgpToggle"), ValueType.Integer, true);
			SetValue(o.SpecialSC.Key, GetValue("Option", "cbxSCSelect"), ValueType.Enum, true);
			SetValue(o.SpecialSC, GetValue("Option", "rgpSC"), ValueType.Integer, true);
			SetValue(o.ModeSwitch.Key, GetValue("Option", "cbxModeSwitchSelect"), ValueType.Integer, true);
			SetValue(o.ModeSwitch, GetValue("Option", "rgpModeSwitch"), ValueType.Integer, true);
		}

		/// <summary>
		/// Builds the first-page PreOKY1 step table from the "OKY1Sentence" section. It returns at
		/// once if the table does not exist or the row count entry is empty.
		/// </summary>
		protected override void SetOKY1Sentence()
		{
			NY3StepTable s = null;
			if (QSpeechProject.Sentences.Items.ContainsKey(StepTableType.PreOKY1)) s = QSpeechProject.Sentences[StepTableType.PreOKY1];
			if (s == null) return;
			string count = GetValue("OKY1Sentence", "sgdOKY1StepTableRowCount");
			if (string.IsNullOrEmpty(count)) return;
			// Rows 1 through count−1 are read: a count of "5" reads Row1 to Row4. A non-numeric
			// count throws FormatException.
			for (int i = 1; i < Convert.ToUInt32(count); i++)
			{
				// The new step inherits the last step's sentence number (0 for an empty table), so
				// by default it continues the current sentence. Once MaxStepCount is reached the
				// method returns, and the OKY1 range at the end is then not read.
				if (QSpeechProject.Sentences[StepTableType.PreOKY1].MaxStepCount > s.Count) QSpeechProject.Sentences.AddStep(s.TableType, s.Count == 0 ? 0 : s[s.Count - 1].SentenceNO);
				else return;
				// The file stores 1-based sentence numbers; subtracting one gives the 0-based
				// number, so "3" becomes 2.
				int sentenceNo = Convert.ToInt32(GetValue("OKY1Sentence", string.Format("Row{0}Sentence", i))) - 1;
				int nextSentenceNo = s[i - 1].SentenceNO;
				// A sentence beyond MaxSentenceCount skips the rest of the row, but the step
				// already added stays with its inherited number.
				if (QSpeechProject.Sentences[StepTableType.PreOKY1].MaxSentenceCount < sentenceNo) continue;
				// If the numbers are equal, the step stays in its sentence. If the file's number
				// is exactly one higher, ModifySentence_Insert_Front starts a new sentence at this
				// step. Any other gap skips the row: with step number 2, a file value of "4" (3)
				// inserts, while "6" (5) is skipped.
				if (nextSentenceNo != sentenceNo)
				{
					if (nextSentenceNo + 1 != sentenceNo) continue;
					QSpeechProject.Sentences.ModifySentence_Insert_Front(s.TableType, s[i - 1], sentenceNo);
				}
				string sectionString = GetValue("OKY1Sentence", string.Format("Row{0}Section", i));
				// An empty Section entry leaves this step without a section, output signals,
				// invert or speed values.
				if (string.IsNullOrEmpty(sectionString)) continue;
				// Digits and the letters V and M are split out, then the digits are zero-padded to
				// three places: "V12" becomes "V012" and "M5" becomes "M005". A label with no
				// digits makes Convert.ToInt32("") throw FormatException.
				string sectionNoString = Regex.Replace(sectionString, @"[^0-9]", string.Empty);
				string sectionLabelString = Regex.Replace(sectionString, @"[^VM]", string.Empty);
				string newSectionstring = string.Format("{0}{1:000}", sectionLabelString, Convert.ToInt32(sectionNoString));
				// Voice sections are matched first. Mute sections match only when Mute.Value is
				// non-zero, and because they are assigned afterwards they win when both match. If
				// several sections match, the last one wins; if none match, Section.Value is left
				// as it was.
				foreach (var section in QSpeechProject.VoiceSection.Items.Where(section => section.Label == newSectionstring)) s[i - 1].Section.Value = section;
				foreach (var section in QSpeechProject.MuteSection.Items.Where(section => (section.Label == newSectionstring) && (section.Mute.Value != 0))) s[i - 1].Section.Value = section;
				// Only pins already present in the step's OutputSignal are set. Each is read from
				// Row{n}{pin}, as Text.
				Dictionary<PinType, string> pinString = new Dictionary<PinType, string>
				{
					{ PinType.OKY1, "OKY1" },
					{ PinType.OKY2, "OKY2" },
					{ PinType.IO1, "IO1" },
					{ PinType.IO2, "IO2" },
					{ PinType.IO3, "IO3" }
				};
				foreach (KeyValuePair<PinType, string> add in pinString)
				{
					if (s[i - 1].OutputSignal.ContainsKey(add.Key)) SetValue(s[i - 1].OutputSignal[add.Key], GetValue("OKY1Sentence", string.Format("Row{0}{1}", i, add.Value)), ValueType.Text, true);
				}
				SetValue(s[i - 1].Invert, GetValue("OKY1Sentence", string.Format("Row{0}Invert", i)), ValueType.Text, true);
				// The row's SampleRate entry is stored in the step's PlaySpeed.
				SetValue(s[i - 1].PlaySpeed, GetValue("OKY1Sentence", string.Format("Row{0}SampleRate", i)), ValueType.Integer, true);
			}
			// An empty entry stores −1; otherwise the number is passed as read.
			string isOKY = GetValue("OKY1Sentence", "cbxRangeOKY1");
			SetValue(QSpeechProject.Pins[PinType.OKY1].Range, isOKY == string.Empty ? -1 : Convert.ToInt32(isOKY));
		}

		/// <summary>
		/// Second-page-independent OKY2 reader, following the same row rules as SetOKY1Sentence. It
		/// returns at the first full step instead of breaking? No: it breaks, then goes on to the
		/// IO and POP entries. Those run even without a PreOKY2 table, but an empty row count
		/// returns before them.
		/// </summary>
		protected override void SetOKY2Sentence()
		{
			NY3StepTable s = null;
			if (QSpeechProject.Sentences.Items.ContainsKey(StepTableType.PreOKY2)) s = QSpeechProject.Sentences[StepTableType.PreOKY2];
			if (s != null)
			{
				string count = GetValue("OKY2Sentence", "sgdOKY2StepTableRowCount");
				if (string.IsNullOrEmpty(count)) return;
				for (int i = 1; i < Convert.ToUInt32(count); i++)
				{
					// A step is added only while the table has room. Once it is full, no further
					// rows are read.
					if (QSpeechProject.Sentences[StepTableType.PreOKY2].MaxStepCount > s.Count) QSpeechProject.Sentences.AddStep(s.TableType, s.Count == 0 ? 0 : s[s.Count - 1].SentenceNO);
					else break;
					int sentenceNo = Convert.ToInt32(GetValue("OKY2Sentence", string.Format("Row{0}Sentence", i))) - 1;
					int nextSentenceNo = s[i - 1].SentenceNO;
					if (QSpeechProject.Sentences[StepTableType.PreOKY2].MaxSentenceCount < sentenceNo) continue;
					if (nextSentenceNo != sentenceNo)
					{
						if (nextSentenceNo + 1 != sentenceNo) continue;
						QSpeechProject.Sentences.ModifySentence_Insert_Front(s.TableType, s[i - 1], sentenceNo);
					}
					string sectionString = GetValue("OKY2Sentence", string.Format("Row{0}Section", i));
					if (string.IsNullOrEmpty(sectionString)) continue;
					string sectionNoString = Regex.Replace(sectionString, @"[^0-9]", string.Empty);
					string sectionLabelString = Regex.Replace(sectionString, @"[^VM]", string.Empty);
					string newSectionstring = string.Format("{0}{1:000}", sectionLabelString, Convert.ToInt32(sectionNoString));
					foreach (var section in QSpeechProject.VoiceSection.Items.Where(section => section.Label == newSectionstring)) s[i - 1].Section.Value = section;
					foreach (var section in QSpeechProject.MuteSection.Items.Where(section => (section.Label == newSectionstring) && (section.Mute.Value != 0))) s[i - 1].Section.Value = section;
					Dictionary<PinType, string> pinString = new Dictionary<PinType, string>
					{
						{ PinType.OKY1, "OKY1" },
						{ PinType.OKY2, "OKY2" },
						{ PinType.IO1, "IO1" },
						{ PinType.IO2, "IO2" },
						{ PinType.IO3, "IO3" }
					};
					foreach (KeyValuePair<PinType, string> add in pinString)
					{
						if (s[i - 1].OutputSignal.ContainsKey(add.Key)) SetValue(s[i - 1].OutputSignal[add.Key], GetValue("OKY2Sentence", string.Format("Row{0}{1}", i, add.Value)), ValueType.Text, true);
					}
					SetValue(s[i - 1].Invert, GetValue("OKY2Sentence", string.Format("Row{0}Invert", i)), ValueType.Text, true);
					SetValue(s[i - 1].PlaySpeed, GetValue("OKY2Sentence", string.Format("Row{0}SampleRate", i)), ValueType.Integer, true);
				}
				string isOKY = GetValue("OKY2Sentence", "cbxRangeOKY2");
				// Here one is subtracted, so "1" gives 0; an empty entry gives −1.
				SetValue(QSpeechProject.Pins[PinType.OKY2].Range, isOKY == string.Empty ? -1 : Convert.ToInt32(isOKY) - 1);
			}

			// For each IO pin present in Pins, the rgp entry sets its range's SentenceType; pins
			// not present are skipped.
			Dictionary<PinType, string> ioRangeString = new Dictionary<PinType, string>
			{
				{ PinType.IO1, "rgpIO1Sentence" },
				{ PinType.IO2, "rgpIO2Sentence" },
				{ PinType.IO3, "rgpIO3Sentence" },
			};
			foreach (KeyValuePair<PinType, string> add in ioRangeString) if (QSpeechProject.Pins.ContainsKey(add.Key)) SetValue(QSpeechProject.Pins[add.Key].Range.SentenceType, GetValue("OKY2Sentence", add.Value), ValueType.Integer, true);
			// Sets the sentence type of the first-page power-on-play sentence.
			SetValue(QSpeechProject.Sentences.POPSentence.SentenceType, GetValue("OKY2Sentence", "rgpPOPSentence"), ValueType.Integer, true);

			// The cbx entries give a 0-based range index: "2" gives 1, and empty gives −1. Each
			// value is read for every pin but applied only if the pin exists.
			Dictionary<PinType, string> ioString = new Dictionary<PinType, string>
			{
				{ PinType.IO1, "cbxIO1Sentence" },
				{ PinType.IO2, "cbxIO2Sentence" },
				{ PinType.IO3, "cbxIO3Sentence" },
			};
			foreach (KeyValuePair<PinType, string> add in ioString)
			{
				string io = GetValue("OKY2Sentence", add.Value);
				if (QSpeechProject.Pins.ContainsKey(add.Key)) SetValue(QSpeechProject.Pins[add.Key].Range, io == string.Empty ? -1 : Convert.ToInt32(io) - 1);
			}
			string isPOP = GetValue("OKY2Sentence", "cbxPOPSentence");
			// The power-on-play sentence uses the same conversion: "1" gives 0, and empty gives
			// −1.
			SetValue(QSpeechProject.Sentences.POPSentence, isPOP == string.Empty ? -1 : Convert.ToInt32(isPOP) - 1);
		}

		protected override void SetIO1Sentence()
		{
			
		}

		/// <summary>
		/// Second-page counterpart of SetOKY1Sentence. It fills Sentences_Page2 from "_2nd" keys
		/// and stores the range in Range_2nd. Sections are still looked up in the project-wide
		/// VoiceSection and MuteSection lists.
		/// </summary>
		protected override void SetOKY1Sentence_2nd()
		{
			NY3StepTable s = null;
			if (QSpeechProject.Sentences_Page2.Items.ContainsKey(StepTableType.PreOKY1)) s = QSpeechProject.Sentences_Page2[StepTableType.PreOKY1];
			if (s == null) return;
			string count = GetValue("OKY1Sentence_2nd", "sgdOKY1StepTableRowCount");
			if (string.IsNullOrEmpty(count)) return;
			for (int i = 1; i < Convert.ToUInt32(count); i++)
			{
				if (QSpeechProject.Sentences_Page2[StepTableType.PreOKY1].MaxStepCount > s.Count) QSpeechProject.Sentences_Page2.AddStep(s.TableType, s.Count == 0 ? 0 : s[s.Count - 1].SentenceNO);
				else return;
				int sentenceNo = Convert.ToInt32(GetValue("OKY1Sentence_2nd", string.Format("Row{0}Sentence", i))) - 1;
				int nextSentenceNo = s[i - 1].SentenceNO;
				if (QSpeechProject.Sentences_Page2[StepTableType.PreOKY1].MaxSentenceCount < sentenceNo) continue;
				if (nextSentenceNo != sentenceNo)
				{
					if (nextSentenceNo + 1 != sentenceNo) continue;
					QSpeechProject.Sentences_Page2.ModifySentence_Insert_Front(s.TableType, s[i - 1], sentenceNo);
				}
				string sectionString = GetValue("OKY1Sentence_2nd", string.Format("Row{0}Section", i));
				if (string.IsNullOrEmpty(sectionString)) continue;
				string sectionNoString = Regex.Replace(sectionString, @"[^0-9]", string.Empty);
				string sectionLabelString = Regex.Replace(sectionString, @"[^VM]", string.Empty);
				string newSectionstring = string.Format("{0}{1:000}", sectionLabelString, Convert.ToInt32(sectionNoString));
				foreach (var section in QSpeechProject.VoiceSection.Items.Where(section => section.Label == newSectionstring)) s[i - 1].Section.Value = section;
				foreach (var section in QSpeechProject.MuteSection.Items.Where(section => (section.Label == newSectionstring) && (section.Mute.Value != 0))) s[i - 1].Section.Value = section;
				// Each pin is checked explicitly, using the same Row{n}{pin} key form as the first
				// page.
				if (s[i - 1].OutputSignal.ContainsKey(PinType.OKY1)) SetValue(s[i - 1].OutputSignal[PinType.OKY1], GetValue("OKY1Sentence_2nd", string.Format("Row{0}OKY1", i)), ValueType.Text, true);
				if (s[i - 1].OutputSignal.ContainsKey(PinType.OKY2)) SetValue(s[i - 1].OutputSignal[PinType.OKY2], GetValue("OKY1Sentence_2nd", string.Format("Row{0}OKY2", i)), ValueType.Text, true);
				if (s[i - 1].OutputSignal.ContainsKey(PinType.IO1)) SetValue(s[i - 1].OutputSignal[PinType.IO1], GetValue("OKY1Sentence_2nd", string.Format("Row{0}IO1", i)), ValueType.Text, true);
				if (s[i - 1].OutputSignal.ContainsKey(PinType.IO2)) SetValue(s[i - 1].OutputSignal[PinType.IO2], GetValue("OKY1Sentence_2nd", string.Format("Row{0}IO2", i)), ValueType.Text, true);
				if (s[i - 1].OutputSignal.ContainsKey(PinType.IO3)) SetValue(s[i - 1].OutputSignal[PinType.IO3], GetValue("OKY1Sentence_2nd", string.Format("Row{0}IO3", i)), ValueType.Text, true);
				SetValue(s[i - 1].Invert, GetValue("OKY1Sentence_2nd", string.Format("Row{0}Invert", i)), ValueType.Text, true);
				SetValue(s[i - 1].PlaySpeed, GetValue("OKY1Sentence_2nd", string.Format("Row{0}SampleRate", i)), ValueType.Integer, true);
			}
			string isOKY = GetValue("OKY1Sentence_2nd", "cbxRangeOKY1_2nd");
			// As on the first page, the OKY1 range value is stored without subtracting one.
			SetValue(QSpeechProject.Pins[PinType.OKY1].Range_2nd, isOKY == string.Empty ? -1 : Convert.ToInt32(isOKY));
		}

		/// <summary>
		/// Second-page counterpart of SetOKY2Sentence. It writes into Sentences_Page2 and the pins'
		/// Range_2nd, and an empty row count likewise returns before the IO and POP entries.
		/// </summary>
		protected override void SetOKY2Sentence_2nd()
		{
			NY3StepTable s = null;
			if (QSpeechProject.Sentences_Page2.Items.ContainsKey(StepTableType.PreOKY2)) s = QSpeechProject.Sentences_Page2[StepTableType.PreOKY2];
			if (s != null)
			{
				string count = GetValue("OKY2Sentence_2nd", "sgdOKY2StepTableRowCount");
				if (string.IsNullOrEmpty(count)) return;
				for (int i = 1; i < Convert.ToUInt32(count); i++)
				{
					if (QSpeechProject.Sentences_Page2[StepTableType.PreOKY2].MaxStepCount > s.Count) QSpeechProject.Sentences_Page2.AddStep(s.TableType, s.Count == 0 ? 0 : s[s.Count - 1].SentenceNO);
					else break;
					int sentenceNo = Convert.ToInt32(GetValue("OKY2Sentence_2nd", string.Format("Row{0}Sentence", i))) - 1;
					int nextSentenceNo = s[i - 1].SentenceNO;
					if (QSpeechProject.Sentences_Page2[StepTableType.PreOKY2].MaxSentenceCount < sentenceNo) continue;
					if (nextSentenceNo != sentenceNo)
					{
						if (nextSentenceNo + 1 != sentenceNo) continue;
						QSpeechProject.Sentences_Page2.ModifySentence_Insert_Front(s.TableType, s[i - 1], sentenceNo);
					}
					string sectionString = GetValue("OKY2Sentence_2nd", string.Format("Row{0}Section", i));
					if (string.IsNullOrEmpty(sectionString)) continue;
					string sectionNoString = Regex.Replace(sectionString, @"[^0-9]", string.Empty);
					string sectionLabelString = Regex.Replace(sectionString, @"[^VM]", string.Empty);
					string newSectionstring = string.Format("{0}{1:000}", sectionLabelString, Convert.ToInt32(sectionNoString));
					foreach (var section in QSpeechProject.VoiceSection.Items.Where(section => section.Label == newSectionstring)) s[i - 1].Section.Value = section;
					foreach (var section in QSpeechProject.MuteSection.Items.Where(section => (section.Label == newSectionstring) && (section.Mute.Value != 0))) s[i - 1].Section.Value = section;
					if (s[i - 1].OutputSignal.ContainsKey(PinType.OKY1)) SetValue(s[i - 1].OutputSignal[PinType.OKY1], GetValue("OKY2Sentence_2nd", string.Format("Row{0}OKY1", i)), ValueType.Text, true);
					if (s[i - 1].OutputSignal.ContainsKey(PinType.OKY2)) SetValue(s[i - 1].OutputSignal[PinType.OKY2], GetValue("OKY2Sentence_2nd", string.Format("Row{0}OKY2", i)), ValueType.Text, true);
					if (s[i - 1].OutputSignal.ContainsKey(PinType.IO1)) SetValue(s[i - 1].OutputSignal[PinType.IO1], GetValue("OKY2Sentence_2nd", string.Format("Row{0}IO1", i)), ValueType.Text, true);
					if (s[i - 1].OutputSignal.ContainsKey(PinType.IO2)) SetValue(s[i - 1].OutputSignal[PinType.IO2], GetValue("OKY2Sentence_2nd", string.Format("Row{0}IO2", i)), ValueType.Text, true);
					if (s[i - 1].OutputSignal.ContainsKey(PinType.IO3)) SetValue(s[i - 1].OutputSignal[PinType.IO3], GetValue("OKY2Sentence_2nd", string.Format("Row{0}IO3", i)), ValueType.Text, true);
					SetValue(s[i - 1].Invert, GetValue("OKY2Sentence_2nd", string.Format("Row{0}Invert", i)), ValueType.Text, true);
					SetValue(s[i - 1].PlaySpeed, GetValue("OKY2Sentence_2nd", string.Format("Row{0}SampleRate", i)), ValueType.Integer, true);
				}
				string isOKY = GetValue("OKY2Sentence_2nd", "cbxRangeOKY2_2nd");
				SetValue(QSpeechProject.Pins[PinType.OKY2].Range_2nd, isOKY == string.Empty ? -1 : Convert.ToInt32(isOKY) - 1);
			}
			// For each IO pin present in Pins, the rgp "_2nd" entry sets the SentenceType of its
			// second-page range.
			if (QSpeechProject.Pins.ContainsKey(PinType.IO1)) SetValue(QSpeechProject.Pins[PinType.IO1].Range_2nd.SentenceType, GetValue("OKY2Sentence_2nd", "rgpIO1Sentence_2nd"), ValueType.Integer, true);
			if (QSpeechProject.Pins.ContainsKey(PinType.IO2)) SetValue(QSpeechProject.Pins[PinType.IO2].Range_2nd.SentenceType, GetValue("OKY2Sentence_2nd", "rgpIO2Sentence_2nd"), ValueType.Integer, true);
			if (QSpeechProject.Pins.ContainsKey(PinType.IO3)) SetValue(QSpeechProject.Pins[PinType.IO3].Range_2nd.SentenceType, GetValue("OKY2Sentence_2nd", "rgpIO3Sentence_2nd"), ValueType.Integer, true);
			SetValue(QSpeechProject.Sentences_Page2.POPSentence.SentenceType, GetValue("OKY2Sentence_2nd", "rgpPOPSentence_2nd"), ValueType.Integer, true);
			// The 1-based combo values become 0-based: "3" gives 2, and empty gives −1.
			string io1 = GetValue("OKY2Sentence_2nd", "cbxIO1Sentence_2nd");
			if (QSpeechProject.Pins.ContainsKey(PinType.IO1)) SetValue(QSpeechProject.Pins[PinType.IO1].Range_2nd, io1 == string.Empty ? -1 : Convert.ToInt32(io1) - 1);
			string io2 = GetValue("OKY2Sentence_2nd", "cbxIO2Sentence_2nd");
			if (QSpeechProject.Pins.ContainsKey(PinType.IO2)) SetValue(QSpeechProject.Pins[PinType.IO2].Range_2nd, io2 == string.Empty ? -1 : Convert.ToInt32(io2) - 1);
			string io3 = GetValue("OKY2Sentence_2nd", "cbxIO3Sentence_2nd");
			if (QSpeechProject.Pins.ContainsKey(PinType.IO3)) SetValue(QSpeechProject.Pins[PinType.IO3].Range_2nd, io3 == string.Empty ? -1 : Convert.ToInt32(io3) - 1);
			string isPOP = GetValue("OKY2Sentence_2nd", "cbxPOPSentence_2nd");
			// The second-page power-on-play sentence uses the same −1 or minus-one conversion.
			SetValue(QSpeechProject.Sentences_Page2.POPSentence, isPOP == string.Empty ? -1 : Convert.ToInt32(isPOP) - 1);
		}

		protected override void SetVoiceSectionMuteLength(int index)
		{
		}
	}
}
