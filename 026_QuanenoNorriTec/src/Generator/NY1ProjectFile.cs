/*
 * Holds one project in memory and moves it to and from an XML file. Load fills the object graph
 * from a Project document, Save writes the same graph back, and SaveAs only points FilePath
 * somewhere new before saving. The attribute names Load looks for match the ones Save writes, and
 * each element must stay at its depth in the tree, because Load walks fixed child levels rather
 * than checking element names. Load fills the public collections and Settings in place as it goes
 * and reports any parse failure only as false; Save lets exceptions reach its caller.
 * IsAllOutputPins and ContainsSection read the loaded state, and Dispose resets part of it.
 */
using System;
using System.Xml;
using System.Drawing;
using System.IO;
using System.Collections.Generic;

namespace Quaneno.NorriTec.Generator
{
    /// <summary>
    /// Load fills this instance in place rather than building a new one, and it only ever appends
    /// to Sections and Pins. Loading into a fresh instance, or one reset by Dispose, is what keeps
    /// those two lists to a single file's content. The colour, gamma and simulation data behave
    /// differently, because Load replaces or clears them itself before reading.
    /// </summary>
    public class NY1ProjectFile : IDisposable
    {
        #region const value
        /// <summary>
        /// Format version for the root version attribute. Save formats it with F2, so 1.0F appears
        /// as 1.00 on the Project element.
        /// </summary>
        private const float projectVersion = 1.0F;
        #endregion

        /// <summary>
        /// Product tag that Save writes as the product attribute. Load rejects any file whose
        /// product attribute does not equal it case-insensitively, so changing this value makes
        /// files saved under the old value fail to load.
        /// </summary>
        public string ProductName { get; } = "Q-Light";
        /// <summary>
        /// Target path for Save. The constructor and Dispose set it to empty, and Load sets it to
        /// its argument before parsing anything. A later Save therefore writes back to the last
        /// path passed to Load, even when that Load returned false.
        /// </summary>
        public string FilePath { get; set; }
        /// <summary>
        /// Set by Load from the productversion attribute, or from version when that value does not
        /// parse as a float. Save writes it back as productversion.
        /// </summary>
        public string ProductVersion { get; set; }
        /// <summary>
        /// Chip series read from the IcName Information entry. IsAllOutputPins branches on the text
        /// of its member name, and Save writes it with ToString so that Enum.Parse in Load can read
        /// it back. Until a file sets it, it holds the enum's zero value.
        /// </summary>
        public Quaneno.NorriTec.Core.IcSeries IcName { get; set; }
        /// <summary>
        /// Client, ProjectNo and Description from the Information entries. Save writes each of them
        /// as a Text attribute, in the same name-then-Text order that Load relies on.
        /// </summary>
        public Quaneno.NorriTec.Core.ProjectInformation Informations { get; set; }
        /// <summary>
        /// Sections read from SectionGroup. Load appends only names not already present, compared
        /// case-insensitively through ContainsSection, and Save writes them in list order.
        /// </summary>
        public List<Quaneno.Action.Core.ISection> Sections { get; set; } = new List<Quaneno.Action.Core.ISection>();
        /// <summary>
        /// One script per Pin element under PinGroup, appended by Load without any duplicate check.
        /// Save can leave out the IO1, IO2 and POP scripts depending on Settings, so these scripts
        /// may be missing after a save and reload.
        /// </summary>
        public List<Quaneno.NorriTec.Core.IScript> Pins { get; set; } = new List<Quaneno.NorriTec.Core.IScript>();
        /// <summary>
        /// All chip options, including the OKY1/OKY2 and IO3–IO15 option groups. Load sets only the
        /// members whose attributes appear in the file, so absent ones keep whatever value the
        /// object already held.
        /// </summary>
        public Quaneno.NorriTec.Core.NY1OptionInfo Settings { get; set; } = new Quaneno.NorriTec.Core.NY1OptionInfo();
        /// <summary>
        /// Colour settings from the QColor block. Unlike Sections and Pins, Load replaces this list
        /// with a new one before filling it, so it never carries entries from an earlier load.
        /// </summary>
        public List<QColorSettings> SectionQColorSettings { get; set; } = new List<QColorSettings>();

        /// <summary>
        /// 抖动值属性设置（记录抖动值对象）
        /// </summary>
        public Quaneno.Action.Gui.ActionComponent.Dialog.GammaAdjustSettings GammaAdjustSettings { get; set; } = new Quaneno.Action.Gui.ActionComponent.Dialog.GammaAdjustSettings();

        /// <summary>
        /// 系统设置属性设置（记录系统设置对象）
        /// </summary>
        public Quaneno.NorriTec.Gui.SettingsGridViewControl.SimulationSettings SimulationSettings { get; set; } = new Quaneno.NorriTec.Gui.SettingsGridViewControl.SimulationSettings();

        /// <summary>
        /// Initialize a new instance of the class.
        /// </summary>
        public NY1ProjectFile()
        {
            // Load assigns Client, ProjectNo and Description straight into this object, so it has
            // to exist before Load runs. Dispose replaces it with a fresh one the same way.
            Informations = new Quaneno.NorriTec.Core.ProjectInformation();

            // Starts empty. Save writes it as-is to productversion unless Load has replaced it.
            ProductVersion = string.Empty;
            // Empty until Load or SaveAs sets it. Save needs a real path here, because
            // XmlWriter.Create rejects an empty one with an exception.
            FilePath = string.Empty;
        }

        /// <summary>
        /// 将指定的值保留4位小数.
        /// </summary>
        /// <param name="Value">指定的原生值.</param>
        /// <returns>经过处理后的数据.</returns>
        private double GetValidValue(double Value)
        {
            // Rounds to four decimals, with exact midpoints going away from zero. For example,
            // 1.23456 becomes 1.2346 and -3.14159 becomes -3.1416. Save applies it to gamma dot
            // coordinates, so X and Y never carry more than four decimals in the file.
            return Math.Round(Value, 4, MidpointRounding.AwayFromZero);
        }
        public bool ContainsSection(string sectionName)
        {
            // Linear scan comparing names case-insensitively, so "Intro" and "INTRO" count as the
            // same section. Load calls this before each Add to keep section names unique.
            // string.Compare treats two nulls as equal, so a null name matches a section whose
            // name is also null.
            foreach (Quaneno.Action.Core.ISection section in Sections)
            {
                if (string.Compare(sectionName, section.Name, true) == 0)
                {
                    return true;
                }
            }

            // No section matched; this is also the result for an empty Sections list.
            return false;
        }
        

        #region IDisposable Members

        public void Dispose()
        {
            // Resets FilePath, Informations, Pins, Settings and Sections. IcName, ProductVersion,
            // SectionQColorSettings, GammaAdjustSettings and SimulationSettings keep their values.
            // A Load after Dispose still replaces the colour, gamma and simulation data itself,
            // but ProductVersion and IcName change only if the new file supplies them.
            FilePath = string.Empty;
            Informations = new Quaneno.NorriTec.Core.ProjectInformation();
            // Cleared in place rather than replaced, so any other holder of this same list
            // instance sees it emptied too.
            Pins.Clear();
            // Settings is replaced, not cleared, so a reference to the old NY1OptionInfo taken
            // earlier keeps its old values.
            Settings = new Quaneno.NorriTec.Core.NY1OptionInfo();
            Sections.Clear();
        }
        #endregion

        /// <summary>
        /// 判断是否是纯输出IO口
        /// </summary>
        /// <returns></returns>
        public bool IsAllOutputPins()
        {
            // Starts true and is cleared when any pin the detected series can use as an input has
            // IsInput set. Series that none of the branches below match count as not all-output.
            bool returnValue = true;
            #region v1.88 rewrite
            // Matched by substring on the enum member's name, so every member whose name contains
            // 05A takes this branch first. For these series only OKY1 and IO3 are checked.
            if (this.IcName.ToString().Contains("05A"))
            {
                if (this.Settings.Oky1OptionInfo.IsInput || this.Settings.Io3.IsInput)
                {
                    returnValue = false;
                }
            }
            else if (this.IcName.ToString().Contains("03A") || this.IcName.ToString().Contains("03B") || this.IcName.ToString().Contains("07A"))
            {
                // Series whose name contains 03A, 03B or 07A (and not 05A, which is tested first)
                // also check IO4. With three pins checked, any one of them set to input makes the
                // result false.
                if (this.Settings.Oky1OptionInfo.IsInput || this.Settings.Io3.IsInput || this.Settings.Io4.IsInput)
                {
                    returnValue = false;
                }
            }
            else if (this.IcName == Core.IcSeries.EV)
            {
                // EV is compared as an enum value, not by name. It adds OKY2 to the check, giving
                // four pins: OKY1, OKY2, IO3 and IO4.
                if (this.Settings.Oky1OptionInfo.IsInput || this.Settings.Oky2OptionInfo.IsInput || this.Settings.Io3.IsInput || this.Settings.Io4.IsInput)
                {
                    returnValue = false;
                }
            }
            else
            {
                // Any other series reports false, whatever its pins are set to.
                returnValue = false;
            }
            #endregion
            return returnValue;
        }

        #region IProject Members

