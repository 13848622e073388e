/*
 * Describes one chip variant, built either from fixed family, id, revision, command id and four id
 * bytes, or from an id and an Otp object. Each property except Id reads from Otp when one is
 * present and falls back to the stored fields otherwise.
 */
namespace Quaneno.Core
{
    public class Ev
    {
        private readonly byte _chipId3;
        private readonly byte _chipId2;
        private readonly byte _chipId1;
        private readonly ChipRevision _revision;
        private readonly ChipFamily _family;
        private readonly int _commandId;
        private readonly byte _chipId0;
        internal static Ev UNKNOWN = new Ev(ChipFamily.UNKNOWN, EvId.UNKNOWN, ChipRevision.UNKNOWN, 0, 0, 0, 0, 0);
        
        internal Ev(ChipFamily family, EvId id, ChipRevision rev, int commandId, byte id0, byte id1, byte id2, byte id3)
        {
            _family = family;
            Id = id;
            _revision = rev;
            _commandId = commandId;
            _chipId0 = id0;
            _chipId1 = id1;
            _chipId2 = id2;
            _chipId3 = id3;
        }

        internal Ev(EvId id, Otp otp)
        {
            Id = id;
            Otp = otp;
        }

        public ChipFamily Family => Otp?.Family ?? _family;

        public EvId Id { get; }

        public ChipRevision Revision => Otp?.Revision ?? _revision;

        public int CommandId => Otp?.CommandId ?? _commandId;

        /// <summary>
        /// ChipId0 and ChipId1 are the low and high bytes of Otp.ChipId0, and ChipId2 and ChipId3
        /// those of Otp.ChipId1; for example, 0x1234 gives ChipId0 0x34 and ChipId1 0x12.
        /// </summary>
        public byte ChipId0 => (byte)(this.Otp?.ChipId0 &0xFF ?? _chipId0);

        public byte ChipId1 => (byte)(this.Otp?.ChipId0 >> 8 & 0xFF ?? _chipId1);

        public byte ChipId2 => (byte)(this.Otp?.ChipId1 & 0xFF ?? _chipId2);

        public byte ChipId3 => (byte)(this.Otp?.ChipId1 >> 8 & 0xFF ?? _chipId3);

        public bool IsOtp => Otp != null;

        public ISPIFlash SPIFlash => Otp?.SPIFlash;

        public Otp Otp { get; }
    }
}
