using Quaneno.USBClassLibrary;

namespace Miviria.ValneBex.Device
{
    /// <summary>
    /// Processor of the NY6 family. The NY6 register map and memory layout are not in these
    /// sources, so this processor knows no register, group or memory page: every query answers
    /// that nothing is there, and the register and memory pads stay empty for an NY6 body.
    /// </summary>
    internal class Ny6IceMemoryDataProcessor : IceMemoryDataProcessor
    {
        public Ny6IceMemoryDataProcessor(IEmulator iceDevice, string bodyName)
            : base(iceDevice, bodyName)
        {
        }

        public override string[] GetRegisterGroupNameArray()
        {
            return new string[0];
        }

        public override byte[] ConvertToBinData(byte[] receive)
        {
            return null;
        }

        public override bool GetRegisterData(string registerName, out IceRegister register)
        {
            register = null;
            return false;
        }

        public override bool GetRegisterGroup(IceRegisterType type, out IceRegister[] registerGroup)
        {
            registerGroup = null;
            return false;
        }

        public override bool SetRamData(int address, int data)
        {
            return false;
        }

        public override bool GetMemoryInformation(string bodyName, MemoryTypes type, out MemoryPadInfo memoryPadInfo)
        {
            memoryPadInfo = new MemoryPadInfo(-1, -1, -1, -1);
            return false;
        }

        public override IceRegister GetParentRegister(IceRegister subRegister)
        {
            return null;
        }

        protected override void ParseRegisterData(int[] regData, out int[] outData)
        {
            outData = null;
        }

        protected override void ParseRamData(int[] regData, out int[] outData)
        {
            outData = null;
        }

        protected override bool GetRomDataFromIce(out byte[] outData)
        {
            outData = null;
            return false;
        }

        protected override void GetSpecialLocationRegisterValue(IceRegister iceRegister, int[] regData)
        {
        }
    }
}
