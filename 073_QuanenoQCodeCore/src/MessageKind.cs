namespace Quaneno.QCode.Core
{
    /// <summary>
    /// Messages the editor's commands show through its message service; the value is the number
    /// of the message text (M1501...).
    /// </summary>
    public enum MessageKind
    {
        /// <summary>
        /// IR receive code needs IR receive enabled in the IR option.
        /// </summary>
        IRReceiveNotEnabled = 1501,

        /// <summary>
        /// IR receive code needs the IR bit count set in the IR option.
        /// </summary>
        IRBitNotSet = 1502,

        /// <summary>
        /// The LED sentence editor needs at least one output or segment pin.
        /// </summary>
        SegedGroupNothaveItemError = 1503,

        /// <summary>
        /// The LED sentence editor needs at least one action file.
        /// </summary>
        NotFoundACT = 1504,

        /// <summary>
        /// The section could not be read: {0} is the reason, {1} the section.
        /// </summary>
        InvalidFileFormat = 1505,
    }
}
