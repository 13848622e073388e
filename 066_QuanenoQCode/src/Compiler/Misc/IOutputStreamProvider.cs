/*
 * Abstracts where output bytes go; Open returns the Stream to write to.
 */
namespace Quaneno.QCode.Compiler
{
    internal interface IOutputStreamProvider
    {
        System.IO.Stream Open();
    }
}
