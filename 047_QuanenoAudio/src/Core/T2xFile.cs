using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Quaneno t2x tone file (.t2x): the tone data and the OTP data.
    /// </summary>
    public class T2xFile : AbstractEncodedSource
    {
        public T2xFileInfo FileInfo { get; internal set; } = new T2xFileInfo();

        /// <summary>
        /// Kept by reference like the data list.
        /// </summary>
        private readonly List<byte> _otpData;

        public T2xFile(List<byte> data, List<byte> otpData, List<IExternalRiffSerializable> externChunk = null)
            : base(data, externChunk)
        {
            _otpData = otpData ?? new List<byte>();
        }

        internal T2xFile(T2xFileReader reader)
            : this(reader.Data.ToList(), (reader.OtpData ?? new byte[0]).ToList(), reader.ExternChunk)
        {
            FileInfo = reader.FileInfo;
            FilePath = reader.FilePath;
        }

        public byte[] GetOTPData() => _otpData.ToArray();

        public override FileType FileType => FileType.T2X;
    }
}
