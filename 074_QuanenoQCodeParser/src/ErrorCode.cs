namespace Quaneno.QCode.Parser
{
    /// <summary>
    /// Message numbers of the section checks that are reported under a name.
    /// </summary>
    internal static class ErrorCode
    {
        /// <summary>Unknown property in a section.</summary>
        public const int _101 = 101;
        /// <summary>Invalid value.</summary>
        public const int _103 = 103;
        /// <summary>Name declared twice.</summary>
        public const int _104 = 104;
        /// <summary>ICBody missing.</summary>
        public const int _200 = 200;
        /// <summary>Client missing.</summary>
        public const int _201 = 201;
        /// <summary>Voltage missing.</summary>
        public const int _202 = 202;
        /// <summary>Pin used twice.</summary>
        public const int _507 = 507;
        /// <summary>PowerOn path missing.</summary>
        public const int _702 = 702;
    }
}
