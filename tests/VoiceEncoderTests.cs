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
    /// GUI's default factor, noise filter and optimizer), the noise filter and format options are
    /// set and the project is encoded as the encode command does; the encoded file beside the wave
    /// is read back.
    /// </summary>
    public class VoiceEncoderTests
    {
        private const string Waiting =
            "These stop at what is not in the tree. With the noise filter on (the GUI's default) NY4 and NY6 filter through the outside " +
            "Quick-IO.SoundDecoder.exe, which yields no samples here (NY4 then throws IndexOutOfRange, NY6 ends UNKNOWN_ERROR). NY5 and NY5 AD5 " +
            "read the NY5 quantization thresholds (047 NY5/Scale.cs: ScalerD4/ND4/D5/ND5) in NY5EncoderNoQio.EncodeSingleSample and " +
            "CNY5_AD5_5BitDND.OptimumValueD; NY5 PCT writes the NY5 step tables (Scale.ScaleTable) in FileOutputer.ExportPCT. IxbeZo: the grid's " +
            "factor levels are not among the IxbeZo encoder's levels (AUDIO256BIT_*), and its coder reads IxbeZo/Scale.cs (ScalerD4/D5). " +
            "VALRATRA reads VALRATRA/Scale.cs (Scalar_Table_6Bit) in Encoder_VALRATRA. NX1 hands every algorithm to the outside AudioLibraryX.exe " +
            "(Encoder_NX1.RunVoiceEncode), after DC removal or resampling through Quick-IO.SoundDecoder.exe; Quantization4 (Bit16_4) also has " +
            "no frame-size row in NX1 Constants.MaxFrameSize.";

        [Theory]
        [InlineData(ChipSeries.NY4)]
        [InlineData(ChipSeries.NY6)]
        public void EncodesWaveIntoEachFormat(ChipSeries series)
        {
            Encode(series, "", false);
        }

        [Theory(Skip = Waiting)]
        [InlineData(ChipSeries.NY4, "", true)]
        [InlineData(ChipSeries.NY6, "", true)]
        [InlineData(ChipSeries.NY5, "", false)]
        [InlineData(ChipSeries.NY5, "AD5", false)]
        [InlineData(ChipSeries.NY5, "PCT", false)]
        [InlineData(ChipSeries.IxbeZo, "", false)]
        [InlineData(ChipSeries.VALRATRA, "", false)]
        [InlineData(ChipSeries.NX1, "Subband_Float", false)]
        [InlineData(ChipSeries.NX1, "Subband_Float2", false)]
        [InlineData(ChipSeries.NX1, "Celp_2400_Float", false)]
        [InlineData(ChipSeries.NX1, "Quantization4", false)]
        [InlineData(ChipSeries.NX1, "ADPCM", false)]
        public void EncodesWaveIntoFormatsThatNeedWhatIsNotInTheTree(ChipSeries series, string option, bool noiseFilter)
        {
            Encode(series, option, noiseFilter);
        }

        private static void Encode(ChipSeries series, string option, bool noiseFilter)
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
                // The section's noise filter cell of the grid (a new section starts with it on).
                section.NoiseFilter.Value = noiseFilter;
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
