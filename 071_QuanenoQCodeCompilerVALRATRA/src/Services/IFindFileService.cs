/*
 * Takes a file name and returns an absolute file name as a string.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IFindFileService
    {
        string FindAbsoluteFileName( string filename );
    }
}
