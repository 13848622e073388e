/*
 * Holds process-wide chip constants and the currently selected chip description, plus helpers that
 * snap times to the chip's time base and map pin labels to pin names. Initialize must run before
 * the pin lookups. It rebuilds ChipInfo from an XML resource embedded in the assembly, keeping
 * only the chip entry whose name matches the requested series plus the shared internal settings,
 * and then refills the fixed pin-name list. Every member is static, so a second Initialize
 * replaces the chip for all callers at once.
 */
#region

using System.Collections.Generic;
using System.Xml;
using Quaneno.NorriTec.Core.Data;

#endregion

namespace Quaneno.NorriTec.Core
{
    public static class ChipSpecification
    {
        /// <summary>
        /// Equal to two TimeBase steps (2 × 7.8125).
        /// </summary>
        public const float TimeGap = 15.625f;
        public const double MaxTimeGap = 511984.375; //32767.5*15.625
        public const float SectionMaxLength = 1000000f;
        /// <summary>
        /// Equal to eight TimeBase steps, or four TimeGap steps.
        /// </summary>
        public const float MuteSectionMinLength = 62.5f;
        /// <summary>
        /// Filled only by InitialPinNames, so until Initialize runs GetPinNameIndex returns -1 for
        /// every name.
        /// </summary>
        private static readonly List<string> pinNames=new List<string>();

        public static float TimeBase { get; } = 7.8125f;


        /// <summary>
        /// Replaced by a new Chip on each Initialize, so references obtained earlier keep pointing
        /// at the previous chip's data.
        /// </summary>
        public static Chip ChipInfo { get; private set; } =new Chip();

        /// <summary>
        /// Rounds to the nearest multiple of TimeBase, and an exact half step rounds up. For
        /// example, 20 leaves remainder 4.375, which is at least half of 7.8125, so 3.4375 is added
        /// to give 23.4375; 10 leaves 2.1875 and drops to 7.8125.
        /// </summary>
        public static float GetAlignmentTimeBaseValue(float value)
        {
            float additive = value;
            float modulus = value % TimeBase;
            if (modulus != 0)
            {
                if (modulus >= TimeBase/2.0f)
                {
                    additive += TimeBase - modulus;
                }
                else
                {
                    // For a negative value the remainder is negative too, so this branch always
                    // runs and subtracting the remainder moves the value toward zero, e.g. -5
                    // becomes 0 and -10 becomes -7.8125.
                    additive -= modulus;
                }
            }
            return additive;
        }


        /// <summary>
        /// Returns the index in the fixed list built by InitialPinNames, matched case-sensitively:
        /// "OKY" is 0, "IO1" is 2 and "O13" is 14. Unknown names, and any call before Initialize,
        /// give -1.
        /// </summary>
        public static int GetPinNameIndex(string pinName)
        {
            return pinNames.IndexOf(pinName);
        }

        /// <summary>
        /// Matches the pin's display text ignoring case and returns the first matching pin's Name,
        /// or an empty string when none matches.
        /// </summary>
        public static string GetPinName(string pinLabel)
        {
            foreach(Pin pin in ChipInfo.Io.Pins)
                if(string.Compare(pin.Text, pinLabel, true) == 0)
                    return pin.Name;
            return string.Empty;
        }

        /// <summary>
        /// Reverse of GetPinName: matches the pin's Name ignoring case and returns its Text, or an
        /// empty string.
        /// </summary>
        public static string GetPinText(string pinName)
        {
            foreach(Pin pin in ChipInfo.Io.Pins)
                if(string.Compare(pin.Name, pinName, true)==0)
                    return pin.Text;
            return string.Empty;
        }


        /// <summary>
        /// Rounds half away from zero, so 2.5 gives 3 and -2.5 gives -3. The value is written with
        /// "G" and parsed back before rounding. A rounded result whose text is not an int, such as
        /// one beyond the int range, NaN or infinity, yields 0 instead of throwing.
        /// </summary>
        public static int GetRoundValue(double value)
        {
            double doubleVal=0;
            if(!double.TryParse(value.ToString("G"), out doubleVal))
                return 0;

            int val = 0;
            if(int.TryParse(System.Math.Round(doubleVal, System.MidpointRounding.AwayFromZero).ToString(), out val))
                return val;
            return 0;
        }

        /// <summary>
        /// Loads the chip description before the pin names. If GetChipInfo throws, ChipInfo has
        /// already been replaced by a partly filled Chip, and the pin-name list keeps its previous
        /// contents.
        /// </summary>
        public static void Initialize(IcSeries icName)
        {
            GetChipInfo(icName);
            InitialPinNames();
        }


