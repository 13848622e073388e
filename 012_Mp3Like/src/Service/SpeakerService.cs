/*
 * Translates between SpeakerType values and the physical specs each one stands for, which are held
 * in SpeakerContent: a size range in mm, a wattage, a magnet, a frame and a diaphragm.
 * GetSpeakerContent is the table from type to specs, and GetSpeakerType(SpeakerContent) is its
 * inverse, matching all six fields at once. SpeakerTypeToString builds a display line from that
 * table, and GetSpeakerTypeStrings makes one such line per enum value. GetSpeakerType(string)
 * turns a line back into its type by rebuilding every line and comparing, so it depends on the
 * formatting staying the same. GetSpkType maps each type to an SPKType value, and the class keeps
 * no state.
 */
using System;
using System.Collections.Generic;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Audio.Encode;
using Mp3Like.Data;

namespace Mp3Like.Service
{
    public class SpeakerService
    {
        /// <summary>
        /// Inverse of GetSpeakerContent: it returns the first type, checking Type1 through Type8 in
        /// order, whose six fields all equal the given ones. Only a full match counts, so a field
        /// changed in GetSpeakerContent without the same change here breaks the round trip and that
        /// content falls back to Type1.
        /// </summary>
        internal SpeakerType GetSpeakerType(SpeakerContent content)
        {

            int minSize = content.MinSize;
            int maxSize = content.MaxSize;
            // Watt is compared with ==. The values 0.5 and 0.25 are exact in binary floating
            // point, so watts copied from GetSpeakerContent match, but a watt from other
            // arithmetic must land exactly on these values.
            float watt = content.Watt;
            MagnetTypes magnetType = content.MagnetType;
            FrameTypes frameType = content.FrameType;
            DiaphragmTypes diaphragmType = content.DiaphragmType;

            if (minSize == 40 && maxSize == 75 && watt == 0.50f && magnetType == MagnetTypes.BigFe && frameType == FrameTypes.Metal && diaphragmType == DiaphragmTypes.Paper)
            {
                return SpeakerType.Type1;
            }

            if (minSize == 29 && maxSize == 50 && watt == 0.25f && magnetType == MagnetTypes.BigFe && frameType == FrameTypes.Plastic && diaphragmType == DiaphragmTypes.Mylar)
            {
                return SpeakerType.Type2;
            }

            // Type3 and Type4 differ only in frame (Metal against Plastic), and so do Type5 and
            // Type6. Watt 0.50 against 0.25 is what separates the first pair from the second.
            if (minSize == 30 && maxSize == 40 && watt == 0.50f && magnetType == MagnetTypes.LgCo && frameType == FrameTypes.Metal && diaphragmType == DiaphragmTypes.Mylar)
            {
                return SpeakerType.Type3;
            }

            if (minSize == 30 && maxSize == 40 && watt == 0.50f && magnetType == MagnetTypes.LgCo && frameType == FrameTypes.Plastic && diaphragmType == DiaphragmTypes.Mylar)
            {
                return SpeakerType.Type4;
            }

            if (minSize == 30 && maxSize == 40 && watt == 0.25f && magnetType == MagnetTypes.LgCo && frameType == FrameTypes.Metal && diaphragmType == DiaphragmTypes.Mylar)
            {
                return SpeakerType.Type5;
            }

            if (minSize == 30 && maxSize == 40 && watt == 0.25f && magnetType == MagnetTypes.LgCo && frameType == FrameTypes.Plastic && diaphragmType == DiaphragmTypes.Mylar)
            {
                return SpeakerType.Type6;
            }

            if (minSize == 21 && maxSize == 29 && watt == 0.25f && magnetType == MagnetTypes.SmFe && frameType == FrameTypes.Plastic && diaphragmType == DiaphragmTypes.Mylar)
            {
                return SpeakerType.Type7;
            }

            if (minSize == 15 && maxSize == 21 && watt == 0.25f && magnetType == MagnetTypes.SmCo && frameType == FrameTypes.Metal && diaphragmType == DiaphragmTypes.Mylar)
            {
                return SpeakerType.Type8;
            }

            // Any combination not listed above gives Type1, the same type the default branch of
            // GetSpeakerContent describes.
            return SpeakerType.Type1;
        }

