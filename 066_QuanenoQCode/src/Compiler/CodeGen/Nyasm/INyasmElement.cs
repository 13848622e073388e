/*
 * Declares the empty marker interface that every Nyasm element shares. It also declares one shared
 * line-separator code that adds nothing to any code count.
 */
namespace Quaneno.QCode.Compiler.CodeGen.Nyasm
{
    /// <summary>
    /// Nyasm element.
    /// </summary>
    interface INyasmElement
    {
    }

    /// <summary>
    /// Nyasm line separator.
    /// </summary>
    class NyasmLineSeparator : INyasmCode
    {
        NyasmLineSeparator()
        { }

        public int CodeCount
        {
            get
            {
                return 0;
            }
        }

        public static INyasmCode Instance = new NyasmLineSeparator();
    }
}
