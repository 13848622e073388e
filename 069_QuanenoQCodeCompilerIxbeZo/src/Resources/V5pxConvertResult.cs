/*
 * Holds the result of reading an existing V5px file: header values and the path of the slot copy.
 * OutputExists is true only when that copy is still on disk.
 */
using Quaneno.QCode.Compiler.IxbeZo.Infos;
using Quaneno.QCode.Compiler.Resources;

namespace Quaneno.QCode.Compiler.IxbeZo.Resources
{
    class V5pxConvertResult : AbstractIxbeZoResourceConvertResult
    {
        internal V5pxConvertResult(ResourceSlot slot) : base(slot)
        {
        }
        public int SampleRate { get; set; }
        public Quaneno.Core.VoiceEncodingFactor Factor { get; set; }
        public bool Interpolation { get; set; }
        public int MaxMarkNumber { get; set; }
        public string TargetFileName { get; set; }
        public bool HasQio { get; set; }
        public override bool OutputExists()
        {
            if (!System.IO.File.Exists(TargetFileName)) return false;
            return true;
        }
    }
}
