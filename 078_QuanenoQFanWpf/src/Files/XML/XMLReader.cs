/*
 * Loads a saved project XML file into a ProjectFile. Read opens the file through XmlUtil, takes
 * the Product root and sorts its children into one option group, one IO mapping, one picture group
 * and any number of action groups, then fills the ProjectFile in a fixed order: options, pin
 * mapping, pictures, actions. Options are first collected by name into an OptionNodes map and then
 * applied by a lazily built list of visitor delegates; each action child is read the same way by a
 * second delegate list plus a hex-encoded control map. Pictures arrive in several encodings: two
 * attribute-per-pixel layouts, a hex bit layout and a reference to a Vixen file. An optional
 * IPorgressInvoke receives progress at fixed points, with the picture phase given the band 31–99.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Media;
using System.Xml;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Files.Project;
using Quaneno.QFan.Wpf.NYEnum;
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.Util;
using Quaneno.QFan.Wpf.ViewModel.Percentage;

namespace Quaneno.QFan.Wpf.Files.XML
{
	/// <summary>
	/// Instances only cache the two delegate lists; the two attribute-based picture readers are
	/// static and need no instance.
	/// </summary>
	class XMLReader
	{
		/// <summary>
		/// 固件寸檔格式 1.x　停止使用
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		public static FasData ReadPictureNode2(XmlNode node)
		{
			// Expects LED-type children whose Index attribute is the level, each holding
			// resolution-type children with Index, R, G and B; for example level 2 with resolution
			// 5 and R=255, G=0, B=0 sets p[5, 2] to pure red.
			FasData p = new FasData();

			foreach (XmlNode ln in node.ChildNodes)
			{
				XmlAttribute xatt;
				int level;
				// The && chain stops at the first missing attribute or failed parse, so an
				// incomplete node is skipped silently and xatt can be reused for every lookup.
				if (XMLFactory.GetNodeType(ln.Name) == NodeType.LED
					&& ReadAttribute(ln, AttributeType.Index, out xatt)
					&& int.TryParse(xatt.Value, out level))
				{
					foreach (XmlNode rn in ln.ChildNodes)
					{
						int resolution;
						byte r, g, b;
						if (XMLFactory.GetNodeType(rn.Name) == NodeType.Resolution
							&& ReadAttribute(rn, AttributeType.Index, out xatt)
							&& int.TryParse(xatt.Value, out resolution)
							&& ReadAttribute(rn, AttributeType.R, out xatt)
							&& byte.TryParse(xatt.Value, out r)
							&& ReadAttribute(rn, AttributeType.G, out xatt)
							&& byte.TryParse(xatt.Value, out g)
							&& ReadAttribute(rn, AttributeType.B, out xatt)
							&& byte.TryParse(xatt.Value, out b))
						{
							// The first indexer argument is the resolution position and the second
							// the LED level, the same order used by the other picture readers.
							p[resolution, level] = Color.FromRgb(r, g, b);
						}

					}
				}

			}

			return p;
		}

		/// <summary>
		/// 固件寸檔格式 2.x
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		public static FasData ReadPictureNode3(XmlNode node)
		{
			// Unlike the nested layout, each Pixel node carries its LED level, resolution and
			// colour as attributes on a single element.
			FasData pic = new FasData();

			foreach (XmlNode pn in node.ChildNodes)//控制點
			{
				XmlAttribute xatt;
				int level, res;
				byte r, g, b;
				// byte.TryParse rejects anything outside 0–255, so a pixel with R="300" is dropped
				// whole rather than clamped.
				if (XMLFactory.GetNodeType(pn.Name) == NodeType.Pixel
					&& ReadAttribute(pn, AttributeType.LED, out xatt)
					&& int.TryParse(xatt.Value, out level)
					&& ReadAttribute(pn, AttributeType.Resolution, out xatt)
					&& int.TryParse(xatt.Value, out res)
					&& ReadAttribute(pn, AttributeType.R, out xatt)
					&& byte.TryParse(xatt.Value, out r)
					&& ReadAttribute(pn, AttributeType.G, out xatt)
					&& byte.TryParse(xatt.Value, out g)
					&& ReadAttribute(pn, AttributeType.B, out xatt)
					&& byte.TryParse(xatt.Value, out b))
				{
					pic[res, level] = Color.FromRgb(r, g, b);
				}
			}

			return pic;
		}

		/// <summary>
		/// 讀取屬性
		/// </summary>
		/// <param name="att"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		static bool ReadAttribute(XmlNode node, AttributeType type, out XmlAttribute att)
		{
			// XmlNode.Attributes is null for non-element nodes such as comments and text, which
			// lets callers walk ChildNodes without filtering node kinds first.
			if (node != null && node.Attributes != null)
			{
				// The enum member's own name is tried first, then the alternative spelling that
				// XMLFactory.GetString returns for the same type.
				att = node.Attributes[type.ToString()];
				if (att == null)
				{
					att = node.Attributes[XMLFactory.GetString(type)];
				}
				return att != null;
			}

			att = null;
			return false;
		}

		/// <summary>
		/// 讀取寸檔
		/// </summary>
		/// <param name="path"></param>
		/// <param name="Data"></param>
		/// <returns></returns>
		public bool Read(string path, out ProjectFile Data, IPorgressInvoke progress = null)
		{
			// Set before any early return, so every false result leaves Data null.
			Data = null;

			XmlUtil xu = new XmlUtil();

			if (!xu.Open(path))
				return false;

			if (progress != null)
				progress.ProgressChange(10);

			XmlNode mainNode = null;
			// When several Product roots are present, the last one is used.
			foreach (XmlNode node in xu.Roots)
			{
				if (XMLFactory.GetNodeType(node.Name) == NodeType.Product)
				{
					mainNode = node;
				}
			}

			if (mainNode == null)
				return false;

			List<XmlNode> AoGroup = new List<XmlNode>();
			XmlNode optionGroupNode = null, picGroupNode = null, mappingNode = null;
			// Only action groups accumulate; for the other three kinds, a repeated node replaces
			// the earlier one and only the last is read.
			foreach (XmlNode n in mainNode.ChildNodes)
			{
				switch (XMLFactory.GetNodeType(n.Name))
				{
					case NodeType.OptionGroup:
						optionGroupNode = n;
						break;
					case NodeType.ActionGroup:
						AoGroup.Add(n);
						break;
					case NodeType.PictureGroup:
						picGroupNode = n;
						break;
					case NodeType.IOMapping:
						mappingNode = n;
						break;
				}
			}

			if (progress != null)
				progress.ProgressChange(20);

			// The option group is the only required section; a missing IO mapping or picture group
			// yields a null node, which those readers accept and ignore.
			if (optionGroupNode == null)
				return false;

			Data = new ProjectFile(path);



			// Options must be read first: ReadActionGroup uses Option.LEDCount, and the pin
			// mapping below is written after the pin names set by the option visitors.
			ReadOptionGroup(Data, optionGroupNode);


			if (progress != null)
				progress.ProgressChange(25);

			// For a pin name also set by the option visitors, this IO-mapping entry is the last
			// one assigned.
			ReadPINMapping(Data, mappingNode);

			if (progress != null)
				progress.ProgressChange(30);

			// ReadPictureGroup reports a 0–100 share of its own work; the wrapper receives the
			// 31–99 band and the caller's handle.
			ReadPictureGroup(Data, picGroupNode, new PorgressInvoke() { Min = 31, Max = 99, Handle = progress });

			// If LEDCount was unparsable it is -1, and every control map then stays empty because
			// ReadControlMap's bit loop never runs.
			ReadActionGroup(Data, AoGroup, Data.Option.LEDCount);

			if (progress != null)
				progress.ProgressChange(100);

			return true;
		}

		void ReadOptionGroup(ProjectFile data, XmlNode node)
		{
			// Maps each child's Name attribute to an AttributeType; names XMLFactory does not
			// recognise (None) are dropped, and a repeated name is assigned again, with the later
			// node assigned last.
			OptionNodes options = new OptionNodes();

			foreach (XmlNode n in node.ChildNodes)
			{
				XmlAttribute att;
				if (ReadAttribute(n, AttributeType.Name, out att))
				{
					AttributeType type = XMLFactory.GetAttributeType(att.Value);
					if (type != AttributeType.None)
						options[type] = n;
				}
			}

			// Every visitor runs on each read, whatever the file contains; each one checks whether
			// its own key is present.
			foreach (Action<ProjectFile, OptionNodes> visit in this.OptionReader)
			{
				visit(data, options);
			}
		}

		IList<Action<ProjectFile, OptionNodes>> _OptionReader;
		IList<Action<ProjectFile, OptionNodes>> OptionReader
		{
			get
			{
				if (_OptionReader == null)
				{
					// Built once per instance. Order matters: Visit_RX precedes Visit_RXPIN, which
					// applies the RX pin only when RX is already true, and Visit_DetectPIN
					// precedes Visit_PINMapping, so an equal pin name ends up with the mapping
					// entry.
					_OptionReader = new List<Action<ProjectFile, OptionNodes>>
					{
						this.Visit_Angle,
						this.Visit_B,
						this.Visit_Chip,
						this.Visit_ClientName,
						this.Visit_DetectPIN,
						this.Visit_EnabledExternalASM,
						this.Visit_EnabledPowerOnPlay,
						this.Visit_ExternalASM,
						this.Visit_G,
						this.Visit_Inner,
						this.Visit_LED_Gap,
						this.Visit_LEDWidth,
						this.Visit_MotorDirection,
						this.Visit_OSC,
						this.Visit_LEDCount,
						this.Visit_PINMapping,
						this.Visit_PowerOnDelay,
						this.Visit_PowerOnPlay,
						this.Visit_R,
						this.Visit_Resolution,
						this.Visit_RXBit,
						this.Visit_IRCRC,
						this.Visit_RX,
						this.Visit_RXPIN,
						this.Visit_VDD,
						this.Visit_Brightness,
						this.Visit_LED_Type,
						this.Visit_Image_Type,
						this.Visit_LVR,
						this.Visit_Color_Mode_Type,
						this.Visit_LED_Data0,
						this.Visit_LED_Data1,
					};
				}

				return _OptionReader;
			}
		}

		void Visit_Angle(ProjectFile data, OptionNodes options)
		{
			// A missing key leaves the current value; a present but unparsable value writes -1.
			// float.TryParse here uses the current culture's number format.
			if (options.ContainsKey(AttributeType.Angle))
			{
				float angle;
				if (float.TryParse(options[AttributeType.Angle].InnerText, out angle))
				{
					data.Option.Angle = angle;
				}
				else
				{
					data.Option.Angle = -1;
				}
			}
		}

		void Visit_B(ProjectFile data, OptionNodes options)
		{
			if (options.ContainsKey(AttributeType.B))
			{
				byte b;
				// An unparsable or out-of-range colour component falls back to 0.
				if (byte.TryParse(options[AttributeType.B].InnerText, out b))
				{
					data.Option.B = b;
				}
				else
				{
					data.Option.B = 0;
				}
			}
		}

		void Visit_Chip(ProjectFile data, OptionNodes options)
		{
			if (options.ContainsKey(AttributeType.Chip))
			{
				data.Option.Chip = options[AttributeType.Chip].InnerText;
			}
		}

		void Visit_ClientName(ProjectFile data, OptionNodes options)
		{
			if (options.ContainsKey(AttributeType.ClientName))
			{
				data.Option.ClientName = options[AttributeType.ClientName].InnerText;
			}
		}

		void Visit_ExternalASM(ProjectFile data, OptionNodes options)
		{
			if (options.ContainsKey(AttributeType.ExternalASM))
			{
				data.Option.ExternalASM = options[AttributeType.ExternalASM].InnerText;
			}
		}

		void Visit_EnabledExternalASM(ProjectFile data, OptionNodes options)
		{
			if (options.ContainsKey(AttributeType.EnabledExternalASM))
			{
				bool b;
				// bool.TryParse accepts only "True" or "False" (any case, surrounding whitespace
				// allowed), so values such as "1" fall back to false.
				if (bool.TryParse(options[AttributeType.EnabledExternalASM].InnerText, out b))
				{
					data.Option.Enabled_ExternalASM = b;
				}
				else
				{
					data.Option.Enabled_ExternalASM = false;
				}
			}
		}

		void Visit_EnabledPowerOnPlay(ProjectFile data, OptionNodes options)
		{
			if (options.ContainsKey(AttributeType.EnabledPowerOnPlay))
			{
				bool b;
				if (bool.TryParse(options[AttributeType.EnabledPowerOnPlay].InnerText, out b))
				{
					data.Option.EnabledPowerOnPlay = b;
				}
				else
				{
					data.Option.EnabledPowerOnPlay = false;
				}
			}
		}

		void Visit_G(ProjectFile data, OptionNodes options)
		{
			if (options.ContainsKey(AttributeType.G))
			{
				byte b;
				if (byte.TryParse(options[AttributeType.G].InnerText, out b))
				{
					data.Option.G = b;
				}
				else
				{
					data.Option.G = 0;
				}
			}
		}

		void Visit_Inner(ProjectFile data, OptionNodes options)
		{
			// The option key is Inside, but the value is stored in Option.Inner.
			if (options.ContainsKey(AttributeType.Inside))
			{
				int inside;
				if (int.TryParse(options[AttributeType.Inside].InnerText, out inside))
				{
					data.Option.Inner = inside;
				}
				else
				{
					data.Option.Inner = -1;
				}
			}
		}

		void Visit_LEDCount(ProjectFile data, OptionNodes options)
		{
			// The PinCount option feeds Option.LEDCount, which later limits how many bits each
			// control map decodes.
			if (options.ContainsKey(AttributeType.PinCount))
			{
				int pincnt;
				if (int.TryParse(options[AttributeType.PinCount].InnerText, out pincnt))
				{
					data.Option.LEDCount = pincnt;
				}
				else
				{
					data.Option.LEDCount = -1;
				}
			}
		}

		void Visit_LED_Gap(ProjectFile data, OptionNodes options)
		{
			if (options.ContainsKey(AttributeType.LED_Gap))
			{

				int space;
				// The LED_Gap key is stored as Option.Spacing.
				if (int.TryParse(options[AttributeType.LED_Gap].InnerText, out space))
				{
					data.Option.Spacing = space;
				}
				else
				{
					data.Option.Spacing = -1;
				}
			}
		}

		void Visit_LEDWidth(ProjectFile data, OptionNodes options)
		{
			if (options.ContainsKey(AttributeType.LedSize))
			{
				int width;
				if (int.TryParse(options[AttributeType.LedSize].InnerText, out width))
				{
					data.Option.LEDWidth = width;
				}
				else
				{
					data.Option.LEDWidth = -1;
				}
			}
		}

		void Visit_MotorDirection(ProjectFile data, OptionNodes options)
		{
			if (options.ContainsKey(AttributeType.MotorDirection))
			{
				data.Option.MotorDirection = options[AttributeType.MotorDirection].InnerText;
			}
		}

		void Visit_OSC(ProjectFile data, OptionNodes options)
		{
			if (options.ContainsKey(AttributeType.Oscillator))
			{
				int osc;
				if (int.TryParse(options[AttributeType.Oscillator].InnerText, out osc))
				{
					data.Option.OSC = osc;
				}
				else
				{
					// Unlike the other numeric options, an unparsable oscillator value falls back
					// to 1, not -1.
					data.Option.OSC = 1;
				}
			}
		}
		void Visit_LVR(ProjectFile data, OptionNodes options)
		{
			if (options.ContainsKey(AttributeType.LVR))
			{
				data.Option.LVR = options[AttributeType.LVR].InnerText;
			}
		}

		void Visit_PowerOnDelay(ProjectFile data, OptionNodes options)
		{
			if (options.ContainsKey(AttributeType.PowerOnDelay))
			{
				float delay;
				if (float.TryParse(options[AttributeType.PowerOnDelay].InnerText, out delay))
				{
					data.Option.PowerOnDelay = delay;
				}
				else
				{
					data.Option.PowerOnDelay = -1;
				}
			}
		}
		void Visit_Brightness(ProjectFile data, OptionNodes options)
		{
			// The only option visitor that writes when its key is absent: brightness then becomes
			// 100, as it does for an unparsable value.
			if (options.ContainsKey(AttributeType.Brightness))
			{
				int brightness;
				if (int.TryParse(options[AttributeType.Brightness].InnerText, out brightness))
				{
					data.Option.Brightness = brightness;
				}
				else
				{
					data.Option.Brightness = 100;
				}
			}
			else
			{
				data.Option.Brightness = 100;
			}
		}

		void Visit_PowerOnPlay(ProjectFile data, OptionNodes options)
		{
			if (options.ContainsKey(AttributeType.PowerOnPlay))
			{
				int p;
				if (int.TryParse(options[AttributeType.PowerOnPlay].InnerText, out p))
				{
					data.Option.PowerOnPlay = p;
				}
				else
				{
					// An unparsable power-on play value writes -2, a different fallback from the
					// -1 used by the other integer options.
					data.Option.PowerOnPlay = -2;
				}
			}
		}

		void Visit_R(ProjectFile data, OptionNodes options)
		{
			if (options.ContainsKey(AttributeType.R))
			{
				byte r;
				if (byte.TryParse(options[AttributeType.R].InnerText, out r))
				{
					data.Option.R = r;
				}
				else
				{
					data.Option.R = 0;
				}
			}
		}

		void Visit_Resolution(ProjectFile data, OptionNodes options)
		{
			if (options.ContainsKey(AttributeType.Resolution))
			{
				int res;
				if (int.TryParse(options[AttributeType.Resolution].InnerText, out res))
				{
					data.Option.Resolution = res;
				}
				else
				{
					data.Option.Resolution = -1;
				}
			}
		}

		void Visit_RX(ProjectFile data, OptionNodes options)
		{
			if (options.ContainsKey(AttributeType.RX_Enabled))
			{
				bool rx;
				if (bool.TryParse(options[AttributeType.RX_Enabled].InnerText, out rx))
				{
					data.Option.RX = rx;
				}
				else
				{
					data.Option.RX = false;
				}
			}
		}

		void Visit_RXBit(ProjectFile data, OptionNodes options)
		{
			if (options.ContainsKey(AttributeType.RX_BIT))
			{
				data.Option.RXBit = options[AttributeType.RX_BIT].InnerText;
			}
		}
		void Visit_IRCRC(ProjectFile data, OptionNodes options)
		{
			if (options.ContainsKey(AttributeType.IRCRC))
			{
				data.Option.IRCRC = options[AttributeType.IRCRC].InnerText;
			}
		}

		void Visit_VDD(ProjectFile data, OptionNodes options)
		{
			if (options.ContainsKey(AttributeType.VDD))
			{
				data.Option.VDD = options[AttributeType.VDD].InnerText;
			}
		}
		void Visit_LED_Type(ProjectFile data, OptionNodes options)
		{
			if (options.ContainsKey(AttributeType.LED_Type))
			{
				data.Option.LED_Type = options[AttributeType.LED_Type].InnerText;
			}
		}
		void Visit_Color_Mode_Type(ProjectFile data, OptionNodes options)
		{
			if (options.ContainsKey(AttributeType.ColorMode))
			{
				data.Option.ColorMode = options[AttributeType.ColorMode].InnerText;
			}
		}
		void Visit_LED_Data0(ProjectFile data, OptionNodes options)
		{
			if (options.ContainsKey(AttributeType.LED_DTAT0))
			{
				data.Option.LED_Data0 = options[AttributeType.LED_DTAT0].InnerText;
			}
		}
		void Visit_LED_Data1(ProjectFile data, OptionNodes options)
		{
			if (options.ContainsKey(AttributeType.LED_DATA1))
			{
				data.Option.LED_Data1 = options[AttributeType.LED_DATA1].InnerText;
			}
		}
		void Visit_Image_Type(ProjectFile data, OptionNodes options)
		{
			if (options.ContainsKey(AttributeType.ImageType))
			{
				data.Option.ImageType = options[AttributeType.ImageType].InnerText;
			}
		}

		void Visit_PINMapping(ProjectFile data, OptionNodes options)
		{
			if (options.ContainsKey(AttributeType.PinMapping))
			{
				// Each comma-separated pin name is mapped to the LEDNO whose value is its position
				// plus one, so "A,B,C" gives A→1, B→2 and C→3. Names are not trimmed, so "A, B"
				// stores the key " B".
				var mappings = options[AttributeType.PinMapping].InnerText.Split(',');

				for (int i = 0; i < mappings.Length; i++)
				{
					data.PINMapping[mappings[i]] = new List<LEDNO>() { (LEDNO)(i + 1) };
				}
			}
		}

		void Visit_DetectPIN(ProjectFile data, OptionNodes options)
		{
			// Replaces any earlier list for that pin name with a single Detect entry.
			if (options.ContainsKey(AttributeType.DetectPin))
				data.PINMapping[options[AttributeType.DetectPin].InnerText] = new List<LEDNO>() { LEDNO.Detect };
		}

		void Visit_RXPIN(ProjectFile data, OptionNodes options)
		{
			// Depends on Visit_RX having already run in the same pass.
			if (options.ContainsKey(AttributeType.RX_PIN) && data.Option.RX)
			{
				data.Option.RXPin = options[AttributeType.RX_PIN].InnerText;
			}
		}

		void ReadPINMapping(ProjectFile data, XmlNode node)
		{
			if (node == null) return;

			foreach (XmlNode n in node.ChildNodes)
			{

				XmlAttribute nameAtt, att;
				LEDNO func;

				// A PIN node needs Name and Func1. Enum.TryParse is case-insensitive and also
				// accepts numeric strings, so Func1="2" becomes LEDNO value 2.
				if (XMLFactory.GetNodeType(n.Name) == NodeType.PIN
					&& ReadAttribute(n, AttributeType.Name, out nameAtt)
					&& ReadAttribute(n, AttributeType.Func1, out att)
					&& Enum.TryParse<LEDNO>(att.Value, true, out func))
				{
					List<LEDNO> list = new List<LEDNO>() { func };
					// Func2 is optional; if it is absent or unparsable, the pin keeps only its
					// Func1 function.
					if (ReadAttribute(n, AttributeType.Func2, out att)
						&& Enum.TryParse<LEDNO>(att.Value, true, out func))
						list.Add(func);

					data.PINMapping[nameAtt.Value] = list;
				}
			}
		}

		void ReadPictureGroup(ProjectFile data, XmlNode node, IPorgressInvoke Porgress = null)
		{
			if (node != null)
			{
				foreach (XmlNode n in node.ChildNodes)
				{
					// Child nodes of unrecognised kinds add no picture but still trigger the
					// progress report below.
					switch (XMLFactory.GetNodeType(n.Name))
					{
						case NodeType.Picture3://固件格式　2.x
							data.Pictures.Add(ReadPictureNode3(n));
							break;
						case NodeType.Picture2://固件格式　1.x　停止支援
							data.Pictures.Add(ReadPictureNode2(n));
							break;
						case NodeType.Picture:
							data.Pictures.Add(ReadPictureNode(n));
							break;
						case NodeType.Vixen:
							ReadVixenNode(n, data);
							break;
					}

					if (Porgress != null)
					{
						// Progress is the number of pictures added so far out of all child nodes,
						// in integer percent: 4 children and 2 pictures gives 2*100/4 = 50. An
						// empty group never enters the loop, so the division cannot be by zero.
						Porgress.ProgressChange(data.Pictures.Count * 100 / node.ChildNodes.Count);
					}
				}
			}
		}
		/// <summary>
		/// 解讀影像
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		public FasData ReadPictureNode(XmlNode node)
		{

			FasData p = new FasData();

			foreach (XmlNode n in node.ChildNodes)
			{
				// Each hex digit of the inner text encodes four LEDs, most significant bit first.
				char[] bits = n.InnerText.ToCharArray();


				XmlAttribute att;
				int level;
				if (ReadAttribute(n, AttributeType.Level, out att)
					&& int.TryParse(att.Value, out level))
				{
					for (int i = 0; i < bits.Length; i++)
					{
						// Convert.ToInt32 with base 16 throws FormatException on a non-hex
						// character, and the exception propagates out of Read.
						int val = Convert.ToInt32(bits[i].ToString(), 16);
						for (int j = 0; j < 4; j++)
						{
							// Digit i covers indices i*4 to i*4+3. For example, the digit "A"
							// (binary 1010) at i=0 lights indices 0 and 2.
							int idx = i * 4 + j % 4;

							// Only set bits are written (as red); cleared bits leave whatever
							// FasData holds by default.
							if (((val >> (4 - (j % 4) - 1)) % 2) == 1)
							{
								p[idx, level] = Colors.Red;
							}
						}
					}
				}
			}

			return p;
		}


		public void ReadVixenNode(XmlNode node, ProjectFile data)
		{
			VixenData v = new VixenData();

			XmlAttribute att;
			if (ReadAttribute(node, AttributeType.File, out att))
			{
				// A relative File value is resolved against the folder of the project file, so
				// "clip.vix" next to the project points to that folder.
				v.FilePath = Path.IsPathRooted(att.Value) ? att.Value : Path.Combine(Path.GetDirectoryName(data.FilePath), att.Value);

			}

			RGBType rgb;
			// The value is upper-cased before the case-sensitive Enum.TryParse, so "rgb" and "RGB"
			// parse the same way; on failure, v.RGB keeps its default.
			if (ReadAttribute(node, AttributeType.RGBType, out att)
				&& Enum.TryParse<RGBType>(att.Value.ToUpper(), out rgb))
			{
				v.RGB = rgb;
			}

			// The Vixen entry is added even when it has no File attribute, so picture indexes stay
			// aligned with the node order.
			data.Pictures.Add(v);
		}

		void ReadActionGroup(ProjectFile data, List<XmlNode> actions, int ledCount)
		{
			if (actions != null)
			{
				foreach (XmlNode node in actions)
				{
					// Each action group becomes one ProjectActionDataList, appended in file order.
					ProjectActionDataList plans = ReadActionNode(node, ledCount);
					data.Actions.Add(plans);
				}
			}
		}

		ProjectActionDataList ReadActionNode(XmlNode nodes, int ledCount)
		{
			ProjectActionDataList result = new ProjectActionDataList();

			foreach (XmlAttribute att in nodes.Attributes)
			{
				// Attributes are scanned by name through XMLFactory rather than ReadAttribute. A
				// Loop value that does not parse counts as true, while a missing Loop leaves the
				// list's default.
				if (XMLFactory.GetAttributeType(att.Name) == AttributeType.Loop)
				{
					bool loop;
					if (bool.TryParse(att.Value, out loop))
						result.Loop = loop;
					else
						result.Loop = true;
				}
			}
			// Every child node of the group produces one action entry, in order.
			foreach (XmlNode node in nodes)
			{
				var action = new ProjectActionDataList.ProjectActionData();

				foreach (Action<ProjectActionDataList.ProjectActionData, XmlNode> visit in this.ActionReaders)
				{
					visit(action, node);
				}

				// Runs after the visitors and reads the action node's own children as numbered
				// steps.
				action.ControlMap = ReadControlMap(node, ledCount);

				result.Add(action);
			}

			return result;
		}

		IEnumerable<Action<ProjectActionDataList.ProjectActionData, XmlNode>> _ActionReaders;
		IEnumerable<Action<ProjectActionDataList.ProjectActionData, XmlNode>> ActionReaders
		{
			get
			{
				if (_ActionReaders == null)
				{
					// Each visitor writes a separate field, so their order does not change the
					// result. Frequency, Invert, PictureIndex and Step are always written (falling
					// back to -1 or false); the other fields are set only when their attribute is
					// present.
					_ActionReaders = new List<Action<ProjectActionDataList.ProjectActionData, XmlNode>>
					{
						this.Visit_Direction,
						this.Visit_Duration,
						this.Visit_VixenDuration,
						this.Visit_FlowingEffect,
						this.Visit_Frequency,
						this.Visit_Invert,
						this.Visit_ActionType,
						this.Visit_Picture,
						this.Visit_RotationEffect,
						this.Visit_Step
					};
				}
				return _ActionReaders;
			}
		}

		void Visit_ActionType(ProjectActionDataList.ProjectActionData action, XmlNode node)
		{
			XmlAttribute att;
			if (ReadAttribute(node, AttributeType.Type, out att))
			{
				action.ActionType = att.Value;
			}
		}

		void Visit_Direction(ProjectActionDataList.ProjectActionData action, XmlNode node)
		{
			XmlAttribute att;
			if (ReadAttribute(node, AttributeType.Direction, out att))
			{
				action.Direction = att.Value;
			}
		}

		void Visit_Duration(ProjectActionDataList.ProjectActionData action, XmlNode node)
		{
			XmlAttribute att;

			float f;
			if (ReadAttribute(node, AttributeType.Duration, out att)
				&& float.TryParse(att.Value, out f))
			{
				action.Duration = f;
			}
		}

		void Visit_FlowingEffect(ProjectActionDataList.ProjectActionData action, XmlNode node)
		{
			XmlAttribute att;
			if (ReadAttribute(node, AttributeType.FlowingEffect, out att))
			{
				action.FlowingEffect = att.Value;
			}
		}

		void Visit_Frequency(ProjectActionDataList.ProjectActionData action, XmlNode node)
		{
			XmlAttribute att;

			float f;
			if (ReadAttribute(node, AttributeType.Frequency, out att)
				&& float.TryParse(att.Value, out f))
			{
				action.Frequency = f;
			}
			else
			{
				// Missing or unparsable frequency is stored as -1.
				action.Frequency = -1;
			}
		}

		void Visit_Invert(ProjectActionDataList.ProjectActionData action, XmlNode node)
		{
			XmlAttribute att;

			bool b;
			if (ReadAttribute(node, AttributeType.Invert, out att)
				&& bool.TryParse(att.Value, out b))
			{
				action.Invert = b;
			}
			else
			{
				action.Invert = false;
			}
		}

		void Visit_Picture(ProjectActionDataList.ProjectActionData action, XmlNode node)
		{
			XmlAttribute att;

			int f;
			if (ReadAttribute(node, AttributeType.Pic, out att)
				&& int.TryParse(att.Value, out f))
			{
				action.PictureIndex = f;
			}
			else
			{
				// -1 is stored when the action names no parsable picture index.
				action.PictureIndex = -1;
			}
		}

		void Visit_RotationEffect(ProjectActionDataList.ProjectActionData action, XmlNode node)
		{
			XmlAttribute att;
			if (ReadAttribute(node, AttributeType.RotationEffect, out att))
			{
				action.RotationEffect = att.Value;
			}
		}

		void Visit_Step(ProjectActionDataList.ProjectActionData action, XmlNode node)
		{
			XmlAttribute att;

			int f;
			if (ReadAttribute(node, AttributeType.Step, out att)
				&& int.TryParse(att.Value, out f))
			{
				action.Step = f;
			}
			else
			{
				action.Step = -1;
			}
		}


		ProjectPictureData ReadControlMap(XmlNode node, int ledCount)
		{
			ProjectPictureData data = new ProjectPictureData();
			foreach (XmlNode n in node.ChildNodes)
			{
				XmlAttribute att;
				int stepNO;
				// Children without a parsable StepNo are ignored; two children with the same
				// StepNo both write, and the later one is applied last.
				if (ReadAttribute(n, AttributeType.StepNo, out att)
					&& int.TryParse(att.Value, out stepNO))
				{
					// Parsed as hexadecimal; Convert.ToUInt32 accepts an optional "0x" prefix and
					// throws on non-hex text or on values above 32 bits.
					uint val = Convert.ToUInt32(n.InnerText, 16);

					for (int i = 0; i < ledCount; i++)
					{
						// Bit i of the value sets LED i for step stepNO, and cleared bits are
						// written as false. For example, "5" with ledCount 4 (binary 0101) turns
						// on LEDs 0 and 2.
						data[stepNO, i] = ((val >> i) % 2 == 1);
					}
				}
			}
			return data;
		}

		void Visit_VixenDuration(ProjectActionDataList.ProjectActionData action, XmlNode node)
		{
			XmlAttribute att;

			float f;
			// Unlike Frequency and Step, VixenDuration is left untouched when its attribute is
			// missing or unparsable.
			if (ReadAttribute(node, AttributeType.VixenDuration, out att)
				&& float.TryParse(att.Value, out f))
			{
				action.VixenDuration = f;
			}
		}
	}
}
