/*
 * Output file whose destination stream is supplied through SetStream.
 */
namespace Quaneno.Assembly.Linker.Core.Output
{
    using System.IO;

    internal interface ISetStreamOutputFile : IOutputFile
    {
        void SetStream(Stream stream);
    }
}
