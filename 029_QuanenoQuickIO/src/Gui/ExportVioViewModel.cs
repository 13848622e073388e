/*
 * Runs a dialog that exports the syncs of an open TELREVAN file to a VIO XML project file.
 * Iinitialization resizes and loads the Syncs list from the file and records the cursor to restore
 * later. The verify command then checks the selection and asks for a target path, and Save builds
 * the document: a Project root holding fixed settings, one Channel per selected sync with its
 * nodes and marks resampled to 2000 samples per second, one SimulatedChannel per sync with colour
 * and gamma, UI settings and an empty QColorGroup. Cancel and Verify hand the outcome to every
 * sync and clear the initialization flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using Quaneno.Audio.Core;
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Util;
using Quaneno.Windows;

namespace Quaneno.Quick_IO.Gui
{
	public class ExportVioViewModel
	{
		/// <summary>
		/// Element and attribute names of the VIO layout. The writer methods spell the same strings
		/// out literally, so a rename here must be made there as well.
		/// </summary>
		public class NodeName
		{
			internal const string PROJECT = "Project";

			internal const string SETTINGS_GROUP = "SettingsGroup";

			internal const string SETTINGS = "Settings";

			internal const string FRAMERATE = "FrameRate";

			internal const string TIMEBASE = "TimeBase";

			internal const string INVERT = "Invert";

			internal const string REVERSE = "Reverse";

			internal const string PERIOD = "Period";

			internal const string EXTENSION = "Extension";

			internal const string CHANNEL_GROUP = "ChannelGroup";

			internal const string CHANNEL = "Channel";

			internal const string Channel_LABEL = "label";

			internal const string Channel_NAME = "name";

			internal const string NODES = "Nodes";

			internal const string NODE = "Node";

			internal const string NODE_OFFSET = "offset";

			internal const string LEVEL = "level";

			internal const string TYPE = "type";

			internal const string ACTION_MARKS = "ActionMarks";

			internal const string ACTION_MARK = "ActionMark";

			internal const string AUDIO_FILE = "AudioFile";

			internal const string NUMBER = "Number";

			internal const string TEXT = "Text";

			internal const string MARK_OFFSET = "Offset";

			internal const string AUDIO_FILE_NAME = "Name";

			internal const string AUDIO_FILE_PATH = "Path";

			internal const string AUDIO_FILE_SAMPLE_RATE = "SampleRate";

			internal const string NODE_TELREVAN_FILE = "TelrevanFile";

			internal const string SIMULATION_GROUP = "SimulationGroup";

			internal const string SIMULATED_CHANNEL = "SimulatedChannel";

			internal const string SIMULATION_LABEL = "Label";

			internal const string SIMULATION_NAME = "Name";

			internal const string RGB_GROUP = "RGB_Group";

			internal const string Color = "Color";

			internal const string RED = "R";

			internal const string GREEN = "G";

			internal const string BLUE = "B";

			internal const string GAMMA_ADJUST_CURVE = "GammaAdjustCurve";

			internal const string DOT = "Dot";

			internal const string X = "X";

			internal const string Y = "Y";

			internal const string UI_SETTINGS_GROUP = "UISettingsGroup";

			internal const string SWITCH_ACTION_EDIT_WINDOW = "SwitchActionEditWindow";

			internal const string EDIT_WINDOW_INTERFACE = "Interface";

			internal const string EDIT_WINDOW_EDIT_MODE = "EditMode";

			internal const string EDIT_WINDOW_EDIT_SECTION_TYPE = "EditSectionType";

			internal const string EDIT_WINDOW_EDIT_NODE_TYPE = "EditNodeType";

			internal const string QCOLOR_GROUP = "QColorGroup";
		}

		public ObservableCollection<ExportVioTelrevanSyncViewModel> Syncs { get; } = new ObservableCollection<ExportVioTelrevanSyncViewModel>();

		/// <summary>
		/// Master check box for the Syncs entries; its handler is wired up in the constructor.
		/// </summary>
		public BaseOption<bool> SelectAll { get; } = new BaseOption<bool>(true, false);

		/// <summary>
		/// Cursor captured by Iinitialization. Each error path puts it back into
		/// Mouse.OverrideCursor before showing a message.
		/// </summary>
		protected Cursor Cursor { get; private set; }

		/// <summary>
		/// Set by Iinitialization and cleared by Cancel or Verify, so only the first of those two
		/// calls after opening reaches the syncs.
		/// </summary>
		protected bool IsIinitialization { get; private set; }

		protected ViewModel ViewModel { get; }

		public ExportVioViewModel(ViewModel viewModel)
		{
			ViewModel = viewModel;
			// Turning true selects every entry. Turning false clears the entries only when all of
			// them were still selected. So when SelectAll drops while some entries are already
			// unselected, the selected ones keep their state.
			SelectAll.ValueChanged += delegate(bool value, bool newValue)
			{
				if (newValue)
				{
					foreach (ExportVioTelrevanSyncViewModel syncEntry in Syncs)
					{
						syncEntry.Select.Value = true;
					}
				}
				else if (Syncs.All((ExportVioTelrevanSyncViewModel sync) => sync.Select.Value))
				{
					foreach (ExportVioTelrevanSyncViewModel sync in Syncs)
					{
						sync.Select.Value = false;
					}
				}
			};
		}

		internal void Iinitialization(Cursor cursor)
		{
			Cursor = cursor;
			// The list is grown or shrunk to the file's SyncCount, so entries kept from an earlier
			// opening are reused. New entries start with their name set to their label.
			while (Syncs.Count < ViewModel.TelrevanFile.FileInfo.SyncCount)
			{
				Syncs.Add(new ExportVioTelrevanSyncViewModel(SelectAll, Syncs, null));
				Syncs[Syncs.Count - 1].Name.Value = Syncs[Syncs.Count - 1].Label;
			}
			while (Syncs.Count > ViewModel.TelrevanFile.FileInfo.SyncCount)
			{
				Syncs.RemoveAt(Syncs.Count - 1);
			}
			// Only indices present in the file's Syncs map are reloaded; other entries keep their
			// previous state. The second argument is the duration in milliseconds, using integer
			// division: 88200 samples at 44100 per second gives 2000.
			for (int i = 0; i < ViewModel.TelrevanFile.FileInfo.SyncCount; i++)
			{
				if (ViewModel.TelrevanFile.Syncs.ContainsKey(i))
				{
					Syncs[i].Change(ViewModel.TelrevanFile.Syncs[i], ((AbstractRawAudioSource)ViewModel.TelrevanFile).Format.SampleCount * 1000L / ((AbstractRawAudioSource)ViewModel.TelrevanFile).Format.SamplesPerSecond, ((AbstractRawAudioSource)ViewModel.TelrevanFile).Format.SampleCount);
					Syncs[i].Verify();
				}
			}
			// If every entry is selected this stays true. Otherwise it becomes false, and the
			// handler clears nothing because not all entries are selected.
			SelectAll.Value = Syncs.All((ExportVioTelrevanSyncViewModel sync) => sync.Select.Value);
			IsIinitialization = true;
		}

		/// <summary>
		/// Passes Cancel to every entry, at most once per initialization.
		/// </summary>
		internal void Cancel()
		{
			if (!IsIinitialization)
			{
				return;
			}
			foreach (ExportVioTelrevanSyncViewModel sync in Syncs)
			{
				sync.Cancel();
			}
			IsIinitialization = false;
		}

		/// <summary>
		/// Commits every entry through its Verify, at most once per initialization. The verify
		/// command calls this after a successful save.
		/// </summary>
		internal void Verify()
		{
			if (!IsIinitialization)
			{
				return;
			}
			foreach (ExportVioTelrevanSyncViewModel sync in Syncs)
			{
				sync.Verify();
			}
			IsIinitialization = false;
		}

		/// <summary>
		/// WriterProjectInfo must run first because it also appends the XML declaration, which has
		/// to come before the root. The file is written under the given path with its extension
		/// replaced by the VIO extension.
		/// </summary>
		internal void Save(string filePath, ObservableCollection<ExportVioTelrevanSyncViewModel> syncs)
		{
			XmlDocument xmlDoc = new XmlDocument();
			XmlElement qExportDataFileElement = WriterProjectInfo(xmlDoc);
			xmlDoc.AppendChild(qExportDataFileElement);
			qExportDataFileElement.AppendChild(WriterSettingsGroup(xmlDoc));
			qExportDataFileElement.AppendChild(WriterChannelGroup(xmlDoc, syncs));
			qExportDataFileElement.AppendChild(WriterSimulationGroup(xmlDoc, syncs));
			qExportDataFileElement.AppendChild(WriterUISettingsGroup(xmlDoc));
			qExportDataFileElement.AppendChild(xmlDoc.CreateElement("QColorGroup"));
			xmlDoc.Save(Path.ChangeExtension(filePath, EnumEx.GetFileTypeExtension(FileType.VIO)));
		}

		/// <summary>
		/// Writes one SimulatedChannel for every sync, selected or not, up to the smaller of
		/// SyncCount and the list length. Labels follow sync position (A1, A2, ...), unlike the
		/// ChannelGroup labels.
		/// </summary>
		private XmlElement WriterSimulationGroup(XmlDocument xmlDoc, IList<ExportVioTelrevanSyncViewModel> syncs)
		{
			XmlElement simulatonGroupElement = xmlDoc.CreateElement("SimulationGroup");
			int jIndex = 0;
			for (int i = 0; i < ViewModel.TelrevanFile.FileInfo.SyncCount && i < syncs.Count; i++)
			{
				simulatonGroupElement.AppendChild(WriterSimulatedChannel(xmlDoc, jIndex, syncs[i].Name.Value));
				jIndex++;
			}
			return simulatonGroupElement;
		}

		private XmlElement WriterSimulatedChannel(XmlDocument xmlDoc, int index, string name)
		{
			XmlElement simulatedChannelElem = xmlDoc.CreateElement("SimulatedChannel");
			simulatedChannelElem.SetAttribute("Label", $"A{index + 1}");
			simulatedChannelElem.SetAttribute("Name", name);
			// A group value other than "-" is prefixed with "#", so "1" becomes "#1"; "-" is
			// written unchanged.
			simulatedChannelElem.SetAttribute("RGB_Group", (ViewModel.SettingsViewModel.Syncs[index].Group.Value != "-") ? ("#" + ViewModel.SettingsViewModel.Syncs[index].Group.Value) : ViewModel.SettingsViewModel.Syncs[index].Group.Value);
			simulatedChannelElem.AppendChild(WriterColor(xmlDoc, index));
			simulatedChannelElem.AppendChild(WriterGammal(xmlDoc, index));
			return simulatedChannelElem;
		}

		private XmlElement WriterUISettingsGroup(XmlDocument xmlDoc)
		{
			XmlElement uiSettingsElem = xmlDoc.CreateElement("UISettingsGroup");
			XmlElement switchActionEditWindowElem = xmlDoc.CreateElement("SwitchActionEditWindow");
			// "Multi" when any sync in the file has a group other than "-". It is "Single"
			// otherwise, including when the file has no syncs.
			switchActionEditWindowElem.SetAttribute("Interface", (!ViewModel.TelrevanFile.Syncs.Any((KeyValuePair<int, TelrevanSync> sync) => sync.Value.Group != "-")) ? "Single" : "Multi");
			switchActionEditWindowElem.SetAttribute("EditMode", "Section");
			switchActionEditWindowElem.SetAttribute("EditSectionType", "Replace");
			switchActionEditWindowElem.SetAttribute("EditNodeType", "Line");
			uiSettingsElem.AppendChild(switchActionEditWindowElem);
			return uiSettingsElem;
		}

		private XmlElement WriterGammal(XmlDocument xmlDoc, int index)
		{
			XmlElement gammaElement = xmlDoc.CreateElement("GammaAdjustCurve");
			// A curve of exactly the two points (0,0) and (100,100) is written as those two
			// points. Any other curve is written from its Datas table of byte pairs, one Dot per
			// pair.
			if (ViewModel.TelrevanFile.Syncs[index].Gamma.Points.Count == 2 && ViewModel.TelrevanFile.Syncs[index].Gamma.Points[0].X == 0 && ViewModel.TelrevanFile.Syncs[index].Gamma.Points[0].Y == 0 && ViewModel.TelrevanFile.Syncs[index].Gamma.Points[1].X == 100 && ViewModel.TelrevanFile.Syncs[index].Gamma.Points[1].Y == 100)
			{
				foreach (GammaPoint point in ViewModel.TelrevanFile.Syncs[index].Gamma.Points)
				{
					gammaElement.AppendChild(WriterDot(xmlDoc, point));
				}
			}
			else
			{
				foreach (KeyValuePair<byte, byte> data in ViewModel.TelrevanFile.Syncs[index].Gamma.Datas)
				{
					gammaElement.AppendChild(WriterDot(xmlDoc, data));
				}
			}
			return gammaElement;
		}

		/// <summary>
		/// Writes a curve point as a Dot with its X and Y.
		/// </summary>
		private static XmlElement WriterDot(XmlDocument xmlDoc, GammaPoint dot)
		{
			XmlElement dotElement = xmlDoc.CreateElement("Dot");
			dotElement.SetAttribute("X", $"{dot.X}");
			dotElement.SetAttribute("Y", $"{dot.Y}");
			return dotElement;
		}

		/// <summary>
		/// Writes a table pair as a Dot, with the key as X and the value as Y.
		/// </summary>
		private static XmlElement WriterDot(XmlDocument xmlDoc, KeyValuePair<byte, byte> dot)
		{
			XmlElement dotElement = xmlDoc.CreateElement("Dot");
			dotElement.SetAttribute("X", $"{dot.Key}");
			dotElement.SetAttribute("Y", $"{dot.Value}");
			return dotElement;
		}

		/// <summary>
		/// Each component is all or nothing against one reference brush. A red brush gives
		/// (255,0,0), a lime brush (0,128,0), a blue brush (0,0,255), and any other brush (0,0,0).
		/// </summary>
		private XmlElement WriterColor(XmlDocument xmlDoc, int index)
		{
			XmlElement colorElement = xmlDoc.CreateElement("Color");
			colorElement.SetAttribute("R", (GuiFactory.SolidColorBrushCompare(ViewModel.SettingsViewModel.Syncs[index].Color.Value, System.Windows.Media.Brushes.Red) ? "255" : "0"));
			colorElement.SetAttribute("G", (GuiFactory.SolidColorBrushCompare(ViewModel.SettingsViewModel.Syncs[index].Color.Value, System.Windows.Media.Brushes.Lime) ? "128" : "0"));
			colorElement.SetAttribute("B", (GuiFactory.SolidColorBrushCompare(ViewModel.SettingsViewModel.Syncs[index].Color.Value, System.Windows.Media.Brushes.Blue) ? "255" : "0"));
			return colorElement;
		}

		/// <summary>
		/// Only selected syncs become channels, and labels are numbered in selection order. With
		/// syncs 0 and 2 selected, sync 0 becomes A1 and sync 2 becomes A2. The counter is a byte
		/// to match the index type WriterChannel takes.
		/// </summary>
		private XmlElement WriterChannelGroup(XmlDocument xmlDoc, IList<ExportVioTelrevanSyncViewModel> syncs)
		{
			XmlElement channelGroupElement = xmlDoc.CreateElement("ChannelGroup");
			byte jIndex = 0;
			for (byte i = 0; i < ViewModel.TelrevanFile.FileInfo.SyncCount && i < syncs.Count; i = (byte)(i + 1))
			{
				if (syncs[i].Select.Value)
				{
					channelGroupElement.AppendChild(WriterChannel(xmlDoc, $"A{jIndex + 1}", i, syncs[i].Name.Value));
					jIndex = (byte)(jIndex + 1);
				}
			}
			return channelGroupElement;
		}

		/// <summary>
		/// Each channel carries its own nodes. The ActionMarks and AudioFile children come from the
		/// whole file, so every channel gets the same marks and file reference.
		/// </summary>
		private XmlElement WriterChannel(XmlDocument xmlDoc, string label, byte index, string name)
		{
			XmlElement channelElement = xmlDoc.CreateElement("Channel");
			channelElement.SetAttribute("label", label);
			channelElement.SetAttribute("name", name);
			channelElement.AppendChild(WriterNodes(xmlDoc, index));
			channelElement.AppendChild(WriterActionMarks(xmlDoc));
			channelElement.AppendChild(WriterActionFile(xmlDoc));
			return channelElement;
		}

		/// <summary>
		/// Records the source file's name, full path and sample rate under an AudioFile element.
		/// </summary>
		private XmlElement WriterActionFile(XmlDocument xmlDoc)
		{
			XmlElement channelActionFileElement = xmlDoc.CreateElement("AudioFile");
			XmlElement fileElement = xmlDoc.CreateElement("TelrevanFile");
			channelActionFileElement.AppendChild(fileElement);
			fileElement.SetAttribute("Name", Path.GetFileName(((AbstractRawAudioSource)ViewModel.TelrevanFile).FilePath));
			fileElement.SetAttribute("Path", ((AbstractRawAudioSource)ViewModel.TelrevanFile).FilePath);
			fileElement.SetAttribute("SampleRate", $"{((AbstractRawAudioSource)ViewModel.TelrevanFile).Format.SamplesPerSecond}");
			return channelActionFileElement;
		}

		private XmlElement WriterActionMarks(XmlDocument xmlDoc)
		{
			XmlElement channelActionMarksElement = xmlDoc.CreateElement("ActionMarks");
			// At 2000 samples per second the marks are written as they are. Any other rate is
			// rescaled below.
			if (((AbstractRawAudioSource)ViewModel.TelrevanFile).Format.SamplesPerSecond == 2000)
			{
				foreach (Mark mark in ((AbstractRawAudioSource)ViewModel.TelrevanFile).Marks)
				{
					channelActionMarksElement.AppendChild(WriterMark(xmlDoc, mark));
				}
			}
			else
			{
				// This factor maps the first sample to 0 and the last sample to the last position
				// at 2000 per second. For 44100 samples at 44100 per second it is 1999/44099, so a
				// mark at 22050 becomes 999.52, which rounds to 1000.
				double sampingDoubixPeriod = (double)(Convert.ToInt32(Math.Round(((AbstractRawAudioSource)ViewModel.TelrevanFile).Format.SampleCount * 2000.0 / ((AbstractRawAudioSource)ViewModel.TelrevanFile).Format.SamplesPerSecond, MidpointRounding.AwayFromZero)) - 1) / (double)(((AbstractRawAudioSource)ViewModel.TelrevanFile).Format.SampleCount - 1);
				List<Mark> rescaledMarks = new List<Mark>();
				foreach (Mark mark in ((AbstractRawAudioSource)ViewModel.TelrevanFile).Marks)
				{
					double scaledPosition = Math.Round(mark.Position * sampingDoubixPeriod, MidpointRounding.AwayFromZero);
					// The scaled value is clamped into the uint range before conversion, so
					// Convert.ToUInt32 cannot overflow.
					if (scaledPosition > (double)uint.MaxValue)
					{
						scaledPosition = uint.MaxValue;
					}
					if (scaledPosition < 0.0)
					{
						scaledPosition = 0.0;
					}
					uint position = Convert.ToUInt32(scaledPosition);
					// A mark is kept only if it lands after the last kept mark. When several marks
					// collapse onto one position, only the first survives, and the output stays
					// strictly increasing.
					if (rescaledMarks.Count == 0)
					{
						rescaledMarks.Add(new Mark(position, mark.Number));
					}
					else if (rescaledMarks[rescaledMarks.Count - 1].Position < position)
					{
						rescaledMarks.Add(new Mark(position, mark.Number));
					}
				}
				foreach (Mark mark in rescaledMarks)
				{
					channelActionMarksElement.AppendChild(WriterMark(xmlDoc, mark));
				}
			}
			return channelActionMarksElement;
		}

		/// <summary>
		/// Number and Text both hold the mark number. Offset is the position times 0.5, which is
		/// milliseconds at 2000 samples per second: position 1000 gives 500. The interpolated
		/// double uses the current culture's decimal separator.
		/// </summary>
		private static XmlElement WriterMark(XmlDocument xmlDoc, Mark mark)
		{
			XmlElement markElement = xmlDoc.CreateElement("ActionMark");
			markElement.SetAttribute("Number", $"{mark.Number}");
			markElement.SetAttribute("Text", $"{mark.Number}");
			markElement.SetAttribute("Offset", $"{mark.Position * 0.5}");
			return markElement;
		}

		/// <summary>
		/// The sync's nodes are resampled from the file's rate to 2000 per second before writing,
		/// so the offsets in WriterNode share the marks' time base.
		/// </summary>
		private XmlElement WriterNodes(XmlDocument xmlDoc, byte index)
		{
			XmlElement nodesElement = xmlDoc.CreateElement("Nodes");
			foreach (TelrevanNode node in TelrevanFile.ResampleNode(ViewModel.TelrevanFile.Syncs[index], ((AbstractRawAudioSource)ViewModel.TelrevanFile).Format.SamplesPerSecond, 2000, true))
			{
				nodesElement.AppendChild(WriterNode(xmlDoc, node));
			}
			return nodesElement;
		}

		/// <summary>
		/// Offset is the resampled sample times 0.5, the same conversion used for marks. Every node
		/// is written with type "General".
		/// </summary>
		private static XmlElement WriterNode(XmlDocument xmlDoc, TelrevanNode node)
		{
			XmlElement nodeElement = xmlDoc.CreateElement("Node");
			nodeElement.SetAttribute("offset", $"{(double)node.Sample * 0.5}");
			nodeElement.SetAttribute("level", $"{node.Level}");
			nodeElement.SetAttribute("type", "General");
			return nodeElement;
		}

		private static XmlElement WriterSettingsGroup(XmlDocument xmlDoc)
		{
			XmlElement settingsGroupElement = xmlDoc.CreateElement("SettingsGroup");
			settingsGroupElement.AppendChild(WriterSettings(xmlDoc));
			return settingsGroupElement;
		}

		/// <summary>
		/// The settings are constants and do not depend on the file or the dialog.
		/// </summary>
		private static XmlElement WriterSettings(XmlDocument xmlDoc)
		{
			XmlElement settingsElement = xmlDoc.CreateElement("Settings");
			settingsElement.SetAttribute("FrameRate", "80");
			settingsElement.SetAttribute("TimeBase", "0.256");
			settingsElement.SetAttribute("Invert", "False");
			settingsElement.SetAttribute("Reverse", "False");
			settingsElement.SetAttribute("Period", "True");
			settingsElement.SetAttribute("Extension", "False");
			return settingsElement;
		}

		/// <summary>
		/// Appends the declaration to the document itself but returns the root unattached; Save
		/// appends it. The identification attributes are written verbatim.
		/// </summary>
		private static XmlElement WriterProjectInfo(XmlDocument xmlDoc)
		{
			XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
			xmlDoc.AppendChild(xmldecl);
			XmlElement qExportDataFileElement = xmlDoc.CreateElement("Project");
			qExportDataFileElement.SetAttribute("product", "Q-Visio");
			qExportDataFileElement.SetAttribute("version", "1.80 [Build 180511.00]");
			qExportDataFileElement.SetAttribute("p1:xsi", "project.xsd");
			qExportDataFileElement.SetAttribute("xmlns:p1", "noNamespaceSchemaLocation");
			return qExportDataFileElement;
		}

		/// <summary>
		/// Each read creates a new command bound to this view model.
		/// </summary>
		public ICommand CancelCommand => new ExportVioCancelCommand(this);

		public ICommand VerifyCommand => new ExportVioVerifyCommand(this);

		public ICommand SelectAllItemCommand => new ExportVioSelectAllItemCommand(this);

		public class ExportVioSelectAllItemCommand : AbstractCommand
		{
			public ExportVioSelectAllItemCommand(ExportVioViewModel viewModel)
				: base(viewModel)
			{
			}

			/// <summary>
			/// Flips SelectAll, which runs the constructor's handler to update the entries.
			/// </summary>
			public override void Execute(object parameter)
			{
				base.ViewModel.SelectAll.Value = !base.ViewModel.SelectAll.Value;
			}
		}

		public class ExportVioCancelCommand : AbstractCommand
		{
			public ExportVioCancelCommand(ExportVioViewModel viewModel)
				: base(viewModel)
			{
			}

			/// <summary>
			/// Acts only when the parameter is a Window. It discards the entries' edits and then
			/// closes the window.
			/// </summary>
			public override void Execute(object parameter)
			{
				Window window = parameter as Window;
				if (base.ViewModel == null || window == null)
				{
					return;
				}
				base.ViewModel.Cancel();
				window.Close();
			}
		}

		public class ExportVioVerifyCommand : AbstractCommand
		{
			/// <summary>
			/// Builds a file dialog filter: display text, then "|" and a wildcard pattern for the
			/// VIO type.
			/// </summary>
			protected static string FilterName => FileName(FileType.VIO) ?? "";

			public ExportVioVerifyCommand(ExportVioViewModel viewModel)
				: base(viewModel)
			{
			}

			protected static string FileName(FileType type)
			{
				return EnumEx.GetFileTypeExtension(type).ToUpper() + " " + GuiFactory.GetXmlDataProviderString("File") + "(" + IOUtils.CombineExtension("*", type) + ")|" + IOUtils.CombineExtension("*", type);
			}

			public override void Execute(object parameter)
			{
				Window window = parameter as Window;
				if (base.ViewModel == null || window == null)
				{
					return;
				}
				try
				{
					// Export is refused when the file is not a TELREVAN file or is being edited; the
					// message shows the path with a TELREVAN extension.
					if (!base.ViewModel.ViewModel.IsTelrevanFile || base.ViewModel.ViewModel.Editing.Value)
					{
						Mouse.OverrideCursor = base.ViewModel.Cursor;
						MessageFactory.MessageBoxShow(ErrorCode.E0004, FormSingleton.MainForm, MessageBoxButton.OK, Path.ChangeExtension(((AbstractRawAudioSource)base.ViewModel.ViewModel.TelrevanFile).FilePath, EnumEx.GetFileTypeExtension(FileType.TELREVAN)));
						return;
					}
					// At least one sync must be selected before anything is written.
					if (base.ViewModel.Syncs.Count == 0 || !base.ViewModel.Syncs.Any((ExportVioTelrevanSyncViewModel sync) => sync.Select.Value))
					{
						Mouse.OverrideCursor = base.ViewModel.Cursor;
						MessageFactory.MessageBoxShow(ErrorCode.E0010, FormSingleton.MainForm, MessageBoxButton.OK, "1");
						return;
					}
					// Pairwise check of selected entries for equal names. The message names the
					// later label first. Unselected entries may share names.
					for (int i = 0; i < base.ViewModel.Syncs.Count; i++)
					{
						if (!base.ViewModel.Syncs[i].Select.Value)
						{
							continue;
						}
						for (int j = i + 1; j < base.ViewModel.Syncs.Count; j++)
						{
							if (base.ViewModel.Syncs[j].Select.Value && base.ViewModel.Syncs[j].Name.Value == base.ViewModel.Syncs[i].Name.Value)
							{
								Mouse.OverrideCursor = base.ViewModel.Cursor;
								MessageFactory.MessageBoxShow(ErrorCode.E0014, FormSingleton.MainForm, MessageBoxButton.OK, base.ViewModel.Syncs[j].Label, base.ViewModel.Syncs[i].Label);
								return;
							}
						}
					}
					InvokeSaveFileDialog saveFileDialog = new InvokeSaveFileDialog
					{
						Title = GuiFactory.GetXmlDataProviderString("ExportVIO"),
						Filter = FilterName
					};
					// Closing the save dialog without OK closes the window without calling Cancel
					// or Verify, so the initialization flag stays set.
					if (saveFileDialog.Invoke(new Wpf32Window(FormSingleton.MainForm)) != System.Windows.Forms.DialogResult.OK)
					{
						window.Close();
						return;
					}
					Mouse.OverrideCursor = Cursors.Wait;
					// The protection check uses the final path with the VIO extension. On refusal
					// the window stays open, because the return skips the Close at the end.
					if (SystemInfo.AreAccessRulesProtected(Path.ChangeExtension(saveFileDialog.InvokeDialog.FileName, EnumEx.GetFileTypeExtension(FileType.VIO))) && !SystemInfo.IsUserAdministrator)
					{
						Mouse.OverrideCursor = base.ViewModel.Cursor;
						MessageFactory.MessageBoxShow(ErrorCode.E000B, FormSingleton.MainForm, MessageBoxButton.OK, saveFileDialog.InvokeDialog.FileName);
						return;
					}
					try
					{
						// A failure while building or writing reports E0004 with the chosen path
						// and leaves the window open. Only a successful save reaches Verify.
						base.ViewModel.Save(saveFileDialog.InvokeDialog.FileName, base.ViewModel.Syncs);
					}
					catch
					{
						Mouse.OverrideCursor = base.ViewModel.Cursor;
						MessageFactory.MessageBoxShow(ErrorCode.E0004, FormSingleton.MainForm, MessageBoxButton.OK, saveFileDialog.InvokeDialog.FileName);
						return;
					}
					base.ViewModel.Verify();
				}
				catch (OutOfMemoryException)
				{
					MessageFactory.MessageBoxShow(ErrorCode.E0013, window, MessageBoxButton.OK);
				}
				window.Close();
			}
		}

		/// <summary>
		/// Base for this dialog's commands, holding the view model they act on.
		/// </summary>
		public abstract class AbstractCommand : ICommands
		{
			protected ExportVioViewModel ViewModel { get; }

			protected AbstractCommand(ExportVioViewModel viewModel)
			{
				ViewModel = viewModel;
			}
		}
	}
}
