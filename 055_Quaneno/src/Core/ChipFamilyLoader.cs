/*
 * Builds lookup tables, on first use, from XML text held in the project resources, and answers
 * chip queries from them. One path parses the chip-family document into three maps: group to
 * family info, chip body name to group, and family to group. GetInfo resolves a group from the
 * body name first and the family second, then returns the info for that group. The other path
 * walks each family's firmware and hardware OTP download documents and merges their entries per
 * body id into OtpDownloadInformation objects. It keeps only the entries that carry trim
 * tolerances, and GetDownloadConig picks one by key and chip identity. Both maps are filled by the
 * first call that finds them null.
 */
using Quaneno.Properties;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;


namespace Quaneno.Core
{
    /// <summary>
    /// Static tables shared by every caller; no method here clears or reloads them once they are
    /// built.
    /// </summary>
    internal static class ChipFamilyLoader
    {
        /// <summary>
        /// Group to family info. It also serves as the flag that the chip-family XML has been
        /// loaded, and GetInfoByGroup adds NullChipFamilyInfo entries to it for groups the XML
        /// lacks.
        /// </summary>
        private static Dictionary<ChipGroup, IChipFamilyInfo> s_infoMap;
        /// <summary>
        /// Chip body name, from the name attribute of group_mapping/chip, to group; consulted
        /// before the family map.
        /// </summary>
        private static Dictionary<string, ChipGroup> s_chipGroupMap;
        /// <summary>
        /// Family to group, the fallback when a body name is not in s_chipGroupMap.
        /// </summary>
        private static Dictionary<ChipFamily, ChipGroup> s_familyGroupMap;
        /// <summary>
        /// OTP body id to its merged download information; holds only ids whose entries produced at
        /// least one trim tolerance.
        /// </summary>
        private static Dictionary<string, OtpDownloadInformation> s_otpDownloadConigMap;

        /// <summary>
        /// Returns the settings stored under the body name or the group key whose tolerance list
        /// fits this chip, or null when neither key fits.
        /// </summary>
        public static OtpDownloadInformation GetDownloadConig( Otp otp, ChipFamily family, string body, string groupKey, ChipRevision revision, int chipId0, int chipId1 )
        {
            // A build stores an empty map rather than null, so later calls that find no match do
            // not parse the resources again.
            if( s_otpDownloadConigMap == null )
                LoadOtpDownloadConfigXml();

            // Order matters: an entry stored under the body name wins over one stored under the
            // group key.
            foreach( string key in new[] { body, groupKey } )
            {
                if( !( s_otpDownloadConigMap?.ContainsKey( key ) ?? false ) )
                    continue;

                // A tolerance tuple is (revision, chipId0, chipId1, trims). It fits when both chip
                // IDs equal the chip's IDs, or when its revision matches and both its IDs are 0,
                // which acts as a revision-wide entry. For example, a chip with revision R and IDs
                // 5 and 9 fits (R2,5,9) by IDs and (R,0,0) by revision, but not (R,5,8).
                if( s_otpDownloadConigMap[ key ].TrimTolerances
                    .FirstOrDefault( item => ( item.Item2 == chipId0 && item.Item3 == chipId1 ) ||
                                        ( item.Item1 == revision && item.Item2 == 0 && item.Item3 == 0 ) ) != null )
                {
                    // The stored object is updated in place and returned, so each call for this
                    // key receives the same instance, adjusted for the given otp.
                    var information = s_otpDownloadConigMap[ key ];
                    information.UpdateOptionAddressOffset( otp );
                    return information;
                }
            }

            return null;
        }

        /// <summary>
        /// Both overloads turn the body id into its string form and share the same group
        /// resolution.
        /// </summary>
        public static IChipFamilyInfo GetInfo( ChipFamily family, OtpId body ) => GetInfoByGroup( GetGroup( family, body.ToString() ) );
        public static IChipFamilyInfo GetInfo( ChipFamily family, MaskRomId body ) => GetInfoByGroup( GetGroup( family, body.ToString() ) );

        /// <summary>
        /// The body name wins over the family. If neither is mapped, the result is
        /// ChipGroup.Unknown, which GetInfoByGroup answers like any other group.
        /// </summary>
        private static ChipGroup GetGroup( ChipFamily family, string body )
        {
            // s_infoMap doubles as the loaded flag for all three family maps, since
            // LoadChipFamilyXml fills them together.
            if ( s_infoMap == null )
                LoadChipFamilyXml();

            if ( s_chipGroupMap.TryGetValue( body, out var group ) )
                return group;

            return s_familyGroupMap.TryGetValue( family, out group ) ? group : ChipGroup.Unknown;
        }

        private static IChipFamilyInfo GetInfoByGroup( ChipGroup group )
        {
            if ( s_infoMap == null )
                LoadChipFamilyXml();

            if ( s_infoMap != null && s_infoMap.TryGetValue( group, out var result ) )
                return result;

            // A group missing from the XML gets a NullChipFamilyInfo, which is stored so the same
            // instance is returned on later calls.
            result = new NullChipFamilyInfo();

            if ( s_infoMap != null )
                s_infoMap[ group ] = result;

            return result;
        }