        /// <summary>
        /// Builds the line that GetSpeakerTypeStrings lists and that GetSpeakerType(string) matches
        /// against, so any change here changes which strings parse.
        /// </summary>
        public string SpeakerTypeToString(SpeakerType type)
        {
            SpeakerContent content = GetSpeakerContent(type);

            // For Type2 the result is "Type2: 29~50mm, 0.25W, Big Fe Magnet, Plastic Frame, Mylar
            // diaphragm". Frame and diaphragm use enum names, while the magnet uses GetMagnetText.
            // string.Format follows the current culture, so the watt may print with a comma
            // decimal separator.
            string text = string.Format("{0}: {1}~{2}mm, {3}W, {4} Magnet, {5} Frame, {6} diaphragm",
                type.ToString(), content.MinSize, content.MaxSize, content.Watt, GetMagnetText(content.MagnetType),
                content.FrameType, content.DiaphragmType);
            return text;
        }

        public SpeakerContent GetSpeakerContent(SpeakerType type)
        {
            switch (type)
            {
                // Although default is written first, C# takes it only when no case matches, so it
                // serves Type1 and any value outside the named cases.
                default:
                    {
                        // Each call builds a new SpeakerContent, so a caller that edits the result
                        // does not alter later lookups.
                        SpeakerContent content = new SpeakerContent()
                        {
                            MinSize = (int)40,
                            MaxSize = (int)75,
                            Watt = (float)0.5,
                            MagnetType = MagnetTypes.BigFe,
                            FrameType = FrameTypes.Metal,
                            DiaphragmType = DiaphragmTypes.Paper
                        };
                        return content;
                    }
                case SpeakerType.Type2:
                    {
                        SpeakerContent content = new SpeakerContent()
                        {
                            MinSize = (int)29,
                            MaxSize = (int)50,
                            Watt = (float)0.25,
                            MagnetType = MagnetTypes.BigFe,
                            FrameType = FrameTypes.Plastic,
                            DiaphragmType = DiaphragmTypes.Mylar
                        };
                        return content;
                    }

                case SpeakerType.Type3:
                    {
                        SpeakerContent content = new SpeakerContent()
                        {
                            MinSize = (int)30,
                            MaxSize = (int)40,
                            Watt = (float)0.5,
                            MagnetType = MagnetTypes.LgCo,
                            FrameType = FrameTypes.Metal,
                            DiaphragmType = DiaphragmTypes.Mylar
                        };
                        return content;
                    }

                case SpeakerType.Type4:
                    {
                        SpeakerContent content = new SpeakerContent()
                        {
                            MinSize = (int)30,
                            MaxSize = (int)40,
                            Watt = (float)0.5,
                            MagnetType = MagnetTypes.LgCo,
                            FrameType = FrameTypes.Plastic,
                            DiaphragmType = DiaphragmTypes.Mylar
                        };
                        return content;
                    }

                case SpeakerType.Type5:
                    {
                        SpeakerContent content = new SpeakerContent()
                        {
                            MinSize = (int)30,
                            MaxSize = (int)40,
                            Watt = (float)0.25,
                            MagnetType = MagnetTypes.LgCo,
                            FrameType = FrameTypes.Metal,
                            DiaphragmType = DiaphragmTypes.Mylar
                        };
                        return content;
                    }

                case SpeakerType.Type6:
                    {
                        SpeakerContent content = new SpeakerContent()
                        {
                            MinSize = (int)30,
                            MaxSize = (int)40,
                            Watt = (float)0.25,
                            MagnetType = MagnetTypes.LgCo,
                            FrameType = FrameTypes.Plastic,
                            DiaphragmType = DiaphragmTypes.Mylar
                        };
                        return content;
                    }

                case SpeakerType.Type7:
                    {
                        SpeakerContent content = new SpeakerContent()
                        {
                            MinSize = (int)21,
                            MaxSize = (int)29,
                            Watt = (float)0.25,
                            MagnetType = MagnetTypes.SmFe,
                            FrameType = FrameTypes.Plastic,
                            DiaphragmType = DiaphragmTypes.Mylar
                        };
                        return content;
                    }

                case SpeakerType.Type8:
                    {
                        SpeakerContent content = new SpeakerContent()
                        {
                            MinSize = (int)15,
                            MaxSize = (int)21,
                            Watt = (float)0.25,
                            MagnetType = MagnetTypes.SmCo,
                            FrameType = FrameTypes.Metal,
                            DiaphragmType = DiaphragmTypes.Mylar
                        };
                        return content;
                    }
            }
        }

