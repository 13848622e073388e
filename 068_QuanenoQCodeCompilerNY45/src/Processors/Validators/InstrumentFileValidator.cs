/*
 * Checks each instrument definition. The NY5P00 family rejects instruments outright. The label
 * must be "i" plus a number from 0 to 16, and any non-internal file must exist. WAV files are
 * passed through the encoder's support check, and VNX instruments get extra checks for extension
 * and factor. A WAV instrument with no factor is given Factor_1 here, which changes the model.
 */
using Quaneno.Audio.Encode;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.Service;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators
{
	internal class InstrumentFileValidator : INy45Validator
	{
		public void Validate(IErrorCollect ec, QCodeProgramOld prog)
		{
			foreach (KeyValuePair<string, IQCodeInstrumentFile> instrumentEntry in prog.InstrumentFiles)
			{
				ValidateFile(ec, prog, instrumentEntry.Value);
			}
		}

		private void ValidateFile(IErrorCollect ec, QCodeProgramOld prog, IQCodeInstrumentFile inst)
		{
			if( prog.Option.ChipFamily == ChipFamily.NY5P00)
			{
				ec.Add(inst.Location, QCodeErrorId.E_NY5P00_NOT_ALLOW_INSTRUMENT);
			}

			try
			{
				if (!inst.Label.ToLower().StartsWith("i"))
				{
					ec.Add(inst.Location, QCodeErrorId.E_InstrumentDefinitionInvalidLabel);
				}
				// Every "i" is removed from the lower-cased label. "I16" becomes 16 and passes,
				// while "I17" is out of range. A parse failure is caught and reported as the same
				// invalid-label error.
				int instrumentNumber = StringUtils.ParseInteger(inst.Label.ToLower().Replace("i", ""), 1024);
				if (instrumentNumber < 0 || instrumentNumber > 16)
				{
					ec.Add(inst.Location, QCodeErrorId.E_InstrumentDefinitionInvalidLabel);
				}
			}
			catch (Exception)
			{
				ec.Add(inst.Location, QCodeErrorId.E_InstrumentDefinitionInvalidLabel);
			}
			string resolvedPath = prog.Context.ServiceProvider.GetService<IFindUserFileService>().FindUserFile(inst.FileName);
			// Internal instruments need no file on disk; the existence check uses the resolved
			// path.
			if (!inst.FileName.Equals(inst.InternalFileName) && !File.Exists(resolvedPath))
			{
				ec.Add(inst.Location, QCodeErrorId.E_InstrumentDefinitionFileNotExist, Path.GetFileName(inst.FileName));
			}
			if (inst.FileName.ToLower().EndsWith(".wav"))
			{
				// This assignment changes the instrument object, so later stages see Factor_1
				// instead of NotSet for WAV instruments.
				if (inst.Factor == VoiceEncodingFactor.NotSet)
				{
					inst.Factor = VoiceEncodingFactor.Factor_1;
				}
				// The encoder checks the resolved path. Both WavInvalidRate and WavUnsupportedRate
				// give the same sample-rate error, and result codes not listed here add nothing.
				IEncodingResult encodingResult = VoiceEncodeManager.IsFileSupportResult(new NY5FileConfig(resolvedPath, false, false));
				if (encodingResult.Code == EncodingResultCode.WavInvalidRate)
				{
					ec.Add(inst.Location, QCodeErrorId.E_InstrumentInvalidInstrumentSampleRate);
				}
				else if (encodingResult.Code == EncodingResultCode.WavUnsupportedRate)
				{
					ec.Add(inst.Location, QCodeErrorId.E_InstrumentInvalidInstrumentSampleRate);
				}
				else if (encodingResult.Code == EncodingResultCode.WavNotIntegerFrequency)
				{
					ec.Add(inst.Location, QCodeErrorId.E_InstrumentInstrumentSampleRateNotIntegerFrequency);
				}
				else if (encodingResult.Code == EncodingResultCode.WavInvalidChannels)
				{
					ec.Add(inst.Location, QCodeErrorId.E_VioInvaludSampleBits);
				}
				else if (encodingResult.Code == EncodingResultCode.NY6WavChannelvalid)
				{
					ec.Add(inst.Location, QCodeErrorId.E_NY6_WAV_CHANNEL_INVALID);
				}
			}
            // ValidateVnx runs only for QCodeInstrumentVnxFile objects, whatever their file
            // extension.
            var vnx = inst as QCodeInstrumentVnxFile;
            if ( vnx!=null )
            {
				ValidateVnx(ec, vnx);
			}
		}

		private void ValidateVnx(IErrorCollect ec, QCodeInstrumentVnxFile inst)
		{
			// A VNX instrument must use the ".v5x" extension, and its factor must be left unset.
			// The error for a set factor reports the instrument's label.
			if (!inst.FileName.ToLower().EndsWith(".v5x"))
			{
				ec.Add(inst.Location, QCodeErrorId.E_InstrumentDefinitionInvalidFileExtension);
			}
			if (inst.Factor != VoiceEncodingFactor.NotSet)
			{
				ec.Add(inst.Location, QCodeErrorId.E_InstrumentVnxFactorNeedBeBlank, inst.Label);
			}
		}
	}
}