        private static void LoadChipFamilyXml()
        {
            // The resource holds XML text; it is re-encoded as UTF-8 bytes so XmlDocument can read
            // it as a stream.
            using ( var strm = new MemoryStream( Encoding.UTF8.GetBytes( Quaneno.Properties.Resources.chip_family ) ) )
            {
                var doc = new XmlDocument();
                doc.Load( strm );

                var nsmgr = new XmlNamespaceManager( doc.NameTable );
                // Binding the prefix x to the root's namespace lets the XPath queries below match
                // elements whether the document declares a default namespace or none.
                if ( doc.DocumentElement != null )
                    nsmgr.AddNamespace( "x", doc.DocumentElement.NamespaceURI );

                // All three maps come from one document: groups under families/group, and the two
                // name-to-group tables under families/group_mapping.
                s_infoMap = LoadInfoMap( doc, nsmgr );
                s_chipGroupMap = LoadChipGroupMap( doc, nsmgr );
                s_familyGroupMap = LoadFamilyGroupMap( doc, nsmgr );
            }
        }

        /// <summary>
        /// For each family with a resource, reads its firmware and hardware documents side by side.
        /// Every otp id found in either becomes a candidate key. An entry is kept only if each side
        /// with text supplies its required tags and the hardware side yields trim tolerances for
        /// its chip versions.
        /// </summary>
        private static void LoadOtpDownloadConfigXml()
        {
            // An otps root with no children: selecting otp nodes in it yields nothing, so a side
            // without text contributes no keys.
            const string whiteSpaceXmlString = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><otps />";

            // Per family: the firmware resource text and the tag names that every otp entry in it
            // must contain; an entry missing any of them is dropped.
            var FIRMWARE_COLLECTION = new Dictionary<ChipFamily, Tuple<string, string[]>>()
            {
                { ChipFamily.NY1A , Tuple.Create( Quaneno.Properties.Resources.NY1_FW_Otp_Download_Config , new [] { "WRITER_Enter_Mode","WRITER_Program_Mode","MTPFR_type","MTPFR","MTPFR_number","MTP_Parameter1","MTP_Parameter2","MTP_Parameter3","IHRC_Special","ILRC_Special","IVRC_Special","Program_High_Voltage_setting","MTP_CP_Type" } ) },
                { ChipFamily.NY2A , Tuple.Create( Quaneno.Properties.Resources.NY2_FW_Otp_Download_Config , new [] { "WRITER_Enter_Mode","WRITER_Program_Mode","MTPFR_type","MTPFR","MTPFR_number","MTP_Parameter1","MTP_Parameter2","MTP_Parameter3","IHRC_Special","ILRC_Special","IVRC_Special","Program_High_Voltage_setting","MTP_CP_Type" } ) },
                { ChipFamily.NY3B , Tuple.Create( Quaneno.Properties.Resources.NY3_FW_Otp_Download_Config , new [] { "WRITER_Enter_Mode","WRITER_Program_Mode","MTPFR_type","MTPFR","MTPFR_number","MTP_Parameter1","MTP_Parameter2","MTP_Parameter3","IHRC_Special","ILRC_Special","IVRC_Special","Program_High_Voltage_setting","MTP_CP_Type" } ) },
                { ChipFamily.NY3M , Tuple.Create( Quaneno.Properties.Resources.NY3M_FW_Otp_Download_Config , new [] { "WRITER_Enter_Mode","WRITER_Program_Mode","MTPFR_type","MTPFR","MTPFR_number","MTP_Parameter1","MTP_Parameter2","MTP_Parameter3","IHRC_Special","ILRC_Special","IVRC_Special","Program_High_Voltage_setting","MTP_CP_Type" } ) },
                { ChipFamily.NY3W , Tuple.Create( Quaneno.Properties.Resources.NY3W_FW_Otp_Download_Config , new [] { "WRITER_Enter_Mode","WRITER_Program_Mode","MTPFR_type","MTPFR","MTPFR_number","MTP_Parameter1","MTP_Parameter2","MTP_Parameter3","IHRC_Special","ILRC_Special","IVRC_Special","Program_High_Voltage_setting","MTP_CP_Type" } ) },
                { ChipFamily.NY4A , Tuple.Create( Quaneno.Properties.Resources.NY4_FW_Otp_Download_Config , new [] { "WRITER_Enter_Mode","WRITER_Program_Mode","MTPFR_type","MTPFR","MTPFR_number","MTP_Parameter1","MTP_Parameter2","MTP_Parameter3","IHRC_Special","ILRC_Special","IVRC_Special","Program_High_Voltage_setting","MTP_CP_Type" } ) },
                { ChipFamily.NY5A , Tuple.Create( Quaneno.Properties.Resources.NY5_FW_Otp_Download_Config , new [] { "WRITER_Enter_Mode","WRITER_Program_Mode","MTPFR_type","MTPFR","MTPFR_number","MTP_Parameter1","MTP_Parameter2","MTP_Parameter3","IHRC_Special","ILRC_Special","IVRC_Special","Program_High_Voltage_setting","MTP_CP_Type" } ) },
                { ChipFamily.IxbeZo , Tuple.Create( Quaneno.Properties.Resources.IxbeZo_FW_Otp_Download_Config , new [] { "WRITER_Enter_Mode","WRITER_Program_Mode","MTPFR_type","MTPFR","MTPFR_number","MTP_Parameter1","MTP_Parameter2","MTP_Parameter3","IHRC_Special","ILRC_Special","IVRC_Special","Program_High_Voltage_setting","MTP_CP_Type" } ) },
                { ChipFamily.NY6A , Tuple.Create( Quaneno.Properties.Resources.NY6_FW_Otp_Download_Config , new [] { "WRITER_Enter_Mode","WRITER_Program_Mode","MTPFR_type","MTPFR","MTPFR_number","MTP_Parameter1","MTP_Parameter2","MTP_Parameter3","IHRC_Special","ILRC_Special","IVRC_Special","Program_High_Voltage_setting","MTP_CP_Type" } ) },
                { ChipFamily.NY7A , Tuple.Create( Quaneno.Properties.Resources.VALRATRA_FW_Otp_Download_Config , new [] { "WRITER_Enter_Mode","WRITER_Program_Mode","MTPFR_type","MTPFR","MTPFR_number","MTP_Parameter1","MTP_Parameter2","MTP_Parameter3","IHRC_Special","ILRC_Special","IVRC_Special","Program_High_Voltage_setting","MTP_CP_Type" } ) },
                { ChipFamily.NY8A , Tuple.Create( Quaneno.Properties.Resources.NY8_FW_Otp_Download_Config , new [] { "WRITER_Enter_Mode","WRITER_Program_Mode","MTPFR_type","MTPFR","MTPFR_number","MTP_Parameter1","MTP_Parameter2","MTP_Parameter3","IHRC_Special","ILRC_Special","IVRC_Special","Program_High_Voltage_setting","MTP_CP_Type" } ) },
                { ChipFamily.NY8T , Tuple.Create( Quaneno.Properties.Resources.NY8T_FW_Otp_Download_Config , new [] { "WRITER_Enter_Mode","WRITER_Program_Mode","MTPFR_type","MTPFR","MTPFR_number","MTP_Parameter1","MTP_Parameter2","MTP_Parameter3","IHRC_Special","ILRC_Special","IVRC_Special","Program_High_Voltage_setting","MTP_CP_Type" } ) },
                { ChipFamily.TELTENIX , Tuple.Create( Quaneno.Properties.Resources.TELTENIX_FW_Otp_Download_Config , new [] { "WRITER_Enter_Mode","WRITER_Program_Mode","MTPFR_type","MTPFR","MTPFR_number","MTP_Parameter1","MTP_Parameter2","MTP_Parameter3","IHRC_Special","ILRC_Special","IVRC_Special","Program_High_Voltage_setting","MTP_CP_Type" } ) },
                { ChipFamily.NY9TA , Tuple.Create( Quaneno.Properties.Resources.NY9T_FW_Otp_Download_Config , new [] { "WRITER_Enter_Mode","WRITER_Program_Mode","MTPFR_type","MTPFR","MTPFR_number","MTP_Parameter1","MTP_Parameter2","MTP_Parameter3","IHRC_Special","ILRC_Special","IVRC_Special","Program_High_Voltage_setting","MTP_CP_Type" } ) },
                { ChipFamily.NY9UB , Tuple.Create( Quaneno.Properties.Resources.NY9UB_FW_Otp_Download_Config , new [] { "WRITER_Enter_Mode","WRITER_Program_Mode","MTPFR_type","MTPFR","MTPFR_number","MTP_Parameter1","MTP_Parameter2","MTP_Parameter3","IHRC_Special","ILRC_Special","IVRC_Special","Program_High_Voltage_setting","MTP_CP_Type" } ) },
                { ChipFamily.NX1 , Tuple.Create( Quaneno.Properties.Resources.NX1_FW_Otp_Download_Config , new [] { "WRITER_Enter_Mode","WRITER_Program_Mode","MTPFR_type","MTPFR","MTPFR_number","MTP_Parameter1","MTP_Parameter2","MTP_Parameter3","IHRC_Special","ILRC_Special","IVRC_Special","Program_High_Voltage_setting","MTP_CP_Type" } ) },
                { ChipFamily.NX1EF , Tuple.Create( Quaneno.Properties.Resources.NX1EF_FW_Otp_Download_Config , new [] { "WRITER_Enter_Mode","WRITER_Program_Mode","MTPFR_type","MTPFR","MTPFR_number","MTP_Parameter1","MTP_Parameter2","MTP_Parameter3","IHRC_Special","ILRC_Special","IVRC_Special","Program_High_Voltage_setting","MTP_CP_Type" } ) },
            };

            // Per family: the hardware resource text, the tag names each otp entry must contain
            // (an empty array requires none), and the trim types whose tolerances every VERSION
            // element must give.
            var HARDWARE_COLLECTION = new Dictionary<ChipFamily, Tuple<string, string[], TrimType[]>>()
            {
                { ChipFamily.NY1A , Tuple.Create( Quaneno.Properties.Resources.NY1_HW_Otp_Download_Config , new string[]{ }, new TrimType[] { TrimType.IHRC }) },
                { ChipFamily.NY2A , Tuple.Create( Quaneno.Properties.Resources.NY2_HW_Otp_Download_Config , new string[]{ }, new TrimType[] { TrimType.IHRC }) },
                { ChipFamily.NY3B , Tuple.Create( Quaneno.Properties.Resources.NY3_HW_Otp_Download_Config , new string[]{ }, new TrimType[] { TrimType.IHRC }) },
                { ChipFamily.NY3M , Tuple.Create( Quaneno.Properties.Resources.NY3M_HW_Otp_Download_Config , new string[]{ }, new TrimType[] { TrimType.IHRC }) },
                { ChipFamily.NY3W , Tuple.Create( Quaneno.Properties.Resources.NY3W_HW_Otp_Download_Config , new string[]{ }, new TrimType[] { TrimType.IHRC }) },
                { ChipFamily.NY4A , Tuple.Create( Quaneno.Properties.Resources.NY4_HW_Otp_Download_Config , new string[]{ }, new TrimType[] { TrimType.IHRC }) },
                { ChipFamily.NY5A , Tuple.Create( Quaneno.Properties.Resources.NY5_HW_Otp_Download_Config , new string[]{ }, new TrimType[] { TrimType.IHRC }) },
                { ChipFamily.IxbeZo , Tuple.Create( Quaneno.Properties.Resources.IxbeZo_HW_Otp_Download_Config , new string[]{ }, new TrimType[] { TrimType.IHRC }) },
                { ChipFamily.NY6A , Tuple.Create( Quaneno.Properties.Resources.NY6_HW_Otp_Download_Config , new string[]{ }, new TrimType[] { TrimType.IHRC }) },
                { ChipFamily.NY7A , Tuple.Create( Quaneno.Properties.Resources.VALRATRA_HW_Otp_Download_Config , new string[]{ }, new TrimType[] { TrimType.IHRC }) },
                { ChipFamily.NY8A , Tuple.Create( Quaneno.Properties.Resources.NY8_HW_Otp_Download_Config , new string[]{ "TRIM_COMMAND_BIT", "ILRC_TRIM_TYPE", "IHRC_TRIM", "ILRC_TRIM" }, new TrimType[] { TrimType.IHRC, TrimType.ILRC, TrimType.VHRC, TrimType.MTP_CLKIN }) },
                { ChipFamily.NY8T , Tuple.Create( Quaneno.Properties.Resources.NY8T_HW_Otp_Download_Config , new string[]{ "TRIM_COMMAND_BIT", "ILRC_TRIM_TYPE", "IHRC_TRIM", "ILRC_TRIM" }, new TrimType[] { TrimType.IHRC, TrimType.ILRC, TrimType.VHRC, TrimType.MTP_CLKIN }) },
                { ChipFamily.TELTENIX , Tuple.Create( Quaneno.Properties.Resources.TELTENIX_HW_Otp_Download_Config , new string[]{ "IHRC_TRIM", "ILRC_TRIM" }, new TrimType[] { TrimType.IHRC, TrimType.ILRC }) },
                { ChipFamily.NY9TA , Tuple.Create( Quaneno.Properties.Resources.NY9T_HW_Otp_Download_Config , new string[]{ }, new TrimType[] { TrimType.IHRC }) },
                { ChipFamily.NY9UB , Tuple.Create( Quaneno.Properties.Resources.NY9UB_HW_Otp_Download_Config , new string[]{ }, new TrimType[] { TrimType.IHRC }) },
                { ChipFamily.NX1 , Tuple.Create( Quaneno.Properties.Resources.NX1_HW_Otp_Download_Config , new string[]{ }, new TrimType[] { TrimType.IHRC, TrimType.ILRC }) },
                { ChipFamily.NX1EF , Tuple.Create( Quaneno.Properties.Resources.NX1EF_HW_Otp_Download_Config , new string[]{ "IHRC_TRIM", "ILRC_TRIM", "CP_PASS" }, new TrimType[] { TrimType.IHRC, TrimType.ILRC }) },
            };

            // Families come in the order Enum.GetValues returns them, ascending by value. Because
            // an id already in the map is skipped below, the first family to produce an entry for
            // a shared id keeps it.
            var loadingFamily = ( from family in Enum.GetValues( typeof ( ChipFamily ) ).OfType<ChipFamily>()
                              where FIRMWARE_COLLECTION.ContainsKey( family ) || HARDWARE_COLLECTION.ContainsKey( family )
                              select family );

            // Assigned before the loop so GetDownloadConig sees an empty map, not null, even if no
            // family yields an entry.
            s_otpDownloadConigMap = new Dictionary<string, OtpDownloadInformation>();
            foreach ( var family in loadingFamily )
            {
                // Either lookup can be null; the null-conditional reads below treat that like an
                // empty resource.
                var fw = FIRMWARE_COLLECTION.ContainsKey( family ) ? FIRMWARE_COLLECTION[ family ] : null;
                var hw = HARDWARE_COLLECTION.ContainsKey( family ) ? HARDWARE_COLLECTION[ family ] : null;

                // An empty resource string also loads the empty otps root; the IsNullOrEmpty checks
                // below skip that side.
                using ( var fwStream = new MemoryStream( Encoding.UTF8.GetBytes( string.IsNullOrEmpty( fw?.Item1 ) ? whiteSpaceXmlString : fw.Item1 ) ) )
                using ( var hwStream = new MemoryStream( Encoding.UTF8.GetBytes( string.IsNullOrEmpty( hw?.Item1 ) ? whiteSpaceXmlString : hw.Item1 ) ) )
                {
                    var fwDoc = new XmlDocument();
                    fwDoc.Load( fwStream );
                    var fwNsmgr = new XmlNamespaceManager( fwDoc.NameTable );
                    if ( fwDoc.DocumentElement != null )
                        fwNsmgr.AddNamespace( "x", fwDoc.DocumentElement.NamespaceURI );

                    var hwDoc = new XmlDocument();
                    hwDoc.Load( hwStream );
                    var hwNsmgr = new XmlNamespaceManager( hwDoc.NameTable );
                    if ( hwDoc.DocumentElement != null )
                        hwNsmgr.AddNamespace( "x", hwDoc.DocumentElement.NamespaceURI );

                    // find the collection of OTP information set
                    var bodyKeys = new List<string>();

                    // find the key from firmware
                    foreach ( var body in ( fwDoc.SelectNodes( "/x:otps/x:otp" , fwNsmgr )?.OfType<XmlNode>() ?? new List<XmlNode>() )
                        .Select( node => node.Attributes?[ "id" ]?.Value )
                        .Where( body => !string.IsNullOrEmpty( body ) ) )
                    {
                        // The list keeps first-seen order and drops repeats, so an id present in
                        // both documents is processed once.
                        if ( !bodyKeys.Contains( body ) ) bodyKeys.Add( body );
                    }

                    // find the key from hardware
                    foreach ( var body in ( hwDoc.SelectNodes( "/x:otps/x:otp" , hwNsmgr )?.OfType<XmlNode>() ?? new List<XmlNode>() )
                        .Select( node => node.Attributes?[ "id" ]?.Value )
                        .Where( body => !string.IsNullOrEmpty( body ) ) )
                    {
                        if ( !bodyKeys.Contains( body ) ) bodyKeys.Add( body );
                    }

                    // build OTP download information
                    foreach ( string key in bodyKeys )
                    {
                        if ( s_otpDownloadConigMap.ContainsKey( key ) )
                            continue;

                        // A fresh object is built for each id; it reaches the map only at the end
                        // of this iteration.
                        var infomation = new OtpDownloadInformation();

                        // write firmware collection
                        if ( !string.IsNullOrEmpty( fw?.Item1 ) )
                        {
                            // A working copy of the required names. Each name met below is struck
                            // off, and any name left over means the firmware entry is incomplete.
                            var bodyIds = ( fw?.Item2 ?? new string[0] ).ToList();

                            var xmlNode = fwDoc.SelectSingleNode( $"x:otps/x:otp[@id='{key}']" , fwNsmgr );
                            // An id found only in the hardware document has no firmware entry, so
                            // it is skipped whenever the family has firmware text.
                            if ( xmlNode == null )
                                continue;

                            var items = xmlNode.ChildNodes.OfType<XmlNode>();
                            foreach ( var node in items ?? new List<XmlNode>() )
                            {
                                if ( bodyIds.Contains( node.Name ) )
                                    bodyIds.Remove( node.Name );

                                // Firmware values are stored as raw text, whether required or not;
                                // no address parsing happens on this side.
                                infomation.AddOption( node.Name , node.InnerText );
                            }

                            // If an entry lacks just one required name, Count is 1 here and the id
                            // is skipped.
                            if ( bodyIds.Count > 0 )
                                continue;
                        }

                        // write hardware collection
                        if ( !string.IsNullOrEmpty( hw?.Item1 ) )
                        {
                            // The same striking-off check as on the firmware side, run against the
                            // hardware required names.
                            var bodyIds = ( hw?.Item2 ?? new string[0] ).ToList();

                            var xmlNode = hwDoc.SelectSingleNode( $"x:otps/x:otp[@id='{key}']" , hwNsmgr );
                            // Likewise, an id found only in the firmware document is skipped
                            // whenever the family has hardware text.
                            if ( xmlNode == null )
                                continue;

                            // VERSIONS is left out here because its tolerances are read separately
                            // below.
                            var items = xmlNode.ChildNodes.OfType<XmlNode>().Where( item => item.Name != "VERSIONS" );
                            foreach ( var node in items ?? new List<XmlNode>() )
                            {
                                // The two trim-setting blocks are parsed into trim information
                                // objects. LoadTrimInformation returns null when a block has no
                                // usable trim bits.
                                if ( node.Name == "IHRC_TRIM_SETTING" )
                                    infomation.IHRCTrimInformation = LoadTrimInformation( node , "IHRC" , infomation );
                                else if ( node.Name == "VHRC_TRIM_SETTING" )
                                    infomation.VHRCTrimInformation = LoadTrimInformation( node , "VHRC" , infomation );
                                else if ( node.InnerText == node.InnerXml )
                                {
                                    if ( bodyIds.Contains( node.Name ) )
                                        bodyIds.Remove( node.Name );

                                    // A value in address[end:start] form becomes an OtpOption;
                                    // anything else is stored as raw text under the same name.
                                    var option = GetOtpOption( node.Name , node.InnerText , false , infomation );
                                    if ( option != null )
                                        infomation.AddOption( node.Name , option );
                                    else
                                        infomation.AddOption( node.Name , node.InnerText );
                                }
                                else
                                {
                                    // A grouping element: its children are stored one by one under
                                    // their own names, and the group's own name is not kept as an
                                    // option.
                                    foreach ( var item in node.ChildNodes.OfType<XmlNode>() ?? new List<XmlNode>() )
                                    {
                                        if ( bodyIds.Contains( item.Name ) )
                                            bodyIds.Remove( item.Name );

                                        // Only children of CP_ADDRESS are flagged as chip probe
                                        // options.
                                        var option = GetOtpOption( item.Name , item.InnerText , node.Name == "CP_ADDRESS" , infomation );
                                        if ( option != null )
                                            infomation.AddOption( item.Name , option );
                                        else
                                            infomation.AddOption( item.Name , item.InnerText );
                                    }
                                }
                            }

                            if ( bodyIds.Count > 0 )
                                continue;

                            // write each chip version trim tolerance
                            var versions = hwDoc.SelectNodes( $"x:otps/x:otp[@id='{key}']/x:VERSIONS/VERSION" , hwNsmgr )?.OfType<XmlNode>() ?? new List<XmlNode>();
                            // Each VERSION element yields one tolerance tuple. A fatal problem
                            // clears the whole list, which later drops the id.
                            foreach ( var node in versions )
                            {
                                // chip revision
                                var attrib = node.Attributes[ "revision" ];
                                // The revision is mandatory and must name a ChipRevision member.
                                // Without it the list is cleared and the remaining versions are
                                // not read.
                                if ( attrib == null || !Enum.TryParse( attrib.Value , out ChipRevision revision ) )
                                {
                                    // item does not exist, therefore skip this key
                                    infomation.TrimTolerances.Clear();
                                    break;
                                }

                                // chip ID 0
                                var chipId0 = 0;
                                attrib = node.Attributes[ "chipid0" ];
                                // A missing or unparsable chip ID defaults to 0. A tuple whose IDs
                                // are both 0 is treated by GetDownloadConig as fitting any chip of
                                // its revision.
                                if ( attrib == null || !StringUtils.TryParseInteger( attrib.Value , out chipId0 ) )
                                    chipId0 = 0;

                                // chip ID 1
                                var chipId1 = 0;
                                attrib = node.Attributes[ "chipid1" ];
                                if ( attrib == null || !StringUtils.TryParseInteger( attrib.Value , out chipId1 ) )
                                    chipId1 = 0;

                                // Rebuilt for each version and keyed by each required trim type's
                                // description text, so every VERSION must list all of the family's
                                // required trims under those names.
                                var needTrims = ( hw?.Item3 )?.ToDictionary( trim => EnumEx.GetDescription( trim ) , value => value ) ?? new Dictionary<string , TrimType>();

                                var versionMap = new Dictionary<TrimType , double>();

                                // Only text-only children are candidates; a child with nested
                                // elements is passed over.
                                var children = node.ChildNodes.OfType<XmlNode>().Where( item => item.InnerText == item.InnerXml ) ?? new List<XmlNode>();
                                foreach ( var child in children )
                                {
                                    // A text child that is not a number clears the tolerances and
                                    // stops reading this version's children, whether or not its
                                    // tag names a required trim.
                                    if ( !StringUtils.TryParseDouble( child.InnerText , out double tolerance ) )
                                    {
                                        // item does not exist, therefore skip this key and clear map
                                        infomation.TrimTolerances.Clear();
                                        versionMap.Clear();
                                        break;
                                    }

                                    // Only tags naming one of this family's required trim
                                    // descriptions are recorded; an unlisted or repeated tag is
                                    // skipped.
                                    if ( needTrims.TryGetValue( child.Name , out TrimType trimType ) )
                                    {
                                        versionMap.Add( trimType , tolerance );
                                        needTrims.Remove( child.Name );
                                    }
                                }

                                // A version that supplied no required trim adds no tuple.
                                if ( versionMap.Count > 0 )
                                    infomation.TrimTolerances.Add( Tuple.Create( revision , chipId0 , chipId1 , versionMap ) );

                                // item does not exist, therefore skip this key and clear map
                                if ( needTrims.Count > 0 )
                                {
                                    // For example, NY8A needs four trims. A VERSION giving three
                                    // of them leaves one name in needTrims, so every tolerance
                                    // gathered for this id, including those from earlier versions,
                                    // is discarded.
                                    infomation.TrimTolerances.Clear();
                                    break;
                                }
                            }

                            if ( infomation.TrimTolerances.Count == 0 )
                                continue;
                        }

                        // The tolerance list is filled only in the hardware branch, so an id from
                        // a family whose hardware text is empty never reaches the map.
                        if ( infomation.TrimTolerances.Count > 0 )
                            s_otpDownloadConigMap.Add( key , infomation );
                    }
                }
            }
        }

