/*
 * Declares a single Output method that takes one M5XFile.
 */
namespace Quaneno.Md2FileConverter
{
    interface IM5XFileOutputter
    {
        void Output(M5XFile m5XFile);
    }
}
