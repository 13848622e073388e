namespace Miviria.ValneBex.Device
{
    /// <summary>
    /// Reads and decodes the registers, RAM and ROM of one chip family from its emulator; the
    /// device service holds one for the current body.
    /// </summary>
    public interface IIceMemoryDataProcessor
    {
        bool IsNeedUpdateRegisterData { get; set; }

        void UpdateRegisterData(out int currentPcValue);

        bool GetAllRegisterData(out int[] regData);

        bool GetRegisterData(string registerName, out IceRegister register);

        bool GetRegisterGroup(IceRegisterType type, out IceRegister[] registerGroup);

        IceRegister GetParentRegister(IceRegister subRegister);

        void GetRegisterBitInformation(IceRegister register, out int power, out int shift);

        string[] GetRegisterGroupNameArray();

        bool GetRamData(out int[] ramData);

        bool SetRamData(int address, int data);

        bool GetRomData(out byte[] romData);

        bool UpdateRomData(byte[] romData);

        bool GetMemoryInformation(string bodyName, MemoryTypes type, out MemoryPadInfo memoryPadInfo);
    }
}