        /// <summary>
        /// Builds trim information for one trim-setting block, with key as the tag prefix, so IHRC
        /// reads the IHRC_OPTION and IHRC_TRIM children. Options not in address form are dropped.
        /// Each trim child needs a type, a frequency and a bit range, and a child lacking any of
        /// them is skipped. Returns null when no bit was mapped.
        /// </summary>
        private static ITrimInformation LoadTrimInformation( XmlNode item , string key , IOtpDownloadInformation otpDonwloadInformation )
        {
            var optionItems = item.SelectNodes( $"{key}_OPTION" );
            if ( optionItems == null )
                return null;

            var options = new List<OtpOption>();
            foreach ( var j in optionItems.OfType<XmlNode>() )
            {
                var option = GetOtpOption( j.Name , j.InnerText , false , otpDonwloadInformation );
                if ( option != null ) options.Add( option );
            }

            var valueDict = new Dictionary<byte , TrimValueInformation>();

            var valueList = item.SelectNodes( $"{key}_TRIM" );
            if ( valueList == null )
                return null;

            foreach ( var element in valueList.OfType<XmlNode>() )
            {
                // freuquency type
                if ( !StringUtils.TryParseInteger( element.SelectSingleNode( $"{key}_TRIM_TYPE" )?.InnerText ?? string.Empty , out int frequencyType ) )
                    continue;

                // freuquency
                if ( !StringUtils.TryParseInteger( element.SelectSingleNode( $"{key}_TRIM_FREQUENCY" )?.InnerText ?? string.Empty , out int frequency ) )
                    continue;

                // trim bit
                var bit = Regex.Match( element.SelectSingleNode( $"{key}_TRIM_OPTION_VALUE" )?.InnerText ?? string.Empty , @"^\[(?<END_BIT>\d+)(:(?<START_BIT>\d+))?]$" );
                if ( !bit.Success )
                    continue;

                var endGroup = bit.Groups[ "END_BIT" ];
                if ( !endGroup.Success || !StringUtils.TryParseInteger( endGroup.Value , out int endBit ) )
                    continue;

                var startGroup = bit.Groups[ "START_BIT" ];
                // With no start bit, the range is the single end bit.
                if ( !startGroup.Success )
                    startGroup = endGroup;

                if ( !StringUtils.TryParseInteger( startGroup.Value , out int startBit ) )
                    continue;

                // Each bit from start to end inclusive maps to the same type and frequency, so
                // "[7:4]" fills bits 4, 5, 6 and 7 and "[3]" fills only bit 3. A start above the
                // end fills nothing. A bit already filled by an earlier trim child makes
                // Dictionary.Add throw.
                for ( var bitPointer = ( byte )startBit; bitPointer <= endBit; bitPointer++ )
                    valueDict.Add( bitPointer , new TrimValueInformation( ( byte )frequencyType , frequency ) );
            }

            // the count should not equal to 0
            return valueDict.Count == 0 ? null : new TrimInformation( options.ToArray() , valueDict );
        }

