/*
 * Assembler callbacks for emitting opcode bytes, adding relocations by label name, reporting
 * errors and looking up label addresses.
 */
namespace Quaneno.Assembly.Asm.Service
{
    internal interface IResetVectorModAsmService
    {
        void AddOpCode(params byte[] opcodes);

        void AddRelocation(string labelName);

        void AddError(MessageCode errorCode);

        int GetAddressOfLabel(string labelName);
    }   
}
