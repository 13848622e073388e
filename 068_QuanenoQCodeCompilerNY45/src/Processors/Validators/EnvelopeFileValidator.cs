/*
 * Checks each envelope definition. The NY5P00 family rejects envelopes outright. The label must be
 * "e" plus a number from 0 to 15, and the file must end in ".env" and exist. Only missing files
 * named denv followed by a number are left without an error.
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
	internal class EnvelopeFileValidator : INy45Validator
	{
		public void Validate(IErrorCollect ec, QCodeProgramOld prog)
		{
			foreach (KeyValuePair<string, QCodeEnvelopeFile> envelopeEntry in prog.EnvelopeFiles)
			{
				ValidateFile(ec, prog, envelopeEntry.Value);
			}
		}

		private void ValidateFile(IErrorCollect ec, QCodeProgramOld prog, QCodeEnvelopeFile envFile)
		{
			if( prog.Option.ChipFamily == ChipFamily.NY5P00 )
			{
				ec.Add(envFile.Location, QCodeErrorId.E_NY5P00_NOT_ALLOW_ENV);
			}

			try
			{
				// The number is taken by removing every "e" from the lower-cased label. "E3"
				// becomes 3 and passes. "E16" is out of range. A parse failure is caught and
				// reported as the same invalid-label error.
				if (!envFile.Label.ToLower().StartsWith("e"))
				{
					ec.Add(envFile.Location, QCodeErrorId.E_EnvelopeDefinitionInvalidLabel);
				}
				int envelopeNumber = StringUtils.ParseInteger(envFile.Label.ToLower().Replace("e", ""), 1024);
				if (envelopeNumber < 0 || envelopeNumber > 15)
				{
					ec.Add(envFile.Location, QCodeErrorId.E_EnvelopeDefinitionInvalidLabel);
				}
			}
			catch (Exception)
			{
				ec.Add(envFile.Location, QCodeErrorId.E_EnvelopeDefinitionInvalidLabel);
			}
			if (!envFile.FileName.ToLower().EndsWith(".env"))
			{
				ec.Add(envFile.Location, QCodeErrorId.E_EnvelopeDefinitionInvalidFileExtension);
				// The extension check stops the method early, so a wrong extension skips the
				// existence check.
				return;
			}
			string userFilePath = prog.Context.ServiceProvider.GetService<IFindUserFileService>().FindUserFile(envFile.FileName);
			string fileName = Path.GetFileName(userFilePath);
			if (!File.Exists(userFilePath))
			{
				// For a missing file, a name such as "denv2.env" reduces to "2". That text parses,
				// so no error is added. A name whose remainder does not parse gets the
				// file-not-exist error. Every other missing file gets that error too.
				if (fileName.ToLower().StartsWith("denv"))
				{
					string denvNumberText = fileName.ToLower().Replace("denv", "").Replace(".env", "");
					try
					{
						StringUtils.ParseInteger(denvNumberText, 1024);
					}
					catch (Exception)
					{
						ec.Add(envFile.Location, QCodeErrorId.E_EnvelopeDefinitionFileNotExist, Path.GetFileName(envFile.FileName));
					}
					return;
				}
				ec.Add(envFile.Location, QCodeErrorId.E_EnvelopeDefinitionFileNotExist, Path.GetFileName(envFile.FileName));
			}
		}
	}
}
