/*
 * Loads a voice file by file name and returns it as an IVoiceFile.
 */
namespace Quaneno.Assembly.ResourceConverter.Files
{
  interface IFileFactory
  {
    IVoiceFile LoadVoiceFile(string filename);
  }
}