        /// <summary>
        /// Maps body name to group from group_mapping/chip. Entries whose group does not parse are
        /// skipped, and a later entry for the same name replaces an earlier one.
        /// </summary>
        private static Dictionary<string, ChipGroup> LoadChipGroupMap( XmlNode doc, XmlNamespaceManager nsmgr )
        {
            var result = new Dictionary<string, ChipGroup>();

            foreach ( var node in doc.SelectNodes( "/x:families/x:group_mapping/x:chip" , nsmgr )?.OfType<XmlNode>() ?? new List<XmlNode>() )
            {
                var _body = node.Attributes?[ "name" ].Value;
                if ( Enum.TryParse( node.Attributes?[ "group" ].Value , out ChipGroup group ) )
                    result[ _body ] = group;
            }

            return result;
        }

        /// <summary>
        /// Same pattern for group_mapping/family, except that both the family and the group must
        /// parse as enum members.
        /// </summary>
        private static Dictionary<ChipFamily, ChipGroup> LoadFamilyGroupMap( XmlNode doc, XmlNamespaceManager nsmgr )
        {
            var result = new Dictionary<ChipFamily, ChipGroup>();

            foreach ( var node in doc.SelectNodes( "/x:families/x:group_mapping/x:family" , nsmgr )?.OfType<XmlNode>() ?? new List<XmlNode>() )
            {
                var _family = node.Attributes?[ "name" ].Value;
                var _group = node.Attributes?[ "group" ].Value;

                if ( Enum.TryParse( _family , out ChipFamily chipFamily ) && Enum.TryParse( _group , out ChipGroup chipGroup ) )
                    result[ chipFamily ] = chipGroup;
            }

            return result;
        }

