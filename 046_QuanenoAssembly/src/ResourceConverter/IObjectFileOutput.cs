/*
 * Writes a voice file to an output path as an object file, tagged with a mask ROM id, client, host
 * tool and label.
 */
using Quaneno.Assembly.ResourceConverter.Files;
using Quaneno.Core;

namespace Quaneno.Assembly.ResourceConverter
{
  interface IObjectFileOutput
  {
    void Write(IVoiceFile voiceFile, string outputPath, MaskRomId icbody, string client, string hostTool, string label);
  }
}
