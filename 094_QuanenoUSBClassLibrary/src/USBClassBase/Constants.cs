namespace Quaneno.USBClassLibrary.USBClassBase
{
    /// <summary>
    /// Control codes of the writers' USB driver, built as CTL_CODE(FILE_DEVICE_UNKNOWN, function,
    /// METHOD_BUFFERED, FILE_ANY_ACCESS). The function numbers are the driver's own; its header is
    /// not among these sources, so they must be checked against it.
    /// </summary>
    internal static class Constants
    {
        private const uint FILE_DEVICE_UNKNOWN = 0x00000022;
        private const uint METHOD_BUFFERED = 0;
        private const uint FILE_ANY_ACCESS = 0;

        /// <summary>
        /// Sends a standard or vendor control request, the 8-byte setup packet first.
        /// </summary>
        internal const uint IOCTL_INTUSB_STD_REQUEST = (FILE_DEVICE_UNKNOWN << 16) | (FILE_ANY_ACCESS << 14) | (0x0800 << 2) | METHOD_BUFFERED;

        /// <summary>
        /// Resets the pipe whose handle it is sent to.
        /// </summary>
        internal const uint IOCTL_INTUSB_RESET_PIPE = (FILE_DEVICE_UNKNOWN << 16) | (FILE_ANY_ACCESS << 14) | (0x0801 << 2) | METHOD_BUFFERED;
    }
}
