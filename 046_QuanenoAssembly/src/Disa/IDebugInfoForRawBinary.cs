namespace Quaneno.Assembly.Disa
{
    /// <summary>
    /// Debug information used when disassembling a raw rom binary.
    /// </summary>
    public interface IDebugInfoForRawBinary
    {
        /// <summary>
        /// Query if an address is defined to be an instruction or not.
        /// </summary>
        /// <param name="address">Address to query.</param>
        /// <returns>true if address is defined to be an instruction. Otherwise false.</returns>
        bool AddrIsInst(int address);

        /// <summary>
        /// Query if an address is defined to be an user-data or not.
        /// </summary>
        /// <param name="address">Address to query.</param>
        /// <returns>true if address is defined to be an user data. Otherwise false.</returns>
        bool AddrIsUserData(int address);

        /// <summary>
        /// Try to get label name by absulute address.
        /// </summary>
        /// <param name="address">An absulute address that want to query related label name.</param>
        /// <param name="label">A buffer to receive label name.</param>
        /// <returns>true if the label if found. Otherwise false.</returns>
        bool TryGetLabel(int address, out string label);
    }
}
