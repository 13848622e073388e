/*
 * Turns QCode voice and action file declarations into resource objects and builds the VIX and VDX
 * conversion configs for action files. Every file name is resolved through the
 * IFindUserFileService from the build context. Action configs read the action service, the VDX pin
 * service and the current program's timebase. Subclasses supply the voice and instrument configs
 * and may widen instrument support.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Resources;
using System;
using System.IO;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
    using Resource = Quaneno.Resources.Resource;
	internal abstract class AbstractResourceFactory : IResourceFactory
	{
		internal AbstractResourceFactory(BuildEnvironmentOld context)
		{
			this.Context = context;
		}

		protected BuildEnvironmentOld Context { get; }

		public abstract ResourceConvertConfig CreateConfig(IQCodeVoiceFile file);

		public abstract ResourceConvertConfig CreateConfig(Quaneno.QCode.Compiler.Model.IQCodeInstrumentFile file);

		public virtual Resource CreateResource(IQCodeVoiceFile file)
		{
			// The path is resolved before the type switch, so an unsupported type still triggers a
			// lookup first.
			string resolvedPath = this.Context.ServiceProvider.GetService<IFindUserFileService>().FindUserFile(file.FileName.Text);
			switch (file.FileType)
			{
			case QCodeVoiceFileType.TELREVAN:
				return new SingleTelrevanResource(resolvedPath);
			case QCodeVoiceFileType.NYW:
				return new SingleNywResource(resolvedPath);
			case QCodeVoiceFileType.WAV:
				return new SingleWavResource(resolvedPath);
			case QCodeVoiceFileType.V4X:
				// V4X entries pick their class from the resolved file's extension, lowercased and
				// trimmed: "Song.V5X" becomes ".v5x" and yields a SingleV5xResource, while any
				// other extension falls through to the exception.
				switch (Path.GetExtension(resolvedPath).ToLower().Trim())
				{
				case ".v4x":
					return new SingleV4xResource(resolvedPath);
				case ".v5x":
					return new SingleV5xResource(resolvedPath);
				}
				break;
			}
			throw new ArgumentException("not supported voice file");
		}

		public virtual Resource CreateResource(Quaneno.QCode.Compiler.Model.IQCodeInstrumentFile file)
		{
			throw new ArgumentException("not supported instrument file");
		}

		public Resource CreateResource(QCodeActionFile file)
		{
			return new SingleVioResource(this.Context.ServiceProvider.GetService<IFindUserFileService>().FindUserFile(file.FileName));
		}

		public ResourceConvertConfig CreateVixConfig(QCodeActionFile file)
		{
			IActionService service = this.Context.ServiceProvider.GetService<IActionService>();
			VixConvertConfig vixConvertConfig = new VixConvertConfig();
			// The cast needs CurrentProgram to be a QCodeProgramOld; otherwise program is null and
			// reading its Option throws.
			QCodeProgramOld program = this.Context.CurrentProgram as QCodeProgramOld;
			vixConvertConfig.Resolution = service.FrameRate;
			// Frame rate is clamped to 20..150: 200 gives 150, and 10 gives 20.
			vixConvertConfig.Resolution = Math.Max(20, Math.Min(150, vixConvertConfig.Resolution));
			switch (program.Option.Timebase)
			{
			case ClockTimeBase.Item128:
				vixConvertConfig.Timebase = 128;
				break;
			case ClockTimeBase.Item256:
				vixConvertConfig.Timebase = 256;
				break;
			case ClockTimeBase.Item512:
				vixConvertConfig.Timebase = 512;
				break;
			case ClockTimeBase.Item1024:
				vixConvertConfig.Timebase = 1024;
				break;
			// Unlisted timebase values fall back to 256.
			default:
				vixConvertConfig.Timebase = 256;
				break;
			}
			vixConvertConfig.Compression = service.Compression;
			return vixConvertConfig;
		}

		public ResourceConvertConfig CreateVdxConfig(QCodeActionFile file)
		{
			IActionService service = this.Context.ServiceProvider.GetService<IActionService>();
			VdxConvertConfig vdxConvertConfig = new VdxConvertConfig();
			QCodeProgramOld program = this.Context.CurrentProgram as QCodeProgramOld;
			vdxConvertConfig.Compression = service.Compression;
			vdxConvertConfig.Resolution = service.FrameRate;
			vdxConvertConfig.Resolution = Math.Max(20, Math.Min(150, vdxConvertConfig.Resolution));
			// Unlike the VIX config, the enum's underlying value is stored directly rather than
			// mapped member by member.
			vdxConvertConfig.TimebaseInUs = (int)program.Option.Timebase;
			IVdxService service2 = this.Context.ServiceProvider.GetService<IVdxService>();
			// One label per VDX pin, pairing the pin with the signal name the VDX service reports
			// for it.
			foreach (Quaneno.QCode.PinName pinName in service2.VdxPins)
			{
				string pinSignal = service2.GetPinSignal(pinName);
				vdxConvertConfig.AddPinLabel(pinName, pinSignal);
			}
			return vdxConvertConfig;
		}
	}
}
