using System.Diagnostics;

namespace Quaneno.Core
{
    /// <summary>
    /// IC support situation by mask rom ID.
    /// </summary>
    [DebuggerDisplay("IcSupportSituation {MaskId} {SupportType}")]
    public struct IcSupportSituation
    {
        /// <summary>
        /// Mask rom ID.
        /// </summary>
        public MaskRomId MaskId;
        /// <summary>
        /// Support situation.
        /// </summary>
        public IcSupportType SupportType;
    }

	/// <summary>
	/// IC support type.
    /// </summary>
    public enum IcSupportType
    {
        /// <summary>
        /// Normal, supports mass production.
        /// </summary>
        Normal,
        /// <summary>
        /// Experimental, supports only for demo.
        /// </summary>
        Experimental,
        /// <summary>
        /// Deprecate, supports only for reference.
        /// </summary>
        Deprecate,
        /// <summary>
        /// Not supports.
        /// </summary>
        NotSupport,

        // Names the tools use: one that respells or restates a member above shares its value.
        /// <summary>Deprecated</summary>
        Deprecated = 4,
        /// <summary>HasWarnings</summary>
        HasWarnings = 5,
        /// <summary>Hidden</summary>
        Hidden = 6,
        /// <summary>Lambda</summary>
        Lambda = 7,
        /// <summary>NonSupport</summary>
        NonSupport = 8,
        /// <summary>NotOpen</summary>
        NotOpen = 9,
        /// <summary>NotSupported</summary>
        NotSupported = 10,
        /// <summary>PartialSupport</summary>
        PartialSupport = 11,
        /// <summary>Preliminary</summary>
        Preliminary = 12,
        /// <summary>Unknown</summary>
        Unknown = 13,
        /// <summary>Unsupport</summary>
        Unsupport = 14
    }
}
