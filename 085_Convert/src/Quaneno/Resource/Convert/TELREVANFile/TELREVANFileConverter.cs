/*
 * Writes a TelrevanFile out as two files through the provider. One is an XML project file with the
 * VIO extension. The other is an NYW audio file built from the same format, samples and cue
 * points. Save builds the XML under a Project root with settings, channel and simulation groups
 * plus two empty groups. WriterChannelGroup sets the sourceChannelIndex field before each
 * WriterChannel call, and WriterNodes reads it, so that order must hold. Any exception during
 * either write returns false, but by then an earlier file may already have been written.
 */
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Telrevan;
using Quaneno.Audio.Wave;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Quaneno.Resource.Convert.TELREVANFile
{
	internal class TELREVANFileConverter
	{
        /// <summary>
        /// Element and attribute names used when building the project XML.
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
            internal const string Simulation_LABEL = "Label";
            internal const string Simulation_NAME = "Name";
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

            internal const string QCOLOR_GROUP = "QColorGroup";
        }

		internal TelrevanFile TelrevanFile { get; }

		internal IOutputStreamProvider OtputStreamProvider { get; }

		internal int[] OutputChannelIndex { get; }

		/// <summary>
		/// Set by WriterChannelGroup just before each unmuted WriterChannel call and read by
		/// WriterNodes to pick the Syncs entry; muted channels do not use it.
		/// </summary>
		private int sourceChannelIndex;

		internal TELREVANFileConverter(TelrevanFile telrevanFile, IOutputStreamProvider outputStreamProvider, params int[] outputChannelIndex)
		{
			TelrevanFile = telrevanFile;
			OtputStreamProvider = outputStreamProvider;
			OutputChannelIndex = outputChannelIndex;
		}

		internal bool Execute()
		{
			try
			{
				// Both outputs are named after TelrevanFile.FilePath with its extension replaced.
				using (var vqoOutputStream = OtputStreamProvider.Open($"{Path.GetFileNameWithoutExtension(TelrevanFile.FilePath)}.{EnumEx.GetFileTypeExtension(FileType.VIO)}"))
				{
					Save(vqoOutputStream);
				}

				using (var nywOutputStream = OtputStreamProvider.Open($"{Path.GetFileNameWithoutExtension(TelrevanFile.FilePath)}.{EnumEx.GetFileTypeExtension(FileType.NYW)}"))
				{
					var nywFile = new NywFile(TelrevanFile.Format, TelrevanFile.SampleDatas, new NywFileInfo(), TelrevanFile.CuePoints);
					AudioManager.Write(nywFile, nywOutputStream);
				}

				return true;
			}
			catch
			{
				return false;
			}
		}

		internal void Save(System.IO.Stream stream)
		{
			var xmlDoccument = new XmlDocument();
			// WriterProjectInfo appends the XML declaration to the document itself, so it must run
			// before the root element is appended.
			var rootXmlElm = WriterProjectInfo(xmlDoccument);
			xmlDoccument.AppendChild(rootXmlElm);
			rootXmlElm.AppendChild(WriterSettingsGroup(xmlDoccument));
			rootXmlElm.AppendChild(WriterChannelGroup(xmlDoccument));
			rootXmlElm.AppendChild(WriterSimulationGroup(xmlDoccument));
			rootXmlElm.AppendChild(xmlDoccument.CreateElement(TELREVANFileConverter.NodeName.UI_SETTINGS_GROUP));
			rootXmlElm.AppendChild(xmlDoccument.CreateElement(TELREVANFileConverter.NodeName.QCOLOR_GROUP));
			xmlDoccument.Save(stream);
		}

		private XmlElement WriterSimulationGroup(XmlDocument xmlDoc)
		{
			var element = xmlDoc.CreateElement(TELREVANFileConverter.NodeName.SIMULATION_GROUP);
			var autoNum = 0;
			// Runs over the smaller of SyncCount and Syncs.Count, giving simulated channels
			// labelled A1, A2, … and named Q1, Q2, ….
			for (var i = 0; i < TelrevanFile.FileInfo.SyncCount; i++)
			{
				if (i >= TelrevanFile.Syncs.Count)
				{
					break;
				}
				// autoNum always equals i here, so WriterGammal also uses it as the Syncs index.
				element.AppendChild(WriterSimulatedChannel(xmlDoc, autoNum, string.Format("Q{0}", i + 1)));
				autoNum++;
			}
			return element;
		}

		private XmlElement WriterSimulatedChannel(XmlDocument xmlDoc, int index, string name)
		{
			var xElement = xmlDoc.CreateElement(TELREVANFileConverter.NodeName.SIMULATED_CHANNEL);
			xElement.SetAttribute(TELREVANFileConverter.NodeName.Simulation_LABEL, string.Format($"A{index + 1}"));
			xElement.SetAttribute(TELREVANFileConverter.NodeName.Simulation_NAME, name);
			xElement.SetAttribute(NodeName.RGB_GROUP, "-");

			xElement.AppendChild(WriterGammal(xmlDoc, index));
			return xElement;
		}

		private XmlElement WriterGammal(XmlDocument xmlDoc, int index)
		{
			var xElement = xmlDoc.CreateElement(TELREVANFileConverter.NodeName.GAMMA_ADJUST_CURVE);
			// A curve of exactly the two points (0,0) and (100,100) is written as those points;
			// any other curve is written from its Datas pairs, with the key as X and the value as
			// Y.
			if (TelrevanFile.Syncs[index].Gamma.Points.Count == 2 &&
				TelrevanFile.Syncs[index].Gamma.Points[0].X == 0 &&
				TelrevanFile.Syncs[index].Gamma.Points[0].Y == 0 &&
				TelrevanFile.Syncs[index].Gamma.Points[1].X == 100 &&
				TelrevanFile.Syncs[index].Gamma.Points[1].Y == 100)
			{
				foreach (var item in TelrevanFile.Syncs[index].Gamma.Points)
				{
					xElement.AppendChild(WriterDot(xmlDoc, item));
				}
			}
			else
			{
				foreach (var item in TelrevanFile.Syncs[index].Gamma.Datas)
				{
					xElement.AppendChild(WriterDot(xmlDoc, item));
				}
			}
			return xElement;
		}

		private static XmlElement WriterDot(XmlDocument xmlDoc, GammaPoint dot)
		{
			var xnode = xmlDoc.CreateElement(TELREVANFileConverter.NodeName.DOT);
			xnode.SetAttribute(TELREVANFileConverter.NodeName.X, string.Format("{0}", dot.X));
			xnode.SetAttribute(TELREVANFileConverter.NodeName.Y, string.Format("{0}", dot.Y));
			return xnode;
		}

		private static XmlElement WriterDot(XmlDocument xmlDoc, KeyValuePair<byte, byte> dot)
		{
			var xnode = xmlDoc.CreateElement(TELREVANFileConverter.NodeName.DOT);
			xnode.SetAttribute(TELREVANFileConverter.NodeName.X, string.Format("{0}", dot.Key));
			xnode.SetAttribute(TELREVANFileConverter.NodeName.Y, string.Format("{0}", dot.Value));
			return xnode;
		}

		private XmlElement WriterChannelGroup(XmlDocument xmlDoc)
		{
			var element = xmlDoc.CreateElement(TELREVANFileConverter.NodeName.CHANNEL_GROUP);
			byte autoNum = 0;

			// Works on a copy, so the removals below leave OutputChannelIndex untouched.
			var channelList = OutputChannelIndex.ToList();
			var isOutputAllChannel = channelList.Count == 0;

			for (var i = 0; i < TelrevanFile.FileInfo.SyncCount; i++)
			{
				if (i >= TelrevanFile.Syncs.Count)
				{
					break;
				}

				// Requested indices that match a sync are written in source order and removed from
				// the list. For example, a request of {5, 1} with 3 syncs writes Q2 as A1 and
				// leaves {5}.
				if (channelList.Contains(i) || isOutputAllChannel)
				{
					sourceChannelIndex = i;
					element.AppendChild(WriterChannel(xmlDoc, autoNum, string.Format("Q{0}", i + 1), false));
					autoNum++;

					if (!isOutputAllChannel)
					{
						channelList.Remove(i);
					}
				}
			}

			// Leftover indices have no matching sync and are appended in sorted order as muted
			// channels; in the example, Q6 becomes A2. Remove drops only one occurrence, so with
			// {1, 1} Q2 is written unmuted and then again muted.
			if (!isOutputAllChannel)
			{
				channelList.Sort();

				foreach (var index in channelList)
				{
					element.AppendChild(WriterChannel(xmlDoc, autoNum, string.Format("Q{0}", index + 1), true));
					autoNum++;
				}
			}

			return element;
		}

		private XmlElement WriterChannel(XmlDocument xmlDoc, byte index, string name, bool isMute)
		{
			var xmlElement = xmlDoc.CreateElement(TELREVANFileConverter.NodeName.CHANNEL);
			// The label follows output position while the name follows the source index, so they
			// can differ, e.g. A1 named Q2.
			xmlElement.SetAttribute(TELREVANFileConverter.NodeName.Channel_LABEL, string.Format($"A{index + 1}"));
			xmlElement.SetAttribute(TELREVANFileConverter.NodeName.Channel_NAME, name);
			xmlElement.AppendChild(WriterNodes(xmlDoc, index, isMute));

			// Muted channels get only their flat node list and no ActionMarks element.
			if (!isMute)
			{
				xmlElement.AppendChild(WriterActionMarks(xmlDoc));
			}

			return xmlElement;
		}

		private XmlElement WriterActionMarks(XmlDocument xmlDoc)
		{
			var element = xmlDoc.CreateElement(TELREVANFileConverter.NodeName.ACTION_MARKS);

			// At 1000 samples per second the mark positions are written unchanged.
			if (TelrevanFile.Format.SamplesPerSecond == 1000)
			{
				foreach (var item in TelrevanFile.Marks)
				{
					element.AppendChild(WriterMark(xmlDoc, item));
				}
			}
			else
			{
				// Scales sample positions onto a 1000-per-second timeline so that the last sample
				// lands on the last millisecond. For example, SampleCount 16001 at 16000 Hz gives
				// round(1000.0625) = 1000, so the factor is 999 / 16000 = 0.0624375, and a mark at
				// sample 16000 becomes 999.
				var deviationQuof = (System.Convert.ToInt32(Math.Round(TelrevanFile.Format.SampleCount * 1000.0 / TelrevanFile.Format.SamplesPerSecond)) - 1) / (double)(TelrevanFile.Format.SampleCount - 1);

				var mList = new List<Mark>();

				foreach (var item in TelrevanFile.Marks)
				{
					var position = System.Convert.ToUInt32(Math.Round(item.Position * deviationQuof));
					if (mList.Count == 0)
					{
						mList.Add(new Mark(position, item.Number));
					}
					else
					{
						// A mark is kept only if its scaled position exceeds the last kept one, so
						// output offsets rise strictly; two marks that round to the same
						// millisecond keep only the first.
						if (mList[mList.Count - 1].Position < position)
						{
							mList.Add(new Mark(position, item.Number));
						}
					}
				}

				foreach (var item in mList)
				{
					element.AppendChild(WriterMark(xmlDoc, item));
				}
			}

			return element;
		}

		private static XmlElement WriterMark(XmlDocument xmlDoc, Mark mark)
		{
			var element = xmlDoc.CreateElement(TELREVANFileConverter.NodeName.ACTION_MARK);
			element.SetAttribute(TELREVANFileConverter.NodeName.NUMBER, string.Format("{0}", mark.Number));
			element.SetAttribute(TELREVANFileConverter.NodeName.TEXT, string.Format("{0}", mark.Number));
			element.SetAttribute(TELREVANFileConverter.NodeName.MARK_OFFSET, string.Format("{0}", mark.Position));
			return element;
		}

		private XmlElement WriterNodes(XmlDocument xmlDoc, byte index, bool isMute)
		{
			var lNodes = xmlDoc.CreateElement(TELREVANFileConverter.NodeName.NODES);
			// Exports nodes converted from the file's sample rate to 1000; a muted channel reads
			// Syncs[0] only to get its first and last node.
			var nNodes = TelrevanFile.ExportActionNode(
				TelrevanFile.Syncs[isMute ? 0 : sourceChannelIndex],
				TelrevanFile.Format.SamplesPerSecond,
				1000,
				true);

			// Muted channels keep only the first and last node, both set to level 0, giving a flat
			// zero line; an empty node list throws here, and Execute turns that into false.
			if (isMute)
			{
				nNodes[0].Level = 0;
				nNodes[nNodes.Count - 1].Level = 0;
				nNodes = new List<TelrevanNode>()
				{
					nNodes[0],
					nNodes[nNodes.Count-1]
				};
			}

			foreach (var item in nNodes)
			{
				lNodes.AppendChild(WriterNode(xmlDoc, item));
			}
			return lNodes;
		}

		private static XmlElement WriterNode(XmlDocument xmlDoc, TelrevanNode node)
		{
			var element = xmlDoc.CreateElement(TELREVANFileConverter.NodeName.NODE);
			element.SetAttribute(TELREVANFileConverter.NodeName.NODE_OFFSET, string.Format("{0}", node.Sample));
			element.SetAttribute(TELREVANFileConverter.NodeName.LEVEL, string.Format("{0}", node.Level));
			element.SetAttribute(TELREVANFileConverter.NodeName.TYPE, "General");
			return element;
		}

		private static XmlElement WriterSettingsGroup(XmlDocument xmlDoc)
		{
			var element = xmlDoc.CreateElement(TELREVANFileConverter.NodeName.SETTINGS_GROUP);
			element.AppendChild(WriterSettings(xmlDoc));
			return element;
		}

		private static XmlElement WriterSettings(XmlDocument xmlDoc)
		{
			var element = xmlDoc.CreateElement(TELREVANFileConverter.NodeName.SETTINGS);
			// Fixed settings values that do not depend on the input file.
			element.SetAttribute(TELREVANFileConverter.NodeName.FRAMERATE, "80");
			element.SetAttribute(TELREVANFileConverter.NodeName.TIMEBASE, "0.256");
			element.SetAttribute(TELREVANFileConverter.NodeName.INVERT, "False");
			element.SetAttribute(TELREVANFileConverter.NodeName.REVERSE, "False");
			element.SetAttribute(TELREVANFileConverter.NodeName.PERIOD, "True");
			element.SetAttribute(TELREVANFileConverter.NodeName.EXTENSION, "False");
			return element;
		}

		private static XmlElement WriterProjectInfo(XmlDocument xmlDoc)
		{
			var version = "1.80 [Build 180511.00]";
			var xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
			xmlDoc.AppendChild(xmldecl);

			// The root element is returned unattached; Save appends it after the declaration.
			var rootMode = xmlDoc.CreateElement(TELREVANFileConverter.NodeName.PROJECT);
			rootMode.SetAttribute("product", "Q-Visio");
			rootMode.SetAttribute("version", version);
			rootMode.SetAttribute("p1:xsi", "project.xsd");
			rootMode.SetAttribute("xmlns:p1", "noNamespaceSchemaLocation");
			return rootMode;
		}
	}
}
