/*
 * Abstracts where an input Stream comes from; Open returns the stream to read.
 */
using System.IO;

namespace Quaneno.QCode.Compiler
{
    internal interface IInputStreamProvider
    {
        Stream Open();
    }
}
