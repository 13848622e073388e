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
            "Waits on other parts: 055 mask.xml has no body MaskRomId.NX1 (032 NX1_DEFAULT_BODY: every VoiceEncoderProject stops in NX1InformationOption); " +
            "049 NX1Rule.FactorRule reads NX1SubbandBitRate for NX1 factors (NyLmExt*) that 047's table keys as FACTOR_x (adding a section throws for every family); " +
            "the factors the section grid offers (049) are not those the encoders' tables and Map lists take (047: NY4 Factor7_3dB.., NY6 ADPCM_4/Mix_*..), 055's VoiceEncodingFactor keeps them apart; " +
            "NY5, NY5+ and VALRATRA scale tables are missing.";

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
                // Section_AddCommand: the GUI's default factor, noise filter and optimizer.
                sections.AddVoiceSection(wavePath, VoiceEncodingFactor.NY4_FR1k2, true, NoiseFilterEqOptimizerType.CEIGEN_4000_ED);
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
