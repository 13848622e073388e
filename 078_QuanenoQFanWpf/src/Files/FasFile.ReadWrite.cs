/*
 * Converts between the application's picture and project data and files on disk. A reader parses a
 * binary picture file made of a fixed signature, a version, a width and packed pixel bits into a
 * FasData, marking each set bit red. A small factory maps text back to node and attribute enum
 * values. A writer turns a ProjectFile into an XML tree through XmlUtil and saves it. That tree
 * has a root product node holding option, pin mapping, picture and action groups, in that order.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows.Media;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Util;
using System.Xml;
using Quaneno.Util;
using Quaneno.QFan.Wpf.Files.Project;

namespace Quaneno.QFan.Wpf.Files
{
    /// <summary>
    /// Reads the binary picture format; Version holds the value decoded by the last Read that got
    /// past the signature check.
    /// </summary>
    class FasRiffReader
    {
        /// <summary>
        /// Six-byte signature that must open every file Read accepts, compared byte by byte.
        /// </summary>
        public static byte[] Head { get; } = new byte[6] { 78, 89, 32, 70, 65, 83 };
        public int Version { get; private set; }

        /// <summary>
        /// Returns false on a signature or size mismatch, and graphic is still a new, empty FasData
        /// in that case. Byte layout: bytes 0-5 are the signature, 6-8 the version with the high
        /// byte first, and 9-10 the width with the low byte first. Bytes 11-14 are skipped, and
        /// pixel bits start at byte 15.
        /// </summary>
        public bool Read(string path, out FasData graphic)
        {
            graphic = new FasData();
            var buffer = File.ReadAllBytes(path);
            int index = 0;
            if (buffer[index] != Head[index]) return false;//0
            if (buffer[++index] != Head[index]) return false;//1
            if (buffer[++index] != Head[index]) return false;//2
            if (buffer[++index] != Head[index]) return false;//3
            if (buffer[++index] != Head[index]) return false;//4
            if (buffer[++index] != Head[index]) return false;//5

            // The three version bytes are read in order from most to least significant. For bytes
            // 1, 2, 3 this gives 65536 + 512 + 3 = 66051.
            Version = (buffer[++index] << 16) + (buffer[++index] << 8) + buffer[++index];

            // Width is little-endian, so bytes 0x40, 0x01 give 64 + 256 = 320.
            int width = buffer[++index] + (buffer[++index] << 8);
            int height = 23;

            // After this step index is 14, and the pre-increment in the size check below moves it
            // to 15, the first pixel byte.
            index += 4;

            // The payload after the header must be exactly width * 23 / 8 bytes, using integer
            // division. For width 8 that is 8 * 23 / 8 = 23 bytes, so the whole file must be 15 +
            // 23 = 38 bytes.
            if (buffer.Length - (++index) != width * height / 8)
            {
                return false;
            }

            // k counts pixels across the whole payload, so it keeps going from one byte to the
            // next.
            int k = 0;
            for (; index < buffer.Length; index++)
            {
                for (int i = 0; i < 8; i++)
                {
                    // Bits are taken from the most significant first: i = 0 tests bit 7. A byte of
                    // 0x80 lights only the first pixel of its group of eight.
                    if ((buffer[index] >> (7 - i)) % 2 == 1)
                    {
                        // Pixels fill row by row: for width 8, k = 10 lands at column 2, row 1.
                        // Only set bits are written; clear bits keep whatever FasData starts with.
                        graphic[k % width, k / width] = Colors.Red;
                    }
                    k++;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Maps between the XML names and the NodeType and AttributeType enums, using each member's
    /// description.
    /// </summary>
    class XMLFactory
    {
        public static string GetString(AttributeType type)
        {
            return EnumEx.GetDescription(type);
        }

        /// <summary>
        /// First tries a case-insensitive parse of the enum member name. Because Enum.TryParse also
        /// accepts numeric text, a string such as "3" parses too. Otherwise it falls back to a
        /// member whose description matches. Any exception from that lookup is swallowed, and
        /// unknown text yields NodeType.None.
        /// </summary>
        public static NodeType GetNodeType(string type)
        {
            NodeType t;
            if (Enum.TryParse(type, true, out t))
            {
                return t;
            }
            try
            {
                object value = EnumEx.GetValueFromDescription(type, typeof(NodeType));
                if (value is NodeType)
                {
                    return (NodeType)value;
                }
            }
            catch { }
            return NodeType.None;
        }

        /// <summary>
        /// Same two-step lookup as GetNodeType: the member name first, ignoring case, then the
        /// description. Any failure ends in AttributeType.None.
        /// </summary>
        public static AttributeType GetAttributeType(string type)
        {
            AttributeType t;
            if (Enum.TryParse(type, true, out t))
            {
                return t;
            }
            try
            {
                object value = EnumEx.GetValueFromDescription(type, typeof(AttributeType));
                if (value is AttributeType)
                {
                    return (AttributeType)value;
                }
            }
            catch { }
            return AttributeType.None;
        }
    }

    class XMLWriter
    {
        /// <summary>
        /// The order of children under the product node is fixed: options, pin mapping, pictures,
        /// then one action group per entry in data.Actions. The Name attribute is set to the
        /// literal "Q-Fan" before any child is built.
        /// </summary>
        public void Write(string path, ProjectFile data)
        {
            var xmlUtil = new XmlUtil();
            xmlUtil.CreateHead();

            XmlNode productNode = xmlUtil.CreateNode(NodeType.Product);
            productNode.Attributes.Append(xmlUtil.CreateAttribute(AttributeType.Name, "Q-Fan"));
            xmlUtil.AddRoot(productNode);

            productNode.AppendChild(CreateOptionNode(xmlUtil, data.Option));
            productNode.AppendChild(CreatePinMappingNode(xmlUtil, data));
            productNode.AppendChild(CreatePictureNode(xmlUtil, data));
            foreach (var actionList in data.Actions)
            {
                // LEDCount sets how many bits of each step row go into the packed control map.
                productNode.AppendChild(CreateActionNode(xmlUtil, actionList, data.Option.LEDCount));
            }

            // Looks up the version attribute by the enum member's name. If it is missing, a new
            // attribute is appended; otherwise its value is replaced, so the product node ends
            // with one version value.
            string verionString = AttributeType.Version.ToString();
            if (productNode.Attributes[verionString] == null)
            {
                productNode.Attributes.Append(xmlUtil.CreateAttribute(AttributeType.Version, data.ProductVersion));
            }
            else
            {
                productNode.Attributes[verionString].Value = data.ProductVersion;
            }

            xmlUtil.Save(path);
        }

        /// <summary>
        /// Each option becomes its own Option node, with the value as its text and the option key
        /// as its Name attribute, in the fixed order listed. The PinCount entry carries
        /// option.LEDCount.
        /// </summary>
        private XmlNode CreateOptionNode(XmlUtil xmlUtil, ProjectOption option)
        {
            var optionGroupNode = xmlUtil.CreateNode(NodeType.OptionGroup);

            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.ClientName, option.ClientName));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.Chip, option.Chip));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.PowerOnDelay, option.PowerOnDelay.ToString()));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.PinCount, option.LEDCount.ToString()));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.MotorDirection, option.MotorDirection));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.Inside, option.Inner.ToString()));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.LedSize, option.LEDWidth.ToString()));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.LED_Gap, option.Spacing.ToString()));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.Angle, option.Angle.ToString()));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.Resolution, option.Resolution.ToString()));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.RX_Enabled, option.RX.ToString()));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.RX_BIT, option.RXBit));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.IRCRC, option.IRCRC));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.RX_PIN, option.RXPin));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.EnabledPowerOnPlay, option.EnabledPowerOnPlay.ToString()));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.PowerOnPlay, option.PowerOnPlay.ToString()));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.VDD, option.VDD));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.ExternalASM, option.ExternalASM));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.EnabledExternalASM, option.Enabled_ExternalASM.ToString()));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.Oscillator, option.OSC.ToString()));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.R, option.R.ToString()));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.G, option.G.ToString()));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.B, option.B.ToString()));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.Brightness, option.Brightness.ToString()));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.LED_Type, option.LED_Type));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.ImageType, option.ImageType));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.LVR, option.LVR));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.ColorMode, option.ColorMode));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.LED_DTAT0, option.LED_Data0));
            optionGroupNode.AppendChild(CreateOptionSubNode(xmlUtil, NodeType.Option, AttributeType.LED_DATA1, option.LED_Data1));
            return optionGroupNode;
        }

        /// <summary>
        /// Chooses the writer by runtime type, trying FasData first and then VixenData. Pictures of
        /// any other type are skipped, so the group can hold fewer children than data.Pictures.
        /// </summary>
        private XmlNode CreatePictureNode(XmlUtil xmlUtil, ProjectFile data)
        {
            var pictureNode = xmlUtil.CreateNode(NodeType.PictureGroup);

            foreach (var i in data.Pictures)
            {
                var fasData = i as FasData;
                if (fasData != null)
                {
                    pictureNode.AppendChild(CreatePictureNode(xmlUtil, fasData));
                }
                else
                {
                    var vixenData = i as VixenData;
                    if (vixenData != null)
                    {
                        pictureNode.AppendChild(CreateVixenNode(xmlUtil, vixenData));
                    }
                }
            }
            return pictureNode;
        }

        /// <summary>
        /// Only points whose colour is not Transparent become Pixel nodes. Each one keeps its LED
        /// index, its Resolution position and its separate R, G and B bytes.
        /// </summary>
        public static XmlNode CreatePictureNode(XmlUtil xmlUtil, FasData pic)
        {
            var PicNo3 = xmlUtil.CreateNode(NodeType.Picture3);

            foreach (Coordinate p in pic.LightPoints)
            {
                if (p.Color != Colors.Transparent)
                {
                    var pixelNode = xmlUtil.CreateNode(NodeType.Pixel);

                    pixelNode.Attributes.Append(xmlUtil.CreateAttribute(AttributeType.LED, p.LED));
                    pixelNode.Attributes.Append(xmlUtil.CreateAttribute(AttributeType.Resolution, p.Resolution));
                    pixelNode.Attributes.Append(xmlUtil.CreateAttribute(AttributeType.R, p.Color.R));
                    pixelNode.Attributes.Append(xmlUtil.CreateAttribute(AttributeType.G, p.Color.G));
                    pixelNode.Attributes.Append(xmlUtil.CreateAttribute(AttributeType.B, p.Color.B));

                    PicNo3.AppendChild(pixelNode);
                }
            }

            return PicNo3;
        }

        /// <summary>
        /// A Vixen picture is saved only as a file path plus its RGB setting, and no pixel data is
        /// written.
        /// </summary>
        public static XmlNode CreateVixenNode(XmlUtil xmlUtil, VixenData vixen)
        {
            var node = xmlUtil.CreateNode(NodeType.Vixen);
            node.Attributes.Append(xmlUtil.CreateAttribute(AttributeType.File, vixen.FilePath));
            node.Attributes.Append(xmlUtil.CreateAttribute(AttributeType.RGBType, vixen.RGB.ToString()));
            return node;
        }

        /// <summary>
        /// Each action in the list becomes a child node, in list order, under a group carrying the
        /// list's Name and Loop.
        /// </summary>
        private XmlNode CreateActionNode(XmlUtil xmlUtil, ProjectActionDataList list, int ledCount)
        {
            var actionListNode = xmlUtil.CreateNode(NodeType.ActionGroup);

            actionListNode.Attributes.Append(xmlUtil.CreateAttribute(AttributeType.Name, list.Name));
            actionListNode.Attributes.Append(xmlUtil.CreateAttribute(AttributeType.Loop, list.Loop));

            foreach (var action in list)
            {
                actionListNode.AppendChild(CreateActionNode(xmlUtil, action, ledCount));
            }

            return actionListNode;
        }

        /// <summary>
        /// Action attributes are written first. If ControlMap is set, one Array child follows for
        /// each step.
        /// </summary>
        private XmlNode CreateActionNode(XmlUtil xmlUtil, ProjectActionDataList.ProjectActionData action, int ledCount)
        {
            var actionNode = xmlUtil.CreateNode(NodeType.Action);

            actionNode.Attributes.Append(xmlUtil.CreateAttribute(AttributeType.Type, action.ActionType));
            actionNode.Attributes.Append(xmlUtil.CreateAttribute(AttributeType.Duration, action.Duration));
            actionNode.Attributes.Append(xmlUtil.CreateAttribute(AttributeType.Frequency, action.Frequency));
            actionNode.Attributes.Append(xmlUtil.CreateAttribute(AttributeType.Step, action.Step));
            actionNode.Attributes.Append(xmlUtil.CreateAttribute(AttributeType.Direction, action.Direction));
            actionNode.Attributes.Append(xmlUtil.CreateAttribute(AttributeType.FlowingEffect, action.FlowingEffect));
            actionNode.Attributes.Append(xmlUtil.CreateAttribute(AttributeType.RotationEffect, action.RotationEffect));
            actionNode.Attributes.Append(xmlUtil.CreateAttribute(AttributeType.Pic, action.PictureIndex));
            actionNode.Attributes.Append(xmlUtil.CreateAttribute(AttributeType.Invert, action.Invert));
            actionNode.Attributes.Append(xmlUtil.CreateAttribute(AttributeType.VixenDuration, action.VixenDuration));

            if (action.ControlMap != null)
            {
                // The number of rows comes from action.Step, not from the size of ControlMap.
                for (int k = 0; k < action.Step; k++)
                {
                    uint map = 0x0;
                    // Bit j of map is set when LED j is on at step k. With ledCount 4 and the row
                    // true, false, true, true, bits 0, 2 and 3 give 1 + 4 + 8 = 13.
                    for (int j = 0; j < ledCount; j++)
                    {
                        uint b = (uint)(action.ControlMap[k, j] ? 1 : 0);
                        map |= b << j;
                    }
                    // The packed row is stored as uppercase hex with no leading zeros, so 13
                    // becomes "D" and an all-off row becomes "0".
                    var subNode = xmlUtil.CreateNode(NodeType.Array, map.ToString("X"));
                    subNode.Attributes.Append(xmlUtil.CreateAttribute(AttributeType.StepNo, k));
                    actionNode.AppendChild(subNode);
                }
            }

            return actionNode;
        }
        /// <summary>
        /// Builds a node with Value as its text and the option key as its Name attribute. Every
        /// option entry is written this way.
        /// </summary>
        private XmlNode CreateOptionSubNode(XmlUtil xmlUtil, NodeType type, AttributeType Attribute, string Value)
        {
            var n = xmlUtil.CreateNode(type, Value);
            n.Attributes.Append(xmlUtil.CreateAttribute(AttributeType.Name, Attribute));
            return n;
        }

        /// <summary>
        /// Writes one PIN node for each mapping entry that has at least one function. Entries with
        /// an empty list are left out.
        /// </summary>
        private XmlNode CreatePinMappingNode(XmlUtil xmlUtil, ProjectFile data)
        {
            var pinMappingNode = xmlUtil.CreateNode(NodeType.IOMapping);

            foreach (var k in data.PINMapping)
            {
                if (k.Value.Count >= 1)
                {
                    var pinNode = xmlUtil.CreateNode(NodeType.PIN);
                    pinNode.Attributes.Append(xmlUtil.CreateAttribute(AttributeType.Name, k.Key));

                    if (k.Value.Count > 0)
                    {
                        // Only the first two functions are written, as Func1 and Func2, and any
                        // later entries in the list are not saved.
                        pinNode.Attributes.Append(xmlUtil.CreateAttribute(AttributeType.Func1, k.Value[0]));
                    }

                    if (k.Value.Count > 1)
                    {
                        pinNode.Attributes.Append(xmlUtil.CreateAttribute(AttributeType.Func2, k.Value[1]));
                    }

                    pinMappingNode.AppendChild(pinNode);
                }
            }

            return pinMappingNode;
        }
    }
}
