/*
 * Maps a chip family and a chip identifier to its group settings, which are parsed once from an
 * XML string resource. The first lookup fills three dictionaries: group to settings, chip name to
 * group, and family to group. GetInfo resolves a group by preferring the chip-specific mapping
 * over the family default, falling back to Unknown. It then returns that group's settings, or a
 * cached NullChipFamilyInfo when the group has none.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Quaneno.Core;
using Quaneno.Properties;
using StringUtils = Quaneno.Core.StringUtils;

namespace Quaneno.Chips.ChipsLoader
{
    /// <summary>
    /// チップファミリー情報を取得する
    /// </summary>
    static class ChipFamilyLoader
    {
        /// <summary>
        /// This map is null until LoadXml runs. The lookup methods test only this map, since
        /// LoadXml assigns all three together.
        /// </summary>
        private static Dictionary<ChipGroup, IChipFamilyInfo> _infoMap;
        private static Dictionary<string, ChipGroup> _chipGroupMap;
        private static Dictionary<ChipFamily, ChipGroup> _familyGroupMap;

        /// <summary>
        /// チップ情報を返す
        /// </summary>
        /// <param name="family">チップのファミリー</param>
        /// <param name="body">チップの種類番号、ワンタイムならOTPIDを、マスクならマスクの型番を</param>
        public static IChipFamilyInfo GetInfo(ChipFamily family, OtpId body)
        {
            // OTP and mask ROM identifiers follow the same path; only their string form is used
            // for the lookup.
            return GetInfoByGroup(GetGroup(family,body.ToString()));
        }

        public static IChipFamilyInfo GetInfo(ChipFamily family, MaskRomId body)
        {
            return GetInfoByGroup(GetGroup(family,body.ToString()));
        }

        private static ChipGroup GetGroup(ChipFamily family, string body)
        {
            if (_infoMap == null)
            {
                LoadXml();
            }
            
            ChipGroup type;

            // ファミリー個別のタグを探す
            if(_chipGroupMap.TryGetValue(body,out type))
            {
                return type;
            }

            // マッピングになかったら、次にスタンダードタイプを探す
            if(_familyGroupMap.TryGetValue(family,out type))
            {
                return type;
            }

            // Neither mapping knows the chip, so the Unknown group is used. GetInfoByGroup then
            // returns its configured settings, or the NullChipFamilyInfo fallback if there are
            // none.
            return ChipGroup.Unknown;
        }


        private static IChipFamilyInfo GetInfoByGroup(ChipGroup group)
        {
            if (_infoMap == null)
            {
                LoadXml();
            }

            //見つけた
            IChipFamilyInfo info;
            if (_infoMap.TryGetValue(group, out info))
            {
                return info;
            }

            //見つからないので、見つからなかったときの情報
            info = new NullChipFamilyInfo();

            // Caching the fallback means later lookups of the same group return this one instance
            // instead of creating another.
            _infoMap[group] = info;

            return info;
        }


        /// <summary>
        /// 独自拡張形式のXMLファイルを読み込む
        /// </summary>
        private static void LoadXml()
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(Resources.chip_family)))
            {
                var doc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the document are not
                // fetched.
                doc.XmlResolver = null;
                doc.Load(stream);
                var nsmgr = new XmlNamespaceManager(doc.NameTable);
                // XPath 1.0 has no default namespace, so the root's namespace is bound to the
                // prefix x. Unprefixed paths would match nothing if the document declares a
                // namespace.
                nsmgr.AddNamespace("x", doc.DocumentElement.NamespaceURI);

                _infoMap = LoadInfoMap(doc,nsmgr);
                _chipGroupMap = LoadChipGroupMap(doc, nsmgr);
                _familyGroupMap = LoadFamilyGroupMap(doc, nsmgr);

            }
        }

        private static Dictionary<string, ChipGroup> LoadChipGroupMap(XmlDocument doc, XmlNamespaceManager nsmgr)
        {
            var ret = new Dictionary<string, ChipGroup>();

            var list = doc.SelectNodes("/x:families/x:group_mapping/x:chip",nsmgr);
            // ReSharper disable once PossibleNullReferenceException
            // ReSharper disable once AssignNullToNotNullAttribute
            foreach(XmlNode node in list)
            {
                var name = node.Attributes["name"].Value;
                
                ChipGroup type;
                // An unparsable group attribute drops the entry instead of failing, and a repeated
                // chip name keeps its last mapping.
                if(Enum.TryParse(node.Attributes["group"].Value,out type))
                {
                    ret[name] = type;
                }
            }

            return ret;

        }


        private static Dictionary<ChipFamily, ChipGroup> LoadFamilyGroupMap(XmlDocument doc, XmlNamespaceManager nsmgr)
        {
            var ret = new Dictionary<ChipFamily, ChipGroup>();

            var list = doc.SelectNodes("/x:families/x:group_mapping/x:family", nsmgr);
            // ReSharper disable once AssignNullToNotNullAttribute
            // ReSharper disable once PossibleNullReferenceException
            foreach (XmlNode node in list)
            {
                var name = node.Attributes["name"].Value;
                var typeStr = node.Attributes["group"].Value;
                
                ChipFamily family;
                ChipGroup group;
                // Both the family name and the group must parse as enum members, otherwise the
                // element is ignored; repeats overwrite earlier entries.
                if (Enum.TryParse(name, out family) &&
                Enum.TryParse(typeStr, out group))
                {
                    ret[family] = group;
                }
            }

            return ret;
        }


        private static Dictionary<ChipGroup, IChipFamilyInfo> LoadInfoMap(XmlDocument doc, XmlNamespaceManager nsmgr)
        {
            var ret = new Dictionary<ChipGroup, IChipFamilyInfo>();

            var list = doc.SelectNodes("/x:families/x:group", nsmgr);
            if (list == null)
            {
                return ret;
            }

            foreach(XmlNode node in list)
            {
                var info = ReadXmlFamily(node, nsmgr);
                // Groups are keyed by their parsed name, so a later group element with the same
                // name replaces an earlier one.
                ret[info.Group] = info;
            }
            return ret;
        }


        private static ChipFamilyInfo ReadXmlFamily(XmlNode node, XmlNamespaceManager nsmgr)
        {
            // Unlike the mapping loaders, a group name that is not a ChipGroup member makes
            // Enum.Parse throw, which aborts the whole load.
            var ret = new ChipFamilyInfo();

            // ReSharper disable once AssignNullToNotNullAttribute
            var typeStr = node.Attributes["name"].Value;

            // ReSharper disable once PossibleNullReferenceException
            ret.Group = (ChipGroup) Enum.Parse(typeof (ChipGroup), typeStr);

            // ReSharper disable once PossibleNullReferenceException
            var swrsvdNode = node.SelectSingleNode("x:checksum_reserved", nsmgr);

            // Without a checksum_reserved child the checksum bit stays null.
            if(swrsvdNode != null)
            {
                ret.CodeChecksumBit = GetSwReservedBit(swrsvdNode);
            }

            
            // ReSharper disable once PossibleNullReferenceException
            var bus = node.SelectSingleNode("x:bus_width", nsmgr);
            // Without bus_width both widths stay 0, the same values NullChipFamilyInfo reports.
            // With it, both the rom_bus and ram_bus attributes are required.
            if( bus != null)
            {
                ret.RombusWidth = StringUtils.ParseInteger(bus.Attributes["rom_bus"].Value);
                ret.RambusWidth = StringUtils.ParseInteger(bus.Attributes["ram_bus"].Value);
            }

            return ret;
        }


        private static SwReservedBit GetSwReservedBit(XmlNode node)
        {
            // Builds the reserved bit from the addr_byte, bit and enable_value attributes, each
            // parsed with StringUtils.ParseInteger.
            return new SwReservedBit(){
                AddressInByte = StringUtils.ParseInteger(node.Attributes["addr_byte"].Value),
                BitOffset = StringUtils.ParseInteger(node.Attributes["bit"].Value),
                EnableValue = StringUtils.ParseInteger(node.Attributes["enable_value"].Value)
            };
        }
    }
}
