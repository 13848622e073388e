/*
 * Opens a file and writes one out, with each call reporting success as a bool.
 */
namespace Quaneno.QSound.WSK
{
    public interface ISoundFile
    {
        bool Open(string fileName);
        bool Write(string outFileName);
    }
}
