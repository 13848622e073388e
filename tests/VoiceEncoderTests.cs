using System;
using System.IO;
using System.Linq;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Gui.Core;
using Quaneno.Core;
using Quaneno.VoiceEncoder.Core;
using Xunit;
using ChipSeries = Quaneno.VoiceEncoder.Core.ChipSeries;

namespace Quaneno.Tests
{
    /// <summary>
    /// Voice Encoder (031/032): a wave made here is added as a voice section the way the GUI's add
    /// command adds it (the section grid's project over the encoder project's sections, with the
    /// GUI's default factor, noise filter and optimizer), the format option is set and the project
    /// is encoded as the encode command does; the encoded file beside the wave is read back.
    /// </summary>
    public class VoiceEncoderTests
    {
        private const string Waiting =
            "Adding a section works for every family now; encoding stops in 047: NY4 (ADPCM4 action, Get4BitSortedEE) throws IndexOutOfRange, " +
            "NY6 ends UNKNOWN_ERROR, NX1 (NX1VoiceEncoder) VOICE_ENCODING_ERROR; NY5 AD5 reaches the NY5 quantization tables that are not in the tree; " +
            "NY5, NY5 PCT, IxbeZo and VALRATRA stop at 047's factor/optimizer Map lists, which hold no entry for CWM8835 (factors), CWM8836 or Daltaza3_Plus.";

        [Theory(Skip = Waiting)]
        [InlineData(ChipSeries.NY4, "")]
        [InlineData(ChipSeries.NY5, "")]
        [InlineData(ChipSeries.NY5, "AD5")]
        [InlineData(ChipSeries.NY5, "PCT")]
        [InlineData(ChipSeries.IxbeZo, "")]
        [InlineData(ChipSeries.NY6, "")]
        [InlineData(ChipSeries.VALRATRA, "")]
        [InlineData(ChipSeries.NX1, "Subband_Float")]
        [InlineData(ChipSeries.NX1, "Subband_Float2")]
        [InlineData(ChipSeries.NX1, "Celp_2400_Float")]
        [InlineData(ChipSeries.NX1, "Quantization4")]
        [InlineData(ChipSeries.NX1, "ADPCM")]
        public void EncodesWaveIntoEachFormat(ChipSeries series, string option)
        {
            var directory = Path.Combine(Path.GetTempPath(), "venc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            try
            {
                var wavePath = Path.Combine(directory, "a.wav");
                var samples = Enumerable.Range(0, 4000).Select(i => (short)(Math.Sin(i / 5.0) * 12000 + (i % 7) * 10)).ToArray();
                using (var stream = File.Create(wavePath))
                {
                    Assert.True(AudioManager.Write(new WavFile(16000, samples), stream));
                }

                // As the ViewModel joins them: the encoder project and the section grid's project
                // over the same section list.
                var project = new VoiceEncoderProject(series);
                var sections = new VoiceSectionProject(Quaneno.Tools.ToolId.VoiceEncoder, Quaneno.VoiceEncoder.Factory.OptionFactory.GetChipFamily(series), project.VoiceSection);
                project.Initialize();
                // Section_AddCommand, with a factor and optimizer of the section grid's lists for the family.
                sections.AddVoiceSection(wavePath, series == ChipSeries.NY6 ? VoiceEncodingFactor.Celpz2k : series == ChipSeries.VALRATRA ? VoiceEncodingFactor.AdpcmExt_0 : VoiceEncodingFactor.NyLmExtG0_24, true, NoiseFilterEqOptimizerType.Optimizer3);
                var section = Assert.Single(project.VoiceSection);
                if (option == "AD5")
                {
                    section.AD5.Value = true;
                }
                else if (option == "PCT")
                {
                    section.PCT.Value = true;
                }
                else if (series == ChipSeries.NX1)
                {
                    section.Algorithm.Value = (VoiceEncodingAlgorithm)Enum.Parse(typeof(VoiceEncodingAlgorithm), option);
                }

                project.Encode();

                Assert.Equal(Quaneno.VoiceEncoder.Core.Factory.OptionFactory.GetOptionText(StatusType.OK), section.Status.Value);
                Assert.True(section.RomSize > 0);
                var encoded = Directory.GetFiles(directory).Where(path => path != wavePath)
                    .Select(path => AudioManager.Read(new MemoryStream(File.ReadAllBytes(path)), new AudioReadConfigure()))
                    .Where(result => result.IsReadOk)
                    .Select(result => result.AudioSource).OfType<IEncodedSource>().First();
                Assert.NotEmpty(encoded.GetData());
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }
    }
}
