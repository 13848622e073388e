/*
 * Abstracts where text output goes; Open returns the TextWriter to write to.
 */
using System.IO;

namespace Quaneno.QCode.Compiler
{
    internal interface IOutputWriterProvider
    {
        TextWriter Open();
    }
}