        public bool Load(string filePath)
        {
            // Set before anything is read, so FilePath points at this path even when Load later
            // returns false; a Save after that writes to it.
            FilePath = filePath;

            // Every exception inside the try is caught below and turned into false. This covers a
            // missing file, malformed XML, and failures in bool.Parse, int.Parse, Enum.Parse,
            // Convert or Color.FromArgb. Whatever was assigned before the failure stays in this
            // object.
            try
            {
                // XmlDataDocument is used here just as an XmlDocument: the code reads
                // DocumentElement and walks its nodes.
                XmlDataDocument xmlDataDoc = new XmlDataDocument();
                // With no resolver, any external DTD or entity the file refers to is not fetched
                // while loading.
                xmlDataDoc.XmlResolver = null;
                xmlDataDoc.Load(filePath);
                // The root element is taken whatever its name. Save writes it as Project, but Load
                // only checks its product attribute.
                XmlNode rootNode = xmlDataDoc.DocumentElement;

                //解析公共信息
                bool productValid = false;
                float version = 0.0F;
                // Root attributes are matched by name, case-insensitively and in document order.
                // Save writes version before productversion, so a non-numeric version first stored
                // in ProductVersion is then overwritten when productversion follows it.
                foreach (XmlAttribute attr in rootNode.Attributes)
                {
                    if (string.Compare(attr.Name, "product", true) == 0)
                    {
                        // Case-insensitive match against ProductName. If the product attribute is
                        // absent or different, productValid stays false.
                        if (string.Compare(attr.Value, ProductName, true) == 0)
                        {
                            productValid = true;
                        }
                    }
                    else if (string.Compare(attr.Name, "version", true) == 0)
                    {
                        // A version that does not parse as a float, for example "1.0.3", is kept
                        // as the product version text. A numeric one such as "1.00" leaves
                        // ProductVersion untouched.
                        if (!float.TryParse(attr.Value, out version))
                        {
                            ProductVersion = attr.Value;
                        }
                        else
                        {
                            version = float.Parse(attr.Value);
                        }
                    }
                    else if (string.Compare(attr.Name, "productversion", true) == 0)
                    {
                        ProductVersion = attr.Value;
                    }
                }
                // Returns before any project data is read when the product check fails. At that
                // point only FilePath, and possibly ProductVersion, have changed.
                if (!productValid) return false;

                #region 解析工程信息部分
                //解析工程信息部分
                XmlNodeList infoNodeList = rootNode.SelectNodes("InformationGroup");
                // Every Information element under every InformationGroup is read. Several groups
                // are allowed, and a later value for the same name overwrites an earlier one.
                foreach (XmlNode infoNode in infoNodeList)
                {
                    XmlNodeList nodeList = infoNode.SelectNodes("Information");
                    foreach (XmlNode node in nodeList)
                    {
                        string nodeName = string.Empty;
                        // Depends on attribute order. nodeName is set by the name attribute and
                        // looked up when Text is reached, so <Information name="Client" Text="x"/>
                        // is read. If Text comes before name, it is ignored because nodeName is
                        // still empty; Save always writes name first.
                        foreach (XmlAttribute attr in node.Attributes)
                        {
                            if (string.Compare(attr.Name, "name", true) == 0)
                            {
                                nodeName = attr.Value;
                            }
                            else if (string.Compare(attr.Name, "Text", true) == 0)
                            {
                                if (string.Compare(nodeName, "IcName", true) == 0)
                                {
                                    // Enum.Parse is case-sensitive here and throws on an unknown
                                    // series name, which ends the whole Load with false. It also
                                    // accepts a numeric string for the member's value.
                                    IcName = (NorriTec.Core.IcSeries)Enum.Parse(typeof(NorriTec.Core.IcSeries), attr.Value);
                                }
                                else if (string.Compare(nodeName, "Client", true) == 0)
                                {
                                    // Client, ProjectNo and Description go into Informations. Any
                                    // name other than the four handled here is skipped without
                                    // error.
                                    Informations.Client = attr.Value;
                                }
                                else if (string.Compare(nodeName, "ProjectNo", true) == 0)
                                {
                                    Informations.ProjectNo = attr.Value;
                                }
                                else if (string.Compare(nodeName, "Description", true) == 0)
                                {
                                    Informations.Description = attr.Value;
                                }
                            }
                        }
                    }
                }
                #endregion

                #region 解析P/PIns部分

                //解析配置部分
                XmlNodeList settingNodeList = rootNode.SelectNodes("SettingGroup");
                // Settings are read from every Setting element under every SettingGroup, each
                // attribute by its own name and in any order. Names not listed below are ignored,
                // so a file carrying extra attributes still loads.
                foreach (XmlNode settingNode in settingNodeList)
                {
                    XmlNodeList nodeList = settingNode.SelectNodes("Setting");
                    foreach (XmlNode node in nodeList)
                    {
                        foreach (XmlAttribute attr in node.Attributes)
                        {
                            // The file keys here do not always match the property they fill: CCB
                            // fills DisCc, IO2PlaySelect1 fills EnPopLevelSequential, and
                            // EnLowVoltageReset fills DisLowVoltageReset. Save writes the same
                            // pairs, so a new option has to be added with the same key in both
                            // methods or it will not round-trip.
                            if (string.Compare(attr.Name, "PowerOnOkySentence1", true) == 0)
                            {
                                // bool.Parse accepts True or False in any letter case and throws
                                // on anything else, such as "1" or "yes", which makes Load return
                                // false.
                                Settings.EnPowerOnOkySentence1 = bool.Parse(attr.Value);
                            }
                            else if (string.Compare(attr.Name, "PowerOnRepeat", true) == 0)
                            {
                                Settings.EnPowerOnRepeat = bool.Parse(attr.Value);
                            }
                            else if (string.Compare(attr.Name, "PowerOnRepeatForOKY1", true) == 0)
                            {
                                // PowerOnRepeatForOKY1 fills EnPowerOnForOky1, one of the two
                                // flags Save checks before writing the POP pin script.
                                Settings.EnPowerOnForOky1 = bool.Parse(attr.Value);
                            }
                            else if (string.Compare(attr.Name, "Oky1StopFun", true) == 0)
                            {
                                Settings.EnOky1StopFun = bool.Parse(attr.Value);
                            }
                            else if (string.Compare(attr.Name, "PowerOnPlay", true) == 0)
                            {
                                // EnPowerOnPlay is the other flag in that POP check. When both
                                // flags are true, Save leaves the POP script out of the file.
                                Settings.EnPowerOnPlay = bool.Parse(attr.Value);
                            }
                            else if (string.Compare(attr.Name, "PowerOnLoop", true) == 0)
                            {
                                Settings.EnPowerOnLoop = bool.Parse(attr.Value);
                            }
                            else if (string.Compare(attr.Name, "HoldSqClk", true) == 0)
                            {
                                Settings.IsHoldSqClk = bool.Parse(attr.Value);
                            }
                            else if (string.Compare(attr.Name, "CCB", true) == 0)
                            {
                                Settings.DisCc = bool.Parse(attr.Value);
                            }
                            else if (string.Compare(attr.Name, "LongStop", true) == 0)
                            {
                                Settings.DisLongStop = bool.Parse(attr.Value);
                            }
                            else if (string.Compare(attr.Name, "IO2PlaySelect1", true) == 0)
                            {
                                Settings.EnPopLevelSequential = bool.Parse(attr.Value);
                            }
                            else if (string.Compare(attr.Name, "IO1PlaySelect2", true) == 0)
                            {
                                Settings.EnIo1Ps2 = bool.Parse(attr.Value);
                            }
                            else if (string.Compare(attr.Name, "StrongReset", true) == 0)
                            {
                                Settings.IsStrongReset = bool.Parse(attr.Value);
                            }
                            else if (string.Compare(attr.Name, "EnLowVoltageReset", true) == 0)
                            {
                                // EnLowVoltageReset is a boolean key that fills
                                // DisLowVoltageReset. LowVoltageReset, just below, is a separate
                                // integer key.
                                Settings.DisLowVoltageReset = bool.Parse(attr.Value);
                            }
                            else if (string.Compare(attr.Name, "LowVoltageReset", true) == 0)
                            {
                                // int.Parse on LowVoltageReset. A value such as "2.5" or an empty
                                // string throws and makes Load return false.
                                Settings.LowVoltageReset = int.Parse(attr.Value);
                            }
                            else if (string.Compare(attr.Name, "PlayPopSentence", true) == 0)
                            {
                                Settings.IsPlayPopSentence = bool.Parse(attr.Value);
                            }
                            else if (string.Compare(attr.Name, "HalfFrequence", true) == 0)
                            {
                                Settings.DisHalfFrequence = bool.Parse(attr.Value);
                            }
                            else if (string.Compare(attr.Name, "VddVoltage", true) == 0)
                            {
                                // The integer is stored as read, with no range check in this
                                // method; Save writes it back unchanged.
                                Settings.VddVoltageIndex = int.Parse(attr.Value);
                            }
                            else if (string.Compare(attr.Name, "PolPlusLoopOnOff", true) == 0)
                            {
                                Settings.PolPlusLoopOnOff = bool.Parse(attr.Value);
                            }
                            else if (string.Compare(attr.Name, "CurrentTrim", true) == 0)
                            {
                                // CurrentTrim, like the index settings further down, is taken as a
                                // plain integer; this method does not check its range.
                                Settings.CurrentTrim = int.Parse(attr.Value);
                            }
                            else if (string.Compare(attr.Name, "CurrentTrimOption", true) == 0)
                            {
                                Settings.EnRegister = bool.Parse(attr.Value);
                            }
                            else if (string.Compare(attr.Name, "CurrentTrimModule", true) == 0)
                            {
                                Settings.EnBjt = bool.Parse(attr.Value);
                            }
                            #region v1.7.0
                            else if (string.Compare(attr.Name, "PopTogglePause", true) == 0)
                            {
                                // Older files that lack PopTogglePause or LightDimming leave these
                                // members at their prior values, since only attributes present in
                                // the file are visited.
                                Settings.EnPopTogglePause = bool.Parse(attr.Value);
                            }
                            else if (string.Compare(attr.Name, "LightDimming", true) == 0)
                            {
                                Settings.EnLightDimming = bool.Parse(attr.Value);
                            }
                            #endregion
                            #region v1.72.0（TI03A64芯片专用）
                            else if (string.Compare(attr.Name, "ConstantCurrent", true) == 0)
                            {
                                // ConstantCurrent is read whatever IcName holds; nothing here ties
                                // it to a particular series.
                                Settings.ConstantCurrentIndex = int.Parse(attr.Value);
                            }
                            #endregion

                            #region v1.75.3.1680
                            else if (string.Compare(attr.Name, "Uvlo", true) == 0)
                            {
                                Settings.EnableUvlo = bool.Parse(attr.Value);
                            }
                            #endregion

                            #region 190910
                            else if (string.Compare(attr.Name, "VoutTrim", true) == 0)
                            {
                                // VoutTrim is another integer index. Like Uvlo and
                                // ConstantCurrent, Save writes it for every project, so files
                                // written by Save always carry it.
                                Settings.VoutTrimIndex = int.Parse(attr.Value);
                            }
                            #endregion
                        }

                        #region OKY
                        // OKY elements are children of the Setting element itself, matching Save,
                        // which writes them before closing Setting. OKY blocks placed directly
                        // under SettingGroup would not be found.
                        XmlNodeList OKYNodeList = node.SelectNodes("OKY");
                        foreach (XmlNode OKYNode in OKYNodeList)
                        {
                            foreach (XmlAttribute attr in OKYNode.Attributes)
                            {
                                // The OKY block is picked by its name attribute, compared
                                // case-insensitively: OKY1 fills Oky1OptionInfo and OKY2 fills
                                // Oky2OptionInfo. A block with any other name is skipped along
                                // with its options.
                                if (string.Compare(attr.Name, "name", true) == 0 && string.Compare(attr.Value, "OKY1", true) == 0)
                                {
                                    XmlNodeList optionNodeList = OKYNode.SelectNodes("Option");
                                    // Save puts each option in its own Option element, but every
                                    // attribute of every Option is visited. One Option holding
                                    // several attributes therefore loads the same way.
                                    foreach (XmlNode optionNode in optionNodeList)
                                    {
                                        foreach (XmlAttribute optAttr in optionNode.Attributes)
                                        {
                                            if (string.Compare(optAttr.Name, "Output", true) == 0)
                                            {
                                                // The Output key fills DisOutput; the key and
                                                // property names differ, and Save uses the same
                                                // pairing.
                                                Settings.Oky1OptionInfo.DisOutput = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Connected", true) == 0)
                                            {
                                                Settings.Oky1OptionInfo.IsDrive = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "IO", true) == 0)
                                            {
                                                // The IO key fills IsInput, which IsAllOutputPins
                                                // reads for OKY1 on every series it recognises.
                                                Settings.Oky1OptionInfo.IsInput = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PullLow", true) == 0)
                                            {
                                                Settings.Oky1OptionInfo.IsPullLow = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "LHB", true) == 0)
                                            {
                                                Settings.Oky1OptionInfo.DisLowLatch = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "LowActive", true) == 0)
                                            {
                                                Settings.Oky1OptionInfo.IsLowActive = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "OnlyInput", true) == 0)
                                            {
                                                // OnlyInput fills IsOnlyOky2 and exists only for
                                                // OKY1; Save also writes it only for OKY1.
                                                Settings.Oky1OptionInfo.IsOnlyOky2 = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Edge", true) == 0)
                                            {
                                                Settings.Oky1OptionInfo.IsEdge = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Hold", true) == 0)
                                            {
                                                Settings.Oky1OptionInfo.IsHold = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Irretrigger", true) == 0)
                                            {
                                                Settings.Oky1OptionInfo.IsIrretrigger = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Fast", true) == 0)
                                            {
                                                Settings.Oky1OptionInfo.IsFast = bool.Parse(optAttr.Value);
                                            }
                                            #region Mode 1

                                            else if (string.Compare(optAttr.Name, "PageEdge", true) == 0)
                                            {
                                                // Page-prefixed keys fill TriggerMode2, a second set
                                                // of Edge, Hold, Irretrigger and Fast flags held
                                                // beside the plain ones on the same pin.
                                                Settings.Oky1OptionInfo.TriggerMode2.IsEdge = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PageHold", true) == 0)
                                            {
                                                Settings.Oky1OptionInfo.TriggerMode2.IsHold = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PageIrretrigger", true) == 0)
                                            {
                                                Settings.Oky1OptionInfo.TriggerMode2.IsIrretrigger = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PageFast", true) == 0)
                                            {
                                                Settings.Oky1OptionInfo.TriggerMode2.IsFast = bool.Parse(optAttr.Value);
                                            }
                                            #endregion

                                            else if (string.Compare(optAttr.Name, "Pause", true) == 0)
                                            {
                                                Settings.Oky1OptionInfo.DisPause = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Toggle", true) == 0)
                                            {
                                                Settings.Oky1OptionInfo.EnToggle = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "RepeatPlay", true) == 0)
                                            {
                                                Settings.Oky1OptionInfo.EnEdgeLoop = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "RepeatPlayStop", true) == 0)
                                            {
                                                Settings.Oky1OptionInfo.EnRepeatPlayStop = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "SQOFF", true) == 0)
                                            {
                                                Settings.Oky1OptionInfo.IsSqOff = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "CCIO", true) == 0)
                                            {
                                                Settings.Oky1OptionInfo.DisCc = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Random", true) == 0)
                                            {
                                                Settings.Oky1OptionInfo.EnRandom = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "LevelSequential", true) == 0)
                                            {
                                                Settings.Oky1OptionInfo.EnLevelSequential = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Reset", true) == 0)
                                            {
                                                Settings.Oky1OptionInfo.Reset = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PercentCC", true) == 0)
                                            {
                                                // PercentCC is the only integer among the OKY
                                                // options. A non-integer value throws and makes Load
                                                // return false.
                                                Settings.Oky1OptionInfo.PercentCc = int.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PullLow2", true) == 0)
                                            {
                                                // PullLow2 is read for OKY1 but not for OKY2,
                                                // matching what Save writes.
                                                Settings.Oky1OptionInfo.IsPullLow2 = bool.Parse(optAttr.Value);
                                            }
                                        }
                                    }
                                }
                                else if (string.Compare(attr.Name, "name", true) == 0 && string.Compare(attr.Value, "OKY2", true) == 0)
                                {
                                    // OKY2 takes the same keys as OKY1 except LowActive, OnlyInput
                                    // and PullLow2, which are neither read nor written for it. If
                                    // those attributes appear under OKY2, they are ignored.
                                    XmlNodeList optionNodeList = OKYNode.SelectNodes("Option");
                                    foreach (XmlNode optionNode in optionNodeList)
                                    {
                                        foreach (XmlAttribute optAttr in optionNode.Attributes)
                                        {
                                            if (string.Compare(optAttr.Name, "Output", true) == 0)
                                            {
                                                Settings.Oky2OptionInfo.DisOutput = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Connected", true) == 0)
                                            {
                                                Settings.Oky2OptionInfo.IsDrive = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "IO", true) == 0)
                                            {
                                                // Oky2OptionInfo.IsInput counts in IsAllOutputPins
                                                // only for the EV series.
                                                Settings.Oky2OptionInfo.IsInput = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PullLow", true) == 0)
                                            {
                                                Settings.Oky2OptionInfo.IsPullLow = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "LHB", true) == 0)
                                            {
                                                Settings.Oky2OptionInfo.DisLowLatch = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Edge", true) == 0)
                                            {
                                                Settings.Oky2OptionInfo.IsEdge = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Hold", true) == 0)
                                            {
                                                Settings.Oky2OptionInfo.IsHold = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Irretrigger", true) == 0)
                                            {
                                                Settings.Oky2OptionInfo.IsIrretrigger = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Fast", true) == 0)
                                            {
                                                Settings.Oky2OptionInfo.IsFast = bool.Parse(optAttr.Value);
                                            }
                                            #region Mode 1

                                            else if (string.Compare(optAttr.Name, "PageEdge", true) == 0)
                                            {
                                                Settings.Oky2OptionInfo.TriggerMode2.IsEdge = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PageHold", true) == 0)
                                            {
                                                Settings.Oky2OptionInfo.TriggerMode2.IsHold = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PageIrretrigger", true) == 0)
                                            {
                                                Settings.Oky2OptionInfo.TriggerMode2.IsIrretrigger = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PageFast", true) == 0)
                                            {
                                                Settings.Oky2OptionInfo.TriggerMode2.IsFast = bool.Parse(optAttr.Value);
                                            }
                                            #endregion

                                            else if (string.Compare(optAttr.Name, "Pause", true) == 0)
                                            {
                                                Settings.Oky2OptionInfo.DisPause = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Toggle", true) == 0)
                                            {
                                                Settings.Oky2OptionInfo.EnToggle = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "RepeatPlay", true) == 0)
                                            {
                                                Settings.Oky2OptionInfo.EnEdgeLoop = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "RepeatPlayStop", true) == 0)
                                            {
                                                Settings.Oky2OptionInfo.EnRepeatPlayStop = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "SQOFF", true) == 0)
                                            {
                                                Settings.Oky2OptionInfo.IsSqOff = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "CCIO", true) == 0)
                                            {
                                                Settings.Oky2OptionInfo.DisCc = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Random", true) == 0)
                                            {
                                                Settings.Oky2OptionInfo.EnRandom = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "LevelSequential", true) == 0)
                                            {
                                                Settings.Oky2OptionInfo.EnLevelSequential = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Reset", true) == 0)
                                            {
                                                Settings.Oky2OptionInfo.Reset = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PercentCC", true) == 0)
                                            {
                                                Settings.Oky2OptionInfo.PercentCc = int.Parse(optAttr.Value);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        #endregion

                        #region IO
                        // IO blocks are also children of the Setting element and are dispatched by
                        // name from IO3 to IO15. The pins accept different key sets, and any key a
                        // pin does not list is ignored.
                        XmlNodeList IONodeList = node.SelectNodes("IO");
                        foreach (XmlNode IONode in IONodeList)
                        {
                            foreach (XmlAttribute attr in IONode.Attributes)
                            {
                                // IO3 and IO4 take the most keys, including IO and both
                                // trigger-flag sets. IO3's IsInput is read by IsAllOutputPins and
                                // also decides whether Save writes the IO1 pin script.
                                if (string.Compare(attr.Name, "name", true) == 0 && string.Compare(attr.Value, "IO3", true) == 0)
                                {
                                    XmlNodeList optionNodeList = IONode.SelectNodes("Option");
                                    foreach (XmlNode optionNode in optionNodeList)
                                    {
                                        foreach (XmlAttribute optAttr in optionNode.Attributes)
                                        {
                                            if (string.Compare(optAttr.Name, "Output", true) == 0)
                                            {
                                                Settings.Io3.DisOutput = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Connected", true) == 0)
                                            {
                                                Settings.Io3.IsDrive = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "IO", true) == 0)
                                            {
                                                Settings.Io3.IsInput = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PullLow", true) == 0)
                                            {
                                                Settings.Io3.IsPullLow = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "LHB", true) == 0)
                                            {
                                                Settings.Io3.DisLowLatch = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "LowActive", true) == 0)
                                            {
                                                // LowActive is read for IO3 but not for IO4; Save
                                                // keeps the same difference.
                                                Settings.Io3.IsLowActive = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Edge", true) == 0)
                                            {
                                                Settings.Io3.IsEdge = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Hold", true) == 0)
                                            {
                                                Settings.Io3.IsHold = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Irretrigger", true) == 0)
                                            {
                                                Settings.Io3.IsIrretrigger = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Fast", true) == 0)
                                            {
                                                Settings.Io3.IsFast = bool.Parse(optAttr.Value);
                                            }
                                            #region Mode 1

                                            else if (string.Compare(optAttr.Name, "PageEdge", true) == 0)
                                            {
                                                Settings.Io3.TriggerMode2.IsEdge = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PageHold", true) == 0)
                                            {
                                                Settings.Io3.TriggerMode2.IsHold = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PageIrretrigger", true) == 0)
                                            {
                                                Settings.Io3.TriggerMode2.IsIrretrigger = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PageFast", true) == 0)
                                            {
                                                Settings.Io3.TriggerMode2.IsFast = bool.Parse(optAttr.Value);
                                            }
                                            #endregion

                                            else if (string.Compare(optAttr.Name, "CCIO", true) == 0)
                                            {
                                                Settings.Io3.DisCc = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PercentCC", true) == 0)
                                            {
                                                Settings.Io3.PercentCc = int.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PullLow2", true) == 0)
                                            {
                                                Settings.Io3.IsPullLow2 = bool.Parse(optAttr.Value);
                                            }
                                        }
                                    }
                                }
                                else if (string.Compare(attr.Name, "name", true) == 0 && string.Compare(attr.Value, "IO4", true) == 0)
                                {
                                    XmlNodeList optionNodeList = IONode.SelectNodes("Option");
                                    foreach (XmlNode optionNode in optionNodeList)
                                    {
                                        foreach (XmlAttribute optAttr in optionNode.Attributes)
                                        {
                                            if (string.Compare(optAttr.Name, "Output", true) == 0)
                                            {
                                                Settings.Io4.DisOutput = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Connected", true) == 0)
                                            {
                                                Settings.Io4.IsDrive = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "IO", true) == 0)
                                            {
                                                // Io4.IsInput decides in Save whether the IO2 pin
                                                // script is written. It also counts in
                                                // IsAllOutputPins for the 03A/03B/07A and EV
                                                // branches.
                                                Settings.Io4.IsInput = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PullLow", true) == 0)
                                            {
                                                Settings.Io4.IsPullLow = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "LHB", true) == 0)
                                            {
                                                Settings.Io4.DisLowLatch = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Edge", true) == 0)
                                            {
                                                Settings.Io4.IsEdge = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Hold", true) == 0)
                                            {
                                                Settings.Io4.IsHold = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Irretrigger", true) == 0)
                                            {
                                                Settings.Io4.IsIrretrigger = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Fast", true) == 0)
                                            {
                                                Settings.Io4.IsFast = bool.Parse(optAttr.Value);
                                            }
                                            #region Mode 1

                                            else if (string.Compare(optAttr.Name, "PageEdge", true) == 0)
                                            {
                                                Settings.Io4.TriggerMode2.IsEdge = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PageHold", true) == 0)
                                            {
                                                Settings.Io4.TriggerMode2.IsHold = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PageIrretrigger", true) == 0)
                                            {
                                                Settings.Io4.TriggerMode2.IsIrretrigger = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PageFast", true) == 0)
                                            {
                                                Settings.Io4.TriggerMode2.IsFast = bool.Parse(optAttr.Value);
                                            }
                                            #endregion

                                            else if (string.Compare(optAttr.Name, "CCIO", true) == 0)
                                            {
                                                Settings.Io4.DisCc = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PercentCC", true) == 0)
                                            {
                                                Settings.Io4.PercentCc = int.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PullLow2", true) == 0)
                                            {
                                                Settings.Io4.IsPullLow2 = bool.Parse(optAttr.Value);
                                            }
                                        }
                                    }
                                }
                                else if (string.Compare(attr.Name, "name", true) == 0 && string.Compare(attr.Value, "IO5", true) == 0)
                                {
                                    // IO5 has no IO or trigger keys but adds Mode, which fills
                                    // IsNormalMode. Save uses that flag to drop sentence groups
                                    // whose name contains Page1.
                                    XmlNodeList optionNodeList = IONode.SelectNodes("Option");
                                    foreach (XmlNode optionNode in optionNodeList)
                                    {
                                        foreach (XmlAttribute optAttr in optionNode.Attributes)
                                        {
                                            if (string.Compare(optAttr.Name, "Output", true) == 0)
                                            {
                                                Settings.Io5.DisOutput = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Connected", true) == 0)
                                            {
                                                Settings.Io5.IsDrive = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PullLow", true) == 0)
                                            {
                                                Settings.Io5.IsPullLow = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "LHB", true) == 0)
                                            {
                                                Settings.Io5.DisLowLatch = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Mode", true) == 0)
                                            {
                                                Settings.Io5.IsNormalMode = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "CCIO", true) == 0)
                                            {
                                                Settings.Io5.DisCc = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PercentCC", true) == 0)
                                            {
                                                // PercentCC for IO5 goes through int.Parse like
                                                // every other PercentCC key.
                                                Settings.Io5.PercentCc = int.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PullLow2", true) == 0)
                                            {
                                                Settings.Io5.IsPullLow2 = bool.Parse(optAttr.Value);
                                            }
                                        }
                                    }
                                }
                                else if (string.Compare(attr.Name, "name", true) == 0 && string.Compare(attr.Value, "IO6", true) == 0)
                                {
                                    // IO6 through IO15 each take only Output, Connected, CCIO and
                                    // PercentCC. Each name has its own block, so a value reaches
                                    // only the pin whose name matches.
                                    XmlNodeList optionNodeList = IONode.SelectNodes("Option");
                                    foreach (XmlNode optionNode in optionNodeList)
                                    {
                                        foreach (XmlAttribute optAttr in optionNode.Attributes)
                                        {
                                            if (string.Compare(optAttr.Name, "Output", true) == 0)
                                            {
                                                Settings.Io6.DisOutput = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Connected", true) == 0)
                                            {
                                                Settings.Io6.IsDrive = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "CCIO", true) == 0)
                                            {
                                                Settings.Io6.DisCc = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PercentCC", true) == 0)
                                            {
                                                Settings.Io6.PercentCc = int.Parse(optAttr.Value);
                                            }
                                        }
                                    }
                                }
                                else if (string.Compare(attr.Name, "name", true) == 0 && string.Compare(attr.Value, "IO7", true) == 0)
                                {
                                    XmlNodeList optionNodeList = IONode.SelectNodes("Option");
                                    foreach (XmlNode optionNode in optionNodeList)
                                    {
                                        foreach (XmlAttribute optAttr in optionNode.Attributes)
                                        {
                                            if (string.Compare(optAttr.Name, "Output", true) == 0)
                                            {
                                                Settings.Io7.DisOutput = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Connected", true) == 0)
                                            {
                                                Settings.Io7.IsDrive = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "CCIO", true) == 0)
                                            {
                                                Settings.Io7.DisCc = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PercentCC", true) == 0)
                                            {
                                                // Same four keys as IO6. A PercentCC that is not an
                                                // integer ends Load with false no matter which pin
                                                // carries it.
                                                Settings.Io7.PercentCc = int.Parse(optAttr.Value);
                                            }
                                        }
                                    }
                                }
                                else if (string.Compare(attr.Name, "name", true) == 0 && string.Compare(attr.Value, "IO8", true) == 0)
                                {
                                    XmlNodeList optionNodeList = IONode.SelectNodes("Option");
                                    foreach (XmlNode optionNode in optionNodeList)
                                    {
                                        foreach (XmlAttribute optAttr in optionNode.Attributes)
                                        {
                                            if (string.Compare(optAttr.Name, "Output", true) == 0)
                                            {
                                                Settings.Io8.DisOutput = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Connected", true) == 0)
                                            {
                                                Settings.Io8.IsDrive = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "CCIO", true) == 0)
                                            {
                                                Settings.Io8.DisCc = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PercentCC", true) == 0)
                                            {
                                                Settings.Io8.PercentCc = int.Parse(optAttr.Value);
                                            }
                                        }
                                    }
                                }
                                else if (string.Compare(attr.Name, "name", true) == 0 && string.Compare(attr.Value, "IO9", true) == 0)
                                {
                                    XmlNodeList optionNodeList = IONode.SelectNodes("Option");
                                    foreach (XmlNode optionNode in optionNodeList)
                                    {
                                        foreach (XmlAttribute optAttr in optionNode.Attributes)
                                        {
                                            if (string.Compare(optAttr.Name, "Output", true) == 0)
                                            {
                                                Settings.Io9.DisOutput = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Connected", true) == 0)
                                            {
                                                Settings.Io9.IsDrive = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "CCIO", true) == 0)
                                            {
                                                Settings.Io9.DisCc = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PercentCC", true) == 0)
                                            {
                                                Settings.Io9.PercentCc = int.Parse(optAttr.Value);
                                            }
                                        }
                                    }
                                }
                                else if (string.Compare(attr.Name, "name", true) == 0 && string.Compare(attr.Value, "IO10", true) == 0)
                                {
                                    XmlNodeList optionNodeList = IONode.SelectNodes("Option");
                                    foreach (XmlNode optionNode in optionNodeList)
                                    {
                                        foreach (XmlAttribute optAttr in optionNode.Attributes)
                                        {
                                            if (string.Compare(optAttr.Name, "Output", true) == 0)
                                            {
                                                Settings.Io10.DisOutput = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Connected", true) == 0)
                                            {
                                                Settings.Io10.IsDrive = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "CCIO", true) == 0)
                                            {
                                                Settings.Io10.DisCc = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PercentCC", true) == 0)
                                            {
                                                // IO10 through IO15 repeat the IO6 key set
                                                // unchanged; a new key for one of them must be added
                                                // to its own block here and in Save.
                                                Settings.Io10.PercentCc = int.Parse(optAttr.Value);
                                            }
                                        }
                                    }
                                }
                                else if (string.Compare(attr.Name, "name", true) == 0 && string.Compare(attr.Value, "IO11", true) == 0)
                                {
                                    XmlNodeList optionNodeList = IONode.SelectNodes("Option");
                                    foreach (XmlNode optionNode in optionNodeList)
                                    {
                                        foreach (XmlAttribute optAttr in optionNode.Attributes)
                                        {
                                            if (string.Compare(optAttr.Name, "Output", true) == 0)
                                            {
                                                Settings.Io11.DisOutput = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Connected", true) == 0)
                                            {
                                                Settings.Io11.IsDrive = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "CCIO", true) == 0)
                                            {
                                                Settings.Io11.DisCc = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PercentCC", true) == 0)
                                            {
                                                Settings.Io11.PercentCc = int.Parse(optAttr.Value);
                                            }
                                        }
                                    }
                                }
                                else if (string.Compare(attr.Name, "name", true) == 0 && string.Compare(attr.Value, "IO12", true) == 0)
                                {
                                    XmlNodeList optionNodeList = IONode.SelectNodes("Option");
                                    foreach (XmlNode optionNode in optionNodeList)
                                    {
                                        foreach (XmlAttribute optAttr in optionNode.Attributes)
                                        {
                                            if (string.Compare(optAttr.Name, "Output", true) == 0)
                                            {
                                                Settings.Io12.DisOutput = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Connected", true) == 0)
                                            {
                                                Settings.Io12.IsDrive = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "CCIO", true) == 0)
                                            {
                                                Settings.Io12.DisCc = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PercentCC", true) == 0)
                                            {
                                                Settings.Io12.PercentCc = int.Parse(optAttr.Value);
                                            }
                                        }
                                    }
                                }
                                else if (string.Compare(attr.Name, "name", true) == 0 && string.Compare(attr.Value, "IO13", true) == 0)
                                {
                                    XmlNodeList optionNodeList = IONode.SelectNodes("Option");
                                    foreach (XmlNode optionNode in optionNodeList)
                                    {
                                        foreach (XmlAttribute optAttr in optionNode.Attributes)
                                        {
                                            if (string.Compare(optAttr.Name, "Output", true) == 0)
                                            {
                                                Settings.Io13.DisOutput = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Connected", true) == 0)
                                            {
                                                Settings.Io13.IsDrive = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "CCIO", true) == 0)
                                            {
                                                Settings.Io13.DisCc = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PercentCC", true) == 0)
                                            {
                                                Settings.Io13.PercentCc = int.Parse(optAttr.Value);
                                            }
                                        }
                                    }
                                }
                                else if (string.Compare(attr.Name, "name", true) == 0 && string.Compare(attr.Value, "IO14", true) == 0)
                                {
                                    XmlNodeList optionNodeList = IONode.SelectNodes("Option");
                                    foreach (XmlNode optionNode in optionNodeList)
                                    {
                                        foreach (XmlAttribute optAttr in optionNode.Attributes)
                                        {
                                            if (string.Compare(optAttr.Name, "Output", true) == 0)
                                            {
                                                Settings.Io14.DisOutput = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Connected", true) == 0)
                                            {
                                                Settings.Io14.IsDrive = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "CCIO", true) == 0)
                                            {
                                                Settings.Io14.DisCc = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PercentCC", true) == 0)
                                            {
                                                Settings.Io14.PercentCc = int.Parse(optAttr.Value);
                                            }
                                        }
                                    }
                                }
                                else if (string.Compare(attr.Name, "name", true) == 0 && string.Compare(attr.Value, "IO15", true) == 0)
                                {
                                    XmlNodeList optionNodeList = IONode.SelectNodes("Option");
                                    foreach (XmlNode optionNode in optionNodeList)
                                    {
                                        foreach (XmlAttribute optAttr in optionNode.Attributes)
                                        {
                                            if (string.Compare(optAttr.Name, "Output", true) == 0)
                                            {
                                                Settings.Io15.DisOutput = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "Connected", true) == 0)
                                            {
                                                Settings.Io15.IsDrive = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "CCIO", true) == 0)
                                            {
                                                Settings.Io15.DisCc = bool.Parse(optAttr.Value);
                                            }
                                            else if (string.Compare(optAttr.Name, "PercentCC", true) == 0)
                                            {
                                                Settings.Io15.PercentCc = int.Parse(optAttr.Value);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                }


                //解析Section部分
                XmlNodeList sectionNodeList = rootNode.SelectNodes("SectionGroup");
                // Every SectionGroup under the root is read, and the sections from all groups end
                // up in one list.
                foreach (XmlNode sectionNode in sectionNodeList)
                {
                    sectionNode.SelectNodes("Section");
                    // Every child node of SectionGroup becomes a section, whatever its element
                    // name; Save writes only Section elements at this level.
                    foreach (XmlNode node in sectionNode.ChildNodes)
                    {
                        // A new section per element. Name and IsMute come from attributes, and
                        // everything else keeps DefaultSection's values.
                        Quaneno.Action.Core.ISection section = new Quaneno.Action.Core.DefaultSection();
                        foreach (XmlAttribute attr in node.Attributes)
                        {
                            if (string.Compare(attr.Name, "name", true) == 0)
                            {
                                section.Name = attr.Value;
                            }
                            else if (string.Compare(attr.Name, "IsMute", true) == 0)
                            {
                                // name and IsMute are the only section attributes read. IsMute
                                // must be True or False in any letter case, or bool.Parse throws.
                                section.IsMute = bool.Parse(attr.Value);
                            }
                        }

                        // Two levels are walked: the section's children (ChannelGroup in files
                        // Save writes) and then their children, each of which becomes a channel.
                        // The element names at both levels are not checked.
                        foreach (XmlNode parentChnNode in node.ChildNodes)
                        {
                            foreach (XmlNode channelNode in parentChnNode.ChildNodes)
                            {
                                Quaneno.Action.Core.IChannel channel = new Quaneno.Action.Core.DefaultChannel();
                                foreach (XmlAttribute attr in channelNode.Attributes)
                                {
                                    if (string.Compare(attr.Name, "name", true) == 0)
                                    {
                                        channel.Name = attr.Value;
                                    }
                                    else if (string.Compare(attr.Name, "enable", true) == 0)
                                    {
                                        // enable goes through bool.Parse, so a value other than
                                        // True or False ends Load with false.
                                        channel.Enable = bool.Parse(attr.Value);
                                    }
                                }

                                foreach (XmlNode nodeNode in channelNode.ChildNodes)
                                {
                                    Quaneno.Action.Core.INode descriptiveNode = new Quaneno.Action.Core.GeneralNode();
                                    // Only child elements named Node (case-insensitive) become
                                    // nodes; any other child is skipped.
                                    if (string.Compare(nodeNode.Name, "Node", true) == 0)
                                    {
                                        descriptiveNode = new Quaneno.Action.Core.GeneralNode();
                                        foreach (XmlAttribute attr in nodeNode.Attributes)
                                        {
                                            if (string.Compare(attr.Name, "type", true) == 0)
                                            {
                                                // type is parsed with Enum.Parse, so it must be a
                                                // NodeType member name with exact letter case, or a
                                                // number. Save writes the member name.
                                                descriptiveNode.Type = (Quaneno.Action.Core.NodeType)Enum.Parse(typeof(Quaneno.Action.Core.NodeType), attr.Value);
                                            }
                                            else if (string.Compare(attr.Name, "offset", true) == 0)
                                            {
                                                // offset fills Time and level fills Level, both
                                                // through float.Parse in the current culture. Save
                                                // writes them with ToString.
                                                descriptiveNode.Time = float.Parse(attr.Value);
                                            }
                                            else if (string.Compare(attr.Name, "level", true) == 0)
                                            {
                                                descriptiveNode.Level = float.Parse(attr.Value);
                                            }
                                        }
                                        // A negative time or level ends the whole load with false
                                        // right here, without going through the catch. Sections
                                        // already added stay in Sections, while pins, colours,
                                        // gamma and simulation data are not read at all.
                                        if (descriptiveNode.Time < 0 || descriptiveNode.Level < 0)
                                        {
                                            return false;
                                        }

                                        // Nodes keep file order; they are not sorted by time here.
                                        channel.Nodes.Add(descriptiveNode);
                                    }
                                }
                                #region v1.73 可以暂时没有有效Channel
                                // A channel element with no children at all gets a single node at
                                // time 0 and level 0, so it is never left empty. A channel whose
                                // children are all non-Node elements still ends up with no nodes.
                                if (!channelNode.HasChildNodes)
                                {
                                    Quaneno.Action.Core.INode descriptiveNode = new Quaneno.Action.Core.GeneralNode(0, 0);
                                    channel.Nodes.Add(descriptiveNode);
                                }
                                #endregion
                                // Channels are added in file order within their section.
                                section.Channels.Add(channel);
                            }
                        }

                        // Duplicate names are dropped: the first section with a given name
                        // (case-insensitive) is kept, and later ones are discarded along with
                        // their channels. This also skips names already in Sections from an
                        // earlier Load on the same instance.
                        if (!ContainsSection(section.Name))//禁止插入重复的Section
                        {
                            Sections.Add(section);
                        }
                    }
                }

                //解析Pin部分
                XmlNodeList pinNodeList = rootNode.SelectNodes("PinGroup");
                // PinGroup holds four nested levels, Pin, SentenceGroup, Sentence and Step, each
                // walked through ChildNodes without checking element names. Nesting depth alone
                // decides what each element becomes.
                foreach (XmlNode pinNode in pinNodeList)
                {
                    foreach (XmlNode node in pinNode.ChildNodes)
                    {
                        Quaneno.NorriTec.Core.IScript script = new Quaneno.NorriTec.Core.DefaultScript();
                        foreach (XmlAttribute attr in node.Attributes)
                        {
                            if (string.Compare(attr.Name, "name", true) == 0)
                            {
                                // Only the name attribute is read for a script; Save's IO1, IO2
                                // and POP filters compare against this name.
                                script.Name = attr.Value;
                            }
                        }

                        foreach (XmlNode groupNode in node.ChildNodes)
                        {
                            Quaneno.NorriTec.Core.ISentenceGroup group = new Quaneno.NorriTec.Core.DefaultSentenceGroup();
                            // SentenceGroup attributes are name, start and end. start and end are
                            // plain sentence names stored as text, not checked against the
                            // sentences read below.
                            foreach (XmlAttribute attr in groupNode.Attributes)
                            {
                                if (string.Compare(attr.Name, "name", true) == 0)
                                {
                                    group.Name = attr.Value;
                                }
                                else if (string.Compare(attr.Name, "start", true) == 0)
                                {
                                    group.StartSentenceName = attr.Value;
                                }
                                else if (string.Compare(attr.Name, "end", true) == 0)
                                {
                                    group.EndSentenceName = attr.Value;
                                }
                            }
                            {
                                // 1-based position of the sentence inside its group, used only as
                                // a fallback name. It counts every child of the group, whether
                                // named or not.
                                int sentenceIndex = 1;
                                foreach (XmlNode sentNode in groupNode.ChildNodes)
                                {
                                    Quaneno.NorriTec.Core.ISentence sentence = new Quaneno.NorriTec.Core.DefaultSentence();
                                    foreach (XmlAttribute attr in sentNode.Attributes)
                                    {//Sentence Name属性
                                        if (string.Compare(attr.Name, "name", true) == 0)
                                        {
                                            //防止要序列化的句子没有名字
                                            if (attr.Value != string.Empty && attr.Value != "")
                                            {
                                                sentence.Name = attr.Value;
                                            }
                                            //没有名字就用序号补回去
                                            else
                                            {
                                                sentence.Name = sentenceIndex.ToString();
                                            }
                                        }
                                    }

                                    // Each child of a sentence is one step, added with AddStep in
                                    // file order.
                                    foreach (XmlNode stepNode in sentNode.ChildNodes)
                                    {
                                        // Each step starts as a DefaultStep, so any attribute
                                        // missing from the file keeps DefaultStep's value.
                                        Quaneno.NorriTec.Core.IStep step = new Quaneno.NorriTec.Core.DefaultStep();
                                        foreach (XmlAttribute attr in stepNode.Attributes)
                                        {
                                            // sectionname is tested with its own if, outside the
                                            // else-if chain below. The outcome is the same, since
                                            // one attribute name can match only one key.
                                            if (string.Compare(attr.Name, "sectionname", true) == 0)
                                            {
                                                step.SectionName = attr.Value;
                                            }
                                            if (string.Compare(attr.Name, "isend", true) == 0)
                                            {
                                                step.IsEnd = bool.Parse(attr.Value);
                                            }
                                            else if (string.Compare(attr.Name, "ismute", true) == 0)
                                            {
                                                step.IsMute = bool.Parse(attr.Value);
                                            }
                                            else if (string.Compare(attr.Name, "mutelength", true) == 0)
                                            {
                                                // mutelength uses float.Parse in the current
                                                // culture; Save writes it with ToString.
                                                step.MuteLength = float.Parse(attr.Value);
                                            }
                                            else if (string.Compare(attr.Name, "playspeed", true) == 0)
                                            {
                                                // Save writes playspeed as the integer value of
                                                // Extension, and Enum.Parse accepts that numeric
                                                // form, so "2" becomes the member whose value is 2.
                                                step.Extension = (Quaneno.NorriTec.Core.Extensions)Enum.Parse(typeof(Quaneno.NorriTec.Core.Extensions), attr.Value);
                                            }
                                            else if (string.Compare(attr.Name, "enableOutput1", true) == 0)
                                            {
                                                // The enableOutputN keys map to fixed pin names: 1
                                                // to OKY, 2 to OKY2, 3 to IO1, 4 to IO2, and 5
                                                // through 15 to O3 through O13. The comparison
                                                // ignores case, so the lower-case enableoutputN keys
                                                // Save writes match. Save numbers the keys by their
                                                // position in EnableOutputs.Keys, so that position
                                                // decides which pin a saved flag comes back to.
                                                step.EnableOutputs[Core.PinNames.OKY.ToString()] = bool.Parse(attr.Value);
                                            }
                                            else if (string.Compare(attr.Name, "enableOutput2", true) == 0)
                                            {
                                                step.EnableOutputs[Core.PinNames.OKY2.ToString()] = bool.Parse(attr.Value);
                                            }
                                            else if (string.Compare(attr.Name, "enableOutput3", true) == 0)
                                            {
                                                step.EnableOutputs[Core.PinNames.IO1.ToString()] = bool.Parse(attr.Value);
                                            }
                                            else if (string.Compare(attr.Name, "enableOutput4", true) == 0)
                                            {
                                                step.EnableOutputs[Core.PinNames.IO2.ToString()] = bool.Parse(attr.Value);
                                            }
                                            else if (string.Compare(attr.Name, "enableOutput5", true) == 0)
                                            {
                                                step.EnableOutputs[Core.PinNames.O3.ToString()] = bool.Parse(attr.Value);
                                            }
                                            else if (string.Compare(attr.Name, "enableOutput6", true) == 0)
                                            {
                                                step.EnableOutputs[Core.PinNames.O4.ToString()] = bool.Parse(attr.Value);
                                            }
                                            else if (string.Compare(attr.Name, "enableOutput7", true) == 0)
                                            {
                                                step.EnableOutputs[Core.PinNames.O5.ToString()] = bool.Parse(attr.Value);
                                            }
                                            else if (string.Compare(attr.Name, "enableOutput8", true) == 0)
                                            {
                                                step.EnableOutputs[Core.PinNames.O6.ToString()] = bool.Parse(attr.Value);
                                            }
                                            else if (string.Compare(attr.Name, "enableOutput9", true) == 0)
                                            {
                                                step.EnableOutputs[Core.PinNames.O7.ToString()] = bool.Parse(attr.Value);
                                            }
                                            else if (string.Compare(attr.Name, "enableOutput10", true) == 0)
                                            {
                                                step.EnableOutputs[Core.PinNames.O8.ToString()] = bool.Parse(attr.Value);
                                            }
                                            else if (string.Compare(attr.Name, "enableOutput11", true) == 0)
                                            {
                                                step.EnableOutputs[Core.PinNames.O9.ToString()] = bool.Parse(attr.Value);
                                            }
                                            else if (string.Compare(attr.Name, "enableOutput12", true) == 0)
                                            {
                                                step.EnableOutputs[Core.PinNames.O10.ToString()] = bool.Parse(attr.Value);
                                            }
                                            else if (string.Compare(attr.Name, "enableOutput13", true) == 0)
                                            {
                                                step.EnableOutputs[Core.PinNames.O11.ToString()] = bool.Parse(attr.Value);
                                            }
                                            else if (string.Compare(attr.Name, "enableOutput14", true) == 0)
                                            {
                                                step.EnableOutputs[Core.PinNames.O12.ToString()] = bool.Parse(attr.Value);
                                            }
                                            else if (string.Compare(attr.Name, "enableOutput15", true) == 0)
                                            {
                                                step.EnableOutputs[Core.PinNames.O13.ToString()] = bool.Parse(attr.Value);
                                            }
                                        }
                                        sentence.AddStep(step);
                                    }
                                    group.Sentences.Add(sentence);
                                    // Incremented for every sentence element, named or not, so the
                                    // fallback names stay aligned with document order.
                                    sentenceIndex++;
                                }
                            }
                            // Groups keep file order within the script.
                            script.SentenceGroup.Add(group);
                        }
                        // A script is added only after all of its groups, sentences and steps have
                        // parsed. A failure part-way leaves it out and ends Load.
                        Pins.Add(script);
                    }
                }
                #endregion

                #region v1.8.0.895 swatch
                // Replaced with a new list rather than cleared. Colour settings from an earlier
                // Load are dropped, and any caller holding the old list keeps it unchanged.
                SectionQColorSettings = new List<QColorSettings>();
                XmlNodeList qColorList = rootNode.SelectNodes("QColor");
                foreach (XmlNode qColor in qColorList)
                {
                    XmlNodeList qColorSettingsList = qColor.SelectNodes("QColorSettings");
                    foreach (XmlNode qColorSettingsNode in qColorSettingsList)
                    {
                        // Each QColorSettings element makes one entry, added at the end of this
                        // block once its ratios, offsets, targets, marks and custom colours have
                        // been read.
                        QColorSettings qColorSettings = new QColorSettings();
                        foreach (XmlAttribute attr in qColorSettingsNode.Attributes)
                        {
                            if (string.Compare(attr.Name, "name", true) == 0)
                            {
                                qColorSettings.Name = attr.Value;
                            }                            
                            if (string.Compare(attr.Name, "length", true) == 0)
                            {
                                qColorSettings.Length = Convert.ToDouble(attr.Value);
                            }
                            else if (string.Compare(attr.Name, "loop", true) == 0)//v1.9.4
                            {
                                // loop is compared case-sensitively against exactly True and
                                // False, the two strings Save writes. Any other value, for example
                                // "true", leaves Loop at its default.
                                if (attr.Value == "True")
                                {
                                    qColorSettings.Loop = true;
                                }
                                else if (attr.Value == "False")
                                {
                                    qColorSettings.Loop = false;
                                }
                            }
                        }


                        XmlNodeList ratioNodeList = qColorSettingsNode.SelectNodes("Ratio");
                        // Ratio, Offset and Target are each read only when exactly one such child
                        // exists. With none, or with two or more, the defaults of Ratios, Offsets
                        // or Pins are kept.
                        if (ratioNodeList.Count == 1)
                        {
                            foreach (XmlAttribute rAttr in ratioNodeList[0].Attributes)
                            {
                                if (string.Compare(rAttr.Name, "red", true) == 0)
                                {
                                    qColorSettings.Ratios.RedRatio = Convert.ToDouble(rAttr.Value);
                                }
                                else if (string.Compare(rAttr.Name, "green", true) == 0)
                                {
                                    qColorSettings.Ratios.GreenRatio = Convert.ToDouble(rAttr.Value);
                                }
                                else if (string.Compare(rAttr.Name, "blue", true) == 0)
                                {
                                    qColorSettings.Ratios.BlueRatio = Convert.ToDouble(rAttr.Value);
                                }
                            }
                        }


                        XmlNodeList offsetNodeList = qColorSettingsNode.SelectNodes("Offset");
                        if (offsetNodeList.Count == 1)
                        {
                            foreach (XmlAttribute oAttr in offsetNodeList[0].Attributes)
                            {
                                if (string.Compare(oAttr.Name, "red", true) == 0)
                                {
                                    qColorSettings.Offsets.RedOffset = Convert.ToDouble(oAttr.Value);
                                }
                                else if (string.Compare(oAttr.Name, "green", true) == 0)
                                {
                                    qColorSettings.Offsets.GreenOffset = Convert.ToDouble(oAttr.Value);
                                }
                                else if (string.Compare(oAttr.Name, "blue", true) == 0)
                                {
                                    qColorSettings.Offsets.BlueOffset = Convert.ToDouble(oAttr.Value);
                                }
                            }
                        }


                        // Target holds pin names as text for the red, green and blue channels;
                        // they are stored without being checked against Pins.
                        XmlNodeList pinsNodeList = qColorSettingsNode.SelectNodes("Target");
                        if (pinsNodeList.Count == 1)
                        {
                            foreach (XmlAttribute pAttr in pinsNodeList[0].Attributes)
                            {
                                if (string.Compare(pAttr.Name, "red", true) == 0)
                                {
                                    qColorSettings.Pins.RedPin = pAttr.Value;
                                }
                                else if (string.Compare(pAttr.Name, "green", true) == 0)
                                {
                                    qColorSettings.Pins.GreenPin = pAttr.Value;
                                }
                                else if (string.Compare(pAttr.Name, "blue", true) == 0)
                                {
                                    qColorSettings.Pins.BluePin = pAttr.Value;
                                }
                            }
                        }


                        // MarkGroup children named Mark become mark items; other children are
                        // skipped.
                        XmlNodeList markGroupNodeList = qColorSettingsNode.SelectNodes("MarkGroup");
                        foreach (XmlNode markGroupNode in markGroupNodeList)
                        {
                            foreach (XmlNode markNode in markGroupNode)
                            {
                                if (string.Compare(markNode.Name, "Mark", true) == 0)
                                {
                                    // Every mark is created as a HexagonColorMark, so a mark saved
                                    // from another IColorMark type comes back as this one.
                                    Quaneno.Action.Gui.ActionComponent.ColorPreviewBar.IColorMark markItem = new Quaneno.Action.Gui.ActionComponent.ColorPreviewBar.HexagonColorMark();
                                    foreach (XmlAttribute attr in markNode.Attributes)
                                    {
                                        if (string.Compare(attr.Name, "id", true) == 0)
                                        {
                                            markItem.ID = attr.Value;
                                        }
                                        else if (string.Compare(attr.Name, "type", true) == 0)
                                        {
                                            // The type switch is case-sensitive and handles
                                            // exactly the three names Save writes. Any other value
                                            // leaves the mark's default type.
                                            switch (attr.Value)
                                            {
                                                case "NoChange":
                                                    markItem.Type = Quaneno.Action.Gui.ActionComponent.ColorPreviewBar.ColorMarkType.NoChange;
                                                    break;
                                                case "GradualChange":
                                                    markItem.Type = Quaneno.Action.Gui.ActionComponent.ColorPreviewBar.ColorMarkType.GradualChange;
                                                    break;
                                                case "OnRoute":
                                                    markItem.Type = Quaneno.Action.Gui.ActionComponent.ColorPreviewBar.ColorMarkType.OnRoute;
                                                    break;
                                            }
                                        }
                                        else if (string.Compare(attr.Name, "offset", true) == 0)
                                        {
                                            markItem.Offset = Convert.ToDouble(attr.Value);
                                        }
                                    }

                                    // A Mark may hold several Color children; each one overwrites
                                    // markItem.Color, so the last wins. Missing channels default
                                    // to 0, so a Color with only red="255" gives (255, 0, 0).
                                    XmlNodeList colorNodeList = markNode.SelectNodes("Color");
                                    foreach (XmlNode colorNode in colorNodeList)
                                    {
                                        int red = 0;
                                        int green = 0;
                                        int blue = 0;
                                        foreach (XmlAttribute attr in colorNode.Attributes)
                                        {
                                            if (string.Compare(attr.Name, "red", true) == 0)
                                            {
                                                // Convert.ToInt32 throws on a value such as "12.5",
                                                // which ends Load with false.
                                                red = Convert.ToInt32(attr.Value);
                                            }
                                            else if (string.Compare(attr.Name, "green", true) == 0)
                                            {
                                                green = Convert.ToInt32(attr.Value);
                                            }
                                            else if (string.Compare(attr.Name, "blue", true) == 0)
                                            {
                                                blue = Convert.ToInt32(attr.Value);
                                            }
                                        }
                                        // FromArgb with three values gives an opaque colour and
                                        // throws for any channel outside 0..255, which makes Load
                                        // return false. Save writes only R, G and B, so alpha is
                                        // never kept.
                                        markItem.Color = Color.FromArgb(red, green, blue);
                                    }
                                    qColorSettings.Marks.Add(markItem);
                                }
                            }
                        }

                        XmlNodeList customColorsNodeList = qColorSettingsNode.SelectNodes("CustomColors");
                        foreach (XmlNode customColorsNode in customColorsNodeList)
                        {
                            // Only children named Color become custom colours; their order in the
                            // file is the order of CustomColors.
                            foreach (XmlNode colorNode in customColorsNode)
                            {
                                if (string.Compare(colorNode.Name, "Color", true) == 0)
                                {
                                    int red = 0;
                                    int green = 0;
                                    int blue = 0;
                                    Color customColor;
                                    foreach (XmlAttribute attr in colorNode.Attributes)
                                    {
                                        if (string.Compare(attr.Name, "red", true) == 0)
                                        {
                                            red = Convert.ToInt32(attr.Value);
                                        }
                                        else if (string.Compare(attr.Name, "green", true) == 0)
                                        {
                                            green = Convert.ToInt32(attr.Value);
                                        }
                                        else if (string.Compare(attr.Name, "blue", true) == 0)
                                        {
                                            blue = Convert.ToInt32(attr.Value);
                                        }
                                    }
                                    // All three channels at -1 is the marker Save writes for
                                    // Color.Empty, so such an entry is restored as Color.Empty. A
                                    // partial -1, for example (-1, 0, 0), goes to FromArgb, which
                                    // throws.
                                    if (red == -1 && green == -1 && blue == -1)
                                    {
                                        customColor = Color.Empty;
                                    }
                                    else
                                    {
                                        customColor = Color.FromArgb(red, green, blue);
                                    }
                                    // Custom colours keep their file order, empty slots included.
                                    qColorSettings.CustomColors.Add(customColor);
                                }
                            }
                        }
                        SectionQColorSettings.Add(qColorSettings);
                    }
                }
                #endregion

                #region v1.8.0.909
                //清空控制点曲线值
                GammaAdjustSettings.GammaAdjustCurves.Clear();
                //循环添加控制点
                XmlNodeList GammaAdjustNodeList = rootNode.SelectNodes("GammaAdjust");
                // The curves were cleared just before, so after Load only the curves in this file
                // remain. Every child of a GammaAdjust element is taken as a pin curve, whatever
                // its element name.
                foreach (XmlNode GammaAdjust in GammaAdjustNodeList)
                {
                    foreach (XmlNode Pin in GammaAdjust)
                    {
                        //pin节点
                        Quaneno.Action.Gui.ActionComponent.Dialog.GammaAdjustCurve gammaAdjustCurve = new Quaneno.Action.Gui.ActionComponent.Dialog.GammaAdjustCurve();
                        // Name and Text are matched case-insensitively against the Name and Text
                        // keys Save writes.
                        foreach (XmlAttribute attr in Pin.Attributes)
                        {
                            //获取Pin脚标志
                            if (string.Compare(attr.Name, "Name", true) == 0)
                            {
                                gammaAdjustCurve.Name = attr.Value;
                            }
                            //获取曲线名称
                            if (string.Compare(attr.Name, "Text", true) == 0)
                            {
                                gammaAdjustCurve.Text = attr.Value;
                            }
                        }
                        //添加曲线
                        Quaneno.Action.Core.ICurve curve = new Quaneno.Action.Core.PathCurve();
                        // Every curve is built as a new PathCurve, whatever the file held. Its
                        // dots are gathered in a list and assigned once, after the loop.
                        gammaAdjustCurve.Curve = curve;
                        //添加控制点集合
                        List<Quaneno.Action.Core.IDot> pathDots = new List<Quaneno.Action.Core.IDot>();

                        // Only children named Dot become points, in file order. Save derives each
                        // dot's Type from its position, so Type is not read back here.
                        foreach (XmlNode Dot in Pin)
                        {
                            //dot节点
                            if (string.Compare(Dot.Name, "Dot", true) == 0)
                            {
                                // X and Y start at 0, so a Dot with only X="0.5" becomes (0.5, 0).
                                double X = 0;
                                double Y = 0;
                                foreach (XmlAttribute attr in Dot.Attributes)
                                {
                                    //获取x坐标
                                    if (string.Compare(attr.Name, "X", true) == 0)
                                    {
                                        X = Convert.ToDouble(attr.Value);
                                    }
                                    else if (string.Compare(attr.Name, "Y", true) == 0)
                                    {
                                        //获取y坐标
                                        Y = Convert.ToDouble(attr.Value);
                                    }
                                }
                                // The point is built from X and Y in that order, matching Save,
                                // which writes Abscissa as X and Ordinate as Y.
                                Quaneno.Action.Core.IDot bezierDotMark = new Quaneno.Action.Core.Dot(X, Y);
                                pathDots.Add(bezierDotMark);
                            }
                        }
                        // Assigned after all dots are read; if a conversion fails part-way, this
                        // curve never reaches GammaAdjustCurves.
                        curve.PathDots = pathDots;
                        GammaAdjustSettings.GammaAdjustCurves.Add(gammaAdjustCurve);
                    }
                }

                //循环添加系统设置
                SimulationSettings.Pins.Clear();
                // Simulation pins were cleared just before. Each child of each Simulation element
                // then becomes one PinSimulationSetting, whatever its element name.
                XmlNodeList SimulationList = rootNode.SelectNodes("Simulation");
                foreach (XmlNode Simulation in SimulationList)
                {
                    foreach (XmlNode Pin in Simulation)
                    {
                        //pin节点
                        Quaneno.NorriTec.Gui.SettingsGridViewControl.PinSimulationSetting pinSimulation = new Quaneno.NorriTec.Gui.SettingsGridViewControl.PinSimulationSetting();
                        foreach (XmlAttribute attr in Pin.Attributes)
                        {
                            //获取Pin脚标志
                            if (string.Compare(attr.Name, "Name", true) == 0)
                            {
                                pinSimulation.Name = attr.Value;
                            }
                            //获取标志名
                            if (string.Compare(attr.Name, "Text", true) == 0)
                            {
                                pinSimulation.Text = attr.Value;
                            }
                            //获取颜色选项
                            if (string.Compare(attr.Name, "Color", true) == 0)
                            {
                                // The Color switch is case-sensitive on red, green and blue, the
                                // strings Save writes. Anything else, including the empty string
                                // Save writes for an unmatched colour, leaves the default Color.
                                switch (attr.Value)
                                {
                                    case "red"://红色选项
                                        pinSimulation.Color = Quaneno.NorriTec.Gui.SettingsGridViewControl.SimulationColor.Red;
                                        break;
                                    case "green"://绿色选项
                                        pinSimulation.Color = Quaneno.NorriTec.Gui.SettingsGridViewControl.SimulationColor.Green;
                                        break;
                                    case "blue"://蓝色选项
                                        pinSimulation.Color = Quaneno.NorriTec.Gui.SettingsGridViewControl.SimulationColor.Blue;
                                        break;
                                }
                            }
                            //关联rgb属性
                            if (string.Compare(attr.Name, "RgbGroup", true) == 0)
                            {
                                // RgbGroup is kept as text; it is not checked against the QColor
                                // Target pins.
                                pinSimulation.RGBGroup = attr.Value;
                            }
                        }
                        // Settings are added in file order, with no duplicate check on Name.
                        SimulationSettings.Pins.Add(pinSimulation);
                    }
                }
                #endregion
            }
            catch
            {
                // All failures end here as false, with no detail. Partly loaded data is not rolled
                // back.
                return false;
            }

            // Reached only when the product check passed, no node had a negative time or level,
            // and every block parsed.
            return true;
        }

        public void Save()
        {
            // Save has no try/catch, so a bad FilePath or an I/O error reaches the caller as an
            // exception.
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            // Four-space indentation. Load does not preserve whitespace, so the layout has no
            // effect when reading.
            xmlWriterSettings.Indent = true;
            xmlWriterSettings.IndentChars = "    ";
            // Created from FilePath, replacing any existing file. An empty FilePath, as left by
            // the constructor or Dispose, makes this call throw.
            XmlWriter ny1Writer = XmlWriter.Create(FilePath, xmlWriterSettings);
            // Project stays open through all the blocks below and is closed by Close at the end,
            // which finishes any element still open.
            ny1Writer.WriteStartElement("Project");

            #region Write file attributes.
            string fileVersion = projectVersion.ToString("F2");
            ny1Writer.WriteAttributeString("version", fileVersion);
            // product is what Load checks first; writing ProductName here is what lets this file
            // load again.
            ny1Writer.WriteAttributeString("product", ProductName);
            // productversion follows version, so when Load sees both it keeps this value.
            ny1Writer.WriteAttributeString("productversion", ProductVersion);
            ny1Writer.WriteStartAttribute("xsi", "noNamespaceSchemaLocation");
            ny1Writer.WriteString("project.xsd");
            ny1Writer.WriteEndAttribute();

            #region Write Information
            // One InformationGroup with four Information entries, each writing name before Text,
            // the order Load relies on.
            ny1Writer.WriteStartElement("InformationGroup");
            ny1Writer.WriteStartElement("Information");
            ny1Writer.WriteAttributeString("name", "IcName");
            // IcName is written as its member name, which Enum.Parse in Load turns back into the
            // same value.
            ny1Writer.WriteAttributeString("Text", IcName.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Information");
            ny1Writer.WriteAttributeString("name", "Client");
            // Text values are escaped by XmlWriter, so characters such as < or & round-trip. A
            // null field is written as an empty attribute and comes back from Load as an empty
            // string.
            ny1Writer.WriteAttributeString("Text", Informations.Client);
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Information");
            ny1Writer.WriteAttributeString("name", "ProjectNo");
            ny1Writer.WriteAttributeString("Text", Informations.ProjectNo);
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Information");
            ny1Writer.WriteAttributeString("name", "Description");
            ny1Writer.WriteAttributeString("Text", Informations.Description);
            ny1Writer.WriteEndElement();
            ny1Writer.WriteEndElement();
            #endregion

            #region Write Setting
            ny1Writer.WriteStartElement("SettingGroup");

            // Setting carries every global option as an attribute, with the OKY and IO child
            // blocks below it. Load expects them all inside this one element.
            ny1Writer.WriteStartElement("Setting");
            // bool.ToString gives True or False, which bool.Parse in Load reads back.
            ny1Writer.WriteAttributeString("PowerOnOkySentence1", Settings.EnPowerOnOkySentence1.ToString());
            ny1Writer.WriteAttributeString("PowerOnRepeat", Settings.EnPowerOnRepeat.ToString());
            ny1Writer.WriteAttributeString("PowerOnRepeatForOKY1", Settings.EnPowerOnForOky1.ToString());
            ny1Writer.WriteAttributeString("Oky1StopFun", Settings.EnOky1StopFun.ToString());
            ny1Writer.WriteAttributeString("PowerOnPlay", Settings.EnPowerOnPlay.ToString());
            ny1Writer.WriteAttributeString("PowerOnLoop", Settings.EnPowerOnLoop.ToString());
            ny1Writer.WriteAttributeString("HoldSqClk", Settings.IsHoldSqClk.ToString());
            ny1Writer.WriteAttributeString("CCB", Settings.DisCc.ToString());
            ny1Writer.WriteAttributeString("LongStop", Settings.DisLongStop.ToString());
            ny1Writer.WriteAttributeString("IO2PlaySelect1", Settings.EnPopLevelSequential.ToString());
            ny1Writer.WriteAttributeString("IO1PlaySelect2", Settings.EnIo1Ps2.ToString());
            ny1Writer.WriteAttributeString("StrongReset", Settings.IsStrongReset.ToString());
            // EnLowVoltageReset carries DisLowVoltageReset, the same pairing Load uses.
            ny1Writer.WriteAttributeString("EnLowVoltageReset", Settings.DisLowVoltageReset.ToString());
            // Integer options use ToString with no format, so 3 is written as 3 and int.Parse
            // reads it back.
            ny1Writer.WriteAttributeString("LowVoltageReset", Settings.LowVoltageReset.ToString());
            ny1Writer.WriteAttributeString("PlayPopSentence", Settings.IsPlayPopSentence.ToString());
            ny1Writer.WriteAttributeString("HalfFrequence", Settings.DisHalfFrequence.ToString());
            ny1Writer.WriteAttributeString("VddVoltage", Settings.VddVoltageIndex.ToString());
            ny1Writer.WriteAttributeString("PolPlusLoopOnOff", Settings.PolPlusLoopOnOff.ToString());
            ny1Writer.WriteAttributeString("CurrentTrim", Settings.CurrentTrim.ToString());
            ny1Writer.WriteAttributeString("CurrentTrimOption", Settings.EnRegister.ToString());
            ny1Writer.WriteAttributeString("CurrentTrimModule", Settings.EnBjt.ToString());
            #region v1.7.0
            ny1Writer.WriteAttributeString("PopTogglePause", Settings.EnPopTogglePause.ToString());
            ny1Writer.WriteAttributeString("LightDimming", Settings.EnLightDimming.ToString());
            #endregion
            #region v1.72.0（TI03A64芯片专用）
            // Written for every chip series, like VoutTrim and Uvlo below, so files from Save
            // always carry these three keys.
            ny1Writer.WriteAttributeString("ConstantCurrent", Settings.ConstantCurrentIndex.ToString());
            #endregion

            #region 190910
            ny1Writer.WriteAttributeString("VoutTrim", Settings.VoutTrimIndex.ToString());
            #endregion

            #region v1.75.3.1680
            ny1Writer.WriteAttributeString("Uvlo", Settings.EnableUvlo.ToString());
            #endregion
            #region OKY
            // One OKY block per pin, with each option in its own Option element. Load reads every
            // attribute of every Option, so this one-attribute-per-element shape is a choice of
            // Save rather than a need of Load.
            ny1Writer.WriteStartElement("OKY");
            // name is the only thing Load uses to tell OKY1 from OKY2, compared
            // case-insensitively.
            ny1Writer.WriteAttributeString("name", "OKY1");

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Output", Settings.Oky1OptionInfo.DisOutput.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Connected", Settings.Oky1OptionInfo.IsDrive.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("IO", Settings.Oky1OptionInfo.IsInput.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PullLow", Settings.Oky1OptionInfo.IsPullLow.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("LHB", Settings.Oky1OptionInfo.DisLowLatch.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("LowActive", Settings.Oky1OptionInfo.IsLowActive.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            // OnlyInput carries IsOnlyOky2 and is written for OKY1 only.
            ny1Writer.WriteAttributeString("OnlyInput", Settings.Oky1OptionInfo.IsOnlyOky2.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Edge", Settings.Oky1OptionInfo.IsEdge.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Hold", Settings.Oky1OptionInfo.IsHold.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Irretrigger", Settings.Oky1OptionInfo.IsIrretrigger.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Fast", Settings.Oky1OptionInfo.IsFast.ToString());
            ny1Writer.WriteEndElement();

            #region Mode 2

            // Page-prefixed options write TriggerMode2's flags next to the plain trigger flags of
            // the same pin.
            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PageEdge", Settings.Oky1OptionInfo.TriggerMode2.IsEdge.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PageHold", Settings.Oky1OptionInfo.TriggerMode2.IsHold.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PageIrretrigger", Settings.Oky1OptionInfo.TriggerMode2.IsIrretrigger.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PageFast", Settings.Oky1OptionInfo.TriggerMode2.IsFast.ToString());
            ny1Writer.WriteEndElement();
            #endregion

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Pause", Settings.Oky1OptionInfo.DisPause.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Toggle", Settings.Oky1OptionInfo.EnToggle.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("RepeatPlay", Settings.Oky1OptionInfo.EnEdgeLoop.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("RepeatPlayStop", Settings.Oky1OptionInfo.EnRepeatPlayStop.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("SQOFF", Settings.Oky1OptionInfo.IsSqOff.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("CCIO", Settings.Oky1OptionInfo.DisCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Random", Settings.Oky1OptionInfo.EnRandom.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("LevelSequential", Settings.Oky1OptionInfo.EnLevelSequential.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Reset", Settings.Oky1OptionInfo.Reset.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PercentCC", Settings.Oky1OptionInfo.PercentCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PullLow2", Settings.Oky1OptionInfo.IsPullLow2.ToString());
            ny1Writer.WriteEndElement();

            // Closes the OKY1 block before OKY2 begins; both blocks stay inside Setting.
            ny1Writer.WriteEndElement();

            // OKY2 block: the OKY1 keys minus LowActive, OnlyInput and PullLow2, matching what
            // Load accepts for OKY2.
            ny1Writer.WriteStartElement("OKY");
            ny1Writer.WriteAttributeString("name", "OKY2");

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Output", Settings.Oky2OptionInfo.DisOutput.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Connected", Settings.Oky2OptionInfo.IsDrive.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("IO", Settings.Oky2OptionInfo.IsInput.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PullLow", Settings.Oky2OptionInfo.IsPullLow.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("LHB", Settings.Oky2OptionInfo.DisLowLatch.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Edge", Settings.Oky2OptionInfo.IsEdge.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Hold", Settings.Oky2OptionInfo.IsHold.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Irretrigger", Settings.Oky2OptionInfo.IsIrretrigger.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Fast", Settings.Oky2OptionInfo.IsFast.ToString());
            ny1Writer.WriteEndElement();

            #region Mode 2

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PageEdge", Settings.Oky2OptionInfo.TriggerMode2.IsEdge.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PageHold", Settings.Oky2OptionInfo.TriggerMode2.IsHold.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PageIrretrigger", Settings.Oky2OptionInfo.TriggerMode2.IsIrretrigger.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PageFast", Settings.Oky2OptionInfo.TriggerMode2.IsFast.ToString());
            ny1Writer.WriteEndElement();
            #endregion

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Pause", Settings.Oky2OptionInfo.DisPause.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Toggle", Settings.Oky2OptionInfo.EnToggle.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("RepeatPlay", Settings.Oky2OptionInfo.EnEdgeLoop.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("RepeatPlayStop", Settings.Oky2OptionInfo.EnRepeatPlayStop.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("SQOFF", Settings.Oky2OptionInfo.IsSqOff.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("CCIO", Settings.Oky2OptionInfo.DisCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Random", Settings.Oky2OptionInfo.EnRandom.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("LevelSequential", Settings.Oky2OptionInfo.EnLevelSequential.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Reset", Settings.Oky2OptionInfo.Reset.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PercentCC", Settings.Oky2OptionInfo.PercentCc.ToString());
            ny1Writer.WriteEndElement();


            ny1Writer.WriteEndElement();
            #endregion

            #region IO
            // IO blocks are written for IO3 through IO15 in order, each with the option set Load
            // reads for that name.
            ny1Writer.WriteStartElement("IO");
            ny1Writer.WriteAttributeString("name", "IO3");

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Output", Settings.Io3.DisOutput.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Connected", Settings.Io3.IsDrive.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            // IO3's IsInput also decides, in the pin block further down, whether the IO1 pin
            // script is saved.
            ny1Writer.WriteAttributeString("IO", Settings.Io3.IsInput.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PullLow", Settings.Io3.IsPullLow.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("LHB", Settings.Io3.DisLowLatch.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("LowActive", Settings.Io3.IsLowActive.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Edge", Settings.Io3.IsEdge.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Hold", Settings.Io3.IsHold.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Irretrigger", Settings.Io3.IsIrretrigger.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Fast", Settings.Io3.IsFast.ToString());
            ny1Writer.WriteEndElement();

            #region Mode 2

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PageEdge", Settings.Io3.TriggerMode2.IsEdge.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PageHold", Settings.Io3.TriggerMode2.IsHold.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PageIrretrigger", Settings.Io3.TriggerMode2.IsIrretrigger.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PageFast", Settings.Io3.TriggerMode2.IsFast.ToString());
            ny1Writer.WriteEndElement();
            #endregion

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("CCIO", Settings.Io3.DisCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PercentCC", Settings.Io3.PercentCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PullLow2", Settings.Io3.IsPullLow2.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteEndElement();


            ny1Writer.WriteStartElement("IO");
            ny1Writer.WriteAttributeString("name", "IO4");

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Output", Settings.Io4.DisOutput.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Connected", Settings.Io4.IsDrive.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            // Io4.IsInput likewise controls whether the IO2 pin script is saved.
            ny1Writer.WriteAttributeString("IO", Settings.Io4.IsInput.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PullLow", Settings.Io4.IsPullLow.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("LHB", Settings.Io4.DisLowLatch.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Edge", Settings.Io4.IsEdge.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Hold", Settings.Io4.IsHold.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Irretrigger", Settings.Io4.IsIrretrigger.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Fast", Settings.Io4.IsFast.ToString());
            ny1Writer.WriteEndElement();

            #region Mode 2

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PageEdge", Settings.Io4.TriggerMode2.IsEdge.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PageHold", Settings.Io4.TriggerMode2.IsHold.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PageIrretrigger", Settings.Io4.TriggerMode2.IsIrretrigger.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PageFast", Settings.Io4.TriggerMode2.IsFast.ToString());
            ny1Writer.WriteEndElement();
            #endregion

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("CCIO", Settings.Io4.DisCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PercentCC", Settings.Io4.PercentCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PullLow2", Settings.Io4.IsPullLow2.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteEndElement();


            ny1Writer.WriteStartElement("IO");
            // IO5 has no IO or trigger options; it carries Mode instead.
            ny1Writer.WriteAttributeString("name", "IO5");

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Output", Settings.Io5.DisOutput.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Connected", Settings.Io5.IsDrive.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PullLow", Settings.Io5.IsPullLow.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("LHB", Settings.Io5.DisLowLatch.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            // Mode carries IsNormalMode, which also filters Page1 sentence groups in the pin
            // block.
            ny1Writer.WriteAttributeString("Mode", Settings.Io5.IsNormalMode.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("CCIO", Settings.Io5.DisCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PercentCC", Settings.Io5.PercentCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PullLow2", Settings.Io5.IsPullLow2.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteEndElement();


            ny1Writer.WriteStartElement("IO");
            ny1Writer.WriteAttributeString("name", "IO6");

            // IO6 through IO15 share the same four options: Output, Connected, CCIO and PercentCC.
            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Output", Settings.Io6.DisOutput.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Connected", Settings.Io6.IsDrive.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("CCIO", Settings.Io6.DisCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PercentCC", Settings.Io6.PercentCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteEndElement();


            ny1Writer.WriteStartElement("IO");
            ny1Writer.WriteAttributeString("name", "IO7");

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Output", Settings.Io7.DisOutput.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Connected", Settings.Io7.IsDrive.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("CCIO", Settings.Io7.DisCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PercentCC", Settings.Io7.PercentCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteEndElement();


            ny1Writer.WriteStartElement("IO");
            ny1Writer.WriteAttributeString("name", "IO8");

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Output", Settings.Io8.DisOutput.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Connected", Settings.Io8.IsDrive.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("CCIO", Settings.Io8.DisCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PercentCC", Settings.Io8.PercentCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteEndElement();


            ny1Writer.WriteStartElement("IO");
            ny1Writer.WriteAttributeString("name", "IO9");

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Output", Settings.Io9.DisOutput.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Connected", Settings.Io9.IsDrive.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("CCIO", Settings.Io9.DisCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PercentCC", Settings.Io9.PercentCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteEndElement();


            ny1Writer.WriteStartElement("IO");
            ny1Writer.WriteAttributeString("name", "IO10");

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Output", Settings.Io10.DisOutput.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Connected", Settings.Io10.IsDrive.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("CCIO", Settings.Io10.DisCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PercentCC", Settings.Io10.PercentCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteEndElement();


            ny1Writer.WriteStartElement("IO");
            ny1Writer.WriteAttributeString("name", "IO11");

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Output", Settings.Io11.DisOutput.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Connected", Settings.Io11.IsDrive.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("CCIO", Settings.Io11.DisCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PercentCC", Settings.Io11.PercentCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteEndElement();


            ny1Writer.WriteStartElement("IO");
            ny1Writer.WriteAttributeString("name", "IO12");

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Output", Settings.Io12.DisOutput.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Connected", Settings.Io12.IsDrive.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("CCIO", Settings.Io12.DisCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PercentCC", Settings.Io12.PercentCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteEndElement();


            ny1Writer.WriteStartElement("IO");
            ny1Writer.WriteAttributeString("name", "IO13");

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Output", Settings.Io13.DisOutput.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Connected", Settings.Io13.IsDrive.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("CCIO", Settings.Io13.DisCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PercentCC", Settings.Io13.PercentCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteEndElement();


            ny1Writer.WriteStartElement("IO");
            ny1Writer.WriteAttributeString("name", "IO14");

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Output", Settings.Io14.DisOutput.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Connected", Settings.Io14.IsDrive.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("CCIO", Settings.Io14.DisCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PercentCC", Settings.Io14.PercentCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteEndElement();


            ny1Writer.WriteStartElement("IO");
            ny1Writer.WriteAttributeString("name", "IO15");

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Output", Settings.Io15.DisOutput.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("Connected", Settings.Io15.IsDrive.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("CCIO", Settings.Io15.DisCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteStartElement("Option");
            ny1Writer.WriteAttributeString("PercentCC", Settings.Io15.PercentCc.ToString());
            ny1Writer.WriteEndElement();

            ny1Writer.WriteEndElement();
            #endregion
            // Closes Setting, which holds every OKY and IO block.
            ny1Writer.WriteEndElement();
            // Closes SettingGroup, which holds a single Setting.
            ny1Writer.WriteEndElement();
            #endregion
            #endregion
            
            #region Write section
            // Sections are written in list order as Section, ChannelGroup, Channel and Node, the
            // nesting depth Load walks when reading them back.
            ny1Writer.WriteStartElement("SectionGroup");
            foreach (Quaneno.Action.Core.ISection section in Sections)
            {
                ny1Writer.WriteStartElement("Section");
                //保存Section名
                ny1Writer.WriteAttributeString("name", section.Name);
                // IsMute is written as True or False and read back with bool.Parse.
                ny1Writer.WriteAttributeString("IsMute", section.IsMute.ToString());
                
                // ChannelGroup sits between Section and Channel, and Load passes through this
                // level without looking at its name. If it were dropped, Load would take each
                // Channel as the group and each Node as a channel, giving unnamed channels that
                // each hold a single 0, 0 node.
                ny1Writer.WriteStartElement("ChannelGroup");
                foreach (Quaneno.Action.Core.IChannel channel in section.Channels)
                {
                    ny1Writer.WriteStartElement("Channel");
                    ny1Writer.WriteAttributeString("name", channel.Name);
                    // enable is written as True or False for bool.Parse in Load.
                    ny1Writer.WriteAttributeString("enable", channel.Enable.ToString());

                    foreach (Quaneno.Action.Core.INode node in channel.Nodes)
                    {
                        ny1Writer.WriteStartElement("Node");
                        double time = node.Time;

                        ny1Writer.WriteAttributeString("type", node.Type.ToString());
                        // Offset and level use plain ToString in the current culture, and Load
                        // reads them with float.Parse, also in the current culture.
                        ny1Writer.WriteAttributeString("offset", time.ToString());
                        ny1Writer.WriteAttributeString("level", node.Level.ToString());

                        ny1Writer.WriteEndElement();
                    }
                    // Closes Channel after all its nodes. A channel with no nodes is written empty
                    // and comes back from Load with one node at 0, 0.
                    ny1Writer.WriteEndElement();
                }
                ny1Writer.WriteEndElement();
                ny1Writer.WriteEndElement();
            }
            // Closes SectionGroup. With no sections the group is written empty and Load adds
            // nothing.
            ny1Writer.WriteEndElement();
            #endregion

            #region Write pin

            ny1Writer.WriteStartElement("PinGroup");
            // Scripts are written in list order, but three of them can be left out depending on
            // Settings; see the conditions below.
            foreach (NorriTec.Core.IScript pin in Pins)
            {
                #region v1.6.4.1073
                // IO1 is written only while Io3.IsInput is true, IO2 only while Io4.IsInput is
                // true, and POP is skipped when EnPowerOnPlay and EnPowerOnForOky1 are both true.
                // Names compare case-insensitively, so a script named io1 with Io3.IsInput false
                // is left out, while one named IO5 passes all three checks.
                if (string.Compare(pin.Name, "IO1", true) != 0 || Settings.Io3.IsInput)
                {
                    if (string.Compare(pin.Name, "IO2", true) != 0 || Settings.Io4.IsInput)
                    {
                        if (string.Compare(pin.Name, "POP", true) != 0 || !Settings.EnPowerOnPlay || !Settings.EnPowerOnForOky1)
                        {
                #endregion

                            #region Pin.Name, Channel.Name for DEFECT

                            // The Pin name is what the filters above compare, and what Load stores
                            // back into the script's Name.
                            ny1Writer.WriteStartElement("Pin");
                            ny1Writer.WriteAttributeString("name", pin.Name);

                            foreach (NorriTec.Core.ISentenceGroup group in pin.SentenceGroup)
                            {
                                // When Io5.IsNormalMode is true, groups whose name contains Page1
                                // are dropped. Contains is case-sensitive, so a group named page1
                                // is still written. With IsNormalMode false, every group is
                                // written.
                                if ((!Settings.Io5.IsNormalMode) || !group.Name.Contains("Page1"))
                                {
                                    #region Sentence Group

                                    ny1Writer.WriteStartElement("SentenceGroup");
                                    ny1Writer.WriteAttributeString("name", group.Name);
                                    // start and end are written as the stored sentence names, the
                                    // same text Load puts back into StartSentenceName and
                                    // EndSentenceName.
                                    ny1Writer.WriteAttributeString("start", group.StartSentenceName);
                                    ny1Writer.WriteAttributeString("end", group.EndSentenceName);
                                    foreach (NorriTec.Core.ISentence sentence in group.Sentences)
                                    {
                                        ny1Writer.WriteStartElement("Sentence");
                                        // A sentence whose name is empty here is renamed to its
                                        // 1-based position when the file is loaded again.
                                        ny1Writer.WriteAttributeString("name", sentence.Name);
                                        foreach (NorriTec.Core.IStep step in sentence.Steps)
                                        {
                                            ny1Writer.WriteStartElement("Step");
                                            // sectionname links the step to a section by name as
                                            // plain text; nothing checks that the section exists.
                                            ny1Writer.WriteAttributeString("sectionname", step.SectionName);
                                            #region v1.71 速度外置
                                            ny1Writer.WriteAttributeString("isend", step.IsEnd.ToString());
                                            ny1Writer.WriteAttributeString("ismute", step.IsMute.ToString());
                                            ny1Writer.WriteAttributeString("mutelength", step.MuteLength.ToString());
                                            // playspeed is the numeric value of Extension, so a
                                            // member with value 2 is written as 2; Load's
                                            // Enum.Parse accepts this numeric form.
                                            ny1Writer.WriteAttributeString("playspeed", ((int)step.Extension).ToString());
                                            #endregion
                                            // outputSort numbers the keys from 1 in enumeration
                                            // order, giving enableoutput1, enableoutput2 and so
                                            // on. Load maps those numbers to fixed pin names, so
                                            // the order of EnableOutputs.Keys decides which pin
                                            // each saved flag returns to.
                                            int outputSort = 0;
                                            foreach (string output in step.EnableOutputs.Keys)
                                            {
                                                ny1Writer.WriteAttributeString(string.Format("enableoutput{0}", outputSort + 1), step.EnableOutputs[output].ToString());
                                                outputSort++;
                                            }
                                            ny1Writer.WriteEndElement();
                                        }

                                        ny1Writer.WriteEndElement();
                                    }
                                    ny1Writer.WriteEndElement();

                                    #endregion
                                }
                            }
                            // Closes Pin. A script whose groups were all filtered out is still
                            // written, with no children, and loads back as a script with no
                            // groups.
                            ny1Writer.WriteEndElement();

                            #endregion
                        }
                    }
                }
            }
            // Closes PinGroup. Scripts skipped by the filters are absent from the file, so loading
            // it back yields fewer Pins than were saved.
            ny1Writer.WriteEndElement();
            #endregion

            #region v1.8.0.895 Write color setting
            // The QColor block mirrors Load: Ratio, Offset and Target are each written once, so
            // Load's exactly-one checks pass.
            ny1Writer.WriteStartElement("QColor");
            foreach (QColorSettings qColor in SectionQColorSettings)
            {
                ny1Writer.WriteStartElement("QColorSettings");
                ny1Writer.WriteAttributeString("name", qColor.Name);
                ny1Writer.WriteAttributeString("length", qColor.Length.ToString());
                // Loop is written as exactly True or False, the only two strings Load accepts for
                // it.
                if (qColor.Loop)
                {
                    ny1Writer.WriteAttributeString("loop", "True");
                }
                else
                {
                    ny1Writer.WriteAttributeString("loop", "False");
                }

                ny1Writer.WriteStartElement("Ratio");
                ny1Writer.WriteAttributeString("red", qColor.Ratios.RedRatio.ToString());
                ny1Writer.WriteAttributeString("green", qColor.Ratios.GreenRatio.ToString());
                ny1Writer.WriteAttributeString("blue", qColor.Ratios.BlueRatio.ToString());
                ny1Writer.WriteEndElement();

                ny1Writer.WriteStartElement("Offset");
                ny1Writer.WriteAttributeString("red", qColor.Offsets.RedOffset.ToString());
                ny1Writer.WriteAttributeString("green", qColor.Offsets.GreenOffset.ToString());
                ny1Writer.WriteAttributeString("blue", qColor.Offsets.BlueOffset.ToString());
                ny1Writer.WriteEndElement();

                ny1Writer.WriteStartElement("Target");
                // Target pin names are written as stored; a null one becomes an empty attribute.
                ny1Writer.WriteAttributeString("red", qColor.Pins.RedPin);
                ny1Writer.WriteAttributeString("green", qColor.Pins.GreenPin);
                ny1Writer.WriteAttributeString("blue", qColor.Pins.BluePin);
                ny1Writer.WriteEndElement();

                ny1Writer.WriteStartElement("MarkGroup");
                foreach (Quaneno.Action.Gui.ActionComponent.ColorPreviewBar.IColorMark markItem in qColor.Marks)
                {
                    ny1Writer.WriteStartElement("Mark");
                    // id is written as given; Load does not check ids for uniqueness.
                    ny1Writer.WriteAttributeString("id", markItem.ID);
                    // A mark type outside the three cases writes no type attribute, and Load then
                    // leaves the mark at its default type.
                    switch (markItem.Type)
                    {
                        case Quaneno.Action.Gui.ActionComponent.ColorPreviewBar.ColorMarkType.NoChange:
                            ny1Writer.WriteAttributeString("type", "NoChange");
                            break;
                        case Quaneno.Action.Gui.ActionComponent.ColorPreviewBar.ColorMarkType.GradualChange:
                            ny1Writer.WriteAttributeString("type", "GradualChange");
                            break;
                        case Quaneno.Action.Gui.ActionComponent.ColorPreviewBar.ColorMarkType.OnRoute:
                            ny1Writer.WriteAttributeString("type", "OnRoute");
                            break;
                    }
                    ny1Writer.WriteAttributeString("offset", markItem.Offset.ToString());

                    // Only R, G and B are written, so alpha is dropped and Load rebuilds every
                    // mark colour as opaque.
                    ny1Writer.WriteStartElement("Color");
                    ny1Writer.WriteAttributeString("red", markItem.Color.R.ToString());
                    ny1Writer.WriteAttributeString("green", markItem.Color.G.ToString());
                    ny1Writer.WriteAttributeString("blue", markItem.Color.B.ToString());

                    ny1Writer.WriteEndElement();
                    ny1Writer.WriteEndElement();
                }
                ny1Writer.WriteEndElement();

                // Custom colours are written in list order, with empty slots kept as -1 markers so
                // their positions survive a reload.
                ny1Writer.WriteStartElement("CustomColors");
                foreach (Color item in qColor.CustomColors)
                {
                    // Color.Empty cannot be told apart by R, G and B alone, since its channels are
                    // 0 just like black's. It is therefore written as -1 in all three channels,
                    // the marker Load turns back into Color.Empty.
                    if (item == Color.Empty)
                    {
                        ny1Writer.WriteStartElement("Color");
                        ny1Writer.WriteAttributeString("red", "-1");
                        ny1Writer.WriteAttributeString("green", "-1");
                        ny1Writer.WriteAttributeString("blue", "-1");
                        ny1Writer.WriteEndElement();
                    }
                    else
                    {
                        ny1Writer.WriteStartElement("Color");
                        ny1Writer.WriteAttributeString("red", item.R.ToString());
                        ny1Writer.WriteAttributeString("green", item.G.ToString());
                        ny1Writer.WriteAttributeString("blue", item.B.ToString());
                        ny1Writer.WriteEndElement();
                    }
                }
                ny1Writer.WriteEndElement();

                ny1Writer.WriteEndElement();
            }
            ny1Writer.WriteEndElement();
            #endregion

            #region v1.8.0.909 Write adjust gamma
            // GammaAdjust is written even when empty, and Load clears the curves before reading
            // it.
            ny1Writer.WriteStartElement("GammaAdjust");
            // When GammaAdjustSettings is null, an empty GammaAdjust element is written, which
            // Load reads as no curves.
            if (GammaAdjustSettings != null)
            {
                //保存所有控制点
                foreach (var GammaAdjustCurve in GammaAdjustSettings.GammaAdjustCurves)
                {
                    //写入Pin控制点属性
                    ny1Writer.WriteStartElement("Pin");
                    //Pin脚象形标记
                    ny1Writer.WriteAttributeString("Name", GammaAdjustCurve.Name);
                    //曲线名称
                    ny1Writer.WriteAttributeString("Text", GammaAdjustCurve.Text);

                    //记录控制点
                    for (int j = 0; j < (GammaAdjustCurve.Curve).PathDots.Count; j++)
                    {
                        // Each dot writes X and Y rounded to four decimals by GetValidValue, so
                        // 0.333333 becomes 0.3333.
                        ny1Writer.WriteStartElement("Dot");
                        var dot = (GammaAdjustCurve.Curve).PathDots[j];

                        //控制点X坐标
                        ny1Writer.WriteAttributeString("X", GetValidValue(dot.Abscissa).ToString());
                        //控制点Y坐标
                        ny1Writer.WriteAttributeString("Y", GetValidValue(dot.Ordinate).ToString());

                        // First and last dots get Type General, and inner ones Curve. With three
                        // dots, indexes 0 and 2 are General and 1 is Curve; a single dot is both
                        // first and last, so it is General.
                        if (j == 0 || j == (GammaAdjustCurve.Curve).PathDots.Count - 1)
                        {
                            ny1Writer.WriteAttributeString("Type", "General");
                        }
                        else
                        {
                            ny1Writer.WriteAttributeString("Type", "Curve");
                        }
                        ny1Writer.WriteEndElement();
                    }
                    // Closes Pin. Dots were written in PathDots order, which Load restores as the
                    // curve's dot order.
                    ny1Writer.WriteEndElement();
                }
            }
            ny1Writer.WriteEndElement();

            //写入sample时系统设置属性
            ny1Writer.WriteStartElement("Simulation");
            // When SimulationSettings is null, an empty Simulation element is written, and Load
            // then ends with no simulation pins.
            if (SimulationSettings != null)
            {
                foreach (var simulationSetting in SimulationSettings.Pins)
                {
                    //Pin属性
                    ny1Writer.WriteStartElement("Pin");
                    //Pin脚名
                    ny1Writer.WriteAttributeString("Name", simulationSetting.Name);
                    //显示名
                    ny1Writer.WriteAttributeString("Text", simulationSetting.Text);
                    //颜色属性
                    string colorSelect = string.Empty;
                    // A colour outside the three cases leaves colorSelect empty and writes
                    // Color="", which Load leaves at its default.
                    switch (simulationSetting.Color)
                    {
                        case Quaneno.NorriTec.Gui.SettingsGridViewControl.SimulationColor.Red://红色选项
                            colorSelect = "red";
                            break;
                        case Quaneno.NorriTec.Gui.SettingsGridViewControl.SimulationColor.Green://绿色选项
                            colorSelect = "green";
                            break;
                        case Quaneno.NorriTec.Gui.SettingsGridViewControl.SimulationColor.Blue://蓝色选项
                            colorSelect = "blue";
                            break;
                    }
                    ny1Writer.WriteAttributeString("Color", colorSelect);
                    //关联rgb属性
                    ny1Writer.WriteAttributeString("RgbGroup", simulationSetting.RGBGroup);
                    ny1Writer.WriteEndElement();
                }
            }
            ny1Writer.WriteEndElement();
            #endregion
            



            // Flush then Close pushes pending output to the file and releases it. Close also ends
            // the Project element still open from the start of Save.
            ny1Writer.Flush();
            ny1Writer.Close();

        }

        public void SaveAs(string filePath)
        {
            // FilePath is changed before saving and stays changed even if Save throws, so later
            // Save calls write to the new path.
            FilePath = filePath;
            Save();
        }

        #endregion
    }
}
