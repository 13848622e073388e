using System.IO;

namespace Quaneno.QCode.Compiler.Misc
{
    /// <summary>
    /// Supplies a text writer on demand for generated output.
    /// </summary>
    internal interface IOutputWriterProvider
    {
        TextWriter Open();
    }
}
