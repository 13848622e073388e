/*
 * Holds a label name as a Nyasm code element counted as one code unit.
 */
namespace Quaneno.QCode.Compiler.CodeGen.Nyasm
{
    internal class NyasmLabel : INyasmCode, INyasmElement
    {
        public NyasmLabel(string command)
        {
            // Name is set only here, from the command argument.
            Name = command;
        }
        public string Name { get; private set; }
        public int CodeCount => 1;
    }
}
