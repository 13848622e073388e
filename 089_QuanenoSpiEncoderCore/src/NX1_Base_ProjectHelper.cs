/*
 * Loads an NX1 project's settings from an XML project document into the wrapped SpiEncoderProject.
 * Global voice, LED strip, MIDI and action options come from elements under "Information", and
 * each section kind is rebuilt from the "Node" children of its element under "Section". Most
 * file-backed loaders follow one pattern: add a section while below Max, apply alignment and
 * padding, resolve the stored path, then retry in a loop. In that loop a missing file raises an
 * exception, and an overridable ...ErrorAction hook may supply a new path or end the loop through
 * its ref arguments. Inherited state links the loaders: ShowMessage, IsNotShowMessageChangePath
 * and LastMessageBox carry the user's dialog choice from one failure to the next, and OnlySave is
 * raised whenever loading changed or normalised data. SetMidiSection only configures Midi sections
 * that already exist, which SetTone creates from the ToneFileSort list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Action;
using Quaneno.Action.Core;
using Quaneno.Audio;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Rules;
using Quaneno.Tools;
using System.IO;
using System.Xml;
using Quaneno.SpiEncoder.Core.Properties;

namespace Quaneno.SpiEncoder.Core
{
	/// <summary>
	/// 新一代Project類別。
	/// </summary>
	public class NX1_Base_ProjectHelper : Abstract_ProjectHelper
	{
		#region Constructors

		/// <summary>
		/// 建構新一代ProjectHelper類別物件。
		/// </summary>
		/// <param name="project">SpiEncoderProject類別物件。</param>
		public NX1_Base_ProjectHelper(SpiEncoderProject project) : base(project)
		{
			
		}
		#endregion

		#region Protected and internal Methods

		/// <summary>
		/// 增加語音區段預設值。
		/// </summary>
		protected internal override void AddVoiceSection()
		{
			// Default voice section for this helper: no name argument, ADPCM, Bandwidth_4000 and
			// Factor_6. Per-section bandwidth and factor can later be replaced from the XML
			// through SetAfterVoiceSectionOption.
			Project.AddVoiceSection(null, VoiceEncodingAlgorithm.ADPCM, VoiceEncodingBandwidth.Bandwidth_4000, VoiceEncodingFactor.Factor_6);
		}

		/// <summary>
		/// 設定語音選項。
		/// </summary>
		/// <param name="xmlDocument">XML文件類別物件。</param>
		protected override void SetVoiceOption(XmlDocument xmlDocument)
		{
			//GlobalVoice
			SetValue(Project.VoiceSection.Option.VoiceConfig, xmlDocument, "Information", "VoiceConfig");

			// A missing or empty element leaves SubbandSilence unchanged. bool.TryParse accepts
			// "True"/"False" in any letter case, so any other text is ignored as well.
			var value = GetValue(xmlDocument, "Information", "VoiceSubbandSilence");
			bool subbandSilence;
			if (!string.IsNullOrEmpty(value) && bool.TryParse(value, out subbandSilence))
				Project.VoiceSection.Option.NX1GlobalVoiceEncodingConfigure.SubbandSilence = subbandSilence;
			// The same out variable is reused for the ADPCM flag. It is read only after a
			// successful TryParse, so a value from the first parse cannot reach ADPCMSilence.
			value = GetValue(xmlDocument, "Information", "VoiceADPCMSilence");
			if (!string.IsNullOrEmpty(value) && bool.TryParse(value, out subbandSilence))
				Project.VoiceSection.Option.NX1GlobalVoiceEncodingConfigure.ADPCMSilence = subbandSilence;
		}

		/// <summary>
		/// 象限燈區段選項。
		/// </summary>
		/// <param name="xmlDocument">XML文件類別物件。</param>
		protected override void SetLEDStripOption(XmlDocument xmlDocument)
		{
			//GlobalLEDStrip
			SetValue(Project.LEDStripSection.Option.LEDStripConfig, xmlDocument, "Information", "LEDStripConfig");

			// The encoding configure objects are replaced, not edited. Each block builds a new
			// object from one parsed value plus the current fields, so every later block sees the
			// earlier updates. Enum.TryParse accepts a member name or numeric text; on failure the
			// old object stays.
			var value = GetValue(xmlDocument, "Information", "SingleStringLEDColorOrder");
			ActionEncodingColorOrder colorOrder;
			if (!string.IsNullOrEmpty(value) && Enum.TryParse(value, out colorOrder))
				Project.LEDStripSection.Option.SingleString = new SingleStringEncodingConfigure(colorOrder);

			// Swaps only the color order and keeps the current LEDPinCounts. This runs before the
			// pin-count block, and that block in turn copies the color order set here.
			value = GetValue(xmlDocument, "Information", "SyncPlayLEDColorOrder");
			if (!string.IsNullOrEmpty(value) && Enum.TryParse(value, out colorOrder))
				Project.LEDStripSection.Option.SyncPlay = new SyncPlayEncodingConfigure(colorOrder, Project.LEDStripSection.Option.SyncPlay.LEDPinCounts);

			// SyncPlayLEDPinCounts is a comma-separated list, and pieces that are not integers are
			// dropped. For example, "4,x,6" yields {4, 6}.
			value = GetValue(xmlDocument, "Information", "SyncPlayLEDPinCounts");
            if (!string.IsNullOrEmpty(value))
			{
                var counts = new List<int>();
                var values = value.Split(',');
                foreach (var _value in values)
                {
                    int count;
                    if (int.TryParse(_value, out count))
                    {
                        counts.Add(count);
                    }
                }
                // The configure is replaced only when at least one count parsed. An all-invalid
                // list such as "x,y" therefore keeps the existing pin counts.
                if (counts.Count != 0)
                    Project.LEDStripSection.Option.SyncPlay = new SyncPlayEncodingConfigure(Project.LEDStripSection.Option.SyncPlay.LEDColorOrder, counts.ToArray());
            }

			// Scrolling text is rebuilt from seven constructor arguments. Each of the following
			// blocks copies the current values and substitutes one parsed value. The sixth
			// argument is passed as null in every rebuild in this method.
			value = GetValue(xmlDocument, "Information", "ScrollingTextLEDColorOrder");
			if (!string.IsNullOrEmpty(value) && Enum.TryParse(value, out colorOrder))
				Project.LEDStripSection.Option.ScrollingText = new ScrollingTextEncodingConfigure(colorOrder, Project.LEDStripSection.Option.ScrollingText.MatrixFormat, Project.LEDStripSection.Option.ScrollingText.MatrixUnit, Project.LEDStripSection.Option.ScrollingText.LEDWidth, Project.LEDStripSection.Option.ScrollingText.LEDLength, null, Project.LEDStripSection.Option.ScrollingText.MatrixRotate);

			// MatrixFormat and MatrixRotate parse as enum names or numbers. Unparseable text keeps
			// the current scrolling-text object.
			MatrixFormat matrixFormat;
			value = GetValue(xmlDocument, "Information", "ScrollingTextMatrixFormat");
			if (!string.IsNullOrEmpty(value) && Enum.TryParse(value, out matrixFormat))
				Project.LEDStripSection.Option.ScrollingText = new ScrollingTextEncodingConfigure(Project.LEDStripSection.Option.ScrollingText.LEDColorOrder, matrixFormat, Project.LEDStripSection.Option.ScrollingText.MatrixUnit, Project.LEDStripSection.Option.ScrollingText.LEDWidth, Project.LEDStripSection.Option.ScrollingText.LEDLength, null, Project.LEDStripSection.Option.ScrollingText.MatrixRotate);

			// Matrix unit parses as a byte, so text outside 0..255 fails and is ignored. The
			// 8-or-16 rule is enforced after all scrolling-text fields are read.
			byte matrixUnit;
			value = GetValue(xmlDocument, "Information", "ScrollingTextMatrixUnit");
			if (!string.IsNullOrEmpty(value) && byte.TryParse(value, out matrixUnit))
				Project.LEDStripSection.Option.ScrollingText = new ScrollingTextEncodingConfigure(Project.LEDStripSection.Option.ScrollingText.LEDColorOrder, Project.LEDStripSection.Option.ScrollingText.MatrixFormat, matrixUnit, Project.LEDStripSection.Option.ScrollingText.LEDWidth, Project.LEDStripSection.Option.ScrollingText.LEDLength, null, Project.LEDStripSection.Option.ScrollingText.MatrixRotate);

			// Width and length are ushort, so negative text or text above 65535 fails TryParse and
			// keeps the current value until the normalisation below.
			ushort width;
			value = GetValue(xmlDocument, "Information", "ScrollingTextLEDWidth");
			if (!string.IsNullOrEmpty(value) && ushort.TryParse(value, out width))
				Project.LEDStripSection.Option.ScrollingText = new ScrollingTextEncodingConfigure(Project.LEDStripSection.Option.ScrollingText.LEDColorOrder, Project.LEDStripSection.Option.ScrollingText.MatrixFormat, Project.LEDStripSection.Option.ScrollingText.MatrixUnit, width, Project.LEDStripSection.Option.ScrollingText.LEDLength, null, Project.LEDStripSection.Option.ScrollingText.MatrixRotate);

			ushort length;
			value = GetValue(xmlDocument, "Information", "ScrollingTextLEDLength");
			if (!string.IsNullOrEmpty(value) && ushort.TryParse(value, out length))
				Project.LEDStripSection.Option.ScrollingText = new ScrollingTextEncodingConfigure(Project.LEDStripSection.Option.ScrollingText.LEDColorOrder, Project.LEDStripSection.Option.ScrollingText.MatrixFormat, Project.LEDStripSection.Option.ScrollingText.MatrixUnit, Project.LEDStripSection.Option.ScrollingText.LEDWidth, length, null, Project.LEDStripSection.Option.ScrollingText.MatrixRotate);

			MatrixRotate matrixRotate;
			value = GetValue(xmlDocument, "Information", "ScrollingTextMatrixRotate");
			if (!string.IsNullOrEmpty(value) && Enum.TryParse(value, out matrixRotate))
				Project.LEDStripSection.Option.ScrollingText = new ScrollingTextEncodingConfigure(Project.LEDStripSection.Option.ScrollingText.LEDColorOrder, Project.LEDStripSection.Option.ScrollingText.MatrixFormat, Project.LEDStripSection.Option.ScrollingText.MatrixUnit, Project.LEDStripSection.Option.ScrollingText.LEDWidth, Project.LEDStripSection.Option.ScrollingText.LEDLength, null, matrixRotate);

			// This normalises the scrolling-text values. The unit must be 8 or 16, otherwise 8 is
			// used. Width and length must be non-zero multiples of the normalised unit, otherwise
			// they become one unit. Example: unit 12, width 40 and length 20 give unit 8, width 40
			// (40 % 8 = 0) and length 8 (20 % 8 = 4).
			matrixUnit = Project.LEDStripSection.Option.ScrollingText.MatrixUnit;
			if ((new int[] { 8, 16 }.All(item => item != Project.LEDStripSection.Option.ScrollingText.MatrixUnit)))
				matrixUnit = 8;
			width = Project.LEDStripSection.Option.ScrollingText.LEDWidth;
			// The explicit width == 0 test is needed because 0 % unit is 0 and would otherwise
			// pass the multiple check. The same holds for length below.
			if (width % matrixUnit != 0 || width == 0)
				width = matrixUnit;
			length = Project.LEDStripSection.Option.ScrollingText.LEDLength;
			if (length % matrixUnit != 0 || length == 0)
				length = matrixUnit;
			// The object is rebuilt only when normalisation changed the unit, width or length.
			// Only then is OnlySave raised, so values that were already valid do not mark the
			// project.
			if (Project.LEDStripSection.Option.ScrollingText.MatrixUnit != matrixUnit || Project.LEDStripSection.Option.ScrollingText.LEDWidth != width || Project.LEDStripSection.Option.ScrollingText.LEDLength != length)
			{
				Project.LEDStripSection.Option.ScrollingText = new ScrollingTextEncodingConfigure(Project.LEDStripSection.Option.ScrollingText.LEDColorOrder, Project.LEDStripSection.Option.ScrollingText.MatrixFormat, matrixUnit, width, length, null, Project.LEDStripSection.Option.ScrollingText.MatrixRotate);
                OnlySave = true;
            }
				

			// POV pendulum settings use the same copy-and-replace pattern over seven arguments.
			// LEDPinCount and LEDCount parse as int and Resolution as byte, and this method checks
			// no further range.
			value = GetValue(xmlDocument, "Information", "POVPendulumLEDColorOrder");
			if (!string.IsNullOrEmpty(value) && Enum.TryParse(value, out colorOrder))
				Project.LEDStripSection.Option.POVPendulum = new POVPendulumEncodingConfigure(colorOrder, Project.LEDStripSection.Option.POVPendulum.LEDPinCount, Project.LEDStripSection.Option.POVPendulum.LEDCount, Project.LEDStripSection.Option.POVPendulum.Resolution, Project.LEDStripSection.Option.POVPendulum.Polarity, null, Project.LEDStripSection.Option.POVPendulum.LEDSequence);

			int ledPinCount;
			value = GetValue(xmlDocument, "Information", "POVPendulumLEDPinCount");
			if (!string.IsNullOrEmpty(value) && int.TryParse(value, out ledPinCount))
				Project.LEDStripSection.Option.POVPendulum = new POVPendulumEncodingConfigure(Project.LEDStripSection.Option.POVPendulum.LEDColorOrder, ledPinCount, Project.LEDStripSection.Option.POVPendulum.LEDCount, Project.LEDStripSection.Option.POVPendulum.Resolution, Project.LEDStripSection.Option.POVPendulum.Polarity, null, Project.LEDStripSection.Option.POVPendulum.LEDSequence);

			int ledCount;
			value = GetValue(xmlDocument, "Information", "POVPendulumLEDCount");
			if (!string.IsNullOrEmpty(value) && int.TryParse(value, out ledCount))
				Project.LEDStripSection.Option.POVPendulum = new POVPendulumEncodingConfigure(Project.LEDStripSection.Option.POVPendulum.LEDColorOrder, Project.LEDStripSection.Option.POVPendulum.LEDPinCount, ledCount, Project.LEDStripSection.Option.POVPendulum.Resolution, Project.LEDStripSection.Option.POVPendulum.Polarity, null, Project.LEDStripSection.Option.POVPendulum.LEDSequence);

			Byte resolution;
			value = GetValue(xmlDocument, "Information", "POVPendulumResolution");
			if (!string.IsNullOrEmpty(value) && Byte.TryParse(value, out resolution))
				Project.LEDStripSection.Option.POVPendulum = new POVPendulumEncodingConfigure(Project.LEDStripSection.Option.POVPendulum.LEDColorOrder, Project.LEDStripSection.Option.POVPendulum.LEDPinCount, Project.LEDStripSection.Option.POVPendulum.LEDCount, resolution, Project.LEDStripSection.Option.POVPendulum.Polarity, null, Project.LEDStripSection.Option.POVPendulum.LEDSequence);

			// Polarity and LED sequence parse as enum names or numbers. Unparseable text keeps the
			// current pendulum configure.
			PendulumPolarity polarity;
			value = GetValue(xmlDocument, "Information", "POVPendulumPolarity");
			if (!string.IsNullOrEmpty(value) && Enum.TryParse(value, out polarity))
				Project.LEDStripSection.Option.POVPendulum = new POVPendulumEncodingConfigure(Project.LEDStripSection.Option.POVPendulum.LEDColorOrder, Project.LEDStripSection.Option.POVPendulum.LEDPinCount, Project.LEDStripSection.Option.POVPendulum.LEDCount, Project.LEDStripSection.Option.POVPendulum.Resolution, polarity, null, Project.LEDStripSection.Option.POVPendulum.LEDSequence);

			Sequence ledSequence;
			value = GetValue(xmlDocument, "Information", "POVPendulumLEDSequence");
			if (!string.IsNullOrEmpty(value) && Enum.TryParse(value, out ledSequence))
				Project.LEDStripSection.Option.POVPendulum = new POVPendulumEncodingConfigure(Project.LEDStripSection.Option.POVPendulum.LEDColorOrder, Project.LEDStripSection.Option.POVPendulum.LEDPinCount, Project.LEDStripSection.Option.POVPendulum.LEDCount, Project.LEDStripSection.Option.POVPendulum.Resolution, Project.LEDStripSection.Option.POVPendulum.Polarity, null, ledSequence);
		}

		/// <summary>
		/// 設定Midi選項。
		/// </summary>
		/// <param name="xmlDocument">XML文件類別物件。</param>
		protected override void SetMidiOption(XmlDocument xmlDocument)
		{
			// Chip options are taken from the NX1 entry of Project.Info.Options. If that entry is
			// absent, or is not an NX1InformationOption, the `as` cast leaves null and nothing
			// below is read.
			NX1InformationOption nx1InformationOption = null;

			if (Project.Info.Options.ContainsKey(ChipSeries.NX1))
				nx1InformationOption = Project.Info.Options[ChipSeries.NX1] as NX1InformationOption;

			if (nx1InformationOption != null)
			{
				// DemoBody and ToneFileConfig are applied only when the NX1 option entry exists,
				// even though MaskRomBody and ToneFile.MIDIConfig are not stored in that entry.
				SetValue(Project.Info.MaskRomBody, xmlDocument, "Information", "DemoBody");
				
				SetValue(nx1InformationOption.HighClockFrequency, xmlDocument, "Information", "SystemClock");
				SetValue(nx1InformationOption.SPIAccessMode, xmlDocument, "Information", "SPIAccessMode");

				//MidiSetOption
				SetValue(Project.ToneFile.MIDIConfig, xmlDocument, "Information", "ToneFileConfig");
			}
		}

		/// <summary>
		/// 序列環境變數設定之前Midi選項。
		/// </summary>
		/// <param name="section">Midi_Section區段類別物件。</param>
		/// <param name="xmlNode">XML節點物件（Node）。</param>
		protected internal void SetBeforeMidiOption(Midi_Section section, XmlElement xmlNode)
		{
			//MIDI
			var value = GetValue("alignment", xmlNode);
			// Alignment from the node is applied only when it parses and does not exceed the
			// section's MaxAlignment; otherwise the section keeps its current value. Padding
			// follows the same rule against MaxPadding, and the other SetBefore... readers repeat
			// the pair.
			int alignment;
			if (!string.IsNullOrEmpty(value) && int.TryParse(value, out alignment) && alignment <= section.MaxAlignment.Value)
			{
				section.Alignment.Value = alignment;
			}
			value = GetValue("padding", xmlNode);
			int padding;
			if (!string.IsNullOrEmpty(value) && int.TryParse(value, out padding) && padding <= section.MaxPadding.Value)
			{
				section.Padding.Value = padding;
			}
		}

		/// <summary>
		/// 設定動作選項。
		/// </summary>
		/// <param name="xmlDocument">XML文件類別物件。</param>
		protected override void SetActionOption(XmlDocument xmlDocument)
		{
			//TimeBase
			SetValue(Project.ActionSection.TimeBase, xmlDocument, "Information", "TimeBase");

			//FrameRate
			var value = GetValue(xmlDocument, "Information", "FrameRate");
			// TimeBase is set before this check because a missing or non-integer FrameRate returns
			// early. FrameRate is the last setting, so the early return skips nothing else.
			int frameRate;
			if (string.IsNullOrEmpty(value) || !int.TryParse(value, out frameRate))
				return;
			Project.ActionSection.FrameRate.Value = frameRate;
		}

		/// <summary>
		/// 序列環境變數設定之前語音區段選項。
		/// </summary>
		/// <param name="section">Voice_Section區段類別物件。</param>
		/// <param name="xmlNode">XML節點物件（Node）。</param>
		protected internal override void SetBeforeVoiceSectionOption(Voice_Section section, XmlElement xmlNode)
		{
			// A section without an NX1 option is left untouched, including its noiseFilter,
			// optimizer and mark values.
			var nx1Option = section.Options.GetOption<NX1Option>();
			
			if (nx1Option == null)
				return;
			
			// SetAfterVoiceSectionOption tests the algorithm set here against
			// NX1_SUPPORT_LOOP_ALGORITHM to pick a default Loop value when the node has no loop
			// attribute.
			SetValue(nx1Option.Algorithm, "algorithm", xmlNode);

			// bool.TryParse returns false for null or absent text, so a missing attribute leaves
			// NoiseFilter as it was. The same applies to mark below.
			var value = GetValue("noiseFilter", xmlNode);
			bool bValue;
			if (bool.TryParse(value, out bValue))
				section.NoiseFilter.Value = bValue;
			
			SetValue(section.Optimizer, "optimizer", xmlNode);

			value = GetValue("mark", xmlNode);
			if (bool.TryParse(value, out bValue))
				section.Mark.Value = bValue;


		}

		/// <summary>
		/// 序列環境變數設定之後語音區段選項。
		/// </summary>
		/// <param name="section">Voice_Section區段類別物件。</param>
		/// <param name="xmlNode">XML節點物件（Node）。</param>
		/// <param name="product">ProductVersion類別物件。</param>
		protected internal override void SetAfterVoiceSectionOption(Voice_Section section, XmlElement xmlNode, ProductVersion product)
		{
			// Reads the NX1 option through the Options indexer. A result that is not an NX1Option
			// ends the method before bandwidth, factor, loop, QIO, alignment or padding are
			// touched.
			var nx1Option = section.Options[ChipSeries.NX1] as NX1Option;

			if (nx1Option == null)
				return;

			SetValue(nx1Option.SubbandBandwidth, "bandwidth", xmlNode);

			SetValue(nx1Option.Factor, "factor", xmlNode);

			// An explicit loop attribute wins. Without one, Loop is derived only for algorithms
			// listed in NX1_SUPPORT_LOOP_ALGORITHM, and it is true only when product compares
			// equal to 1, 60. A null product makes the ?. expression null, which is not equal to
			// 0, so Loop becomes false. Other algorithms keep their current Loop.
			var value = GetValue("loop", xmlNode);
			bool bValue;
			if (bool.TryParse(value, out bValue))
				section.Loop.Value = bValue;
			else if (Factory.EncodeFactory.NX1_SUPPORT_LOOP_ALGORITHM.Any(algorithm => algorithm == nx1Option.Algorithm.Value))
				section.Loop.Value = (product?.CompareTo(1, 60) == 0);
			// && binds tighter than ||, so QIO is forced to ChMode0 when qio parses as false, or
			// when qioNumber is the text "Disable" whatever qio says. Example: qio="true" with
			// qioNumber="Disable" still gives ChMode0. Any other case applies qioNumber through
			// SetValue.
			value = GetValue("qio", xmlNode);
			if (bool.TryParse(value, out bValue) && !bValue || GetValue("qioNumber", xmlNode) == "Disable")
				section.QIONumber.Value = ChModeTypes.ChMode0;
			else
			{
				SetValue(section.QIONumber, "qioNumber", xmlNode);
			}

			// Alignment and padding are applied last here, after bandwidth, factor, loop and QIO,
			// with the same Max checks as the other section option readers.
			value = GetValue("alignment", xmlNode);
			int alignment;
			if (!string.IsNullOrEmpty(value) && int.TryParse(value, out alignment) && alignment <= section.MaxAlignment.Value)
			{
				section.Alignment.Value = alignment;
			}
			value = GetValue("padding", xmlNode);
			int padding;
			if (!string.IsNullOrEmpty(value) && int.TryParse(value, out padding) && padding <= section.MaxPadding.Value)
			{
				section.Padding.Value = padding;
			}
		}

		/// <summary>
		/// 序列環境變數設定之前(通用)使用者定義區段選項。
		/// </summary>
		/// <param name="section">Abstract_UserDefined_Section＜UserDefined_Section＞區段類別物件。</param>
		/// <param name="xmlNode">XML節點物件（Node）。</param>
		protected internal void SetBeforeUserDefinedSectionOption(Abstract_UserDefined_Section<UserDefined_Section> section, XmlElement xmlNode)
		{
			//UserDefined
			var value = GetValue("alignment", xmlNode);
			// Applies the same acceptance rule as the MIDI reader: the value must parse as an int
			// and be at most the section's maximum, or the current value stays.
			int alignment;
			if (!string.IsNullOrEmpty(value) && int.TryParse(value, out alignment) && alignment <= section.MaxAlignment.Value)
			{
				section.Alignment.Value = alignment;
			}
			value = GetValue("padding", xmlNode);
			int padding;
			if (!string.IsNullOrEmpty(value) && int.TryParse(value, out padding) && padding <= section.MaxPadding.Value)
			{
				section.Padding.Value = padding;
			}
		}

		/// <summary>
		/// 序列環境變數設定之前凌通喉語音辨識區段選項。
		/// </summary>
		/// <param name="section">CyberonVoiceRecognition_Section區段類別物件。</param>
		/// <param name="xmlNode">XML節點物件（Node）。</param>
		protected internal void SetBeforeCyberonVoiceRecognitionSectionOption(CyberonVoiceRecognition_Section section, XmlElement xmlNode)
		{
			//CyberonVoiceRecognition
			var value = GetValue("alignment", xmlNode);
			// Voice recognition sections use a stricter alignment rule: besides the Max check, the
			// value must be at least 4 and a multiple of 4. Example: 6 is rejected (6 % 4 = 2),
			// while 8 is accepted when MaxAlignment is 8 or more.
			int alignment;
			if (!string.IsNullOrEmpty(value) && int.TryParse(value, out alignment) && alignment <= section.MaxAlignment.Value && alignment >= 4 && (alignment % 4 == 0))
			{
				section.Alignment.Value = alignment;
			}
			value = GetValue("padding", xmlNode);
			int padding;
			if (!string.IsNullOrEmpty(value) && int.TryParse(value, out padding) && padding <= section.MaxPadding.Value)
			{
				section.Padding.Value = padding;
			}

			// VRAdapt is set through the shared SetValue helper after alignment and padding.
			SetValue(section.VRAdapt, "vradapt", xmlNode);
		}

		/// <summary>
		/// 序列環境變數設定之前記錄區段選項。
		/// </summary>
		/// <param name="section">Abstract_VirtualUserDefined_Section＜Record_Section＞區段類別物件。</param>
		/// <param name="xmlNode">XML節點物件（Node）。</param>
		protected internal void SetBeforeRecordSectionOption(Abstract_VirtualUserDefined_Section<Record_Section> section, XmlElement xmlNode)
		{
			//UserDefined
			var value = GetValue("alignment", xmlNode);
			int alignment;
			if (!string.IsNullOrEmpty(value) && int.TryParse(value, out alignment) && alignment <= section.MaxAlignment.Value)
			{
				section.Alignment.Value = alignment;
			}
			value = GetValue("padding", xmlNode);
			int padding;
			if (!string.IsNullOrEmpty(value) && int.TryParse(value, out padding) && padding <= section.MaxPadding.Value)
			{
				section.Padding.Value = padding;
			}

			// romsize sets the size of placeholder resource data: ResourceData becomes romSize
			// bytes all set to 0xFF, so romsize 3 gives FF FF FF. Zero gives an empty array, and a
			// negative number makes Enumerable.Repeat throw ArgumentOutOfRangeException.
			value = GetValue("romsize", xmlNode);
			int romSize;
			if (!string.IsNullOrEmpty(value) && int.TryParse(value, out romSize))
				section.ResourceData = Enumerable.Repeat<byte>(0xFF, romSize).ToArray();
		}

		/// <summary>
		/// 序列環境變數設定之前內建文字區段選項。
		/// </summary>
		/// <param name="section">Abstract_UserDefined_Section＜LEDString_Section＞區段類別物件。</param>
		/// <param name="xmlNode">XML節點物件（Node）。</param>
		protected internal void SetBeforeLEDStringSectionOption(Abstract_UserDefined_Section<LEDString_Section> section, XmlElement xmlNode)
		{
			//LEDString
			var value = GetValue("alignment", xmlNode);
			// LED string sections read only alignment and padding, under the same Max rules as the
			// user-defined reader.
			int alignment;
			if (!string.IsNullOrEmpty(value) && int.TryParse(value, out alignment) && alignment <= section.MaxAlignment.Value)
			{
				section.Alignment.Value = alignment;
			}
			value = GetValue("padding", xmlNode);
			int padding;
			if (!string.IsNullOrEmpty(value) && int.TryParse(value, out padding) && padding <= section.MaxPadding.Value)
			{
				section.Padding.Value = padding;
			}
		}

		/// <summary>
		/// 序列環境變數設定之前語音表列區段選項。
		/// </summary>
		/// <param name="section">Abstract_VirtualUserDefined_Section＜VoiceTag_Section＞區段類別物件。</param>
		/// <param name="xmlNode">XML節點物件（Node）。</param>
		protected internal void SetBeforeVoiceTagSectionOption(Abstract_VirtualUserDefined_Section<VoiceTag_Section> section, XmlElement xmlNode)
		{
			//VoiceTag
			var value = GetValue("alignment", xmlNode);
			int alignment;
			if (!string.IsNullOrEmpty(value) && int.TryParse(value, out alignment) && alignment <= section.MaxAlignment.Value)
			{
				section.Alignment.Value = alignment;
			}
			value = GetValue("padding", xmlNode);
			int padding;
			if (!string.IsNullOrEmpty(value) && int.TryParse(value, out padding) && padding <= section.MaxPadding.Value)
			{
				section.Padding.Value = padding;
			}

			// Uses the same placeholder rule as the record reader: when romsize parses as an int,
			// ResourceData is replaced by that many 0xFF bytes.
			value = GetValue("romsize", xmlNode);
			int romSize;
			if (!string.IsNullOrEmpty(value) && int.TryParse(value, out romSize))
				section.ResourceData = Enumerable.Repeat<byte>(0xFF, romSize).ToArray();
		}

		/// <summary>
		/// 序列環境變數設定之前專用空間區段選項。
		/// </summary>
		/// <param name="section">Abstract_UserDefined_Section＜Reserved_Section＞區段類別物件。</param>
		/// <param name="xmlNode">XML節點物件（Node）。</param>
		protected internal void SetBeforeReservedSectionOption(Abstract_UserDefined_Section<Reserved_Section> section, XmlElement xmlNode)
		{
			//Reserved
			var value = GetValue("alignment", xmlNode);
			// Reserved sections read only alignment and padding; their file path is handled by
			// SetReservedSections.
			int alignment;
			if (!string.IsNullOrEmpty(value) && int.TryParse(value, out alignment) && alignment <= section.MaxAlignment.Value)
			{
				section.Alignment.Value = alignment;
			}
			value = GetValue("padding", xmlNode);
			int padding;
			if (!string.IsNullOrEmpty(value) && int.TryParse(value, out padding) && padding <= section.MaxPadding.Value)
			{
				section.Padding.Value = padding;
			}
		}

		/// <summary>
		/// 設定音色檔實例。
		/// </summary>
		/// <param name="xmlDocument">XML文件類別物件。</param>
		protected override void SetTone(XmlDocument xmlDocument)
		{
			//ToneFile
			XmlElement node = GetXmlElement(xmlDocument.DocumentElement, "Information", "ToneFile");
			// A missing ToneFile element yields an empty path. That path takes the else branch at
			// the end and clears Project.ToneFile.Value.
			var filePath = node != null ? GetValue("text", node) : string.Empty;
			bool isSetPathname;
			// pathRelatively defaults to false when the element or attribute is missing or
			// unparseable. False is the case in which the stored path is re-resolved against
			// BasePath below.
			if (!bool.TryParse(node != null ? GetValue("pathRelatively", node) : "false", out isSetPathname))
				isSetPathname = false;
			// songFileBackground is compared with the tone file that is finally chosen after the
			// retry loop; a difference raises OnlySave.
			var reSongFile = node != null ? GetValue("songFileBackground", node) : null;
			//AgeStamp
			XmlElement element = GetXmlElement(xmlDocument.DocumentElement, "Information", "ToneFileAgeStamp");
			// The age stamp is stored as DateTime ticks, and empty text or 0 falls back to
			// DateTime.Now. Convert.ToInt64 throws on non-numeric text, and this call is outside
			// any try block.
			var ageStampText = element != null ? GetValue("text", element) : string.Empty;
			var reAgeStamp = !string.IsNullOrEmpty(ageStampText) && Convert.ToInt64(ageStampText) != 0 ? new DateTime(Convert.ToInt64(ageStampText)) : DateTime.Now;
			var isSetAgeStamp = true;
			if (!string.IsNullOrEmpty(filePath))
			{
				// When BasePath is set and the path was not marked pathRelatively, the path is
				// first made relative to BasePath. ConvertToAbsoluteURL then combines that result
				// with the local file path of the XML document's BaseURI.
				if (!string.IsNullOrEmpty(BasePath) && !isSetPathname)//相對
				{
					var path = ProjectFactory.GetRelativePath(BasePath, filePath);
					filePath = ProjectFactory.ConvertToAbsoluteURL(new Uri(xmlDocument.BaseURI).LocalPath, path);
				}
				// newFilePath stays empty until the first failure. After that it holds the path to
				// test, which an overriding error hook can change through its ref argument.
				var newFilePath = string.Empty;
				var isDone = false;
				var isNotShowMessage = false;
				// In this retry loop, each pass either loads the file and sets isDone, or fails so
				// that ToneErrorAction can adjust newFilePath/filePath or set isDone. The base
				// ToneErrorAction does nothing. When ShowMessage is false, the first failure sets
				// isNotShowMessage and the check at the loop's end leaves it.
				while (!isDone)
				{
					SaveMouse();
					try
					{
						// A missing file is turned into an E0002 exception so the outer catch
						// handles it like any other failure. newFilePath is set to the current
						// path first, so later passes test that value.
						if (!File.Exists(!string.IsNullOrEmpty(newFilePath) ? newFilePath : filePath))
						{
							newFilePath = filePath;
							throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0002, Path.GetFileName(newFilePath)));
						}
						SaveMouse();
						MouseWait();
						//更新讀檔名稱
						var oldSongFilePath = Project.ToneFile.Value;
						var songFilePath = newFilePath != string.Empty ? newFilePath : filePath;
						// isSucFirstToneFile tells the age-stamp check below whether the new file
						// was accepted; the inner catch clears it.
						var isSucFirstToneFile = true;
						try
						{
							// Any exception from this support check or from the section setup
							// below goes to the inner catch, which rolls back. The outer loop
							// still ends, because isDone is set after that catch.
							EncodeFactory.IsSupportToneFile(songFilePath, ChipSeries.NX1);
							// An empty key acts as a "no tone file" placeholder in the list. It is
							// removed before the real path is added, and the path is added only if
							// it is not already listed.
							if (Project.ToneFile.List.ContainsKey(string.Empty))
								Project.ToneFile.List.Remove(string.Empty);
							if (!Project.ToneFile.List.ContainsKey(songFilePath))
								Project.ToneFile.List.Add(songFilePath, new BaseOption<ToneFileInfo>(new ToneFileInfo(songFilePath), true));
							Project.ToneFile.Value = songFilePath;
							Project.ToneFile.Sort();
							element = GetXmlElement(xmlDocument.DocumentElement, "Information", "ToneFileSort");
							// ToneFileSort holds a comma-separated list of original MIDI indices.
							// An empty or missing value splits into one empty string, which fails
							// int.TryParse, so no sections are added and the count check below
							// compares against 1.
							var sortValueArray = (element != null ? GetValue("text", element) : string.Empty).Split(',');
							// Midi sections are created here only when there is no OnValueChange
							// rule for ItemType.ToneFile; a null RuleTable also counts as
							// NullRule. Parsing stops at the first non-integer, so "3,5,x,7"
							// creates sections only for 3 and 5.
							if ((Project.RuleTable?.GetOnValueChangeRule(ItemType.ToneFile) ?? new NullRule()) is NullRule)
							{
								foreach (var arrayItem in sortValueArray)
								{
									int index;
									if (!int.TryParse(arrayItem, out index))
										break;
									// Section names here are the plain index, e.g. "7", whereas
									// SetMidiSections names them "M{0:D3}", e.g. "M007".
									Project.AddMidiSection(string.Format("{0}", index), 0x00, new byte[] { }, index);
								}
							}
							// Reordering is attempted only when the section count equals the
							// number of listed indices. The first pass checks whether each
							// section's OriginalIndex already matches its list position. A
							// non-integer entry stops that check early and leaves sValue true.
							if (Project.MidiSection.Items.Count == sortValueArray.Length)
							{
								var sValue = true;
								for (var i = 0; i < Project.MidiSection.Items.Count; i++)
								{
									int index;
									if (!int.TryParse(sortValueArray[i], out index))
										break;
									if (Project.MidiSection.Items[i].OriginalIndex != index)
									{
										sValue = false;
										break;
									}
								}
								if (!sValue)
								{
									// For each mismatched position i, the item whose OriginalIndex
									// equals the listed index is passed to ModifyMidiSection with
									// i. Example: list "1,0" with sections in original order 0,1
									// gives position 0 the section with OriginalIndex 1. Items are
									// re-read on every step, so earlier modifications affect later
									// lookups.
									for (var i = 0; i < sortValueArray.Length; i++)
									{
										int index;
										if (!int.TryParse(sortValueArray[i], out index))
											break;
										if (Project.MidiSection.Items[i].OriginalIndex != index)
										{
											foreach (var item in Project.MidiSection.Items)
											{
												if (item.OriginalIndex == index)
												{
													Project.ModifyMidiSection(i, item);
													break;
												}
											}
										}
									}
								}
							}
						}
						catch (Exception aex)
						{
							// The rollback drops the rejected path and re-adds the empty
							// placeholder if the previous value was empty. It then restores the
							// previous value and re-sorts. isSucFirstToneFile turns false, so the
							// age-stamp check below is skipped.
							isSucFirstToneFile = false;
							if (Project.ToneFile.List.ContainsKey(songFilePath))
								Project.ToneFile.List.Remove(songFilePath);
							if (oldSongFilePath == string.Empty && !Project.ToneFile.List.ContainsKey(oldSongFilePath))
								Project.ToneFile.List.Add(oldSongFilePath, new BaseOption<ToneFileInfo>(new ToneFileInfo(string.Empty), true));
							Project.ToneFile.Value = oldSongFilePath;
							Project.ToneFile.Sort();
							// This dialog handling is shared by every catch in this class. When
							// IsNotShowMessageChangePath is already set, the remembered
							// LastMessageBox is reused and no dialog is shown; otherwise the error
							// message is displayed. Without ShowMessage no dialog appears and
							// isNotShowMessage is set instead.
							var result = 0;
							if (ShowMessage)
								result = IsNotShowMessageChangePath ? LastMessageBox : ErrorMessageBoxShow(aex.Message);
							else
								isNotShowMessage = true;
							// A No or Cancel answer is latched into IsNotShowMessageChangePath.
							// Later failures in every loader then reuse that answer instead of
							// asking again.
							if (ShowMessage && !IsNotShowMessageChangePath)
								IsNotShowMessageChangePath = result == NoMessageBox || result == CancelMessageBox;
							LastMessageBox = result;
							// Once Cancel has been latched, SetMidiSections still creates Midi
							// sections from ToneFileSort, even though the new tone file was not
							// accepted.
							if (ShowMessage && IsNotShowMessageChangePath && LastMessageBox == CancelMessageBox)
							{
								//重跑序列Midi節點
								SetMidiSections(xmlDocument);
							}
						}
						//更新讀檔名稱結束
						LoadMouse();
						//檢查時戳是否大於兩秒
						if (isSetAgeStamp && isSucFirstToneFile && !string.IsNullOrEmpty(Project.ToneFile.Value) && File.Exists(Project.ToneFile.Value))
						{
							// The tone file's last write time is compared with the stored ticks. A
							// difference of 2 s or more in either direction raises OnlySave and
							// shows the W0009/I0005 prompt. A true answer clears isSetAgeStamp so
							// the check is not repeated.
							if (Math.Abs(new TimeSpan(File.GetLastWriteTime(Project.ToneFile.Value).Ticks - reAgeStamp.Ticks).TotalSeconds) >= 2)
							{
								if (MessageBoxShow(new[] { ErrorCode.W0009, ErrorCode.I0005 }))
								{
									isSetAgeStamp = false;
								}
								OnlySave = true;
							}
						}
						// This is reached after a successful load and also after an inner-catch
						// rollback, so an existing but rejected file is not retried.
						isDone = true;
					}
					catch (Exception ex)
					{
						// The outer catch is reached for a missing file (E0002) or for any
						// exception thrown outside the inner try, such as by the mouse helpers.
						LoadMouse();
						var result = 0;
						if (ShowMessage)
							result = IsNotShowMessageChangePath ? LastMessageBox : ErrorMessageBoxShow(ex.Message);
						else
							isNotShowMessage = true;
						// ToneErrorAction receives the dialog result. An override may point
						// newFilePath/filePath at another file, or set isDone to stop retrying;
						// the version in this class is empty.
						ToneErrorAction(xmlDocument, result, ref newFilePath, ref filePath, ref isDone);
						if (ShowMessage && !IsNotShowMessageChangePath)
							IsNotShowMessageChangePath = result == NoMessageBox || result == CancelMessageBox;
						LastMessageBox = result;
						if (ShowMessage && IsNotShowMessageChangePath && LastMessageBox == CancelMessageBox)
						{
							//重跑序列Midi節點
							SetMidiSections(xmlDocument);
						}
					}

					// Without ShowMessage, one failure ends the loop. With ShowMessage, the loop
					// continues until success or until the hook sets isDone.
					if (isNotShowMessage && ShowMessage == false)
						break;
				}

				//比對遺失播放檔是否還有
				if (!string.IsNullOrEmpty(reSongFile) && Project.ToneFile.Value != reSongFile)
				{
					OnlySave = true;
				}
			}
			else
			{
				// A document with no stored tone path clears the current tone file.
				Project.ToneFile.Value = string.Empty;
			}
		}

		/// <summary>
		/// This fallback runs after a latched Cancel in SetTone. It re-sorts the tone list and adds
		/// one empty Midi section for each leading integer of ToneFileSort, named "M" plus the
		/// index padded to three digits (5 gives "M005"). It skips the NullRule test and the
		/// reordering that SetTone performs.
		/// </summary>
		private void SetMidiSections(XmlDocument xmlDocument)
		{
			//MidiSectoins
			Project.ToneFile.Sort();
			XmlElement element = GetXmlElement(xmlDocument.DocumentElement, "Information", "ToneFileSort");
			var sortValueArray = (element != null ? GetValue("text", element) : string.Empty).Split(',');
			foreach (var arrayItem in sortValueArray)
			{
				int index;
				if (!int.TryParse(arrayItem, out index))
					break;
				Project.AddMidiSection(string.Format("M{0:D3}", index), 0x00, new byte[] { }, index);
			}
		}

		/// <summary>
		/// 設定Midi區段實例。
		/// </summary>
		/// <param name="xmlDocument">XML文件類別物件。</param>
		protected override void SetMidiSection(XmlDocument xmlDocument)
		{
			//Section
			XmlElement sectionNode = GetXmlElement(xmlDocument.DocumentElement, "Section", "Midi");
			// Midi nodes are matched to existing sections by position. Nodes beyond the number of
			// existing sections are ignored, and no section is created here.
			XmlNodeList list = sectionNode?.SelectNodes("Node");
			if (list == null || list.Count == 0)
			{
				return;
			}

			for (int i = 0; i < list.Count; i++)
			{
				XmlElement xmlNode = list[i] as XmlElement;
				if (xmlNode != null && Project.MidiSection.Items.Count > i)
					SetBeforeMidiOption(Project.MidiSection.Items[i], xmlNode);
			}
		}

		/// <summary>
		/// 設定(通用)使用者定義區段實例。
		/// </summary>
		/// <param name="xmlDocument">XML文件類別物件。</param>
		protected override void SetUserDefinedSection(XmlDocument xmlDocument)
		{
			// isSetAgeStamp is shared by all nodes of this method. Once the user answers an
			// age-stamp prompt with true, later nodes skip the check.
			var isSetAgeStamp = true;
			//Section
			XmlElement element = GetXmlElement(xmlDocument.DocumentElement, "Section", "Resource");
			// Only the presence of the dedicated CyberonVoiceRecognition element matters here.
			// When it is absent, voice-recognition files listed among Resource nodes are skipped
			// and SetCyberonVoiceRecognitionSection loads them instead.
			XmlElement midiElement = GetXmlElement(xmlDocument.DocumentElement, "Section", "CyberonVoiceRecognition");
			XmlNodeList list = element?.SelectNodes("Node");
			if (list == null || list.Count == 0)
			{
				return;
			}

			// latestSongFilePath remembers a file whose folder the user accepted after a
			// relocation. Later missing files are then looked for in that folder by file name.
			var latestSongFilePath = string.Empty;

			for (int i = 0; i < list.Count; i++)
			{
				if (midiElement == null && ProjectFactory.IsCyberonVoiceRecognitionExtension(GetValue("songFile", (XmlElement)list[i])))
					continue;
				// One section is added per node until Max is reached; the loop then stops and the
				// remaining nodes are ignored. The section configured below is the last item after
				// the add.
				if (Project.UserDefinedSection.Max > Project.UserDefinedSection.Items.Count)
				{
					Project.AddUserDefinedSection(null);
				}
				else
				{
					break;
				}
				XmlElement xmlNode = (XmlElement)list[i];
				var section = Project.UserDefinedSection.Items[Project.UserDefinedSection.Items.Count - 1];
				SetBeforeUserDefinedSectionOption(section, xmlNode);
				// Each node carries its own age stamp in ticks. Empty text or 0 falls back to
				// DateTime.Now, which makes the 2-second check compare against the load time.
				var ageStampText = GetValue("ageStamp", xmlNode);
				var reAgeStamp = !string.IsNullOrEmpty(ageStampText) && Convert.ToInt64(ageStampText) != 0 ? new DateTime(Convert.ToInt64(ageStampText)) : DateTime.Now;
				var filePath = GetValue("songFile", xmlNode);
				bool isSetPathname;
				if (!bool.TryParse(xmlNode != null ? GetValue("pathRelatively", xmlNode) : "false", out isSetPathname))
					isSetPathname = false;
				var reSongFile = xmlNode != null ? GetValue("songFileBackground", xmlNode) : null;
				if (!string.IsNullOrEmpty(filePath))
				{
					if (!string.IsNullOrEmpty(BasePath) && !isSetPathname)//相對
					{
						var path = ProjectFactory.GetRelativePath(BasePath, filePath);
						filePath = ProjectFactory.ConvertToAbsoluteURL(new Uri(xmlDocument.BaseURI).LocalPath, path);
					}

					//套用
					if (!File.Exists(filePath) && !string.IsNullOrEmpty(latestSongFilePath))
					{
						filePath = Path.Combine(Path.GetDirectoryName(latestSongFilePath), Path.GetFileName(filePath));
					}
					//套用結束
					var newFilePath = string.Empty;
					var isDone = false;
					var isException = false;
					var isNotShowMessage = false;
					var newTitle = string.Empty;
					while (!isDone)
					{
						SaveMouse();
						try
						{
							if (!File.Exists(!string.IsNullOrEmpty(newFilePath) ? newFilePath : filePath))
							{
								newFilePath = filePath;
								newTitle = newFilePath;
								throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0002, Path.GetFileName(newTitle)));
							}
							SaveMouse();
							MouseWait();
							//更新讀檔名稱
							newTitle = newFilePath != string.Empty ? newFilePath : filePath;
							section.Path.Value = newTitle;
							LoadMouse();
							// isException is true only when the previous pass failed with the
							// E0002 missing-file message. The I0008 question about reusing this
							// folder for later nodes is therefore asked only after a missing file
							// was later found.
							if (isException && YesNoMessageBoxShow(ErrorCode.I0008))
							{
								latestSongFilePath = newTitle;
							}
							//更新讀檔名稱結束
							//檢查時戳是否大於兩秒
							if (isSetAgeStamp && !string.IsNullOrEmpty(section.Path.Value) && File.Exists(section.Path.Value))
							{
								// Applies the same 2-second age-stamp rule as the tone file, but
								// with the W0000/I0005 prompt and the section label.
								if (Math.Abs(new TimeSpan(File.GetLastWriteTime(section.Path.Value).Ticks - reAgeStamp.Ticks).TotalSeconds) >= 2)
								{
									if (MessageBoxShow(new[] { ErrorCode.W0000, ErrorCode.I0005 }, section.Label))
									{
										isSetAgeStamp = false;
									}
									OnlySave = true;
								}
							}
							isDone = true;
						}
						catch (Exception ex)
						{
							LoadMouse();
							// A missing-file failure is recognised by comparing the message text
							// with a freshly built E0002 message for newTitle. Any other exception
							// leaves isException false.
							isException = ex.Message == MessageFactory.GetMaessage(ErrorCode.E0002, Path.GetFileName(newTitle));
							var result = 0;
							if (ShowMessage)
								result = IsNotShowMessageChangePath ? LastMessageBox : ErrorMessageBoxShow(ex.Message);
							else
								isNotShowMessage = true;
							// The hook gets the section and the dialog result, and through its ref
							// arguments it may replace the path or end the loop. The base version
							// is empty.
							UserDefinedSectionErrorAction(xmlDocument, section, result, ref newFilePath, ref filePath, ref isDone);
							if (ShowMessage && !IsNotShowMessageChangePath)
								IsNotShowMessageChangePath = result == NoMessageBox || result == CancelMessageBox;
							LastMessageBox = result;
						}

						if (isNotShowMessage && ShowMessage == false)
							break;
					}

					//比對遺失播放檔是否還有
					if (!string.IsNullOrEmpty(reSongFile) && section.Path.Value != reSongFile)
					{
						OnlySave = true;
					}
				}
				else
				{
					// An empty songFile clears the section path instead of entering the retry
					// loop.
					section.Path.Value = string.Empty;
				}
			}
		}

		/// <summary>
		/// 設定凌通喉語音辨識區段實例。
		/// </summary>
		/// <param name="xmlDocument">XML文件類別物件。</param>
		protected override void SetCyberonVoiceRecognitionSection(XmlDocument xmlDocument)
		{
			var isSetAgeStamp = true;
			//Section
			var isCVR = false;
			// When the dedicated element exists, all its nodes are loaded. When it is absent,
			// Resource nodes are scanned instead, and isCVR limits loading to files with a
			// voice-recognition extension, which are the same nodes SetUserDefinedSection skipped.
			XmlElement element = GetXmlElement(xmlDocument.DocumentElement, "Section", "CyberonVoiceRecognition");
			XmlNodeList list = element?.SelectNodes("Node");
			if (element == null)
			{
				list = GetXmlElement(xmlDocument.DocumentElement, "Section", "Resource")?.SelectNodes("Node");
				isCVR = true;
			}
			if (list == null || list.Count == 0)
			{
				return;
			}

			var latestSongFilePath = string.Empty;

			for (int i = 0; i < list.Count; i++)
			{
				// With a dedicated element (isCVR false), every node passes; in the Resource
				// fallback, nodes whose songFile lacks the voice-recognition extension are passed
				// over.
				if (!isCVR || ProjectFactory.IsCyberonVoiceRecognitionExtension(GetValue("songFile", (XmlElement)list[i])))
				{
					// Sections are added until Max is reached, and then the whole loop stops.
					if (Project.CyberonVoiceRecognitionSection.Max > Project.CyberonVoiceRecognitionSection.Items.Count)
					{
						Project.AddCyberonVoiceRecognitionSection(null);
					}
					else
					{
						break;
					}
					XmlElement xmlNode = (XmlElement)list[i];
					var section = Project.CyberonVoiceRecognitionSection.Items[Project.CyberonVoiceRecognitionSection.Items.Count - 1];
					// Alignment must be a multiple of 4 of at least 4 here, and vradapt is read as
					// well.
					SetBeforeCyberonVoiceRecognitionSectionOption(section, xmlNode);
					var ageStampText = GetValue("ageStamp", xmlNode);
					var reAgeStamp = !string.IsNullOrEmpty(ageStampText) && Convert.ToInt64(ageStampText) != 0 ? new DateTime(Convert.ToInt64(ageStampText)) : DateTime.Now;
					var filePath = GetValue("songFile", xmlNode);
					bool isSetPathname;
					if (!bool.TryParse(xmlNode != null ? GetValue("pathRelatively", xmlNode) : "false", out isSetPathname))
						isSetPathname = false;
					var reSongFile = xmlNode != null ? GetValue("songFileBackground", xmlNode) : null;
					if (!string.IsNullOrEmpty(filePath))
					{
						if (!string.IsNullOrEmpty(BasePath) && !isSetPathname)//相對
						{
							var path = ProjectFactory.GetRelativePath(BasePath, filePath);
							filePath = ProjectFactory.ConvertToAbsoluteURL(new Uri(xmlDocument.BaseURI).LocalPath, path);
						}

						//套用
						if (!File.Exists(filePath) && !string.IsNullOrEmpty(latestSongFilePath))
						{
							filePath = Path.Combine(Path.GetDirectoryName(latestSongFilePath), Path.GetFileName(filePath));
						}
						//套用結束
						var newFilePath = string.Empty;
						var isDone = false;
						var isException = false;
						var isNotShowMessage = false;
						var newTitle = string.Empty;
						while (!isDone)
						{
							SaveMouse();
							try
							{
								if (!File.Exists(!string.IsNullOrEmpty(newFilePath) ? newFilePath : filePath))
								{
									newFilePath = filePath;
									newTitle = newFilePath;
									throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0002, Path.GetFileName(newTitle)));
								}
								SaveMouse();
								MouseWait();
								//更新讀檔名稱
								newTitle = newFilePath != string.Empty ? newFilePath : filePath;
								section.Path.Value = newTitle;
								LoadMouse();
								// The I0008 question is asked only after a missing file was
								// relocated and then found; a yes makes later missing files try
								// that folder.
								if (isException && YesNoMessageBoxShow(ErrorCode.I0008))
								{
									latestSongFilePath = newTitle;
								}
								//更新讀檔名稱結束
								//檢查時戳是否大於兩秒
								if (isSetAgeStamp && !string.IsNullOrEmpty(section.Path.Value) && File.Exists(section.Path.Value))
								{
									if (Math.Abs(new TimeSpan(File.GetLastWriteTime(section.Path.Value).Ticks - reAgeStamp.Ticks).TotalSeconds) >= 2)
									{
										if (MessageBoxShow(new[] { ErrorCode.W0000, ErrorCode.I0005 }, section.Label))
										{
											isSetAgeStamp = false;
										}
										OnlySave = true;
									}
								}
								isDone = true;
							}
							catch (Exception ex)
							{
								LoadMouse();
								// Only the E0002 missing-file message sets isException. Any other
								// failure goes to the hook without enabling the folder question on
								// the next pass.
								isException = ex.Message == MessageFactory.GetMaessage(ErrorCode.E0002, Path.GetFileName(newTitle));
								var result = 0;
								if (ShowMessage)
									result = IsNotShowMessageChangePath ? LastMessageBox : ErrorMessageBoxShow(ex.Message);
								else
									isNotShowMessage = true;
								// The same ref protocol applies: an override of
								// CyberonVoiceRecognitionSectionErrorAction may change
								// newFilePath/filePath or set isDone.
								CyberonVoiceRecognitionSectionErrorAction(xmlDocument, section, result, ref newFilePath, ref filePath, ref isDone);
								if (ShowMessage && !IsNotShowMessageChangePath)
									IsNotShowMessageChangePath = result == NoMessageBox || result == CancelMessageBox;
								LastMessageBox = result;
							}

							if (isNotShowMessage && ShowMessage == false)
								break;
						}

						//比對遺失播放檔是否還有
						if (!string.IsNullOrEmpty(reSongFile) && section.Path.Value != reSongFile)
						{
							OnlySave = true;
						}
					}
					else
					{
						section.Path.Value = string.Empty;
					}
				}
			}
		}

		/// <summary>
		/// 設定內建文字區段實例。
		/// </summary>
		/// <param name="xmlDocument">XML文件類別物件。</param>
		protected override void SetLEDStringSection(XmlDocument xmlDocument)
		{
			// The age-stamp flag is reset for each call but shared across the LED string nodes
			// read in it.
			var isSetAgeStamp = true;

			//Section
			XmlElement sectionNode = GetXmlElement(xmlDocument.DocumentElement, "Section", "LEDString");
			XmlNodeList list = sectionNode?.SelectNodes("Node");
			if (list == null || list.Count == 0)
			{
				return;
			}


			var latestSongFilePath = string.Empty;

			for (int i = 0; i < list.Count; i++)
			{
				// LED string sections are created with AddLEDStringSection and filled in node
				// order. The path handling that follows matches the user-defined loader.
				if (Project.LEDStringSection.Max > Project.LEDStringSection.Items.Count)
				{
					Project.AddLEDStringSection();
				}
				else
				{
					break;
				}
				XmlElement xmlNode = (XmlElement)list[i];
				var section = Project.LEDStringSection.Items[Project.LEDStringSection.Items.Count - 1];
				SetBeforeLEDStringSectionOption(section, xmlNode);
				var ageStampText = GetValue("ageStamp", xmlNode);
				var reAgeStamp = !string.IsNullOrEmpty(ageStampText) && Convert.ToInt64(ageStampText) != 0 ? new DateTime(Convert.ToInt64(ageStampText)) : DateTime.Now;
				var filePath = GetValue("songFile", xmlNode);
				bool isSetPathname;
				if (!bool.TryParse(xmlNode != null ? GetValue("pathRelatively", xmlNode) : "false", out isSetPathname))
					isSetPathname = false;
				var reSongFile = xmlNode != null ? GetValue("songFileBackground", xmlNode) : null;
				if (!string.IsNullOrEmpty(filePath))
				{
					if (!string.IsNullOrEmpty(BasePath) && !isSetPathname)//相對
					{
						var path = ProjectFactory.GetRelativePath(BasePath, filePath);
						filePath = ProjectFactory.ConvertToAbsoluteURL(new Uri(xmlDocument.BaseURI).LocalPath, path);
					}

					//套用
					if (!File.Exists(filePath) && !string.IsNullOrEmpty(latestSongFilePath))
					{
						// Keeps the file name and replaces the folder with that of the last
						// accepted relocation, so a moved project folder needs only one
						// confirmation.
						filePath = Path.Combine(Path.GetDirectoryName(latestSongFilePath), Path.GetFileName(filePath));
					}
					//套用結束
					var newFilePath = string.Empty;
					var isDone = false;
					var isException = false;
					var isNotShowMessage = false;
					var newTitle = string.Empty;
					while (!isDone)
					{
						SaveMouse();
						try
						{
							if (!File.Exists(!string.IsNullOrEmpty(newFilePath) ? newFilePath : filePath))
							{
								newFilePath = filePath;
								newTitle = newFilePath;
								throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0002, Path.GetFileName(newTitle)));
							}
							SaveMouse();
							MouseWait();
							//更新讀檔名稱
							newTitle = newFilePath != string.Empty ? newFilePath : filePath;
							section.Path.Value = newTitle;
							LoadMouse();
							if (isException && YesNoMessageBoxShow(ErrorCode.I0008))
							{
								latestSongFilePath = newTitle;
							}
							//更新讀檔名稱結束
							//檢查時戳是否大於兩秒
							if (isSetAgeStamp && !string.IsNullOrEmpty(section.Path.Value) && File.Exists(section.Path.Value))
							{
								if (Math.Abs(new TimeSpan(File.GetLastWriteTime(section.Path.Value).Ticks - reAgeStamp.Ticks).TotalSeconds) >= 2)
								{
									// A prompt answered with true stops age-stamp checks for the
									// remaining LED string nodes; OnlySave is raised in either
									// case.
									if (MessageBoxShow(new[] { ErrorCode.W0000, ErrorCode.I0005 }, section.Label))
									{
										isSetAgeStamp = false;
									}
									OnlySave = true;
								}
							}
							isDone = true;
						}
						catch (Exception ex)
						{
							LoadMouse();
							isException = ex.Message == MessageFactory.GetMaessage(ErrorCode.E0002, Path.GetFileName(newTitle));
							var result = 0;
							if (ShowMessage)
								result = IsNotShowMessageChangePath ? LastMessageBox : ErrorMessageBoxShow(ex.Message);
							else
								isNotShowMessage = true;
							// LEDStringSectionErrorAction receives the section and the dialog
							// result; the base version leaves the paths and isDone unchanged.
							LEDStringSectionErrorAction(xmlDocument, section, result, ref newFilePath, ref filePath, ref isDone);
							if (ShowMessage && !IsNotShowMessageChangePath)
								IsNotShowMessageChangePath = result == NoMessageBox || result == CancelMessageBox;
							LastMessageBox = result;
						}

						if (isNotShowMessage && ShowMessage == false)
							break;
					}

					//比對遺失播放檔是否還有
					if (!string.IsNullOrEmpty(reSongFile) && section.Path.Value != reSongFile)
					{
						OnlySave = true;
					}
				}
				else
				{
					section.Path.Value = string.Empty;
				}
			}
		}
		
        /// <summary>
        /// 設定象限燈區段實例。
        /// </summary>
        /// <param name="xmlDocument">XML文件類別物件。</param>
        protected override void SetLEDStripSection(XmlDocument xmlDocument)
		{
			// The age-stamp flag is shared by all LED strip nodes of this call.
			var isSetAgeStamp = true;

			//Section
			XmlElement sectionNode = GetXmlElement(xmlDocument.DocumentElement, "Section", "LEDStrip");
			XmlNodeList list = sectionNode?.SelectNodes("Node");
			if (list == null || list.Count == 0)
			{
				return;
			}


			var latestSongFilePath = string.Empty;

			for (int i = 0; i < list.Count; i++)
			{
				if (Project.LEDStripSection.Max > Project.LEDStripSection.Items.Count)
				{
					Project.AddLEDStripSection();
				}
				else
				{
					break;
				}
				XmlElement xmlNode = (XmlElement)list[i];
				LEDStrip_Section section = Project.LEDStripSection.Items[Project.LEDStripSection.Items.Count - 1];
				// For LED strip sections the option reader also takes format and fileColorOrder,
				// besides alignment and padding.
				SetBeforeLEDStripSectionOption(section, xmlNode);
				var ageStampText = GetValue("ageStamp", xmlNode);
				var reAgeStamp = !string.IsNullOrEmpty(ageStampText) && Convert.ToInt64(ageStampText) != 0 ? new DateTime(Convert.ToInt64(ageStampText)) : DateTime.Now;
				var filePath = GetValue("songFile", xmlNode);
				bool isSetPathname;
				if (!bool.TryParse(xmlNode != null ? GetValue("pathRelatively", xmlNode) : "false", out isSetPathname))
					isSetPathname = false;
				var reSongFile = xmlNode != null ? GetValue("songFileBackground", xmlNode) : null;
				if (!string.IsNullOrEmpty(filePath))
				{
					if (!string.IsNullOrEmpty(BasePath) && !isSetPathname)//相對
					{
						var path = ProjectFactory.GetRelativePath(BasePath, filePath);
						filePath = ProjectFactory.ConvertToAbsoluteURL(new Uri(xmlDocument.BaseURI).LocalPath, path);
					}

					//套用
					if (!File.Exists(filePath) && !string.IsNullOrEmpty(latestSongFilePath))
					{
						// Applies the remembered-folder retry, limited to LED strip nodes in this
						// call.
						filePath = Path.Combine(Path.GetDirectoryName(latestSongFilePath), Path.GetFileName(filePath));
					}
					//套用結束
					var newFilePath = string.Empty;
					var isDone = false;
					var isException = false;
					var isNotShowMessage = false;
					var newTitle = string.Empty;
					while (!isDone)
					{
						SaveMouse();
						try
						{
							if (!File.Exists(!string.IsNullOrEmpty(newFilePath) ? newFilePath : filePath))
							{
								newFilePath = filePath;
								newTitle = newFilePath;
								throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0002, Path.GetFileName(newTitle)));
							}
							SaveMouse();
							MouseWait();
							//更新讀檔名稱
							newTitle = newFilePath != string.Empty ? newFilePath : filePath;
							section.Path.Value = newTitle;
							LoadMouse();
							if (isException && YesNoMessageBoxShow(ErrorCode.I0008))
							{
								latestSongFilePath = newTitle;
							}
							//更新讀檔名稱結束
							//檢查時戳是否大於兩秒
							if (isSetAgeStamp && !string.IsNullOrEmpty(section.Path.Value) && File.Exists(section.Path.Value))
							{
								// Applies the same 2-second rule: last write time against the
								// stored ticks, in either direction.
								if (Math.Abs(new TimeSpan(File.GetLastWriteTime(section.Path.Value).Ticks - reAgeStamp.Ticks).TotalSeconds) >= 2)
								{
									if (MessageBoxShow(new[] { ErrorCode.W0000, ErrorCode.I0005 }, section.Label))
									{
										isSetAgeStamp = false;
									}
									OnlySave = true;
								}
							}
							isDone = true;
						}
						catch (Exception ex)
						{
							LoadMouse();
							isException = ex.Message == MessageFactory.GetMaessage(ErrorCode.E0002, Path.GetFileName(newTitle));
							var result = 0;
							if (ShowMessage)
								result = IsNotShowMessageChangePath ? LastMessageBox : ErrorMessageBoxShow(ex.Message);
							else
								isNotShowMessage = true;
							// LEDStripSectionErrorAction receives the LEDStrip_Section and may
							// redirect the path or end the loop through the ref arguments.
							LEDStripSectionErrorAction(xmlDocument, section, result, ref newFilePath, ref filePath, ref isDone);
							if (ShowMessage && !IsNotShowMessageChangePath)
								IsNotShowMessageChangePath = result == NoMessageBox || result == CancelMessageBox;
							LastMessageBox = result;
						}

						if (isNotShowMessage && ShowMessage == false)
							break;
					}

					//比對遺失播放檔是否還有
					if (!string.IsNullOrEmpty(reSongFile) && section.Path.Value != reSongFile)
					{
						OnlySave = true;
					}
				}
				else
				{
					section.Path.Value = string.Empty;
				}
			}
		}
		
        /// <summary>
        /// 設定語音表列區段實例。
        /// </summary>
        /// <param name="xmlDocument">XML文件類別物件。</param>
        protected override void SetVoiceTagSection(XmlDocument xmlDocument)
		{
			//Section
			XmlElement sectionNode = GetXmlElement(xmlDocument.DocumentElement, "Section", "VoiceTag");
			XmlNodeList list = sectionNode?.SelectNodes("Node");
			if (list == null || list.Count == 0)
			{
				return;
			}
			// VoiceTag nodes carry no file path, so each node only creates a section and applies
			// alignment, padding and romsize.
			for (int i = 0; i < list.Count; i++)
			{
				// Stops creating VoiceTag sections once Max is reached; the remaining nodes are
				// ignored.
				if (Project.VoiceTagSection.Max > Project.VoiceTagSection.Items.Count)
				{
					Project.AddVoiceTagSection();
				}
				else
				{
					break;
				}
				XmlElement xmlNode = (XmlElement)list[i];
				var section = Project.VoiceTagSection.Items[Project.VoiceTagSection.Items.Count - 1];
				SetBeforeVoiceTagSectionOption(section, xmlNode);
			}
		}

		/// <summary>
		/// 設定專用空間區段實例。
		/// </summary>
		/// <param name="xmlDocument">XML文件類別物件。</param>
		protected override void SetReservedSections(XmlDocument xmlDocument)
		{
			// Each collection entry pairs an XML element name under Section (Item1) with a
			// ReservedSections key (Item2). Every type is read on its own, with its own age-stamp
			// flag and remembered folder.
			foreach (var section in Factory.OptionFactory.USER_DEFINED_SECTION_TYPES_COLLECTION)
			{
				var isSetAgeStamp = true;
				//Section
				var node = GetXmlElement(xmlDocument.DocumentElement, "Section", section.Item1);
				if (node != null)
				{
					// Non-empty display text becomes the group's SectionName. This happens before
					// the Node list and the ContainsKey test are checked.
					var value = GetValue("display", node);
					if (!string.IsNullOrEmpty(value))
					{
						Project.ReservedSections[section.Item2].SectionName = value;
					}
				}
				var list = node?.SelectNodes("Node");
				// A type with no Node children, or with no matching ReservedSections entry, is
				// skipped, and the next type is read.
				if (list == null || list.Count == 0 || !Project.ReservedSections.ContainsKey(section.Item2))
				{
					continue;
				}


				var latestSongFilePath = string.Empty;



				for (int i = 0; i < list.Count; i++)
				{
					if (Project.ReservedSections[section.Item2].Max > Project.ReservedSections[section.Item2].Items.Count)
					{
						Project.AddReservedSection(section.Item2);
					}
					else
					{
						// Reaching Max for one reserved type returns from the whole method, so
						// types later in the collection are not read.
						return;
					}
					XmlElement xmlNode = (XmlElement)list[i];
					var sectionType = Project.ReservedSections[section.Item2].Items[Project.ReservedSections[section.Item2].Items.Count - 1];
					// The newly added section is the last item of this type's list, and alignment
					// and padding come from the node.
					SetBeforeReservedSectionOption(sectionType, xmlNode);
					var ageStampText = GetValue("ageStamp", xmlNode);
					var reAgeStamp = !string.IsNullOrEmpty(ageStampText) && Convert.ToInt64(ageStampText) != 0 ? new DateTime(Convert.ToInt64(ageStampText)) : DateTime.Now;
					var filePath = GetValue("songFile", xmlNode);
					bool isSetPathname;
					if (!bool.TryParse(xmlNode != null ? GetValue("pathRelatively", xmlNode) : "false", out isSetPathname))
						isSetPathname = false;
					var reSongFile = xmlNode != null ? GetValue("songFileBackground", xmlNode) : null;
					if (!string.IsNullOrEmpty(filePath))
					{
						if (!string.IsNullOrEmpty(BasePath) && !isSetPathname)//相對
						{
							var path = ProjectFactory.GetRelativePath(BasePath, filePath);
							filePath = ProjectFactory.ConvertToAbsoluteURL(new Uri(xmlDocument.BaseURI).LocalPath, path);
						}

						//套用
						if (!File.Exists(filePath) && !string.IsNullOrEmpty(latestSongFilePath))
						{
							// Tries the file name in the folder of the last accepted relocation
							// for this reserved type.
							filePath = Path.Combine(Path.GetDirectoryName(latestSongFilePath), Path.GetFileName(filePath));
						}
						//套用結束
						var newFilePath = string.Empty;
						var isDone = false;
						var isException = false;
						var isNotShowMessage = false;
						var newTitle = string.Empty;
						while (!isDone)
						{
							SaveMouse();
							try
							{
								if (!File.Exists(!string.IsNullOrEmpty(newFilePath) ? newFilePath : filePath))
								{
									newFilePath = filePath;
									newTitle = newFilePath;
									throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0002, Path.GetFileName(newTitle)));
								}
								SaveMouse();
								MouseWait();
								//更新讀檔名稱
								newTitle = newFilePath != string.Empty ? newFilePath : filePath;
								sectionType.Path.Value = newTitle;
								LoadMouse();
								if (isException && YesNoMessageBoxShow(ErrorCode.I0008))
								{
									latestSongFilePath = newTitle;
								}
								//更新讀檔名稱結束
								//檢查時戳是否大於兩秒
								if (isSetAgeStamp && !string.IsNullOrEmpty(sectionType.Path.Value) && File.Exists(sectionType.Path.Value))
								{
									// Applies the 2-second rule per node. A true answer stops
									// further checks only for this reserved type, because
									// isSetAgeStamp is reset at the top of each iteration.
									if (Math.Abs(new TimeSpan(File.GetLastWriteTime(sectionType.Path.Value).Ticks - reAgeStamp.Ticks).TotalSeconds) >= 2)
									{
										if (MessageBoxShow(new[] { ErrorCode.W0000, ErrorCode.I0005 }, sectionType.Label))
										{
											isSetAgeStamp = false;
										}
										OnlySave = true;
									}
								}
								isDone = true;
							}
							catch (Exception ex)
							{
								LoadMouse();
								isException = ex.Message == MessageFactory.GetMaessage(ErrorCode.E0002, Path.GetFileName(newTitle));
								var result = 0;
								if (ShowMessage)
									result = IsNotShowMessageChangePath ? LastMessageBox : ErrorMessageBoxShow(ex.Message);
								else
									isNotShowMessage = true;
								// ReservedSectionErrorAction is the per-type hook and follows the
								// same ref protocol as the other loaders.
								ReservedSectionErrorAction(xmlDocument, sectionType, result, ref newFilePath, ref filePath, ref isDone);
								if (ShowMessage && !IsNotShowMessageChangePath)
									IsNotShowMessageChangePath = result == NoMessageBox || result == CancelMessageBox;
								LastMessageBox = result;
							}

							if (isNotShowMessage && ShowMessage == false)
								break;
						}

						//比對遺失播放檔是否還有
						if (!string.IsNullOrEmpty(reSongFile) && sectionType.Path.Value != reSongFile)
						{
							OnlySave = true;
						}
					}
					else
					{
						sectionType.Path.Value = string.Empty;
					}
				}
			}
		}

        /// <summary>
        /// 設定記錄區段實例。
        /// </summary>
        /// <param name="xmlDocument">XML文件類別物件。</param>
        protected override void SetRecordSection(XmlDocument xmlDocument)
		{
			//Section
			XmlElement sectionNode = GetXmlElement(xmlDocument.DocumentElement, "Section", "Record");
			XmlNodeList list = sectionNode?.SelectNodes("Node");
			if (list == null || list.Count == 0)
			{
				return;
			}
			for (int i = 0; i < list.Count; i++)
			{
				// Record sections are created until Max is reached. Like VoiceTag they have no
				// path; romsize fills ResourceData with 0xFF bytes.
				if (Project.RecordSection.Max > Project.RecordSection.Items.Count)
				{
					Project.AddRecordSection();
				}
				else
				{
					break;
				}
				XmlElement xmlNode = (XmlElement)list[i];
				var section = Project.RecordSection.Items[Project.RecordSection.Items.Count - 1];
				SetBeforeRecordSectionOption(section, xmlNode);
			}
		}

		/// <summary>
		/// 設定動作區段實例。
		/// </summary>
		/// <param name="xmlDocument">XML文件類別物件。</param>
		protected override void SetActionSection(XmlDocument xmlDocument)
		{
			// This single age-stamp flag covers every action section created in the third pass
			// below.
			var isSetAgeStamp = true;

			// This shared fallback source is created lazily, the first time a node has no loaded
			// source.
			ActionSource lastActionSource = null;

			//Section
			XmlElement sectionNode = GetXmlElement(xmlDocument.DocumentElement, "Section", "Action");
			XmlNodeList resourceSourceNodes = sectionNode?.SelectNodes("ResourceSource");
			XmlNodeList list = sectionNode?.SelectNodes("Node");
			// Action sections need both ResourceSource and Node children; if either list is
			// missing or empty, nothing is loaded.
			if (list == null || list.Count == 0 || resourceSourceNodes == null || resourceSourceNodes.Count == 0)
			{
				return;
			}

			// Holds one entry per ResourceSource element: the element plus a list of (label,
			// alignment, padding) requested from it. Node entries below point at these same tuple
			// objects, so each list collects the labels of every node using that source.
			var resourceAallActionSectionDatas = resourceSourceNodes.OfType<XmlElement>().Select(xmlNode => Tuple.Create(xmlNode, new List<Tuple<string, int, int>>())).ToList();
			var resourceActionSectionDatas = new List<Tuple<XmlElement, List<Tuple<string, int, int>>>>();
			// Each Node becomes one entry, in document order, until ActionSection.Max entries
			// exist. The loop still visits the remaining nodes but adds nothing for them.
			foreach (XmlElement xmlNode in list.OfType<XmlElement>())
			{
				if (Project.ActionSection.Max > resourceActionSectionDatas.Count)
				{
					var sourceIndexText = GetValue("sourceIndex", xmlNode);
					var label = GetValue("label", xmlNode);
					var alignment = 0;
					// Alignment and padding default to 0 when absent or non-integer. The padding
					// parse reuses alignmentTmp as its out variable.
					var tempString = GetValue("alignment", xmlNode);
					int alignmentTmp;
					if (!string.IsNullOrEmpty(tempString) && int.TryParse(tempString, out alignmentTmp))
					{
						alignment = alignmentTmp;
					}
					var padding = 0;
					tempString = GetValue("padding", xmlNode);
					if (!string.IsNullOrEmpty(tempString) && int.TryParse(tempString, out alignmentTmp))
					{
						padding = alignmentTmp;
					}
					int resourceIndex;
					// A node is rejected when sourceIndex or label is missing, when sourceIndex is
					// not an integer or not below the ResourceSource count, or when its label was
					// already requested from the same source. A rejected node still gets an entry,
					// with a null element and its own one-item list.
					if (string.IsNullOrEmpty(sourceIndexText) || string.IsNullOrEmpty(label) || !int.TryParse(sourceIndexText, out resourceIndex)
						|| resourceIndex >= resourceSourceNodes.Count || resourceAallActionSectionDatas[resourceIndex].Item2.Any(item => item.Item1 == label))
					{
						resourceActionSectionDatas.Add(Tuple.Create((XmlElement)null, new List<Tuple<string, int, int>> { Tuple.Create(label, alignment, padding) }));
						continue;
					}

					// An accepted node appends its label to the shared list of its source, so two
					// nodes on source 0 with labels A and B leave that list as [A, B].
					resourceActionSectionDatas.Add(resourceAallActionSectionDatas[resourceIndex]);
					resourceActionSectionDatas[resourceActionSectionDatas.Count - 1].Item2.Add(Tuple.Create(label, alignment, padding));
				}
			}


			var latestSongFilePath = string.Empty;
			// In the second pass, reData is indexed like resourceAallActionSectionDatas, and every
			// slot starts as (null, DateTime.Now, false).
			var reData = new Tuple<ActionSource, DateTime, bool>[resourceAallActionSectionDatas.Count];//songFile
			for (int i = 0; i < resourceAallActionSectionDatas.Count; i++)
			{
				reData[i] = Tuple.Create<ActionSource, DateTime, bool>(null, DateTime.Now, false);
				var resourceActionSectionData = resourceAallActionSectionDatas[i];
				// A source that no accepted node refers to is not loaded at all, and its reData
				// slot keeps a null source.
				if (resourceActionSectionData.Item2.Count <= 0)
					continue;
				var ageStampText = GetValue("ageStamp", resourceActionSectionData.Item1);
				var reAgeStamp = !string.IsNullOrEmpty(ageStampText) && Convert.ToInt64(ageStampText) != 0 ? new DateTime(Convert.ToInt64(ageStampText)) : DateTime.Now;
				var filePath = GetValue("songFile", resourceActionSectionData.Item1);
				bool isSetPathname;
				if (!bool.TryParse(resourceActionSectionData.Item1 != null ? GetValue("pathRelatively", resourceActionSectionData.Item1) : "false", out isSetPathname))
					isSetPathname = false;
				var reSongFile = resourceActionSectionData.Item1 != null ? GetValue("songFileBackground", resourceActionSectionData.Item1) : null;
				if (!string.IsNullOrEmpty(filePath))
				{
					if (!string.IsNullOrEmpty(BasePath) && !isSetPathname)//相對
					{
						var path = ProjectFactory.GetRelativePath(BasePath, filePath);
						filePath = ProjectFactory.ConvertToAbsoluteURL(new Uri(xmlDocument.BaseURI).LocalPath, path);
					}

					//套用
					if (!File.Exists(filePath) && !string.IsNullOrEmpty(latestSongFilePath))
					{
						filePath = Path.Combine(Path.GetDirectoryName(latestSongFilePath), Path.GetFileName(filePath));
					}
					//套用結束
					var newFilePath = string.Empty;
					var isDone = false;
					var isException = false;
					var isNotShowMessage = false;
					var newTitle = string.Empty;
					// An ActionSource with an empty path is created before the retry loop and
					// reused on every retry; its path is set once the file is found.
					var sectionIsSongFileNull = Project.ActionSection.Add(newTitle, false);
					// When there is no OnValueChange rule for ActionSectionPath, the source is
					// pre-filled with one DefaultChannel per requested label, the constant 80, and
					// TimeBase / 1000.0. TimeBase is cast to int first, so 500 gives 0.5.
					if (((Project.RuleTable?.GetOnValueChangeRule(ItemType.ActionSectionPath) ?? new NullRule()) is NullRule) && sectionIsSongFileNull != null)
					{
						sectionIsSongFileNull.ModifyActionSourceData(resourceActionSectionData.Item2
							.Select(item => new DefaultChannel { Label = item.Item1 }).Cast<IChannel>().ToList(), 80, (int)Project.ActionSection.TimeBase.Value / 1000.0);
					}

					while (!isDone)
					{
						SaveMouse();
						try
						{
							if (!File.Exists(!string.IsNullOrEmpty(newFilePath) ? newFilePath : filePath))
							{
								newFilePath = filePath;
								newTitle = newFilePath;
								throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0002, Path.GetFileName(newTitle)));
							}
							SaveMouse();
							MouseWait();
							//更新讀檔名稱
							newTitle = newFilePath != string.Empty ? newFilePath : filePath;
							sectionIsSongFileNull.Path.Value = newTitle;
							// Once a path is set, every label requested from this source must be
							// among its ActionChannels. A missing label raises E0012 and goes
							// through the same catch and hook as a missing file, but isException
							// stays false for it.
							if (!string.IsNullOrEmpty(sectionIsSongFileNull.Path.Value))
							{
								var labels = sectionIsSongFileNull.ActionChannels.Select(channel => channel.Label).ToList();
								if (resourceActionSectionData.Item2.Any(item => !labels.Contains(item.Item1)))
								{
									throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0012, Path.GetFileName(newTitle)));
								}
							}
							LoadMouse();
							// Uses prompt I0009 here, where the other loaders use I0008; a yes
							// remembers this file's folder for later missing sources.
							if (isException && YesNoMessageBoxShow(ErrorCode.I0009))
							{
								latestSongFilePath = newTitle;
							}
							//更新讀檔名稱結束
							isDone = true;
							// The slot records the loaded source, the stored age stamp and a
							// not-yet-checked flag.
							reData[i] = Tuple.Create<ActionSource, DateTime, bool>(sectionIsSongFileNull, reAgeStamp, false);
						}
						catch (Exception ex)
						{
							LoadMouse();
							isException = ex.Message == MessageFactory.GetMaessage(ErrorCode.E0002, Path.GetFileName(newTitle));
							var result = 0;
							if (ShowMessage)
								result = IsNotShowMessageChangePath ? LastMessageBox : ErrorMessageBoxShow(ex.Message);
							else
								isNotShowMessage = true;
							// The hook receives the ActionSource itself and may redirect its path
							// or end retries through the ref arguments.
							ActionSectionErrorAction(xmlDocument, sectionIsSongFileNull, result, ref newFilePath, ref filePath, ref isDone);
							if (ShowMessage && !IsNotShowMessageChangePath)
								IsNotShowMessageChangePath = result == NoMessageBox || result == CancelMessageBox;
							LastMessageBox = result;
							// After a latched Cancel the source is recorded even though loading
							// failed, so its nodes still attach to it in the third pass.
							if (ShowMessage && IsNotShowMessageChangePath && LastMessageBox == CancelMessageBox)
								reData[i] = Tuple.Create<ActionSource, DateTime, bool>(sectionIsSongFileNull, reAgeStamp, false);
						}

						if (isNotShowMessage && ShowMessage == false)
							break;
					}

					//比對遺失播放檔是否還有
					if (!string.IsNullOrEmpty(reSongFile) && sectionIsSongFileNull.Path.Value != reSongFile)
					{
						OnlySave = true;
					}
				}
			}
			// The third pass creates one action section per accepted node, in document order. Each
			// node's source is found by matching its XmlElement reference against the
			// ResourceSource list.
			for (int i = 0; i < resourceActionSectionDatas.Count; i++)
			{
				var index = -1;
				for (var j = 0; j < resourceAallActionSectionDatas.Count; j++)
				{
					var section = resourceAallActionSectionDatas[j];
					// Rejected nodes carry a null Item1, so index stays -1 and they reach the
					// fallback branch.
					if (resourceActionSectionDatas[i].Item1 != null && resourceActionSectionDatas[i].Item1.Equals(section.Item1))
					{
						index = j;
						break;
					}
				}
				ActionSource actionSource;
				// Nodes that were rejected, and nodes whose source never loaded, share one lazily
				// created ActionSource.
				if (index == -1 || reData[index].Item1 == null)
				{
					if (lastActionSource == null)
						lastActionSource = Project.ActionSection.Add(string.Empty, false);

					actionSource = lastActionSource;
				}
				else
					actionSource = reData[index].Item1;
				// A label is passed only when the source has a path; otherwise the section is
				// added with an empty label. Label, alignment and padding come from the front of
				// the node's tuple list.
				Project.AddActionSection(actionSource, string.IsNullOrEmpty(actionSource.Path.Value) ? string.Empty : resourceActionSectionDatas[i].Item2[0].Item1);
				Project.ActionSection.Items[Project.ActionSection.Items.Count - 1].Alignment.Value = resourceActionSectionDatas[i].Item2[0].Item2;
				Project.ActionSection.Items[Project.ActionSection.Items.Count - 1].Padding.Value = resourceActionSectionDatas[i].Item2[0].Item3;
				// Nodes of one source share a single list, so removing the used entry makes the
				// next node of that source take the next label. Example: nodes (source 0, "A") and
				// (source 0, "B") both point at [A, B]; the first takes A, the second takes B.
				resourceActionSectionDatas[i].Item2.RemoveAt(0);

				//檢查時戳是否大於兩秒
				if (isSetAgeStamp && !string.IsNullOrEmpty(actionSource.Path.Value) && File.Exists(actionSource.Path.Value) && !reData[index].Item3)
				{
					// The age stamp is checked once per source. Item3 is set to true the first
					// time a mismatch of 2 s or more is found, so other sections of that source
					// are not prompted again.
					if (Math.Abs(new TimeSpan(File.GetLastWriteTime(actionSource.Path.Value).Ticks - reData[index].Item2.Ticks).TotalSeconds) >= 2)
					{
						reData[index] = Tuple.Create<ActionSource, DateTime, bool>(reData[index].Item1, reData[index].Item2, true);
						if (MessageBoxShow(new[] { ErrorCode.W0000, ErrorCode.I0005 }, Project.ActionSection.Items[Project.ActionSection.Items.Count - 1].Label))
						{
							isSetAgeStamp = false;
						}
						OnlySave = true;
					}
				}
			}

			// 刪除無使用的ActionSource
			foreach (var actionSource in Project.ActionSection.ActionSources.Where(actionSource => !Project.ActionSection.Items.Any(section => actionSource.Equals(section.ActionSource))).ToList())
				Project.ActionSection.ActionSources.Remove(actionSource);
		}

        /// <summary>
        /// 設定音色表錯誤動作。
        /// </summary>
        /// <param name="xmlDocument">XmlDocument類別物件。</param>
        /// <param name="result">值。</param>
        /// <param name="filePath">檔案路徑名稱參考。</param>
        /// <param name="pathName">資料夾路徑名稱參考。</param>
        /// <param name="isSetNewData">設定新的資料布林值參考。</param>
        protected virtual void ToneErrorAction(XmlDocument xmlDocument, int result, ref string filePath, ref string pathName, ref bool isSetNewData)
		{

		}

        /// <summary>
        /// 設定(通用)使用者定義區段實例錯誤動作。
        /// </summary>
        /// <param name="xmlDocument">XmlDocument類別物件。</param>
        /// <param name="section">Abstract_UserDefined_Section＜UserDefined_Section＞類別物件。</param>
        /// <param name="result">值。</param>
        /// <param name="filePath">檔案路徑名稱參考。</param>
        /// <param name="pathName">資料夾路徑名稱參考。</param>
        /// <param name="isSetNewData">設定新的資料布林值參考。</param>
        protected virtual void UserDefinedSectionErrorAction(XmlDocument xmlDocument, Abstract_UserDefined_Section<UserDefined_Section> section, int result, ref string filePath, ref string pathName, ref bool isSetNewData)
		{

		}

        /// <summary>
        /// 設定凌通喉語音辨識區段實例錯誤動作。
        /// </summary>
        /// <param name="xmlDocument">XmlDocument類別物件。</param>
        /// <param name="section">CyberonVoiceRecognition_Section類別物件。</param>
        /// <param name="result">值。</param>
        /// <param name="filePath">檔案路徑名稱參考。</param>
        /// <param name="pathName">資料夾路徑名稱參考。</param>
        /// <param name="isSetNewData">設定新的資料布林值參考。</param>
        protected virtual void CyberonVoiceRecognitionSectionErrorAction(XmlDocument xmlDocument, CyberonVoiceRecognition_Section section, int result, ref string filePath, ref string pathName, ref bool isSetNewData)
		{

		}
        /// <summary>
        /// 設定記錄區段實例錯誤動作。
        /// </summary>
        /// <param name="xmlDocument">XmlDocument類別物件。</param>
        /// <param name="section">Record_Section類別物件。</param>
        /// <param name="result">值。</param>
        /// <param name="filePath">檔案路徑名稱參考。</param>
        /// <param name="pathName">資料夾路徑名稱參考。</param>
        /// <param name="isSetNewData">設定新的資料布林值參考。</param>
        protected virtual void RecordSectionErrorAction(XmlDocument xmlDocument, Record_Section section, int result, ref string filePath, ref string pathName, ref bool isSetNewData)
		{

		}

        /// <summary>
        /// 設定內建文字區段實例錯誤動作。
        /// </summary>
        /// <param name="xmlDocument">XmlDocument類別物件。</param>
        /// <param name="section">Abstract_UserDefined_Section＜LEDString_Section＞類別物件。</param>
        /// <param name="result">值。</param>
        /// <param name="filePath">檔案路徑名稱參考。</param>
        /// <param name="pathName">資料夾路徑名稱參考。</param>
        /// <param name="isSetNewData">設定新的資料布林值參考。</param>
        protected virtual void LEDStringSectionErrorAction(XmlDocument xmlDocument, Abstract_UserDefined_Section<LEDString_Section> section, int result, ref string filePath, ref string pathName, ref bool isSetNewData)
		{

		}
        /// <summary>
        /// 設定專用空間區段實例錯誤動作。
        /// </summary>
        /// <param name="xmlDocument">XmlDocument類別物件。</param>
        /// <param name="section">Abstract_UserDefined_Section＜Reserved_Section＞類別物件。</param>
        /// <param name="result">值。</param>
        /// <param name="filePath">檔案路徑名稱參考。</param>
        /// <param name="pathName">資料夾路徑名稱參考。</param>
        /// <param name="isSetNewData">設定新的資料布林值參考。</param>
        protected virtual void ReservedSectionErrorAction(XmlDocument xmlDocument, Abstract_UserDefined_Section<Reserved_Section> section, int result, ref string filePath, ref string pathName, ref bool isSetNewData)
		{

		}

        /// <summary>
        /// 設定語音表列區段實例錯誤動作。
        /// </summary>
        /// <param name="xmlDocument">XmlDocument類別物件。</param>
        /// <param name="section">VoiceTag_Section類別物件。</param>
        /// <param name="result">值。</param>
        /// <param name="filePath">檔案路徑名稱參考。</param>
        /// <param name="pathName">資料夾路徑名稱參考。</param>
        /// <param name="isSetNewData">設定新的資料布林值參考。</param>
        protected virtual void VoiceTagSectionErrorAction(XmlDocument xmlDocument, VoiceTag_Section section, int result, ref string filePath, ref string pathName, ref bool isSetNewData)
		{

		}
		
		/// <summary>
		/// 設定動作區段實例錯誤動作。
		/// </summary>
		/// <param name="xmlDocument">XmlDocument類別物件。</param>
		/// <param name="actionSource">ActionSource類別物件。</param>
		/// <param name="result">值。</param>
		/// <param name="filePath">檔案路徑名稱參考。</param>
		/// <param name="pathName">資料夾路徑名稱參考。</param>
		/// <param name="isSetNewData">設定新的資料布林值參考。</param>
		protected virtual void ActionSectionErrorAction(XmlDocument xmlDocument, ActionSource actionSource, int result, ref string filePath, ref string pathName, ref bool isSetNewData)
		{

		}

		/// <summary>
		/// 設定象限燈區段實例錯誤動作。
		/// </summary>
		/// <param name="xmlDocument">XmlDocument類別物件。</param>
		/// <param name="section">LEDStrip_Section類別物件。</param>
		/// <param name="result">值。</param>
		/// <param name="filePath">檔案路徑名稱參考。</param>
		/// <param name="pathName">資料夾路徑名稱參考。</param>
		/// <param name="isSetNewData">設定新的資料布林值參考。</param>
		protected virtual void LEDStripSectionErrorAction(XmlDocument xmlDocument, LEDStrip_Section section, int result, ref string filePath, ref string pathName, ref bool isSetNewData)
		{

		}

		/// <summary>
		/// 序列環境變數設定之前象限燈區段選項。
		/// </summary>
		/// <param name="section">LEDStrip_Section類別物件。</param>
		/// <param name="xmlNode">XML節點物件（Node）。</param>
		protected internal void SetBeforeLEDStripSectionOption(LEDStrip_Section section, XmlElement xmlNode)
		{
			//LEDStrip
			var value = GetValue("alignment", xmlNode);
			// Alignment and padding follow the same Max rules as the other section option readers.
			int alignment;
			if (!string.IsNullOrEmpty(value) && int.TryParse(value, out alignment) && alignment <= section.MaxAlignment.Value)
			{
				section.Alignment.Value = alignment;
			}
			value = GetValue("padding", xmlNode);
			int padding;
			if (!string.IsNullOrEmpty(value) && int.TryParse(value, out padding) && padding <= section.MaxPadding.Value)
			{
				section.Padding.Value = padding;
			}

			// format and fileColorOrder parse as enum names or numbers; empty or unparseable text
			// keeps the section's current values.
			value = GetValue("format", xmlNode);
			ActionEncodingLEDStripFormat format;
			if (!string.IsNullOrEmpty(value) && Enum.TryParse(value, out format))
				section.Format.Value = format;
			value = GetValue("fileColorOrder", xmlNode);
			ActionEncodingColorOrder fileColorOrder;
			if (!string.IsNullOrEmpty(value) && Enum.TryParse(value, out fileColorOrder))
				section.FileColorOrder.Value = fileColorOrder;
		}

		#endregion
	}
}