        /// <summary>
        /// The list is the same for every chip series. It is cleared first so that repeated
        /// Initialize calls do not append duplicates. Its order defines the indexes GetPinNameIndex
        /// returns, so inserting a name shifts every later index.
        /// </summary>
        private static void InitialPinNames()
        {
            pinNames.Clear();

            pinNames.Add("OKY");
            pinNames.Add("OKY2");
            pinNames.Add("IO1");
            pinNames.Add("IO2");
            pinNames.Add("O3");
            pinNames.Add("O4");
            pinNames.Add("O5");
            pinNames.Add("O6");
            pinNames.Add("O7");
            pinNames.Add("O8");
            pinNames.Add("O9");
            pinNames.Add("O10");
            pinNames.Add("O11");
            pinNames.Add("O12");
            pinNames.Add("O13");
        }


        /// <summary>
        /// Walks the children of the root's first Group element. Only the chip element whose name
        /// matches icName, ignoring case, fills Memory, Table, IO and the chip options, while
        /// InternalSettings is read whichever series was requested.
        /// </summary>
        private static void GetChipInfo(IcSeries icName)
        {
            ChipInfo = new Chip();

            XmlDataDocument xmlDoc = new XmlDataDocument();
            xmlDoc.Load(typeof (ChipSpecification).Assembly.
                GetManifestResourceStream("Quaneno.NorriTec.Resources.Xml.ChipProfiler.xml"));
            // If the root has no Group child, SelectSingleNode returns null and this line throws.
            foreach (XmlNode groupNode in xmlDoc.DocumentElement.SelectSingleNode("Group").ChildNodes)
            {
                if (string.Compare(groupNode.Name, "chip", true) == 0)
                {
                    bool isExistName = false;
                    // The name attribute must be the chip element's first attribute. The break
                    // below fires on any attribute seen before a matching name, so a chip whose
                    // name comes later, or does not match, is skipped whole.
                    foreach (XmlAttribute attr in groupNode.Attributes)
                    {
                        if (string.Compare(attr.Name, "name", true) == 0)
                        {
                            if (string.Compare(attr.Value, icName.ToString(), true) == 0)
                            {
                                isExistName = true;
                                // The match ignores case but Enum.Parse here does not, so an XML
                                // name that differs from the IcSeries member only in case throws.
                                ChipInfo.Name = (IcSeries)System.Enum.Parse(typeof(IcSeries), attr.Value);
                            }
                        }

                        if (!isExistName)
                        {
                            break;
                        }

                        // Any other attribute whose name exactly matches an OptionTypes member is
                        // stored as a chip option. The ContainsKey check keeps the first value if
                        // the same chip appears twice in the XML.
                        if (System.Enum.IsDefined(typeof(OptionTypes), attr.Name))
                        {
                            OptionTypes option = (OptionTypes) System.Enum.Parse(typeof (OptionTypes), attr.Name, false);
                            if (!ChipInfo.Options.ContainsKey(option))
                            {
                                ChipInfo.Options[option] = attr.Value;
                            }
                        }
                    }

                    // If the XML repeats the matching chip, Memory, Table and IO values from later
                    // elements overwrite earlier ones, and their pins are appended.
                    if (isExistName)
                    {
                        foreach (XmlNode childNode in groupNode.ChildNodes)
                        {
                            if (string.Compare(childNode.Name, "Memory", true) == 0)
                            {
                                // Attribute names are matched ignoring case and unknown ones are
                                // ignored. Numeric values go through int.Parse or long.Parse, so a
                                // non-numeric value throws.
                                foreach (XmlAttribute attr in childNode.Attributes)
                                {
                                    if (string.Compare(attr.Name, "bits", true) == 0)
                                    {
                                        ChipInfo.Memory.Bits = int.Parse(attr.Value);
                                    }
                                    else if (string.Compare(attr.Name, "romlength", true) == 0)
                                    {
                                        ChipInfo.Memory.RomLength = int.Parse(attr.Value);
                                    }
                                    else if (string.Compare(attr.Name, "size", true) == 0)
                                    {
                                        ChipInfo.Memory.DataSize = long.Parse(attr.Value);
                                    }
                                    else if (string.Compare(attr.Name, "name", true) == 0)
                                    {
                                        ChipInfo.Memory.Name = attr.Value;
                                    }
                                    else if (string.Compare(attr.Name, "mutesectionlength", true) == 0)
                                    {
                                        ChipInfo.Memory.MuteSectionLength = long.Parse(attr.Value);
                                    }
                                    else if(string.Compare(attr.Name, "sectionLength", true) == 0)
                                    {
                                        ChipInfo.Memory.SectionLength = long.Parse(attr.Value);
                                    }
                                    else if(string.Compare(attr.Name, "sectionlengthunit", true)==0)
                                    {
                                        ChipInfo.Memory.SectionLengthUnit = attr.Value;
                                    }
                                }
                            }
                            else if (string.Compare(childNode.Name, "Table", true) == 0)
                            {
                                foreach (XmlAttribute attr in childNode.Attributes)
                                {
                                    if (string.Compare(attr.Name, "sectionnumber", true) == 0)
                                    {
                                        ChipInfo.Table.SectionNumber = int.Parse(attr.Value);
                                    }
                                    else if (string.Compare(attr.Name, "sentencenumber", true) == 0)
                                    {
                                        ChipInfo.Table.SentenceNumber = int.Parse(attr.Value);
                                    }
                                    else if (string.Compare(attr.Name, "stepnumber", true) == 0)
                                    {
                                        ChipInfo.Table.StepNumber = int.Parse(attr.Value);
                                    }
                                }
                            }
                            else if (string.Compare(childNode.Name, "IO", true) == 0)
                            {
                                foreach (XmlAttribute attr in childNode.Attributes)
                                {
                                    if (string.Compare(attr.Name, "number", true) == 0)
                                    {
                                        ChipInfo.Io.TotalNumber = int.Parse(attr.Value);
                                    }
                                    else if (string.Compare(attr.Name, "ionumber", true) == 0)
                                    {
                                        ChipInfo.Io.IoNumber = int.Parse(attr.Value);
                                    }
                                    else if (string.Compare(attr.Name, "outputnumber", true) == 0)
                                    {
                                        ChipInfo.Io.OutputNumber = int.Parse(attr.Value);
                                    }
                                }
                                // Each child of IO is taken as one pin, so every child must be an
                                // element; other node kinds have no attribute collection to
                                // iterate.
                                foreach (XmlNode pinNode in childNode.ChildNodes)
                                {
                                    Pin tmpPin = new Pin();
                                    foreach (XmlAttribute pinAttr in pinNode.Attributes)
                                    {
                                        if (string.Compare(pinAttr.Name, "type", true) == 0)
                                        {
                                            // Parsed case-sensitively, so the type text must match
                                            // a PinTypes member exactly or this throws.
                                            tmpPin.Type = (PinTypes) System.Enum.Parse(typeof (PinTypes), pinAttr.Value);
                                        }
                                        else if (string.Compare(pinAttr.Name, "name", true) == 0)
                                        {
                                            tmpPin.Name = pinAttr.Value;
                                        }
                                        else if (string.Compare(pinAttr.Name, "text", true) == 0)
                                        {
                                            tmpPin.Text = pinAttr.Value;
                                        }
                                        else if (System.Enum.IsDefined(typeof (OptionTypes), pinAttr.Name))
                                        {
                                            OptionTypes option =
                                                (OptionTypes) System.Enum.Parse(typeof (OptionTypes), pinAttr.Name, false);
                                            if (!tmpPin.Options.ContainsKey(option))
                                            {
                                                tmpPin.Options[option] = pinAttr.Value;
                                            }
                                        }
                                    }
                                    // Every pin is added to AllOutputsChannel whatever its type,
                                    // and its name must exactly match a PinNames member or this
                                    // throws.
                                    ChipInfo.Io.AllOutputsChannel.Add((PinNames)System.Enum.Parse(typeof(PinNames), tmpPin.Name));
                                    ChipInfo.Io.Pins.Add(tmpPin);
                                }
                            }
                        }
                    }
                }

                else if (string.Compare(groupNode.Name, "InternalSettings", true) == 0)
                {
                    // Only attributes whose names exactly match an OptionTypes member are kept.
                    foreach (XmlAttribute attr in groupNode.Attributes)
                    {
                        if (System.Enum.IsDefined(typeof (OptionTypes), attr.Name))
                        {
                            OptionTypes option = (OptionTypes) System.Enum.Parse(typeof (OptionTypes), attr.Name, false);
                            if (!ChipInfo.InternalOptions.ContainsKey(option))
                            {
                                ChipInfo.InternalOptions[option] = attr.Value;
                            }
                        }
                    }
                }
            }
        }
    }
}