        /// <summary>
        /// Keyed by the group each element parses to; a later group element with the same group
        /// replaces the earlier one.
        /// </summary>
        private static Dictionary<ChipGroup, IChipFamilyInfo> LoadInfoMap( XmlNode doc, XmlNamespaceManager nsmgr )
        {
            var result = new Dictionary<ChipGroup, IChipFamilyInfo>();

            foreach ( var node in doc.SelectNodes( "/x:families/x:group" , nsmgr )?.OfType<XmlNode>() ?? new List<XmlNode>() )
            {
                var info = ReadXmlFamily( node , nsmgr );
                result[ info.Group ] = info;
            }

            return result;
        }

        /// <summary>
        /// Reads one group element: its name as the ChipGroup, its reserved-bit children keyed by
        /// name, and the ROM and RAM bus widths from bus_width.
        /// </summary>
        private static ChipFamilyInfo ReadXmlFamily( XmlNode node, XmlNamespaceManager nsmgr )
        {
            var info = new ChipFamilyInfo();

            // read family name
            if ( node.Attributes != null && Enum.TryParse( node.Attributes[ "name" ].Value, out ChipGroup group ) )
                info.Group = group;

            // reserved bit
            foreach ( var property in node.SelectNodes( "x:reserved-bit" , nsmgr )?.OfType<XmlNode>() ?? new List<XmlNode>() )
            {
                var bit = GetSwReservedBit( property );
                // A later reserved bit with the same name replaces an earlier one.
                info.ReservedBitMap[ bit.Name ] = bit;
            }

            // A missing bus_width element falls back to the text 0 before parsing.
            info.RombusWidth = StringUtils.ParseInteger( node.SelectSingleNode( "x:bus_width" , nsmgr )?.Attributes?[ "rom_bus" ].Value ?? "0" );
            info.RambusWidth = StringUtils.ParseInteger( node.SelectSingleNode( "x:bus_width" , nsmgr )?.Attributes?[ "ram_bus" ].Value ?? "0" );

            return info;
        }

