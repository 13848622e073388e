/*
 * Names the SPI flash opcodes the controller sends; Default holds common serial flash values, such
 * as 0x9F for the JEDEC ID and 0x5A for SFDP. Default is one shared, mutable instance that each
 * controller keeps a reference to, so changing its fields changes them for every controller.
 */
namespace NxpWriter.Domain
{
    internal class SpiCommandSet
    {
        public static SpiCommandSet Default= new SpiCommandSet { EnableReset=0x66, Reset=0x99, ReadJedecId=0x9F
                             ,EnableWrite=0x06, Erase4K=0x00, Erase64K=0xD8, PageProgram=0x02
                             ,FastRead=0x0B, ReadSFDP=0x5A, ReadStatus1=0x05, Enter4Address=0xB7 , ExitQPI=0xFF, GlobalUnlock=0x98
                        };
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
    }
}
