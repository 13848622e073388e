/*
 * Base voice file contract: file name, raw data bytes and the FileType it reports.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.ResourceConverter.Files
{
  interface IVoiceFile
  {
    string FileName { get; }
    byte[] Data { get; }

    FileType GetFileType();
  }
}
