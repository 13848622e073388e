namespace Quaneno.Assembly.Disa
{
    /// <summary>
    /// Public interface to data.
    /// </summary>
    public interface IDisaData
    {
        /// <summary>
        /// Disassembled item with its address, raw bytes and decoded parameters.
        /// </summary>
        string GetName();

        int GetAddress();

        byte[] GetByteData();

        int[] GetParams();


        /// <summary>
        /// Get name of matched instruction.
        /// </summary>
        /// <param name="config">Disasmbler options.</param>
        /// <returns>Instruction name.</returns>
        /// <remarks>
        /// By default, this function will return the instruction name defined by ISA.
        /// However, if the rules defines some relationships among regular instructions,
        /// that are similar, which allow great reduction to generate disassemble file,
        /// while these four instruction set 'BTRSS','BTRSC','BSR','BCR' are similar,
        /// so they are reduces into 'BTR'. The reduced names only apply to callback outputs only.
        /// </remarks>
        string GetCommentText(DisaConfig config);
    }
}
