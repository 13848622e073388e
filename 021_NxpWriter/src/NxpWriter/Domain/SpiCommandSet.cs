/*
 * Holds the opcode bytes sent to the flash. The static constructor fills one shared Default
 * instance, which each IceAdapterController references rather than copies, so changing a field
 * affects every controller.
 */
namespace NxpWriter.Domain
{
	internal class SpiCommandSet
	{
		public static SpiCommandSet Default;

		public byte EnableReset;
		public byte Reset;

		public byte ReadJedecId;
		public byte EnableWrite;
		public byte Erase4K;
		public byte Erase64K;
		public byte PageProgram;

		public byte FastRead;
		public byte ReadSFDP;
		public byte ReadStatus1;

		public byte Enter4Address;
		public byte ExitQPI;
		public byte GlobalUnlock;

		static SpiCommandSet()
		{
            Default = new SpiCommandSet();
			Default.EnableReset = 0x66;
			Default.Reset = 0x99;
			Default.ReadJedecId = 0x9F;
			Default.EnableWrite = 0x06;
			Default.Erase4K = 0x00;
			Default.Erase64K = 0xD8;
			Default.PageProgram = 0x02;
			// The one dummy byte matches the dummy count of 1 that EvSpiReadCmd places in the
			// control word.
			Default.FastRead = 0x0B; // 3-Byte command, 1-Byte dummy
			Default.ReadSFDP = 0x5A;
			Default.ReadStatus1 = 0x05;
			Default.Enter4Address = 0xB7;
			Default.ExitQPI = 0xFF;
			Default.GlobalUnlock = 0x98;
		}
	}
}