        public List<string> GetSpeakerTypeStrings()
        {
            // Enum.GetValues returns every defined member ordered by value, so the list has one
            // line per type in that order.
            Array speakerTypes = Enum.GetValues(typeof(SpeakerType));
            List<string> speakerTypeStrings = new List<string>();
            foreach (SpeakerType speaker in speakerTypes)
            {
                speakerTypeStrings.Add(SpeakerTypeToString(speaker));
            }
            return speakerTypeStrings;
        }

        /// <summary>
        /// Parses a line made by SpeakerTypeToString by rebuilding the line for every type and
        /// looking for an equal one. It gives Type1 when no line matches.
        /// </summary>
        public SpeakerType GetSpeakerType(string value)
        {
            Array speakerTypes = Enum.GetValues(typeof(SpeakerType));
            SpeakerType stype = SpeakerType.Type1;
            foreach (SpeakerType speaker in speakerTypes)
            {
                string text = SpeakerTypeToString(speaker);
                // string.Compare here is culture-sensitive and case-sensitive. A null value never
                // equals a built line, because those lines are never null.
                if (string.Compare(value, text) == 0)
                {
                    stype = speaker;
                    break;
                }
            }
            return stype;
        }

        /// <summary>
        /// Supplies the spaced magnet names used in display lines.
        /// </summary>
        private string GetMagnetText(MagnetTypes magnetType)
        {
            switch (magnetType)
            {
                case MagnetTypes.BigFe:
                    return "Big Fe";
                case MagnetTypes.LgCo:
                    return "Lg Co";
                case MagnetTypes.SmCo:
                    return "Sm Co";
                case MagnetTypes.SmFe:
                    return "Sm Fe";
                default:
                    // Unlisted magnet values give an empty string, so the display line would read
                    // " Magnet" with no name in front.
                    return string.Empty;
            }
        }

        /// <summary>
        /// Each of Type1 to Type8 gets its own SPKType. Any other value gets the Type1 entry, in
        /// line with the Type1 fallback used elsewhere in this class.
        /// </summary>
        public SPKType GetSpkType(SpeakerType type)
        {
            switch (type)
            {
                case SpeakerType.Type1:
                    return SPKType.SPK_IN_14mmF_11trp_05W_template;
                case SpeakerType.Type2:
                    return SPKType.SPK_IN_11mmF_16trp_025W_template;
                case SpeakerType.Type3:
                    return SPKType.SPK_IN_12mmF_11trp_05W_template;
                case SpeakerType.Type4:
                    return SPKType.SPK_IN_12mmF_11trp_05W_template_new;
                case SpeakerType.Type5:
                    return SPKType.SPK_IN_12mmF_11trp_025W_template;
                case SpeakerType.Type6:
                    return SPKType.SPK_IN_12mmF_11trp_025W_template_New;
                case SpeakerType.Type7:
                    return SPKType.SPK_IN_9mmF_11trp_025W_template;
                case SpeakerType.Type8:
                    return SPKType.SPK_IN_7mmF_11trp_025W_template;
                default:
                    return SPKType.SPK_IN_14mmF_11trp_05W_template;
            }
        }
    }
}
