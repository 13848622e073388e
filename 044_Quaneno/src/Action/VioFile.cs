/*
 * Reads and writes a lighting project stored as XML in a file with a .vio extension. The project
 * holds timed channel nodes, marks and audio files, lamp simulation settings, editor window state,
 * a custom color setup and a list of placed light-string shapes. Load resets the channel list and
 * the string-simulation settings, then walks the root element's groups in a fixed order, each
 * group filling one property; Save writes the same groups back from those properties. The number
 * parsed from the root's version string decides which channel layout Load expects and whether
 * simulated channels are read. Load rounds times, levels, offsets and ranges to the nearest 0.5
 * and gives duplicate channel names a numeric suffix, while the Read and Write helpers at the end
 * move each kind of light-string shape into and out of its own element.
 */
using Quaneno.Action.Core;
using Quaneno.Action.Gui.ActionComponent;
using Quaneno.Action.Gui.ActionComponent.ColorPreviewBar;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;

namespace Quaneno.Action
{
    /// <summary>
    /// Holds everything one project file carries, as mutable properties. Instances are not reset as
    /// a whole: Load clears only Channels and StringSimulationSettings, so the other settings
    /// objects keep values from before a load wherever the file lacks the matching elements.
    /// </summary>
    public class VioFile
    {
        /// <summary>
        /// Compared against ProductVersionNumber in Load. At 1.2 or above, a channel's data is read
        /// from its Nodes, ActionMarks and AudioFile child elements; below it, each child of a
        /// Channel element is read directly as a node and no marks or audio are read.
        /// </summary>
        const double formatChangedVersion_1 = 1.2;
        /// <summary>
        /// At 1.3 or above Load also reads the SimulationGroup element. Save writes that group
        /// whatever the version string says, so for a version below 1.3 it is written but not read
        /// back.
        /// </summary>
        const double formatChangedVersion_2 = 1.3;
        const double formatChangedVersion_3 = 1.4;
        const double formatChangedVersion_4 = 1.5;

        #region Property
        /// <summary>
        /// 产品版本号数值
        /// </summary>
        public double ProductVersionNumber { get; private set; }

        /// <summary>
        /// X轴方向是否翻转
        /// </summary>
        public bool Invert { get; set; }

        /// <summary>
        /// Y轴方向是否翻转
        /// </summary>
        public bool Reverse { get; set; }

        /// <summary>
        /// 时间点是否延伸
        /// </summary>
        public bool Extension { get; set; }

        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName { get; set; } = string.Empty;

        /// <summary>
        /// 产品版本
        /// </summary>
        public string ProductVersion { get; set; } = string.Empty;

        /// <summary>
        /// 帧速率
        /// </summary>
        public double FrameRate { get; set; } = 80;

        /// <summary>
        /// 时基
        /// </summary>
        public float TimeBase { get; set; } = (float)0.256;

        /// <summary>
        /// 周期
        /// </summary>
        public bool Period { get; set; } = true;

        /// <summary>
        /// 文件路径
        /// </summary>
        public string FilePath { get; set; } = string.Empty;

        /// <summary>
        /// 所有通道
        /// </summary>
        public List<IChannel> Channels { get; } = new List<IChannel>();

        /// <summary>
        /// 灯光演绎设置
        /// </summary>
        public SimulationSettings SimulationSettings { get; set; } = new SimulationSettings();

        /// <summary>
        /// 字符灯光演绎设置
        /// </summary>
        public StringSimulationSettings StringSimulationSettings { get; set; } = new StringSimulationSettings();

        /// <summary>
        /// 界面设置
        /// </summary>
        public UISettings UISettings { get; set; } = new UISettings();

        /// <summary>
        /// QColor
        /// </summary>
        public QColor QColor { get; set; } = new QColor();
        #endregion

