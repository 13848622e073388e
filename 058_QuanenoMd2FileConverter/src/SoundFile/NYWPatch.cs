/*
 * Plain data types for instrument patches. A Patch holds its ID, name, SubPatch list and NYWPatch
 * entries, and each NYWPatch pairs a file name with a PatchData. PatchData carries sample
 * parameters, envelope points, waveform samples for drawing and raw wave bytes, and ExportWaveData
 * writes the WaveInfo bytes to a stream.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace Quaneno.Md2FileConverter.SoundFile
{
    public class NYWPatch
    {
        public string FileName { get; set; }= string.Empty;

        public PatchData Info { get; set; } = new PatchData();
    }

    public class Patch
    {
        public string ID { get; set; } = string.Empty;

        public string Name { get; set; } = string.Empty;

        public List<SubPatch> SubPatchs { get; set; } = new List<SubPatch>();

        public List<NYWPatch> PatchDatas { get; set; } = new List<NYWPatch>();
    }

    public class PatchData
    {
        public int Mode { get; set; }

        public int SampleRate { get; set; }

        public int BasePitch { get; set; }

        public int MinPitch { get; set; }

        public int MaxPitch { get; set; }

        public int RomSize { get; set; }

        public int Step { get; set; }

        public int Interval { get; set; }

        public int Tempo { get; set; }

        public int BitPerSample { get; set; }

        public int Factor { get; set; }

        public bool IsModify { get; set; } = false;

        public List<PointF> EnvList { get; set; } = new List<PointF>();

        public List<short> DrawWaveData { get; set; } = new List<short>();

       public List<byte> WaveInfo { get; set; } = new List<byte>();

       public List<byte> WaveHeaderInfo { get; set; } = new List<byte>();

       public void ExportWaveData(Stream waveDataStream)
        {
            // Disposing the BinaryWriter also closes the passed stream, so the caller cannot use
            // it after export.
            using (BinaryWriter writer = new BinaryWriter(waveDataStream))
            {
                writer.Write(WaveInfo.ToArray());
            }
        }

    }
}
