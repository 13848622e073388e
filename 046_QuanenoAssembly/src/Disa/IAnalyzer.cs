/*
 * Disassembly analyzer fed an instruction with its data and offset, returning a flag and pseudo
 * code.
 */
namespace Quaneno.Assembly.Disa
{
    internal interface IAnalyzer
    {
        bool AddInst(IInst inst, byte[] data, int offset, out IPseudoCode pseudo);
        void Init();
        void Reset();
    }
}
