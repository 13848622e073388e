/*
 * Disassembly output sink for instructions, labels at offsets, byte-address origins, and closing.
 */
namespace Quaneno.Assembly.Disa
{
    internal interface IDisaOutput
    {
        void OutInst(IDisaDataImp data);

        void OutLabel(int offset, string name);

        void Close();

        void AddOrg(int addressInByte);
    }
}
