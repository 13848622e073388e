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
        NotSupport
    }
}