        #region Public Function
        /// <summary>
        /// 构造函数
        /// </summary>
        public VioFile()
        { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="filePath"></param>
        public VioFile(string filePath)
        {
            // Load throws on a wrong extension, a missing file or any parse failure, so this
            // constructor throws in the same cases and no instance is returned. Load assigns
            // FilePath again after its two checks.
            FilePath = filePath;
            Load(filePath);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="channels"></param>
        public VioFile(List<IChannel> channels)
        {
            // The caller's list object itself becomes Channels, so later changes to that list show
            // in this instance and Save writes them. A null list makes Save return false at its
            // first check.
            Channels = channels;
        }

        #endregion

        #region Repeat

        #region GetRepeatCount

        /// <summary>
        /// Returns the characters after the last underscore, collected from the end of the name
        /// back to that underscore, so they come out in reverse order: Pan_7 gives 7 and Pan_12
        /// gives 21. A name with no underscore, or one whose last character is an underscore, gives
        /// the empty string.
        /// </summary>
        private string GetRepeatCount(string name)
        {
            string result = string.Empty;
            // A name without any underscore has no suffix, so the empty string comes back at once.
            if (!name.Contains("_"))
            {
                return result;
            }

            // Walks backward and stops at the first underscore it meets, which is the last one in
            // the name.
            for (int i = name.Length - 1; i > -1; i--)
            {
                if (name[i] == '_')
                {
                    return result;
                }

                // Each character is appended to the end, so digits read right to left are stored
                // right to left: for Ch_34 the string grows to 4 and then to 43.
                result += name[i];
            }

            // Reached only when no underscore is met during the walk, which the Contains check
            // above already rules out.
            return result;
        }

        #endregion

        #region GetRepeatNumberName

        /// <summary>
        /// Produces a name not used by any channel in Channels, compared ignoring case. When the
        /// name is taken, it raises or appends a numeric suffix and calls itself with the new
        /// candidate until a free one comes back. Example with Channels holding Dim_1 and Dim_2:
        /// Dim_1 is taken, its suffix 1 gives 2, the base becomes Dim, Dim_2 is tried and also
        /// taken, its suffix gives 3, and Dim_3 is free and returned.
        /// </summary>
        private string GetRepeatNumberName(string channelName)
        {
            string targetNumberName = channelName;
            // Spaces are removed only from the name that is returned; the lookup just below
            // compares the name as passed in, spaces included.
            targetNumberName = targetNumberName.Replace(" ", string.Empty);
            //当前通道名已存在
            bool repeat = Channels.Any(channel => 0 == string.Compare(channelName, channel.Name, StringComparison.OrdinalIgnoreCase));
            if (repeat)
            {

                // The suffix is taken from the unstripped name passed in.
                string count = GetRepeatCount(channelName);
                int startNumber = 1;
                // The suffix counts only when it parses as an int. If it is empty, TryParse is
                // skipped and startNumber stays 1; if it is present but not numeric, TryParse sets
                // startNumber to 0 and the name keeps its suffix, so a taken Pan_x yields the
                // candidate Pan_x_0.
                if (count != string.Empty && int.TryParse(count, out startNumber))//已包含计数值
                {
                    // The same text is parsed again; the next candidate number is one above the
                    // current suffix.
                    startNumber = int.Parse(count) + 1;
                    // Cuts the name at its last underscore, leaving the base that the new suffix
                    // is added to.
                    for (int i = targetNumberName.Length - 1; i > -1; i--)
                    {
                        if (targetNumberName[i] == '_')
                        {
                            // Remove(i) drops the underscore and everything after it; Trim then
                            // clears surrounding whitespace from the base.
                            targetNumberName = targetNumberName.Remove(i).Trim();
                            break;
                        }
                    }
                }

                //遍历尝试下标      
                while (startNumber < int.MaxValue)
                {
                    // The body always returns on its first pass, so the condition only guards
                    // entry. The search goes on through recursion, and each recursive call reads
                    // the new candidate's own suffix; the depth grows by one for every consecutive
                    // taken number.
                    targetNumberName = string.Format("{0}_{1}", targetNumberName, startNumber);
                    return GetRepeatNumberName(targetNumberName);
                }
            }

            // Reached when the name is free; it is returned with spaces already removed.
            return targetNumberName;
        }
        #endregion

        #region GetChannelName

        /// <summary>
        /// Gives the name Load stores for a channel read from the file. Load empties Channels first
        /// and adds each channel after naming it, so a name is compared only with channels read
        /// earlier from the same file. A new name passes through with spaces removed. A taken one,
        /// say Pan, gets _1 appended and goes through GetRepeatNumberName, so it becomes Pan_1, or
        /// Pan_2 if Pan_1 is taken too, and so on.
        /// </summary>
        private void GetChannelName(string channelName, out string outputName)
        {
            outputName = channelName;
            // Spaces go before the _1 suffix is added, so a taken My Pan becomes MyPan_1 when that
            // is free.
            outputName = outputName.Replace(" ", string.Empty);
            //当前通道名已存在
            bool repeat = Channels.Any(channel => 0 == string.Compare(channelName, channel.Name, StringComparison.OrdinalIgnoreCase));
            // The check uses the name as written in the file, with its spaces, against the stored
            // names.
            if (repeat)
            {
                outputName = GetRepeatNumberName(string.Format("{0}_{1}", outputName, 1));
            }
        }

        #endregion

        #endregion

        #region GetProductVersionNumber
        /// <summary>
        /// Turns the version string into a number: the text before the first '[' minus one more
        /// character, cut at any "beta", trimmed and parsed with the invariant culture. Example:
        /// "1.3 [2]" gives 1.3; "1.4 Beta [x]" becomes "1.4 beta" and then "1.4", giving 1.4.
        /// Without a '[' the result is 0, below every threshold, so Load takes the old channel
        /// layout and skips simulated channels.
        /// </summary>
        private double GetProductVersionNumber()
        {
            double result = 0;

            // Ordinal search for the first '['.
            int selection = ProductVersion.IndexOf("[", StringComparison.Ordinal);
            if (selection != -1)
            {
                // The Substring length is the index minus one, so the character right before '['
                // is dropped as well. A '[' at index 0 gives a length of -1 and Substring throws;
                // that, like a parse failure, ends in Load's catch.
                string productVersion = ProductVersion.Substring(0, selection - 1);
                // Lowercasing first lets Beta and BETA match the "beta" search too.
                productVersion = productVersion.ToLower();
                if (productVersion.Contains("beta"))
                {
                    int index = productVersion.IndexOf("beta", StringComparison.Ordinal);
                    productVersion = productVersion.Remove(index);
                    productVersion = productVersion.Trim();
                }

                // The invariant culture needs '.' as the decimal point; leftover text such as
                // "1.3a" makes Convert throw, which Load turns into its invalid-file error.
                result = Convert.ToDouble(productVersion, System.Globalization.CultureInfo.InvariantCulture);
            }

            return result;
        }
        #endregion

        #region AlignToTimeBase
        /// <summary>
        /// 对齐TimeBase
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        private double AlignToTimeBase(double Value)
        {
            // Rounds to the nearest multiple of 0.5, a fixed literal step that does not use the
            // TimeBase property. The lower candidate comes from truncating Value / 0.5 to an int;
            // on an exact tie the strict comparison picks the upper one. Examples: 1.2 gives
            // candidates 1.0 and 1.5 at distances 0.2 and 0.3, so 1.0; 1.25 is 0.25 from both and
            // gives 1.5; 3.0 stays 3.0.
            double handleAlignTempDownValue = (int)(Value / 0.5) * 0.5;
            double handleAlignTempUpValue = handleAlignTempDownValue + 0.5;
            return (Value - handleAlignTempDownValue) < (handleAlignTempUpValue - Value) ? handleAlignTempDownValue : handleAlignTempUpValue;
        }
        #endregion

        #region Load

        /// <summary>
        /// 加载vio文件
        /// </summary>
        /// <param name="filePath">文件路径</param>
        public void Load(string filePath)
        {
            // EndsWith here is case-sensitive, so a name ending in .VIO is refused. These two
            // checks throw before any property is changed; from the assignments below on, a
            // failure leaves the instance partly loaded.
            if (!filePath.EndsWith(".vio"))
            {
                throw new Exception("It is not vio file.");
            }

            if (!File.Exists(filePath))
            {
                throw new Exception(filePath + " is not found.");
            }

            // FilePath is set before parsing, so a later Save writes to this path even if this
            // load then fails.
            FilePath = filePath;
            // Only these two are reset. SimulationSettings keeps its simulated channels and new
            // ones are appended to them; UISettings and QColor keep their values unless the file
            // has the matching elements; StringSimulationSettings stays null if the file has no
            // StringSimulationSettings element.
            Channels.Clear();
            this.StringSimulationSettings = null;

            //读取
            try
            {
                // XmlDocument.Load throws on malformed XML. That and every other exception inside
                // this try, including the invalid-file check below, ends in the catch, which
                // throws a new plain Exception with the same message and without the original as
                // inner exception.
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(filePath);
                // All group lookups below use paths relative to the root, so each group must be a
                // direct child of the root element.
                XmlNode xmlNode = xmlDocument.DocumentElement;

                //vio制作产品信息,版本信息
                foreach (XmlAttribute item in xmlNode.Attributes)
                {
                    // Root attribute names are matched ignoring case, so Product and PRODUCT both
                    // count.
                    if (string.Compare(item.Name, "product", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        ProductName = item.Value;
                    }

                    if (string.Compare(item.Name, "version", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        ProductVersion = item.Value;
                    }
                }

                //非合法vio文件
                if (ProductName == string.Empty || ProductVersion == string.Empty)
                {
                    // Reached only when product or version is still empty. Neither property is
                    // cleared at the start of Load, so values left over from an earlier load pass
                    // this check when the file lacks the attribute.
                    throw new Exception("It is not vio file.");
                }

                //版本号数值
                ProductVersionNumber = GetProductVersionNumber();

                //动作数据                
                XmlNodeList settingsGroups = xmlNode.SelectNodes("SettingsGroup");
                // Every Settings element in every SettingsGroup is applied in document order, so a
                // later one overwrites an earlier one's values. A missing attribute leaves its
                // property as it was; on a new instance that is FrameRate 80, TimeBase 0.256 and
                // Period true.
                foreach (XmlNode item in settingsGroups)
                {
                    XmlNodeList settingsItem = item.SelectNodes("Settings");
                    foreach (XmlNode x in settingsItem)
                    {
                        foreach (XmlAttribute attribute in x.Attributes)
                        {
                            if (string.Compare(attribute.Name, "FrameRate", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                // Parsed with InvariantCulture, the same culture Save writes these
                                // values with.
                                FrameRate = double.Parse(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
                            }

                            if (string.Compare(attribute.Name, "TimeBase", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                // TimeBase is a float and is only stored and saved;
                                // AlignToTimeBase rounds with its own 0.5 step.
                                TimeBase = float.Parse(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
                            }

                            if (string.Compare(attribute.Name, "Invert", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                // bool.Parse accepts True or False in any letter case and throws
                                // on anything else, which fails the whole load.
                                Invert = bool.Parse(attribute.Value);
                            }

                            if (string.Compare(attribute.Name, "Reverse", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                Reverse = bool.Parse(attribute.Value);
                            }

                            if (string.Compare(attribute.Name, "Period", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                Period = bool.Parse(attribute.Value);
                            }

                            if (string.Compare(attribute.Name, "Extension", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                Extension = bool.Parse(attribute.Value);
                            }
                        }
                    }
                }

                // Counts marks across all channels of the file, so mark IDs are unique file-wide
                // and follow document order: two marks on the first channel get 0 and 1, and the
                // first mark of the next channel gets 2.
                int marksId = 0;

                XmlNodeList channelGroups = xmlNode.SelectNodes("ChannelGroup");
                // Each Channel element becomes one channel appended to Channels, in document
                // order.
                foreach (XmlNode item in channelGroups)
                {
                    XmlNodeList channels = item.SelectNodes("Channel");
                    foreach (XmlNode channel in channels)
                    {
                        // Created as DefaultChannel so that the casts to DefaultChannel when
                        // assigning an audio file below succeed.
                        IChannel vioChannel = new DefaultChannel();
                        foreach (XmlAttribute attribute in channel.Attributes)
                        {
                            if (string.Compare(attribute.Name, "name", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                // The stored name can differ from the attribute: spaces are
                                // removed, and a name already used by an earlier channel in this
                                // file gets a numeric suffix.
                                GetChannelName(attribute.Value, out string outputName);
                                vioChannel.Name = outputName;
                            }

                            if (string.Compare(attribute.Name, "label", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                // The label is stored exactly as written, with no duplicate check.
                                vioChannel.Label = attribute.Value;
                            }
                        }

                        //解析格式1
                        if (ProductVersionNumber >= formatChangedVersion_1)
                        {
                            //通道动作数据
                            XmlNodeList nodes = channel.SelectNodes("Nodes");
                            // New layout: nodes sit under Nodes/Node, marks under
                            // ActionMarks/ActionMark and the audio file under AudioFile. Each Node
                            // becomes a GeneralNode appended to the channel in document order.
                            foreach (XmlNode node in nodes)
                            {
                                XmlNodeList nodesX = node.SelectNodes("Node");
                                foreach (XmlNode nodeX in nodesX)
                                {
                                    INode vioNode = null;
                                    if (string.Compare(nodeX.Name, "Node", StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        vioNode = new GeneralNode();
                                    }

                                    foreach (XmlAttribute attribute in nodeX.Attributes)
                                    {
                                        if (string.Compare(attribute.Name, "offset", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            // offset and level are parsed with the invariant
                                            // culture and both rounded to the nearest 0.5, so a
                                            // level of 37.3 is stored as 37.5.
                                            vioNode.Time = AlignToTimeBase(double.Parse(attribute.Value, System.Globalization.CultureInfo.InvariantCulture));
                                        }
                                        else if (string.Compare(attribute.Name, "level", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            vioNode.Level = AlignToTimeBase(double.Parse(attribute.Value, System.Globalization.CultureInfo.InvariantCulture));
                                        }
                                        else if (string.Compare(attribute.Name, "type", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            string typeTmp = attribute.Value;
                                            // Matched case-sensitively against the enum names Save
                                            // writes; any other value leaves Type as the new
                                            // GeneralNode had it.
                                            switch (typeTmp)
                                            {
                                                case "General":
                                                    vioNode.Type = NodeType.General;
                                                    break;
                                                case "CubicSpline":
                                                    vioNode.Type = NodeType.CubicSpline;
                                                    break;
                                            }

                                        }
                                    }

                                    // A Node with no attributes is still added, keeping the
                                    // GeneralNode defaults.
                                    vioChannel.Nodes.Add(vioNode);
                                }
                            }

                            //标识
                            XmlNodeList nodesMarks = channel.SelectNodes("ActionMarks");
                            // Only Number and Offset are read from each ActionMark; other
                            // attributes are ignored. int.Parse throws on a non-integer Number,
                            // which fails the load.
                            foreach (XmlNode node in nodesMarks)
                            {
                                var nodesMarksX = node.SelectNodes("ActionMark");
                                foreach (XmlNode nodeMarksX in nodesMarksX)
                                {
                                    if (string.Compare(nodeMarksX.Name, "ActionMark", StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        IMark vioMark = new DefaultMark();
                                        {
                                            // The ID comes from the file-wide counter, not from
                                            // the file.
                                            vioMark.ID = marksId;
                                            marksId++;
                                            foreach (XmlAttribute attribute in nodeMarksX.Attributes)
                                            {
                                                if (string.Compare(attribute.Name, "Number", StringComparison.OrdinalIgnoreCase) == 0)
                                                {
                                                    vioMark.Number = int.Parse(attribute.Value);
                                                }
                                                else if (string.Compare(attribute.Name, "Offset", StringComparison.OrdinalIgnoreCase) == 0)
                                                {
                                                    // Offsets are parsed with the invariant culture and
                                                    // rounded to 0.5, like node times.
                                                    vioMark.Offset = AlignToTimeBase(double.Parse(attribute.Value, System.Globalization.CultureInfo.InvariantCulture));
                                                }
                                            }
                                        }
                                        vioChannel.Marks.Add(vioMark);
                                    }
                                }
                            }

                            //通道声音文件
                            XmlNodeList soundNodes = channel.SelectNodes("AudioFile");
                            // A channel holds one audio file. When several file elements are
                            // present, each assignment replaces the last, so the one read last
                            // wins: WavFile, then TelrevanFile, NywFile and Mp3File.
                            foreach (XmlNode soundNode in soundNodes)
                            {
                                //Wav文件
                                XmlNodeList wavFileNodes = soundNode.SelectNodes("WavFile");
                                foreach (XmlNode wavFileNode in wavFileNodes)
                                {
                                    WavFile wavFile = new WavFile();
                                    foreach (XmlAttribute attribute in wavFileNode.Attributes)
                                    {
                                        if (string.Compare(attribute.Name, "Name", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            wavFile.FileName = attribute.Value;
                                        }
                                        else if (string.Compare(attribute.Name, "Path", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            wavFile.FilePath = attribute.Value;
                                        }
                                        else if (string.Compare(attribute.Name, "SampleRate", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            wavFile.SampleRate = Convert.ToDouble(attribute.Value);
                                        }
                                    }
                                    //wav标识
                                    XmlNodeList wavMarkersNode = wavFileNode.SelectNodes("WavMarkers");
                                    // Each WavMarkers element clears the list before filling it,
                                    // so with several such elements only the last one's markers
                                    // remain. IDs restart at 0 for that list and follow document
                                    // order.
                                    foreach (XmlNode wavMarkersTmpNode in wavMarkersNode)
                                    {
                                        wavFile.WavMarkers.Clear();
                                        int id = 0;
                                        XmlNodeList wavMarkerNode = wavMarkersTmpNode.SelectNodes("WavMarker");
                                        foreach (XmlNode wavMarkerTmpNode in wavMarkerNode)
                                        {
                                            WavMarker wavMarker = new WavMarker();
                                            foreach (XmlAttribute attribute in wavMarkerTmpNode.Attributes)
                                            {
                                                if (string.Compare(attribute.Name, "Number", StringComparison.OrdinalIgnoreCase) == 0)
                                                {
                                                    // Convert.ToInt32 and Convert.ToInt64 throw on
                                                    // non-integer text, which fails the load.
                                                    wavMarker.Number = Convert.ToInt32(attribute.Value);
                                                }
                                                else if (string.Compare(attribute.Name, "SampleIndex", StringComparison.OrdinalIgnoreCase) == 0)
                                                {
                                                    wavMarker.SampleIndex = Convert.ToInt64(attribute.Value);
                                                }
                                            }
                                            // Marker IDs are positions in the list, not values
                                            // from the file.
                                            wavMarker.ID = id;
                                            id++;
                                            wavFile.WavMarkers.Add(wavMarker);
                                        }
                                    }
                                    ((DefaultChannel)vioChannel).AudioFile = wavFile;
                                }

                                //Nyq文件
                                XmlNodeList telrevanFileNodes = soundNode.SelectNodes("TelrevanFile");
                                // Only Name and Path are read for a channel's TelrevanFile; its
                                // sync markers are stored as WavMarker objects in SyncMarkers.
                                foreach (XmlNode telrevanFileNode in telrevanFileNodes)
                                {
                                    TelrevanFile telrevanFile = new TelrevanFile();
                                    foreach (XmlAttribute attribute in telrevanFileNode.Attributes)
                                    {
                                        if (string.Compare(attribute.Name, "Name", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            telrevanFile.FileName = attribute.Value;
                                        }
                                        else if (string.Compare(attribute.Name, "Path", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            telrevanFile.FilePath = attribute.Value;
                                        }
                                    }
                                    //telrevanMarker标识
                                    XmlNodeList telrevanMarkerNode = telrevanFileNode.SelectNodes("SyncMarkers");
                                    foreach (XmlNode telrevanMarkerTmpNode in telrevanMarkerNode)
                                    {
                                        // Same clear-then-fill rule as for WavMarkers: the last
                                        // SyncMarkers element wins and IDs restart at 0.
                                        telrevanFile.SyncMarkers.Clear();
                                        int id = 0;
                                        XmlNodeList syncMarkerNode = telrevanMarkerTmpNode.SelectNodes("SyncMarker");
                                        foreach (XmlNode syncMarkerTmpNode in syncMarkerNode)
                                        {
                                            WavMarker syncMarker = new WavMarker();
                                            foreach (XmlAttribute attribute in syncMarkerTmpNode.Attributes)
                                            {
                                                if (string.Compare(attribute.Name, "Number", StringComparison.OrdinalIgnoreCase) == 0)
                                                {
                                                    syncMarker.Number = Convert.ToInt32(attribute.Value);
                                                }
                                                else if (string.Compare(attribute.Name, "SampleIndex", StringComparison.OrdinalIgnoreCase) == 0)
                                                {
                                                    syncMarker.SampleIndex = Convert.ToInt64(attribute.Value);
                                                }
                                            }
                                            syncMarker.ID = id;
                                            id++;
                                            telrevanFile.SyncMarkers.Add(syncMarker);
                                        }
                                    }
                                    ((DefaultChannel)vioChannel).AudioFile = telrevanFile;
                                }

                                //Nyw文件
                                XmlNodeList nywFileNodes = soundNode.SelectNodes("NywFile");
                                // Nyw and Mp3 entries carry no markers; only Name, Path and
                                // SampleRate are read, SampleRate with the current culture.
                                foreach (XmlNode nywFileNode in nywFileNodes)
                                {
                                    NywFile nywFile = new NywFile();
                                    foreach (XmlAttribute attribute in nywFileNode.Attributes)
                                    {
                                        if (string.Compare(attribute.Name, "Name", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            nywFile.FileName = attribute.Value;
                                        }
                                        else if (string.Compare(attribute.Name, "Path", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            nywFile.FilePath = attribute.Value;
                                        }
                                        else if (string.Compare(attribute.Name, "SampleRate", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            nywFile.SampleRate = Convert.ToDouble(attribute.Value);
                                        }
                                    }
                                    ((DefaultChannel)vioChannel).AudioFile = nywFile;
                                }

                                //Mp3文件
                                XmlNodeList mp3FileNodes = soundNode.SelectNodes("Mp3File");
                                foreach (XmlNode mp3FileNode in mp3FileNodes)
                                {
                                    Mp3File mp3File = new Mp3File();
                                    foreach (XmlAttribute attribute in mp3FileNode.Attributes)
                                    {
                                        if (string.Compare(attribute.Name, "Name", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            mp3File.FileName = attribute.Value;
                                        }
                                        else if (string.Compare(attribute.Name, "Path", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            mp3File.FilePath = attribute.Value;
                                        }
                                        else if (string.Compare(attribute.Name, "SampleRate", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            mp3File.SampleRate = Convert.ToDouble(attribute.Value);
                                        }
                                    }
                                    ((DefaultChannel)vioChannel).AudioFile = mp3File;
                                }
                            }
                        }
                        else
                        {
                            // Old layout: every child of the Channel is read as a node, and only a
                            // child named Node creates one. offset and level are parsed here with
                            // the current culture, unlike the invariant culture of the new layout,
                            // and are then rounded to 0.5. Marks and audio files are not read in
                            // this layout.
                            foreach (XmlNode node in channel.ChildNodes)
                            {
                                INode vioNode = null;
                                if (string.Compare(node.Name, "Node", StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    vioNode = new GeneralNode();
                                }

                                foreach (XmlAttribute attribute in node.Attributes)
                                {
                                    if (string.Compare(attribute.Name, "offset", StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        vioNode.Time = AlignToTimeBase(double.Parse(attribute.Value));
                                    }
                                    else if (string.Compare(attribute.Name, "level", StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        vioNode.Level = AlignToTimeBase(double.Parse(attribute.Value));
                                    }
                                    else if (string.Compare(attribute.Name, "type", StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        string typeTmp = attribute.Value;
                                        switch (typeTmp)
                                        {
                                            case "General":
                                                vioNode.Type = NodeType.General;
                                                break;
                                            case "CubicSpline":
                                                vioNode.Type = NodeType.CubicSpline;
                                                break;
                                        }

                                    }
                                }

                                vioChannel.Nodes.Add(vioNode);
                            }
                        }

                        // Added only after naming, so each later channel in the file is checked
                        // against this one's final name.
                        Channels.Add(vioChannel);
                    }
                }

                //灯光演绎设置 (Version>=1.3)
                if (ProductVersionNumber >= formatChangedVersion_2)
                {
                    // Read only at version 1.3 or above. Each SimulatedChannel is appended to
                    // SimulationSettings.SimulatedChannels, which Load does not clear, so loading
                    // twice into one instance holds both sets.
                    XmlNodeList SimulationGroup = xmlNode.SelectNodes("SimulationGroup");
                    foreach (XmlNode Group in SimulationGroup)
                    {
                        XmlNodeList SimulatedChannels = Group.SelectNodes("SimulatedChannel");
                        foreach (XmlNode simulatedChannelNode in SimulatedChannels)
                        {
                            SimulatedChannel channel = new SimulatedChannel();
                            // Label, Name and RGB_Group are copied as text with names matched
                            // ignoring case.
                            foreach (XmlAttribute attribute in simulatedChannelNode.Attributes)
                            {
                                if (string.Compare(attribute.Name, "Label", StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    channel.Label = attribute.Value;
                                }
                                else if (string.Compare(attribute.Name, "Name", StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    channel.Name = attribute.Value;
                                }
                                else if (string.Compare(attribute.Name, "RGB_Group", StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    channel.RgbGroup = attribute.Value;
                                }
                            }

                            //颜色Color
                            XmlNodeList colorNodes = simulatedChannelNode.SelectNodes("Color");
                            // The color is read only when exactly one Color child exists; with
                            // none or several, the channel keeps the color the new
                            // SimulatedChannel had.
                            if (colorNodes.Count == 1)
                            {
                                XmlNode colorNode = colorNodes[0];
                                // -1 marks a missing component. Color.FromArgb throws
                                // ArgumentException for values outside 0 to 255, so a Color
                                // element missing R, G or B fails the whole load.
                                int rTmp = -1;
                                int gTmp = -1;
                                int bTmp = -1;
                                foreach (XmlAttribute attribute in colorNode.Attributes)
                                {
                                    if (string.Compare(attribute.Name, "R", StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        rTmp = Convert.ToInt32(attribute.Value);
                                    }
                                    else if (string.Compare(attribute.Name, "G", StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        gTmp = Convert.ToInt32(attribute.Value);
                                    }
                                    else if (string.Compare(attribute.Name, "B", StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        bTmp = Convert.ToInt32(attribute.Value);
                                    }
                                }

                                // Pure red, (0,128,0) and pure blue map to the named Color.Red,
                                // Color.Green and Color.Blue. System.Drawing.Color equality also
                                // compares whether a color is named, so the result then equals
                                // those named colors, which Color.FromArgb with the same numbers
                                // would not.
                                if (rTmp == 255 && gTmp == 0 && bTmp == 0)
                                {
                                    channel.Color = Color.Red;
                                }
                                else if (rTmp == 0 && gTmp == 128 && bTmp == 0)
                                {
                                    channel.Color = Color.Green;

                                }
                                else if (rTmp == 0 && gTmp == 0 && bTmp == 255)
                                {
                                    channel.Color = Color.Blue;
                                }
                                else
                                {
                                    // Any other triple builds an unnamed opaque color with alpha
                                    // 255.
                                    channel.Color = Color.FromArgb(rTmp, gTmp, bTmp);
                                }
                            }

                            //曲线GammaAdjustCurve
                            XmlNodeList curveNodes = simulatedChannelNode.SelectNodes("GammaAdjustCurve");
                            // Each GammaAdjustCurve builds a new PathCurve from its Dot children
                            // in document order and replaces channel.Curve, so the last curve
                            // element wins. Without one, Curve stays as the new SimulatedChannel
                            // had it.
                            foreach (XmlNode curveNode in curveNodes)
                            {
                                ICurve curveTmp = new PathCurve();
                                List<IDot> pathDotsTmp = new List<IDot>();
                                XmlNodeList dotNodes = curveNode.SelectNodes("Dot");
                                foreach (XmlNode dotNode in dotNodes)
                                {
                                    IDot dotTmp = new Dot();
                                    foreach (XmlAttribute attribute in dotNode.Attributes)
                                    {
                                        if (string.Compare(attribute.Name, "X", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            // Dot coordinates are parsed with InvariantCulture, the culture Save writes
                                            // them with.
                                            dotTmp.Abscissa = double.Parse(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
                                        }
                                        else if (string.Compare(attribute.Name, "Y", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            dotTmp.Ordinate = double.Parse(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
                                        }
                                    }
                                    // A Dot missing X or Y is still added, with that coordinate
                                    // left at the new Dot's default.
                                    pathDotsTmp.Add(dotTmp);
                                }
                                curveTmp.PathDots = pathDotsTmp;
                                channel.Curve = curveTmp;
                            }

                            this.SimulationSettings.SimulatedChannels.Add(channel);
                        }
                    }
                }

                //界面设置
                XmlNodeList UISettingsGroup = xmlNode.SelectNodes("UISettingsGroup");
                // Editor state is read for every version. Enum values are compared
                // case-sensitively with the names Save writes; an unknown value leaves the current
                // setting.
                foreach (XmlNode Group in UISettingsGroup)
                {
                    XmlNodeList SwitchActionEditWindows = Group.SelectNodes("SwitchActionEditWindow");
                    foreach (XmlNode Window in SwitchActionEditWindows)
                    {
                        foreach (XmlAttribute attribute in Window.Attributes)
                        {
                            if (string.Compare(attribute.Name, "Interface", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                if (attribute.Value == "Single")
                                {
                                    this.UISettings.SwitchActionEditWindowStatus.EditInterface = Gui.ActionComponent.EditInterface.Single;
                                }
                                else if (attribute.Value == "Multi")
                                {
                                    this.UISettings.SwitchActionEditWindowStatus.EditInterface = Gui.ActionComponent.EditInterface.Multi;
                                }
                            }
                            else if (string.Compare(attribute.Name, "EditMode", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                if (attribute.Value == "Section")
                                {
                                    this.UISettings.SwitchActionEditWindowStatus.EditMode = Gui.ActionComponent.EditMode.Section;
                                }
                                else if (attribute.Value == "Node")
                                {
                                    this.UISettings.SwitchActionEditWindowStatus.EditMode = Gui.ActionComponent.EditMode.Node;
                                }
                            }
                            else if (string.Compare(attribute.Name, "EditSectionType", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                if (attribute.Value == "Replace")
                                {
                                    this.UISettings.SwitchActionEditWindowStatus.EditSectionType = Gui.ActionComponent.EditSectionType.Replace;
                                }
                                else if (attribute.Value == "Insert")
                                {
                                    this.UISettings.SwitchActionEditWindowStatus.EditSectionType = Gui.ActionComponent.EditSectionType.Insert;
                                }
                            }
                            else if (string.Compare(attribute.Name, "EditNodeType", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                if (attribute.Value == "Line")
                                {
                                    this.UISettings.SwitchActionEditWindowStatus.EditNodeType = Gui.ActionComponent.EditNodeType.Line;
                                }
                                else if (attribute.Value == "Curve")
                                {
                                    this.UISettings.SwitchActionEditWindowStatus.EditNodeType = Gui.ActionComponent.EditNodeType.Curve;
                                }
                            }
                        }

                        //单列编辑
                        XmlNodeList Singles = Window.SelectNodes("Single");
                        // Single holds the one-channel editor's cursor, selected range and
                        // channel.
                        foreach (XmlNode Single in Singles)
                        {
                            XmlNodeList Propertiess = Single.SelectNodes("Properties");
                            foreach (XmlNode Properties in Propertiess)
                            {
                                //CursorLine
                                XmlNodeList CursorLines = Properties.SelectNodes("CursorLine");
                                foreach (XmlNode CursorLine in CursorLines)
                                {
                                    foreach (XmlAttribute attribute in CursorLine.Attributes)
                                    {
                                        if (string.Compare(attribute.Name, "offset", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            // Cursor offsets are parsed with the invariant culture
                                            // and rounded to 0.5.
                                            this.UISettings.SwitchActionEditWindowStatus.Single.CursorLineoffset = this.AlignToTimeBase(Convert.ToDouble(attribute.Value, System.Globalization.CultureInfo.InvariantCulture));
                                        }
                                    }
                                }

                                //SelectedRange
                                XmlNodeList SelectedRanges = Properties.SelectNodes("SelectedRange");
                                foreach (XmlNode SelectedRange in SelectedRanges)
                                {
                                    // -1 marks a missing bound. A range is kept only when both
                                    // bounds are present and differ after rounding: start 2.2 and
                                    // end 2.1 both round to 2.0, so that range is dropped. A bound
                                    // stored as -1 counts as missing, and start is not required to
                                    // be below end.
                                    double tmpStart = -1;
                                    double tmpEnd = -1;
                                    foreach (XmlAttribute attribute in SelectedRange.Attributes)
                                    {
                                        if (string.Compare(attribute.Name, "start", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            tmpStart = this.AlignToTimeBase(Convert.ToDouble(attribute.Value, System.Globalization.CultureInfo.InvariantCulture));
                                        }
                                        else if (string.Compare(attribute.Name, "end", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            tmpEnd = this.AlignToTimeBase(Convert.ToDouble(attribute.Value, System.Globalization.CultureInfo.InvariantCulture));
                                        }
                                    }

                                    if (tmpStart != -1 &&
                                        tmpEnd != -1 &&
                                        tmpStart != tmpEnd)
                                    {
                                        // Replaces any earlier range, so the last valid
                                        // SelectedRange wins.
                                        this.UISettings.SwitchActionEditWindowStatus.Single.SelectedRange = new Range(tmpStart, tmpEnd);
                                    }
                                }
                            }

                            //单个通道Channel
                            XmlNodeList Channels = Single.SelectNodes("Channel");
                            // Inside this block Channels is the local XmlNodeList, which hides the
                            // Channels property; the loaded channel list is not touched here. The
                            // editor's single channel is replaced only by an entry whose label and
                            // name both differ from the empty string, and the last such entry
                            // wins.
                            foreach (XmlNode Channel in Channels)
                            {
                                IChannel channel = new DefaultChannel();
                                foreach (XmlAttribute attribute in Channel.Attributes)
                                {
                                    if (string.Compare(attribute.Name, "label", StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        channel.Label = attribute.Value;
                                    }
                                    else if (string.Compare(attribute.Name, "name", StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        channel.Name = attribute.Value;
                                    }
                                }

                                if (channel.Label != string.Empty &&
                                    channel.Name != string.Empty)
                                {
                                    this.UISettings.SwitchActionEditWindowStatus.Single.Channel = channel;
                                }
                            }
                        }

                        //多列编辑
                        XmlNodeList Multis = Window.SelectNodes("Multi");
                        // Multi follows the same cursor and range rules as Single, writing into
                        // the Multi state instead.
                        foreach (XmlNode Multi in Multis)
                        {
                            XmlNodeList Propertiess = Multi.SelectNodes("Properties");
                            foreach (XmlNode Properties in Propertiess)
                            {
                                //CursorLine
                                XmlNodeList CursorLines = Properties.SelectNodes("CursorLine");
                                foreach (XmlNode CursorLine in CursorLines)
                                {
                                    foreach (XmlAttribute attribute in CursorLine.Attributes)
                                    {
                                        if (string.Compare(attribute.Name, "offset", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            this.UISettings.SwitchActionEditWindowStatus.Multi.CursorLineoffset = this.AlignToTimeBase(Convert.ToDouble(attribute.Value, System.Globalization.CultureInfo.InvariantCulture));
                                        }
                                    }
                                }

                                //SelectedRange
                                XmlNodeList SelectedRanges = Properties.SelectNodes("SelectedRange");
                                foreach (XmlNode SelectedRange in SelectedRanges)
                                {
                                    double tmpStart = -1;
                                    double tmpEnd = -1;
                                    foreach (XmlAttribute attribute in SelectedRange.Attributes)
                                    {
                                        if (string.Compare(attribute.Name, "start", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            tmpStart = this.AlignToTimeBase(Convert.ToDouble(attribute.Value, System.Globalization.CultureInfo.InvariantCulture));
                                        }
                                        else if (string.Compare(attribute.Name, "end", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            tmpEnd = this.AlignToTimeBase(Convert.ToDouble(attribute.Value, System.Globalization.CultureInfo.InvariantCulture));
                                        }
                                    }

                                    // Same presence and inequality rule as the Single range above.
                                    if (tmpStart != -1 &&
                                        tmpEnd != -1 &&
                                        tmpStart != tmpEnd)
                                    {
                                        this.UISettings.SwitchActionEditWindowStatus.Multi.SelectedRange = new Range(tmpStart, tmpEnd);
                                    }
                                }
                            }

                            //多列通道Channels
                            XmlNodeList Channelss = Multi.SelectNodes("Channels");
                            // Each Channels element builds a fresh list and replaces
                            // Multi.Channels even if the list ends up empty; entries missing a
                            // label or a name are skipped.
                            foreach (XmlNode Channels in Channelss)
                            {
                                XmlNodeList Channels2 = Channels.SelectNodes("Channel");
                                List<IChannel> channels = new List<IChannel>();
                                foreach (XmlNode Channel in Channels2)
                                {
                                    IChannel channel = new DefaultChannel();
                                    foreach (XmlAttribute attribute in Channel.Attributes)
                                    {
                                        if (string.Compare(attribute.Name, "label", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            channel.Label = attribute.Value;
                                        }
                                        else if (string.Compare(attribute.Name, "name", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            channel.Name = attribute.Value;
                                        }
                                    }

                                    if (channel.Label != string.Empty &&
                                         channel.Name != string.Empty)
                                    {
                                        channels.Add(channel);
                                    }
                                }
                                this.UISettings.SwitchActionEditWindowStatus.Multi.Channels = channels;
                            }

                            //声音文件
                            XmlNodeList soundNodes = Multi.SelectNodes("AudioFile");
                            // The editor's audio file follows the same last-wins rule as a
                            // channel's, in the order WavFile, TelrevanFile, NywFile, Mp3File.
                            // SampleRate is read here for Nyw and Mp3 files but not for a WavFile.
                            foreach (XmlNode soundNode in soundNodes)
                            {
                                //Wav文件
                                XmlNodeList wavFileNodes = soundNode.SelectNodes("WavFile");
                                foreach (XmlNode wavFileNode in wavFileNodes)
                                {
                                    WavFile wavFile = new WavFile();
                                    foreach (XmlAttribute attribute in wavFileNode.Attributes)
                                    {
                                        if (string.Compare(attribute.Name, "Name", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            wavFile.FileName = attribute.Value;
                                        }
                                        else if (string.Compare(attribute.Name, "Path", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            wavFile.FilePath = attribute.Value;
                                        }
                                    }
                                    //wav标识
                                    XmlNodeList wavMarkersNode = wavFileNode.SelectNodes("WavMarkers");
                                    foreach (XmlNode wavMarkersTmpNode in wavMarkersNode)
                                    {
                                        // Same clear-then-fill marker rule as for channel audio
                                        // files.
                                        wavFile.WavMarkers.Clear();
                                        int id = 0;
                                        XmlNodeList wavMarkerNode = wavMarkersTmpNode.SelectNodes("WavMarker");
                                        foreach (XmlNode wavMarkerTmpNode in wavMarkerNode)
                                        {
                                            WavMarker wavMarker = new WavMarker();
                                            foreach (XmlAttribute attribute in wavMarkerTmpNode.Attributes)
                                            {
                                                if (string.Compare(attribute.Name, "Number", StringComparison.OrdinalIgnoreCase) == 0)
                                                {
                                                    wavMarker.Number = Convert.ToInt32(attribute.Value);
                                                }
                                                else if (string.Compare(attribute.Name, "SampleIndex", StringComparison.OrdinalIgnoreCase) == 0)
                                                {
                                                    wavMarker.SampleIndex = Convert.ToInt64(attribute.Value);
                                                }
                                            }
                                            wavMarker.ID = id;
                                            id++;
                                            wavFile.WavMarkers.Add(wavMarker);
                                        }
                                    }
                                    this.UISettings.SwitchActionEditWindowStatus.Multi.AudioFile = wavFile;
                                }

                                //Nyq文件
                                XmlNodeList telrevanFileNodes = soundNode.SelectNodes("TelrevanFile");
                                foreach (XmlNode telrevanFileNode in telrevanFileNodes)
                                {
                                    // Only Name and Path are read for a TelrevanFile here, although
                                    // Save also writes SampleRate for it.
                                    TelrevanFile telrevanFile = new TelrevanFile();
                                    foreach (XmlAttribute attribute in telrevanFileNode.Attributes)
                                    {
                                        if (string.Compare(attribute.Name, "Name", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            telrevanFile.FileName = attribute.Value;
                                        }
                                        else if (string.Compare(attribute.Name, "Path", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            telrevanFile.FilePath = attribute.Value;
                                        }
                                    }
                                    //telrevanMarker标识
                                    XmlNodeList telrevanMarkerNode = telrevanFileNode.SelectNodes("SyncMarkers");
                                    foreach (XmlNode telrevanMarkerTmpNode in telrevanMarkerNode)
                                    {
                                        telrevanFile.SyncMarkers.Clear();
                                        int id = 0;
                                        XmlNodeList syncMarkerNode = telrevanMarkerTmpNode.SelectNodes("SyncMarker");
                                        foreach (XmlNode syncMarkerTmpNode in syncMarkerNode)
                                        {
                                            WavMarker syncMarker = new WavMarker();
                                            foreach (XmlAttribute attribute in syncMarkerTmpNode.Attributes)
                                            {
                                                if (string.Compare(attribute.Name, "Number", StringComparison.OrdinalIgnoreCase) == 0)
                                                {
                                                    syncMarker.Number = Convert.ToInt32(attribute.Value);
                                                }
                                                else if (string.Compare(attribute.Name, "SampleIndex", StringComparison.OrdinalIgnoreCase) == 0)
                                                {
                                                    syncMarker.SampleIndex = Convert.ToInt64(attribute.Value);
                                                }
                                            }
                                            syncMarker.ID = id;
                                            id++;
                                            telrevanFile.SyncMarkers.Add(syncMarker);
                                        }
                                    }
                                    this.UISettings.SwitchActionEditWindowStatus.Multi.AudioFile = telrevanFile;
                                }

                                //Nyw文件
                                XmlNodeList nywFileNodes = soundNode.SelectNodes("NywFile");
                                foreach (XmlNode nywFileNode in nywFileNodes)
                                {
                                    NywFile nywFile = new NywFile();
                                    foreach (XmlAttribute attribute in nywFileNode.Attributes)
                                    {
                                        if (string.Compare(attribute.Name, "Name", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            nywFile.FileName = attribute.Value;
                                        }
                                        else if (string.Compare(attribute.Name, "Path", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            nywFile.FilePath = attribute.Value;
                                        }
                                        else if (string.Compare(attribute.Name, "SampleRate", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            nywFile.SampleRate = Convert.ToDouble(attribute.Value);
                                        }
                                    }
                                    this.UISettings.SwitchActionEditWindowStatus.Multi.AudioFile = nywFile;
                                }

                                //Mp3文件
                                XmlNodeList mp3FileNodes = soundNode.SelectNodes("Mp3File");
                                foreach (XmlNode mp3FileNode in mp3FileNodes)
                                {
                                    Mp3File mp3File = new Mp3File();
                                    foreach (XmlAttribute attribute in mp3FileNode.Attributes)
                                    {
                                        if (string.Compare(attribute.Name, "Name", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            mp3File.FileName = attribute.Value;
                                        }
                                        else if (string.Compare(attribute.Name, "Path", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            mp3File.FilePath = attribute.Value;
                                        }
                                        else if (string.Compare(attribute.Name, "SampleRate", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            mp3File.SampleRate = Convert.ToDouble(attribute.Value);
                                        }
                                    }
                                    this.UISettings.SwitchActionEditWindowStatus.Multi.AudioFile = mp3File;
                                }
                            }
                        }



                    }
                }

                //自定义颜色 QColor
                XmlNodeList QColorGroups = xmlNode.SelectNodes("QColorGroup");
                // A new QColor replaces the property for every QColor element, so only the last
                // one in the file is kept. With no QColorGroup at all, the property keeps its
                // earlier value.
                foreach (XmlNode QColorGroup in QColorGroups)
                {
                    XmlNodeList QColors = QColorGroup.SelectNodes("QColor");
                    foreach (XmlNode qColorNode in QColors)
                    {
                        this.QColor = new QColor();
                        foreach (XmlAttribute attribute in qColorNode.Attributes)
                        {
                            if (string.Compare(attribute.Name, "Name", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                this.QColor.Name = attribute.Value;
                            }
                            else if (string.Compare(attribute.Name, "Text", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                this.QColor.Text = attribute.Value;
                            }
                        }

                        //通道动作设置
                        XmlNodeList Settingss = qColorNode.SelectNodes("Settings");
                        // Each sub-section from here on is read only when exactly one matching
                        // element exists; none or several leave the values of the new QColor.
                        if (Settingss.Count == 1)
                        {
                            XmlNode Settings = Settingss[0];

                            //Loop
                            foreach (XmlAttribute attribute in Settings.Attributes)
                            {
                                if (string.Compare(attribute.Name, "Loop", StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    // Only the exact strings True and False are accepted, the
                                    // forms bool.ToString() gives in Save; anything else leaves
                                    // Loop unchanged.
                                    if (attribute.Value == "True")
                                    {
                                        this.QColor.Settings.Loop = true;
                                    }
                                    else if (attribute.Value == "False")
                                    {
                                        this.QColor.Settings.Loop = false;
                                    }
                                }
                            }

                            //Range
                            XmlNodeList Ranges = Settings.SelectNodes("Range");
                            if (Ranges.Count == 1)
                            {
                                XmlNode rangeNode = Ranges[0];
                                double Start = -1;
                                double End = -1;
                                foreach (XmlAttribute attribute in rangeNode.Attributes)
                                {
                                    // Attribute names in this section are matched
                                    // case-sensitively, unlike most of Load.
                                    if (attribute.Name == "Start")
                                    {
                                        Start = Convert.ToDouble(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
                                    }
                                    else if (attribute.Name == "End")
                                    {
                                        End = Convert.ToDouble(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
                                    }
                                }
                                // Uses the same -1 sentinel as SelectedRange but accepts equal
                                // bounds. Both are rounded to 0.5 only after the check, so a bound
                                // of -0.9 passes and is stored rounded.
                                if (Start != -1 &&
                                    End != -1)
                                {
                                    Start = this.AlignToTimeBase(Start);
                                    End = this.AlignToTimeBase(End);
                                    this.QColor.Settings.Range = new Range(Start, End);
                                }
                            }

                            //Ratio
                            XmlNodeList Ratios = Settings.SelectNodes("Ratio");
                            if (Ratios.Count == 1)
                            {
                                XmlNode Ratio = Ratios[0];
                                double R = -1;
                                double G = -1;
                                double B = -1;
                                foreach (XmlAttribute attribute in Ratio.Attributes)
                                {
                                    if (attribute.Name == "R")
                                    {
                                        R = Convert.ToDouble(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
                                    }
                                    else if (attribute.Name == "G")
                                    {
                                        G = Convert.ToDouble(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
                                    }
                                    else if (attribute.Name == "B")
                                    {
                                        B = Convert.ToDouble(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
                                    }
                                }
                                // All three of R, G and B must be present; a partial Ratio element
                                // is ignored and the earlier values stay.
                                if (R != -1 &&
                                    G != -1 &&
                                    B != -1)
                                {
                                    this.QColor.Settings.Ratio.R = R;
                                    this.QColor.Settings.Ratio.G = G;
                                    this.QColor.Settings.Ratio.B = B;
                                }
                            }

                            //Offset
                            XmlNodeList Offsets = Settings.SelectNodes("Offset");
                            if (Offsets.Count == 1)
                            {
                                XmlNode Offset = Offsets[0];
                                double R = -1;
                                double G = -1;
                                double B = -1;
                                foreach (XmlAttribute attribute in Offset.Attributes)
                                {
                                    if (attribute.Name == "R")
                                    {
                                        R = Convert.ToDouble(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
                                    }
                                    else if (attribute.Name == "G")
                                    {
                                        G = Convert.ToDouble(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
                                    }
                                    else if (attribute.Name == "B")
                                    {
                                        B = Convert.ToDouble(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
                                    }
                                }
                                // Same all-three rule as Ratio, applied to the Offset values.
                                if (R != -1 &&
                                    G != -1 &&
                                    B != -1)
                                {
                                    this.QColor.Settings.Offset.R = R;
                                    this.QColor.Settings.Offset.G = G;
                                    this.QColor.Settings.Offset.B = B;
                                }
                            }

                            //RGB_Channel
                            XmlNodeList RGB_Channels = Settings.SelectNodes("RGB_Channel");
                            if (RGB_Channels.Count == 1)
                            {
                                XmlNode RGB_Channel = RGB_Channels[0];

                                //R
                                XmlNodeList R_Channels = RGB_Channel.SelectNodes("R_Channel");
                                if (R_Channels.Count == 1)
                                {
                                    XmlNode R_Channel = R_Channels[0];
                                    string Label = string.Empty;
                                    string Name = string.Empty;
                                    foreach (XmlAttribute attribute in R_Channel.Attributes)
                                    {
                                        if (attribute.Name == "Label")
                                        {
                                            Label = attribute.Value;
                                        }
                                        else if (attribute.Name == "Name")
                                        {
                                            Name = attribute.Value;
                                        }
                                    }
                                    // A channel reference is built only from a non-empty Label and
                                    // Name. It is a new DefaultChannel carrying just those two
                                    // values, not one of the loaded Channels.
                                    if (Label != string.Empty &&
                                        Name != string.Empty)
                                    {
                                        this.QColor.Settings.RGB_Channel.R_Channel = new DefaultChannel(Name);
                                        this.QColor.Settings.RGB_Channel.R_Channel.Label = Label;
                                    }
                                }

                                //G
                                XmlNodeList G_Channels = RGB_Channel.SelectNodes("G_Channel");
                                if (G_Channels.Count == 1)
                                {
                                    XmlNode G_Channel = G_Channels[0];
                                    string Label = string.Empty;
                                    string Name = string.Empty;
                                    foreach (XmlAttribute attribute in G_Channel.Attributes)
                                    {
                                        if (attribute.Name == "Label")
                                        {
                                            Label = attribute.Value;
                                        }
                                        else if (attribute.Name == "Name")
                                        {
                                            Name = attribute.Value;
                                        }
                                    }
                                    if (Label != string.Empty &&
                                        Name != string.Empty)
                                    {
                                        this.QColor.Settings.RGB_Channel.G_Channel = new DefaultChannel(Name);
                                        this.QColor.Settings.RGB_Channel.G_Channel.Label = Label;
                                    }
                                }

                                //B
                                XmlNodeList B_Channels = RGB_Channel.SelectNodes("B_Channel");
                                if (B_Channels.Count == 1)
                                {
                                    XmlNode B_Channel = B_Channels[0];
                                    string Label = string.Empty;
                                    string Name = string.Empty;
                                    foreach (XmlAttribute attribute in B_Channel.Attributes)
                                    {
                                        if (attribute.Name == "Label")
                                        {
                                            Label = attribute.Value;
                                        }
                                        else if (attribute.Name == "Name")
                                        {
                                            Name = attribute.Value;
                                        }
                                    }
                                    if (Label != string.Empty &&
                                        Name != string.Empty)
                                    {
                                        this.QColor.Settings.RGB_Channel.B_Channel = new DefaultChannel(Name);
                                        this.QColor.Settings.RGB_Channel.B_Channel.Label = Label;
                                    }
                                }
                            }
                        }

                        //颜色节点
                        XmlNodeList ColorMarkss = qColorNode.SelectNodes("ColorMarks");
                        // ColorMarks is read only when exactly one ColorMarks element exists; its
                        // ColorMark children are then read in document order.
                        if (ColorMarkss.Count == 1)
                        {
                            XmlNode ColorMarks = ColorMarkss[0];
                            XmlNodeList ColorMarkss2 = ColorMarks.SelectNodes("ColorMark");
                            foreach (XmlNode ColorMark in ColorMarkss2)
                            {
                                // Defaults for a mark: no ID, Type GradualChange, Offset -1 as the
                                // missing marker and default(Color), the empty color with all
                                // components 0. A mark is added only with a non-empty ID and an
                                // Offset other than -1.
                                string ID = string.Empty;
                                Gui.ActionComponent.ColorPreviewBar.ColorMarkType Type = Gui.ActionComponent.ColorPreviewBar.ColorMarkType.GradualChange;
                                double Offset = -1;
                                System.Drawing.Color Color = default(System.Drawing.Color);
                                foreach (XmlAttribute attribute in ColorMark.Attributes)
                                {
                                    if (string.Compare(attribute.Name, "ID", StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        ID = attribute.Value;
                                    }
                                    else if (string.Compare(attribute.Name, "Type", StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        string typeTmp = attribute.Value;
                                        // Matched case-sensitively; an unknown Type leaves
                                        // GradualChange.
                                        switch (typeTmp)
                                        {
                                            case "NoChange":
                                                Type = Gui.ActionComponent.ColorPreviewBar.ColorMarkType.NoChange;
                                                break;
                                            case "GradualChange":
                                                Type = Gui.ActionComponent.ColorPreviewBar.ColorMarkType.GradualChange;
                                                break;
                                            case "OnRoute":
                                                Type = Gui.ActionComponent.ColorPreviewBar.ColorMarkType.OnRoute;
                                                break;
                                        }
                                    }
                                    else if (string.Compare(attribute.Name, "Offset", StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        Offset = Convert.ToDouble(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
                                    }
                                }

                                XmlNodeList Colors = ColorMark.SelectNodes("Color");
                                // The color is read only when exactly one Color child exists; a
                                // missing component stays -1 and FromArgb throws, which fails the
                                // load.
                                if (Colors.Count == 1)
                                {
                                    XmlNode ColorX = Colors[0];
                                    int r = -1;
                                    int g = -1;
                                    int b = -1;
                                    foreach (XmlAttribute attribute in ColorX.Attributes)
                                    {
                                        if (string.Compare(attribute.Name, "R", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            r = Convert.ToInt32(attribute.Value);
                                        }
                                        else if (string.Compare(attribute.Name, "G", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            g = Convert.ToInt32(attribute.Value);
                                        }
                                        else if (string.Compare(attribute.Name, "B", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            b = Convert.ToInt32(attribute.Value);
                                        }
                                    }
                                    Color = Color.FromArgb(r, g, b);
                                }
                                if (ID != string.Empty &&
                                    Offset != -1)
                                {
                                    IColorMark ColorMarkTmp = new HexagonColorMark();
                                    ColorMarkTmp.ID = ID;
                                    ColorMarkTmp.Type = Type;
                                    // The offset is rounded to 0.5 only here, after the -1 check.
                                    ColorMarkTmp.Offset = this.AlignToTimeBase(Offset);
                                    ColorMarkTmp.Color = Color;
                                    this.QColor.ColorMarks.Add(ColorMarkTmp);
                                }
                            }
                        }

                        //自定义颜色
                        XmlNodeList CustomColorss = qColorNode.SelectNodes("CustomColors");
                        // Every Color child is appended to CustomColors in document order; a
                        // missing component fails the load through FromArgb. Save skips empty
                        // colors, so none is written back.
                        if (CustomColorss.Count == 1)
                        {
                            XmlNode CustomColors = CustomColorss[0];
                            XmlNodeList Colorss = CustomColors.SelectNodes("Color");
                            foreach (XmlNode Colors in Colorss)
                            {
                                int r = -1;
                                int g = -1;
                                int b = -1;
                                System.Drawing.Color Color;
                                foreach (XmlAttribute attribute in Colors.Attributes)
                                {
                                    if (string.Compare(attribute.Name, "R", StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        r = Convert.ToInt32(attribute.Value);
                                    }
                                    else if (string.Compare(attribute.Name, "G", StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        g = Convert.ToInt32(attribute.Value);
                                    }
                                    else if (string.Compare(attribute.Name, "B", StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        b = Convert.ToInt32(attribute.Value);
                                    }
                                }
                                Color = Color.FromArgb(r, g, b);
                                this.QColor.CustomColors.Add(Color);
                            }
                        }
                    }
                }

                //字符灯光演绎设置
                XmlNode stringSimulationSettingsNode = xmlNode.SelectSingleNode("StringSimulationSettings");
                // SelectSingleNode takes only the first StringSimulationSettings element. When it
                // exists a fresh settings object is made even if the element is empty; when it is
                // absent, the property stays null from the reset at the start of Load.
                if (stringSimulationSettingsNode != null)
                {
                    this.StringSimulationSettings = new StringSimulationSettings();

                    //Background
                    XmlNode backgroundNode = stringSimulationSettingsNode.SelectSingleNode("Background");
                    if (backgroundNode != null)
                    {
                        foreach (XmlAttribute attribute in backgroundNode.Attributes)
                        {
                            // Only the first FilePath attribute is used, matched case-sensitively.
                            if (attribute.Name == "FilePath")
                            {
                                this.StringSimulationSettings.Background = attribute.Value;
                                break;
                            }
                        }
                    }

                    //字符列表
                    XmlNode simulationStringsNode = stringSimulationSettingsNode.SelectSingleNode("SimulationStrings");
                    if (simulationStringsNode != null)
                    {
                        // ChildNodes includes comments and other node kinds. ReadSimulationString
                        // returns null for every name it does not know and those entries are
                        // skipped, so unknown shapes are gone from the next save.
                        foreach (XmlNode simulationStringItem in simulationStringsNode.ChildNodes)
                        {
                            SimulationString simulationString = this.ReadSimulationString(simulationStringItem);
                            if (simulationString != null)
                            {
                                this.StringSimulationSettings.SimulationStrings.Add(simulationString);
                            }
                        }
                    }
                }


            }
            catch (Exception)
            {
                // The original exception is dropped; callers get only this message, whether the
                // XML was malformed, a number failed to parse or a required value was missing.
                throw new Exception("It is not vio file.");
            }
        }

        #endregion

        #region Save

        /// <summary>
        /// 保存vio文件
        /// </summary>
        public bool Save()
        {
            // Channels is null only when the constructor taking a list received null. Every other
            // failure inside the try below also returns false, with no detail.
            if (this.Channels == null)
            {
                return false;
            }

            //属性
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, IndentChars = "    " };

            //保存
            try
            {
                // XmlWriter.Create throws for an empty or invalid FilePath, which also yields
                // false. An existing file at the path is overwritten; the groups follow the order
                // Load reads them in, though Load finds each group by name.
                XmlWriter writer = XmlWriter.Create(FilePath, settings);
                //产品信息
                writer.WriteStartElement("Project");
                writer.WriteAttributeString("product", this.ProductName);
                writer.WriteAttributeString("version", this.ProductVersion);
                // Load reads only product and version from the root, so this attribute is written
                // but never read back.
                writer.WriteStartAttribute("xsi", "noNamespaceSchemaLocation");
                writer.WriteString("project.xsd");
                writer.WriteEndAttribute();

                //全局设置
                writer.WriteStartElement("SettingsGroup");
                writer.WriteStartElement("Settings");
                // FrameRate and TimeBase use the invariant culture to match Load; the booleans are
                // written as True or False.
                writer.WriteAttributeString("FrameRate", this.FrameRate.ToString(System.Globalization.CultureInfo.InvariantCulture));
                writer.WriteAttributeString("TimeBase", this.TimeBase.ToString(System.Globalization.CultureInfo.InvariantCulture));
                writer.WriteAttributeString("Invert", this.Invert.ToString());
                writer.WriteAttributeString("Reverse", this.Reverse.ToString());
                writer.WriteAttributeString("Period", this.Period.ToString());
                writer.WriteAttributeString("Extension", this.Extension.ToString());
                writer.WriteEndElement();
                writer.WriteEndElement();

                //通道动作(能力、声音、标志)
                writer.WriteStartElement("ChannelGroup");
                // Channels are always written in the new layout with Nodes, ActionMarks and
                // AudioFile. Load picks the layout from ProductVersion, so that string must parse
                // to 1.2 or more for these children to be read back.
                foreach (IChannel channel in this.Channels)
                {
                    writer.WriteStartElement("Channel");
                    writer.WriteAttributeString("label", channel.Label);
                    writer.WriteAttributeString("name", channel.Name);
                    //动作
                    writer.WriteStartElement("Nodes");
                    foreach (INode node in channel.Nodes)
                    {
                        writer.WriteStartElement("Node");
                        // Times and levels are written as stored; Load rounds them to 0.5 again,
                        // which leaves already rounded values unchanged.
                        writer.WriteAttributeString("offset", node.Time.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        writer.WriteAttributeString("level", node.Level.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        // The enum name matches the General and CubicSpline cases Load recognises.
                        writer.WriteAttributeString("type", node.Type.ToString());
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    //标识
                    writer.WriteStartElement("ActionMarks");
                    foreach (IMark mark in channel.Marks)
                    {
                        writer.WriteStartElement("ActionMark");
                        // Text is written here, while Load reads only Number and Offset.
                        writer.WriteAttributeString("Number", mark.Number.ToString());
                        writer.WriteAttributeString("Text", mark.Text);
                        writer.WriteAttributeString("Offset", mark.Offset.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    //声音文件
                    writer.WriteStartElement("AudioFile");
                    // Each channel must be a DefaultChannel; any other IChannel makes the cast
                    // throw and Save return false.
                    Core.IAudioFile audioFile = ((DefaultChannel)channel).AudioFile;
                    // A null AudioFile matches no branch and leaves an empty AudioFile element,
                    // which Load reads as no audio file.
                    if (audioFile is WavFile)
                    {
                        WavFile wavFile = audioFile as WavFile;
                        writer.WriteStartElement("WavFile");
                        // Name is derived from the path with Path.GetFileName rather than taken
                        // from the stored FileName, so within the written file the two always
                        // agree: a path show\song.wav gives song.wav.
                        string Name = System.IO.Path.GetFileName(wavFile.FilePath);
                        writer.WriteAttributeString("Name", Name);
                        writer.WriteAttributeString("Path", wavFile.FilePath);
                        writer.WriteAttributeString("SampleRate", wavFile.SampleRate.ToString());
                        writer.WriteStartElement("WavMarkers");
                        foreach (WavMarker item in wavFile.WavMarkers)
                        {
                            writer.WriteStartElement("WavMarker");
                            writer.WriteAttributeString("Number", item.Number.ToString());
                            writer.WriteAttributeString("SampleIndex", item.SampleIndex.ToString());
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    else if (audioFile is TelrevanFile)
                    {
                        TelrevanFile telrevanFile = audioFile as TelrevanFile;
                        writer.WriteStartElement("TelrevanFile");
                        string Name = System.IO.Path.GetFileName(telrevanFile.FilePath);
                        writer.WriteAttributeString("Name", Name);
                        writer.WriteAttributeString("Path", telrevanFile.FilePath);
                        // Save writes no SampleRate for a channel's TelrevanFile, and Load reads
                        // none for it.
                        writer.WriteStartElement("SyncMarkers");
                        foreach (WavMarker item in telrevanFile.SyncMarkers)
                        {
                            writer.WriteStartElement("SyncMarker");
                            writer.WriteAttributeString("Number", item.Number.ToString());
                            writer.WriteAttributeString("SampleIndex", item.SampleIndex.ToString());
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    else if (audioFile is NywFile)
                    {
                        NywFile nywFile = audioFile as NywFile;
                        writer.WriteStartElement("NywFile");
                        string Name = System.IO.Path.GetFileName(nywFile.FilePath);
                        writer.WriteAttributeString("Name", Name);
                        writer.WriteAttributeString("Path", nywFile.FilePath);
                        writer.WriteAttributeString("SampleRate", nywFile.SampleRate.ToString());
                        writer.WriteEndElement();
                    }
                    else if (audioFile is Mp3File)
                    {
                        Mp3File mp3File = audioFile as Mp3File;
                        writer.WriteStartElement("Mp3File");
                        string Name = System.IO.Path.GetFileName(mp3File.FilePath);
                        writer.WriteAttributeString("Name", Name);
                        writer.WriteAttributeString("Path", mp3File.FilePath);
                        writer.WriteAttributeString("SampleRate", mp3File.SampleRate.ToString());
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();

                //演绎模拟设置
                writer.WriteStartElement("SimulationGroup");

                // Simulated channels are written whatever the version, but Load reads this group
                // only at version 1.3 or above.
                foreach (SimulatedChannel channel in this.SimulationSettings.SimulatedChannels)
                {
                    writer.WriteStartElement("SimulatedChannel");
                    writer.WriteAttributeString("Label", channel.Label);
                    writer.WriteAttributeString("Name", channel.Name);
                    writer.WriteAttributeString("RGB_Group", channel.RgbGroup);
                    Color color = channel.Color;
                    //颜色
                    writer.WriteStartElement("Color");
                    // Only R, G and B are written; alpha is dropped and Load rebuilds an opaque
                    // color from them.
                    writer.WriteAttributeString("R", channel.Color.R.ToString());
                    writer.WriteAttributeString("G", channel.Color.G.ToString());
                    writer.WriteAttributeString("B", channel.Color.B.ToString());
                    writer.WriteEndElement();

                    //AmendCurve
                    if (channel.Curve != null)
                    {
                        // Omitted when Curve is null; Load then leaves the SimulatedChannel's
                        // default curve.
                        writer.WriteStartElement("GammaAdjustCurve");
                        foreach (IDot dotTmp in channel.Curve.PathDots)
                        {
                            writer.WriteStartElement("Dot");
                            writer.WriteAttributeString("X", dotTmp.Abscissa.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            writer.WriteAttributeString("Y", dotTmp.Ordinate.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                }

                writer.WriteEndElement();

                //界面设置            
                writer.WriteStartElement("UISettingsGroup");
                // Without SwitchActionEditWindowStatus the group is written empty and Load changes
                // nothing in UISettings.
                if (this.UISettings.SwitchActionEditWindowStatus != null)
                {
                    writer.WriteStartElement("SwitchActionEditWindow");
                    // These enum names are the strings Load compares against.
                    writer.WriteAttributeString("Interface", this.UISettings.SwitchActionEditWindowStatus.EditInterface.ToString());
                    writer.WriteAttributeString("EditMode", this.UISettings.SwitchActionEditWindowStatus.EditMode.ToString());
                    writer.WriteAttributeString("EditSectionType", this.UISettings.SwitchActionEditWindowStatus.EditSectionType.ToString());
                    writer.WriteAttributeString("EditNodeType", this.UISettings.SwitchActionEditWindowStatus.EditNodeType.ToString());

                    // 单列编辑
                    writer.WriteStartElement("Single");//SingleNode
                    {
                        writer.WriteStartElement("Properties");
                        {
                            writer.WriteStartElement("CursorLine");
                            {
                                writer.WriteAttributeString("offset", this.UISettings.SwitchActionEditWindowStatus.Single.CursorLineoffset.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            }
                            writer.WriteEndElement();

                            writer.WriteStartElement("SelectedRange");
                            {
                                // A null SelectedRange leaves an empty element; Load's -1
                                // sentinels then keep the range from being set.
                                if (this.UISettings.SwitchActionEditWindowStatus.Single.SelectedRange != null)
                                {
                                    writer.WriteAttributeString("start", this.UISettings.SwitchActionEditWindowStatus.Single.SelectedRange.Start.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                    writer.WriteAttributeString("end", this.UISettings.SwitchActionEditWindowStatus.Single.SelectedRange.End.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                }
                            }
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();

                        writer.WriteStartElement("Channel");
                        {
                            if (this.UISettings.SwitchActionEditWindowStatus.Single.Channel != null)
                            {
                                writer.WriteAttributeString("label", this.UISettings.SwitchActionEditWindowStatus.Single.Channel.Label);
                                writer.WriteAttributeString("name", this.UISettings.SwitchActionEditWindowStatus.Single.Channel.Name);
                            }
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();

                    // 多列编辑
                    writer.WriteStartElement("Multi");
                    {
                        writer.WriteStartElement("Properties");
                        {
                            writer.WriteStartElement("CursorLine");
                            {
                                writer.WriteAttributeString("offset", this.UISettings.SwitchActionEditWindowStatus.Multi.CursorLineoffset.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            }
                            writer.WriteEndElement();

                            writer.WriteStartElement("SelectedRange");
                            {
                                if (this.UISettings.SwitchActionEditWindowStatus.Multi.SelectedRange != null)
                                {
                                    writer.WriteAttributeString("start", this.UISettings.SwitchActionEditWindowStatus.Multi.SelectedRange.Start.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                    writer.WriteAttributeString("end", this.UISettings.SwitchActionEditWindowStatus.Multi.SelectedRange.End.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                }
                            }
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();

                        //多个通道
                        writer.WriteStartElement("Channels");
                        // A null list still writes an empty Channels element, and Load then
                        // assigns an empty list rather than null.
                        if (this.UISettings.SwitchActionEditWindowStatus.Multi.Channels != null)
                        {
                            foreach (IChannel channel in this.UISettings.SwitchActionEditWindowStatus.Multi.Channels)
                            {
                                writer.WriteStartElement("Channel");
                                writer.WriteAttributeString("label", channel.Label);
                                writer.WriteAttributeString("name", channel.Name);
                                writer.WriteEndElement();
                            }
                        }
                        writer.WriteEndElement();

                        //声音文件
                        writer.WriteStartElement("AudioFile");
                        // Same rules as a channel's audio file, except that a TelrevanFile here
                        // also gets SampleRate and the branch order differs; only one branch can
                        // match a given object.
                        Core.IAudioFile audioFile = this.UISettings.SwitchActionEditWindowStatus.Multi.AudioFile;
                        if (audioFile is WavFile)
                        {
                            WavFile wavFile = audioFile as WavFile;
                            writer.WriteStartElement("WavFile");
                            string Name = System.IO.Path.GetFileName(wavFile.FilePath);
                            writer.WriteAttributeString("Name", Name);
                            writer.WriteAttributeString("Path", wavFile.FilePath);
                            writer.WriteAttributeString("SampleRate", wavFile.SampleRate.ToString());
                            writer.WriteStartElement("WavMarkers");
                            foreach (WavMarker item in wavFile.WavMarkers)
                            {
                                writer.WriteStartElement("WavMarker");
                                writer.WriteAttributeString("Number", item.Number.ToString());
                                writer.WriteAttributeString("SampleIndex", item.SampleIndex.ToString());
                                writer.WriteEndElement();
                            }
                            writer.WriteEndElement();
                            writer.WriteEndElement();
                        }
                        else if (audioFile is NywFile)
                        {
                            NywFile nywFile = audioFile as NywFile;
                            writer.WriteStartElement("NywFile");
                            string Name = System.IO.Path.GetFileName(nywFile.FilePath);
                            writer.WriteAttributeString("Name", Name);
                            writer.WriteAttributeString("Path", nywFile.FilePath);
                            writer.WriteAttributeString("SampleRate", nywFile.SampleRate.ToString());
                            writer.WriteEndElement();
                        }
                        else if (audioFile is TelrevanFile)
                        {
                            TelrevanFile telrevanFile = audioFile as TelrevanFile;
                            writer.WriteStartElement("TelrevanFile");
                            string Name = System.IO.Path.GetFileName(telrevanFile.FilePath);
                            writer.WriteAttributeString("Name", Name);
                            writer.WriteAttributeString("Path", telrevanFile.FilePath);
                            writer.WriteAttributeString("SampleRate", telrevanFile.SampleRate.ToString());
                            writer.WriteStartElement("SyncMarkers");
                            foreach (WavMarker item in telrevanFile.SyncMarkers)
                            {
                                writer.WriteStartElement("SyncMarker");
                                writer.WriteAttributeString("Number", item.Number.ToString());
                                writer.WriteAttributeString("SampleIndex", item.SampleIndex.ToString());
                                writer.WriteEndElement();
                            }
                            writer.WriteEndElement();
                            writer.WriteEndElement();
                        }
                        else if (audioFile is Mp3File)
                        {
                            Mp3File mp3File = audioFile as Mp3File;
                            writer.WriteStartElement("Mp3File");
                            string Name = System.IO.Path.GetFileName(mp3File.FilePath);
                            writer.WriteAttributeString("Name", Name);
                            writer.WriteAttributeString("Path", mp3File.FilePath);
                            writer.WriteAttributeString("SampleRate", mp3File.SampleRate.ToString());
                            writer.WriteEndElement();
                        }

                        writer.WriteEndElement();

                    }
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();

                //自定义颜色
                writer.WriteStartElement("QColorGroup");
                // A null QColor gives an empty QColorGroup, and Load then keeps whatever QColor it
                // had.
                if (this.QColor != null)
                {
                    writer.WriteStartElement("QColor");
                    writer.WriteAttributeString("Name", this.QColor.Name);
                    writer.WriteAttributeString("Text", this.QColor.Text);

                    //通道动作设置
                    writer.WriteStartElement("Settings");
                    {
                        //Loop
                        writer.WriteAttributeString("Loop", this.QColor.Settings.Loop.ToString());

                        //Range
                        writer.WriteStartElement("Range");
                        // A null Range leaves an empty element, which Load skips because both
                        // bounds stay -1.
                        if (this.QColor.Settings.Range != null)
                        {
                            writer.WriteAttributeString("Start", this.QColor.Settings.Range.Start.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            writer.WriteAttributeString("End", this.QColor.Settings.Range.End.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        writer.WriteEndElement();

                        //Ratio
                        writer.WriteStartElement("Ratio");
                        {
                            // Ratio and Offset always get all three components, so Load's
                            // all-three check passes when the file is read again.
                            writer.WriteAttributeString("R", this.QColor.Settings.Ratio.R.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            writer.WriteAttributeString("G", this.QColor.Settings.Ratio.G.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            writer.WriteAttributeString("B", this.QColor.Settings.Ratio.B.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        writer.WriteEndElement();

                        //Offset
                        writer.WriteStartElement("Offset");
                        {
                            writer.WriteAttributeString("R", this.QColor.Settings.Offset.R.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            writer.WriteAttributeString("G", this.QColor.Settings.Offset.G.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            writer.WriteAttributeString("B", this.QColor.Settings.Offset.B.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        writer.WriteEndElement();

                        //RGB_Channel
                        writer.WriteStartElement("RGB_Channel");
                        {
                            writer.WriteStartElement("R_Channel");
                            // Only Label and Name of each RGB channel are saved; Load rebuilds a
                            // new DefaultChannel from them.
                            if (this.QColor.Settings.RGB_Channel.R_Channel != null)
                            {
                                writer.WriteAttributeString("Label", this.QColor.Settings.RGB_Channel.R_Channel.Label);
                                writer.WriteAttributeString("Name", this.QColor.Settings.RGB_Channel.R_Channel.Name);
                            }
                            writer.WriteEndElement();

                            writer.WriteStartElement("G_Channel");
                            if (this.QColor.Settings.RGB_Channel.G_Channel != null)
                            {
                                writer.WriteAttributeString("Label", this.QColor.Settings.RGB_Channel.G_Channel.Label);
                                writer.WriteAttributeString("Name", this.QColor.Settings.RGB_Channel.G_Channel.Name);
                            }
                            writer.WriteEndElement();

                            writer.WriteStartElement("B_Channel");
                            if (this.QColor.Settings.RGB_Channel.B_Channel != null)
                            {
                                writer.WriteAttributeString("Label", this.QColor.Settings.RGB_Channel.B_Channel.Label);
                                writer.WriteAttributeString("Name", this.QColor.Settings.RGB_Channel.B_Channel.Name);
                            }
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();

                    //颜色节点
                    writer.WriteStartElement("ColorMarks");
                    if (this.QColor.ColorMarks != null)
                    {
                        foreach (IColorMark Item in this.QColor.ColorMarks)
                        {
                            writer.WriteStartElement("ColorMark");
                            writer.WriteAttributeString("ID", Item.ID);
                            writer.WriteAttributeString("Type", Item.Type.ToString());
                            // ColorMark offsets use the invariant culture, matching Load.
                            writer.WriteAttributeString("Offset", Item.Offset.ToString(System.Globalization.CultureInfo.InvariantCulture));

                            writer.WriteStartElement("Color");
                            // Color marks lose alpha like simulated channel colors; Load rebuilds
                            // them opaque.
                            writer.WriteAttributeString("R", Item.Color.R.ToString());
                            writer.WriteAttributeString("G", Item.Color.G.ToString());
                            writer.WriteAttributeString("B", Item.Color.B.ToString());
                            writer.WriteEndElement();

                            writer.WriteEndElement();
                        }
                    }
                    writer.WriteEndElement();

                    //自定义颜色
                    writer.WriteStartElement("CustomColors");
                    if (this.QColor.CustomColors != null)
                    {
                        foreach (System.Drawing.Color Item in this.QColor.CustomColors)
                        {
                            // Empty colors, such as default(Color), are skipped.
                            if (!Item.IsEmpty)
                            {
                                writer.WriteStartElement("Color");

                                writer.WriteAttributeString("R", Item.R.ToString());
                                writer.WriteAttributeString("G", Item.G.ToString());
                                writer.WriteAttributeString("B", Item.B.ToString());

                                writer.WriteEndElement();
                            }
                        }
                    }
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }
                writer.WriteEndElement();

                //字符灯光演绎设置
                writer.WriteStartElement("StringSimulationSettings");//StringSimulationSettings
                // The element is always written; when the settings are null it stays empty, and
                // Load then creates an empty StringSimulationSettings instead of leaving null.
                if (this.StringSimulationSettings != null)
                {
                    //Background
                    writer.WriteStartElement("Background");
                    writer.WriteAttributeString("FilePath", this.StringSimulationSettings.Background);
                    writer.WriteEndElement();

                    //字符列表
                    writer.WriteStartElement("SimulationStrings");
                    foreach (SimulationString item in this.StringSimulationSettings.SimulationStrings)
                    {
                        // WriteSimulationItem picks the element name from each item's runtime
                        // type.
                        this.WriteSimulationItem(writer, item);
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();


                writer.Flush();
                // Close releases the file so it can be opened again.
                writer.Close();
            }
            catch (Exception)
            {
                return false;
            }

            return true;

        }

        public bool SaveAs(string filePath)
        {
            // FilePath changes before saving, so it keeps the new path even when Save returns
            // false.
            this.FilePath = filePath;
            return Save();
        }

        #endregion

        #region 读取字符灯光演绎设置

        #region 基础读取
        private System.Drawing.PointF ReadPoint(XmlNode node)
        {
            double x = 0;
            double y = 0;
            foreach (XmlAttribute attribute in node.Attributes)
            {
                string attributeName = attribute.Name.ToLower();
                if (attributeName == "x")
                {
                    x = Convert.ToDouble(attribute.Value);
                }
                else if (attributeName == "y")
                {
                    y = Convert.ToDouble(attribute.Value);
                }
            }

            return new PointF((float)x, (float)y);
        }

        private List<System.Drawing.PointF> ReadPoints(XmlNode node)
        {
            // Returns null for a null node; otherwise a list, empty when there are no Point
            // children.
            List<PointF> result = null;
            if (node == null)
            {
                return result;
            }

            XmlNodeList pointNodes = node.SelectNodes("Point");
            result = new List<PointF>();
            foreach (object item in pointNodes)
            {
                XmlNode pointNode = item as XmlNode;
                if (pointNode != null)
                {
                    System.Drawing.PointF point = this.ReadPoint(pointNode);
                    result.Add(point);
                }
            }

            return result;
        }

        private System.Drawing.SizeF ReadSize(XmlNode node)
        {
            // Same rules as ReadPoint: lowered names, 0 when missing, current culture, narrowed to
            // float.
            double width = 0;
            double height = 0;
            foreach (XmlAttribute attribute in node.Attributes)
            {
                string attributeName = attribute.Name.ToLower();
                if (attributeName == "width")
                {
                    width = Convert.ToDouble(attribute.Value);
                }
                else if (attributeName == "height")
                {
                    height = Convert.ToDouble(attribute.Value);
                }
            }

            return new SizeF((float)width, (float)height);
        }

        private List<LightConfig> ReadLightConfigs(XmlNode node)
        {
            // A null node gives null; otherwise one LightConfig per LightConfig child, in document
            // order. Attribute names are lowered, so IsRgb and isrgb both match.
            List<LightConfig> result = null;
            if (node == null)
            {
                return result;
            }

            result = new List<LightConfig>();
            XmlNodeList configNodeList = node.SelectNodes("LightConfig");

            for (int i = 0; i < configNodeList.Count; i++)
            {
                XmlNode configNode = configNodeList[i];
                // Defaults for missing attributes: not RGB, empty action and channel strings, and
                // red.
                bool isRgb = false;
                string action = string.Empty;
                string r = string.Empty;
                string g = string.Empty;
                string b = string.Empty;
                Color color = Color.Red;

                foreach (XmlAttribute attribute in configNode.Attributes)
                {
                    string attributeName = attribute.Name.ToLower();
                    if (attributeName == "isrgb")
                    {
                        isRgb = Convert.ToBoolean(attribute.Value);
                    }
                    else if (attributeName == "r")
                    {
                        r = attribute.Value;
                    }
                    else if (attributeName == "g")
                    {
                        g = attribute.Value;
                    }
                    else if (attributeName == "b")
                    {
                        b = attribute.Value;
                    }
                    else if (attributeName == "action")
                    {
                        action = attribute.Value;
                    }
                    else if (attributeName == "color")
                    {
                        // Color is text of the form A,R,G,B with empty parts removed first:
                        // 255,0,128,0 becomes alpha 255, red 0, green 128, blue 0. There must be
                        // at least four parts, or indexing throws and the load fails. Only the
                        // alpha parse decides whether a color is built; a later part that fails to
                        // parse becomes 0, because TryParse sets its out value to 0 on failure.
                        string[] strs = attribute.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        if (strs != null)
                        {
                            int colorA = 255;
                            int colorR = 255;
                            int colorG = 0;
                            int colorB = 0;
                            bool isOK = int.TryParse(strs[0], out colorA);
                            if (isOK) { int.TryParse(strs[1], out colorR); }
                            if (isOK) { int.TryParse(strs[2], out colorG); }
                            if (isOK) { int.TryParse(strs[3], out colorB); }
                            if (isOK) { color = Color.FromArgb(colorA, colorR, colorG, colorB); }
                        }
                    }
                }

                LightConfig readLightConfig = new LightConfig()
                {
                    IsRgb = isRgb,
                    Action = action,
                    R = r,
                    G = g,
                    B = b,
                    Color = color
                };

                result.Add(readLightConfig);
            }

            return result;
        }
        #endregion

        #region 读取各种对象
        private ArchSimulationString ReadArch(XmlNode node)
        {
            // The shape readers share one pattern: a null node gives null; Id, Name and the counts
            // come from exactly named attributes, counts through Convert.ToInt32; each geometry
            // child found by name replaces the default, and a missing one leaves it. LightConfigs
            // keeps the new object's value when its element is absent.
            ArchSimulationString result = null;
            if (node == null)
            {
                return result;
            }

            result = new ArchSimulationString();

            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (attribute.Name == "Id")
                {
                    result.Id = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "Name")
                {
                    result.Name = attribute.Value;
                }
                else if (attribute.Name == "LightCount")
                {
                    result.LightCount = Convert.ToInt32(attribute.Value);
                }
            }

            XmlNode locationNode = node.SelectSingleNode("Location");
            if (locationNode != null)
            {
                result.Location = this.ReadPoint(locationNode);
            }

            XmlNode sizeNode = node.SelectSingleNode("Size");
            if (sizeNode != null)
            {
                result.Size = this.ReadSize(sizeNode);
            }

            XmlNode lightEllipseSizeNode = node.SelectSingleNode("LightEllipseSize");
            if (lightEllipseSizeNode != null)
            {
                result.LightEllipseSize = this.ReadSize(lightEllipseSizeNode);
            }

            XmlNode topLeftNode = node.SelectSingleNode("TopLeft");
            if (topLeftNode != null)
            {
                result.TopLeft = this.ReadPoint(topLeftNode);
            }

            XmlNode bottomRightNode = node.SelectSingleNode("BottomRight");
            if (bottomRightNode != null)
            {
                result.BottomRight = this.ReadPoint(bottomRightNode);
            }

            XmlNode configNode = node.SelectSingleNode("LightConfigs");
            if (configNode != null)
            {
                result.LightConfigs = this.ReadLightConfigs(configNode);
            }


            return result;
        }

        private CandyCaneSimulationString ReadCandyCane(XmlNode node)
        {
            // Like Arch, with ArchLightCount and LineLightCount counts and an extra ArchStart
            // point.
            CandyCaneSimulationString result = null;
            if (node == null)
            {
                return result;
            }

            result = new CandyCaneSimulationString();

            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (attribute.Name == "Id")
                {
                    result.Id = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "Name")
                {
                    result.Name = attribute.Value;
                }
                else if (attribute.Name == "ArchLightCount")
                {
                    result.ArchLightCount = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "LineLightCount")
                {
                    result.LineLightCount = Convert.ToInt32(attribute.Value);
                }
            }

            XmlNode locationNode = node.SelectSingleNode("Location");
            if (locationNode != null)
            {
                result.Location = this.ReadPoint(locationNode);
            }

            XmlNode sizeNode = node.SelectSingleNode("Size");
            if (sizeNode != null)
            {
                result.Size = this.ReadSize(sizeNode);
            }

            XmlNode lightEllipseSizeNode = node.SelectSingleNode("LightEllipseSize");
            if (lightEllipseSizeNode != null)
            {
                result.LightEllipseSize = this.ReadSize(lightEllipseSizeNode);
            }

            XmlNode topLeftNode = node.SelectSingleNode("TopLeft");
            if (topLeftNode != null)
            {
                result.TopLeft = this.ReadPoint(topLeftNode);
            }

            XmlNode archStartNode = node.SelectSingleNode("ArchStart");
            if (archStartNode != null)
            {
                result.ArchStart = this.ReadPoint(archStartNode);
            }

            XmlNode bottomRightNode = node.SelectSingleNode("BottomRight");
            if (bottomRightNode != null)
            {
                result.BottomRight = this.ReadPoint(bottomRightNode);
            }

            XmlNode configNode = node.SelectSingleNode("LightConfigs");
            if (configNode != null)
            {
                result.LightConfigs = this.ReadLightConfigs(configNode);
            }


            return result;
        }

        private Prop ReadProp(XmlNode node)
        {
            // A Prop holds only Name, Location and its outline; outline points are appended in
            // document order to the ShapePoints list the new Prop holds.
            Prop result = null;
            if (node == null)
            {
                return result;
            }

            result = new Prop();

            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (attribute.Name == "Name")
                {
                    result.Name = attribute.Value;
                }
            }

            XmlNode locationNode = node.SelectSingleNode("Location");
            if (locationNode != null)
            {
                result.Location = this.ReadPoint(locationNode);
            }

            XmlNode shapePointsNode = node.SelectSingleNode("ShapePoints");
            if (shapePointsNode != null)
            {
                XmlNodeList pointNodes = shapePointsNode.SelectNodes("Point");

                if (pointNodes != null)
                {
                    foreach (XmlNode pointNode in pointNodes)
                    {
                        PointF shapePoint = this.ReadPoint(pointNode);
                        result.ShapePoints.Add(shapePoint);
                    }
                }
            }

            return result;
        }

        private PropGroup ReadPropGroup(XmlNode node)
        {
            // Every Prop child is added in document order; ReadProp returns null only for a null
            // node, which SelectNodes does not give.
            PropGroup result = null;
            if (node == null)
            {
                return result;
            }

            result = new PropGroup();
            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (attribute.Name == "Name")
                {
                    result.Name = attribute.Value;
                }
            }

            XmlNodeList propNodes = node.SelectNodes("Prop");
            if (propNodes != null)
            {
                foreach (XmlNode propNode in propNodes)
                {
                    Prop prop = this.ReadProp(propNode);
                    if (prop != null)
                    {
                        result.Props.Add(prop);
                    }
                }
            }

            return result;
        }

        private List<PropGroup> ReadPropGroups(XmlNode node)
        {
            // A null node gives null; otherwise a list, empty when there are no PropGroup
            // children.
            List<PropGroup> result = null;
            if (node == null)
            {
                return result;
            }

            result = new List<PropGroup>();

            XmlNodeList propGroupNodes = node.SelectNodes("PropGroup");
            if (propGroupNodes != null)
            {
                foreach (XmlNode propGroupNode in propGroupNodes)
                {
                    PropGroup propGroup = this.ReadPropGroup(propGroupNode);
                    if (propGroup != null)
                    {
                        result.Add(propGroup);
                    }
                }
            }

            return result;
        }

        private string ReadElementString(XmlNode node, string name)
        {
            // Returns the inner text of the first child element with the given name, or the empty
            // string when the node or the element is missing; an element that is present but empty
            // also gives the empty string.
            string result = string.Empty;
            if (node == null)
            {
                return result;
            }

            XmlNode elementNode = node.SelectSingleNode(name);
            if (elementNode != null)
            {
                result = elementNode.InnerText;
            }

            return result;
        }

        /// <summary>
        /// 读取Custom
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private CustomSimulationString ReadCustom(XmlNode node)
        {
            // Besides the shared geometry, a Custom shape has prop groups and a set of descriptive
            // text fields stored as child elements rather than attributes.
            CustomSimulationString result = null;
            if (node == null)
            {
                return result;
            }

            result = new CustomSimulationString();
            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (attribute.Name == "Id")
                {
                    result.Id = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "Name")
                {
                    result.Name = attribute.Value;
                }
            }

            XmlNode locationNode = node.SelectSingleNode("Location");
            if (locationNode != null)
            {
                result.Location = this.ReadPoint(locationNode);
            }

            XmlNode sizeNode = node.SelectSingleNode("Size");
            if (sizeNode != null)
            {
                result.Size = this.ReadSize(sizeNode);
            }

            XmlNode lightEllipseSizeNode = node.SelectSingleNode("LightEllipseSize");
            if (lightEllipseSizeNode != null)
            {
                result.LightEllipseSize = this.ReadSize(lightEllipseSizeNode);
            }

            XmlNode propGroupsNode = node.SelectSingleNode("PropGroups");
            if (propGroupsNode != null)
            {
                result.PropGroups = this.ReadPropGroups(propGroupsNode);
            }

            XmlNode configNode = node.SelectSingleNode("LightConfigs");
            if (configNode != null)
            {
                result.LightConfigs = this.ReadLightConfigs(configNode);
            }
            result.Type = this.ReadElementString(node, "Type");
            result.CreatedBy = this.ReadElementString(node, "CreatedBy");
            result.CreationDate = this.ReadElementString(node, "CreationDate");
            result.ModifiedDate = this.ReadElementString(node, "ModifiedDate");
            result.Material = this.ReadElementString(node, "Material");
            result.Height = this.ReadElementString(node, "Height");
            result.Width = this.ReadElementString(node, "Width");
            result.Depth = this.ReadElementString(node, "Depth");
            result.NodeCount = this.ReadElementString(node, "NodeCount");
            result.BulbType = this.ReadElementString(node, "BulbType");
            result.VendorName = this.ReadElementString(node, "VendorName");
            result.VendorContact = this.ReadElementString(node, "VendorContact");
            result.VendorWebsite = this.ReadElementString(node, "VendorWebsite");
            result.VendorEmail = this.ReadElementString(node, "VendorEmail");
            result.VendorPhone = this.ReadElementString(node, "VendorPhone");
            result.Notes = this.ReadElementString(node, "Notes");
            result.FaceComponent = this.ReadElementString(node, "FaceComponent");
            result.RotationAngle = Convert.ToDouble(this.ReadElementString(node, "RotationAngle"));

            return result;
        }

        private EllipseSimulationString ReadEllipse(XmlNode node)
        {
            // XyRotation is an int attribute here; a fractional value in the file makes
            // Convert.ToInt32 throw.
            EllipseSimulationString result = null;
            if (node == null)
            {
                return result;
            }

            result = new EllipseSimulationString();


            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (attribute.Name == "Id")
                {
                    result.Id = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "Name")
                {
                    result.Name = attribute.Value;
                }
                else if (attribute.Name == "LightCount")
                {
                    result.LightCount = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "XyRotation")
                {
                    result.XyRotation = Convert.ToInt32(attribute.Value);
                }
            }

            XmlNode locationNode = node.SelectSingleNode("Location");
            if (locationNode != null)
            {
                result.Location = this.ReadPoint(locationNode);
            }

            XmlNode sizeNode = node.SelectSingleNode("Size");
            if (sizeNode != null)
            {
                result.Size = this.ReadSize(sizeNode);
            }

            XmlNode lightEllipseSizeNode = node.SelectSingleNode("LightEllipseSize");
            if (lightEllipseSizeNode != null)
            {
                result.LightEllipseSize = this.ReadSize(lightEllipseSizeNode);
            }

            XmlNode topLeftNode = node.SelectSingleNode("TopLeft");
            if (topLeftNode != null)
            {
                result.TopLeft = this.ReadPoint(topLeftNode);
            }

            XmlNode bottomRightNode = node.SelectSingleNode("BottomRight");
            if (bottomRightNode != null)
            {
                result.BottomRight = this.ReadPoint(bottomRightNode);
            }

            XmlNode configNode = node.SelectSingleNode("LightConfigs");
            if (configNode != null)
            {
                result.LightConfigs = this.ReadLightConfigs(configNode);
            }

            return result;
        }

        private IciclesSimulationString ReadIcicles(XmlNode node)
        {
            // Icicles sets its line by Point1 and Point2 instead of corner points; IcicleCount,
            // LightsPerIcicle and VerticalSpacing are ints.
            IciclesSimulationString result = null;
            if (node == null)
            {
                return result;
            }

            result = new IciclesSimulationString();


            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (attribute.Name == "Id")
                {
                    result.Id = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "Name")
                {
                    result.Name = attribute.Value;
                }
                else if (attribute.Name == "IcicleCount")
                {
                    result.IcicleCount = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "LightsPerIcicle")
                {
                    result.LightsPerIcicle = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "VerticalSpacing")
                {
                    result.VerticalSpacing = Convert.ToInt32(attribute.Value);
                }
            }

            XmlNode locationNode = node.SelectSingleNode("Location");
            if (locationNode != null)
            {
                result.Location = this.ReadPoint(locationNode);
            }

            XmlNode sizeNode = node.SelectSingleNode("Size");
            if (sizeNode != null)
            {
                result.Size = this.ReadSize(sizeNode);
            }

            XmlNode lightEllipseSizeNode = node.SelectSingleNode("LightEllipseSize");
            if (lightEllipseSizeNode != null)
            {
                result.LightEllipseSize = this.ReadSize(lightEllipseSizeNode);
            }

            XmlNode Point1Node = node.SelectSingleNode("Point1");
            if (Point1Node != null)
            {
                result.Point1 = this.ReadPoint(Point1Node);
            }

            XmlNode Point2Node = node.SelectSingleNode("Point2");
            if (Point2Node != null)
            {
                result.Point2 = this.ReadPoint(Point2Node);
            }

            XmlNode configNode = node.SelectSingleNode("LightConfigs");
            if (configNode != null)
            {
                result.LightConfigs = this.ReadLightConfigs(configNode);
            }

            return result;
        }

        private LightStringSimulationString ReadLightString(XmlNode node)
        {
            // Same two-point geometry as Icicles, with a single LightCount.
            LightStringSimulationString result = null;
            if (node == null)
            {
                return result;
            }

            result = new LightStringSimulationString();


            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (attribute.Name == "Id")
                {
                    result.Id = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "Name")
                {
                    result.Name = attribute.Value;
                }
                else if (attribute.Name == "LightCount")
                {
                    result.LightCount = Convert.ToInt32(attribute.Value);
                }
            }

            XmlNode locationNode = node.SelectSingleNode("Location");
            if (locationNode != null)
            {
                result.Location = this.ReadPoint(locationNode);
            }

            XmlNode sizeNode = node.SelectSingleNode("Size");
            if (sizeNode != null)
            {
                result.Size = this.ReadSize(sizeNode);
            }

            XmlNode lightEllipseSizeNode = node.SelectSingleNode("LightEllipseSize");
            if (lightEllipseSizeNode != null)
            {
                result.LightEllipseSize = this.ReadSize(lightEllipseSizeNode);
            }

            XmlNode Point1Node = node.SelectSingleNode("Point1");
            if (Point1Node != null)
            {
                result.Point1 = this.ReadPoint(Point1Node);
            }

            XmlNode Point2Node = node.SelectSingleNode("Point2");
            if (Point2Node != null)
            {
                result.Point2 = this.ReadPoint(Point2Node);
            }

            XmlNode configNode = node.SelectSingleNode("LightConfigs");
            if (configNode != null)
            {
                result.LightConfigs = this.ReadLightConfigs(configNode);
            }

            return result;
        }

        private MegaTreeSimulationString ReadMegaTree(XmlNode node)
        {
            // All seven tree attributes are ints; a fractional value in the file makes
            // Convert.ToInt32 throw and the load fail.
            MegaTreeSimulationString result = null;
            if (node == null)
            {
                return result;
            }

            result = new MegaTreeSimulationString();


            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (attribute.Name == "Id")
                {
                    result.Id = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "Name")
                {
                    result.Name = attribute.Value;
                }
                else if (attribute.Name == "BaseHeight")
                {
                    result.BaseHeight = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "DegreeOffset")
                {
                    result.DegreeOffset = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "LightsPerString")
                {
                    result.LightsPerString = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "StringCount")
                {
                    result.StringCount = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "StringCoverageDegrees")
                {
                    result.StringCoverageDegrees = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "TopHeight")
                {
                    result.TopHeight = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "TopWidth")
                {
                    result.TopWidth = Convert.ToInt32(attribute.Value);
                }
            }

            XmlNode locationNode = node.SelectSingleNode("Location");
            if (locationNode != null)
            {
                result.Location = this.ReadPoint(locationNode);
            }

            XmlNode sizeNode = node.SelectSingleNode("Size");
            if (sizeNode != null)
            {
                result.Size = this.ReadSize(sizeNode);
            }

            XmlNode lightEllipseSizeNode = node.SelectSingleNode("LightEllipseSize");
            if (lightEllipseSizeNode != null)
            {
                result.LightEllipseSize = this.ReadSize(lightEllipseSizeNode);
            }

            XmlNode topLeftNode = node.SelectSingleNode("TopLeft");
            if (topLeftNode != null)
            {
                result.TopLeft = this.ReadPoint(topLeftNode);
            }

            XmlNode bottomRightNode = node.SelectSingleNode("BottomRight");
            if (bottomRightNode != null)
            {
                result.BottomRight = this.ReadPoint(bottomRightNode);
            }

            XmlNode configNode = node.SelectSingleNode("LightConfigs");
            if (configNode != null)
            {
                result.LightConfigs = this.ReadLightConfigs(configNode);
            }

            return result;
        }

        private MultiPointStringSimulationString ReadMultiPointString(XmlNode node)
        {
            // Points goes through ReadPoints, so it keeps the new object's value when the element
            // is absent and becomes an empty list when the element has no Point children.
            MultiPointStringSimulationString result = null;
            if (node == null)
            {
                return result;
            }

            result = new MultiPointStringSimulationString();


            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (attribute.Name == "Id")
                {
                    result.Id = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "Name")
                {
                    result.Name = attribute.Value;
                }
                else if (attribute.Name == "LightCount")
                {
                    result.LightCount = Convert.ToInt32(attribute.Value);
                }
            }

            XmlNode locationNode = node.SelectSingleNode("Location");
            if (locationNode != null)
            {
                result.Location = this.ReadPoint(locationNode);
            }

            XmlNode sizeNode = node.SelectSingleNode("Size");
            if (sizeNode != null)
            {
                result.Size = this.ReadSize(sizeNode);
            }

            XmlNode lightEllipseSizeNode = node.SelectSingleNode("LightEllipseSize");
            if (lightEllipseSizeNode != null)
            {
                result.LightEllipseSize = this.ReadSize(lightEllipseSizeNode);
            }

            XmlNode pointsNode = node.SelectSingleNode("Points");
            if (pointsNode != null)
            {
                result.Points = this.ReadPoints(pointsNode);
            }

            XmlNode configNode = node.SelectSingleNode("LightConfigs");
            if (configNode != null)
            {
                result.LightConfigs = this.ReadLightConfigs(configNode);
            }

            return result;
        }

        private MultiStringSimulationString ReadMultiString(XmlNode node)
        {
            // Same as MultiPointString except that the count attribute is LightsPerLine.
            MultiStringSimulationString result = null;
            if (node == null)
            {
                return result;
            }

            result = new MultiStringSimulationString();


            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (attribute.Name == "Id")
                {
                    result.Id = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "Name")
                {
                    result.Name = attribute.Value;
                }
                else if (attribute.Name == "LightsPerLine")
                {
                    result.LightsPerLine = Convert.ToInt32(attribute.Value);
                }
            }

            XmlNode locationNode = node.SelectSingleNode("Location");
            if (locationNode != null)
            {
                result.Location = this.ReadPoint(locationNode);
            }

            XmlNode sizeNode = node.SelectSingleNode("Size");
            if (sizeNode != null)
            {
                result.Size = this.ReadSize(sizeNode);
            }

            XmlNode lightEllipseSizeNode = node.SelectSingleNode("LightEllipseSize");
            if (lightEllipseSizeNode != null)
            {
                result.LightEllipseSize = this.ReadSize(lightEllipseSizeNode);
            }

            XmlNode pointsNode = node.SelectSingleNode("Points");
            if (pointsNode != null)
            {
                result.Points = this.ReadPoints(pointsNode);
            }

            XmlNode configNode = node.SelectSingleNode("LightConfigs");
            if (configNode != null)
            {
                result.LightConfigs = this.ReadLightConfigs(configNode);
            }

            return result;
        }

        private NetSimulationString ReadNet(XmlNode node)
        {
            // Net takes all four corners, each one optional, and an int LightSpacing.
            NetSimulationString result = null;
            if (node == null)
            {
                return result;
            }

            result = new NetSimulationString();


            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (attribute.Name == "Id")
                {
                    result.Id = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "Name")
                {
                    result.Name = attribute.Value;
                }
                else if (attribute.Name == "LightSpacing")
                {
                    result.LightSpacing = Convert.ToInt32(attribute.Value);
                }
            }

            XmlNode locationNode = node.SelectSingleNode("Location");
            if (locationNode != null)
            {
                result.Location = this.ReadPoint(locationNode);
            }

            XmlNode sizeNode = node.SelectSingleNode("Size");
            if (sizeNode != null)
            {
                result.Size = this.ReadSize(sizeNode);
            }

            XmlNode lightEllipseSizeNode = node.SelectSingleNode("LightEllipseSize");
            if (lightEllipseSizeNode != null)
            {
                result.LightEllipseSize = this.ReadSize(lightEllipseSizeNode);
            }

            XmlNode bottomLeftNode = node.SelectSingleNode("BottomLeft");
            if (bottomLeftNode != null)
            {
                result.BottomLeft = this.ReadPoint(bottomLeftNode);
            }

            XmlNode bottomRightNode = node.SelectSingleNode("BottomRight");
            if (bottomRightNode != null)
            {
                result.BottomRight = this.ReadPoint(bottomRightNode);
            }

            XmlNode topLeftNode = node.SelectSingleNode("TopLeft");
            if (topLeftNode != null)
            {
                result.TopLeft = this.ReadPoint(topLeftNode);
            }

            XmlNode topRightNode = node.SelectSingleNode("TopRight");
            if (topRightNode != null)
            {
                result.TopRight = this.ReadPoint(topRightNode);
            }

            XmlNode configNode = node.SelectSingleNode("LightConfigs");
            if (configNode != null)
            {
                result.LightConfigs = this.ReadLightConfigs(configNode);
            }

            return result;
        }

        private PixelGridSimulationString ReadPixelGrid(XmlNode node)
        {
            // StringOrientation is kept as raw text; the two counts are ints.
            PixelGridSimulationString result = null;
            if (node == null)
            {
                return result;
            }

            result = new PixelGridSimulationString();


            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (attribute.Name == "Id")
                {
                    result.Id = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "Name")
                {
                    result.Name = attribute.Value;
                }
                else if (attribute.Name == "LightsPerString")
                {
                    result.LightsPerString = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "StringCount")
                {
                    result.StringCount = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "StringOrientation")
                {
                    result.StringOrientation = attribute.Value;
                }
            }

            XmlNode locationNode = node.SelectSingleNode("Location");
            if (locationNode != null)
            {
                result.Location = this.ReadPoint(locationNode);
            }

            XmlNode sizeNode = node.SelectSingleNode("Size");
            if (sizeNode != null)
            {
                result.Size = this.ReadSize(sizeNode);
            }

            XmlNode lightEllipseSizeNode = node.SelectSingleNode("LightEllipseSize");
            if (lightEllipseSizeNode != null)
            {
                result.LightEllipseSize = this.ReadSize(lightEllipseSizeNode);
            }

            XmlNode topLeftNode = node.SelectSingleNode("TopLeft");
            if (topLeftNode != null)
            {
                result.TopLeft = this.ReadPoint(topLeftNode);
            }

            XmlNode bottomRightNode = node.SelectSingleNode("BottomRight");
            if (bottomRightNode != null)
            {
                result.BottomRight = this.ReadPoint(bottomRightNode);
            }

            XmlNode configNode = node.SelectSingleNode("LightConfigs");
            if (configNode != null)
            {
                result.LightConfigs = this.ReadLightConfigs(configNode);
            }

            return result;
        }

        private RectangleSimulationString ReadRectangle(XmlNode node)
        {
            // Direction is kept as raw text; the four side counts are ints.
            RectangleSimulationString result = null;
            if (node == null)
            {
                return result;
            }

            result = new RectangleSimulationString();

            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (attribute.Name == "Id")
                {
                    result.Id = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "Name")
                {
                    result.Name = attribute.Value;
                }
                else if (attribute.Name == "Direction")
                {
                    result.Direction = attribute.Value;
                }
                else if (attribute.Name == "LeftLightCount")
                {
                    result.LeftLightCount = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "TopLightCount")
                {
                    result.TopLightCount = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "RightLightCount")
                {
                    result.RightLightCount = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "BottomLightCount")
                {
                    result.BottomLightCount = Convert.ToInt32(attribute.Value);
                }
            }

            XmlNode locationNode = node.SelectSingleNode("Location");
            if (locationNode != null)
            {
                result.Location = this.ReadPoint(locationNode);
            }

            XmlNode sizeNode = node.SelectSingleNode("Size");
            if (sizeNode != null)
            {
                result.Size = this.ReadSize(sizeNode);
            }

            XmlNode lightEllipseSizeNode = node.SelectSingleNode("LightEllipseSize");
            if (lightEllipseSizeNode != null)
            {
                result.LightEllipseSize = this.ReadSize(lightEllipseSizeNode);
            }

            XmlNode bottomLeftNode = node.SelectSingleNode("BottomLeft");
            if (bottomLeftNode != null)
            {
                result.BottomLeft = this.ReadPoint(bottomLeftNode);
            }

            XmlNode bottomRightNode = node.SelectSingleNode("BottomRight");
            if (bottomRightNode != null)
            {
                result.BottomRight = this.ReadPoint(bottomRightNode);
            }

            XmlNode topLeftNode = node.SelectSingleNode("TopLeft");
            if (topLeftNode != null)
            {
                result.TopLeft = this.ReadPoint(topLeftNode);
            }

            XmlNode topRightNode = node.SelectSingleNode("TopRight");
            if (topRightNode != null)
            {
                result.TopRight = this.ReadPoint(topRightNode);
            }

            XmlNode configNode = node.SelectSingleNode("LightConfigs");
            if (configNode != null)
            {
                result.LightConfigs = this.ReadLightConfigs(configNode);
            }

            return result;
        }

        private SingleLightSimulationString ReadSingleLight(XmlNode node)
        {
            // Only Id, Name, Location, the two sizes and light configs; there is no other
            // geometry.
            SingleLightSimulationString result = null;
            if (node == null)
            {
                return result;
            }

            result = new SingleLightSimulationString();

            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (attribute.Name == "Id")
                {
                    result.Id = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "Name")
                {
                    result.Name = attribute.Value;
                }
            }

            XmlNode locationNode = node.SelectSingleNode("Location");
            if (locationNode != null)
            {
                result.Location = this.ReadPoint(locationNode);
            }

            XmlNode sizeNode = node.SelectSingleNode("Size");
            if (sizeNode != null)
            {
                result.Size = this.ReadSize(sizeNode);
            }

            XmlNode lightEllipseSizeNode = node.SelectSingleNode("LightEllipseSize");
            if (lightEllipseSizeNode != null)
            {
                result.LightEllipseSize = this.ReadSize(lightEllipseSizeNode);
            }

            XmlNode configNode = node.SelectSingleNode("LightConfigs");
            if (configNode != null)
            {
                result.LightConfigs = this.ReadLightConfigs(configNode);
            }

            return result;
        }

        private StarSimulationString ReadStar(XmlNode node)
        {
            // StringDirection stays text; InsideSize, LightCount, StarPoints and XyRotation are
            // ints.
            StarSimulationString result = null;
            if (node == null)
            {
                return result;
            }

            result = new StarSimulationString();

            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (attribute.Name == "Id")
                {
                    result.Id = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "Name")
                {
                    result.Name = attribute.Value;
                }
                else if (attribute.Name == "InsideSize")
                {
                    result.InsideSize = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "LightCount")
                {
                    result.LightCount = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "StarPoints")
                {
                    result.StarPoints = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "StringDirection")
                {
                    result.StringDirection = attribute.Value;
                }
                else if (attribute.Name == "XyRotation")
                {
                    result.XyRotation = Convert.ToInt32(attribute.Value);
                }
            }

            XmlNode locationNode = node.SelectSingleNode("Location");
            if (locationNode != null)
            {
                result.Location = this.ReadPoint(locationNode);
            }

            XmlNode sizeNode = node.SelectSingleNode("Size");
            if (sizeNode != null)
            {
                result.Size = this.ReadSize(sizeNode);
            }

            XmlNode lightEllipseSizeNode = node.SelectSingleNode("LightEllipseSize");
            if (lightEllipseSizeNode != null)
            {
                result.LightEllipseSize = this.ReadSize(lightEllipseSizeNode);
            }

            XmlNode topLeftNode = node.SelectSingleNode("TopLeft");
            if (topLeftNode != null)
            {
                result.TopLeft = this.ReadPoint(topLeftNode);
            }

            XmlNode bottomRightNode = node.SelectSingleNode("BottomRight");
            if (bottomRightNode != null)
            {
                result.BottomRight = this.ReadPoint(bottomRightNode);
            }

            XmlNode configNode = node.SelectSingleNode("LightConfigs");
            if (configNode != null)
            {
                result.LightConfigs = this.ReadLightConfigs(configNode);
            }

            return result;
        }

        private StarBurstSimulationString ReadStarBurst(XmlNode node)
        {
            // Direction stays text; InnerCircleSize, LightCountPerSpoke, StringCount and
            // XyRotation are ints.
            StarBurstSimulationString result = null;
            if (node == null)
            {
                return result;
            }

            result = new StarBurstSimulationString();

            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (attribute.Name == "Id")
                {
                    result.Id = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "Name")
                {
                    result.Name = attribute.Value;
                }
                else if (attribute.Name == "Direction")
                {
                    result.Direction = attribute.Value;
                }
                else if (attribute.Name == "InnerCircleSize")
                {
                    result.InnerCircleSize = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "LightCountPerSpoke")
                {
                    result.LightCountPerSpoke = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "StringCount")
                {
                    result.StringCount = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "XyRotation")
                {
                    result.XyRotation = Convert.ToInt32(attribute.Value);
                }
            }

            XmlNode locationNode = node.SelectSingleNode("Location");
            if (locationNode != null)
            {
                result.Location = this.ReadPoint(locationNode);
            }

            XmlNode sizeNode = node.SelectSingleNode("Size");
            if (sizeNode != null)
            {
                result.Size = this.ReadSize(sizeNode);
            }

            XmlNode lightEllipseSizeNode = node.SelectSingleNode("LightEllipseSize");
            if (lightEllipseSizeNode != null)
            {
                result.LightEllipseSize = this.ReadSize(lightEllipseSizeNode);
            }

            XmlNode topLeftNode = node.SelectSingleNode("TopLeft");
            if (topLeftNode != null)
            {
                result.TopLeft = this.ReadPoint(topLeftNode);
            }

            XmlNode bottomRightNode = node.SelectSingleNode("BottomRight");
            if (bottomRightNode != null)
            {
                result.BottomRight = this.ReadPoint(bottomRightNode);
            }

            XmlNode configNode = node.SelectSingleNode("LightConfigs");
            if (configNode != null)
            {
                result.LightConfigs = this.ReadLightConfigs(configNode);
            }

            return result;
        }

        private TriangleSimulationString ReadTriangle(XmlNode node)
        {
            // Three corner points, each with its own light count from String1LightCount to
            // String3LightCount.
            TriangleSimulationString result = null;
            if (node == null)
            {
                return result;
            }

            result = new TriangleSimulationString();


            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (attribute.Name == "Id")
                {
                    result.Id = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "Name")
                {
                    result.Name = attribute.Value;
                }
                else if (attribute.Name == "String1LightCount")
                {
                    result.String1LightCount = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "String2LightCount")
                {
                    result.String2LightCount = Convert.ToInt32(attribute.Value);
                }
                else if (attribute.Name == "String3LightCount")
                {
                    result.String3LightCount = Convert.ToInt32(attribute.Value);
                }
            }

            XmlNode locationNode = node.SelectSingleNode("Location");
            if (locationNode != null)
            {
                result.Location = this.ReadPoint(locationNode);
            }

            XmlNode sizeNode = node.SelectSingleNode("Size");
            if (sizeNode != null)
            {
                result.Size = this.ReadSize(sizeNode);
            }

            XmlNode lightEllipseSizeNode = node.SelectSingleNode("LightEllipseSize");
            if (lightEllipseSizeNode != null)
            {
                result.LightEllipseSize = this.ReadSize(lightEllipseSizeNode);
            }

            XmlNode Point1Node = node.SelectSingleNode("Point1");
            if (Point1Node != null)
            {
                result.Point1 = this.ReadPoint(Point1Node);
            }

            XmlNode Point2Node = node.SelectSingleNode("Point2");
            if (Point2Node != null)
            {
                result.Point2 = this.ReadPoint(Point2Node);
            }

            XmlNode Point3Node = node.SelectSingleNode("Point3");
            if (Point3Node != null)
            {
                result.Point3 = this.ReadPoint(Point3Node);
            }

            XmlNode configNode = node.SelectSingleNode("LightConfigs");
            if (configNode != null)
            {
                result.LightConfigs = this.ReadLightConfigs(configNode);
            }

            return result;
        }

        private SimulationString ReadSimulationString(XmlNode node)
        {
            // Dispatches on the element name, matched case-sensitively against the names the Write
            // methods use. Any other name, including #comment for comment nodes, leaves result
            // null and the caller skips it.
            SimulationString result = null;

            string name = node.Name;
            switch (name)
            {
                case "Arch":
                    result = this.ReadArch(node);
                    break;
                case "CandyCane":
                    result = this.ReadCandyCane(node);
                    break;
                case "Custom":
                    result = this.ReadCustom(node);
                    break;
                case "Ellipse":
                    result = this.ReadEllipse(node);
                    break;
                case "Icicles":
                    result = this.ReadIcicles(node);
                    break;
                case "LightString":
                    result = this.ReadLightString(node);
                    break;
                case "MegaTree":
                    result = this.ReadMegaTree(node);
                    break;
                case "MultiPointString":
                    result = this.ReadMultiPointString(node);
                    break;
                case "MultiString":
                    result = this.ReadMultiString(node);
                    break;
                case "Net":
                    result = this.ReadNet(node);
                    break;
                case "PixelGrid":
                    result = this.ReadPixelGrid(node);
                    break;
                case "Rectangle":
                    result = this.ReadRectangle(node);
                    break;
                case "SingleLight":
                    result = this.ReadSingleLight(node);
                    break;
                case "Star":
                    result = this.ReadStar(node);
                    break;
                case "StarBurst":
                    result = this.ReadStarBurst(node);
                    break;
                case "Triangle":
                    result = this.ReadTriangle(node);
                    break;
            }

            return result;
        }
        #endregion
        #endregion

        #region 写入字符灯光演绎设置 

        #region 基础写入
        private void WritePoint(XmlWriter writer, string name, double x, double y)
        {
            // X and Y use the current culture, as ReadPoint reads them. PointF coordinates arrive
            // widened from float, so the text can carry extra digits, such as 0.1f written as
            // 0.10000000149...; ReadPoint narrows it back to the same float.
            writer.WriteStartElement(name);
            writer.WriteAttributeString("X", x.ToString());
            writer.WriteAttributeString("Y", y.ToString());
            writer.WriteEndElement();
        }

        private void WritePoints(XmlWriter writer, string name, List<System.Drawing.PointF> points)
        {
            // The list must not be null: the foreach would throw and Save would return false.
            writer.WriteStartElement(name);
            foreach (System.Drawing.PointF item in points)
            {
                this.WritePoint(writer, "Point", item.X, item.Y);
            }
            writer.WriteEndElement();
        }

        private void WriteSize(XmlWriter writer, string name, double width, double height)
        {
            // Same culture rule as WritePoint; sizes arrive widened from float too.
            writer.WriteStartElement(name);
            writer.WriteAttributeString("Width", width.ToString());
            writer.WriteAttributeString("Height", height.ToString());
            writer.WriteEndElement();
        }

        private void WriteLightConfigs(XmlWriter writer, List<LightConfig> configs)
        {
            // The LightConfigs element is written even for a null list, so the reader then gets an
            // empty list rather than null.
            writer.WriteStartElement("LightConfigs");
            if (configs != null)
            {
                foreach (LightConfig item in configs)
                {
                    writer.WriteStartElement("LightConfig");
                    writer.WriteAttributeString("IsRgb", item.IsRgb.ToString());
                    // RGB configs keep their R, G and B strings; other configs keep Action and,
                    // when Action is non-empty, Color as A,R,G,B. A non-RGB config with an empty
                    // action therefore reads back with the default red.
                    if (item.IsRgb)
                    {
                        writer.WriteAttributeString("R", item.R);
                        writer.WriteAttributeString("G", item.G);
                        writer.WriteAttributeString("B", item.B);
                    }
                    else
                    {
                        if (item.Action != string.Empty)
                        {
                            string colorStr = item.Color.A.ToString() + "," +
                                item.Color.R.ToString() + "," +
                                item.Color.G.ToString() + "," +
                                item.Color.B.ToString();

                            writer.WriteAttributeString("Color", colorStr);
                        }

                        writer.WriteAttributeString("Action", item.Action);
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        #endregion

        #region 写入各种对象
        private void WriteArch(XmlWriter writer, ArchSimulationString item)
        {
            // The shape writers mirror the readers: attributes first, then geometry children, then
            // LightConfigs. Name goes through ToString(), so a null Name throws and makes Save
            // return false.
            writer.WriteStartElement("Arch");

            writer.WriteAttributeString("Id", item.Id.ToString());
            writer.WriteAttributeString("Name", item.Name.ToString());
            writer.WriteAttributeString("LightCount", item.LightCount.ToString());

            this.WritePoint(writer, "Location", item.Location.X, item.Location.Y);
            this.WriteSize(writer, "Size", item.Size.Width, item.Size.Height);
            this.WriteSize(writer, "LightEllipseSize", item.LightEllipseSize.Width, item.LightEllipseSize.Height);
            this.WritePoint(writer, "TopLeft", item.TopLeft.X, item.TopLeft.Y);
            this.WritePoint(writer, "BottomRight", item.BottomRight.X, item.BottomRight.Y);

            this.WriteLightConfigs(writer, item.LightConfigs);

            writer.WriteEndElement();
        }

        private void WriteCandyCane(XmlWriter writer, CandyCaneSimulationString item)
        {
            // ArchStart is written between TopLeft and BottomRight; the order is free because
            // ReadCandyCane looks children up by name.
            writer.WriteStartElement("CandyCane");

            writer.WriteAttributeString("Id", item.Id.ToString());
            writer.WriteAttributeString("Name", item.Name.ToString());
            writer.WriteAttributeString("ArchLightCount", item.ArchLightCount.ToString());
            writer.WriteAttributeString("LineLightCount", item.LineLightCount.ToString());

            this.WritePoint(writer, "Location", item.Location.X, item.Location.Y);
            this.WriteSize(writer, "Size", item.Size.Width, item.Size.Height);
            this.WriteSize(writer, "LightEllipseSize", item.LightEllipseSize.Width, item.LightEllipseSize.Height);
            this.WritePoint(writer, "TopLeft", item.TopLeft.X, item.TopLeft.Y);
            this.WritePoint(writer, "ArchStart", item.ArchStart.X, item.ArchStart.Y);
            this.WritePoint(writer, "BottomRight", item.BottomRight.X, item.BottomRight.Y);

            this.WriteLightConfigs(writer, item.LightConfigs);

            writer.WriteEndElement();
        }

        private void WriteProp(XmlWriter writer, Prop prop)
        {
            // Props carry no Id; only Name, Location and ShapePoints are written.
            writer.WriteStartElement("Prop");
            writer.WriteAttributeString("Name", prop.Name);

            this.WritePoint(writer, "Location", prop.Location.X, prop.Location.Y);
            this.WritePoints(writer, "ShapePoints", prop.ShapePoints);

            writer.WriteEndElement();
        }

        private void WritePropGroup(XmlWriter writer, PropGroup propGroup)
        {
            writer.WriteStartElement("PropGroup");
            writer.WriteAttributeString("Name", propGroup.Name);

            foreach (Prop item in propGroup.Props)
            {
                this.WriteProp(writer, item);
            }

            writer.WriteEndElement();
        }

        private void WritePropGroups(XmlWriter writer, List<PropGroup> propGroups)
        {
            // The list must not be null, for the same reason as in WritePoints.
            writer.WriteStartElement("PropGroups");
            foreach (PropGroup item in propGroups)
            {
                this.WritePropGroup(writer, item);
            }
            writer.WriteEndElement();
        }

        private void WriteElementString(XmlWriter writer, string name, string value)
        {
            // Each text field becomes a child element; XmlWriter escapes the text, and
            // ReadElementString reads it back through InnerText.
            writer.WriteElementString(name, value);
        }

        private void WriteCustom(XmlWriter writer, CustomSimulationString item)
        {
            // Text fields follow PropGroups and LightConfigs, matching the names ReadCustom looks
            // up.
            writer.WriteStartElement("Custom");
            writer.WriteAttributeString("Id", item.Id.ToString());
            writer.WriteAttributeString("Name", item.Name.ToString());

            this.WritePoint(writer, "Location", item.Location.X, item.Location.Y);
            this.WriteSize(writer, "Size", item.Size.Width, item.Size.Height);
            this.WriteSize(writer, "LightEllipseSize", item.LightEllipseSize.Width, item.LightEllipseSize.Height);

            this.WritePropGroups(writer, item.PropGroups);
            this.WriteLightConfigs(writer, item.LightConfigs);

            this.WriteElementString(writer, "Type", item.Type);
            this.WriteElementString(writer, "CreatedBy", item.CreatedBy);
            this.WriteElementString(writer, "CreationDate", item.CreationDate);
            this.WriteElementString(writer, "ModifiedDate", item.ModifiedDate);
            this.WriteElementString(writer, "Material", item.Material);
            this.WriteElementString(writer, "Height", item.Height);
            this.WriteElementString(writer, "Width", item.Width);
            this.WriteElementString(writer, "Depth", item.Depth);
            this.WriteElementString(writer, "NodeCount", item.NodeCount);
            this.WriteElementString(writer, "BulbType", item.BulbType);
            this.WriteElementString(writer, "VendorName", item.VendorName);
            this.WriteElementString(writer, "VendorContact", item.VendorContact);
            this.WriteElementString(writer, "VendorWebsite", item.VendorWebsite);
            this.WriteElementString(writer, "VendorEmail", item.VendorEmail);
            this.WriteElementString(writer, "VendorPhone", item.VendorPhone);
            this.WriteElementString(writer, "Notes", item.Notes);
            this.WriteElementString(writer, "FaceComponent", item.FaceComponent);
            this.WriteElementString(writer, "RotationAngle", item.RotationAngle.ToString());

            writer.WriteEndElement();
        }

        private void WriteEllipse(XmlWriter writer, EllipseSimulationString item)
        {
            // XyRotation is written as an int, the form ReadEllipse parses.
            writer.WriteStartElement("Ellipse");

            writer.WriteAttributeString("Id", item.Id.ToString());
            writer.WriteAttributeString("Name", item.Name.ToString());
            writer.WriteAttributeString("LightCount", item.LightCount.ToString());
            writer.WriteAttributeString("XyRotation", item.XyRotation.ToString());

            this.WritePoint(writer, "Location", item.Location.X, item.Location.Y);
            this.WriteSize(writer, "Size", item.Size.Width, item.Size.Height);
            this.WriteSize(writer, "LightEllipseSize", item.LightEllipseSize.Width, item.LightEllipseSize.Height);
            this.WritePoint(writer, "TopLeft", item.TopLeft.X, item.TopLeft.Y);
            this.WritePoint(writer, "BottomRight", item.BottomRight.X, item.BottomRight.Y);

            this.WriteLightConfigs(writer, item.LightConfigs);

            writer.WriteEndElement();
        }

        private void WriteIcicles(XmlWriter writer, IciclesSimulationString item)
        {
            // Point1 and Point2 hold the line the icicles hang from, as ReadIcicles reads them.
            writer.WriteStartElement("Icicles");

            writer.WriteAttributeString("Id", item.Id.ToString());
            writer.WriteAttributeString("Name", item.Name.ToString());
            writer.WriteAttributeString("IcicleCount", item.IcicleCount.ToString());
            writer.WriteAttributeString("LightsPerIcicle", item.LightsPerIcicle.ToString());
            writer.WriteAttributeString("VerticalSpacing", item.VerticalSpacing.ToString());

            this.WritePoint(writer, "Location", item.Location.X, item.Location.Y);
            this.WriteSize(writer, "Size", item.Size.Width, item.Size.Height);
            this.WriteSize(writer, "LightEllipseSize", item.LightEllipseSize.Width, item.LightEllipseSize.Height);
            this.WritePoint(writer, "Point1", item.Point1.X, item.Point1.Y);
            this.WritePoint(writer, "Point2", item.Point2.X, item.Point2.Y);

            this.WriteLightConfigs(writer, item.LightConfigs);
            writer.WriteEndElement();
        }

        private void WriteLightString(XmlWriter writer, LightStringSimulationString item)
        {
            writer.WriteStartElement("LightString");

            writer.WriteAttributeString("Id", item.Id.ToString());
            writer.WriteAttributeString("Name", item.Name.ToString());
            writer.WriteAttributeString("LightCount", item.LightCount.ToString());

            this.WritePoint(writer, "Location", item.Location.X, item.Location.Y);
            this.WriteSize(writer, "Size", item.Size.Width, item.Size.Height);
            this.WriteSize(writer, "LightEllipseSize", item.LightEllipseSize.Width, item.LightEllipseSize.Height);
            this.WritePoint(writer, "Point1", item.Point1.X, item.Point1.Y);
            this.WritePoint(writer, "Point2", item.Point2.X, item.Point2.Y);

            this.WriteLightConfigs(writer, item.LightConfigs);

            writer.WriteEndElement();
        }

        private void WriteMegaTree(XmlWriter writer, MegaTreeSimulationString item)
        {
            // The seven tree values are written as ints, matching ReadMegaTree.
            writer.WriteStartElement("MegaTree");

            writer.WriteAttributeString("Id", item.Id.ToString());
            writer.WriteAttributeString("Name", item.Name.ToString());
            writer.WriteAttributeString("BaseHeight", item.BaseHeight.ToString());
            writer.WriteAttributeString("DegreeOffset", item.DegreeOffset.ToString());
            writer.WriteAttributeString("LightsPerString", item.LightsPerString.ToString());
            writer.WriteAttributeString("StringCount", item.StringCount.ToString());
            writer.WriteAttributeString("StringCoverageDegrees", item.StringCoverageDegrees.ToString());
            writer.WriteAttributeString("TopHeight", item.TopHeight.ToString());
            writer.WriteAttributeString("TopWidth", item.TopWidth.ToString());

            this.WritePoint(writer, "Location", item.Location.X, item.Location.Y);
            this.WriteSize(writer, "Size", item.Size.Width, item.Size.Height);
            this.WriteSize(writer, "LightEllipseSize", item.LightEllipseSize.Width, item.LightEllipseSize.Height);
            this.WritePoint(writer, "TopLeft", item.TopLeft.X, item.TopLeft.Y);
            this.WritePoint(writer, "BottomRight", item.BottomRight.X, item.BottomRight.Y);

            this.WriteLightConfigs(writer, item.LightConfigs);

            writer.WriteEndElement();
        }

        private void WriteMultiPointString(XmlWriter writer, MultiPointStringSimulationString item)
        {
            // Points must be non-null; see WritePoints.
            writer.WriteStartElement("MultiPointString");

            writer.WriteAttributeString("Id", item.Id.ToString());
            writer.WriteAttributeString("Name", item.Name.ToString());
            writer.WriteAttributeString("LightCount", item.LightCount.ToString());

            this.WritePoint(writer, "Location", item.Location.X, item.Location.Y);
            this.WriteSize(writer, "Size", item.Size.Width, item.Size.Height);
            this.WriteSize(writer, "LightEllipseSize", item.LightEllipseSize.Width, item.LightEllipseSize.Height);
            this.WritePoints(writer, "Points", item.Points);

            this.WriteLightConfigs(writer, item.LightConfigs);

            writer.WriteEndElement();
        }

        private void WriteMultiString(XmlWriter writer, MultiStringSimulationString item)
        {
            writer.WriteStartElement("MultiString");

            writer.WriteAttributeString("Id", item.Id.ToString());
            writer.WriteAttributeString("Name", item.Name.ToString());
            writer.WriteAttributeString("LightsPerLine", item.LightsPerLine.ToString());

            this.WritePoint(writer, "Location", item.Location.X, item.Location.Y);
            this.WriteSize(writer, "Size", item.Size.Width, item.Size.Height);
            this.WriteSize(writer, "LightEllipseSize", item.LightEllipseSize.Width, item.LightEllipseSize.Height);
            this.WritePoints(writer, "Points", item.Points);

            this.WriteLightConfigs(writer, item.LightConfigs);

            writer.WriteEndElement();
        }

        private void WriteNet(XmlWriter writer, NetSimulationString item)
        {
            // All four corners are written, so ReadNet finds each one.
            writer.WriteStartElement("Net");

            writer.WriteAttributeString("Id", item.Id.ToString());
            writer.WriteAttributeString("Name", item.Name.ToString());
            writer.WriteAttributeString("LightSpacing", item.LightSpacing.ToString());

            this.WritePoint(writer, "Location", item.Location.X, item.Location.Y);
            this.WriteSize(writer, "Size", item.Size.Width, item.Size.Height);
            this.WriteSize(writer, "LightEllipseSize", item.LightEllipseSize.Width, item.LightEllipseSize.Height);
            this.WritePoint(writer, "BottomLeft", item.BottomLeft.X, item.BottomLeft.Y);
            this.WritePoint(writer, "BottomRight", item.BottomRight.X, item.BottomRight.Y);
            this.WritePoint(writer, "TopLeft", item.TopLeft.X, item.TopLeft.Y);
            this.WritePoint(writer, "TopRight", item.TopRight.X, item.TopRight.Y);

            this.WriteLightConfigs(writer, item.LightConfigs);

            writer.WriteEndElement();
        }

        private void WritePixelGrid(XmlWriter writer, PixelGridSimulationString item)
        {
            writer.WriteStartElement("PixelGrid");

            writer.WriteAttributeString("Id", item.Id.ToString());
            writer.WriteAttributeString("Name", item.Name.ToString());
            writer.WriteAttributeString("LightsPerString", item.LightsPerString.ToString());
            writer.WriteAttributeString("StringCount", item.StringCount.ToString());
            writer.WriteAttributeString("StringOrientation", item.StringOrientation);

            this.WritePoint(writer, "Location", item.Location.X, item.Location.Y);
            this.WriteSize(writer, "Size", item.Size.Width, item.Size.Height);
            this.WriteSize(writer, "LightEllipseSize", item.LightEllipseSize.Width, item.LightEllipseSize.Height);
            this.WritePoint(writer, "TopLeft", item.TopLeft.X, item.TopLeft.Y);
            this.WritePoint(writer, "BottomRight", item.BottomRight.X, item.BottomRight.Y);

            this.WriteLightConfigs(writer, item.LightConfigs);

            writer.WriteEndElement();
        }

        private void WriteRectangle(XmlWriter writer, RectangleSimulationString item)
        {
            writer.WriteStartElement("Rectangle");

            writer.WriteAttributeString("Id", item.Id.ToString());
            writer.WriteAttributeString("Name", item.Name.ToString());
            writer.WriteAttributeString("Direction", item.Direction);
            writer.WriteAttributeString("LeftLightCount", item.LeftLightCount.ToString());
            writer.WriteAttributeString("TopLightCount", item.TopLightCount.ToString());
            writer.WriteAttributeString("RightLightCount", item.RightLightCount.ToString());
            writer.WriteAttributeString("BottomLightCount", item.BottomLightCount.ToString());

            this.WritePoint(writer, "Location", item.Location.X, item.Location.Y);
            this.WriteSize(writer, "Size", item.Size.Width, item.Size.Height);
            this.WriteSize(writer, "LightEllipseSize", item.LightEllipseSize.Width, item.LightEllipseSize.Height);
            this.WritePoint(writer, "BottomLeft", item.BottomLeft.X, item.BottomLeft.Y);
            this.WritePoint(writer, "BottomRight", item.BottomRight.X, item.BottomRight.Y);
            this.WritePoint(writer, "TopLeft", item.TopLeft.X, item.TopLeft.Y);
            this.WritePoint(writer, "TopRight", item.TopRight.X, item.TopRight.Y);

            this.WriteLightConfigs(writer, item.LightConfigs);

            writer.WriteEndElement();
        }

        private void WriteSingleLight(XmlWriter writer, SingleLightSimulationString item)
        {
            writer.WriteStartElement("SingleLight");

            writer.WriteAttributeString("Id", item.Id.ToString());
            writer.WriteAttributeString("Name", item.Name.ToString());

            this.WritePoint(writer, "Location", item.Location.X, item.Location.Y);
            this.WriteSize(writer, "Size", item.Size.Width, item.Size.Height);
            this.WriteSize(writer, "LightEllipseSize", item.LightEllipseSize.Width, item.LightEllipseSize.Height);

            this.WriteLightConfigs(writer, item.LightConfigs);

            writer.WriteEndElement();
        }

        private void WriteStar(XmlWriter writer, StarSimulationString item)
        {
            writer.WriteStartElement("Star");

            writer.WriteAttributeString("Id", item.Id.ToString());
            writer.WriteAttributeString("Name", item.Name.ToString());
            writer.WriteAttributeString("InsideSize", item.InsideSize.ToString());
            writer.WriteAttributeString("LightCount", item.LightCount.ToString());
            writer.WriteAttributeString("StarPoints", item.StarPoints.ToString());
            writer.WriteAttributeString("StringDirection", item.StringDirection);
            writer.WriteAttributeString("XyRotation", item.XyRotation.ToString());

            this.WritePoint(writer, "Location", item.Location.X, item.Location.Y);
            this.WriteSize(writer, "Size", item.Size.Width, item.Size.Height);
            this.WriteSize(writer, "LightEllipseSize", item.LightEllipseSize.Width, item.LightEllipseSize.Height);
            // BottomRight precedes TopLeft here; ReadStar finds both by name, so the order does
            // not matter.
            this.WritePoint(writer, "BottomRight", item.BottomRight.X, item.BottomRight.Y);
            this.WritePoint(writer, "TopLeft", item.TopLeft.X, item.TopLeft.Y);

            this.WriteLightConfigs(writer, item.LightConfigs);

            writer.WriteEndElement();
        }

        private void WriteStarBurst(XmlWriter writer, StarBurstSimulationString item)
        {
            writer.WriteStartElement("StarBurst");

            writer.WriteAttributeString("Id", item.Id.ToString());
            writer.WriteAttributeString("Name", item.Name.ToString());
            writer.WriteAttributeString("Direction", item.Direction);
            writer.WriteAttributeString("InnerCircleSize", item.InnerCircleSize.ToString());
            writer.WriteAttributeString("LightCountPerSpoke", item.LightCountPerSpoke.ToString());
            writer.WriteAttributeString("StringCount", item.StringCount.ToString());
            writer.WriteAttributeString("XyRotation", item.XyRotation.ToString());

            this.WritePoint(writer, "Location", item.Location.X, item.Location.Y);
            this.WriteSize(writer, "Size", item.Size.Width, item.Size.Height);
            this.WriteSize(writer, "LightEllipseSize", item.LightEllipseSize.Width, item.LightEllipseSize.Height);
            this.WritePoint(writer, "BottomRight", item.BottomRight.X, item.BottomRight.Y);
            this.WritePoint(writer, "TopLeft", item.TopLeft.X, item.TopLeft.Y);

            this.WriteLightConfigs(writer, item.LightConfigs);

            writer.WriteEndElement();
        }

        private void WriteTriangle(XmlWriter writer, TriangleSimulationString item)
        {
            writer.WriteStartElement("Triangle");

            writer.WriteAttributeString("Id", item.Id.ToString());
            writer.WriteAttributeString("Name", item.Name.ToString());
            writer.WriteAttributeString("String1LightCount", item.String1LightCount.ToString());
            writer.WriteAttributeString("String2LightCount", item.String2LightCount.ToString());
            writer.WriteAttributeString("String3LightCount", item.String3LightCount.ToString());

            this.WritePoint(writer, "Location", item.Location.X, item.Location.Y);
            this.WriteSize(writer, "Size", item.Size.Width, item.Size.Height);
            this.WriteSize(writer, "LightEllipseSize", item.LightEllipseSize.Width, item.LightEllipseSize.Height);
            this.WritePoint(writer, "Point1", item.Point1.X, item.Point1.Y);
            this.WritePoint(writer, "Point2", item.Point2.X, item.Point2.Y);
            this.WritePoint(writer, "Point3", item.Point3.X, item.Point3.Y);

            this.WriteLightConfigs(writer, item.LightConfigs);

            writer.WriteEndElement();
        }

        private void WriteSimulationItem(XmlWriter writer, SimulationString item)
        {
            //Arch
            ArchSimulationString archSimulationString = item as ArchSimulationString;
            // Tries each concrete type in turn with as and writes the first match. An item of none
            // of these types writes nothing and is absent from the file; if one of these classes
            // derived from another, the earlier check would take it.
            if (archSimulationString != null)
            {
                this.WriteArch(writer, archSimulationString);
            }
            else
            {
                //CandyCane
                CandyCaneSimulationString candyCaneSimulationString = item as CandyCaneSimulationString;
                if (candyCaneSimulationString != null)
                {
                    this.WriteCandyCane(writer, candyCaneSimulationString);
                }
                //Custom
                else
                {
                    CustomSimulationString customSimulationString = item as CustomSimulationString;
                    if (customSimulationString != null)
                    {
                        this.WriteCustom(writer, customSimulationString);
                    }
                    else
                    {
                        //Ellipse
                        EllipseSimulationString ellipseSimulationString = item as EllipseSimulationString;
                        if (ellipseSimulationString != null)
                        {
                            this.WriteEllipse(writer, ellipseSimulationString);
                        }
                        else
                        {
                            //Icicles
                            IciclesSimulationString iciclesSimulationString = item as IciclesSimulationString;
                            if (iciclesSimulationString != null)
                            {
                                this.WriteIcicles(writer, iciclesSimulationString);
                            }
                            else
                            {
                                //LightString
                                LightStringSimulationString lightStringSimulationString = item as LightStringSimulationString;
                                if (lightStringSimulationString != null)
                                {
                                    this.WriteLightString(writer, lightStringSimulationString);
                                }
                                else
                                {
                                    //MegaTree
                                    MegaTreeSimulationString megaTreeSimulationString = item as MegaTreeSimulationString;
                                    if (megaTreeSimulationString != null)
                                    {
                                        this.WriteMegaTree(writer, megaTreeSimulationString);
                                    }
                                    else
                                    {
                                        //MultiPointString
                                        MultiPointStringSimulationString multiPointStringSimulationString = item as MultiPointStringSimulationString;
                                        if (multiPointStringSimulationString != null)
                                        {
                                            this.WriteMultiPointString(writer, multiPointStringSimulationString);
                                        }
                                        else
                                        {
                                            //MultiString
                                            MultiStringSimulationString multiStringSimulationString = item as MultiStringSimulationString;
                                            if (multiStringSimulationString != null)
                                            {
                                                this.WriteMultiString(writer, multiStringSimulationString);
                                            }
                                            else
                                            {
                                                //Net
                                                NetSimulationString netSimulationString = item as NetSimulationString;
                                                if (netSimulationString != null)
                                                {
                                                    this.WriteNet(writer, netSimulationString);
                                                }
                                                else
                                                {
                                                    //PixelGrid
                                                    PixelGridSimulationString pixelGridSimulationString = item as PixelGridSimulationString;
                                                    if (pixelGridSimulationString != null)
                                                    {
                                                        this.WritePixelGrid(writer, pixelGridSimulationString);
                                                    }
                                                    else
                                                    {
                                                        //Rectangle
                                                        RectangleSimulationString rectangleSimulationString = item as RectangleSimulationString;
                                                        if (rectangleSimulationString != null)
                                                        {
                                                            this.WriteRectangle(writer, rectangleSimulationString);
                                                        }
                                                        else
                                                        {
                                                            //SingleLight
                                                            SingleLightSimulationString singleLightSimulationString = item as SingleLightSimulationString;
                                                            if (singleLightSimulationString != null)
                                                            {
                                                                this.WriteSingleLight(writer, singleLightSimulationString);
                                                            }
                                                            else
                                                            {
                                                                //Star
                                                                StarSimulationString starSimulationString = item as StarSimulationString;
                                                                if (starSimulationString != null)
                                                                {
                                                                    this.WriteStar(writer, starSimulationString);
                                                                }
                                                                else
                                                                {
                                                                    //StarBurst
                                                                    StarBurstSimulationString starBurstSimulationString = item as StarBurstSimulationString;
                                                                    if (starBurstSimulationString != null)
                                                                    {
                                                                        this.WriteStarBurst(writer, starBurstSimulationString);
                                                                    }
                                                                    else
                                                                    {
                                                                        //Triangle
                                                                        TriangleSimulationString triangleSimulationString = item as TriangleSimulationString;
                                                                        if (triangleSimulationString != null)
                                                                        {
                                                                            this.WriteTriangle(writer, triangleSimulationString);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
