namespace Quaneno.Signal.Core
{
    /// <summary>
    /// Data result class.
    /// </summary>
    public class DataResult
    {
        /// <summary>
        /// A success result always has NO_ERROR and a buffer; a failure result always has a null
        /// Buffer.
        /// </summary>
        internal DataResult(byte[] buffer)
        {
            ErrorCode = DataErrorCode.NO_ERROR;
            Ok = true;
            Buffer = buffer;
        }

        internal DataResult(DataErrorCode id)
        {
            Ok = false;
            ErrorCode = id;
            Buffer = null;
        }

        /// <summary>
        /// ok flag.
        /// </summary>
        public bool Ok { get; private set; }

        /// <summary>
        /// error code.
        /// </summary>
        public DataErrorCode ErrorCode { get; private set; }

        /// <summary>
        /// data buffer.
        /// </summary>
        public byte[] Buffer { get; private set; }
    }
}