        /// <summary>
        /// The addr_byte, bit and enable_value values fall back to the text 0 when the node has no
        /// attribute collection.
        /// </summary>
        private static SwReservedBit GetSwReservedBit( XmlNode node )
        {
            return new SwReservedBit
            {
                Name = node.Attributes?[ "name" ].Value,
                AddressOffsetFromConfigBlockInByte = StringUtils.ParseInteger( node.Attributes?[ "addr_byte" ].Value ?? "0" ),
                BitOffset = StringUtils.ParseInteger( node.Attributes?[ "bit" ].Value ?? "0" ),
                EnableValue = StringUtils.ParseInteger( node.Attributes?[ "enable_value" ].Value ?? "0" ),
            };
        }

        /// <summary>
        /// Matches the whole string: an address, either hexadecimal with a 0x or 0X prefix or
        /// decimal, followed by a bracketed bit range [end] or [end:start].
        /// </summary>
        private static readonly Regex ADDRESS_REGEX = new Regex( @"^(?<ADDRESS>(0[xX]([0-9a-fA-F]+))|(\d+))\[(?<END_BIT>\d+)(:(?<START_BIT>\d+))?]$" );

        /// <summary>
        /// Turns text like 0x10[7:4] into an OtpOption with the captured address, end bit 7 and
        /// start bit 4, while 0x10[2] gives start and end bit 2. Returns null when the text does
        /// not match or a number fails to parse, and callers then keep the raw text.
        /// </summary>
        private static OtpOption GetOtpOption(string key, string line, bool chipProbeOption, IOtpDownloadInformation information)
        {
            var match = ADDRESS_REGEX.Match( line );
            if ( !match.Success )
                return null;

            var address = match.Groups[ "ADDRESS" ];
            if ( !address.Success || !StringUtils.TryParseInteger( address.Value , out int value ) )
                return null;

            var option = new OtpOption( information )
            {
                VirtualAddress = value,
                Name = key,
            };

            address = match.Groups[ "END_BIT" ];
            if( !address.Success || !StringUtils.TryParseInteger( address.Value , out value ) )
                return null;
            // Bit numbers are cast to byte, the type OtpOption stores them as.
            option.EndBit = ( byte )value;

            address = match.Groups[ "START_BIT" ];
            if ( !address.Success )
                option.StartBit = option.EndBit;
            else
            {
                if ( !StringUtils.TryParseInteger( address.Value , out value ) )
                    return null;

                option.StartBit = ( byte )value;
            }

            option.ChipProbeOption = chipProbeOption;
            return option;
        }
    }
}
