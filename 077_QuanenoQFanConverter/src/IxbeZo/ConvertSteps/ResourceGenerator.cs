/*
 * Writes Resource/Resource.asm in the working directory from the model. The file holds a power-on
 * delay word, the action tables from a scheme-specific converter, an alignment directive with one
 * zero word, and then one labelled block of DW rows per picture. Picture data comes from the
 * colour or mono converter, together with a config built from the pin mapping and the IC body's
 * pin list. A blank picture 0 is appended after the model's pictures. When ids start at 1, as
 * ModelInfoCollector assigns them, PICTURE_0 stays unique.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaneno.Core;
using Quaneno.QFan.Converter.IxbeZo.ConvertSteps.Converters;
using Quaneno.QFan.Converter.Services;

namespace Quaneno.QFan.Converter.IxbeZo.ConvertSteps
{
	class ResourceGenerator : IConvertStep
	{
		/// <summary>
		/// Number of values per DW row in picture blocks; 40 values give rows of 16, 16 and 8.
		/// </summary>
		private const int NY5_PIC_COLOR_CHUNK_SIZE = 16;
		private const int NY5_PIC_MONO_CHUNK_SIZE = 16;

		public int ProgressFactor
		{
			get { return 1; }
		}

		public bool Execute(IServiceProvider provider, IProgressHandler progress, ConvertResult result)
		{
			IFileService file = ServiceProviderHelper.GetService<IFileService>(provider);
			IConvertConfig convertConfig = ServiceProviderHelper.GetService<IConvertConfig>(provider);
			QFanModel model = convertConfig.Model;

			progress.ProgressChange(0);

			var resourcePath = Path.Combine(file.WorkingDirectory, "Resource", "Resource.asm");
			
			bool needPic0 = checkPic0(model);
			StringBuilder b = new StringBuilder();
			b.Append(generatePowerOnDelay(model));
			b.Append(generateActionDatas(model));
			b.AppendLine("ORGALIGN $, 0xEFF");
			b.AppendLine("\tDW\t0x000");

			foreach (IPicture pic in getPictures(model, needPic0)) {
				string picData = generatePictureDatas(pic, model, convertConfig);
				b.AppendLine(picData);
				b.AppendLine(Environment.NewLine);
			}

			File.WriteAllText(resourcePath, b.ToString());
			progress.ProgressChange(100);
			return true;
		}

		private string generatePowerOnDelay(QFanModel model)
		{
			// A counter of 300 emits "\tdw\t0x12C" under the Power_On_delaytime label.
			return 
				"Power_On_delaytime:" + Environment.NewLine + 
				"\tdw\t" + string.Format("0x{0:X}", model.PowerOnDelayCounter) + Environment.NewLine + 
				Environment.NewLine;
		}

		private string generateActionDatas(QFanModel model)
		{
			// Only IXBEZO_MONO uses the mono converter; every other scheme goes to the colour one.
			if (model.ColorScheme == ColorScheme.IXBEZO_MONO) {
				return new MonoActionDataConverter().Convert(model);
			} else {
				var converter = new ColorActionDataConverter();
				return converter.Convert(model);
			}
		}

		private IEnumerable<IPicture> getPictures(QFanModel model, bool needPic0)
		{
			IEnumerable<IPicture> ret = model.Pictures;
			// needPic0 is always true because checkPic0 returns true, so the blank picture is
			// always appended last.
			if (needPic0) {
				if (model.ColorScheme == ColorScheme.IXBEZO_MONO) {
					ret = ret.Concat(new IPicture[] {  new MonoPicture(model) { Id = 0, }, });
				} else {
					// The blank colour picture copies the first picture's resolution, or the
					// model's when the model has no picture.
					IPicture first = ret.FirstOrDefault();
					ColorPicture pic0 = new ColorPicture() { Id = 0, Resolution = model.Resolution, };
					if (first != null) {
						pic0.Resolution = first.Resolution;
					}
					ret = ret.Concat(new IPicture[] {  pic0, });
				}
			}
			return ret;
		}

		private string generatePictureDatas(IPicture picture, QFanModel model, IConvertConfig config)
		{
			// Any picture that is not a ColorPicture goes to the mono path.
			if (picture is ColorPicture) {
				return generateColorPictureData(picture as ColorPicture, createColorPictureConfig(model, config));
			} else {
				return generateMonoPictureData(picture as MonoPicture, createMonoPictureConfig(model, config));
			}
		}

		private string generateColorPictureData(ColorPicture picture, ColorPictureDataConvertConfig config)
		{
			ColorPictureDataConverter converter = new ColorPictureDataConverter();
			var output = converter.Convert(picture, config);

			StringBuilder b = new StringBuilder();
			b.AppendLine(string.Format("PICTURE_{0}:", picture.Id));

			int i = 0;
			// The do-while emits at least one row, so an empty converter output still yields a DW
			// line with no values. Each value is printed with at least three hex digits, so 10
			// becomes 0x00A.
			do {
				var chunk = output.Skip(i).Take(NY5_PIC_COLOR_CHUNK_SIZE);
				b.AppendLine("\tDW\t" + string.Join(", ", chunk.Select(d => string.Format("0x{0:X3}", d))));

				// Advancing by the chunk's actual count lets the last, shorter row end the loop.
				i += chunk.Count();
			} while (i < output.Length);

			return b.ToString();
		}

		private ColorPictureDataConvertConfig createColorPictureConfig(QFanModel model, IConvertConfig config)
		{
			// The as-cast gives null for a mapping that is not a colour mapping, which
			// ModelValidator rejects for colour schemes.
			ColorLedPinMapping pinMapping = model.PinMapping as ColorLedPinMapping;
			var micronMaskManager = MaskRomManager.GetBody(model.IcBody) as IMicronMaskRom;

			int portCount = 0;
			if (micronMaskManager != null) {
				// PortCount is the number of distinct ports among the IC's pins, so pins on ports
				// A, A and B give 2. It stays 0 when the body is not an IMicronMaskRom.
				portCount = micronMaskManager.Pins.Select(pin => pin.Port).OrderBy(p => p).Distinct().Count();
			}

			var ret = new ColorPictureDataConvertConfig();
			ret.AddPins(pinMapping.Pins);
			ret.ColorScheme = model.ColorScheme;
			ret.Direction = model.MotorDirection;
			ret.PortCount = portCount;
			return ret;
		}

		private string generateMonoPictureData(MonoPicture picture, MonoPictureDataConvertConfig config)
		{
			MonoPictureDataConverter converter = new MonoPictureDataConverter();
			var output = converter.Convert(picture, config);

			StringBuilder b = new StringBuilder();
			b.AppendLine(string.Format("PICTURE_{0}:", picture.Id));

			int i = 0;
			do {
				var chunk = output.Skip(i).Take(NY5_PIC_MONO_CHUNK_SIZE);
				b.AppendLine("\tDW\t" + string.Join(", ", chunk.Select(d => string.Format("0x{0:X3}", d))));

				i += chunk.Count();
			} while (i < output.Length);

			return b.ToString();
		}

		private MonoPictureDataConvertConfig createMonoPictureConfig(QFanModel model, IConvertConfig config)
		{
			MonoPinMapping pinMapping = model.PinMapping as MonoPinMapping;
			var micronMaskManager = MaskRomManager.GetBody(model.IcBody) as IMicronMaskRom;

			int totalPinCount = 0;
			if (micronMaskManager != null) {
				// Counts every pin of the IC body, not only the mapped ones, and gives 0 when the
				// body is not an IMicronMaskRom.
				totalPinCount = micronMaskManager.Pins.Count();
			}

			var ret = new MonoPictureDataConvertConfig();
			ret.AddPins(pinMapping.Pins);
			ret.Direction = model.MotorDirection;
			ret.Resolution = model.Resolution;
			ret.TotalPinCount = totalPinCount;
			return ret;
		}

		private bool checkPic0(QFanModel model)
		{
			return true;
		}
	}
}
