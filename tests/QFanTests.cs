using System;
using System.IO;
using System.Resources;
using Quaneno.Core;
using Quaneno.QFan.Converter;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// Q-Fan's build (078 BuildService) as it hands a project to the converter (077): the model
    /// made as CreateModel makes it (chip, name, LEDs, resolution), one mono picture made by the
    /// ConverterFactory as MonoPictureConverter draws it, one sentence with a static action, then
    /// QFanConverter.Convert with the ConvertConfig the build fills in. The converter first asks
    /// for an installed assembler (a portable NYASM folder beside the library, registered here);
    /// the chip kernels it unpacks next are not in the tree, so the run ends there.
    /// </summary>
    [Collection("NYASM portable install")]
    public class QFanTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "qfan-" + Guid.NewGuid().ToString("N"));
        private readonly IDisposable nyasm;

        public QFanTests()
        {
            Directory.CreateDirectory(dir);
            nyasm = PortableNyasm.Install("Version = 2.23\nExecutableName = nyasm.exe\n");
        }

        public void Dispose()
        {
            nyasm.Dispose();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void NY5PlusProjectIsCheckedAndStopsAtTheMissingKernel()
        {
            var chip = MaskRomManager.GetBody(MaskRomId.NY5Q026A) as IMicronMaskRom;
            var model = new QFanModel { ClientName = "ACME", Chip = chip, LedCount = 4, Resolution = 128 };
            model.PinMapping = new MonoPinMapping(new[] { PinId.PA0, PinId.PA1, PinId.PA2, PinId.PA3 });
            model.ColorScheme = ColorScheme.IXBEZO_MONO;
            var factory = new ConverterFactory(model);
            IPicture picture = factory.CreatePicture();
            picture[0, 0] = MonoPictureDot.LIGHT;
            var sentence = new SubActionCollection();
            sentence.Add(factory.CreateStaticAction(picture, 1000));
            model.ActionTable.Add(sentence);
            model.Pictures.Add(picture);
            string source = Path.Combine(dir, "Demo.qfp");

            var config = new ConvertConfig
            {
                GenerateResource = true,
                SourceFileName = source,
                Model = model,
                ToolName = "Q-Fan 3.30"
            };

            // The build shows the exception's message in its error dialog.
            var error = Assert.Throws<MissingManifestResourceException>(() => new QFanConverter().Convert(config));
            Assert.Contains("Quaneno.QFan.Converter.Properties.Resources", error.Message);
            // The IxbeZo steps before the kernel (assembler check, model check, model info that
            // numbers the pictures, old results) have run; no result was written.
            Assert.Equal(ChipFamily.IxbeZo, model.ChipFamily);
            Assert.Equal(1, picture.Id);
            Assert.False(File.Exists(Path.ChangeExtension(source, ".bin")));
        }
    }
}
