/*
 * Names the stages a build can report, each with a Description text. Unknown takes the implicit
 * value 0 and has an empty Description, so it shows as blank.
 */
using System.ComponentModel;
using System.Text;

namespace Quaneno.VoiceEncoder.Core
{
    public enum BuildStatusTypes
    {
        [Description("")] Unknown,
        [Description("Voice file Encoding")] Encode,
        [Description("QC file Generate")] GenerateQc,
        [Description("QC file Building")] BuildQc,
        [Description("Assembly file Building")] BuildAssembly,
        [Description("Downloading")] Download,
        [Description("Project file Generate")] GeneratePrj,
        [Description("Project file Building")] BuildPrj,
    }
}
