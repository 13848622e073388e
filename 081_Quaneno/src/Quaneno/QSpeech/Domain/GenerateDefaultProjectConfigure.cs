 /*
  * Input for project generation: output path, IC body name and voice files to encode.
  */
 using System.Collections.Generic;

namespace Quaneno.QSpeech.Domain
{
    internal class GenerateDefaultProjectConfigure
    {
        internal string OutputProjectPath{get;set;}

        internal string Body{get;set;}

        internal List<VoiceSectionInformation> Sections{get;set;}
    }
}
